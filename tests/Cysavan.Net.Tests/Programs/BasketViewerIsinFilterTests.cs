namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using Cysavan.Net.Grid.BasketViewer;
	using Cysavan.Net.Ui;
	using Xunit;
	using static ProgramTestHelper;

	/// <summary>
	/// The basket viewer's ISIN box: "*" and "?" become ".*" and ".", the pattern is matched at
	/// the start of the ISIN ignoring case, and the grid filter (true hides a row) hides shares
	/// that do not match and industries none of whose shares match; instrument classes always
	/// show. The form's own filter and basket are used on a form whose constructor did not run.
	/// </summary>
	public class BasketViewerIsinFilterTests
	{
		private readonly Form1 form;
		private readonly Filter filter;
		private readonly object basket;

		public BasketViewerIsinFilterTests()
		{
			form = (Form1)Uninitialized(typeof(Form1));
			basket = Create(typeof(Form1).Assembly.GetType("Cysavan.Net.Grid.BasketViewer.BusinessLevel.Basket"));
			SetField(form, "_basket", basket);
			SetField(form, "tbISIN", new TextBox());
			Call(form, "BuildData");

			var callback = typeof(Form1).GetMethods(Members).Single(m => m.ReturnType == typeof(bool)
				&& m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(Row) }));
			filter = new Filter((Filter.Callback)Delegate.CreateDelegate(typeof(Filter.Callback), form, callback));
		}

		/// <summary>
		/// Types the text into the ISIN box. The handler ends by asking the grid to filter again;
		/// the grid is absent here (the licence check refuses it), which only that call meets.
		/// </summary>
		private string Type(string text)
		{
			GetField<TextBox>(form, "tbISIN").Text = text;
			Assert.Throws<NullReferenceException>(() => Call(form, "tbISIN_TextChanged", form, EventArgs.Empty));
			return GetField<string>(form, "_regExpression");
		}

		private static IEnumerable<object> Items(object owner, string property)
		{
			return ((IEnumerable)owner.GetType().GetProperty(property).GetValue(owner)).Cast<object>();
		}

		private static string Name(object item, string property)
		{
			return (string)item.GetType().GetProperty(property).GetValue(item);
		}

		private IEnumerable<object> Classes { get { return Items(basket, "InstrumentClasses"); } }

		private IEnumerable<object> Industries { get { return Classes.SelectMany(c => Items(c, "Industries")); } }

		private IEnumerable<object> Shares { get { return Industries.SelectMany(i => Items(i, "Shares")); } }

		private string[] VisibleShares()
		{
			return Shares.Where(s => !filter.IsFiltered(RowOf(s))).Select(s => Name(s, "Isin")).ToArray();
		}

		private string[] VisibleIndustries()
		{
			return Industries.Where(i => !filter.IsFiltered(RowOf(i))).Select(i => Name(i, "IndustryName")).ToArray();
		}

		[Fact]
		public void WildcardsBecomeRegexAndLoneStarSwitchesFilteringOff()
		{
			Assert.Equal("DE.*", Type("DE*"));
			Assert.Equal("FR00.0.*", Type(" FR00?0* "));
			Assert.Equal(string.Empty, Type("*"));
			Assert.Equal(6, VisibleShares().Length);
		}

		[Fact]
		public void SharesNotMatchingAtStartIgnoringCaseAreHidden()
		{
			Type("de*");
			Assert.Equal(new[] { "DE0005439004", "DE0007037129", "DE0007164600" }, VisibleShares());

			// Matched from the start only: these digits stand inside ISINs, not at their start.
			Type("0007*");
			Assert.Empty(VisibleShares());
		}

		[Fact]
		public void IndustryShowsWhileOneOfItsSharesMatchesAndClassesAlwaysShow()
		{
			Type("FR*");
			Assert.Equal(new[] { "Automobile & Parts", "Technology" }, VisibleIndustries());

			Type("XX*");
			Assert.Empty(VisibleIndustries());
			Assert.All(Classes, c => Assert.False(filter.IsFiltered(RowOf(c))));
		}

		[Fact]
		public void InvalidPatternHidesEveryShare()
		{
			Assert.Equal("[", Type("["));
			Assert.Empty(VisibleShares());
		}
	}
}
