using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Design
{
    /// <summary>
    /// Represents a property accessor instance for property grid
    /// integration.
    /// </summary>
    /// <remarks>
    /// Instance of this type is used internally by the data
    /// accessors only, and generates exposed fields on demand.
    /// </remarks>
    internal sealed class PropertyAccessor : IDataAccessor
    {
        /// <summary>
        /// The ids also serve as display names. The name is index 0 and the value is index 1; both
        /// indexers, the enumerator and both nested fields must keep this same mapping.
        /// </summary>
        public const string NameId = "Name";
        public const string ValueId = "Value";

        #region Private fields.

        private readonly object _synchro = new object();
        private readonly IDataField _parentProperty;
        /// <summary>
        /// This accessor subscribes to the parent accessor only while it has subscribers of its
        /// own; see the FieldChanged add and remove accessors.
        /// </summary>
        private EventHandler<FieldChangedEventArgs> _internalFieldChanged;
        private readonly NameField _nameField;
        private readonly ValueField _valueField;

        #endregion

        #region Construction.

        /// <summary>
        /// Creates property accessor for the specified property.
        /// </summary>
        /// <param name="parentProperty">
        /// Parent property instance to get access to. Must provide real value,
        /// can't be null.
        /// </param>
        public PropertyAccessor(IDataField parentProperty)
        {
            if (parentProperty == null)
            {
                throw new ArgumentNullException("parentProperty");
            }

            _parentProperty = parentProperty;
            // Both fields are created once here, so every lookup returns the same two instances.
            _nameField = new NameField(this);
            _valueField = new ValueField(this);
        }

        #endregion

        #region Public methods.

        /// <summary>
        /// Returns an enumerator that iterates through the collection of 
        /// cells.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator"/> that can be used to iterate through the
        /// collection of cells.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Reserved. Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// Reserved.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// Retrieves a <see cref="IDataField"/> instance for this object. 
        /// </summary>
        /// <param name="id">
        /// Field identifier to use for the look up, it corresponds to the 
        /// <see cref="IDataField.Id"/> property.
        /// </param>
        /// <returns>
        /// Name or value field, determined by the parent property, or null in the
        /// case of unknown identifier.
        /// </returns>
        IDataField IDataAccessor.this[string id]
        {
            get
            {
                // Ids are compared by exact, case-sensitive equality; a null id or any other
                // string gives null.
                if (Equals(id, NameId))
                {
                    return _nameField;
                }
                
                if (Equals(id, ValueId))
                {
                    return _valueField;
                }

                return null;
            }
        }

        /// <summary>
        /// Retrieves a <see cref="IDataField"/> instance for this object. 
        /// </summary>
        /// <param name="index">
        /// Field index to use for the look up,
        /// it corresponds to the <see cref="IDataField.Index"/> property.
        /// </param>
        /// <returns>
        /// Name or value field, determined by the parent property, or null in the
        /// case of unknown index.
        /// </returns>
        IDataField IDataAccessor.this[int index]
        {
            get
            {
                // Any index other than 0 or 1 gives null.
                if (index == 0)
                {
                    return _nameField;
                }

                if (index == 1)
                {
                    return _valueField;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether fields supports string identifiers or not.
        /// </summary>
        public bool SupportsIdentifiers
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether underlying object supports
        /// change notification.
        /// </summary>
        public bool SupportsNotifications
        {
            get { return true; }
        }

        /// <summary>
        /// Gets count of fields provided by this instance, or zero if it
        /// is unknown.
        /// </summary>
        /// <returns>
        /// Returns 2.
        /// </returns>
        public int Count
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets the underlying data object.
        /// </summary>
        /// <returns>
        /// Returns parent property instance.
        /// </returns>
        public object DataObject
        {
            get { return _parentProperty; }
        }

        /// <summary>
        /// Gets collection of the hierarchical fields produces by this accessor.
        /// </summary>
        /// <returns>
        /// Returns null.
        /// </returns>
        public IList<IDataField> HierarchicalFields
        {
            get { return null; }
        }

        /// <summary>
        /// Fires automatically when some field is changed.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add
            {
                var isFirstSubscriber = false;

                // The first-subscriber flag is decided under the lock, but the parent subscription
                // is made outside it, so the parent's add accessor never runs while this lock is
                // held.
                lock (_synchro)
                {
                    if (_internalFieldChanged == null)
                    {
                        isFirstSubscriber = true;
                    }

                    _internalFieldChanged += value;
                }

                if (isFirstSubscriber)
                {
                    // While this accessor has no subscribers it does not attach to the parent
                    // accessor.
                    _parentProperty.DataAccessor.FieldChanged += OnParentFieldChanged;
                }
            }

            remove
            {
                var isLastSubscriber = false;
                
                lock (_synchro)
                {
                    // Once the last handler is removed, the handler from the parent is detached as
                    // well.
                    _internalFieldChanged -= value;

                    if (_internalFieldChanged == null)
                    {
                        isLastSubscriber = true;
                    }
                }

                if (isLastSubscriber)
                {
                    _parentProperty.DataAccessor.FieldChanged -= OnParentFieldChanged;
                }

            }
        }

        #endregion

        #region Event handlers.

        /// <summary>
        /// Traps field change event inside parent accessor.
        /// </summary>
        /// <param name="sender">Parent accessor instance.</param>
        /// <param name="e">Field change event arguments.</param>
        private void OnParentFieldChanged(object sender, FieldChangedEventArgs e)
        {
            var parentAccessor = e.DataAccessor;
            var supportsIdentifiers = parentAccessor.SupportsIdentifiers;

            // When the parent accessor supports ids, fields are matched by id; otherwise they are
            // matched by index. Changes to any other field of the parent are ignored.
            if (supportsIdentifiers && Equals(e.Field.Id, _parentProperty.Id) ||
                !supportsIdentifiers && e.Field.Index == _parentProperty.Index)
            {
                // Only the value field is notified, because the name field reads DisplayName and
                // changes are raised only for the value.
                _valueField.NotifyUpdate();
            }
        }
        #endregion

        #region Nested class: Enumerator.

        private sealed class Enumerator : IEnumerator<IDataField>
        {
            private readonly PropertyAccessor accessor;
            /// <summary>
            /// The position starts at -1, before the first element. Current returns null outside
            /// positions 0 and 1.
            /// </summary>
            private int count = -1;

            public Enumerator(PropertyAccessor accessor)
            {
                this.accessor = accessor;
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Moves current position to the next element in the collection.
            /// </summary>
            /// <returns>
            /// True, if there's next element in the collection, otherwise false.
            /// </returns>
            public bool MoveNext()
            {
                ++count;
                return count < 2;
            }

            /// <summary>
            /// Resets current position to the first element in the collection.
            /// </summary>
            public void Reset()
            {
                count = -1;
            }

            #region Public properties.

            /// <summary>
            /// Returns current element in the collection.
            /// </summary>
            /// <value></value>
            /// <returns>
            /// Name or value field instance.
            /// </returns>
            public IDataField Current
            {
                get
                {
                    if (count == 0)
                    {
                        return accessor._nameField;
                    }
                    
                    if (count == 1)
                    {
                        return accessor._valueField;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Reserved. Returns current element directly.
            /// </summary>
            /// <value></value>
            /// <returns>
            /// The element in the collection at the current position of the enumerator.
            /// </returns>
            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }
        #endregion

        #region Nested class: NameField.

        private sealed class NameField : IDataField
        {
            private readonly PropertyAccessor accessor;

            public NameField(PropertyAccessor accessor)
            {
                this.accessor = accessor;
            }

            #region Public methods.

            /// <summary>
            /// Name field performs no actions on this method.
            /// </summary>
            public void NotifyUpdate()
            {
            }

            #endregion

            #region Public properties.

            public string Id
            {
                get { return NameId; }
            }

            public int Index
            {
                get { return 0; }
            }

            public string DisplayName
            {
                get { return NameId; }
            }

            public string Description
            {
                get { return "Property name"; }
            }

            public IFormat Format
            {
                get { return null; }
            }

            public bool Browsable
            {
                get { return true; }
            }

            public bool Bindable
            {
                get { return true; }
            }

            public bool Readonly
            {
                get { return true; }
            }

            public UITypeEditor Editor
            {
                get { return null; }
            }

            public Type FieldType
            {
                get { return typeof (string); }
            }

            public IDataAccessor DataAccessor
            {
                get { return accessor; }
            }

            public object Value
            {
                get { return accessor._parentProperty.DisplayName; }
                // Writes are silently dropped; the field is read-only.
                set { }
            }

            public bool IsComposite
            {
                get { return false; }
            }

            public bool IsHierarchical
            {
                get { return false; }
            }

            #endregion
        }
        #endregion

        #region Nested class: ValueField.

        private sealed class ValueField : IDataField
        {
            private readonly PropertyAccessor accessor;

            public ValueField(PropertyAccessor accessor)
            {
                this.accessor = accessor;
            }

            #region Public methods.

            /// <summary>
            /// Notifies subscribers that the property value has changed.
            /// </summary>
            public void NotifyUpdate()
            {
                EventHandler<FieldChangedEventArgs> notify;

                // As in the accessor, the handler list is copied under the shared lock and invoked
                // outside it.
                lock (accessor._synchro)
                {
                    notify = accessor._internalFieldChanged == null
                        ? null
                        : (EventHandler<FieldChangedEventArgs>) accessor._internalFieldChanged.Clone();
                }

                if (notify != null)
                {
                    notify(accessor, new FieldChangedEventArgs(accessor, this));
                }
            }

            #endregion

            #region Public properties.

            public string Id
            {
                get { return ValueId; }
            }

            public int Index
            {
                get { return 1; }
            }

            public string DisplayName
            {
                get { return ValueId; }
            }

            public string Description
            {
                get { return "Property value"; }
            }

            public IFormat Format
            {
                get
                {
                    // Types whose converter is an ExpandableObjectConverter get EmptyFormat; all
                    // others use the parent property's format.
                    var converter = TypeDescriptor.GetConverter(FieldType);

                    return converter as ExpandableObjectConverter == null
                        ? accessor._parentProperty.Format
                        : EmptyFormat.Instance;
                }
            }

            public bool Browsable
            {
                get { return true; }
            }

            public bool Bindable
            {
                get { return true; }
            }

            public bool Readonly
            {
                // Read-only state, editor and type are all taken from the parent property, so this
                // row edits exactly like the property itself.
                get { return accessor._parentProperty.Readonly; }
            }

            public UITypeEditor Editor
            {
                get { return accessor._parentProperty.Editor; }
            }

            public Type FieldType
            {
                get { return accessor._parentProperty.FieldType; }
            }

            public IDataAccessor DataAccessor
            {
                get { return accessor; }
            }

            public object Value
            {
                get { return accessor._parentProperty.Value; }
                set { accessor._parentProperty.Value = value; }
            }

            public bool IsComposite
            {
                get { return false; }
            }

            public bool IsHierarchical
            {
                get { return false; }
            }

            #endregion
        }
        #endregion
    }
}
