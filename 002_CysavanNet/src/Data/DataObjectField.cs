/*
 * Exposes one property of a single data object as an IDataField. Nearly all metadata is forwarded
 * to a DataObjectPropertyDescriptor, and the owning DataObjectAccessorBase handles change
 * notification. Reads try a fast path first: if the data object implements IGetAccelerator and
 * returns an IGetter for this field, that getter supplies the value; otherwise the descriptor's
 * GetValue reads it from the object. Writes always go through the descriptor. NotifyUpdate routes
 * back to the accessor, so change listeners stay with the accessor rather than the field.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    internal sealed class DataObjectField : IDataField
    {
        private readonly DataObjectAccessorBase _dataAccessor;
        private readonly Object _dataObject;
        private readonly DataObjectPropertyDescriptor _objectPropertyDescriptor;

        public DataObjectField(DataObjectAccessorBase dataAccessor, Object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
        {
            _dataAccessor = dataAccessor;
            _dataObject = dataObject;
            _objectPropertyDescriptor = objectPropertyDescriptor;
        }

        #region IDataField Members

        public String Id
        {
            get { return _objectPropertyDescriptor.Id; }
        }

        public Int32 Index
        {
            get { return _objectPropertyDescriptor.Index; }
        }

        public String DisplayName
        {
            get { return _objectPropertyDescriptor.DisplayName; }
        }

        public String Description
        {
            get { return _objectPropertyDescriptor.Description; }
        }

        public IFormat Format
        {
            get { return _objectPropertyDescriptor.Format; }
        }

        public Boolean Browsable
        {
            get { return _objectPropertyDescriptor.Browsable; }
        }

        public Boolean Bindable
        {
            get { return _objectPropertyDescriptor.Bindable; }
        }

        public Boolean Readonly
        {
            get { return _objectPropertyDescriptor.Readonly; }
        }

        public Type FieldType
        {
            get
            {
                // Checks for null, so a field with no descriptor, or one whose descriptor wraps no
                // PropertyDescriptor, reports a null type instead of throwing.
                PropertyDescriptor propertyDescriptor = _objectPropertyDescriptor != null ? _objectPropertyDescriptor.PropertyDescriptor : null;
                return (propertyDescriptor == null) ? null : propertyDescriptor.PropertyType;
            }
        }

        public UITypeEditor Editor
        {
            get { return _objectPropertyDescriptor.UITypeEditor; }
        }

        public IDataAccessor DataAccessor
        {
            get { return _dataAccessor; }
        }

        public Object Value
        {
            get
            {
                // The accelerator lookup runs on every read. A null getter falls back to the
                // descriptor; that happens when the object is not an IGetAccelerator or it returns
                // no getter for this field.
                IGetAccelerator getAccessor = _dataObject as IGetAccelerator;                
                IGetter getter = getAccessor != null ? getAccessor.GetGetter(this) : null;
                return (getter == null) ? _objectPropertyDescriptor.GetValue(_dataObject) : getter.GetValue();
            }

            set
            {
                // The setter raises nothing itself; NotifyUpdate is the separate step that fires
                // FieldChanged on the accessor.
                _objectPropertyDescriptor.SetValue(_dataObject, value);
            }
        }

        public Boolean IsComposite
        {
            // Always false for object-backed fields.
            get { return false; }
        }

        public Boolean IsHierarchical
        {
            get { return _objectPropertyDescriptor.IsHierarchical; }
        }

        public void NotifyUpdate()
        {
            _dataAccessor.FireFieldChanged(this);
        }

        #endregion

        /// <summary>
        /// Equality uses only the accessor and the descriptor, not _dataObject, so two instances
        /// built from the same accessor and descriptor compare equal even over different objects;
        /// GetHashCode below uses the same two members.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            DataObjectField other = obj as DataObjectField;
            return other != null
                   && Equals(other._dataAccessor, _dataAccessor)
                   && Equals(other._objectPropertyDescriptor, _objectPropertyDescriptor);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // Worked example: accessor hash 2 and descriptor hash 5 give 2 * 397 = 794, then
                // 794 ^ 5 = 799. The unchecked block lets the multiply wrap on overflow instead of
                // throwing.
                int result = (_dataAccessor != null ? _dataAccessor.GetHashCode() : 0);
                result = result * 397 ^ (_objectPropertyDescriptor != null ? _objectPropertyDescriptor.GetHashCode() : 0);
                return result;
            }
        }
    }
}
