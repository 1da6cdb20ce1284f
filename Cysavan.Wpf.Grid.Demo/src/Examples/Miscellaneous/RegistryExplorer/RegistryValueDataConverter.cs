using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.RegistryExplorer
{
	/// <summary>
	/// Converts registry value data to text: binary data as hex bytes, multi-strings joined by
	/// spaces, anything else with its own text.
	/// </summary>
	internal class RegistryValueDataConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var bytes = value as byte[];
			if (bytes != null)
			{
				var builder = new StringBuilder();
				foreach (var b in bytes)
				{
					if (builder.Length > 0)
						builder.Append(' ');
					builder.Append(b.ToString("x2", culture));
				}
				return builder.ToString();
			}

			var strings = value as string[];
			if (strings != null)
			{
				return string.Join(" ", strings);
			}

			return value == null ? string.Empty : string.Format(culture, "{0}", value);
		}

		/// <summary>
		/// Display only: nothing is written back to the registry value.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
