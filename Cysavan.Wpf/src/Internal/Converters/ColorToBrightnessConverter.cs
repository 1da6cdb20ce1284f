/*
 * Converts a Color to its brightness through ColorUtilities for one-way bindings. ConvertBack
 * returns Binding.DoNothing, so the source is never written back, and a non-Color input makes the
 * cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Cysavan.Wpf.Internal.Converters
{
    internal class ColorToBrightnessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color)value;
            return ColorUtilities.GetBrightness(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
