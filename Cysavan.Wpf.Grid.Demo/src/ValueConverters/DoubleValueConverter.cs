/*
 * Converts a value to text with ToString and parses text back with double.Parse, mapping null or
 * empty text to 0.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Cysavan.Wpf.Grid.Demo.ValueConverters
{
	public class DoubleValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value makes ToString throw.
			return value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var val = (string)value;
			// Parsing uses the current culture, and text that is not numeric throws
			// FormatException.
			return string.IsNullOrEmpty(val) ? 0 : double.Parse(val);
		}
	}
}
