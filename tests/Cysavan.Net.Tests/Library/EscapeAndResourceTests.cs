namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using Cysavan.Net.Data;
	using Cysavan.Net.Filters;
	using Cysavan.Net.Formats;
	using Cysavan.Net.Ui;
	using Xunit;

	[Collection(WindowsCollection.Name)]
	public class EscapeAndResourceTests
	{
		[Fact]
		public void FormatAndImageSettingsSurviveASavedLayout()
		{
			var header = GridContext.NewHeader("Price");
			header["Price"].Format = new DecimalFormat(1, true, false);
			var image = new ImageSettings { Padding = new Padding(3), Alignment = ContentAlignment.TopRight, Stretch = ImageStretch.BestFit };
			header["Price"].Appearance.CellImageSettings = image;

			var copy = new Header { SerializationState = SerializationTests.FromXml<Header.HeaderSerializationState>(SerializationTests.ToXml(header.SerializationState)) };

			var format = (DecimalFormat)copy["Price"].Format;
			Assert.Equal((1, true, false), (format.Precision, format.ShortForm, format.ShowZero));
			Assert.Equal(image, copy["Price"].Appearance.CellImageSettings);
		}

		/// <summary>
		/// What the message loop does with a key press on a window: offers it to the window's
		/// key pre-processing (ProcessCmdKey up to the form, then dialog keys) and, unless that
		/// took it, hands it to the window.
		/// </summary>
		private static void Press(Control control, Keys key)
		{
			var message = Message.Create(control.Handle, 0x0100, (IntPtr)key, IntPtr.Zero);
			if (control.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { message });
		}

		[Fact]
		public void EscapeInAFilterDropDownBringsThePreviousFilterBack()
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var column = grid.Headers[0]["Value"];
			var filter = new StringFilter();
			filter.EditValue(null, new DropDownService(box => box.Text = "al"), column);
			using (var parent = new Form())
			using (var timer = new Timer { Interval = 100 })
			{
				parent.Show();
				timer.Tick += (sender, e) =>
				{
					timer.Stop();
					var box = parent.OwnedForms[0].ActiveControl;
					box.Text = "be";
					Press(box, Keys.Escape);
				};
				timer.Start();
				var service = Activator.CreateInstance(typeof(Grid).Assembly.GetType("Cysavan.Net.Internal.EditInPlace.WindowsFormsEditorService"), parent, filter);
				filter.EditValue(null, (IServiceProvider)service, column);
			}

			Assert.Equal(new[] { false, true }, Array.ConvertAll(new[] { "Alpha", "Beta" }, text =>
			{
				var accessor = new UnboundValueAccessor();
				accessor["Value"].Value = text;
				return filter.IsFiltered(grid.Rows.Add(accessor));
			}));
		}
	}
}
