/*
 * Turns a bound Color into a new SolidColorBrush each time it is called; ConvertBack returns
 * Binding.DoNothing.
 */
using System;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	internal class ColorToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The unboxing cast throws for null or for any value that is not a Color.
			System.Windows.Media.Color c = (System.Windows.Media.Color)value;

			return new System.Windows.Media.SolidColorBrush(c);
		}
		 
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return System.Windows.Data.Binding.DoNothing;
		}
	}
}
