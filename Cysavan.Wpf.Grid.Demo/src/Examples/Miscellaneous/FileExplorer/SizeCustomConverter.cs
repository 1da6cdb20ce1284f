using System;
using System.Windows.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
	/// <summary>
	/// A custom converter that converts <see cref="T:System.Int64" /> to <see cref="T:System.String" />.
	/// </summary>
	internal class SizeCustomConverter : IValueConverter
	{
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
			// Any numeric type is accepted; a null value becomes zero and therefore shows as
			// empty.
			var val = System.Convert.ToDecimal(value);

			// Rounds up, so any non-zero size shows at least 1: 1 byte gives 1, 1024 gives 1, 1025
			// gives 2.
			val = decimal.Ceiling(val / 1024);

			// Only a size of exactly zero gives an empty string; "n0" adds group separators for
			// the given culture, e.g. 1048576 bytes shows as "1,024 Ko".
			return val == 0 ? string.Empty : string.Format("{0:n0} Ko", val);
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
			// Display only: edits in the cell never write a size back to the source.
			return Binding.DoNothing;
		}
	}
}
