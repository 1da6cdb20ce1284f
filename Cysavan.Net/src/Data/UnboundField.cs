/*
 * Represents a field bound to no value. It keeps only an identifier and its owning accessor, and
 * every other member returns a fixed answer, so callers can use it like any other IDataField.
 */
using System;
using System.Drawing.Design;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Read-only data field which is not bound to any value.
    /// </summary>
    internal sealed class UnboundField : IDataField
    {
        #region Fields
        private readonly string _id;
        private readonly IDataAccessor _dataAccessor;
        #endregion
        #region Constructors
        public UnboundField(string id, IDataAccessor dataAccessor)
        {
            _id = id;
            _dataAccessor = dataAccessor;
        }
        #endregion

        public string Id => _id;
        public int Index => -1;
        public string DisplayName => null;
        public string Description => null;
        public IFormat Format => null;
        public bool Browsable => false;
        public bool Bindable => false;
        public bool Readonly => true;
        public UITypeEditor Editor => null;
        public Type FieldType => typeof(object);
        public IDataAccessor DataAccessor => _dataAccessor;
        public bool IsComposite => false;
        public bool IsHierarchical => false;
        /// <summary>
        /// Reads return null and writes are discarded, so the field never changes and never raises
        /// a change notification.
        /// </summary>
        public object Value { get { return null; } set { } }
        public void NotifyUpdate() { }
    }
}
