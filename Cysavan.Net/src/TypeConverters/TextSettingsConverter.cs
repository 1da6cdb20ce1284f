/*
 * Converts TextSettings to a line of five labelled values and back. Each value is handed to the
 * standard TypeDescriptor converter for Padding, StringTrimming or bool, with the caller's context
 * and culture. Parsing ignores the labels and reads the values by position, so the field order in
 * ConvertTo and ConvertFrom has to match.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Globalization;
using Cysavan.Net.Ui;
using System.Windows.Forms;

namespace Cysavan.Net.TypeConverters
{
    internal class TextSettingsConverter : TypeConverter
    {
        /// <summary>
        /// Converters are fetched once and shared by every instance of this converter; context and
        /// culture are supplied on each call instead.
        /// </summary>
        private static readonly TypeConverter _paddingConverter = TypeDescriptor.GetConverter(typeof(Padding));
        private static readonly TypeConverter _trimmingConverter = TypeDescriptor.GetConverter(typeof(StringTrimming));
        private static readonly TypeConverter _boolConverter = TypeDescriptor.GetConverter(typeof(bool));

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Each member is rendered by its own converter, so the text follows the given culture,
            // for example in how Padding lists its four numbers.
            if (value is TextSettings && destinationType == typeof(string))
                return string.Format("Padding: {0}; RightToLeft: {1}; Trimming: {2}; VerticalOrientation: {3}; Wrapping: {4}",
                    _paddingConverter.ConvertToString(context, culture, ((TextSettings)value).Padding),
                    _boolConverter.ConvertToString(context,culture, ((TextSettings)value).RightToLeft),
                    _trimmingConverter.ConvertToString(context,culture, ((TextSettings)value).Trimming),
                    _boolConverter.ConvertToString(context,culture, ((TextSettings)value).VerticalOrientation),
                    _boolConverter.ConvertToString(context,culture, ((TextSettings)value).Wrapping));

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string)
            {
                var text = (string)value;

                // Splitting on ';' is meant to give one part per labelled field, in the order
                // ConvertTo writes them.
                var values = text.Trim().Split(';');

                // Any other number of parts goes to the base converter, which throws
                // NotSupportedException for strings it cannot convert.
                if (values.Length == 5)
                {
 
                    // Each part is split at '=' or ':' and element 1 is used, so "Trimming:
                    // Character" passes " Character" to the enum converter. A part without either
                    // separator throws IndexOutOfRangeException.
                    return new TextSettings()
                    {
                        Padding = (Padding)_paddingConverter.ConvertFromString(context, culture, values[0].Trim().Split('=', ':')[1]),
                        RightToLeft = (bool)_boolConverter.ConvertFromString(context, culture, values[1].Trim().Split('=', ':')[1]),
                        Trimming = (StringTrimming)_trimmingConverter.ConvertFromString(context, culture, values[2].Trim().Split('=', ':')[1]),
                        VerticalOrientation = (bool)_boolConverter.ConvertFromString(context, culture, values[3].Trim().Split('=', ':')[1]),
                        Wrapping = (bool)_boolConverter.ConvertFromString(context, culture, values[4].Trim().Split('=', ':')[1])
                    };
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
