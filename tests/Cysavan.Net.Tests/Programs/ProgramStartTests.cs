namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using Xunit;

	/// <summary>
	/// Each program started through its main form. With no licence the grid's constructor shows
	/// the product's licence refusal as a modal dialog and throws LicenseException, so the main
	/// window never opens. A timer closes the dialog so that no test hangs.
	/// </summary>
	public class ProgramStartTests
	{
		[Fact]
		public void PerfDemoMeetsLicenceRefusal()
		{
			AssertLicenceRefusal(() => new Cysavan.Net.PerfDemo.MainForm());
		}

		[Fact]
		public void BasketViewerMeetsLicenceRefusal()
		{
			AssertLicenceRefusal(() => new Cysavan.Net.Grid.BasketViewer.Form1());
		}

		[Fact]
		public void BenchmarkMeetsLicenceRefusal()
		{
			AssertLicenceRefusal(() => new Cysavan.Net.Grid.Benchmark.MainForm());
		}

		[Fact]
		public void TutorialMeetsLicenceRefusal()
		{
			AssertLicenceRefusal(() => new Cysavan.Grid.Tutorial.Form1());
		}

		/// <summary>
		/// Creates the form and asserts that exactly one licence refusal dialog came up (closed
		/// by a timer from its own modal loop) and that the grid's LicenseException ended the start.
		/// </summary>
		internal static void AssertLicenceRefusal(Func<Form> create)
		{
			var dialogs = new List<Form>();
			LicenseException error;
			using (var timer = new Timer { Interval = 50 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					{
						dialogs.Add(form);
						form.Close();
					}
				};
				timer.Start();
				error = Assert.Throws<LicenseException>(() => create().Dispose());
			}

			var dialog = Assert.Single(dialogs);
			Assert.Equal("LicensedComponentForm", dialog.GetType().Name);
			Assert.Equal(typeof(Cysavan.Net.Ui.Grid), error.LicensedType);
		}
	}
}
