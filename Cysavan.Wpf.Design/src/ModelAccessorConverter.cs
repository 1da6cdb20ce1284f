/*
 * Value converter that reads the property named by ModelPropertyIdentifier from a design-time
 * ModelItem; ConvertBack hands the value back unchanged.
 */
using System;
using System.Windows.Data;
using Microsoft.Windows.Design.Model;

namespace Cysavan.Wpf.Design
{
	#region ModelAccessorConverter class

	/// <summary>
	/// Converts a model item to the value of its property named by ModelPropertyIdentifier.
	/// </summary>
	class ModelAccessorConverter : IValueConverter
	{
		public string ModelPropertyIdentifier { get; set; }

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null is returned when the identifier is null or empty, or when the input is not a
			// ModelItem, null included.
			if (!string.IsNullOrEmpty(ModelPropertyIdentifier) && value is ModelItem)
			{
                ModelProperty prop = ((ModelItem)value).Properties[ModelPropertyIdentifier];
                if (prop == null)
					return null;

                return prop.Value;
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}

		#endregion
	}

	#endregion // ModelAccessorConverter class
}
