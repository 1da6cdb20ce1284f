/*
 * Lets the designer write a Column out as a constructor call. When asked for an
 * InstanceDescriptor, ConvertTo reads six of the column's properties and pairs them with the
 * constructor whose signature matches. Every other conversion is left to
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using Convertible = Cysavan.Net.Ui.Column;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using RefParam = System.Collections.ICollection;

namespace Cysavan.Net.Design
{
    class ColumnTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Convertible && destinationType == typeof(InstanceDescriptor))
            {
                Convertible convertible = (Convertible)value;
                object[] ctorParams = new object[] { convertible.Id, convertible.Name, convertible.Width, convertible.Appearance.CaptionTextAlignment, convertible.Visible, convertible.Editable };
                Type[] types = new Type[] { typeof(string), typeof(string), typeof(int), typeof(Nullable<System.Drawing.ContentAlignment>), typeof(bool), typeof(bool) };
                // The types array must match ctorParams in order and type. If Column has no public
                // constructor with exactly this signature, GetConstructor returns null.
                ConstructorInfo cInfo = typeof(Convertible).GetConstructor(types);
                return new InstanceDescriptor(cInfo, ctorParams);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
