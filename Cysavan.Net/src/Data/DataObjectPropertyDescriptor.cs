/*
 * Wraps one System.ComponentModel PropertyDescriptor and reads its attributes once, in the
 * constructor, into a fixed set of field settings: id, display name, description, read-only flag,
 * format, editor, and the bindable, browsable, hierarchical and composite flags. After
 * construction the object does not change, and its properties only return those cached values.
 * GetValue and SetValue pass through to the wrapped descriptor, but SetValue refuses to write when
 * the field is read-only. GetTypeFromName turns the type name given in an EditorAttribute into a
 * Type, looking first in the component's own assembly.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// <see cref="DataObjectPropertyDescriptor"/> describes a single property of the record structure.
    /// </summary>
    internal class DataObjectPropertyDescriptor
    {
        #region Private fields

        /// <summary>
        /// Every field here is set only in the constructor. Description, format and editor stay
        /// null unless a matching attribute supplies them.
        /// </summary>
        private readonly string _description;
        private readonly string _displayName;
        private readonly IFormat _format;
        private readonly string _id;
        private readonly PropertyDescriptor _propertyDescriptor;
        private readonly bool _readOnly;
        private readonly UITypeEditor _uiTypeEditor;
        private readonly int _index;
        private readonly bool _isComposite;
        private readonly bool _isHierarchical;
        #endregion

        #region Private fields

        /// <summary>
        /// Both flags default to true, so only an explicit attribute can turn them off.
        /// </summary>
        private readonly bool _bindable = true;
        private readonly bool _browsable = true;

        #endregion

        #region Constructors
        /// <summary>
        /// The caller supplies index as the property's position in its own enumeration order. A
        /// null descriptor is rejected.
        /// </summary>
        public DataObjectPropertyDescriptor(int index, PropertyDescriptor descriptor)
        {
            if (descriptor == null) throw new ArgumentNullException("descriptor");

            _index = index;
            _propertyDescriptor = descriptor;

            // Id and display name both start as the property name. A FieldAttribute or
            // DisplayNameAttribute found in the loop below replaces them.
            _id = descriptor.Name;
            _displayName = descriptor.Name;
            _readOnly = descriptor.IsReadOnly;

            // Stays null unless a TypeConverterAttribute is present. It is used after the loop,
            // and only as a fallback format.
            TypeConverter converter = null;

            //Read all optional attributes
            foreach (Attribute attribute in descriptor.Attributes)
            {
                // Each attribute is checked against every recognised type separately. If an
                // attribute type appears more than once, the last one in the collection wins.
                BindableAttribute bindableAttribute = attribute as BindableAttribute;
                if (bindableAttribute != null)
                {
                    _bindable = bindableAttribute.Bindable;
                }
                BrowsableAttribute browsableAttribute = attribute as BrowsableAttribute;
                if (browsableAttribute != null)
                {
                    _browsable = browsableAttribute.Browsable;
                }

                FieldAttribute fieldAttribute = attribute as FieldAttribute;
                if (fieldAttribute != null)
                {
                    _id = fieldAttribute.Id;
                }

                DisplayNameAttribute displayNameAttribute = attribute as DisplayNameAttribute;
                if (displayNameAttribute != null)
                {
                    _displayName = displayNameAttribute.DisplayName;
                }

                DescriptionAttribute descriptionAttribute = attribute as DescriptionAttribute;
                if (descriptionAttribute != null)
                {
                    _description = descriptionAttribute.Description;
                }

                ReadOnlyAttribute readOnlyAttribute = attribute as ReadOnlyAttribute;
                if (readOnlyAttribute != null)
                {
                    _readOnly = readOnlyAttribute.IsReadOnly;
                }

                FormatBaseAttribute formatBaseAttribute = attribute as FormatBaseAttribute;
                if (formatBaseAttribute != null)
                {
                    _format = formatBaseAttribute.Format;
                }

                EditorAttribute editorAttribute = attribute as EditorAttribute;
                if (editorAttribute != null)
                {
                    // The editor is requested from the descriptor for the base type named in the
                    // attribute. If the result is not a UITypeEditor, the field is left null.
                    _uiTypeEditor =
                        _propertyDescriptor.GetEditor(GetTypeFromName(editorAttribute.EditorBaseTypeName)) as
                        UITypeEditor;
                }

                TypeConverterAttribute typeConverterAttribute = attribute as TypeConverterAttribute;
                if (typeConverterAttribute != null)
                {
                    converter = _propertyDescriptor.Converter;
                }
                HierarchicalFieldAttribute hierarchicalFieldAttribute = attribute as HierarchicalFieldAttribute;
                if (hierarchicalFieldAttribute != null)
                {
                    _isHierarchical = true;
                }
                CompositeFieldAttribute compositeFieldAttribute = attribute as CompositeFieldAttribute;
                if (compositeFieldAttribute != null)
                {
                    _isComposite = true;
                }
            }

            // An explicit format attribute takes priority over the converter whatever the
            // attribute order. For example, when both FormatBaseAttribute and
            // TypeConverterAttribute are present, the attribute's format is kept.
            if (_format == null && converter != null)
            {
                _format = new TypeConverterFormat(converter);
            }
        }

        #endregion

        #region Public properties
        public int Index
        {
            get { return _index; }
        }

        public string Id
        {
            get { return _id; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public string Description
        {
            get { return _description; }
        }

        public IFormat Format
        {
            get { return _format; }
        }

        public bool Browsable
        {
            get { return _browsable; }
        }

        public bool Bindable
        {
            get { return _bindable; }
        }

        public bool Readonly
        {
            get { return _readOnly; }
        }

        public bool IsComposite
        {
            get { return _isComposite; }
        }

        public bool IsHierarchical
        {
            get { return _isHierarchical; }
        }

        public UITypeEditor UITypeEditor
        {
            get { return _uiTypeEditor; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return _propertyDescriptor; }
        }

        #endregion

        #region Public methods
        public object GetValue(object dataObject)
        {
            return _propertyDescriptor.GetValue(dataObject);
        }

        /// <summary>
        /// Returns false and leaves the object untouched when the field is read-only. Returns true
        /// after writing otherwise.
        /// </summary>
        public bool SetValue(object dataObject, object value)
        {
            if (!_readOnly)
            {
                _propertyDescriptor.SetValue(dataObject, value);
                return true;
            }
            return false;
        }
        #endregion

        #region Support methods
        protected Type GetTypeFromName(string typeName)
        {
            // A null or empty name gives null, so GetEditor then receives a null base type.
            if (String.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type type = Type.GetType(typeName);

            Type res = null;

            if (_propertyDescriptor.ComponentType != null)
            {
                // The component's assembly is searched when Type.GetType found nothing, or found
                // the type in that same assembly.
                if (type == null || (_propertyDescriptor.ComponentType.Assembly.FullName != null && _propertyDescriptor.ComponentType.Assembly.FullName.Equals(type.Assembly.FullName)))
                {
                    // Assembly.GetType expects a bare type name, so the assembly qualifier is
                    // dropped. For example, "Ns.MyEditor, MyAsm" becomes "Ns.MyEditor".
                    int commaIndex = typeName.IndexOf(',');
                    if (commaIndex != -1)
                    {
                        typeName = typeName.Substring(0, commaIndex);
                    }
                    res = _propertyDescriptor.ComponentType.Assembly.GetType(typeName);
                }
            }
            // Falls back to the Type.GetType result, which is null when neither lookup succeeds.
            return res ?? type;
        }
        #endregion
    }

}
