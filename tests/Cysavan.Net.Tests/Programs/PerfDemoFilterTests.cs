namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.Linq;
	using System.Reflection;
	using Cysavan.Net.PerfDemo;
	using Cysavan.Net.Ui;
	using Xunit;
	using static ProgramTestHelper;

	/// <summary>
	/// The perf demo's "Enable filter": the grid hides a row when its filter returns true, and
	/// the demo's filter returns true for a row with any of its ten values above 800000, so those
	/// rows are hidden and rows still all zeros show. The demo's own filter callback is used with
	/// the library's Filter over rows made without a grid.
	/// </summary>
	public class PerfDemoFilterTests
	{
		private readonly Filter filter;

		public PerfDemoFilterTests()
		{
			// The callback captures nothing, so the compiler holds it on its cached lambda class.
			var lambdas = typeof(MainForm).GetNestedTypes(BindingFlags.NonPublic).Single(t => t.GetField("<>9", Members) != null);
			var callback = lambdas.GetMethods(Members).Single(m => m.Name.StartsWith("<cbFilterRows_CheckedChanged>"));
			filter = new Filter((Filter.Callback)Delegate.CreateDelegate(typeof(Filter.Callback), lambdas.GetField("<>9", Members).GetValue(null), callback));
		}

		private static TestClass Item(int index, int value)
		{
			var item = new TestClass();
			SetField(item, "_value" + index, value);
			return item;
		}

		[Theory]
		[InlineData(1, 800001, true)]
		[InlineData(5, 800001, true)]
		[InlineData(10, 800001, true)]
		[InlineData(3, 800000, false)]
		public void RowWithAValueAbove800000IsHidden(int index, int value, bool hidden)
		{
			Assert.Equal(hidden, filter.IsFiltered(RowOf(Item(index, value))));
		}
	}
}
