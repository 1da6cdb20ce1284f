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
	public class DemoExampleTests
	{
		/// <summary>
		/// The screens the examples list shows: Control subclasses carrying [Example] themselves.
		/// </summary>
		public static IEnumerable<object[]> Examples
		{
			get
			{
				return typeof(MainForm).Assembly.GetTypes()
					.Where(t => t.IsSubclassOf(typeof(Control)) && t.IsDefined(typeof(ExampleAttribute), false))
					.Select(t => new object[] { t.FullName });
			}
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
	}
}
