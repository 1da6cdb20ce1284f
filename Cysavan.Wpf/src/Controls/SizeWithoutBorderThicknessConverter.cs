/*
 * One-way converter that takes 2 off a double size, for example 100 becomes 98. NaN passes through
 * unchanged, so a NaN size stays NaN.
 */
using System;
using System.Windows.Data;

namespace Cysavan.Wpf.Controls
{
    internal class SizeWithoutBorderThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double, or this cast throws.
            var val = (double)value;

            if (double.IsNaN(val))
                return val;

            return val - 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning Binding.DoNothing leaves the source unchanged when the target changes.
            return Binding.DoNothing;
        }
    }
}
