using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Data field from data objects
    /// </summary>
    internal class DataObjectPropertyDescriptor
    {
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
        /// <summary>
        /// Bindable and browsable default to true, and an attribute found on the property may
        /// change them.
        /// </summary>
        private readonly bool _bindable = true;
        private readonly bool _browsable = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataObjectPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="descriptor">The property descriptor.</param>
        public DataObjectPropertyDescriptor(int index, PropertyDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException(nameof(descriptor));
            }

            _index = index;
            _propertyDescriptor = descriptor;
            // The identifier and display name start as the property name. A FieldAttribute or a
            // DisplayNameAttribute found in the loop below replaces them.
            _id = descriptor.Name;
            _displayName = descriptor.Name;
            _readOnly = descriptor.IsReadOnly;

            var converter = (TypeConverter)null;

            // When an attribute type occurs more than once in the collection, the last one seen
            // wins.
            foreach (var a in descriptor.Attributes)
            {
                var bindable = a as BindableAttribute;
                if (bindable != null)
                {
                    _bindable = bindable.Bindable;
                }

                var browsable = a as BrowsableAttribute;
                if (browsable != null)
                {
                    _browsable = browsable.Browsable;
                }

                var field = a as FieldAttribute;
                if (field != null)
                {
                    _id = field.Id;
                }

                var displayName = a as DisplayNameAttribute;
                if (displayName != null)
                {
                    _displayName = displayName.DisplayName;
                }

                var description = a as DescriptionAttribute;
                if (description != null)
                {
                    _description = description.Description;
                }

                var readOnly = a as ReadOnlyAttribute;
                if (readOnly != null)
                {
                    _readOnly = readOnly.IsReadOnly;
                }

                var format = a as FormatBaseAttribute;
                if (format != null)
                {
                    _format = format.Format;
                }

                var editor = a as EditorAttribute;
                if (editor != null)
                {
                    // The editor base type is resolved from its name, and the editor is asked from
                    // the descriptor for that type. The result is kept only if it is a
                    // UITypeEditor.
                    _uiTypeEditor = _propertyDescriptor.GetEditor(GetTypeFromName(editor.EditorBaseTypeName)) as UITypeEditor;
                }

                var converterAttr = a as TypeConverterAttribute;
                if (converterAttr != null)
                {
                    // Only the presence of the attribute is checked; the converter itself is read
                    // from the descriptor.
                    converter = _propertyDescriptor.Converter;
                }

                var hierarchical = a as HierarchicalFieldAttribute;
                if (hierarchical != null)
                {
                    _isHierarchical = true;
                }

                var composite = a as CompositeFieldAttribute;
                if (composite != null)
                {
                    _isComposite = true;
                }
            }

            // An explicit format attribute always has priority. The converter is wrapped as a
            // format only when no format attribute was found.
            if ((_format == null) && (converter != null))
            {
                _format = new TypeConverterFormat(converter);
            }
        }

        /// <summary>
        /// The index of the field.
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <value>The format.</value>
        public IFormat Format
        {
            get { return _format; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is browsable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is browsable; otherwise, <c>false</c>.
        /// </value>
        public bool Browsable
        {
            get { return _browsable; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is bindable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is bindable; otherwise, <c>false</c>.
        /// </value>
        public bool Bindable
        {
            get { return _bindable; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is readonly.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is readonly; otherwise, <c>false</c>.
        /// </value>
        public bool Readonly
        {
            get { return _readOnly; }
        }

        /// <summary>
        /// Returns <c>true</c> if this field is a composite field and can have other sub-fields. Otherwise returns <c>false</c>.
        /// </summary>
        public bool IsComposite
        {
            get { return _isComposite; }
        }

        /// <summary>
        /// Returns <c>true</c> for hierarchically placed fields which has children with indent. Otherwise returns <c>false</c>.
        /// </summary>
        public bool IsHierarchical
        {
            get { return _isHierarchical; }
        }

        /// <summary>
        /// Gets an editor that presents the UI to allow editing the property value.
        /// </summary>
        public UITypeEditor UITypeEditor
        {
            get { return _uiTypeEditor; }
        }

        /// <summary>
        /// Gets the property descriptor.
        /// </summary>
        /// <value>The property descriptor.</value>
        public PropertyDescriptor PropertyDescriptor
        {
            get { return _propertyDescriptor; }
        }

        /// <summary>
        /// Gets the value of specified <paramref name="dataObject"/>.
        /// </summary>
        public object GetValue(object dataObject)
        {
            return _propertyDescriptor.GetValue(dataObject);
        }

        /// <summary>
        /// Sets the value of specified <paramref name="dataObject"/>.
        /// </summary>
        public bool SetValue(object dataObject, object value)
        {
            // Returns false instead of throwing when the field is read-only, so callers must check
            // the result.
            if (!_readOnly)
            {
                _propertyDescriptor.SetValue(dataObject, value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the type name first in the usual way. When that fails, or when it resolves into
        /// the component's own assembly, the lookup is repeated in the component's assembly with
        /// the name cut at its first comma. For "Ns.Ed, Asm", "Ns.Ed" is looked up, and a type
        /// found there takes priority.
        /// </summary>
        protected Type GetTypeFromName(string typeName)
        {
            // A null or empty name gives null.
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var type = System.Type.GetType(typeName);
            var type2 = (Type)null;
            if (_propertyDescriptor.ComponentType != null)
            {
                if ((type == null) || ((_propertyDescriptor.ComponentType.Assembly.FullName != null)
                    && _propertyDescriptor.ComponentType.Assembly.FullName.Equals(type.Assembly.FullName)))
                {
                    var startIndex = typeName.IndexOf(',');
                    if (startIndex != -1)
                    {
                        typeName = typeName.Substring(0, startIndex);
                    }

                    type2 = _propertyDescriptor.ComponentType.Assembly.GetType(typeName);
                }
            }

            return type2 ?? type;
        }
    }
}
