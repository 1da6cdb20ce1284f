/*
 * Accepts a value when its string form converts to a byte under the given culture. Null, text that
 * isn't a number and numbers outside 0 to 255 all fail with the same message.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cysavan.Wpf.ValidationRules
{
	internal class ByteValueValidator : ValidationRule
	{
		public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
		{
			try
			{

			    if (value != null)
			    {
			        // The converted value is discarded; only whether the conversion throws
			        // matters. Example: "255" passes and "256" fails.
			        byte x = Convert.ToByte(value.ToString(), cultureInfo);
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
