/*
 * Turns a grid Row into a label such as "3 instruments" for a group row, counting its direct
 * children, and into null otherwise; ConvertBack returns Binding.DoNothing, so the source is never
 * updated.
 */
using System;
using System.Windows.Data;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading
{
    class StateCounterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var row = (Row)value;
            if (row != null && row.IsGroup)
            {
                return string.Format("{0} instruments", row.Children.Count);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
