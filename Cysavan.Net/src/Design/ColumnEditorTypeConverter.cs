using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;

namespace Cysavan.Net.Design
{
    /// <summary>
    /// Represents string converter for UITypeEditor instance.
    /// </summary>
    internal class ColumnEditorTypeConverter : TypeConverter
    {
        /// <summary>
        /// Creates ColumnEditorTypeConverter.
        /// </summary>
        public ColumnEditorTypeConverter() { }

        #region Source destination check
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return false;
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        #endregion
        #region Conversión
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((value != null) && (value is UITypeEditor) && (destinationType == typeof(string)))
            {
                var editor = (UITypeEditor)value;
                string[] toks = editor.GetType().Name.Split('.', '+');
                return (toks.Length > 0) ? toks[toks.Length - 1].Trim() : editor.GetType().Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
