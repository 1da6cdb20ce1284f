/*
 * Maps a grid row to a status icon when the row's grouping value is a State. Ok, Nok and PartialOk
 * each select their own settable image, and every other input gives null. ConvertBack returns
 * Binding.DoNothing, so nothing flows back to the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Cysavan.Wpf.Controls;
 
namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading
{
    /// <summary>
    /// State image converter
    /// </summary>
    internal class StateImageConverter : IValueConverter
    {
        public BitmapImage ImageOk { get; set; }
        public BitmapImage ImageNok { get; set; }
        public BitmapImage ImagePartialOk { get; set; }
 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var row = (Row)value;
            // The is-check guards the unboxing cast below, so rows grouped by anything other than
            // State yield null instead of throwing.
            if (row != null && row.GroupValue is State)
            {
                switch ((State)row.GroupValue)
                {
                    case State.Ok:
                        return ImageOk;
                    case State.Nok:
                        return ImageNok;
                    case State.PartialOk:
                        return ImagePartialOk;
                }
            }
            return null;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
