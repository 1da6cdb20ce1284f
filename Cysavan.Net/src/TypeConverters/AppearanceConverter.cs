/*
 * Turns an Appearance into a semicolon-separated description of its colors and gradient settings,
 * and parses such a string back. A ProxyAppearance also writes its flag byte as a sixth part, and
 * a sixth part on parsing gives a ProxyAppearance again. Colors and booleans go through the
 * framework's standard converters with the caller's context and culture.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using Cysavan.Net.Internal;
using Cysavan.Net.Ui;

#endregion

namespace Cysavan.Net.TypeConverters
{
   /// <summary>
   /// Provides a type converter to convert <see cref="Appearance" /> objects to and from
   /// various other representations.
   /// </summary>
   internal sealed class AppearanceConverter : TypeConverter
   {
      #region Fields (2)

      /// <summary>
      /// Looked up once and shared by every instance.
      /// </summary>
      private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof(Color));
      private static readonly TypeConverter _boolConverter = TypeDescriptor.GetConverter(typeof(bool));

      #endregion Fields	

      #region Constructors (1)

      public AppearanceConverter()
      {
      }

      #endregion Constructors	

      #region Other methods (4)

      // Public methods (4) 

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         if (destinationType == typeof(string))
         {
            return true;
         }
         return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         if (value is Appearance && destinationType == typeof(string))
         {
            Appearance appearance = (Appearance)value;
            // Only a ProxyAppearance adds text; a plain Appearance ends after the gradient end
            // color.
            ProxyAppearance proxy = appearance as ProxyAppearance;
            string description = string.Empty;

            if (proxy != null)
            {
               description = string.Format( Resources.AppearanceToStringAppendedFormat, proxy.GetFlag() );
            }
             
            // The order ForeColor, BackColor, GradientEnabled, GradientDirection,
            // GradientEndBackColor must match the order in which ConvertFrom reads the parts back.
            // GradientDirection is written with its own ToString, not through the culture.
            return string.Format( Resources.AppearanceToStringFormat + description,
                                   _colorConverter.ConvertToString(context, culture, appearance.ForeColor),
                                   _colorConverter.ConvertToString(context, culture, appearance.BackColor),
                                  _boolConverter.ConvertToString(context, culture, appearance.GradientEnabled),
												  appearance.GradientDirection,
                                  _colorConverter.ConvertToString(context, culture, appearance.GradientEndBackColor) ) ;
         }
         return base.ConvertTo(context, culture, value, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value is string)
         {
            string str = (string)value;
            // Semicolons split the parts, so a color written with commas, such as "255, 128, 0",
            // stays in one part.
            string[] splitted = str.Trim().Split(';');

            // Parts are read by position, not by key: for a part "Key=Red" the text after the
            // first '=' is used. With fewer than five parts the call falls through to the base
            // converter.
            if (splitted.Length >= 5)
            {
               string splittedFlags = ( splitted.Length >= 6 ) ? splitted[ 5 ].Trim().Split( '=' )[ 1 ] : string.Empty;
               byte flags = 0;
               if( splittedFlags.Length > 0 )
               {
                  // A flag that does not parse leaves flags at 0, but the result is still wrapped,
                  // because only the length of the text is checked below.
                  byte.TryParse( splittedFlags, out flags );
               }

               Appearance result = new Appearance();
               result.ForeColor = (Color)_colorConverter.ConvertFromString(context, culture, splitted[0].Trim().Split('=')[1]);
               result.BackColor = (Color)_colorConverter.ConvertFromString(context, culture, splitted[1].Trim().Split('=')[1]);
               result.GradientEnabled = (bool)_boolConverter.ConvertFromString(context, culture, splitted[2].Trim().Split('=')[1]);
               // Enum.Parse expects the member name that ConvertTo wrote and throws for an unknown
               // name.
               result.GradientDirection = (GradientDirection)Enum.Parse(typeof(GradientDirection), splitted[3].Trim().Split('=')[1]);
               result.GradientEndBackColor = (Color)_colorConverter.ConvertFromString(context, culture, splitted[4].Trim().Split('=')[1]);
               if( splittedFlags.Length > 0 )
               {
                  result = new ProxyAppearance(result, null, flags);
               }
               return result;
            }
         }

         return base.ConvertFrom(context, culture, value);
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         if (sourceType == typeof(string))
         {
            return true;
         }

         return base.CanConvertFrom(context, sourceType);
      }

      #endregion Other methods 
   }
}
