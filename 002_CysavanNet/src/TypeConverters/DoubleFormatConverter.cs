/*
 * Converts a DoubleFormat to and from a comma-separated text such as "Precision=2,
 * ShortForm=False, ShowZero=True", with ", FormatProvider=name" appended when a provider is set.
 * Parsing reads the parts by position and ignores the names before '=', so the field order written
 * by ConvertTo must be kept.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Cysavan.Net.Formats;

namespace Cysavan.Net.TypeConverters
{
	class DoubleFormatConverter
		: TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(typeof(string).Equals(sourceType))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(typeof(string).Equals(destinationType))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value != null && value is string)
			{
				DoubleFormat format = new DoubleFormat();
				string[] parts = value.ToString().Trim().Split(new char[]{','});
				// Any other part count returns a default DoubleFormat without an error. A part
				// with no '=' makes indexing [1] throw.
				if(parts.Length == 3 || parts.Length == 4)
				{
					// Only Precision uses the supplied culture. bool.Parse accepts "True" or
					// "False" in any letter case.
					format.Precision = int.Parse(parts[0].Split(new char[]{'='})[1].Trim(), culture);
					format.ShortForm = bool.Parse(parts[1].Split(new char[]{'='})[1].Trim());
					format.ShowZero = bool.Parse(parts[2].Split(new char[]{'='})[1].Trim());
					if(parts.Length == 4)
					{
						// The culture's name is read back through GetCultureInfo, and an empty
						// name maps to InvariantCulture.
						string tmp = parts[3].Split(new char[]{'='})[1].Trim();
						format.FormatProvider = string.IsNullOrEmpty(tmp) 
							? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(tmp);
					}
				}
			
				return format;
			}
			
			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The exact type check is enough because DoubleFormat is sealed.
			if(value != null && value.GetType() == typeof(DoubleFormat) 
			   && destinationType == typeof(string))
			{
				DoubleFormat format = (DoubleFormat)value;
				return string.Format(culture, "Precision={0}, ShortForm={1}, ShowZero={2}{3}", 
				                     format.Precision,
				                     format.ShortForm,
				                     format.ShowZero,
				                     format.FormatProvider != null ? string.Format(", FormatProvider={0}", format.FormatProvider) : string.Empty);
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
