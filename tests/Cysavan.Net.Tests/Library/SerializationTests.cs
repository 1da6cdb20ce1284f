/*
 * Round-trips a grid header's serialization state through XmlSerializer text and checks that it
 * comes back. Each test builds a header, turns its state into XML with ToXml, reads it back with
 * FromXml, and assigns the result to a fresh Header. The copy should keep column order, width,
 * visibility, sort order, number format, image and text settings, and a string filter's text. A
 * third test feeds hand-written XML with unreadable numbers to check that those values fall back
 * to defaults.
 */
namespace Cysavan.Net.Tests.Library
{
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using Cysavan.Net.Filters;
	using Cysavan.Net.Formats;
	using Cysavan.Net.Ui;
	using Xunit;

	public class SerializationTests
	{
		internal static string ToXml<T>(T value)
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(typeof(T)).Serialize(writer, value);
				return writer.ToString();
			}
		}

		internal static T FromXml<T>(string xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));

		[Fact]
		public void HeaderSettingsSurviveXml()
		{
			var header = GridContext.NewHeader("Ticker", "Volume", "Price");
			header["Ticker"].Width = 120;
			// Price is sorted before Ticker, and the assertion on SortedColumns expects exactly
			// that order, so these two assignments must stay in this order.
			header["Price"].SortDirection = SortDirection.Descending;
			header["Ticker"].SortDirection = SortDirection.Ascending;
			header["Volume"].Visible = false;
			header["Price"].Format = new DecimalFormat(1, true, false);
			var image = new ImageSettings { Padding = new Padding(3), Alignment = ContentAlignment.TopRight, Stretch = ImageStretch.BestFit };
			header["Price"].Appearance.CellImageSettings = image;
			var text = new TextSettings { Padding = new Padding(2), Wrapping = true };
			header["Price"].Appearance.CaptionTextSettings = text;

			var copy = new Header { SerializationState = FromXml<Header.HeaderSerializationState>(ToXml(header.SerializationState)) };

			Assert.Equal(new[] { "Ticker", "Volume", "Price" }, copy.Select(column => column.Id));
			Assert.Equal(120, copy["Ticker"].Width);
			Assert.False(copy["Volume"].Visible);
			Assert.Equal(new[] { "Price", "Ticker" }, copy.SortedColumns.Select(column => column.Id));
			Assert.Equal(SortDirection.Descending, copy["Price"].SortDirection);
			var format = (DecimalFormat)copy["Price"].Format;
			Assert.Equal((1, true, false), (format.Precision, format.ShortForm, format.ShowZero));
			Assert.Equal(image, copy["Price"].Appearance.CellImageSettings);
			Assert.Equal(text, copy["Price"].Appearance.CaptionTextSettings);
		}

		[Fact]
		public void ColumnFilterTextSurvivesXml()
		{
			var header = GridContext.NewHeader("Ticker");
			var filter = new StringFilter();
			// The text "al" reaches the filter through the drop-down box the service fills in, as
			// a user typing it would.
			filter.EditValue(null, new DropDownService(box => box.Text = "al"), header["Ticker"]);
			header["Ticker"].Filter = filter;

			var copy = new Header { SerializationState = FromXml<Header.HeaderSerializationState>(ToXml(header.SerializationState)) };
			var column = copy["Ticker"];
			var grid = new GridContext(copy);
			// The service fails the test if asked to show a drop-down, so the restored filter must
			// take its text from the read state alone.
			var restored = (StringFilter)column.Filter.EditValue(new DropDownService(box => Assert.Fail("no drop-down")), column);

			// A row whose name lacks "al" is filtered: "Beta" is, "Alpha" is not.
			Assert.True(restored.IsFiltered(grid.Rows.Add(new Stock { Name = "Beta" })));
			Assert.False(restored.IsFiltered(grid.Rows.Add(new Stock { Name = "Alpha" })));
		}

		[Fact]
		public void UnreadableNumbersInSettingsFallBackToDefaults()
		{
			// The level, fixed-column, width and sort values here are not numbers. The header
			// should therefore get the minimal column width, an undefined sort direction and no
			// fixed columns.
			var state = FromXml<Header.HeaderSerializationState>(
				"<header level='x' fixedColumns='?'><columns><column id='Ticker' n='Ticker' w='wide' vi='0' sl='first' /></columns></header>");

			var header = new Header { SerializationState = state };

			Assert.Equal(Preferences.Grid.ColumnMinimalWidth, header["Ticker"].Width);
			Assert.Equal(SortDirection.Undefined, header["Ticker"].SortDirection);
			Assert.Equal(0, header.FixedColumns.Count);
		}
	}
}
