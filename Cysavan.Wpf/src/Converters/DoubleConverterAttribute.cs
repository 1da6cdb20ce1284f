using System;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Applies a <see cref="DoubleConverter"/> to a double property.
	/// 
	/// Sample usage:
	///     [DoubleConverter(2)]  -> Value 5.1234 will be rendered as "5.12"
	///     [DoubleConverter(0)]  -> Value 5.1234 will be rendered as "5"
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class DoubleConverterAttribute : ConverterBaseAttribute
	{
		private readonly DoubleConverter _converter;

		/// <summary/>
		public DoubleConverterAttribute(int precision)
		{
			_converter = new DoubleConverter(precision);
		}

		#region Overrides of ConverterBaseAttribute

		/// <summary/>
		public override IValueConverter Converter
		{
			get { return _converter; }
		}

		#endregion
	}
}
