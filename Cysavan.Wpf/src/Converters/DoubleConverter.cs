using System;
using System.Globalization;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Converts double values to text with a fixed number of decimals, e.g. with a precision of 2
	/// the value 5 is rendered as "5.00" and 5.1234 as "5.12".
	/// </summary>
	public class DoubleConverter : IValueConverter
	{
		private readonly string _format;

		/// <summary/>
		public DoubleConverter(int precision)
		{
			_format = "F" + precision.ToString(CultureInfo.InvariantCulture);
		}

		#region IValueConverter Members

		/// <summary>
		/// Values that are not numbers are shown with their own text; a null value gives empty text.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is double || value is float || value is decimal)
			{
				return ((IFormattable)value).ToString(_format, culture);
			}
			return value.ToString();
		}

		/// <summary>
		/// Text that does not parse as a double throws.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var text = value as string;
			if (text == null)
			{
				return value;
			}
			return double.Parse(text, NumberStyles.Any, culture);
		}

		#endregion
	}
}
