namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Threading;
	using Cysavan.Net.Data;
	using Cysavan.Net.Formats;
	using Cysavan.Net.Ui;
	using Xunit;

	public class Quote
	{
		public double Price { get; set; }

		[TypeConverter(typeof(EnumConverter))]
		public DayOfWeek Day { get; set; }

		[TypeConverter(typeof(EnumConverter)), Format("D")]
		public DayOfWeek Numbered { get; set; }
	}

	public class FormatTests
	{
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		private static IDataField Field(object value)
		{
			var field = new UnboundValueAccessor()["value"];
			field.Value = value;
			return field;
		}

		[Fact]
		public void CellsShowAndParseThroughTheColumnFormat()
		{
			var header = GridContext.NewHeader("Price");
			header["Price"].Format = new DoubleFormat(2, false, true, Invariant);
			var quote = new Quote { Price = 34.5 };
			var row = new GridContext(header).Rows.Add(quote);

			Assert.Equal("34.5", row["Price"].Text);
			row["Price"].Text = "2.25";
			Assert.Equal(2.25, quote.Price);
		}

		[Theory]
		[InlineData(null, null, null, 5, "5")]
		[InlineData("0.00", "$", " USD", 1.5, "$1.50 USD")]
		[InlineData("0.00", null, null, null, "")]
		[InlineData("0", "{", "}", 5, "{5}")]
		public void StringFormatWrapsTheFormattedValue(string format, string prefix, string suffix, object value, string expected)
		{
			var stringFormat = new StringFormat(format, prefix, suffix, Invariant);

			Assert.Equal(expected, stringFormat.Format(Field(value)));
		}

		[Fact]
		public void StringFormatSurvivesItsTypeConverter()
		{
			var format = new StringFormat("0.00", "$", " USD");
			var converter = TypeDescriptor.GetConverter(format);

			var copy = (StringFormat)converter.ConvertFromInvariantString(converter.ConvertToInvariantString(format));

			Assert.Equal(format.Format(Field(1.5)), copy.Format(Field(1.5)));
		}

		[Theory]
		[InlineData(1, true, true, 1500000.0, "1.5M")]
		[InlineData(0, true, true, 2e9, "2B")]
		[InlineData(2, false, true, -3.25, "-3.25")]
		[InlineData(2, false, true, 0.0, "0")]
		[InlineData(2, false, false, 0.0, "")]
		public void DoubleFormatRoundsScalesAndHidesZero(int precision, bool shortForm, bool showZero, double value, string expected)
		{
			Assert.Equal(expected, new DoubleFormat(precision, shortForm, showZero, Invariant).Format(Field(value)));
		}

		[Fact]
		public void DoubleFormatLeavesOtherTypesToOthers()
		{
			Assert.Null(new DoubleFormat().Format(Field(5)));
		}

		[Theory]
		[InlineData("1.5M", true, 1500000.0)]
		[InlineData("2B", true, 2e9)]
		[InlineData("-2.5", true, -2.5)]
		[InlineData("", false, 0.0)]
		public void DoubleFormatParsesScaledText(string text, bool showZero, double expected)
		{
			var field = Field(9.0);

			new DoubleFormat(2, false, showZero).Parse(text, field);

			Assert.Equal(expected, field.Value);
		}

		[Fact]
		public void DoubleFormatRefusesTextThatIsNoNumber()
		{
			var field = Field(9.0);
			var format = new DoubleFormat();

			Assert.False(format.CanParse("abc", field));
			Assert.False(format.CanParse("", field));
			format.Parse("abc", field);
			Assert.Equal(9.0, field.Value);
		}

		[Fact]
		public void DecimalFormatFormatsAndParsesDecimals()
		{
			var field = Field(1m);

			new DecimalFormat().Parse("-1.25", field);

			Assert.Equal(-1.25m, field.Value);
			Assert.Equal("2.5M", new DecimalFormat(2, true, true, Invariant).Format(Field(2500000m)));
		}

		[Theory]
		[InlineData(true, false, 255, "FF")]
		[InlineData(true, true, 255, "0xFF")]
		[InlineData(false, true, 0, "")]
		public void HexFormatShowsHexDigits(bool showZero, bool showPrefix, int value, string expected)
		{
			Assert.Equal(expected, new HexFormat(showZero, showPrefix).Format(Field(value)));
		}

		[Theory]
		[InlineData("0x1F", 31)]
		[InlineData("", 0)]
		public void HexFormatParsesIntoTheFieldType(string text, int expected)
		{
			var field = Field(7);
			var format = new HexFormat();

			Assert.True(format.CanParse(text, field));
			format.Parse(text, field);
			Assert.Equal(expected, field.Value);
			Assert.False(format.CanParse("xyz", field));
		}

		[Fact]
		public void HexFormatParsesItsOwnTextOfANegativeInt()
		{
			var field = Field(-255);
			var format = new HexFormat(true, true);

			format.Parse(format.Format(field), field);

			Assert.Equal(-255, field.Value);
		}

		[Fact]
		public void DoubleAndDecimalFormatsParseTheCurrentCulturesDecimalSeparator()
		{
			var culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				var number = Field(9.0);
				var money = Field(9m);

				new DoubleFormat().Parse("1,5", number);
				new DecimalFormat().Parse("1,5", money);

				Assert.Equal(1.5, number.Value);
				Assert.Equal(1.5m, money.Value);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ParameterlessFormatAttributesLeaveTheDefaultFormatsAlone()
		{
			int decimalPrecision = DecimalFormat.DefaultFormat.Precision;
			int doublePrecision = DoubleFormat.DefaultFormat.Precision;

			new DecimalFormatAttribute { Precision = decimalPrecision + 1 };
			new DoubleFormatAttribute { Precision = doublePrecision + 1 };

			Assert.Equal(decimalPrecision, DecimalFormat.DefaultFormat.Precision);
			Assert.Equal(doublePrecision, DoubleFormat.DefaultFormat.Precision);
		}

		[Fact]
		public void TypeConverterAttributeGivesTheFieldAFormatUnlessAFormatAttributeIsThere()
		{
			IDataAccessor accessor = new DataObjectAccessor(new Quote { Day = DayOfWeek.Monday, Numbered = DayOfWeek.Friday });
			var day = accessor["Day"];

			Assert.Equal("Monday", day.Format.Format(day));
			day.Format.Parse("Sunday", day);
			Assert.Equal(DayOfWeek.Sunday, day.Value);
			Assert.Equal("5", accessor["Numbered"].Format.Format(accessor["Numbered"]));
		}
	}
}
