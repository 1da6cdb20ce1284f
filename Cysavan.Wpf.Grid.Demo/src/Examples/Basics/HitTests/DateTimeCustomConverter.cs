using System;
using System.Globalization;
using System.Windows.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
	/// <summary>
	/// A custom converter that converts <see cref="T:System.TimeSpan" /> to <see cref="T:System.String" />,
	/// e.g. 00:02:14.748.
	/// </summary>
	internal class DateTimeCustomConverter : IValueConverter
	{
		/// <summary>
		/// Values that are not a <see cref="T:System.TimeSpan" /> are shown with their own text; null gives
		/// empty text.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TimeSpan)
			{
				return ((TimeSpan)value).ToString(@"hh\:mm\:ss\.fff", culture);
			}
			return value == null ? string.Empty : value.ToString();
		}

		/// <summary>
		/// Display only: edits in the cell never write a period back to the source.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
