namespace Cysavan.Net.Tests.Demo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.ExceptionServices;
	using System.Windows.Forms;
	using Cysavan.Net.Demo.Internal;
	using Cysavan.Net.Tests.Programs;
	using Xunit;

	/// <summary>
	/// The demo's main window and each of its example screens, reached the way the demo reaches
	/// them: the [Example] scan of the examples list and ExampleHolder.SetControl. Every screen
	/// holds a grid, so without a licence each one meets the grid's licence refusal.
	/// </summary>
	[Collection("Programs")]
	public class DemoExampleTests
	{
		/// <summary>
		/// The examples list's scan: Control subclasses carrying [Example] themselves.
		/// </summary>
		internal static IEnumerable<Type> ExampleTypes()
		{
			return typeof(MainForm).Assembly.GetTypes().Where(
				t => t.IsSubclassOf(typeof(Control)) && t.GetCustomAttributes(typeof(ExampleAttribute), false).Length > 0);
		}

		public static IEnumerable<object[]> Examples
		{
			get { return ExampleTypes().Select(t => new object[] { t.FullName }); }
		}

		[Fact]
		public void MainWindowMeetsLicenceRefusal()
		{
			ProgramStartTests.AssertLicenceRefusal(() => new MainForm());
		}

		/// <summary>
		/// The screen is created in a window of its own, as Ctrl+select in the list does;
		/// SetControl creates it through Activator, which wraps the grid's exception.
		/// </summary>
		[Theory]
		[MemberData(nameof(Examples))]
		public void ScreenMeetsLicenceRefusal(string typeName)
		{
			var type = typeof(MainForm).Assembly.GetType(typeName);
			ProgramStartTests.AssertLicenceRefusal(() =>
			{
				var window = new FormExampleHolder();
				try
				{
					window.SetControl(type);
				}
				catch (TargetInvocationException e)
				{
					window.Dispose();
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return window;
			});
		}

		/// <summary>
		/// The list makes one group row per exact group name and one example row per screen.
		/// </summary>
		[Fact]
		public void EveryExampleIsListedOnceUnderItsGroup()
		{
			var groups = ExampleTypes()
				.Select(t => (ExampleAttribute)t.GetCustomAttributes(typeof(ExampleAttribute), false)[0])
				.GroupBy(a => a.Group)
				.ToDictionary(g => g.Key, g => g.Select(a => a.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());

			Assert.Equal(
				new[] { ".Net Grid basics", "Data binding", "Features", "GridBasics", "Miscellaneous", "Performance" },
				groups.Keys.OrderBy(k => k, StringComparer.Ordinal));
			Assert.Equal(new[] { "First look", "Semi-transparent selection" }, groups[".Net Grid basics"]);
			Assert.Equal(new[] { "Highlighting", "How to populate .Net Grid" }, groups["GridBasics"]);
			Assert.Equal(new[] { "Conditional data binding", "Hierarchical data binding" }, groups["Data binding"]);
			Assert.Equal(5, groups["Performance"].Length);
			Assert.Equal(15, groups["Features"].Length);
			Assert.Equal(5, groups["Miscellaneous"].Length);
		}
	}
}
