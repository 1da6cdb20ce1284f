/*
 * Wraps one object so its properties can be read and written as IDataField items, by id, by
 * position or by enumeration. Property metadata comes from the shared per-type
 * DataObjectTypeDescriptor, and each lookup pairs that metadata with this accessor and the object
 * in a new DataObjectField. When the object implements INotifyPropertyChanged, its PropertyChanged
 * events are relayed as FieldChanged events that carry the matching field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;


namespace Cysavan.Net.Data
{
    ///We will use this class to be able to work with data objects in a more natural way. Internally it relies on
    ///DataObjectTypeDescriptor.
    public sealed class DataObjectAccessor : IEnumerable<IDataField>,
                                             IDataAccessor
    {
        /// <summary>
        /// Fixed for the accessor's lifetime; every field and enumerator built here reads and
        /// writes this same instance.
        /// </summary>
        private readonly object dataObject;

        /// <summary>
        /// Backing delegate for FieldChanged, read or changed only under lock(this) by the add and
        /// remove accessors and by FireFieldChanged.
        /// </summary>
        private EventHandler<FieldChangedEventArgs> internalFieldChanged;


        ///We construct a data accessor over some object.
        public DataObjectAccessor(object dataObject)
        {
            if (dataObject == null)
                throw new ArgumentNullException("dataObject");

            this.dataObject = dataObject;
            DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType()); //This invokes fields validation.

            // Only notifying objects get relayed events; for any other object, FieldChanged fires
            // only when a field's NotifyUpdate calls FireFieldChanged.
            INotifyPropertyChanged notifier = dataObject as INotifyPropertyChanged;
            if (notifier != null)
                notifier.PropertyChanged += OnPropertyChanged;
        }


        #region IEnumerable<IDataField> Members

        ///See IEnumerable<IDataField>.
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        ///See IEnumerable<IDataField>. We create an enumerator that enumerates DataObjectField instances.
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        #endregion


        #region IDataAccessor Members

        ///See IDataAccessor.Item
        public IDataField this[string id]
        {
            get
            {
                // The descriptor is cached per type, and a request for the same type as the
                // previous call is answered from a single-entry fast path, so calling this on
                // every lookup stays cheap.
                DataObjectTypeDescriptor descriptors = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType());
                // An id that is not present gives null, while a null id makes the dictionary
                // lookup throw ArgumentNullException.
                DataObjectPropertyDescriptor property = descriptors[id];

                if (property == null)
                    return null;

                // A new DataObjectField is made on every access, so two lookups of the same id
                // give distinct but equivalent objects that are not equal by reference.
                return new DataObjectField(this, dataObject, property);
            }
        }


        ///See IDataAccessor.Item
        public IDataField this[int index]
        {
            get
            {
                DataObjectTypeDescriptor descriptors = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType());
                // Indexes outside 0..Count-1 give null instead of throwing; for a type with 10
                // properties, index 10 or -1 returns null.
                DataObjectPropertyDescriptor property = descriptors[index];

                if (property == null)
                    return null;

                return new DataObjectField(this, dataObject, property);
            }
        }


        ///See IDataAccessor.SupportsIdentifiers
        ///We always support it.
        public bool SupportsIdentifiers
        {
            get { return true; }
        }


        ///See IDataAccessor.SupportsNotifications
        ///the same as like INotifyPropertyChanged.
        public bool SupportsNotifications
        {
            get { return (dataObject is INotifyPropertyChanged); }
        }


        ///See IDataAccessor.Count
        public int Count
        {
            get
            {
                DataObjectTypeDescriptor descriptors = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType());
                // Counts every property the type's TypeDescriptor reports, not only those that
                // carry a Field attribute.
                return descriptors.Count;
            }
        }


        ///See IDataAccessor.DataObject
        ///We just return the underlying data object.
        public object DataObject
        {
            get { return dataObject; }
        }


        /// <summary>
        /// Add and remove take the lock on this accessor, so concurrent subscribers cannot lose
        /// each other's changes to the delegate.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add
            {
                lock(this)
                    internalFieldChanged += value;
            }
            remove
            {
                lock(this)
                    internalFieldChanged -= value;
            }

        }


        internal void FireFieldChanged(IDataField field)
        {
            EventHandler<FieldChangedEventArgs> fieldChanged;
            
            // The delegate is copied under the lock and invoked outside it, so handlers run
            // without holding the lock, and subscriptions changed during a firing apply only to
            // later firings.
            lock(this)
                fieldChanged = ( internalFieldChanged != null ) ? (EventHandler<FieldChangedEventArgs>) internalFieldChanged.Clone() : null;

            if (fieldChanged != null)
                fieldChanged( this, new FieldChangedEventArgs(this, field));
        }

        #endregion
        

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyName is looked up as a field Id, not as a CLR property name, so
            // notifications must carry the Field attribute id (the demo objects raise "Id0" from
            // Value0); if nothing matches, handlers receive a null field.
            FireFieldChanged(this[e.PropertyName]);
        }


        ///This enumerator simply enumerates over DataObjectPropertyDescriptor instances, converting and  returning them
        ///as DataObjectField instances.
        private sealed class DataEnumerator : IEnumerator<IDataField>
        {
            private readonly DataObjectAccessor dataAccessor;

            private readonly IEnumerator<DataObjectPropertyDescriptor> enumerator;

            private IDataField current;


            public DataEnumerator(DataObjectAccessor dataAccessor)
            {
                this.dataAccessor = dataAccessor;

                // Walks the cached descriptor's ordered list, so fields come out in TypeDescriptor
                // order with Index equal to position.
                enumerator = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataAccessor.dataObject.GetType()).GetEnumerator();
            }


            #region IEnumerator<IDataField> Members

            #region IEnumerator Members

            public IDataField Current
            {
                get
                {
                    // The field is built lazily once per position and reused by repeated Current
                    // reads until MoveNext, Reset or Dispose clears it.
                    if (current == null)
                        current = new DataObjectField(dataAccessor, dataAccessor.dataObject, enumerator.Current);

                    return current;
                }
            }


            object IEnumerator.Current
            {
                get { return Current; }
            }


            public void Dispose()
            {
                current = null;
                enumerator.Dispose();
            }


            public bool MoveNext()
            {
                // Clearing first makes the next Current read build a field for the new position
                // instead of returning the previous one.
                current = null;
                return enumerator.MoveNext();
            }


            public void Reset()
            {
                current = null;
                enumerator.Reset();
            }

            #endregion

            #endregion
        }
    }
}
