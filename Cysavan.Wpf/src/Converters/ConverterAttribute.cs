using System;
using System.Reflection;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary>
	/// Applies a value converter to a data object property.
	/// 
	/// Sample usage:
	///     [Converter("HH:mm:ss.fff")]  -> Value DateTime(2010,1,1,22,15,5) will be rendered as "22:15:05.000"
	///     [Converter("d")]  -> a date rendered in the current culture's short date pattern
	///     [Converter(typeof(MyConverter))]  -> an <see cref="IValueConverter"/> type; it must have an empty constructor
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class ConverterAttribute : ConverterBaseAttribute
	{
		private readonly IValueConverter _converter;

		/// <summary/>
		public ConverterAttribute(string format)
		{
			_converter = new StringConverter(format);
		}

		/// <summary/>
		public ConverterAttribute(Type converterType)
		{
			if (converterType == null)
			{
				throw new ArgumentNullException("converterType");
			}
			ConstructorInfo constructorInfo = converterType.GetConstructor(Type.EmptyTypes);
			if (constructorInfo == null)
			{
				throw new ArgumentException(string.Format("Type {0} must have an empty constructor", converterType), "converterType");
			}
			_converter = constructorInfo.Invoke(new object[] {}) as IValueConverter;
			if (_converter == null)
			{
				throw new ArgumentException(string.Format("Type {0} must implement {1} interface", converterType, typeof(IValueConverter).FullName), "converterType");
			}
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
