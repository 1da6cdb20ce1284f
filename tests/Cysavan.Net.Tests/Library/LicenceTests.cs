namespace Cysavan.Net.Tests.Library
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using Cysavan.Net.Ui;
	using Xunit;

	/// <summary>Tests that create controls or show windows; they run alone, one after another.</summary>
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class WindowsCollection
	{
		public const string Name = "Library windows";
	}

	[Collection(WindowsCollection.Name)]
	public class LicenceTests
	{
		/// <summary>
		/// Without a licence the grid's constructor shows the product's refusal modally, then
		/// throws. A timer closes the dialog from inside its modal loop.
		/// </summary>
		[Fact]
		public void NewGridShowsTheLicenceRefusalAndThrows()
		{
			var dialogs = new List<Form>();
			LicenseException error;
			using (var timer = new Timer { Interval = 50 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (var form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
					{
						dialogs.Add(form);
						form.Close();
					}
				};
				timer.Start();
				error = Assert.Throws<LicenseException>(() => new Grid());
			}

			Assert.Equal(typeof(Grid), error.LicensedType);
			Assert.Equal("LicensedComponentForm", Assert.Single(dialogs).GetType().Name);
		}
	}
}
