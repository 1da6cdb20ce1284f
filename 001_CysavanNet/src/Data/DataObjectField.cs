using System.Drawing.Design;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    ///We use DataObjectField class to convert DataObjectPropertyDescriptor instances to IDataField. As DataObjectPropertyDescriptor
    ///being PropertyDescriptor wrapper - it contains common field information but does not have data object. That's why we need to
    ///combine this descriptor instance with a data object accessor and data object to provide dara update standard operations.
    internal sealed class DataObjectField : IDataField
    {
        private readonly DataObjectAccessor         dataAccessor;
        private readonly object                     dataObject;
        private readonly DataObjectPropertyDescriptor objectPropertyDescriptor;


        public DataObjectField(DataObjectAccessor dataAccessor, object dataObject, DataObjectPropertyDescriptor objectPropertyDescriptor)
        {
            this.dataAccessor = dataAccessor;
            this.dataObject = dataObject;
            this.objectPropertyDescriptor = objectPropertyDescriptor;
        }


        #region IDataField Members

        ///See IDataField.Id
        public string Id
        {
            get { return objectPropertyDescriptor.Id; }
        }


        ///See IDataField.Index
        public int Index
        {
            get { return objectPropertyDescriptor.Index; }
        }


        ///See IDataField.DisplayName
        public string DisplayName
        {
            get { return objectPropertyDescriptor.DisplayName; }
        }


        ///See IDataField.Description
        public string Description
        {
            get { return objectPropertyDescriptor.Description; }
        }


        ///See IDataField.Format
        public IFormat Format
        {
            get { return objectPropertyDescriptor.Format; }
        }


        ///See IDataField.Browsable
        public bool Browsable
        {
            get { return objectPropertyDescriptor.Browsable; }
        }


        ///See IDataField.Bindable
        public bool Bindable
        {
            get { return objectPropertyDescriptor.Bindable; }
        }


        ///See IDataField.Readonly
        public bool Readonly
        {
            get { return objectPropertyDescriptor.Readonly; }
        }


        ///See IDataField.FieldType
        public System.Type FieldType
        {
            get
            {
                System.ComponentModel.PropertyDescriptor descriptor = ( objectPropertyDescriptor != null ) ? objectPropertyDescriptor.PropertyDescriptor : null;
                return ( descriptor != null ) ? descriptor.PropertyType : null;
            }
        }


        ///See IDataField.Editor
        public UITypeEditor Editor
        {
            get { return objectPropertyDescriptor.UITypeEditor; }
        }


        ///See IDataField.DataAccessor
        ///We simply return the underlying data object accessor.
        public IDataAccessor DataAccessor
        {
            get { return dataAccessor; }
        }


        ///See IDataField.Value
        ///Please note that we consider that the underlying data object can have at least some native 
        ///accelerators. What is it? This is the interface that using Field class can implement.
        ///Using the interface it can provide data object generator with sufficient getter/setter info.
        /// 
        ///At first we check whether the underlying object implements the accelerator interface. If it
        ///does - then we try to get the getter. If the getter is null - then there are whether no more 
        ///native accelerators - or the field is not defined in the data objet. In the both - we will 
        ///just use descriptor.GetValue as well since it at the worst will do the same as IGetter instance.
        public object Value
        {
            get
            {
                IGetAccelerator accelerator = dataObject as IGetAccelerator;
                IGetter getter = ( accelerator != null ) ? accelerator.GetGetter(this) : null;

                if (getter == null)
                    return objectPropertyDescriptor.GetValue(dataObject);

                return getter.GetValue();
            }
            set { objectPropertyDescriptor.SetValue(dataObject, value); }
        }


        ///See IDataField.NotifyUpdate
        public void NotifyUpdate()
        {
            dataAccessor.FireFieldChanged(this);
        }
        #endregion
    }
}
