/*
 * Turns an integer rating into a bool that says whether it reaches the threshold given as a string
 * parameter; for example, value 3 with parameter "4" gives false. Any other combination of inputs
 * yields true.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.SharedData
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	class RatingValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter is string && value is int)
			{
				// Parsing uses the current culture, and a parameter that is not numeric throws
				// FormatException.
				var paramValue = int.Parse((string)parameter, NumberStyles.Any);
				return (int)value >= paramValue;
			}

			return true;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
