/*
 * Converts ImageSettings to and from a semicolon-separated string of padding, alignment and
 * stretch, each written by the standard converter for its type. An unset alignment is written as
 * empty and read back as MiddleCenter. Extra semicolons inside the padding text are allowed,
 * because all but the last two parts are joined back together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Cysavan.Net.Ui;
using System.Windows.Forms;

namespace Cysavan.Net.TypeConverters
{
   /// <summary>
   /// Provides a type converter to convert <see cref="ImageSettings" /> objects to and from
   /// various other representations.
   /// </summary>
	internal class ImageSettingsConverter : TypeConverter
	{
      #region Fields (3) 

      private static readonly TypeConverter _paddingConverter = TypeDescriptor.GetConverter(typeof(Padding));
      private static readonly TypeConverter _alignmentConverter = TypeDescriptor.GetConverter(typeof(ContentAlignment));
      private static readonly TypeConverter _stretchConverter = TypeDescriptor.GetConverter(typeof(ImageStretch));

      #endregion Fields 

      #region Constructors (1) 

      public ImageSettingsConverter()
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

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         if (sourceType == typeof(string))
         {
            return true;
         }
         return base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         if (value is ImageSettings && destinationType == typeof(string))
         {
            ImageSettings settings = (ImageSettings)value;

            // ContentAlignment has no member with the value 0, so 0 means that no alignment is
            // set, and it is written as an empty value.
            return string.Format( Resources.ImageSettingsToStringFormat,
                                  _paddingConverter.ConvertToString(context, culture, settings.Padding),
                                  ( settings.Alignment != 0 ) ? _alignmentConverter.ConvertToString(context, culture, settings.Alignment) : string.Empty,
                                  _stretchConverter.ConvertToString( context, culture, settings.Stretch ) );
         }
         return base.ConvertTo(context, culture, value, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value is string)
         {
            string str = (string)value;
            string[] splitted = str.Trim().Split(';');
            // The padding converter may separate its four values with the culture's list
            // separator, which can itself be ';'. A padding written as 1;2;3;4 makes six parts,
            // and the first four are joined back into one, which leaves alignment and stretch as
            // the last two.
            if (splitted.Length > 3)
               splitted = new string[] { string.Join(";", splitted, 0, splitted.Length - 2), splitted[splitted.Length - 2], splitted[splitted.Length - 1] };

            if (splitted.Length == 3)
            {
               ImageSettings result = new ImageSettings();
               result.Padding = (Padding)_paddingConverter.ConvertFromString(context, culture, splitted[0].Trim().Split('=')[1]);
               string flags = splitted[1].Trim().Split( '=' )[ 1 ];
               // An empty alignment, as ConvertTo writes for 0, becomes MiddleCenter, so a zero
               // alignment is not kept through a round trip.
               result.Alignment = ( flags.Length > 0 ) ? (ContentAlignment)_alignmentConverter.ConvertFromString(context, culture, flags) : ContentAlignment.MiddleCenter;
               result.Stretch = (ImageStretch)_stretchConverter.ConvertFromString(context, culture, splitted[2].Trim().Split('=')[1]);
               
               return result;
            }
         }

         // A string with fewer than three parts ends up here, and the base converter throws
         // NotSupportedException for it.
         return base.ConvertFrom(context, culture, value);
      }

      #endregion Other methods 
   }
}
