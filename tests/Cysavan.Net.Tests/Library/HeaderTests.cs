/*
 * Tests of Header and Column behaviour, each on its own header or GridContext: a clone's
 * independence, removing headers from a grid, making a column visible before layout, measuring
 * right-to-left caption text, and making columns after an id is rejected.
 */
namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Drawing;
	using System.Threading.Tasks;
	using Cysavan.Net.Ui;
	using Xunit;

	public class HeaderTests
	{
		[Fact]
		public void CloneHasItsOwnSpacing()
		{
			var header = new Header();
			header.Spacing.Top = 3;

			var clone = (Header)header.Clone();
			// The clone must get its own Spacing object, so setting it to 7 leaves the original at
			// 3.
			clone.Spacing.Top = 7;

			Assert.Equal(3, header.Spacing.Top);
			Assert.Equal(7, clone.Spacing.Top);
		}

		[Fact]
		public void HeadersLeaveACollectionWithoutGrid()
		{
			var first = GridContext.NewHeader("Ticker");
			var grid = new GridContext(first, GridContext.NewHeader("Ticker"));

			Assert.True(grid.Headers.Remove(first));
			grid.Headers.Clear();

			Assert.Empty(grid.Headers);
		}

		[Fact]
		public void ColumnEnsuresVisibleBeforeTheHeaderHasAWidth()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));

			Assert.Null(Record.Exception(() => grid.Headers[0]["Ticker"].EnsureVisible()));
		}

		[Fact]
		public void RightToLeftCaptionTextLeavesRoomBesideTheMirroredIcon()
		{
			using (var icon = new Bitmap(16, 16))
			{
				// With right-to-left on, the MiddleLeft icon is mirrored to the right side of the
				// 100-pixel area, so the text keeps x 0 and loses the icon's 16 pixels, giving a
				// width of 84.
				var text = PaintHelper.MeasureHeaderCaptionTextBounds(new ImageSettings { Alignment = ContentAlignment.MiddleLeft }, icon, new Rectangle(0, 0, 100, 20), true);

				Assert.Equal(new Rectangle(0, 0, 84, 20), text);
			}
		}

		[Fact]
		public void ColumnsGetKeysAfterANullId()
		{
			var column = new Column();

			Assert.Throws<ArgumentNullException>(() => column.Id = null);

			// After the null id is refused, a new column made on another thread must still finish
			// within five seconds.
			Assert.True(Task.Run(() => new Column("x")).Wait(5000));
		}
	}
}
