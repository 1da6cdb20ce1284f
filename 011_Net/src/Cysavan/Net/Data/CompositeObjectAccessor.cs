/*
 * Presents the properties of an arbitrary data object as a flat list of IDataField entries, using
 * the DataObjectTypeDescriptor of its runtime type. Properties marked as composite are flattened:
 * their current values are wrapped by an accessor obtained through SelectAccessor, and those
 * nested fields follow the object's own fields in enumeration, counting and index lookup. Each
 * accessor knows its parent, and every walk up that chain stops descending once an ancestor holds
 * an object of the same type. FieldChanged listeners are fed by the object's
 * INotifyPropertyChanged and by subscriptions to each composite accessor, which are rebuilt when a
 * composite property changes value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Internal;

#pragma warning disable 1591

namespace Cysavan.Net.Data
{
	/// <summary>
	/// Marker attribute for properties, with no members; allowed once per property and inherited by
	/// overriding properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CompositeFieldAttribute : Attribute
	{

	}

	public class CompositeObjectAccessor : IEnumerable<IDataField>, IDataAccessor
	{
		/// <summary>
		/// Accessor of the enclosing object, null for a top-level accessor; every recursion guard
		/// walks this chain to the root, comparing object types.
		/// </summary>
		private readonly CompositeObjectAccessor _parentAccessor;
		private readonly object _dataObject;
		/// <summary>
		/// Backing delegate of FieldChanged; its change from null to non-null and back decides when
		/// the accessor hooks and unhooks the underlying notifications.
		/// </summary>
		private EventHandler<FieldChangedEventArgs> _internalFieldChanged;
		/// <summary>
		/// Accessors of the composite property values currently subscribed to, keyed by property;
		/// null while nobody listens, and rebuilt by the first add.
		/// </summary>
		private Dictionary<DataObjectPropertyDescriptor, IDataAccessor> _compositeAccessors;

		/// <summary>
		/// Nests this accessor under parentAccessor so the recursion guards can see the object
		/// types of all enclosing levels.
		/// </summary>
		public CompositeObjectAccessor(object dataObject, CompositeObjectAccessor parentAccessor)
		{
			_parentAccessor = parentAccessor;
			_dataObject = dataObject;
		}

		/// <summary>
		/// Creates a top-level accessor with no parent, so no recursion guard ever triggers at this
		/// level.
		/// </summary>
		public CompositeObjectAccessor(object dataObject)
		{
			_dataObject = dataObject;
		}

		/// <summary>
		/// The guard compares types, not instances, so a nested object of an ancestor's type yields
		/// no fields even when it is a different instance.
		/// </summary>
		public IEnumerator<IDataField> GetEnumerator()
		{
			// Prevent infinite recursion caused by composite fields that are referencing each other
			bool hasLoop = false;
			// Loop detection needs to search the complete parent tree ...
			for (CompositeObjectAccessor parentAccessor = _parentAccessor;
				parentAccessor != null;
				parentAccessor = parentAccessor._parentAccessor)
			{
				// Dangerous case - the same object type was seen in a parent level
				if (parentAccessor._dataObject != null
					&& parentAccessor._dataObject.GetType().Equals(_dataObject.GetType()))
				{
					hasLoop = true;
					break;
				}
			}
			// ... and only stops if there is a loop detected.
			if (!hasLoop)
			{
				IEnumerator<IDataField> enumerator = new Enumerator(this);
				return enumerator;
			}
			else
			{
				return new EmptyEnumerator();
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public IDataField this[string id]
		{
			get
			{
				// The composite descriptor reported by the lookup is not needed for access by
				// name.
				DataObjectPropertyDescriptor dummyProperty;
				return GetDataField(id, out dummyProperty);
			}
		}

		/// <summary>
		/// Resolves id first against the object's own properties, including composite ones, which
		/// are also reported through compositeProperty; otherwise it asks the accessor of each
		/// non-null composite value in CompositeFields order and returns the first hit. A name
		/// found at this level is never looked up in composites, and a null id gives null without
		/// any search.
		/// </summary>
		private IDataField GetDataField(string id, out DataObjectPropertyDescriptor compositeProperty)
		{
			compositeProperty = null;
			IDataField result = null;
			DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
			DataObjectPropertyDescriptor field = id != null ? typeDescriptor[id] : null;
			if (field != null)
			{
				if (field.IsComposite)
				{
					compositeProperty = field;
				}
				result = new DataField(this, _dataObject, field);
			}
			else if (id != null)
			{
				// Prevent infinite recursion caused by composite fields that are referencing each other
				for (CompositeObjectAccessor parentAccessor = _parentAccessor;
					parentAccessor != null;
					parentAccessor = parentAccessor._parentAccessor)
				{
					if (parentAccessor._dataObject != null
						&& parentAccessor._dataObject.GetType().Equals(_dataObject.GetType()))
					{
						// A same-type ancestor means the composites could lead back into this same
						// search, so the lookup ends with no field.
						return null;
					}
				}
				IList<DataObjectPropertyDescriptor> compositeFields = typeDescriptor.CompositeFields;
				foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
				{
					object compositeObject = compositeField.GetValue(_dataObject);
					if (compositeObject != null)
					{
						IDataAccessor compositeAccessor = compositeObject.SelectAccessor(this);
						// An accessor without the id gives null, and the search moves on to the
						// next composite.
						result = compositeAccessor != null ? compositeAccessor[id] : null;
						if (result != null)
						{
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Positions 0 to Count-1 of the type descriptor address the object's own properties;
		/// higher positions run through the composite values in CompositeFields order, each
		/// covering as many positions as its accessor's Count.
		/// </summary>
		public IDataField this[int index]
		{
			get
			{
				IDataField result = null;

				DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());

				DataObjectPropertyDescriptor objectPropertyDescriptor = typeDescriptor[index];
				if (objectPropertyDescriptor != null)
				{
					result = new DataField(this, _dataObject, objectPropertyDescriptor);
				}
				else
				{
					// Prevent infinite recursion caused by composite fields that are referencing each other
					for (CompositeObjectAccessor parentAccessor = _parentAccessor;
						parentAccessor != null;
						parentAccessor = parentAccessor._parentAccessor)
					{
						if (parentAccessor._dataObject != null
							&& parentAccessor._dataObject.GetType().Equals(_dataObject.GetType()))
						{
							return null;
						}
					}
					// Shifts index into each composite's local range: with 3 own properties and a
					// first composite of 2 fields, index 4 asks that composite for 4 - 3 = 1,
					// while index 6 asks it for 3 and, when that gives null, asks the next
					// composite for 6 - 3 - 2 = 1.
					int adjustedIndex = -typeDescriptor.Count;
					IList<DataObjectPropertyDescriptor> compositeFields = typeDescriptor.CompositeFields;
					foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
					{
						object compositeObject = compositeField.GetValue(_dataObject);
						if (compositeObject != null)
						{
							IDataAccessor compositeAccessor = compositeObject.SelectAccessor(this);
							result = compositeAccessor != null ? compositeAccessor[adjustedIndex + index] : null;
							if (result != null)
							{
								break;
							}
							// A composite that yields nothing still consumes its Count of
							// positions; a null value is skipped without consuming any, and a
							// missing accessor consumes none.
							adjustedIndex -= compositeAccessor != null ? compositeAccessor.Count : 0;
						}
					}
				}
				return result;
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
				return true;
			}
		}

		public int Count
		{
			get
			{
				// Prevent infinite recursion caused by composite fields that are referencing each other
				// Loop detection needs to search the complete parent tree ...
				for (CompositeObjectAccessor parentAccessor = _parentAccessor;
					parentAccessor != null;
					parentAccessor = parentAccessor._parentAccessor)
				{
					// Dangerous case - the same object type was seen in a parent level
					if (parentAccessor._dataObject != null
						&& parentAccessor._dataObject.GetType().Equals(_dataObject.GetType()))
					{
						// Prevent looping ...
						return 0;
					}
				}

				// Fields of composites are counted by selecting the composite accessor.

				DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());

				IList<DataObjectPropertyDescriptor> compositeFields = typeDescriptor.CompositeFields;
				// Own property count plus the Count of each non-null composite's accessor, e.g. 3
				// + 2 + 4 = 9; setting a composite property to null shrinks the total and shifts
				// the positions of later composite fields.
				int result = typeDescriptor.Count;
				foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
				{
					object compositeObject = compositeField.GetValue(_dataObject);
					if (compositeObject != null)
					{
						IDataAccessor compositeAccessor = compositeObject.SelectAccessor(this);
						if (compositeAccessor != null)
						{
							result += compositeAccessor.Count;
						}
					}
				}

				return result;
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
                IList<IDataField> dataFields = null;

				// A null data object gives null here rather than an exception; the result is also
				// null, not an empty list, when the type declares no hierarchical properties.
				DataObjectTypeDescriptor typeDescriptor = _dataObject != null ? DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType()) : null;
				if (typeDescriptor != null)
				{
					IList<DataObjectPropertyDescriptor> dataFieldDescriptors = typeDescriptor.HierarchicalFields;
					if (dataFieldDescriptors != null && dataFieldDescriptors.Count > 0)
					{
						dataFields = new List<IDataField>();
						foreach (DataObjectPropertyDescriptor descriptor in dataFieldDescriptors)
						{
							dataFields.Add(new DataField(this, _dataObject, descriptor));
						}
					}
				}
                return dataFields;
			}
		}

		/// <summary>
		/// Only the first handler hooks the object's PropertyChanged and subscribes to each
		/// composite value's accessor; later handlers just join the delegate.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				bool listenerWasEmpty = (_internalFieldChanged == null);
				_internalFieldChanged += value;
				if (listenerWasEmpty)
				{
					INotifyPropertyChanged scopedDataObject = _dataObject as INotifyPropertyChanged;
					if (scopedDataObject != null)
					{
						scopedDataObject.PropertyChanged += OnDataObjectPropertyChanged;
					}
					// Prevent infinite recursion caused by composite fields that are referencing each other
					for (CompositeObjectAccessor parentAccessor = _parentAccessor;
						parentAccessor != null;
						parentAccessor = parentAccessor._parentAccessor)
					{
						if (parentAccessor._dataObject != null
							&& parentAccessor._dataObject.GetType().Equals(_dataObject.GetType()))
						{
							// With a same-type ancestor the object's own notifications stay
							// hooked, but composites are not subscribed, which stops the
							// subscription chain from descending further.
							return;
						}
					}
					// Ensure that composites are listening
					var descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
					var compositeFields = descriptor.CompositeFields;
					// The dictionary is created up front whenever the type has composites, even if
					// every composite value is null.
					if (compositeFields.Count > 0 && _compositeAccessors == null)
					{
						_compositeAccessors = new Dictionary<DataObjectPropertyDescriptor, IDataAccessor>();
					}
					foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
					{
						object compositeObject = compositeField.GetValue(_dataObject);
						// A null composite value passes a null accessor, which only drops any
						// stale entry for that property.
						IDataAccessor compositeAccessor = compositeObject != null ? compositeObject.SelectAccessor(this) : null;
						// Register the accessor to get the composite's events
						UpdateSubscription(compositeField, compositeAccessor);
					}
				}
			}
			// Removing the last handler unhooks the object and every composite accessor and drops
			// the dictionary, so a later add starts from a fresh state.
			remove
			{
				_internalFieldChanged -= value;
				if (_internalFieldChanged == null)
				{
					INotifyPropertyChanged scopedDataObject = _dataObject as INotifyPropertyChanged;
					if (scopedDataObject != null)
					{
						scopedDataObject.PropertyChanged -= OnDataObjectPropertyChanged;
					}
					if (_compositeAccessors != null)
					{
						foreach (KeyValuePair<DataObjectPropertyDescriptor, IDataAccessor> compositeAccessor in _compositeAccessors)
						{
							if (compositeAccessor.Value != null)
							{
								compositeAccessor.Value.FieldChanged -= OnCompositeFieldChanged;
							}
						}
					}
					_compositeAccessors = null;
				}
			}
		}

		/// <summary>
		/// Exposes the live subscription map within the assembly; null while no FieldChanged
		/// handler is attached.
		/// </summary>
		internal Dictionary<DataObjectPropertyDescriptor, IDataAccessor> CompositeAccessors
		{
			get
			{
				return _compositeAccessors;
			}
		}

		/// <summary>
		/// Keeps at most one subscription per composite property: an entry whose accessor wraps the
		/// same object as the new one is left alone; otherwise the old accessor is unsubscribed and
		/// removed, and a non-null new accessor is stored and subscribed.
		/// </summary>
		private void UpdateSubscription(DataObjectPropertyDescriptor compositeField, IDataAccessor newAccessor)
		{
			IDataAccessor previousAccessor;
			if (_compositeAccessors != null && _compositeAccessors.TryGetValue(compositeField, out previousAccessor))
			{
				// The == on two object-typed values compares references, so an equal but distinct
				// object still triggers a resubscription.
				if (previousAccessor != null && newAccessor != null && previousAccessor.DataObject == newAccessor.DataObject)
				{
					// Nothing to do
					return;
				}

				// Deregister and remove anyway ...
				if (previousAccessor != null)
				{
					previousAccessor.FieldChanged -= OnCompositeFieldChanged;
				}
				_compositeAccessors.Remove(compositeField);
			}

			// ... and register and add again (previous definition could have been null)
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
		/// Re-raises a nested change with this accessor as sender while keeping the nested field,
		/// so listeners higher up receive the innermost field.
		/// </summary>
		private void OnCompositeFieldChanged(object sender, FieldChangedEventArgs e)
		{
			FireFieldChanged(e.Field);
		}

		/// <summary>
		/// Copies the delegate under the lock and invokes the copy outside it, so handlers that add
		/// or remove listeners do not affect the call in progress.
		/// </summary>
		private void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> handler;
			lock (this)
			{
				handler = (EventHandler<FieldChangedEventArgs>)((_internalFieldChanged != null) ? _internalFieldChanged.Clone() : null);
			}
			if (handler != null)
			{
				handler(this, new FieldChangedEventArgs(this, field));
			}

		}

		private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A missing or empty property name signals that the whole object may have changed, and
			// this is reported as a null field.
			if (e == null || string.IsNullOrEmpty(e.PropertyName))
			{
				FireFieldChanged(null);
			}
			else
			{
				DataObjectPropertyDescriptor compositeProperty;
				// Get the field; in case this is a composite property, we need to update container logic
				IDataField field = GetDataField(e.PropertyName, out compositeProperty);
				if (field != null)
				{
					if (compositeProperty != null)
					{
						// Note - better to ask the field value once and pass it the method instead of using this[]
						object compositeObject = field.Value;
						IDataAccessor compositeAccessor = compositeObject != null ? compositeObject.SelectAccessor(this) : null;
						// Register the accessor to get all events ...
						UpdateSubscription(compositeProperty, compositeAccessor);
						// ... this event is for the property that was implicitly changed due to an offset in the accessor
						FireFieldChanged(null);
					}
					FireFieldChanged(field);
				}
				else
				{
					// Workaround for object properties without being fields
					FireFieldChanged(new DummyField(this, e.PropertyName));
				}
			}
		}

		#region DataField
		/// <summary>
		/// Field bound to one property of one data object; reads and writes go through the property
		/// descriptor, and NotifyUpdate raises the owning accessor's FieldChanged.
		/// </summary>
		private sealed class DataField : IDataField
		{
			private readonly CompositeObjectAccessor _dataAccessor;
			private readonly object _dataObject;
			private readonly DataObjectPropertyDescriptor _objectPropertyDescriptor;

			public DataField(CompositeObjectAccessor dataAccessor, object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
			{
				_dataAccessor = dataAccessor;
				_dataObject = dataObject;
				_objectPropertyDescriptor = objectPropertyDescriptor;
			}

			public string Id
			{
				get
				{
					return _objectPropertyDescriptor.Id;
				}
			}

			public int Index
			{
				get
				{
					return _objectPropertyDescriptor.Index;
				}
			}

			public string DisplayName
			{
				get
				{
					return _objectPropertyDescriptor.DisplayName;
				}
			}

			public string Description
			{
				get
				{
					return _objectPropertyDescriptor.Description;
				}
			}

			public Cysavan.Net.Formats.IFormat Format
			{
				get
				{
					return _objectPropertyDescriptor.Format;
				}
			}

			public bool Browsable
			{
				get
				{
					return _objectPropertyDescriptor.Browsable;
				}
			}

			public bool Bindable
			{
				get
				{
					return _objectPropertyDescriptor.Bindable;
				}
			}

			public bool Readonly
			{
				get
				{
					return _objectPropertyDescriptor.Readonly;
				}
			}

			public UITypeEditor Editor
			{
				get
				{
					return _objectPropertyDescriptor.UITypeEditor;
				}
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
				get
				{
					return _dataAccessor;
				}
			}

			public object Value
			{
				get
				{
					// When the object implements IGetAccelerator and supplies a getter for this
					// field, that getter is used; otherwise the value is read through the property
					// descriptor.
					IGetAccelerator getAcceleratorObject = _dataObject as IGetAccelerator;
					IGetter getter = getAcceleratorObject != null ? getAcceleratorObject.GetGetter(this) : null;
					return getter != null ? getter.GetValue() : _objectPropertyDescriptor.GetValue(_dataObject);
				}
				set
				{
					_objectPropertyDescriptor.SetValue(_dataObject, value);
				}
			}

			public bool IsComposite
			{
				get
				{
					return _objectPropertyDescriptor.IsComposite;
				}
			}

			public bool IsHierarchical
			{
				get
				{
					return _objectPropertyDescriptor.IsHierarchical;
				}
			}

			public void NotifyUpdate()
			{
				_dataAccessor.FireFieldChanged(this);
			}

			// Fields are equal if both the hosting accessor and the field descriptor are equal.
			public override bool Equals(object obj)
			{
				DataField df = obj as DataField;
				return df != null && object.Equals(df._dataAccessor, _dataAccessor) && object.Equals(df._objectPropertyDescriptor, _objectPropertyDescriptor);
			}

			/// <summary>
			/// The hash combines the same two members that Equals compares, so equal fields hash
			/// alike.
			/// </summary>
			public override int GetHashCode()
			{
				return ((_dataAccessor != null ? _dataAccessor.GetHashCode() : 0) * 397) ^ (_objectPropertyDescriptor != null ? _objectPropertyDescriptor.GetHashCode() : 0);
			}
		}
		#endregion
		#region DummyField
		/// <summary>
		/// Placeholder for a changed property name that the type descriptor does not resolve, so
		/// listeners still learn the name; it is read-only, neither browsable nor bindable, has
		/// index -1 and value null, and ignores writes.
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

			public string Id
			{
				get
				{
					return _id;
				}
			}

			public int Index
			{
				get
				{
					return -1;
				}
			}

			public string DisplayName
			{
				get
				{
					return _id;
				}
			}

			public string Description
			{
				get
				{
					return null;
				}
			}

			public Cysavan.Net.Formats.IFormat Format
			{
				get
				{
					return null;
				}
			}

			public bool Browsable
			{
				get
				{
					return false;
				}
			}

			public bool Bindable
			{
				get
				{
					return false;
				}
			}

			public bool Readonly
			{
				get
				{
					return true;
				}
			}

			public UITypeEditor Editor
			{
				get
				{
					return null;
				}
			}

			public Type FieldType
			{
				get
				{
					return typeof(object);
				}
			}

			public IDataAccessor DataAccessor
			{
				get
				{
					return _owner;
				}
			}

			public bool IsComposite
			{
				get
				{
					return false;
				}
			}

			public bool IsHierarchical
			{
				get
				{
					return false;
				}
			}

			public object Value
			{
				get
				{
					return null;
				}
				set
				{
					// Nothing
				}
			}

			public void NotifyUpdate()
			{
				_owner.FireFieldChanged(this);
			}
		}
		#endregion
		#region Enumerator
		/// <summary>
		/// Walks the object's own fields first and then, one composite at a time, the fields
		/// produced by each composite value's accessor; the queue of composites starts from
		/// CompositeFields and grows with any composite descriptor met during the direct pass.
		/// </summary>
		private sealed class Enumerator : IEnumerator<IDataField>
		{
			private readonly IEnumerator<DataObjectPropertyDescriptor> _enumerator;
			private readonly CompositeObjectAccessor _owner;
			IDataAccessor _compositeDataAccessor;
			List<DataObjectPropertyDescriptor> _compositeDescriptors;
			/// <summary>
			/// Non-null once the composite phase has begun; from then on MoveNext never returns to
			/// the direct fields.
			/// </summary>
			IEnumerator<IDataField> _compositeEnumerator;
			/// <summary>
			/// Cached result of Current, cleared by each MoveNext.
			/// </summary>
			IDataField _current;

			public Enumerator(CompositeObjectAccessor owner)
			{
				this._owner = owner;
				DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(owner._dataObject.GetType());
				if (typeDescriptor.CompositeFields.Count > 0)
				{
					_compositeDescriptors = new List<DataObjectPropertyDescriptor>(typeDescriptor.CompositeFields);
				}
				_enumerator = typeDescriptor.GetEnumerator();
			}

			public bool MoveNext()
			{
				_current = null;
				bool result;
				if (_compositeEnumerator == null)
				{
					// Get the next "direct" field ...
					result = _enumerator.MoveNext();
					while (result)
					{
						DataObjectPropertyDescriptor descriptor = _enumerator.Current;
						// A null descriptor ends the skipping and is reported as a direct field.
						if (descriptor == null || !descriptor.IsComposite)
						{
							break;
						}
						if (_compositeDescriptors == null)
						{
							_compositeDescriptors = new List<DataObjectPropertyDescriptor>();
						}
						// Found a composite - first, add it for later processing ...
						_compositeDescriptors.Add(descriptor);
						// ... and move to the next field/composite
						result = _enumerator.MoveNext();
					}

					// ... and move to the next composite.
					// If no immediate field could be detected, reuse the composite processing logic
					if (!result)
					{
						// Direct fields are exhausted, so the composite phase takes over from this
						// call.
						result = MoveNextComposite();
					}
				}
				else
				{
					result = MoveNextComposite();
				}
				return result;
			}

			public void Reset()
			{
				_enumerator.Reset();
			}

			public IDataField Current
			{
				get
				{
					// In the composite phase the nested enumerator's current field is returned
					// unchanged, so its DataAccessor is the nested accessor, not the owner.
					return _current ?? (_current = (_compositeEnumerator != null ? _compositeEnumerator.Current : new DataField(_owner, _owner._dataObject, _enumerator.Current)));
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			/// <summary>
			/// Advances the active nested enumerator; when it is exhausted or absent, takes the
			/// next queued composite descriptor, opens an enumerator on its value's accessor and
			/// retries, returning false once the queue is empty and nothing is left.
			/// </summary>
			private bool MoveNextComposite()
			{
				bool result = false;
				// Active composite enumerator found?
				if (_compositeEnumerator != null)
				{
					// Get the next field in that enumerator
					result = _compositeEnumerator.MoveNext();
					if (result && _compositeEnumerator.Current != null)
					{
						// Skip fields of a next level that has the same object type
						object compositeDataObject = _compositeEnumerator.Current.DataAccessor.DataObject;
						// Fields whose accessor wraps an object of the owner's type are skipped by
						// recursing, which mirrors the type-based loop guard of the accessor.
						if (compositeDataObject != null && _owner._dataObject.GetType().Equals(compositeDataObject.GetType()))
						{
							// (Recursive) skip the enumeration and try to go as far as possible with that composite
							result = MoveNextComposite();
						}
					}
				}

				// Again - no immediate field could be detected, and no active enumerator
				if (!result && _compositeDescriptors != null && _compositeDescriptors.Count > 0)
				{
					DataField compositeField = new DataField(_owner, _owner._dataObject, _compositeDescriptors[0]);
					_compositeDescriptors.RemoveAt(0);
					object compositeObject = compositeField.Value;
					if (compositeObject != null)
					{
						_compositeDataAccessor = compositeObject.SelectAccessor(_owner);
						if (_compositeDataAccessor != null)
						{
							_compositeEnumerator = _compositeDataAccessor.GetEnumerator();
						}
					}
					// The retry either reads from the newly opened enumerator or moves on to the
					// next queued descriptor.
					result = MoveNextComposite();
				}
				return result;
			}

			#region IDisposable Members
			public void Dispose()
			{
				// Nothing;
			}
			#endregion
		}
		#endregion
		#region EmptyEnumerator
		/// <summary>
		/// Returned by GetEnumerator when a same-type ancestor exists; it yields nothing, and
		/// Current is null.
		/// </summary>
		private sealed class EmptyEnumerator : IEnumerator<IDataField>
		{
			public EmptyEnumerator()
			{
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
				return false;
			}

			public void Reset()
			{
				// Nothing
			}

			public IDataField Current
			{
				get
				{
					return null;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			#endregion
		}
		#endregion
	}
}
