using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Converts values to text with the culture given and text back to the field type through
	/// the type's TypeConverter.
	/// </summary>
	public class GenericValueConverter : IValueConverter
	{
		/// <summary/>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var formattable = value as IFormattable;
			if (formattable != null)
			{
				return formattable.ToString(null, culture);
			}
			return value == null ? null : value.ToString();
		}

		/// <summary>
		/// Text that is empty converts to null for types that accept null. A failing conversion
		/// throws.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var text = value as string;
			if (text == null || targetType == null || targetType.IsAssignableFrom(typeof(string)))
			{
				return value;
			}

			if (text.Length == 0 && (!targetType.IsValueType || Nullable.GetUnderlyingType(targetType) != null))
			{
				return null;
			}

			return TypeDescriptor.GetConverter(targetType).ConvertFrom(null, culture, text);
		}
	}
}
