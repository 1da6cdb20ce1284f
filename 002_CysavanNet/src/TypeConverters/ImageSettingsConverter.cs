/*
 * Converts ImageSettings to and from a "Padding=...; Alignment=...; Stretch=..." text. Each field
 * is delegated to the standard converter for its type, and those converters are fetched once into
 * static fields. Writing and reading pass the same context and culture to them, so padding text
 * written under one culture is read back under the same list format.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Ui;

namespace Cysavan.Net.TypeConverters
{
	class ImageSettingsConverter
		: TypeConverter
	{
		#region Static
		private static readonly TypeConverter pc;
		private static readonly TypeConverter cc;
		private static readonly TypeConverter ic;
		
		/// <summary>
		/// The static constructor runs once per AppDomain, so each conversion reuses these
		/// converters instead of looking them up again.
		/// </summary>
		static ImageSettingsConverter()
		{
			pc = TypeDescriptor.GetConverter(typeof(Padding));
			cc = TypeDescriptor.GetConverter(typeof(ContentAlignment));
			ic = TypeDescriptor.GetConverter(typeof(ImageStretch));
		}
		#endregion
		#region CanConvertTo
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		#endregion
		#region CanConvertFrom
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		#endregion
		#region ConvertTo
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(value is ImageSettings && destinationType == typeof(string))
			{
				ImageSettings settings = (ImageSettings)value;
				
				// An Alignment of 0 is written as an empty value. Reading "Alignment=" back gives
				// an empty string and so yields MiddleCenter, so a 0 alignment does not survive a
				// round trip.
				return string.Format("Padding={0}; Alignment={1}; Stretch={2}", 
				                     pc.ConvertToString(context, culture, settings.Padding),
				                     settings.Alignment == 0 ? string.Empty : cc.ConvertToString(context, culture, settings.Alignment),
				                     ic.ConvertToString(context, culture, settings.Stretch));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion
		#region ConvertFrom
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is string)
			{
				string str = (string)value;
				// The last two ';' parts are Alignment and Stretch, the rest is Padding. Fewer than three
				// parts are handled by the base converter. Each part must contain '='. If a part has no '=', indexing [1] throws.
				string[] parts = str.Trim().Split(new char[]{';'});
				// Padding text can itself contain ';' when the culture's list separator is ';', as
				// in "Padding=1;2;3;4; Alignment=...; Stretch=...". Rejoining every part before
				// the last two restores it before parsing.
				if(parts.Length > 3)
					parts = new string[]{ string.Join(";", parts, 0, parts.Length - 2), parts[parts.Length - 2], parts[parts.Length - 1] };
				if(parts.Length == 3)
				{
					ImageSettings settings = new ImageSettings();
					
					settings.Padding = (Padding)pc.ConvertFromString(context, culture, parts[0].Trim().Split(new char[]{'='})[1]);
					string alg = parts[1].Trim().Split(new char[]{'='})[1];
					// Values are not trimmed after '=', so the leading space left by "; " reaches
					// the Alignment and Stretch converters as it stands.
					settings.Alignment = string.IsNullOrEmpty(alg) ? ContentAlignment.MiddleCenter : (ContentAlignment)cc.ConvertFromString(context, culture, alg);
					settings.Stretch = (ImageStretch)ic.ConvertFromString(context, culture, parts[2].Trim().Split(new char[]{'='})[1]);
					
					return settings;
				}
			}
			
			// Non-string values, and strings that split into fewer than three parts, go to the
			// base converter. The base TypeConverter refuses conversions it does not support by
			// throwing NotSupportedException.
			return base.ConvertFrom(context, culture, value);
		}
		#endregion
	}
}
