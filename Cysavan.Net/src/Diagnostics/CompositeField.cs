/*
 * Presents a property descriptor and one data object as an IDataField. The descriptive members
 * (identifiers, names, format, flags, editor and the composite and hierarchical flags) are
 * forwarded to the descriptor. The field holds no value and no accessor of its own: Value reads
 * null and ignores writes, and NotifyUpdate does nothing. The wrapped object is exposed through
 * DataObject and decides FieldType.
 */
using System;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Diagnostics
{
    class CompositeField : IDataField
    {
        readonly DataObjectPropertyDescriptor _id;
        readonly object _dataObject;
        public CompositeField(DataObjectPropertyDescriptor id, object dataObject)
        {
            _id = id;
            _dataObject = dataObject;
        }
        #region IDataField Members
        public string Id
        {
            get { return _id.Id; }
        }
        public int Index
        {
            get { return _id.Index; }
        }
        public string DisplayName
        {
            get { return _id.DisplayName; }
        }
        public string Description
        {
            get { return _id.Description; }
        }
        public IFormat Format
        {
            get { return _id.Format; }
        }
        public bool Browsable
        {
            get { return _id.Browsable; }
        }
        public bool Bindable
        {
            get { return _id.Bindable; }
        }
        public bool Readonly
        {
            get { return _id.Readonly; }
        }
        public UITypeEditor Editor
        {
            get { return _id.UITypeEditor; }
        }
        public Type FieldType
        {
            get
            {
                // With no data object, the reported type is the descriptor's own runtime type, not
                // the type of the property it describes.
                if (_dataObject == null)
                    return _id.GetType();
                return _dataObject.GetType();
            }
        }
        /// <summary>
        /// Always null, so code that reads through this field's accessor gets nothing back.
        /// </summary>
        public IDataAccessor DataAccessor
        {
            get { return null; }
        }
        public bool IsComposite
        {
            get { return _id.IsComposite; }
        }
        public bool IsHierarchical
        {
            get { return _id.IsHierarchical; }
        }
        public object Value
        {
            get { return null; }
            set { ; }
        }
        public void NotifyUpdate()
        {
        }
        public object DataObject
        {
            get { return _dataObject; }
        }
        #endregion
    }
}
