/*
 * Exposes a data object's properties as IDataField entries and flattens composite properties into
 * the same list. Each non-null composite value gets a child accessor from
 * DataHelper.SelectAccessor, with this accessor as its parent, and the child's fields follow the
 * object's own fields in enumeration, indexing and name lookup. The chain of parents is walked to
 * find an ancestor that wraps the same runtime type; when one exists, this accessor stops looking
 * into composite content. The first FieldChanged handler hooks the object's PropertyChanged and
 * the child accessors' FieldChanged, so changes anywhere in the tree are raised again from here,
 * and removing the last handler undoes all of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Internal;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
	public class CompositeObjectAccessor : IEnumerable<IDataField>, IDataAccessor
	{
		/// <summary>
		/// The parent links form the chain that every recursion guard in this class walks; a null
		/// parent makes this accessor a root.
		/// </summary>
		public CompositeObjectAccessor(object dataObject, CompositeObjectAccessor parentAccessor)
		{
			_parentAccessor = parentAccessor;
			_dataObject = dataObject;
		}

		/// <summary>
		/// Creates a root accessor with no parent, so the recursion guards never trigger for it.
		/// </summary>
		public CompositeObjectAccessor(object dataObject)
		{
			_dataObject = dataObject;
		}		

		private readonly object _dataObject;
		private readonly CompositeObjectAccessor _parentAccessor;

		#region IEnumerable<IDataField> Members

		/// <summary>
		/// Returns an empty enumerator when any ancestor wraps an object of the same runtime type,
		/// otherwise a walk over own fields followed by composite fields. The data object must be
		/// non-null, because GetType is called on it.
		/// </summary>
		public IEnumerator<IDataField> GetEnumerator()
		{
			bool skip = false;
			for (CompositeObjectAccessor accessor = _parentAccessor; accessor != null; accessor = accessor._parentAccessor)
			{
				// Runtime types must match exactly; an ancestor of a derived or base type does not
				// count as a repeat.
				if (accessor._dataObject != null && Equals(accessor._dataObject.GetType(), _dataObject.GetType()))
				{
					skip = true;
					break;
				}
			}
	
			return skip ? (IEnumerator<IDataField>)new EmptyEnumerator() : new Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Name lookup that discards the composite-property output of GetDataField.
		/// </summary>
		public IDataField this[string id]
		{
			get
			{
				DataObjectPropertyDescriptor compositeProperty;
				return GetDataField(id, out compositeProperty);
			}
		}

		/// <summary>
		/// Resolves an id against the object's own properties first. On a miss it asks the child
		/// accessor of each non-null composite value, in CompositeFields order, and returns the
		/// first hit, so a name present in two composites resolves to the earlier one.
		/// compositeProperty is set only when the direct hit is itself a composite property, which
		/// lets OnDataObjectPropertyChanged subscribe to the new value. A null id yields null.
		/// </summary>
		private IDataField GetDataField(string id, out DataObjectPropertyDescriptor compositeProperty)
		{
			compositeProperty = null;

			IDataField retval = null;
			DataObjectTypeDescriptor objDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
			DataObjectPropertyDescriptor descriptor = id != null ? objDescriptor[id] : null;
			if (descriptor != null)
			{
				if (descriptor.IsComposite) compositeProperty = descriptor;
				retval = new DataField(this, _dataObject, descriptor);
			}
			else
			{
				// Under the recursion guard only direct properties can be found; the composite
				// search is skipped.
				if (id != null)
				{
					for (CompositeObjectAccessor accessor = _parentAccessor; accessor != null; accessor = accessor._parentAccessor)
					{
						if (accessor._dataObject != null && Equals(accessor._dataObject.GetType(), _dataObject.GetType()))
						{
							return null;
						}
					}

					foreach (DataObjectPropertyDescriptor compositeId in objDescriptor.CompositeFields)
					{
						// Composite values are read at each lookup, so the property's current
						// value is searched rather than the one seen at subscription time.
						object value = compositeId.GetValue(_dataObject);
						if (value != null)
						{
							// Passing this as parent lets a child accessor detect a repeated type
							// further down.
							IDataAccessor accessor = DataHelper.SelectAccessor(value, this);
							retval = accessor != null ? accessor[id] : null;
							if (retval != null)
							{
								break;
							}
						}
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Indices past the object's own properties continue into the composite children in
		/// CompositeFields order, and a direct property is returned even when the recursion guard
		/// would apply.
		/// </summary>
		public IDataField this[int index]
		{
			get
			{
				IDataField retval = null;
				DataObjectTypeDescriptor objDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());

				DataObjectPropertyDescriptor descriptor = objDescriptor[index];
				if (descriptor != null)
				{
					retval = new DataField(this, _dataObject, descriptor);
				}
				else
				{
					for (CompositeObjectAccessor accessor = _parentAccessor; accessor != null; accessor = accessor._parentAccessor)
					{
						if (accessor._dataObject != null && Equals(accessor._dataObject.GetType(), _dataObject.GetType()))
						{
							return null;
						}
					}

					// i holds minus the number of indices already consumed, so i + index is the
					// position inside the current child. Example: with 3 own fields and index 5,
					// the first child is asked for 2; if it has 2 fields it returns null, i
					// becomes -5 and the next child is asked for 0.
					int i = -objDescriptor.Count;
					foreach (DataObjectPropertyDescriptor compositeId in objDescriptor.CompositeFields)
					{
						object value = compositeId.GetValue(_dataObject);
						if (value != null)
						{
							IDataAccessor accessor = DataHelper.SelectAccessor(value, this);
							retval = accessor != null ? accessor[i + index] : null;
							if (retval != null)
							{
								break;
							}

							// A child with a null accessor consumes no indices, and null composite
							// values are skipped without consuming any.
							i -= accessor != null ? accessor.Count : 0;
						}
					}
				}
				return retval;
			}
		}

		#region IDataAccessor Members

		public bool SupportsIdentifiers
		{
			get { return true; }
		}

		/// <summary>
		/// Reports true whether or not the wrapped object implements INotifyPropertyChanged;
		/// without it, events can still come from child accessors and from NotifyUpdate.
		/// </summary>
		public bool SupportsNotifications
		{
			get { return true; }
		}

		/// <summary>
		/// The object's own property count plus the Count of each child accessor for a non-null
		/// composite value. It is zero when an ancestor wraps the same type, matching
		/// GetEnumerator, although the indexers still return direct properties in that case.
		/// </summary>
		public int Count
		{
			get
			{
				for (CompositeObjectAccessor accessor = _parentAccessor; accessor != null; accessor = accessor._parentAccessor)
				{
					if (accessor._dataObject != null && Equals(accessor._dataObject.GetType(), _dataObject.GetType()))
					{
						return 0;
					}
				}

				DataObjectTypeDescriptor objDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());

				int count = objDescriptor.Count;
				foreach (DataObjectPropertyDescriptor compositeId in objDescriptor.CompositeFields)
				{
					object value = compositeId.GetValue(_dataObject);
					if (value != null)
					{
						IDataAccessor accessor = DataHelper.SelectAccessor(value, this);
						if (accessor != null)
						{
							count += accessor.Count;
						}
					}
				}
				
				return count;
		    }
		}

		public object DataObject
		{
			get { return _dataObject; }
		}

		/// <summary>
		/// Returns null rather than an empty list when there is no data object, no descriptor or no
		/// hierarchical field; unlike the other members, it tolerates a null data object.
		/// </summary>
		public IList<IDataField> HierarchicalFields
		{
			get
			{
				IList<IDataField> retval = null;
				DataObjectTypeDescriptor objDescriptor = _dataObject != null ? DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType()) : null;
				if (objDescriptor != null)
				{
					IList<DataObjectPropertyDescriptor> hierarchicalFields = objDescriptor.HierarchicalFields;
					if (hierarchicalFields != null && hierarchicalFields.Count > 0)
					{
						retval = new List<IDataField>();
						foreach (DataObjectPropertyDescriptor field in hierarchicalFields)
						{
							retval.Add(new DataField(this, _dataObject, field));
						}
					}
				}

				return retval;
			}
		}

		/// <summary>
		/// Takes a snapshot of the handler list under the lock and invokes it outside, so handlers
		/// run without the lock held and subscription changes during dispatch affect only later
		/// events. Callers pass a null field to mean that any field may have changed.
		/// </summary>
		private void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> internalFieldChanged;
			lock (this)
			{
				internalFieldChanged = _internalFieldChanged != null ? (EventHandler<FieldChangedEventArgs>)_internalFieldChanged.Clone() : null;
			}

			if (internalFieldChanged != null)
			{
				internalFieldChanged(this, new FieldChangedEventArgs(this, field));
			}
		}
		
		/// <summary>
		/// Keeps at most one subscribed child accessor per composite property. If the stored
		/// accessor wraps the very same object (reference comparison), the new accessor is dropped
		/// and the existing subscription kept. Otherwise the old one is unsubscribed and removed,
		/// the new one is stored and subscribed, and a null newAccessor only removes the entry.
		/// </summary>
		private void UpdateSubscription(DataObjectPropertyDescriptor compositeField, IDataAccessor newAccessor)
		{
			IDataAccessor oldAccessor;
			if (_compositeAccessors != null && _compositeAccessors.TryGetValue(compositeField, out oldAccessor))
			{
				if (oldAccessor != null && newAccessor != null && oldAccessor.DataObject == newAccessor.DataObject)
				{
					return;
				}
				if (oldAccessor != null)
				{
					oldAccessor.FieldChanged -= OnCompositeFieldChanged;
				}
				_compositeAccessors.Remove(compositeField);
			}

			if (newAccessor != null)
			{
				if (_compositeAccessors == null)
				{
					_compositeAccessors = new Dictionary<DataObjectPropertyDescriptor, IDataAccessor>();
				}
				_compositeAccessors.Add(compositeField, newAccessor);
				newAccessor.FieldChanged += OnCompositeFieldChanged;
			}
		}

		/// <summary>
		/// Child accessors currently subscribed to, keyed by composite property; null while
		/// FieldChanged has no handlers.
		/// </summary>
		private Dictionary<DataObjectPropertyDescriptor, IDataAccessor> _compositeAccessors;
		private event EventHandler<FieldChangedEventArgs> _internalFieldChanged;

		private void OnCompositeFieldChanged(object sender, FieldChangedEventArgs e)
		{
			FireFieldChanged(e.Field);
		}

		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				// Setup runs only for the first handler; later handlers just join the delegate.
				bool singleSubscription = (_internalFieldChanged == null);
				_internalFieldChanged += value;
				
				if (singleSubscription)
				{
					// single subscription

					INotifyPropertyChanged notify = _dataObject as System.ComponentModel.INotifyPropertyChanged;
					if (notify != null)
					{
						notify.PropertyChanged += OnDataObjectPropertyChanged;
					}
					// The recursion guard returns after the PropertyChanged hook, so a nested
					// accessor of a repeated type still forwards its own property changes but
					// subscribes to no children.
					for (CompositeObjectAccessor accessor = _parentAccessor; accessor != null; accessor = accessor._parentAccessor)
					{
						if (accessor._dataObject != null && Equals(accessor._dataObject.GetType(), _dataObject.GetType()))
						{
							return;
						}
					}
					DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());

					IList<DataObjectPropertyDescriptor> compositeFields = descriptor.CompositeFields;
					if (compositeFields.Count > 0 && _compositeAccessors == null)
					{
						_compositeAccessors = new Dictionary<DataObjectPropertyDescriptor, IDataAccessor>();
					}

					foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
					{
						object dataObject = compositeField.GetValue(_dataObject);
						// A null composite value gets a null accessor, which UpdateSubscription
						// treats as removal.
						IDataAccessor accessor = dataObject != null ? DataHelper.SelectAccessor(dataObject, this) : null;
						
						UpdateSubscription(compositeField, accessor);
					}
				}
			}
			remove
			{
				_internalFieldChanged -= value;

				// Teardown runs once the last handler is gone, mirroring the first-subscription
				// setup in add.
				if (_internalFieldChanged == null)
				{
					INotifyPropertyChanged notify = _dataObject as System.ComponentModel.INotifyPropertyChanged;
					if (notify != null)
					{
						notify.PropertyChanged -= OnDataObjectPropertyChanged;
					}
					if (_compositeAccessors != null)
					{
						foreach (KeyValuePair<DataObjectPropertyDescriptor, IDataAccessor> kvp  in _compositeAccessors)
						{
							if (kvp.Value != null)
							{
								kvp.Value.FieldChanged -= OnCompositeFieldChanged;
							}
						}
					}
					_compositeAccessors = null;
				}
			}
		}

		/// <summary>
		/// Exposes the live subscription map; it is null whenever FieldChanged has no handlers.
		/// </summary>
		internal Dictionary<DataObjectPropertyDescriptor, IDataAccessor> CompositeAccessors
		{
			get { return _compositeAccessors; }
		}

		/// <summary>
		/// Turns a PropertyChanged from the wrapped object into FieldChanged. A null or empty name
		/// fires with a null field. When the named property is composite, its new value gets a
		/// fresh child subscription, and a null-field event comes before the event for the property
		/// itself, since any flattened child field may differ. A name that resolves to no field is
		/// reported through a DummyField.
		/// </summary>
		private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e == null || String.IsNullOrEmpty(e.PropertyName))
			{
				// update all
				FireFieldChanged(null);
				return;
			}
			
			DataObjectPropertyDescriptor compositeField;
			IDataField field = GetDataField(e.PropertyName, out compositeField);
			
			if (field != null)
			{
				// update composite accessor
				if (compositeField != null)
				{
					object dataObject = field.Value;
					IDataAccessor accessor = dataObject != null ? DataHelper.SelectAccessor(dataObject, this) : null;
					UpdateSubscription(compositeField, accessor);
					FireFieldChanged(null);
				}
				FireFieldChanged(field);
			}
			else
			{
				FireFieldChanged(new DummyField(this, e.PropertyName));
			}
		}

		#endregion

		#region Internal Classes

		/// <summary>
		/// Returned when a repeated type is detected; it yields nothing and Current is always null.
		/// </summary>
		private class EmptyEnumerator : IEnumerator<IDataField>
		{
			#region IEnumerator<IDataField> Members

			public IDataField Current
			{
				get { return null; }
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
				return false;
			}

			public void Reset()
			{}

			#endregion
		}

		/// <summary>
		/// Walks the owner's own non-composite properties first and queues composite ones, then
		/// drains each queued composite's child enumerator in turn. Once a child enumerator exists,
		/// own properties are no longer visited.
		/// </summary>
		private class Enumerator : IEnumerator<IDataField>
		{
			public Enumerator(CompositeObjectAccessor owner)
			{
				_owner = owner;
				DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(owner._dataObject.GetType());

				if (descriptor.CompositeFields.Count > 0)
				{
					// The queue starts with the descriptor's composite fields, and composite
					// properties met during the walk are appended to it.
					_compositeDescriptors = new List<DataObjectPropertyDescriptor>(descriptor.CompositeFields);
				}

				_enumerator = descriptor.GetEnumerator();
			}

			private readonly IEnumerator<DataObjectPropertyDescriptor> _enumerator;
			private readonly CompositeObjectAccessor _owner;
			private IDataAccessor _compositeDataAccessor;
			private List<DataObjectPropertyDescriptor> _compositeDescriptors;
			private IEnumerator<IDataField> _compositeEnumerator;
			private IDataField _current;

			#region IEnumerator<IDataField> Members

			public IDataField Current
			{
				get
				{
					// Builds the field lazily and caches it until the next MoveNext. The field
					// comes from the child enumerator once one is active, otherwise from the
					// owner's current property.
					return _current ?? (_current = _compositeEnumerator != null ?
						_compositeEnumerator.Current :
						new DataField(_owner, _owner._dataObject, _enumerator.Current)
					);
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
				_current = null;
				bool moveNext;
				if (_compositeEnumerator == null)
				{
					moveNext = _enumerator.MoveNext();
					while (moveNext)
					{
						DataObjectPropertyDescriptor current = _enumerator.Current;
						// A non-composite or null descriptor ends the loop and is yielded;
						// composite ones are queued instead of yielded.
						if (current == null || !current.IsComposite) break;
						
						if (_compositeDescriptors == null)
						{
							_compositeDescriptors = new List<DataObjectPropertyDescriptor>();
						}
						_compositeDescriptors.Add(current);
						
						moveNext = _enumerator.MoveNext();
					}
					
					// When own properties run out, control passes to the composite phase.
					if (!moveNext)
					{
						moveNext = MoveNextComposite();
					}
				}
				else
				{
					moveNext = MoveNextComposite();
				}

				return moveNext;
			}
			/// <summary>
			/// Advances the active child enumerator and skips fields whose accessor wraps an object
			/// of the owner's type. When the child is exhausted or absent, it dequeues the next
			/// composite property, builds a child enumerator from that property's value and tries
			/// again. It returns false only when the queue is empty and no child produced a field.
			/// A null value or a null accessor leaves _compositeEnumerator unchanged.
			/// </summary>
			private bool MoveNextComposite()
			{
				bool moveNext = false;
				if (_compositeEnumerator != null)
				{
					moveNext = _compositeEnumerator.MoveNext();

					// check for self recursion
					if (moveNext && _compositeEnumerator.Current != null)
					{
						object compositeDataObject = _compositeEnumerator.Current.DataAccessor.DataObject;
						if (compositeDataObject != null && Equals(_owner._dataObject.GetType(), compositeDataObject.GetType()))
						{
							moveNext = MoveNextComposite();
						}
					}
				}

				if (!moveNext && _compositeDescriptors != null && _compositeDescriptors.Count > 0)
				{
					DataField field = new DataField(_owner, _owner._dataObject, _compositeDescriptors[0]);
					_compositeDescriptors.RemoveAt(0);

					object value = field.Value;
					if (value != null)
					{
						// The owner is passed as parent, so a CompositeObjectAccessor child can
						// apply its recursion guard against the owner's type.
						_compositeDataAccessor = DataHelper.SelectAccessor(value, _owner);
						if (_compositeDataAccessor != null)
						{
							_compositeEnumerator = _compositeDataAccessor.GetEnumerator();
						}
					}

					moveNext = MoveNextComposite();
				}

				return moveNext;
			}

			public void Reset()
			{
				_enumerator.Reset();
			}

			#endregion
		}

		/// <summary>
		/// Binds one property descriptor to the accessor and the object it belongs to. Equality
		/// uses the accessor and the descriptor, so two fields created for the same property of the
		/// same accessor compare equal.
		/// </summary>
		private class DataField : IDataField
		{
			public DataField(CompositeObjectAccessor dataAccessor, object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
			{
				_dataAccessor = dataAccessor;
				_dataObject = dataObject;
				_objectPropertyDescriptor = objectPropertyDescriptor;
			}

			private readonly CompositeObjectAccessor _dataAccessor;
			private readonly object _dataObject;
			private readonly DataObjectPropertyDescriptor _objectPropertyDescriptor;

			#region IDataField Members

			public string Id
			{
				get { return _objectPropertyDescriptor.Id; }
			}

			public int Index
			{
				get { return _objectPropertyDescriptor.Index; }
			}

			public string DisplayName
			{
				get { return _objectPropertyDescriptor.DisplayName; }
			}

			public string Description
			{
				get { return _objectPropertyDescriptor.Description; }
			}

			public IFormat Format
			{
				get { return _objectPropertyDescriptor.Format; }
			}

			public bool Browsable
			{
				get { return _objectPropertyDescriptor.Browsable; }
			}

			public bool Bindable
			{
				get { return _objectPropertyDescriptor.Bindable; }
			}

			public bool Readonly
			{
				get { return _objectPropertyDescriptor.Readonly; }
			}

			public UITypeEditor Editor
			{
				get { return _objectPropertyDescriptor.UITypeEditor; }
			}

			public Type FieldType
			{
				get
				{
					PropertyDescriptor propertyDescriptor = _objectPropertyDescriptor != null ? _objectPropertyDescriptor.PropertyDescriptor : null;
					return propertyDescriptor != null ? propertyDescriptor.PropertyType : null;
				}
			}

			public IDataAccessor DataAccessor
			{
				get { return _dataAccessor; }
			}

			public object Value
			{
				get
				{
					// An object implementing IGetAccelerator may supply a getter for this field;
					// when it supplies none, the descriptor reads the value. Writes always go
					// through the descriptor.
					IGetAccelerator accelerator = _dataObject as IGetAccelerator;
					IGetter getter = accelerator != null ? accelerator.GetGetter(this) : null;
					return getter != null ? getter.GetValue() : _objectPropertyDescriptor.GetValue(_dataObject);
				}
				set
				{
					_objectPropertyDescriptor.SetValue(_dataObject, value);
				}
			}

			public bool IsComposite
			{
				get { return _objectPropertyDescriptor.IsComposite; }
			}

			public bool IsHierarchical
			{
				get { return _objectPropertyDescriptor.IsHierarchical; }
			}
			#endregion

			/// <summary>
			/// Lets callers raise FieldChanged for this field by hand through the owning accessor.
			/// </summary>
			public void NotifyUpdate()
			{
				_dataAccessor.FireFieldChanged(this);
			}

			public override bool Equals(object obj)
			{

				DataField field = obj as DataField;
				return field != null &&
					   Equals(field._dataAccessor, _dataAccessor) &&
					   Equals(field._objectPropertyDescriptor, _objectPropertyDescriptor);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					// Unchecked arithmetic lets the multiply by 397 wrap on overflow instead of
					// throwing, and null parts contribute 0.
					return ((_dataAccessor != null ? _dataAccessor.GetHashCode() : 0)*397) ^
						   (_objectPropertyDescriptor != null ? _objectPropertyDescriptor.GetHashCode() : 0);
				}
			}
		}

		/// <summary>
		/// Reports a changed property name that no descriptor resolves: it is read-only, not
		/// browsable or bindable, has index -1 and a null value, and writes to it are ignored.
		/// </summary>
		internal class DummyField : IDataField
		{
			private readonly CompositeObjectAccessor _owner;
			private readonly string _id;

			public DummyField(CompositeObjectAccessor owner, string id)
			{
				_owner = owner;
				_id = id;
			}

			#region IDataField Members

			public string Id
			{
				get { return _id; }
			}

			public int Index
			{
				get { return -1; }
			}

			public string DisplayName
			{
				get { return _id; }
			}

			public string Description
			{
				get { return null; }
			}

			public IFormat Format
			{
				get { return null; }
			}

			public bool Browsable
			{
				get { return false; }
			}

			public bool Bindable
			{
				get { return false; }
			}

			public bool Readonly
			{
				get { return true; }
			}

			public UITypeEditor Editor
			{
				get { return null;}
			}

			public Type FieldType
			{
				get { return typeof (object); }
			}

			public IDataAccessor DataAccessor
			{
				get { return _owner; }
			}

			public bool IsComposite
			{
				get { return false; }
			}

			public bool IsHierarchical
			{
				get { return false; }
			}

			public object Value
			{
				get { return null; }
				set {}
			}

			#endregion

			public void NotifyUpdate()
			{
				_owner.FireFieldChanged(this);
			}
		}
		#endregion
	}
}
