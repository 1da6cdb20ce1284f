/*
 * Maps a boolean binding value to WPF visibility: true shows the element, and false collapses it
 * so it also gives up its layout space. Values are never converted back to the source.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Converter converts boolean variable to <see cref="Visibility"/>
	/// </summary>
	public class BoolToVisibilityConverter : IValueConverter
	{
		#region Constructor

		public BoolToVisibilityConverter()
		{
		}

		#endregion

		#region Static fields

		public static BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();

		#endregion

		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (bool)value ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Binding.DoNothing leaves the source property unchanged.
			return Binding.DoNothing;
		}

		#endregion
	}
}
