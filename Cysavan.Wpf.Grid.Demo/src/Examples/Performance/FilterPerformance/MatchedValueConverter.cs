/*
 * Picks a highlight brush for a grid cell in a multi-binding. When it is bound to the filter demo
 * view and a cell, it asks the view whether that cell matches and returns MatchColor if so.
 * Otherwise it returns null, and converting back also yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.FilterPerformance
{
    internal class MatchedValueConverter : IMultiValueConverter
    {
        public Brush MatchColor { get; set; }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other input, such as a single value or values of other types, falls through to
            // null so the cell gets no brush.
            if ((values.Length == 2)
                && (values[0] is FilterPerformanceDemo)
                && (values[1] is Cell))
            {
                var view = (FilterPerformanceDemo) values[0];
                var cell = (Cell) values[1];
                if (view.IsMatched(cell))
                {
                    return MatchColor;
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
