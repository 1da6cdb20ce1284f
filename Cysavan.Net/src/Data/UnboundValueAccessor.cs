using System;
using System.Collections;
using System.Collections.Generic;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Implements unbound values accessor. That is complete in-memory data source, which allows read/write/notification access.
    /// </summary>
    public sealed class UnboundValueAccessor : IEnumerable<IDataField>, IDataAccessor
    {
        #region Fields
        private readonly IList<string> _indexkeymap = new List<string>();
        private readonly IDictionary<string, int> _keyindexmap = new Dictionary<string, int>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        #endregion
        #region Constructors
        /// <summary>
        /// Creates UnboundValueAccessor.
        /// </summary>
        public UnboundValueAccessor()
        {
        }
        #endregion

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Returns an enumerator that iterates through the fields of the unbound accessor.
        /// </summary>
        /// <returns>An <see cref="IDataField"/> that can be used to iterate through the fields of the unbound accessor.</returns>
        public IEnumerator<IDataField> GetEnumerator() => new UnboundEnumerator(this);

        #region Unbound accessor
        /// <summary>
        /// Notifies that a field value has changed.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged;
        /// <summary>
        /// Gets the data field by its identifier.
        /// </summary>
        /// <param name="id">The field identifier.</param>
        public IDataField this[string id]
        {
            get
            {
                if (id == null) throw new ArgumentNullException(nameof(id));
                return new UnboundValueField(this, id, _values.ContainsKey(id) ? _keyindexmap[id] : _indexkeymap.Count);
            }
        }
        /// <summary>
        /// Gets the data field by its index.
        /// </summary>
        /// <param name="index">The field index.</param>
        public IDataField this[int index] => (index >= 0) && (index < _indexkeymap.Count) ? new UnboundValueField(this, _indexkeymap[index], index) : null;
        /// <summary>
        /// Gets whether fields can be accessed by their identifiers.
        /// </summary>
        public bool SupportsIdentifiers => true;
        /// <summary>
        /// Gets whether the accessor notifies about field changes.
        /// </summary>
        public bool SupportsNotifications => true;
        /// <summary>
        /// Gets the number of fields.
        /// </summary>
        public int Count => _indexkeymap.Count;
        /// <summary>
        /// Gets the underlying data object.
        /// </summary>
        public object DataObject => null;
        /// <summary>
        /// Gets the hierarchical fields.
        /// </summary>
        public IList<IDataField> HierarchicalFields => null;
        internal object GetValue(UnboundValueField dataField)
        {
            object value;
            return (_values.TryGetValue(dataField.Id, out value)) ? value : null;
        }
        internal void SetValue(UnboundValueField dataField, object value)
        {
            bool updated;
            if (_values.ContainsKey(dataField.Id))
            {
                updated = !Equals(_values[dataField.Id], value);
                _values[dataField.Id] = value;
            }
            else
            {
                updated = true;
                _keyindexmap.Add(dataField.Id, _values.Count);
                _indexkeymap.Add(dataField.Id);
                _values.Add(dataField.Id, value);
            }
            if (updated && (FieldChanged != null)) NotifyUpdate(dataField);
        }
        internal void NotifyUpdate(IDataField field) { FieldChanged?.Invoke(this, new FieldChangedEventArgs(this, field)); }
        #endregion

        private sealed class UnboundEnumerator : IEnumerator<IDataField>
        {
            #region Fields
            private readonly UnboundValueAccessor dataAccessor;
            private readonly IEnumerator<KeyValuePair<string, object>> enumerator;
            private IDataField current;
            #endregion
            #region Constructors
            public UnboundEnumerator(UnboundValueAccessor accessor)
            {
                dataAccessor = accessor;
                enumerator = accessor._values.GetEnumerator();
            }
            #endregion

            #region Implementation
            public void Reset() { current = null; enumerator.Reset(); }
            public void Dispose() { current = null; enumerator.Dispose(); }
            public bool MoveNext() { current = null; return enumerator.MoveNext(); }
            public IDataField Current
            {
                get
                {
                    if (current == null)
                    {
                        string key = enumerator.Current.Key;
                        current = new UnboundValueField(dataAccessor, key, dataAccessor._keyindexmap[key]);
                    }
                    return current;
                }
            }
            object IEnumerator.Current => Current;
            #endregion
        }
    }
}
