namespace Cysavan.Net.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;

    using Cysavan.Net.Formats;

    using Internal;

    /// <summary>
    /// An <see cref="IDataAccessor"/> implementation that is able to dig into data source structure by means of data accessors hierarchy.
    /// </summary>
    public class CompositeObjectAccessor : IDataAccessor, IEnumerable<IDataField>
    {
        /// <summary>
        /// An internal empty enumerator implementation.
        /// </summary>
        private class EmptyEnumerator : IEnumerator<IDataField>
        {
            /// <summary>
            /// Dummy method.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// No more elements.
            /// </summary>
            public bool MoveNext()
            {
                // Always false, so Current is never valid; this is what a type nested inside an
                // ancestor of the same type enumerates.
                return false;
            }

            /// <summary>
            /// Dummy method.
            /// </summary>
            public void Reset()
            {
            }

            /// <summary>
            /// Gets the <see cref="IDataField" /> at current position.
            /// </summary>
            /// <value>The current.</value>
            public IDataField Current
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField"/> at current position.
            /// </summary>
            /// <value>The current.</value>
            object IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }
        }

        /// <summary>
        /// An <see cref="IDataField"/> enumerator of <see cref="CompositeObjectAccessor"/> class.
        /// </summary>
        private class Enumerator : IEnumerator<IDataField>
        {
            /// <summary>
            /// Holds a <see cref="IEnumerator"/> of object properties.
            /// </summary>
            private readonly IEnumerator<DataObjectPropertyDescriptor> _enumerator;

            /// <summary>
            /// Holds a reference to the owner.
            /// </summary>
            private readonly CompositeObjectAccessor _owner;

            /// <summary>
            /// Holds a reference to the composite data accessor.
            /// </summary>
            private IDataAccessor _compositeDataAccessor;

            /// <summary>
            /// Holds a temporary list of composite properties.
            /// </summary>
            private List<DataObjectPropertyDescriptor> _compositeDescriptors;

            /// <summary>
            /// Holds a reference to the composite enumerator.
            /// </summary>
            private IEnumerator<IDataField> _compositeEnumerator;

            /// <summary>
            /// Holds a reference to the current field.
            /// </summary>
            private IDataField _current;

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            public Enumerator(CompositeObjectAccessor owner)
            {
                _owner = owner;
                // Composite fields known up front are queued for visiting after the flat fields.
                DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(owner._dataObject.GetType());
                if (descriptor.CompositeFields.Count > 0)
                    _compositeDescriptors = new List<DataObjectPropertyDescriptor>(descriptor.CompositeFields);
                _enumerator = descriptor.GetEnumerator();
            }

            /// <summary>
            /// Dummy implementation.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Advances to next element.
            /// </summary>
            public bool MoveNext()
            {
                // The cached field is cleared so that Current builds a new wrapper for the new
                // position.
                _current = null;
                bool result;
                if (_compositeEnumerator == null)
                {
                    result = _enumerator.MoveNext();
                    while (result)
                    {
                        DataObjectPropertyDescriptor descriptor = _enumerator.Current;
                        // Composite descriptors met in the flat sequence are set aside and skipped
                        // here; their nested fields come later through MoveNextComposite.
                        if (descriptor == null || !descriptor.IsComposite)
                            break;
                        // The list can be null when the type reports no composite fields up front
                        // but still yields composite descriptors.
                        if (_compositeDescriptors == null)
                            _compositeDescriptors = new List<DataObjectPropertyDescriptor>();
                        if (!_compositeDescriptors.Contains(descriptor))
                            _compositeDescriptors.Add(descriptor);
                        result = _enumerator.MoveNext();
                    }
                    // Once the flat fields are used up, enumeration moves on to the nested
                    // accessors in queue order.
                    if (!result)
                        result = this.MoveNextComposite();
                }
                else
                    result = this.MoveNextComposite();
                return result;
            }

            /// <summary>
            /// Resets the collection.
            /// </summary>
            public void Reset()
            {
                // Only the flat enumerator is reset; the composite queue and the active nested
                // enumerator keep their state, so a second pass does not repeat nested fields.
                _enumerator.Reset();
            }

            /// <summary>
            /// Gets the <see cref="IDataField"/> at current position.
            /// </summary>
            /// <value>The current.</value>
            public IDataField Current
            {
                get
                {
                    // The field is built lazily and cached until the next MoveNext, so repeated
                    // reads of Current return the same instance.
                    return _current ?? (_current = _compositeEnumerator != null ? _compositeEnumerator.Current : new CompositeObjectAccessor.DataField(_owner, _owner._dataObject, _enumerator.Current));
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField" /> at current position.
            /// </summary>
            /// <value>The current.</value>
            object IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }

            /// <summary>
            /// Advances to the next element in composite data accessors iteration.
            /// </summary>
            private bool MoveNextComposite()
            {
                bool result = false;
                if (_compositeEnumerator != null)
                {
                    result = _compositeEnumerator.MoveNext();
                    // A nested field whose object has the owner's type is skipped by recursing,
                    // which stops self-similar object graphs from repeating.
                    if (result && _compositeEnumerator.Current != null)
                    {
                        var dataObject = _compositeEnumerator.Current.DataAccessor.DataObject;
                        if (dataObject != null && Equals(_owner._dataObject.GetType(), dataObject.GetType()))
                        {
                            result = this.MoveNextComposite();
                        }
                    }
                }
                // When the current nested enumerator is used up, the next queued composite
                // property is read and its value becomes the next nested source.
                if (!result && _compositeDescriptors != null && _compositeDescriptors.Count > 0)
                {
                    var field = new DataField(_owner, _owner._dataObject, _compositeDescriptors[0]);
                    // Removing the head of the queue makes sure each composite property is visited
                    // at most once.
                    _compositeDescriptors.RemoveAt(0);
                    object dataObject = field.Value;
                    // A null composite value or a null accessor leaves the old nested enumerator
                    // in place; the recursive call below then finds it used up and moves to the
                    // next queued entry.
                    if (dataObject != null)
                    {
                        _compositeDataAccessor = Cysavan.Net.Internal.DataHelper.SelectAccessor(dataObject, _owner);
                        if (_compositeDataAccessor != null)
                            _compositeEnumerator = _compositeDataAccessor.GetEnumerator();
                    }
                    result = this.MoveNextComposite();
                }
                return result;
            }
        }

        /// <summary>
        /// A <see cref="IDataField"/> wrapper around <see cref="DataObjectPropertyDescriptor"/>.
        /// </summary>
        private class DataField : IDataField
        {
            /// <summary>
            /// Holds a reference to the <see cref="CompositeObjectAccessor"/>.
            /// </summary>
            private readonly CompositeObjectAccessor _dataAccessor;

            /// <summary>
            /// Holds the data object.
            /// </summary>
            private readonly object _dataObject;

            /// <summary>
            /// Holds the object property descriptor
            /// </summary>
            private readonly DataObjectPropertyDescriptor _objectPropertyDescriptor;

            /// <summary>
            /// Initializes a new instance of the <see cref="DataField"/> class.
            /// </summary>
            /// <param name="dataAccessor">The data accessor.</param>
            /// <param name="dataObject">The data object.</param>
            /// <param name="objectPropertyDescriptor">The object property descriptor.</param>
            public DataField(CompositeObjectAccessor dataAccessor, object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
            {
                _dataAccessor = dataAccessor;
                _dataObject = dataObject;
                _objectPropertyDescriptor = objectPropertyDescriptor;
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Id" />.
            /// </summary>
            /// <value>The identifier.</value>
            public string Id
            {
                get
                {
                    return _objectPropertyDescriptor.Id;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Index" />.
            /// </summary>
            /// <value>The index.</value>
            public int Index
            {
                get
                {
                    return _objectPropertyDescriptor.Index;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.DisplayName" />.
            /// </summary>
            /// <value>The display name.</value>
            public string DisplayName
            {
                get
                {
                    return _objectPropertyDescriptor.DisplayName;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Description" />.
            /// </summary>
            /// <value>The description.</value>
            public string Description
            {
                get
                {
                    return _objectPropertyDescriptor.Description;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Format" />.
            /// </summary>
            /// <value>The format.</value>
            public IFormat Format
            {
                get
                {
                    return _objectPropertyDescriptor.Format;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Browsable" />.
            /// </summary>
            /// <value>The browsable.</value>
            public bool Browsable
            {
                get
                {
                    return _objectPropertyDescriptor.Browsable;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Bindable" />.
            /// </summary>
            /// <value>The bindable.</value>
            public bool Bindable
            {
                get
                {
                    return _objectPropertyDescriptor.Bindable;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Readonly" />.
            /// </summary>
            /// <value>The readonly.</value>
            public bool Readonly
            {
                get
                {
                    return _objectPropertyDescriptor.Readonly;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.Editor" />.
            /// </summary>
            /// <value>The editor.</value>
            public UITypeEditor Editor
            {
                get
                {
                    return _objectPropertyDescriptor.UITypeEditor;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.FieldType" />.
            /// </summary>
            /// <value>The type of the field.</value>
            public Type FieldType
            {
                get
                {
                    // A missing descriptor or property descriptor gives a null type instead of
                    // throwing.
                    var propertyDescriptor = _objectPropertyDescriptor?.PropertyDescriptor;
                    return propertyDescriptor == null ? null : propertyDescriptor.PropertyType;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.DataAccessor" />.
            /// </summary>
            /// <value>The data accessor.</value>
            public IDataAccessor DataAccessor
            {
                get
                {
                    return _dataAccessor;
                }
            }

            /// <summary>
            /// Gets and sets the <see cref="IDataField.Value" />.
            /// </summary>
            /// <value>The value.</value>
            public object Value
            {
                get
                {
                    // A data object implementing IGetAccelerator can supply a getter, such as a
                    // compiled one; without one, the value is read through the descriptor.
                    var accelerator = _dataObject as IGetAccelerator;
                    IGetter result = accelerator?.GetGetter(this);
                    if (result == null)
                    {
                        return _objectPropertyDescriptor.GetValue(_dataObject);
                    }
                    return result.GetValue();
                }
                set
                {
                    _objectPropertyDescriptor.SetValue(_dataObject, value);
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.IsComposite" />.
            /// </summary>
            /// <value><c>true</c> if this instance is composite; otherwise, <c>false</c>.</value>
            public bool IsComposite
            {
                get
                {
                    return _objectPropertyDescriptor.IsComposite;
                }
            }

            /// <summary>
            /// Gets the <see cref="IDataField.IsHierarchical" />.
            /// </summary>
            /// <value><c>true</c> if this instance is hierarchical; otherwise, <c>false</c>.</value>
            public bool IsHierarchical
            {
                get
                {
                    return _objectPropertyDescriptor.IsHierarchical;
                }
            }

            /// <summary>
            /// Notifies if the <see cref="Value"/> has been changed.
            /// </summary>
            public void NotifyUpdate()
            {
                // The change is raised on the owning accessor, so subscribers of every ancestor
                // accessor are notified through OnCompositeFieldChanged.
                _dataAccessor.FireFieldChanged(this);
            }

            /// <summary>
            /// Determines whether the specified <see cref="Object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
            /// <returns><c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
            public override bool Equals(object obj)
            {
                var field = obj as DataField;
                // Equality depends on accessor and descriptor only, so fresh wrappers for the same
                // property compare equal, which lets them serve as dictionary keys.
                return field != null && Equals(field._dataAccessor, _dataAccessor) && Equals(field._objectPropertyDescriptor, _objectPropertyDescriptor);
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
            /// </returns>
            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiplying by 397 before XOR spreads the accessor hash so that swapping the
                    // two hashes gives a different result.
                    return ((_dataAccessor != null ? _dataAccessor.GetHashCode() : 0) * 397) ^ (_objectPropertyDescriptor != null ? _objectPropertyDescriptor.GetHashCode() : 0);
                }
            }
        }

        /// <summary>
        /// Holds the data object.
        /// </summary>
        private readonly object _dataObject;

        /// <summary>
        /// Holds the parent accessor.
        /// </summary>
        private readonly CompositeObjectAccessor _parentAccessor;

        /// <summary>
        /// Holds the internal event delegate.
        /// </summary>
        private EventHandler<FieldChangedEventArgs> _internalFieldChanged;

        /// <summary>
        /// Holds the composite accessors.
        /// </summary>
        private Dictionary<DataObjectPropertyDescriptor, IDataAccessor> _compositeAccessors;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeObjectAccessor" /> class.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="parentAccessor">The parent accessor.</param>
        public CompositeObjectAccessor(object dataObject, CompositeObjectAccessor parentAccessor)
        {
            _parentAccessor = parentAccessor;
            _dataObject = dataObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeObjectAccessor" /> class.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        public CompositeObjectAccessor(object dataObject)
        {
            _dataObject = dataObject;
        }

        /// <summary>
        /// Gets the <see cref="IDataField" /> enumerator.
        /// </summary>
        /// <returns>An enumerator that iterates through the collection.</returns>
        public IEnumerator<IDataField> GetEnumerator()
        {
            bool recursive = false;
            for (CompositeObjectAccessor parent = _parentAccessor; parent != null; parent = parent._parentAccessor)
            {
                var dataObject = parent._dataObject;
                // If an ancestor wraps an object of the same type, no fields are listed, which
                // stops endless descent through recursive composite properties.
                if (dataObject != null && Equals(dataObject.GetType(), _dataObject.GetType()))
                {
                    recursive = true;
                    break;
                }
            }
            if (recursive)
                return new EmptyEnumerator();
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Gets the <see cref="IDataField" />.<see cref="IDataField.Id"/>.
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
        /// Gets the data field.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="compositeProperty">The composite property descriptor, if found.</param>
        /// <returns>A data field for a given identifier.</returns>
        private IDataField GetDataField(string id, out DataObjectPropertyDescriptor compositeProperty)
        {
            compositeProperty = null;
            IDataField result = null;
            var descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
            // A null id matches nothing and skips the nested search, so an unknown property name
            // gives a null field.
            var objectProperty = id != null ? descriptor[id] : null;
            if (objectProperty != null)
            {
                // compositeProperty is set only when the property is found directly on this
                // object, never for a match inside a nested object.
                if (objectProperty.IsComposite)
                    compositeProperty = objectProperty;
                result = new DataField(this, _dataObject, objectProperty);
            }
            else if (id != null)
            {
                for (CompositeObjectAccessor parent = _parentAccessor; parent != null; parent = parent._parentAccessor)
                {
                    var dataObject = parent._dataObject;
                    if (dataObject != null && Equals(dataObject.GetType(), _dataObject.GetType()))
                        return null;
                }
                IList<DataObjectPropertyDescriptor> compositeFields = descriptor.CompositeFields;
                foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
                {
                    object nestedObject = compositeField.GetValue(_dataObject);
                    if (nestedObject == null) continue;
                    // Nested accessors are created with this accessor as parent, which lets their
                    // recursion checks see the chain.
                    IDataAccessor accessor = Net.Internal.DataHelper.SelectAccessor(nestedObject, this);
                    result = accessor?[id];
                    if (result != null)
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the <see cref="IDataField" /> by index.
        /// </summary>
        public IDataField this[int index]
        {
            get
            {
                IDataField result = null;
                var descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
                var objectProperty = descriptor[index];
                if (objectProperty != null)
                {
                    result = new DataField(this, _dataObject, objectProperty);
                }
                else
                {
                    for (CompositeObjectAccessor parent = _parentAccessor; parent != null; parent = parent._parentAccessor)
                    {
                        var dataObject = parent._dataObject;
                        if (dataObject != null && Equals(dataObject.GetType(), _dataObject.GetType()))
                            return null;
                    }
                    // Indexes past the flat fields are moved into each nested accessor's range in
                    // turn. For example, with 3 flat fields, index 5 asks the first nested
                    // accessor for index 2; if it has 2 fields, the next one is asked for index 0.
                    int delta = -descriptor.Count;
                    IList<DataObjectPropertyDescriptor> compositeFields = descriptor.CompositeFields;
                    foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
                    {
                        object nestedObject = compositeField.GetValue(_dataObject);
                        if (nestedObject == null) continue;
                        IDataAccessor accessor = Net.Internal.DataHelper.SelectAccessor(nestedObject, this);
                        result = accessor?[delta + index];
                        if (result != null)
                            break;
                        // Only the nested accessor's own Count is subtracted; a null composite
                        // value is skipped and takes up no index range.
                        delta = delta - (accessor?.Count ?? 0);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets if header identifiers are supported, just returns <c>true</c>.
        /// </summary>
        public bool SupportsIdentifiers
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets if <see cref="INotifyPropertyChanged.PropertyChanged"/> notifications are supported, just returns <c>true</c>.
        /// </summary>
        public bool SupportsNotifications
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the number of available fields.
        /// </summary>
        public int Count
        {
            get
            {
                for (CompositeObjectAccessor parent = _parentAccessor; parent != null; parent = parent._parentAccessor)
                {
                    var dataObject = parent._dataObject;
                    if (dataObject != null && Equals(dataObject.GetType(), _dataObject.GetType()))
                    {
                        // This mirrors the recursion guard in GetEnumerator, so Count stays
                        // consistent with the empty enumeration.
                        return 0;
                    }
                }
                var descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
                IList<DataObjectPropertyDescriptor> compositeFields = descriptor.CompositeFields;
                // Count includes the composite descriptors themselves if descriptor.Count lists
                // them, whereas enumeration skips them.
                var result = descriptor.Count;
                foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
                {
                    object nestedObject = compositeField.GetValue(_dataObject);
                    if (nestedObject == null) continue;
                    IDataAccessor accessor = Net.Internal.DataHelper.SelectAccessor(nestedObject, this);
                    if (accessor != null)
                        result += accessor.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the original data object.
        /// </summary>
        public object DataObject
        {
            get
            {
                return _dataObject;
            }
        }

        /// <summary>
        /// Gets the collection of hierarchical fields.
        /// </summary>
        public IList<IDataField> HierarchicalFields
        {
            get
            {
                IList<IDataField> result = null;
                // A null data object gives null here, while most other members would throw on it.
                var descriptor = _dataObject != null ? DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType()) : null;
                if (descriptor != null)
                {
                    IList<DataObjectPropertyDescriptor> fields = descriptor.HierarchicalFields;
                    if (fields != null && fields.Count > 0)
                    {
                        result = new List<IDataField>();
                        foreach (DataObjectPropertyDescriptor field in fields)
                        {
                            result.Add(new DataField(this, _dataObject, field));
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Occurs when <see cref="INotifyPropertyChanged.PropertyChanged"/> event is fired.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add
            {
                // The data object's event and the nested accessors are hooked only on the first
                // subscriber and unhooked after the last, so the object keeps no reference to an
                // unobserved accessor.
                bool first = _internalFieldChanged == null;
                _internalFieldChanged += value;
                if (first)
                {
                    var notify = _dataObject as INotifyPropertyChanged;
                    if (notify != null)
                    {
                        notify.PropertyChanged += OnDataObjectPropertyChanged;
                    }
                    for (CompositeObjectAccessor parent = _parentAccessor; parent != null; parent = parent._parentAccessor)
                    {
                        var dataObject = parent._dataObject;
                        if (dataObject != null && Equals(dataObject.GetType(), _dataObject.GetType()))
                            return;
                    }
                    var dataDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
                    IList<DataObjectPropertyDescriptor> compositeFields = dataDescriptor.CompositeFields;
                    if (compositeFields.Count > 0 && _compositeAccessors == null)
                    {
                        _compositeAccessors = new Dictionary<DataObjectPropertyDescriptor, IDataAccessor>();
                    }
                    foreach (DataObjectPropertyDescriptor compositeField in compositeFields)
                    {
                        object dataObject = compositeField.GetValue(_dataObject);
                        // A null composite value gives a null accessor, which clears any earlier
                        // subscription for that field.
                        IDataAccessor accessor = dataObject != null ? Net.Internal.DataHelper.SelectAccessor(dataObject, this) : null;
                        this.UpdateSubscription(compositeField, accessor);
                    }
                }
            }
            remove
            {
                _internalFieldChanged -= value;
                if (_internalFieldChanged == null)
                {
                    var notify = _dataObject as INotifyPropertyChanged;
                    if (notify != null)
                    {
                        notify.PropertyChanged -= OnDataObjectPropertyChanged;
                    }
                    if (_compositeAccessors != null)
                    {
                        foreach (var accessor in _compositeAccessors)
                        {
                            if (accessor.Value != null)
                                accessor.Value.FieldChanged -= OnCompositeFieldChanged;
                        }
                    }
                    // The dictionary is dropped, so the next first subscriber rebuilds the nested
                    // subscriptions from current values.
                    _compositeAccessors = null;
                }
            }
        }

        /// <summary>
        /// Updates the nested accessor subscription.
        /// </summary>
        /// <param name="compositeField">The composite field.</param>
        /// <param name="newAccessor">The new accessor.</param>
        private void UpdateSubscription(DataObjectPropertyDescriptor compositeField, IDataAccessor newAccessor)
        {
            IDataAccessor oldAccessor;
            if (_compositeAccessors != null && _compositeAccessors.TryGetValue(compositeField, out oldAccessor))
            {
                // Reference equality on DataObject keeps the existing subscription while the
                // nested object instance has not been replaced.
                if (oldAccessor != null && newAccessor != null && oldAccessor.DataObject == newAccessor.DataObject)
                    return;
                if (oldAccessor != null)
                    oldAccessor.FieldChanged -= OnCompositeFieldChanged;
                _compositeAccessors.Remove(compositeField);
            }
            if (newAccessor != null)
            {
                if (_compositeAccessors == null)
                {
                    _compositeAccessors = new Dictionary<DataObjectPropertyDescriptor, IDataAccessor>();
                }
                // Add cannot throw for a duplicate key, because any earlier entry was removed
                // above.
                _compositeAccessors.Add(compositeField, newAccessor);
                newAccessor.FieldChanged += OnCompositeFieldChanged;
            }
        }

        /// <summary>
        /// Called when sub field has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FieldChangedEventArgs"/> instance containing the event data.</param>
        private void OnCompositeFieldChanged(object sender, FieldChangedEventArgs e)
        {
            this.FireFieldChanged(e.Field);
        }

        /// <summary>
        /// Fires the field changed.
        /// </summary>
        /// <param name="field">The field. Pass <c>null</c> if the <see cref="INotifyPropertyChanged.PropertyChanged"/> event is unknown or it is indistinguishable.</param>
        private void FireFieldChanged(IDataField field)
        {
            EventHandler<FieldChangedEventArgs> eventDelegate;
            // The clone is taken under a lock so that handlers run outside it; the add and remove
            // accessors do not take this lock.
            lock (this)
            {
                eventDelegate = (EventHandler<FieldChangedEventArgs>)(_internalFieldChanged != null ? _internalFieldChanged.Clone() : null);
            }
            if (eventDelegate != null)
                eventDelegate(this, new FieldChangedEventArgs(this, field));
        }

        /// <summary>
        /// Called when a property of the target data object is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataObjectPropertyDescriptor compositePropertyDescriptor;
            // A null event argument is treated as an empty name, which normally finds no field and
            // raises a change with a null field.
            var changedField = GetDataField(e != null ? e.PropertyName : string.Empty, out compositePropertyDescriptor);
            // When a composite property is replaced, the nested subscription moves to the new
            // object and a null-field change signals that the whole field set may differ.
            if (changedField != null && compositePropertyDescriptor != null)
            {
                var compositeObject = changedField.Value;
                IDataAccessor accessor = compositeObject != null ? Net.Internal.DataHelper.SelectAccessor(compositeObject, this) : null;
                this.UpdateSubscription(compositePropertyDescriptor, accessor);
                this.FireFieldChanged(null);
            }
            // This is raised in every case, even when changedField is null for an unknown property
            // name.
            this.FireFieldChanged(changedField);
        }
    }
}
