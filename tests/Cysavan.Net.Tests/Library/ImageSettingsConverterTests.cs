/*
 * Round-trips ImageSettings through the library's internal ImageSettingsConverter, made by
 * reflection, as a string under de-DE, whose list separator is a semicolon; reading the written
 * string back must give settings equal to the original.
 */
namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using Cysavan.Net.Ui;
	using Xunit;

	public class ImageSettingsConverterTests
	{
		[Fact]
		public void ImageSettingsReadBackUnderACultureWhoseListSeparatorIsASemicolon()
		{
			var converter = (TypeConverter)Activator.CreateInstance(typeof(Grid).Assembly.GetType("Cysavan.Net.TypeConverters.ImageSettingsConverter"));
			var culture = new CultureInfo("de-DE");
			var settings = new ImageSettings { Padding = new Padding(1, 2, 3, 4), Alignment = ContentAlignment.TopRight, Stretch = ImageStretch.BestFit };

			var copy = converter.ConvertFromString(null, culture, converter.ConvertToString(null, culture, settings));

			Assert.Equal(settings, copy);
		}
	}
}
