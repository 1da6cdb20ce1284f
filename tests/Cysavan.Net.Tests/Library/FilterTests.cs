namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;
	using Cysavan.Net.Data;
	using Cysavan.Net.Editors;
	using Cysavan.Net.Filters;
	using Cysavan.Net.Ui;
	using Xunit;

	/// <summary>
	/// The column filters' rules on rows of a grid context. ValueEqualityCheckBoxFilter and
	/// ValueEqualityDropdownFilter collect their choices from header.Grid.Nodes, so without a
	/// Grid (licence) they never make a filter; only their settings and how the check box list
	/// is built are tested here.
	/// </summary>
	public class FilterTests
	{
		private static Row[] Rows(GridContext grid, params object[] values) => values.Select(value =>
		{
			var accessor = new UnboundValueAccessor();
			accessor["Value"].Value = value;
			return grid.Rows.Add(accessor);
		}).ToArray();

		private static bool[] Filtered(IFilter filter, Row[] rows) => rows.Select(filter.IsFiltered).ToArray();

		[Fact]
		public void StringFilterHidesRowsWhoseTextLacksTheTypedText()
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var rows = Rows(grid, "Alpha", "Beta", "");
			var filter = new StringFilter();
			var updates = 0;
			filter.FilterUpdated += (sender, e) => updates++;

			var result = filter.EditValue(null, new DropDownService(box => box.Text = " AL"), grid.Headers[0]["Value"]);

			Assert.Same(filter, result);
			Assert.Equal(1, updates);
			Assert.Equal(new[] { false, true, false }, Filtered(filter, rows));
		}

		[Fact]
		public void StringFilterOpensAgainWithoutAColumn()
		{
			var filter = new StringFilter();
			filter.EditValue(null, new DropDownService(box => box.Text = "al"), null);

			Assert.Same(filter, filter.EditValue(null, new DropDownService(box => box.Text = "be"), null));
		}

		[Fact]
		public void BoolEditorOutsideACellOffersBothValuesForNull()
		{
			object[] offered = null;

			Assert.Null(new BoolEditor().EditValue(null, new DropDownService(list => offered = ((ListBox)list).Items.Cast<object>().ToArray()), null));
			Assert.Equal(new object[] { "True", "False" }, offered);
		}

		[Fact]
		public void FilterSettingsSurviveASecondSaveBeforeTheFilterIsOpened()
		{
			var text = SerializationTests.FromXml<StringFilter>("<StringFilter Text='al' />");
			var items = SerializationTests.FromXml<ValueEqualityCheckBoxFilter>("<ValueEqualityCheckBoxFilter><Item>&lt;#1#&gt;</Item></ValueEqualityCheckBoxFilter>");
			var number = SerializationTests.FromXml<NumericComparingFilter>("<NumericComparingFilter Text='10' Condition='Greater' />");
			var choice = SerializationTests.FromXml<ValueEqualityDropdownFilter>("<ValueEqualityDropdownFilter text='Beta' />");

			Assert.Contains("Text=\"al\"", SerializationTests.ToXml(text));
			Assert.Contains("<Item>&lt;#1#&gt;</Item>", SerializationTests.ToXml(items));
			Assert.Contains("Text=\"10\" Condition=\"Greater\"", SerializationTests.ToXml(number));
			Assert.Contains("text=\"Beta\"", SerializationTests.ToXml(choice));
		}

		[Fact]
		public void CheckBoxFilterListsValuesShownAlikeOnce()
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var column = grid.Headers[0]["Value"];
			var filter = new ValueEqualityCheckBoxFilter();
			filter.EditValue(null, new DropDownService(control => { }), column);
			var type = typeof(ValueEqualityCheckBoxFilter);
			var values = new Dictionary<object, string>();
			var texts = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), type.GetNestedType("ValueInfo", BindingFlags.NonPublic)));

			foreach (var row in Rows(grid, 1, 1.0))
				type.GetMethod("PopulateRecursively", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(filter, new object[] { column.Header.Level, row, values, texts });

			Assert.Equal(2, values.Count);
			Assert.Equal(new[] { "1" }, texts.Keys.Cast<string>());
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
			var rows = Rows(grid, "Alpha", "Beta");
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

			Assert.Equal(new[] { false, true }, Filtered(filter, rows));
		}

		[Theory]
		[InlineData("Greater", new[] { true, true, false, true })]
		[InlineData("GreaterOrEqual", new[] { true, false, false, true })]
		[InlineData("Less", new[] { false, true, true, true })]
		[InlineData("LessOrEqual", new[] { false, false, true, true })]
		[InlineData("Equal", new[] { true, false, true, true })]
		[InlineData("NotEqual", new[] { false, true, false, true })]
		public void NumericFilterFromSettingsComparesNumbersAndHidesTheRest(string condition, bool[] expected)
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var rows = Rows(grid, 5, 10m, 15.5, "ten");
			var editor = SerializationTests.FromXml<NumericComparingFilter>($"<NumericComparingFilter Text='10' Condition='{condition}' />");

			var filter = (IFilter)editor.EditValue(null, null, grid.Headers[0]["Value"]);

			Assert.Equal(expected, Filtered(filter, rows));
		}

		[Theory]
		[InlineData("ten", "Greater")]
		[InlineData("10", "")]
		public void NumericSettingsWithoutNumberOrConditionGiveNoFilter(string text, string condition)
		{
			var editor = SerializationTests.FromXml<NumericComparingFilter>($"<NumericComparingFilter Text='{text}' Condition='{condition}' />");

			Assert.Null(editor.EditValue(null, null, new Column("Value")));
		}

		[Fact]
		public void NumericFilterReadsTheTypedNumberInTheUsersCulture()
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var rows = Rows(grid, 1.2, 2);
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				var filter = (IFilter)new NumericComparingFilter().EditValue(null, new DropDownService(editor =>
				{
					editor.Controls.OfType<TextBox>().Single().Text = "1,5";
					editor.Controls.OfType<RadioButton>().Single(radio => radio.Text == ">").Checked = true;
					editor.Controls.OfType<Button>().OrderBy(button => button.Left).First().PerformClick();
				}), grid.Headers[0]["Value"]);

				Assert.Equal(new[] { true, false }, Filtered(filter, rows));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void NumericFilterWritesItsSettings()
		{
			Assert.Contains("Condition=\"None\"", SerializationTests.ToXml(new NumericComparingFilter()));
		}

		/// <summary>Picks, in the date filter's drop-down, the first condition (by its place from the top) and the date, then OK.</summary>
		private static Action<Control> Choose(int condition, DateTime date) => editor =>
		{
			var choices = editor.Controls.OfType<RadioButton>().OrderBy(radio => radio.Top).ToArray();
			if (condition >= 0)
				choices[condition].Checked = true;
			editor.Controls.OfType<DateTimePicker>().Single().Value = date;
			editor.Controls.OfType<Button>().OrderBy(button => button.Left).First().PerformClick();
		};

		[Theory]
		[InlineData(0, new[] { true, true, false, false })]
		[InlineData(1, new[] { false, true, true, false })]
		[InlineData(2, new[] { true, false, true, false })]
		[InlineData(3, new[] { false, true, false, false })]
		public void DateFilterComparesTheDayOfDates(int condition, bool[] expected)
		{
			var grid = new GridContext(GridContext.NewHeader("Value"));
			var rows = Rows(grid, new DateTime(2020, 1, 1), new DateTime(2020, 1, 2, 18, 0, 0), new DateTime(2020, 1, 3), "2020-01-01");
			var filter = new DateFilter();
			var service = new DropDownService(Choose(condition, new DateTime(2020, 1, 2)));

			Assert.Same(filter, filter.EditValue(null, service, grid.Headers[0]["Value"]));
			Assert.True(service.Closed);
			Assert.Equal(expected, Filtered(filter, rows));
		}

		[Fact]
		public void DateFilterWithoutAConditionStaysOpenAndMakesNoFilter()
		{
			var column = new Column("Value");
			var service = new DropDownService(Choose(-1, DateTime.Today));

			Assert.False(new DateFilter().EditValue(null, service, column) is IFilter);
			Assert.False(service.Closed);
		}
	}
}
