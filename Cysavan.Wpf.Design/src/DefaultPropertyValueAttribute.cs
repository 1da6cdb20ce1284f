/*
 * DefaultValue attribute whose Value is read by reflection from a static field, public or not, on
 * accessorType, named by propertyName.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Cysavan.Wpf.Design
{
	internal class DefaultPropertyValueAttribute : DefaultValueAttribute
	{
		public DefaultPropertyValueAttribute(Type accessorType, Type propertyType, string propertyName)
			: base(propertyType)
		{
			FieldInfo f = accessorType.GetField(propertyName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            // If no such field exists, Value is null instead of an error.
            _value = f != null ? f.GetValue(null) : null;
		}

		readonly object _value;

		public override object Value { get { return _value; } }
	}
}
