/*
 * Binding converter that yields a grid Cell's Text, or null when the value is not a Cell (null
 * included); ConvertBack returns Binding.DoNothing.
 */
using System;
using System.Windows;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Converters;

namespace Cysavan.Wpf.Internal.Converters
{
	internal class CellTextConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Cysavan.Wpf.Controls.Cell c = value as Cysavan.Wpf.Controls.Cell;
			if (c != null)
			{
				return c.Text;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The source cell is never updated from the target.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return System.Windows.Data.Binding.DoNothing;
		}

		#endregion
	}

}
