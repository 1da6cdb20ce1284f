using System;
using System.Windows.Data;

namespace Cysavan.Wpf.Converters
{
	/// <summary/>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class ConverterBaseAttribute : Attribute
	{
		#region Public Properties

		/// <summary/>
		public abstract IValueConverter Converter { get; }

		#endregion
	}
}
