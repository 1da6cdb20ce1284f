using System;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    internal sealed class DataObjectField: IDataField
    {
        #region Private fields

        private readonly DataObjectAccessorBase _dataAccessor;
        private readonly object _dataObject;
        private readonly DataObjectPropertyDescriptor _objectPropertyDescriptor;

        #endregion

        #region Constructor

        public DataObjectField(DataObjectAccessorBase dataAccessor, object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
        {
            _dataAccessor = dataAccessor;
            _dataObject = dataObject;
            _objectPropertyDescriptor = objectPropertyDescriptor;
        }

        #endregion

        #region IDataField implementation

        /// <summary>
        /// Gets the value containing reference to the data field identifier
        /// </summary>
        public string Id
        {
            get { return _objectPropertyDescriptor.Id; }
        }

        /// <summary>
        /// Returns the positional index of the field within the data record it belongs to.
        /// </summary>
        public int Index
        {
            get { return _objectPropertyDescriptor.Index; }
        }

        /// <summary>
        /// Gets the field's name.
        /// </summary>
        public string DisplayName
        {
            get { return _objectPropertyDescriptor.DisplayName; }
        }

        /// <summary>
        /// Gets the value containing reference to the field’s description
        /// </summary>
        public string Description
        {
            get { return _objectPropertyDescriptor.Description; }
        }

        /// <summary>
        /// Gets an object which defines how this field should be displayed in the grid
        /// </summary>
        public IFormat Format
        {
            get { return _objectPropertyDescriptor.Format; }
        }

        /// <summary>
        /// Gets the value determining whether this field is browsable
        /// </summary>
        public bool Browsable
        {
            get { return _objectPropertyDescriptor.Browsable; }
        }

        /// <summary>
        /// Gets the value determining whether this field is bindable
        /// </summary>
        public bool Bindable
        {
            get { return _objectPropertyDescriptor.Bindable; }
        }

        /// <summary>
        /// Gets the value containing reference to a flag determining whether this field is read only }
        /// </summary>
        public bool Readonly
        {
            get { return _objectPropertyDescriptor.Readonly; }
        }

        /// <summary>
        /// Gets the value determining the type of the field
        /// </summary>
        public Type FieldType
        {
            get
            {
                var descriptor = _objectPropertyDescriptor != null ? _objectPropertyDescriptor.PropertyDescriptor : null;
                if (descriptor == null)
                {
                    return null;
                }
                return descriptor.PropertyType;
            }
        }

        /// <summary>
        /// Gets an editor which should be used when editing this field
        /// </summary>
        public System.Drawing.Design.UITypeEditor Editor
        {
            get { return _objectPropertyDescriptor.UITypeEditor; }
        }

        /// <summary>
        /// Gets the accessor containing this data field
        /// </summary>
        public IDataAccessor DataAccessor
        {
            get { return _dataAccessor; }
        }

        /// <summary>
        /// Gets the value from the data source
        /// </summary>
        public object Value
        {
            get
            {
                IGetAccelerator accelerator = _dataObject as IGetAccelerator;
                IGetter getter = accelerator == null ? null : accelerator.GetGetter(this);
                return getter == null ? _objectPropertyDescriptor.GetValue(_dataObject) : getter.GetValue();
            }
            set { _objectPropertyDescriptor.SetValue(_dataObject, value); }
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
            get { return _objectPropertyDescriptor.IsHierarchical; }
        }

        /// <summary>
        /// Notifies about updated value of the field
        /// </summary>
        public void NotifyUpdate()
        {
            _dataAccessor.FireFieldChanged(this);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            var objectField = obj as DataObjectField;
            return objectField != null && Equals(objectField._dataAccessor, _dataAccessor) && Equals(objectField._objectPropertyDescriptor, _objectPropertyDescriptor);
        }

        public override int GetHashCode()
        {
            return ((_dataAccessor != null ? _dataAccessor.GetHashCode() : 0) * 397) ^ (_objectPropertyDescriptor != null ? _objectPropertyDescriptor.GetHashCode() : 0);
        }

        #endregion
    }
}
