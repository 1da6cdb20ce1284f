/*
 * Converts a HexFormat to and from a comma-separated pair made of the show-prefix and show-zero
 * flags. Parsing reads both values by position after each '=' and returns a default HexFormat when
 * the string does not have exactly two parts.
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
   /// Provides a type converter to convert <see cref="HexFormat" /> objects to and from
   /// various other representations.
   /// </summary>
	internal class HexFormatConverter : TypeConverter
	{
      #region Constructors (1) 

      public HexFormatConverter()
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
            HexFormat valueToConvert = new HexFormat();
            string[] splitted = value.ToString().Trim().Split(',');

            // For example, "A=True, B=false" sets ShowPrefix to true and ShowZero to false; the
            // keys are not checked, and bool.Parse ignores case but throws on any other word.
            if (splitted.Length == 2)
            {
              valueToConvert.ShowPrefix = bool.Parse(splitted[0].Split('=')[1].Trim());
              valueToConvert.ShowZero = bool.Parse(splitted[1].Split('=')[1].Trim());
            }

            return valueToConvert;
         }

         return base.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // Only an exact HexFormat is written; a null value or a subclass goes to the base
         // converter.
         if (value != null && value.GetType() == typeof(HexFormat) && destinationType == typeof(string))
         {
            HexFormat valueToConvert = (HexFormat)value;
             // The two flags are passed in the same order in which ConvertFrom reads them back.
             return string.Format( culture, Resources.HexFormatConvertTo, valueToConvert.ShowPrefix, valueToConvert.ShowZero );
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }

      #endregion Other methods 
   }
}
