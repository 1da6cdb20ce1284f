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
	[Collection("Programs")]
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

		[Fact]
		public void NewRowOfZerosShows()
		{
			Assert.False(filter.IsFiltered(RowOf(new TestClass())));
		}

		[Theory]
		[InlineData(1)]
		[InlineData(5)]
		[InlineData(10)]
		public void RowWithAValueAbove800000IsHidden(int index)
		{
			Assert.True(filter.IsFiltered(RowOf(Item(index, 800001))));
			Assert.True(filter.IsFiltered(RowOf(Item(index, 999999))));
		}

		[Fact]
		public void ValueOf800000IsNotAbove()
		{
			Assert.False(filter.IsFiltered(RowOf(Item(3, 800000))));
		}

		[Fact]
		public void RandomUpdatesStayWithinZeroTo999999()
		{
			var item = new TestClass();
			for (int i = 0; i < 1000; i++)
			{
				item.UpdateRandomValue();
			}
			var values = Enumerable.Range(1, 10).Select(n => (int)typeof(TestClass).GetProperty("Value" + n).GetValue(item)).ToArray();
			Assert.All(values, v => Assert.InRange(v, 0, 999999));
		}
	}
}
