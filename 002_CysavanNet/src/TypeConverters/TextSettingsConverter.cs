/*
 * Converts TextSettings to and from one line of text, "Padding=…; RightToLeft=…; Trimming=…;
 * VerticalOrientation=…; Wrapping=…", and hands each value to the stock converter for its type.
 * ConvertTo writes the five values in a fixed order, and ConvertFrom reads them back by position,
 * so both methods must keep that same order.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Cysavan.Net.Ui;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.TypeConverters
{
	class TextSettingsConverter : TypeConverter
	{
		/// <summary>
		/// The converters are looked up once and shared by all instances. The Boolean one serves
		/// RightToLeft, VerticalOrientation and Wrapping.
		/// </summary>
		private static readonly TypeConverter pc = TypeDescriptor.GetConverter(typeof(Padding));
		private static readonly TypeConverter tc = TypeDescriptor.GetConverter(typeof(StringTrimming));
		private static readonly TypeConverter bc = TypeDescriptor.GetConverter(typeof(Boolean));


		#region TypeConverter Members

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
			// Only a TextSettings going to string is handled here. Any other value or target type
			// goes to the base converter.
			if (value is TextSettings && destinationType == typeof(string))
			{
				TextSettings pr = (TextSettings)value;
				// Each value is rendered with the caller's context and culture, and ConvertFrom
				// parses it back with the same pair.
				return string.Format("Padding={0}; RightToLeft={1}; Trimming={2}; VerticalOrientation={3}; Wrapping={4}", 
					pc.ConvertToString(context, culture, pr.Padding),
                    bc.ConvertToString(context, culture, pr.RightToLeft),
                    tc.ConvertToString(context, culture, pr.Trimming),
                    bc.ConvertToString(context, culture, pr.VerticalOrientation),
                    bc.ConvertToString(context, culture, pr.Wrapping)
					);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string str = (string)value;
				// Five ';' parts are required; extra leading parts belong to the padding value and
				// are joined back into it. Fewer parts fall through to the base converter, which
				// throws for a string.
				string[] parts = str.Trim().Split(';');
				if (parts.Length > 5)
				{
					// Example: eight parts give n = 4, so parts 0 to 3 are joined with ';' into
					// the padding text, and parts 4 to 7 become the other four values.
					int n = parts.Length - 4;
					parts = new string[] { string.Join(";", parts, 0, n), parts[n], parts[n + 1], parts[n + 2], parts[n + 3] };
				}
				if (parts.Length == 5)
				{
					// Each part is trimmed and split on '=', and the second piece goes to the
					// converter. The name before '=' is not checked, so only the position of a
					// part decides which property it sets.
					return new TextSettings()
					{
                        Padding = (Padding)pc.ConvertFromString(context, culture, parts[0].Trim().Split('=')[1]),
                        RightToLeft = (bool)bc.ConvertFromString(context, culture, parts[1].Trim().Split('=')[1]),
                        Trimming = (StringTrimming)tc.ConvertFromString(context, culture, parts[2].Trim().Split('=')[1]),
                        VerticalOrientation = (bool)bc.ConvertFromString(context, culture, parts[3].Trim().Split('=')[1]),
                        Wrapping = (bool)bc.ConvertFromString(context, culture, parts[4].Trim().Split('=')[1]),
					};
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		#endregion
	}
}
