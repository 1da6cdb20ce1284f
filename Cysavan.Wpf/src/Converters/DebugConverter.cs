/*
 * Passes the value through unchanged in both directions, so a binding can be routed through it
 * without altering the data.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary/>
	internal class DebugConverter : IValueConverter
	{
		#region Public Methods

		/// <summary/>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		/// <summary/>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		#endregion
	}
}
