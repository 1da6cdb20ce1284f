/*
 * Makes a value show as empty text in a property grid while it stays expandable. Conversion from a
 * string is refused, so the entry cannot be typed in, and any non-null value converts to an empty
 * string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Convertible = Cysavan.Net.Ui.Header.ColumnCollection;
using System.ComponentModel.Design.Serialization;

namespace Cysavan.Net.Design
{
    class DesignCollectionTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return false;
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value does not get the empty string and goes to the base converter instead.
            if (value != null && destinationType == typeof(string))
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
