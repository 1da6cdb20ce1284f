/*
 * Exposes the properties reported by an ICustomTypeDescriptor as IDataField entries, building a
 * DataRowTypeDescriptor from GetProperties on each lookup, count and enumeration, and wrapping
 * each property in a CustomTypeDescriptorField. Change notification works only when the object
 * also implements INotifyPropertyChanged: the first FieldChanged handler hooks its
 * PropertyChanged, removing the last one unhooks it, and each change is reported with the field
 * resolved by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cysavan.Net.Data
{
	public sealed class CustomTypeDescriptorAccessor : IEnumerable<IDataField>, IDataAccessor
	{
		private readonly ICustomTypeDescriptor _dataObject;

		public CustomTypeDescriptorAccessor(ICustomTypeDescriptor dataObject)
		{
			// A null object is rejected at construction, so later members call it without checks.
			if (dataObject == null)
			{
				throw new ArgumentNullException("testetest");
			}
			_dataObject = dataObject;
		}

		#region IEnumerable<IDataField> Members
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator(this, _dataObject);
		}
		#endregion
		#region IDataAccessor Members
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				INotifyPropertyChanged notifyObject;
				lock (this)
				{
					// The null test and the add happen under one lock, so only the handler that
					// makes the list non-empty hooks PropertyChanged; the hooking itself runs
					// outside the lock.
					notifyObject = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
					_fieldChanged += value;
				}
				if (notifyObject != null)
				{
					notifyObject.PropertyChanged += OnPropertyChanged;
				}
			}
			remove
			{
				INotifyPropertyChanged notifyObject;
				lock (this)
				{
					_fieldChanged -= value;
					// Read after the removal, so only the call that empties the list unhooks the
					// object.
					notifyObject = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
				}
				if (notifyObject != null)
				{
					notifyObject.PropertyChanged -= OnPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Private backing event; the add and remove accessors above are its only writers.
		/// </summary>
		private event EventHandler<FieldChangedEventArgs> _fieldChanged;

		public IDataField this[string id]
		{
			get
			{
				DataRowTypeDescriptor typeDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
				DataObjectPropertyDescriptor objectPropertyDescriptor = typeDescriptor[id];
				if (objectPropertyDescriptor == null)
				{
					return null;
				}
				return new CustomTypeDescriptorField(this, objectPropertyDescriptor, _dataObject);
			}
		}

		public IDataField this[int index]
		{
			get
			{
				DataRowTypeDescriptor typeDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
				DataObjectPropertyDescriptor objectPropertyDescriptor = typeDescriptor[index];
				if (objectPropertyDescriptor == null)
				{
					return null;
				}
				return new CustomTypeDescriptorField(this, objectPropertyDescriptor, _dataObject);
			}
		}

		public bool SupportsIdentifiers
		{
			get
			{
				return true;
			}
		}

		public bool SupportsNotifications
		{
			get
			{
				return _dataObject is INotifyPropertyChanged;
			}
		}

		public int Count
		{
			get
			{
				DataRowTypeDescriptor typeDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
				return typeDescriptor != null ? typeDescriptor.Count : 0;
			}
		}

		public object DataObject
		{
			get
			{
				return _dataObject;
			}
		}

		public IList<IDataField> HierarchicalFields
		{
			get
			{
				// Custom type descriptors expose no hierarchical fields through this accessor.
				return null;
			}
		}
		#endregion
		internal void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> handler;
			lock (this)
			{
				// Delegates are immutable, so the copy taken under the lock is unaffected by later
				// adds or removes while it is invoked.
				handler = _fieldChanged;
			}
			if (handler != null)
			{
				handler(this, new FieldChangedEventArgs(this, field));
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A name the descriptor cannot resolve makes the indexer return null, which is then
			// reported as a null field.
			FireFieldChanged(this[e.PropertyName]);
		}

		/// <summary>
		/// Enumerates positions 0 to Count-1 of a descriptor captured at construction, so
		/// properties the object reports later are not seen.
		/// </summary>
		private sealed class Enumerator : IEnumerator<IDataField>
		{
			private readonly CustomTypeDescriptorAccessor dataAccessor;
			private readonly DataRowTypeDescriptor dataDescriptor;
			private readonly ICustomTypeDescriptor dataObject;
			private IDataField currentField;
			/// <summary>
			/// Starts before the first position; MoveNext increments before testing against Count.
			/// </summary>
			private int index = -1;

			public Enumerator(CustomTypeDescriptorAccessor dataAccessor, ICustomTypeDescriptor dataObject)
			{
				this.dataAccessor = dataAccessor;
				this.dataObject = dataObject;
				this.dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(dataObject.GetProperties());
			}

			#region IDisposable Members
			public void Dispose()
			{
				// Nothing
			}
			#endregion
			#region IEnumerator Members
			public bool MoveNext()
			{
				index++;
				currentField = null;
				return index < dataDescriptor.Count;
			}

			public void Reset()
			{
				this.currentField = null;
				this.index = -1;
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			public IDataField Current
			{
				get
				{
					if (currentField == null)
					{
						// Built lazily and cached until the next MoveNext or Reset.
						DataObjectPropertyDescriptor obectProperty = dataDescriptor[index];
						currentField = obectProperty != null ? new CustomTypeDescriptorField(dataAccessor, obectProperty, dataObject) : null;
					}
					return currentField;
				}
			}
			#endregion
		}
	}
}
