using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    /// <summary>
    /// Represents the Apperance type converter.
    /// </summary>
    internal class AppearanceTypeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Creates AppearanceTypeConverter.
        /// </summary>
        public AppearanceTypeConverter() { }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to. </param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor)) return true;
            if (destinationType == typeof(string)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Appearance)
            {
                if (destinationType == typeof(string)) return "Appearance";
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Appearance appearance = (Appearance)value;
                    object[] args;
                    Type[] types;
                    if (appearance.GradientEnabled)
                    {
                        args = new object[] { appearance.ForeColor, appearance.BackColor, appearance.GradientEnabled, appearance.GradientEndBackColor, appearance.GradientDirection };
                        types = new Type[] { typeof(System.Drawing.Color), typeof(System.Drawing.Color), typeof(bool), typeof(System.Drawing.Color), typeof(GradientDirection) };
                    }
                    else
                    {
                        args = new object[] { appearance.ForeColor, appearance.BackColor };
                        types = new Type[] { typeof(System.Drawing.Color), typeof(System.Drawing.Color) };
                    }
                    var cstr = typeof(Appearance).GetConstructor(types);
                    return new InstanceDescriptor(cstr, args);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
