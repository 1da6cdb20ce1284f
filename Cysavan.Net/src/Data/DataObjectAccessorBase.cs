using System.Collections;
using System.Collections.Generic;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// <see cref="DataObjectAccessorBase"/> is an implementation of <see cref="IDataAccessor"/> interface, which wraps
    /// an arbitrary .NET object and allow you to access data properties.
    /// </summary>
    public class DataObjectAccessorBase: IEnumerable<IDataField>, IDataAccessor
    {
        #region Private fields

        private readonly object _dataObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Constucts a new instance of the <see cref="DataObjectAccessorBase"/> class.
        /// </summary>
        /// <param name="dataObject">A reference to the data object.</param>
        public DataObjectAccessorBase(object dataObject)
        {
            if (dataObject == null)
            {
                throw new System.ArgumentNullException("dataObject");
            }

            _dataObject = dataObject;

            //precache accessors for data object type
            DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType());
        }

        #endregion

        #region IEnumerable implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator that iterates over the fieds in data object.
        /// </summary>
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        #endregion

        #region IDataObjectAccessor implementation

        /// <summary>
        /// Gets the data field with the specified identifier from the this container.
        /// </summary>
        /// <param name="id">A identifier of the field to locate.</param>
        public IDataField this[string id]
        {
            get
            {
                DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
                DataObjectPropertyDescriptor propertyDescriptor = id == null ? null : descriptor[id];
                return propertyDescriptor == null ? null : new DataObjectField(this, _dataObject, propertyDescriptor);
            }
        }

        /// <summary>
        /// Gets the data field with the specified index from the this container.
        /// </summary>
        /// <param name="index">A index of the field to locate.</param>
        public IDataField this[int index]
        {
            get
            {
                DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType());
                DataObjectPropertyDescriptor propertyDescriptor = descriptor[index];
                return propertyDescriptor == null ? null : new DataObjectField(this, _dataObject, propertyDescriptor);
            }
        }

        /// <summary>
        /// Gets the value determining whether identifiers are supported
        /// </summary>
        public bool SupportsIdentifiers
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the value indicating whether this data accessor supports notifications or not.
        /// </summary>
        public virtual bool SupportsNotifications
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the number of the fields.
        /// </summary>
        public int Count
        {
            get { return DataObjectTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetType()).Count; }
        }

        /// <summary>
        /// Gets the data object accessed via this accessor
        /// </summary>
        public object DataObject
        {
            get { return _dataObject; }
        }

        /// <summary>
        /// Gets the collection of the hierarchical fields
        /// </summary>
        public IList<IDataField> HierarchicalFields
        {
            get
            {
                IList<IDataField> dataFields = null;
                DataObjectTypeDescriptor descriptor = _dataObject == null
                                                          ? null
                                                          : DataObjectTypeDescriptor.GetDataTypeDescriptor(
                                                                _dataObject.GetType());
                if (descriptor != null)
                {
                    IList<DataObjectPropertyDescriptor> childrenDataFields = descriptor.HierarchicalFields;
                    if ((childrenDataFields != null) && (childrenDataFields.Count > 0))
                    {
                        dataFields = new List<IDataField>();
                        foreach (DataObjectPropertyDescriptor dataFieldAccessor in childrenDataFields)
                        {
                            dataFields.Add(new DataObjectField(this, _dataObject, dataFieldAccessor));
                        }
                    }
                }
                return dataFields;
            }
        }

        #endregion

        #region Public events

        /// <summary>
        /// Fires when the field are changed
        /// </summary>
        public virtual event System.EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add { }
            remove { }
        }

        #endregion

        #region Internal methods

        internal virtual void FireFieldChanged(IDataField field)
        {
        }

        #endregion

        #region Nested type: DataEnumerator

        /// <summary>
        /// Defines an iterator that iterates over the <see cref="DataObjectAccessorBase"/> fields.
        /// </summary>
        private sealed class DataEnumerator: IEnumerator<IDataField>
        {
            #region Private fields

            private readonly DataObjectAccessorBase _dataAccessor;
            private readonly IEnumerator<DataObjectPropertyDescriptor> _enumerator;
            private IDataField _current;

            #endregion

            #region Constructor

            /// <summary>
            /// Constructs a new instance of the <see cref="DataEnumerator"/> class.
            /// </summary>
            /// <param name="dataAccessor">A reference to an instance of the class <see cref="DataObjectAccessorBase"/>.</param>
            public DataEnumerator(DataObjectAccessorBase dataAccessor)
            {
                _dataAccessor = dataAccessor;
                _enumerator = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataAccessor._dataObject.GetType()).GetEnumerator();
            }

            #endregion

            #region IEnumerator implementation


            /// <summary>
            /// Destroys an iterator.
            /// </summary>
            public void Dispose()
            {
                _current = null;
                _enumerator.Dispose();
            }

            /// <summary>
            /// Advance the enumerator to the next element of the record.
            /// </summary>
            public bool MoveNext()
            {
                _current = null;
                return _enumerator.MoveNext();
            }

            /// <summary>
            /// Resets this enumerator.
            /// </summary>
            public void Reset()
            {
                _current = null;
                _enumerator.Reset();
            }

            /// <summary>
            /// Returns an instance of current record field.
            /// </summary>
            public IDataField Current
            {
                get
                {
                    return _current ??
                           (_current = new DataObjectField(_dataAccessor, _dataAccessor._dataObject, _enumerator.Current));
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }

        #endregion
    }
}
