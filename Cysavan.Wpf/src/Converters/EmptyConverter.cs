/*
 * Binds any source value to an empty string for display, and returns Binding.DoNothing on the way
 * back so a two-way binding never writes to its source.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace Cysavan.Wpf.Converters
{
	public class EmptyConverter : IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}

		#endregion
	}
}
