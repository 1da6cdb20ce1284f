using System;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel;
using Cysavan.Net.Formats;


namespace Cysavan.Net.Data
{
    ///We use DataObjectPropertyDescriptor to store properties found over the data object. In our typical model user defines a class
    ///that contains a few public properties having metadata and a few attributes. We discover those bold properties combing attributes
    ///attached to one and store this as DataObjectPropertyDescriptor instances. Then TypeDescriptor converts this instances in IDataField
    ///objects by implementing interface over the descriptor instance and an underlying object instance that may have some native accelerators
    ///like classes implementing IGetAccelerator.
    internal class DataObjectPropertyDescriptor
    {
        private readonly string description;
        private readonly string                       displayName;
        private readonly IFormat                      format;
        private readonly string                       id;
        private readonly PropertyDescriptor           propertyDescriptor;
        private readonly bool                         readOnly;
        private readonly UITypeEditor                 uiTypeEditor;
        private readonly int index;

        private readonly bool                         bindable = true;
        private readonly bool                         browsable = true;


        public DataObjectPropertyDescriptor(int index, PropertyDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            this.index = index;

            propertyDescriptor = descriptor;

            id = descriptor.Name;
            displayName = descriptor.Name;
            readOnly = descriptor.IsReadOnly;

            foreach (Attribute attribute in descriptor.Attributes)
            {
                BindableAttribute bindableAttribute = attribute as BindableAttribute;

                if (bindableAttribute != null)
                    bindable = bindableAttribute.Bindable;

                BrowsableAttribute browsableAttribute = attribute as BrowsableAttribute;

                if (browsableAttribute != null)
                    browsable = browsableAttribute.Browsable;

                FieldAttribute fieldAttribute = attribute as FieldAttribute;
                DisplayNameAttribute displayNameAttribute = attribute as DisplayNameAttribute;
                DescriptionAttribute descriptionAttribute = attribute as DescriptionAttribute;
                ReadOnlyAttribute readOnlyAttribute = attribute as ReadOnlyAttribute;
                FormatBaseAttribute formatAttribute = attribute as FormatBaseAttribute;
                EditorAttribute editorAttribute = attribute as EditorAttribute;

                if (fieldAttribute != null)
                    id = fieldAttribute.Id;
                if (displayNameAttribute != null)
                    displayName = displayNameAttribute.DisplayName;
                if (descriptionAttribute != null)
                    description = descriptionAttribute.Description;
                if (readOnlyAttribute != null)
                    readOnly = readOnlyAttribute.IsReadOnly;
                if (formatAttribute != null)
                    format = formatAttribute.Format;
                if (editorAttribute != null)
                    uiTypeEditor = propertyDescriptor.GetEditor(GetTypeFromName(editorAttribute.EditorBaseTypeName)) as UITypeEditor;

            }
        }


        public int Index
        {
            get { return index; }
        }


        ///See IDataField.Id
        public string Id
        {
            get { return id; }
        }


        ///See IDataField.DisplayName
        public string DisplayName
        {
            get { return displayName; }
        }


        ///See IDataField.Description
        public string Description
        {
            get { return description; }
        }


        ///See IDataField.Format
        public IFormat Format
        {
            get { return format; }
        }


        ///See IDataField.Browsable
        public bool Browsable
        {
            get { return browsable; }
        }


        ///See IDataField.Bindable
        public bool Bindable
        {
            get { return bindable; }
        }


        ///See IDataField.Readonly
        public bool Readonly
        {
            get { return readOnly; }
        }


        ///See IDataField.Editor
        public UITypeEditor UITypeEditor
        {
            get { return uiTypeEditor; }
        }


        public PropertyDescriptor PropertyDescriptor
        {
            get { return propertyDescriptor; }
        }


        ///Not to say that it is strange - I mean this would better be placed and rewrited
        ///in the DataObjectField - since the dataObject being a parameter is ugly. But - there is
        ///a little optimization that DataObjectField is new'ed each time on each request to items
        ///of a DataObjectAccessor - so 700 new's per each items request to an accessor with 700 fields.
        public object GetValue(object dataObject)
        {
            return propertyDescriptor.GetValue(dataObject);
        }


        ///See comment for GetValue
        public bool SetValue(object dataObject, object value)
        {
            if (readOnly == false)
            {
                propertyDescriptor.SetValue(dataObject, value);
                return true;
            }
            return false;
        }


        ///Please not that type resolution can sometimes end up in failure since the type may be from another assembly
        ///or using incomplete name. We try to resolve such issues processing the type name text since the typeName
        ///can contain version, culture and public key token chunks.
        protected Type GetTypeFromName(string typeName)
        {
            if (String.IsNullOrEmpty(typeName))
                return null;

            Type typeFound = Type.GetType(typeName);
            Type byReferencedAssemblyFound = null;

            if (PropertyDescriptor.ComponentType != null)
                if ((typeFound == null) || ((PropertyDescriptor.ComponentType.Assembly.FullName != null) && (PropertyDescriptor.ComponentType.Assembly.FullName.Equals(typeFound.Assembly.FullName))))
                {
                    int commaIndex = typeName.IndexOf(',');

                    if (commaIndex != -1)
                        typeName = typeName.Substring(0, commaIndex);

                    byReferencedAssemblyFound = PropertyDescriptor.ComponentType.Assembly.GetType(typeName);
                }

            return ( byReferencedAssemblyFound != null ) ? byReferencedAssemblyFound : typeFound;
        }
    }
}
