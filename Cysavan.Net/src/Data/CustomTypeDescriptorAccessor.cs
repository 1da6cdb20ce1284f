/*
 * Adapts an ICustomTypeDescriptor to IDataAccessor. Every lookup, count and enumeration takes the
 * object's GetProperties() result, gets a DataRowTypeDescriptor for it and wraps the matching
 * property descriptor in a CustomTypeDescriptorField. Notification comes only from an object that
 * also implements INotifyPropertyChanged: the first FieldChanged handler hooks PropertyChanged,
 * the last removal unhooks it, and each PropertyChanged is raised again as FieldChanged for the
 * field of that name. Fields write back through their descriptor and can raise the event
 * themselves through NotifyUpdate.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

using Cysavan.Net.Formats;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Data
{
	public sealed class CustomTypeDescriptorAccessor : IEnumerable<IDataField>, IDataAccessor
	{
		#region ICustomTypeDescriptor DataRow Accessor

		public CustomTypeDescriptorAccessor(ICustomTypeDescriptor dataObject)
		{
			// A null object is rejected at once, so the other members call GetProperties without a
			// check.
			if (dataObject == null)
			{
				throw new ArgumentNullException(Loc.Instance[LocKeys.N_DataObject]);
			}
			_dataObject = dataObject;
		}

		private readonly ICustomTypeDescriptor _dataObject;

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IEnumerable<IDataField> Members

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator(this, _dataObject);
		}

		#endregion

		#region IDataAccessor Members

		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			// MethodImplOptions.Synchronized locks this instance for the accessor, the same
			// monitor FireFieldChanged takes, so the first-subscriber test and the PropertyChanged
			// hook do not interleave with other subscription changes.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// The object is cast only while no handler exists yet, so PropertyChanged is
				// hooked once for the whole run of subscribers.
				INotifyPropertyChanged propertyChanged = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
				_fieldChanged += value;
				if (propertyChanged != null)
				{
					propertyChanged.PropertyChanged += OnPropertyChanged;
				}
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_fieldChanged -= value;
				// Unhooks only after this removal leaves no handler.
				INotifyPropertyChanged propertyChanged = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
				if (propertyChanged != null)
				{
					propertyChanged.PropertyChanged -= OnPropertyChanged;
				}
			}
		}

	    public IDataField this[string id]
		{
			get
            {
                // The row descriptor is requested from the current GetProperties result on every
                // call; when it returns no property for the id, the result is null.
                DataRowTypeDescriptor dataRow = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
                DataObjectPropertyDescriptor descriptor = dataRow[id];
                return descriptor != null ? new CustomTypeDescriptorField(this, descriptor, _dataObject) : null;
		    }
		}

        public IDataField this[int index]
		{
			get
            {
                DataRowTypeDescriptor dataRow = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
                DataObjectPropertyDescriptor descriptor = dataRow[index];
                return descriptor != null ? new CustomTypeDescriptorField(this, descriptor, _dataObject) : null;
		    }
		}

		public bool SupportsIdentifiers
		{
			get { return true; }
		}

		public bool SupportsNotifications
		{
			get { return _dataObject is INotifyPropertyChanged; }
		}

		public int Count
		{
			get
			{
				DataRowTypeDescriptor dataRow =
					DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());

				// Zero when no row descriptor is produced.
				return dataRow != null ? dataRow.Count : 0;
			}
		}

		public object DataObject
		{
			get { return _dataObject; }
		}

		public IList<IDataField> HierarchicalFields
		{
			// This accessor never reports hierarchical fields.
			get { return null; }
		}


		/// <summary>
		/// Snapshots the handlers under the lock and invokes them outside it, so handlers never run
		/// while the monitor is held.
		/// </summary>
		internal void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> fieldChanged;
			lock (this)
			{
				fieldChanged = _fieldChanged != null ? (EventHandler<FieldChangedEventArgs>)_fieldChanged.Clone() : null;
			}

			if (fieldChanged != null)
			{
				fieldChanged(this, new FieldChangedEventArgs(this, field));
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A name that no property matches gives a null field from the indexer, and the event
			// is still raised with it.
			FireFieldChanged(this[e.PropertyName]);
		}

		#endregion

		private event EventHandler<FieldChangedEventArgs> _fieldChanged;

		#region Internal Classes

		/// <summary>
		/// Captures the row descriptor once, so an enumeration keeps the property set it started
		/// with.
		/// </summary>
		private sealed class Enumerator : IEnumerator<IDataField>
		{
			public Enumerator(CustomTypeDescriptorAccessor dataAccessor, ICustomTypeDescriptor dataObject)
			{
				this.dataAccessor = dataAccessor;
				this.dataObject = dataObject;
				this.dataDescriptor =
					DataRowTypeDescriptor.GetDataTypeDescriptor(dataObject.GetProperties());
			}

			private readonly CustomTypeDescriptorAccessor dataAccessor;
			private readonly DataRowTypeDescriptor dataDescriptor;
			private readonly ICustomTypeDescriptor dataObject;

			private IDataField currentField;

			/// <summary>
			/// Starts before the first item, so Current is meaningful only after a MoveNext that
			/// returned true.
			/// </summary>
			int index = -1;

			#region IEnumerator<IDataField> Members

			public IDataField Current
			{
				get
				{
					if (currentField == null)
					{
						DataObjectPropertyDescriptor descriptor = dataDescriptor[index];

						currentField = descriptor != null ?
							new CustomTypeDescriptorField(dataAccessor, descriptor, dataObject) : null;
					}

					return currentField;
				}
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{}

			#endregion

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				index++;
				currentField = null;
				// Example: with 3 properties, MoveNext returns true for indices 0, 1 and 2 and
				// false once index reaches 3.
				return index < dataDescriptor.Count;
			}

			public void Reset()
			{
				currentField = null;
				index = -1;
			}

			#endregion
		}

		#endregion
	}

	/// <summary>
	/// IsComposite is always false and Editor always null; all other metadata and the value come
	/// from the row's property descriptor.
	/// </summary>
	internal sealed class CustomTypeDescriptorField : IDataField
	{
		private readonly CustomTypeDescriptorAccessor _dataAccessor;
		private readonly object _dataObject;
		private readonly DataObjectPropertyDescriptor _rowDescriptor;

		public CustomTypeDescriptorField(CustomTypeDescriptorAccessor dataAccessor, DataObjectPropertyDescriptor descriptor, object dataObject)
		{
			_dataAccessor = dataAccessor;
			_rowDescriptor = descriptor;
			_dataObject = dataObject;
		}

		#region IDataField Members

		public string Id
		{
			get { return _rowDescriptor.Id; }
		}

		public int Index
		{
			get { return _rowDescriptor.Index; }
		}

		public string DisplayName
		{
			get { return _rowDescriptor.DisplayName; }
		}

		public string Description
		{
			get { return _rowDescriptor.Description; }
		}

		public IDataAccessor DataAccessor
		{
			get { return _dataAccessor; }
		}

		public IFormat Format
		{
			get { return _rowDescriptor.Format; }
		}

		public bool Browsable
		{
			get { return _rowDescriptor.Browsable; }
		}

		public bool Bindable
		{
			get { return _rowDescriptor.Bindable; }
		}

		public bool Readonly
		{
			get { return _rowDescriptor.Readonly; }
		}

		public Type FieldType
		{
			get
			{
				PropertyDescriptor propertyDescriptor = _rowDescriptor != null ? _rowDescriptor.PropertyDescriptor : null;
				return propertyDescriptor != null ? propertyDescriptor.PropertyType : null;
			}
		}

		public UITypeEditor Editor
		{
			get
			{
				return null;
			}
		}

		public object Value
		{
			get
			{
				return _rowDescriptor.GetValue(_dataObject);
			}
			set
			{
				_rowDescriptor.SetValue(_dataObject, value);
			}
		}

		public bool IsComposite
		{
			get { return false; }
		}

		public bool IsHierarchical
		{
			get { return _rowDescriptor.IsHierarchical; }
		}

		public void NotifyUpdate()
		{
			_dataAccessor.FireFieldChanged(this);
		}
		#endregion
	}
}
