/*
 * Accepts a value when its string form converts to a double under the given culture; null and
 * unparsable text fail with the same message.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cysavan.Wpf.ValidationRules
{
	internal class DoubleValueValidator : ValidationRule
	{
		public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
		{
			try
			{

			    if (value != null)
			    {
			        // Only whether the conversion throws matters. Example: "3.5" passes under the
			        // invariant culture and "abc" fails.
			        double x = Convert.ToDouble(value.ToString(), cultureInfo);
			    }
			    else
			    {
                    return new ValidationResult(false, StringTable.Get(26723));
			    }

				return new ValidationResult(true, null);

			}

			catch (Exception e)
			{
				return new ValidationResult(false, StringTable.Get(26723));
			}
		}
	}
}
