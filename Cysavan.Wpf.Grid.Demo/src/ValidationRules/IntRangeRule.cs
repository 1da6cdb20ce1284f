/*
 * Validates text as an integer within the inclusive range Min to Max. Both bounds default to 0
 * until they are set.
 */
using System;
using System.Windows.Controls;


namespace Cysavan.Wpf.Grid.Demo.ValidationRules
{
    internal class IntRangeRule : ValidationRule
    {
        public int Min
        {
            get;
            set;
        }

        public int Max
        {
            get;
            set;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int val = 0;

            try
            {
                // An empty string skips parsing and is checked as 0, so it passes only when 0 is
                // in range.
                if (((string)value).Length > 0)
                {
                    val = Int32.Parse((String)value);
                }
            }
            catch (Exception e)
            {
                // A null or non-string value, bad digits, or an overflow all end here as an
                // invalid result carrying the exception message.
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            if ((val < this.Min) || (val > this.Max))
            {
                return new ValidationResult(false, "Please enter value in the range: " + this.Min + " - " + this.Max + ".");
            }

            return new ValidationResult(true, null);
        }

    }
}
