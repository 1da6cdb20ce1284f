/*
 * Converts a DecimalFormat to and from a comma-separated string of precision, short form,
 * show-zero and an optional format provider. Parsing reads each value by position from the text
 * after its '=' and ignores the key. A string with other than three or four parts gives a default
 * DecimalFormat rather than an error.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;

using Cysavan.Net.Formats;

#endregion

namespace Cysavan.Net.TypeConverters
{
   /// <summary>
   /// Provides a type converter to convert <see cref="DecimalFormat" /> objects to and from
   /// various other representations.
   /// </summary>
	internal class DecimalFormatConverter : TypeConverter
	{
      #region Constructors (1) 

      public DecimalFormatConverter()
      {
      }

      #endregion Constructors 

      #region Other methods (4) 

      // Public methods (4) 

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         if (sourceType == typeof(string))
         {
            return true;
         }
         return base.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         if (destinationType == typeof(string))
         {
            return true;
         }
         return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value != null && value is string)
         {
            DecimalFormat valueToConvert = new DecimalFormat();
            // Three parts set Precision, ShortForm and ShowZero and leave FormatProvider as the
            // new object has it; a fourth part also sets the provider.
            string[] splitted = value.ToString().Trim().Split(',');

            if (splitted.Length == 3 || splitted.Length == 4)
            {
               valueToConvert.Precision = int.Parse(splitted[0].Split('=')[1].Trim(), culture);
               // bool.Parse takes "True" or "False" in any case and ignores culture, while the
               // precision is parsed with the caller's culture.
               valueToConvert.ShortForm = bool.Parse(splitted[1].Split('=')[1].Trim());
               valueToConvert.ShowZero = bool.Parse(splitted[2].Split('=')[1].Trim());

               if (splitted.Length == 4)
               {
                  string formatProviderName = splitted[3].Split('=')[1].Trim();
                  // An empty name maps to the invariant culture; a non-empty one must be a known
                  // culture name, or GetCultureInfo throws.
                  valueToConvert.FormatProvider = ( formatProviderName.Length > 0 ) ? CultureInfo.GetCultureInfo( formatProviderName ) : CultureInfo.InvariantCulture;
               }
            }

            return valueToConvert;
         }

         return base.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // The exact type check sends subclasses of DecimalFormat to the base converter.
         if (value != null && value.GetType() == typeof(DecimalFormat) && destinationType == typeof(string))
         {
            DecimalFormat valueToConvert = (DecimalFormat)value;
            // The provider is formatted with ToString, which for a CultureInfo is its name and is
            // empty for the invariant culture; ConvertFrom maps that empty name back to the
            // invariant culture.
            return string.Format( culture, Resources.DecimalFormatConvertTo,
               valueToConvert.Precision,
               valueToConvert.ShortForm,
               valueToConvert.ShowZero,
					valueToConvert.FormatProvider != null ? string.Format( Resources.DecimalFormatConvertTo2, valueToConvert.FormatProvider ) : string.Empty );
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }

      #endregion Other methods 
   }
}
