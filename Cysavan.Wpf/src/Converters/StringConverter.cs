using System;
using System.Globalization;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Converts values to text with a format string, e.g. "HH:mm:ss.fff" or "### ### ###", as
	/// <see cref="string.Format(IFormatProvider,string,object[])"/> uses it; text converts back
	/// to the field type as <see cref="GenericValueConverter"/> converts it.
	/// </summary>
	public class StringConverter : IValueConverter
	{
		private static readonly GenericValueConverter Generic = new GenericValueConverter();
		private readonly string _format;

		/// <summary/>
		public StringConverter(string format)
		{
			_format = string.IsNullOrEmpty(format) ? "{0}" : "{0:" + format + "}";
		}

		#region IValueConverter Members

		/// <summary>
		/// A null value gives empty text.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return string.Format(culture, _format, value);
		}

		/// <summary/>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Generic.ConvertBack(value, targetType, parameter, culture);
		}

		#endregion
	}
}
