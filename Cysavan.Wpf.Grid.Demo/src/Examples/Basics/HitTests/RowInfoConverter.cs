/*
 * Reports information about the grid row currently under the mouse pointer, for use as a WPF
 * binding converter. The bound value must be the GridControl itself. Convert reads the mouse
 * position relative to that grid, hit-tests it for a row, and returns the part of the row that the
 * Info property selects.
 */
using System;
using System.Windows.Data;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
    class RowInfoConverter : IValueConverter
    {
        public InfoType Info
        {
            get;
            set;
        }

        public enum InfoType
        {
            Index = 0,
            ChildIndex = 1,
            DataObject = 2
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A bound value that is not a GridControl makes this cast throw.
            GridControl gridControl = (GridControl)value;
            System.Windows.Point position = System.Windows.Input.Mouse.GetPosition(gridControl);
            Row row = gridControl.HitTests.RowTest(position);

            if (row != null)
            {
                // The result is null when the hit test returns no row, or when Info holds a number
                // outside the three named values.
                switch (Info)
                {
                    case InfoType.Index:
                        return row.VisibleIndex;
                    case InfoType.ChildIndex:
                        return row.ChildIndex;
                    case InfoType.DataObject:
                        return row.DataObject;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source unchanged, so edits on the target
            // side are ignored.
            return Binding.DoNothing;
        }
    }
}
