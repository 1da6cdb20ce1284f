/*
 * Converts StringFormat values to and from a single line of "Key: value" pairs joined by "; ". It
 * can also produce an InstanceDescriptor, so designer code can rebuild a value through the
 * four-argument constructor. ConvertTo writes Prefix, Suffix, Format and FormatProvider in that
 * order and leaves out null members. ConvertFrom reads them back in reverse order, cutting each
 * key and everything after it off the end of the text. The two methods therefore have to keep the
 * same key names and order.
 */
using System;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

using Cysavan.Net.Formats;

namespace Cysavan.Net.TypeConverters
{
    internal class StringFormatConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// InstanceDescriptor is offered so that designer serialization can emit a constructor call
        /// instead of storing the string form.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            if (destinationType == typeof(string) ||
                destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Members whose key is absent from the text stay null and reach the constructor as
                // null.
                IFormatProvider formatProvider = null;
                string format = null;
                string suffix = null;
                string prefix = null;
                int pos = -1;
                string text = value.ToString();

                // Drops a trailing separator so that the last value does not carry "; " into its
                // field.
                if (text.EndsWith("; "))
                {
                    text = text.Substring(0, text.Length - 2);
                }

                // Each value runs to the end of the remaining text, so keys are taken last first;
                // FormatProvider is the one ConvertTo writes last.
                pos = text.IndexOf("FormatProvider: ");
                if (pos >= 0)
                {
                    string s = text.Substring(
                        pos + "FormatProvider: ".Length);
                    // An empty name maps to InvariantCulture. ConvertTo writes a culture through
                    // ToString, which gives an empty name for InvariantCulture, so
                    // "FormatProvider: " with nothing after it round-trips.
                    if (!string.IsNullOrEmpty(s))
                    {
                        formatProvider = CultureInfo.GetCultureInfo(s);
                    }
                    else
                    {
                        formatProvider = CultureInfo.InvariantCulture;
                    }
                    // Cutting at pos removes the key as well, leaving the separator before it for
                    // the next EndsWith check.
                    text = text.Substring(0, pos);
                }

                if (text.EndsWith("; "))
                {
                    text = text.Substring(0, text.Length - 2);
                }

                pos = text.IndexOf("Format: ");
                if (pos >= 0)
                {
                    format = text.Substring(pos + "Format: ".Length);
                    text = text.Substring(0, pos);
                }

                if (text.EndsWith("; "))
                {
                    text = text.Substring(0, text.Length - 2);
                }

                pos = text.IndexOf("Suffix: ");
                if (pos >= 0)
                {
                    suffix = text.Substring(pos + "Suffix: ".Length);
                    text = text.Substring(0, pos);
                }

                if (text.EndsWith("; "))
                {
                    text = text.Substring(0, text.Length - 2);
                }

                // Example: "Prefix: $; Format: N2" has no provider key. Format becomes "N2" and
                // the text left over is "Prefix: $" once its separator is stripped. No suffix is
                // found, and prefix becomes "$".
                pos = text.IndexOf("Prefix: ");
                if (pos >= 0)
                {
                    // Prefix is the first key ConvertTo writes, so nothing after it needs
                    // trimming.
                    prefix = text.Substring(pos + "Prefix: ".Length);
                }

                // Arguments follow the constructor order (format, prefix, suffix, provider), not
                // the order of the keys in the text.
                return new StringFormat(format, prefix, suffix, formatProvider);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // Only the exact StringFormat type is handled here; derived types and null fall
            // through to the base converter.
            if (value != null && value.GetType() == typeof(StringFormat))
            {
                if (destinationType == typeof(string))
                {
                    StringFormat sf = (StringFormat)value;
                    StringBuilder sb = new StringBuilder();
                    // Separators are added only between members that are present, so an all-null
                    // value yields an empty string, which ConvertFrom turns back into all-null
                    // members.
                    if (sf.Prefix != null)
                    {
                        sb.AppendFormat("Prefix: {0}", sf.Prefix);
                    }
                    if (sf.Suffix != null)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("; ");
                        }
                        sb.AppendFormat("Suffix: {0}", sf.Suffix);
                    }
                    if (sf.FormatString != null)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("; ");
                        }
                        sb.AppendFormat("Format: {0}", sf.FormatString);
                    }
                    if (sf.FormatProvider != null)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("; ");
                        }
                        // The provider is written through its ToString, which for a CultureInfo is
                        // its name, the form ConvertFrom resolves with GetCultureInfo.
                        sb.AppendFormat("FormatProvider: {0}",
                            sf.FormatProvider);
                    }
                    return sb.ToString();
                }
                else if (destinationType == typeof(InstanceDescriptor))
                {
                    StringFormat sf = (StringFormat)value;
                    // Values and types are listed in the constructor's parameter order, and the
                    // two arrays must stay aligned for GetConstructor to pick the four-argument
                    // overload and for the descriptor to call it with matching values.
                    Object[] constructorArgumentValues = new Object[] 
                    {
                        sf.FormatString, sf.Prefix, sf.Suffix, 
                        sf.FormatProvider
                    };
                    Type[] constructorArgumentTypes = 
                                    new Type[] 
                            { 
                                typeof(string), typeof(string), typeof(string),
                                typeof(IFormatProvider)
                            };
                    ConstructorInfo ci =
                        typeof(StringFormat).GetConstructor(
                            constructorArgumentTypes);
                    return new InstanceDescriptor(ci, 
                                    constructorArgumentValues);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
