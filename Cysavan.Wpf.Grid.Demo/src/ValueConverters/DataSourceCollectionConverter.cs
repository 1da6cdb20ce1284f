/*
 * Multi-binding converter that wraps the whole array of bound values in a new DataSourceCollection
 * on each conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cysavan.Wpf.Grid.Demo.Utils;

namespace Cysavan.Wpf.Grid.Demo.ValueConverters
{
	internal class DataSourceCollectionConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The array keeps the order of the MultiBinding's child bindings.
			return new DataSourceCollection(values);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
