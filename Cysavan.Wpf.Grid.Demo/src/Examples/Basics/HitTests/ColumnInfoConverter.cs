/*
 * Reports which column is under the mouse pointer in a bound grid. Convert takes the pointer
 * position relative to the grid and hit-tests it against the columns. It then returns the column's
 * visible index, id or title, chosen by Info, or null when no column is hit. ConvertBack returns
 * Binding.DoNothing, so the binding only works one way.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
	using System;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;
	using Cysavan.Wpf.Controls;

	class ColumnInfoConverter : IValueConverter
	{
		public enum InfoType
		{
			Index,
			Id,
			Title
		}

		public ColumnInfoConverter.InfoType Info
		{
			get;
			set;
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The bound value must be a GridControl; a value of any other non-null type makes this
			// cast throw.
			var grid = (GridControl)value;
			var point = Mouse.GetPosition(grid);

			var column = grid.HitTests.ColumnTest(point);
			if (column != null)
			{
				switch (this.Info)
				{
					// Column index
					case ColumnInfoConverter.InfoType.Index:
						return column.VisibleIndex;

					// Column id
					case ColumnInfoConverter.InfoType.Id:
						return column.Id;

					// Column help text
					case ColumnInfoConverter.InfoType.Title:
						return column.Title;
				}
			}

			// Reached when the pointer is over no column, or when Info holds a value outside the
			// three handled cases.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
