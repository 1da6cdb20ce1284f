using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// <see cref="DataRowAccessor"/> is an implementation of <see cref="IDataAccessor"/> class which wraps
    /// existing <see cref="DataRow"/> instance and allow it to attach to the <see cref="IDataPresenter"/> generic layer.
    /// </summary>
    /// <seealso cref="DataPresenter"/>
    public sealed class DataRowAccessor : IDataAccessor
    {
        #region Private fields

        private readonly DataRow _dataObject;
        List<string> _exceptions;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the <see cref="DataRowAccessor"/> class.
        /// </summary>
        /// <param name="dataObject">A reference to an instance of the <see cref="DataRow"/> class.</param>
        public DataRowAccessor(DataRow dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }
            _dataObject = dataObject;
            INotifyPropertyChanged notifyPropertyChanged = dataObject as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
            }
        }
        #endregion

        #region IEnumerable implementation
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator that iterates over the fields in data row.
        /// </summary>
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new Enumerator(this, _dataObject);
        }
        #endregion

        #region IDataAccessor implementation

        /// <summary>
        /// Notifies about the changing value of the field
        /// </summary>
        public event System.EventHandler<FieldChangedEventArgs> FieldChanged;

        /// <summary>
        /// Gets the data field by the specified identifier within this container.
        /// </summary>
        ///  <param name="id">A string which contains an identifier of the field to </param>
        public IDataField this[string id]
        {
            get { return new DataRowField(this, id, _dataObject); }
        }

        /// <summary>
        /// Gets the data field with the given index.
        /// </summary>
        /// <param name="index">A Integet value containing an index of the field to retrieve.</param>
        public IDataField this[int index]
        {
            get { return new DataRowField(this, index, _dataObject); }
        }

        /// <summary>
        /// Gets the value indicating whether this data accessor uses identifiers or not.
        /// </summary>
        public bool SupportsIdentifiers
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the value indicating whether this data accessor supports notifications or not.
        /// </summary>
        public bool SupportsNotifications
        {
            get { return _dataObject is INotifyPropertyChanged; }
        }

        /// <summary>
        /// Gets the count of the fields accessed via this accessor
        /// </summary>
        public int Count
        {
            get { return _dataObject.ItemArray.Length; }
        }

        /// <summary>
        /// Gets the row associated with this accessor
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
            get { return null; }
        }

        #endregion

        #region Internal methods

        internal void FireFieldChanged(IDataField field)
        {
            EventHandler<FieldChangedEventArgs> localEvent;
            lock (this)
            {
                localEvent = (EventHandler<FieldChangedEventArgs>) (FieldChanged == null
                                                                        ? null
                                                                        : FieldChanged.Clone());
            }
            if (localEvent != null)
            {
                localEvent(this, new FieldChangedEventArgs(this, field));
            }
        }

        #endregion

        #region Support methods

        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FireFieldChanged(this[e.PropertyName]);
        }

        #endregion

        #region Nested type: DataRowField

        internal sealed class DataRowField: IDataField
        {
            #region Private fields

            private readonly DataRowAccessor _dataAccessor;
            private readonly DataRow _dataObject;
            private readonly string _id;
            private readonly int _index = -1;

            #endregion

            #region Constructors

            public DataRowField(DataRowAccessor dataAccessor, string id, DataRow dataObject)
            {
                _dataAccessor = dataAccessor;
                _id = id;
                _dataObject = dataObject;
            }

            public DataRowField(DataRowAccessor dataAccessor, int index, DataRow dataObject)
            {
                _dataAccessor = dataAccessor;
                _index = index;
                if (index >= 0 && index < dataObject.Table.Columns.Count)
                    _id = dataObject.Table.Columns[index].ColumnName;
                _dataObject = dataObject;
            }

            #endregion

            #region IDataField implementation

            /// <summary>
            /// Gets the value containing reference to the data field identifier
            /// </summary>
            public string Id
            {
                get { return _id; }
            }

            /// <summary>
            /// Returns the positional index of the field within the data record it belongs to.
            /// </summary>
            public int Index
            {
                get { return -1; }
            }

            /// <summary>
            /// Gets the field's name.
            /// </summary>
            public string DisplayName
            {
                get { return _id; }
            }

            /// <summary>
            /// Gets the value containing reference to the field’s description
            /// </summary>
            public string Description
            {
                get { return _id; }
            }

            /// <summary>
            /// Gets an object which defines how this field should be displayed in the grid
            /// </summary>
            public Formats.IFormat Format
            {
                get { return null; }
            }

            /// <summary>
            /// Gets the value determining whether this field is browsable
            /// </summary>
            public bool Browsable
            {
                get { return true; }
            }

            /// <summary>
            /// Gets the value determining whether this field is bindable
            /// </summary>
            public bool Bindable
            {
                get { return true; }
            }

            /// <summary>
            /// Gets the value containing reference to a flag determining whether this field is read only }
            /// </summary>
            public bool Readonly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the value determining the type of the field
            /// </summary>
            public Type FieldType
            {
                get
                {
                    object value = Value;
                    return value == null ? typeof (object) : value.GetType();
                }
            }

            /// <summary>
            /// Gets an editor which should be used when editing this field
            /// </summary>
            public System.Drawing.Design.UITypeEditor Editor
            {
                get { return null; }
            }

            /// <summary>
            /// Gets the accessor containing this data field
            /// </summary>
            public IDataAccessor DataAccessor
            {
                get { return _dataAccessor; }
            }

            /// <summary>
            /// Gets or sets the value from the data source
            /// </summary>
            public object Value
            {
                get
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(_id))
                        {
                            if (_dataAccessor._exceptions == null || !_dataAccessor._exceptions.Contains(_id))
                                return _dataObject[_id];
                        }
                        if (_index >= 0)
                            return _dataObject[_index];
                    }
                    catch
                    {
                        if (!string.IsNullOrEmpty(_id))
                        {
                            if (_dataAccessor._exceptions == null)
                                _dataAccessor._exceptions = new List<string>();

                            _dataAccessor._exceptions.Add(_id);                            
                        }
                    }

                    return null;
                }
                set
                {
                    if (_id != null)
                        _dataObject[_id] = value;
                    else
                        _dataObject[_index] = value;
                }
            }

            /// <summary>
            /// Gets the value determining whether this is a composite field
            /// </summary>
            public bool IsComposite
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the value determining whether this is a hierarchical field
            /// </summary>
            public bool IsHierarchical
            {
                get { return false; }
            }

            /// <summary>
            /// Notifies about updated value of the field
            /// </summary>
            public void NotifyUpdate()
            {
                _dataAccessor.FireFieldChanged(this);
            }

            #endregion
        }

        #endregion

        #region Nested type: Enumerator

        /// <summary>
        /// Defines an iterator that iterates over the <see cref="DataRowAccessor"/> fields.
        /// </summary>
        private sealed class Enumerator : IEnumerator<IDataField>
        {
            #region Private fields

            private readonly DataRowAccessor _dataAccessor;
            private readonly object[] _itemArray;
            private readonly DataRow dataObject;
            private IDataField _currentField;
            private int _index = -1;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs a new instance of the <see cref="Enumerator"/> class.
            /// </summary>
            /// <param name="dataAccessor">A reference to an instance of the class <see cref="DataRowAccessor"/>.</param>
            /// <param name="dataObject"> A reference to an instance of the <see cref="DataRow"/> class.</param>
            public Enumerator(DataRowAccessor dataAccessor, DataRow dataObject)
            {
                _dataAccessor = dataAccessor;
                this.dataObject = dataObject;
                _itemArray = dataObject.ItemArray;
            }

            #endregion

            #region IEnumerator implementation

            /// <summary>
            /// Destroys the enumerator.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Advance the enumerator to the next element of the record.
            /// </summary>
            public bool MoveNext()
            {
                _index++;
                _currentField = null;
                return _index < _itemArray.Length;
            }

            /// <summary>
            /// Resets this iterator .
            /// </summary>
            public void Reset()
            {
                _currentField = null;
                _index = -1;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Returns an instance of current record field.
            /// </summary>
            public IDataField Current
            {
                get
                {
                    if (_currentField == null)
                    {
                        _currentField = new DataRowField(_dataAccessor, _index, dataObject);
                    }
                    return _currentField;
                }
            }

            #endregion
        }

        #endregion
    }
}
