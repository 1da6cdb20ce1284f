using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
	/// <summary>
	/// A custom converter that returns the value of the <see cref="Cell"/> that is hit tested.
	/// </summary>
	internal class CellInfoConverter : IValueConverter
	{
		#region InfoType enum

		public enum InfoType
		{
			Value,
			ValueType,
			Text
		}

		#endregion InfoType enum

		public InfoType Info { get; set; }

		#region IValueConverter Members

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">
		/// The value produced by the binding source.
		/// </param>
		/// <param name="targetType">
		/// The type of the binding target property.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>
		/// A converted value. If the method returns null,
		/// the valid null value is used.
		/// </returns>
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			System.Globalization.CultureInfo culture
		)
		{
			// Expects the bound value to be the grid itself; any other type throws an invalid
			// cast.
			var grid = (GridControl)value;

			// The position is read when the binding updates, not from the bound value, so the
			// result changes only when the binding is refreshed.
			var mousePosition = Mouse.GetPosition(grid);

			var cell = grid.HitTests.CellTest(mousePosition);

			if (cell != null)
			{
				switch (Info)
				{
					case InfoType.Value:
						return cell.Value;

					case InfoType.ValueType:
						// A null cell value yields null rather than a type.
						return cell.Value == null ? null : cell.Value.GetType();

					case InfoType.Text:
						return cell.Text;
				}
			}

			// Reached when the mouse is over no cell or Info holds a value outside the enum.
			return null;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">
		/// The value produced by the binding source.
		/// </param>
		/// <param name="targetType">
		/// The type of the binding target property.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>
		/// A converted value. If the method returns null,
		/// the valid null value is used.
		/// </returns>
		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			System.Globalization.CultureInfo culture
		)
		{
			return Binding.DoNothing;
		}

		#endregion IValueConverter Members
	}
}
