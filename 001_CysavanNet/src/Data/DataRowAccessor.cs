using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
namespace Cysavan.Net.Data {
	/// <summary>
	/// The DataRowAccessor class implements access to data generated from ADO.NET classes like DataRow
	/// and DataView. This data access implementation allows you to bind data from these class to a Grid
	/// control to be displayed.
	/// </summary>
	public sealed class DataRowAccessor : IEnumerable<IDataField>, IDataAccessor {
		private readonly ICustomTypeDescriptor dataObject;
		private EventHandler<FieldChangedEventArgs> notifier;

		/// <summary>
		/// Creates a new DataRowAccessor instance.
		/// </summary>
		/// <param name="dataObject">A ICustomTypeDescriptor containing a DataRow to be accessed.</param>
		/// <exception cref="ArgumentNullException">Thrown when the parameter <paramref name="dataObject"/> is null.</exception>
		public DataRowAccessor(ICustomTypeDescriptor dataObject) {
			if(dataObject == null) { throw new ArgumentNullException(nameof(dataObject)); }

			this.dataObject = dataObject;
			if(dataObject is INotifyPropertyChanged notifier) { notifier.PropertyChanged += OnPropertyChanged; }
		}

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		/// <summary>
		/// Returns a IDataField-sequential enumerator over the fields on this record.
		/// </summary>
		/// <returns>An IEnumerator&lt;IDataField&gt; instance with the columns data from this DataRow instance.</returns>
		public IEnumerator<IDataField> GetEnumerator() {
			return new Enumerator(this, this.dataObject);
		}
		#endregion
		#region Events notification
		/// <summary>
		/// Represents an event that is fired when a column in a row is modified.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.notifier += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.notifier -= value; }
		}
		#endregion
		#region IDataAccessor implementation
		/// <summary>
		/// Gets a field identified by a given field id, the value is considered the field name.
		/// </summary>
		/// <param name="id">A field id, the name of the field/column in the DataRow object.</param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the <paramref name="id"/>, null
		/// if none was found.
		/// </returns>
		public IDataField this[string id] {
			get {
				DataRowTypeDescriptor colDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(this.dataObject.GetProperties());
				DataObjectPropertyDescriptor descrPropertyDescriptor = colDescriptor[id];
				return descrPropertyDescriptor==null ? null : new DataRowField(this, descrPropertyDescriptor, this.dataObject);
			}
		}

		/// <summary>
		/// Gets a field identified by a given field index.
		/// </summary>
		/// <param name="index">
		/// A field index, the position of the field/column in the DataRow object.
		/// </param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the zero-based index
		/// <paramref name="index"/>, null if none was found.
		/// </returns>
		public IDataField this[int index] {
			get {
				DataRowTypeDescriptor colDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(this.dataObject.GetProperties());
				DataObjectPropertyDescriptor descrPropertyDescriptor = colDescriptor[index];
				return descrPropertyDescriptor == null ? null : new DataRowField(this, descrPropertyDescriptor, this.dataObject);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this data accessor supports records identifiers.
		/// </summary>
		public bool SupportsIdentifiers { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether this data accessor supports notifications of row value changes.
		/// </summary>
		public bool SupportsNotifications { get { return this.dataObject is INotifyPropertyChanged; } }

		/// <summary>
		/// Gets the number of fields that this data accessor object has.
		/// </summary>
		public int Count {
			get {
				DataRowTypeDescriptor colDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(this.dataObject.GetProperties());
				return colDescriptor == null ? 0 : colDescriptor.Count;
			}
		}

		/// <summary>
		/// Gets the first level object that this data accessor object manages.
		/// </summary>
		public object DataObject { get { return this.dataObject; } }
		#endregion
		internal void FireFieldChanged(IDataField field) {
			EventHandler<FieldChangedEventArgs> desc;
			lock(this) {
				desc = this.notifier?.Clone() as EventHandler<FieldChangedEventArgs>;
			}
			if(desc != null) {
				desc.Invoke(this, new FieldChangedEventArgs(this, field));
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.FireFieldChanged(this[e.PropertyName]);
		}

		#region Nested type Enumerator
		private sealed class Enumerator : IEnumerator<IDataField> {
			private readonly DataRowAccessor dataAccessor;
			private readonly DataRowTypeDescriptor dataDescriptor;
			private readonly ICustomTypeDescriptor dataObject;
			private IDataField currentField;
			private int index = -1;

			public Enumerator(DataRowAccessor dataAccessor, ICustomTypeDescriptor dataObject) {
				this.dataAccessor = dataAccessor;
				this.dataObject = dataObject;
				this.dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(dataObject.GetProperties());
			}
			#region IEnumerator implementation
			public void Dispose() {
			}

			public bool MoveNext() {
				this.index++;
				this.currentField = null;
				return this.index < this.dataDescriptor.Count;
			}

			public void Reset() {
				this.currentField = null;
				this.index = -1;
			}

			object System.Collections.IEnumerator.Current { get { return this.Current; } }

			public IDataField Current {
				get {
					if(this.currentField != null) { return this.currentField; }
					DataObjectPropertyDescriptor colDescriptor = this.dataDescriptor[this.index];
					this.currentField = colDescriptor != null ? new DataRowField(this.dataAccessor, colDescriptor, this.dataObject) : null;
					return this.currentField;
				}
			}
			#endregion
		}
		#endregion
	}
}
