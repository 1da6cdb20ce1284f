/*
 * Picks a row icon for a grid cell binding from the runtime type of the object behind the cell's
 * row. A Basket gets BasketImage, an Order gets OrderImage, a Deal gets DealImage, and anything
 * else gets null. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Cysavan.Wpf.Controls;
 
namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    /// <summary>
    /// Item Image converter
    /// </summary>
    public class ItemToImageConverter : IValueConverter
    {
        public BitmapImage BasketImage { get; set; }
        public BitmapImage OrderImage { get; set; }
        public BitmapImage DealImage { get; set; }
 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value falls through to null, while a non-null value that is not a Cell makes
            // this cast throw.
            var cell = (Cell)value;
            if (cell != null)
            {
                if (cell.Row.DataObject is Basket)
                {
                    return BasketImage;
                }
                if (cell.Row.DataObject is Order)
                {
                    return OrderImage;
                }
                if (cell.Row.DataObject is Deal)
                {
                    return DealImage;
                }
            }
            return null;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so edits of the image never flow
            // back.
            return Binding.DoNothing;
        }
    }
}
