/*
 * Exposes one named value of UnboundValueAccessor as an IDataField. The accessor's indexers and
 * enumerator build these handles on demand, and a handle stores no value itself. Value and
 * FieldType read the accessor's dictionary on each call, so all handles with the same identifier
 * see the same value. Writing Value goes through SetValue, which registers an unknown identifier
 * and raises FieldChanged.
 */
using System;
using System.Drawing.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Unbound value accessor data field.
    /// </summary>
    internal sealed class UnboundValueField : IDataField
    {
        #region Fields
        private readonly UnboundValueAccessor accessor;
        private readonly string id;
        /// <summary>
        /// Position given when the handle is built; for an identifier not yet stored, the accessor
        /// passes its current field count.
        /// </summary>
        private readonly int index;
        #endregion
        #region Constructors
        public UnboundValueField(UnboundValueAccessor accessor, string id, int index)
        {
            this.accessor = accessor;
            this.id = id;
            this.index = index;
        }
        #endregion

        public string Id => id;
        public int Index => index;
        public string DisplayName => id;
        public string Description => null;
        public IFormat Format => null;
        public bool Browsable => true;
        public bool Bindable => true;
        public bool Readonly => false;
        public Type FieldType
        {
            get
            {
                object value = accessor.GetValue(this);
                // A missing or null value gives a null type rather than object.
                return (value == null) ? null : value.GetType();
            }
        }
        public UITypeEditor Editor => null;
        public IDataAccessor DataAccessor => accessor;
        public object Value { get { return accessor.GetValue(this); } set { if (id == null) ExceptionManager.NotSupportedException("Column is readonly"); accessor.SetValue(this, value); } }
        public bool IsComposite => false;
        public bool IsHierarchical => false;
        public void NotifyUpdate() { accessor.NotifyUpdate(this); }
    }
}
