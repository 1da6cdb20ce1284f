/*
 * Wraps a component-model PropertyDescriptor and reads its attributes once, at construction, into
 * fixed settings: id, display name, description, read-only state, bindable and browsable flags, an
 * optional value converter, and hierarchical or composite markers. GetValue and SetValue forward
 * to the wrapped descriptor, and SetValue refuses to write when the resolved read-only state is
 * set.
 */
#region Using Index

using System;
using System.ComponentModel;
using System.Windows.Data;
using Cysavan.Wpf.Converters;

#endregion

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Encapsulates a description about a data object property.
	/// </summary>
	internal class DataObjectPropertyDescriptor
	{
		#region Private Fields

		private readonly string _description;
		private readonly string _displayName;
		private readonly string _id;
		private readonly int _index;
		private readonly bool _isComposite;
		private readonly bool _isHierarchical;
		private readonly PropertyDescriptor _propertyDescriptor;
		private readonly bool _readOnly;
		private readonly IValueConverter _valueConverter;
		/// <summary>
		/// Bindable and browsable are true unless an attribute says otherwise.
		/// </summary>
		private readonly bool _bindable = true;
		private readonly bool _browsable = true;

		#endregion

		#region Construction

		/// <summary/>
		public DataObjectPropertyDescriptor(int index, PropertyDescriptor descriptor)
		{
			if (descriptor == null)
			{
				throw new ArgumentNullException("descriptor");
			}

			_index = index;
			_propertyDescriptor = descriptor;
			// Id and display name start as the property name; FieldAttribute and
			// DisplayNameAttribute replace them.
			_id = descriptor.Name;
			_displayName = descriptor.Name;
			_readOnly = descriptor.IsReadOnly;

			// Attributes are applied in enumeration order, so when two of one kind are present the
			// later one wins; a ReadOnlyAttribute can override the descriptor's own read-only
			// state either way.
			foreach (Attribute attr in descriptor.Attributes)
			{
				var bindableAttribute = attr as BindableAttribute;
				if (bindableAttribute != null)
				{
					_bindable = bindableAttribute.Bindable;
				}

				var browsableAttribute = attr as BrowsableAttribute;
				if (browsableAttribute != null)
				{
					_browsable = browsableAttribute.Browsable;
				}

				var fieldAttribute = attr as FieldAttribute;
				if (fieldAttribute != null)
				{
					_id = fieldAttribute.Id;
				}

				var displayName = attr as DisplayNameAttribute;
				if (displayName != null)
				{
					_displayName = displayName.DisplayName;
				}

				var description = attr as DescriptionAttribute;
				if (description != null)
				{
					_description = description.Description;
				}

				var readonlyAttr = attr as ReadOnlyAttribute;
				if (readonlyAttr != null)
				{
					_readOnly = readonlyAttr.IsReadOnly;
				}

				var converterAttr = attr as ConverterBaseAttribute;
				if (converterAttr != null)
				{
					_valueConverter = converterAttr.Converter;
				}

				var hierarchicalAttr = attr as HierarchicalFieldAttribute;
				if (hierarchicalAttr != null)
				{
					_isHierarchical = true;
				}

				var compositeAttr = attr as CompositeFieldAttribute;
				if (compositeAttr != null)
				{
					_isComposite = true;
				}
			}
		}

		#endregion

		#region Public Properties

		/// <summary/>
		public int Index
		{
			get
			{
				return _index;
			}
		}

		/// <summary/>
		public string Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary/>
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
		}

		/// <summary/>
		public string Description
		{
			get
			{
				return _description;
			}
		}

		/// <summary/>
		public IValueConverter ValueConverter
		{
			get
			{
				return _valueConverter;
			}
		}

		/// <summary/>
		public bool Browsable
		{
			get
			{
				return _browsable;
			}
		}

		/// <summary/>
		public bool Bindable
		{
			get
			{
				return _bindable;
			}
		}
		
		/// <summary/>
		public bool Readonly
		{
			get
			{
				return _readOnly;
			}
		}

		/// <summary/>
		public bool IsComposite
		{
			get
			{
				return _isComposite;
			}
		}

		/// <summary/>
		public bool IsHierarchical
		{
			get
			{
				return _isHierarchical;
			}
		}

		/// <summary/>
		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return _propertyDescriptor;
			}
		}

		#endregion

		#region Public Methods

		/// <summary/>
		public object GetValue(object dataObject)
		{
			return _propertyDescriptor.GetValue(dataObject);
		}

		/// <summary/>
		public bool SetValue(object dataObject, object value)
		{
			// Returns false without touching the object when the property counts as read-only, so
			// a caller can tell a refused write from a done one.
			if (_readOnly == false)
			{
				_propertyDescriptor.SetValue(dataObject, value);
				return true;
			}
			return false;
		}

		#endregion

		#region Protected Methods

		/// <summary/>
		protected Type GetTypeFromName(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}

			Type type = Type.GetType(typeName);
			Type descriptorType = null;
			// Looks in the component's own assembly when the name did not resolve, or resolved to
			// a type in that same assembly; for example, "Ns.Foo, Other" that Type.GetType cannot
			// load is looked up there as "Ns.Foo".
			if (_propertyDescriptor.ComponentType != null && (type == null || (_propertyDescriptor.ComponentType.Assembly.FullName != null && _propertyDescriptor.ComponentType.Assembly.FullName.Equals(type.Assembly.FullName))))
			{
				int index = typeName.IndexOf(',');
				if (index != -1)
				{
					typeName = typeName.Substring(0, index);
				}

				descriptorType = _propertyDescriptor.ComponentType.Assembly.GetType(typeName);
			}

			// Prefers the type found in the component's assembly, otherwise the Type.GetType
			// result, which may be null.
			return descriptorType ?? type;
		}

		#endregion

	}
}
