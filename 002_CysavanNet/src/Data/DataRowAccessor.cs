using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Provides an access to the underlying data object via <see 
    /// cref="ICustomTypeDescriptor"/> interface.
    /// </summary>
    /// <remarks>
    /// If the underlying data object supports <see cref="INotifyPropertyChanged"/> 
    /// interface, you can use it to receive client object property updates.
    /// </remarks>
    public sealed class DataRowAccessor : IDataAccessor
    {
        private readonly ICustomTypeDescriptor _dataObject;

        /// <summary>
        /// Constructs a parent row instance using underlying
        /// data object implemented the <see cref="ICustomTypeDescriptor"/>
        /// interface.
        /// </summary>
        public DataRowAccessor(ICustomTypeDescriptor dataObject)
        {
            // The row cannot exist without a data object, so a null argument is rejected before
            // any subscription is made.
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            _dataObject = dataObject;

            // Only objects that implement INotifyPropertyChanged raise FieldChanged on their own;
            // for any other object the event fires only when FireFieldChanged is called directly.
            var dataNotifier = dataObject as INotifyPropertyChanged;

            if (dataNotifier != null)
            {
                dataNotifier.PropertyChanged += OnPropertyChanged;
            }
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
            return new Enumerator(this, _dataObject);
        }

        /// <summary>
        /// Fires automatically when some field is changed.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged;

        /// <summary>
        /// Retrieves a <see cref="IDataField"/> instance for this object. 
        /// </summary>
        /// <param name="id">
        /// Field identifier to use for the look up, it corresponds to the 
        /// <see cref="IDataField.Id"/> property.
        /// </param>
        /// <returns>
        /// Data field, all access goes to the underlying data object,
        /// never cached internally.
        /// </returns>
        public IDataField this[string id]
        {
            get
            {
                // The field layout is rebuilt from GetProperties on every lookup and nothing is
                // cached, so a field always reflects the object's current property set.
                var dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
                var adapter = dataDescriptor[id];

                // An id that matches no property gives null rather than an exception.
                return adapter == null ? null : new DataRowField(this, adapter, _dataObject);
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
        /// Data field, all access goes to the underlying data object,
        /// never cached internally.
        /// </returns>
        /// <remarks>
        /// This method can be implemented either using lookup by index
        /// over a collection, or simply create new instance that performs
        /// defered lookup from the underlying data source by index.
        /// </remarks>
        public IDataField this[int index]
        {
            get
            {
                var dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());
                // An index outside the property range gives null in the same way.
                var adapter = dataDescriptor[index];

                return adapter == null ? null : new DataRowField(this, adapter, _dataObject);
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
            get { return _dataObject is INotifyPropertyChanged; }
        }

        /// <summary>
        /// Gets count of fields provided by this instance, or zero if it
        /// is unknown.
        /// </summary>
        public int Count
        {
            get
            {
                var dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(_dataObject.GetProperties());

                // A null descriptor is reported as zero fields.
                return dataDescriptor == null ? 0 : dataDescriptor.Count;
            }
        }

        /// <summary>
        /// Gets the underlying data object.
        /// </summary>
        public object DataObject
        {
            get
            {
                return _dataObject;
            }
        }

        /// <summary>
        /// Reserved. Returns null.
        /// </summary>
        /// <remarks>
        /// To use master-details relationship, you should rely on the <see cref="HierarchicalFieldAccessor"/>.
        /// </remarks>
        public IList<IDataField> HierarchicalFields
        {
            get { return null; }
        }

        internal void FireFieldChanged(IDataField field)
        {
            EventHandler<FieldChangedEventArgs> tmp;

            // The handler list is copied under the lock and invoked outside it, so a handler that
            // subscribes, unsubscribes or raises another change does not run while the lock is
            // held.
            lock (this)
            {
                tmp = FieldChanged == null ? null : (EventHandler<FieldChangedEventArgs>) FieldChanged.Clone();
            }

            if (tmp != null)
            {
                tmp(this, new FieldChangedEventArgs(this, field));
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The field passed on is null when the property name matches no field of the
            // descriptor.
            FireFieldChanged(this[e.PropertyName]);
        }

        private sealed class Enumerator : IEnumerator<IDataField>
        {
            #region Private fields.

            private readonly DataRowAccessor dataAccessor;
            private readonly DataRowTypeDescriptor dataDescriptor;
            private readonly ICustomTypeDescriptor dataObject;
            private IDataField currentField;
            private int index = -1;

            #endregion

            #region Construction.

            public Enumerator(DataRowAccessor dataAccessor, ICustomTypeDescriptor dataObject)
            {
                this.dataAccessor = dataAccessor;
                this.dataObject = dataObject;
                // The descriptor is read once when the enumerator is created, so the count stays
                // fixed for the whole enumeration even if the object's properties change.
                this.dataDescriptor = DataRowTypeDescriptor.GetDataTypeDescriptor(dataObject.GetProperties());
            }

            #endregion

            #region Public methods.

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
                // The cached field is dropped on every step so that Current builds the field for
                // the new position.
                index += 1;
                currentField = null;
                // Walking past the end returns false; Current is not meant to be read after that.
                return index < dataDescriptor.Count;
            }

            /// <summary>
            /// Resets current position to the first element in the collection.
            /// </summary>
            public void Reset()
            {
                currentField = null;
                index = -1;
            }

            #endregion

            #region Public properties.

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

            /// <summary>
            /// Returns current element in the collection.
            /// </summary>
            /// <value></value>
            /// <returns>
            /// The element in the collection at the current position of the enumerator.
            /// </returns>
            public IDataField Current
            {
                get
                {
                    // The field is created at most once per position, so repeated reads of Current
                    // return the same instance.
                    if (currentField == null)
                    {
                        var adapter = dataDescriptor[index];
                        currentField = adapter == null ? null : new DataRowField(dataAccessor, adapter, dataObject);
                    }

                    return currentField;
                }
            }

            #endregion
        }
    }
}
