namespace Cysavan.Net.Tests.Design
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using Cysavan.Net.Design;
	using Cysavan.Net.Ui;
	using Xunit;

	/// <summary>
	/// Designer jobs through the host path of Cysavan.Net.Design/HostExample.
	/// </summary>
	public class DesignerHostTests
	{
		/// <summary>
		/// The property browser's editor of Header.Columns (named by string in the grid's [Editor])
		/// adds a column whose id is not in the header yet.
		/// </summary>
		[Fact]
		public void ColumnEditorAddsAColumnToAHeader()
		{
			using (new DesignHost())
			{
				var header = new Header();
				header.Add(new Column("Column 0"));
				var property = TypeDescriptor.GetProperties(header)["Columns"];
				var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
				Assert.IsType<ColumnCollectionEditor>(editor);

				var service = new DesignHost.EditorService(header, property, form => DesignHost.Click(form, "Add"), form => DesignHost.Click(form, "OK"));
				editor.EditValue(service, service, header.Columns);

				Assert.Equal(new[] { "Column 0", "Column 1" }, header.Columns.Cast<Column>().Select(c => c.Id));
			}
		}

		/// <summary>
		/// Two columns added in one session of the column editor get two ids, though neither is in
		/// the header until OK.
		/// </summary>
		[Fact]
		public void ColumnEditorGivesColumnsAddedTogetherTheirOwnIds()
		{
			using (new DesignHost())
			{
				var header = new Header();
				header.Add(new Column("Column 0"));
				var property = TypeDescriptor.GetProperties(header)["Columns"];
				var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));

				var service = new DesignHost.EditorService(header, property, form => DesignHost.Click(form, "Add"), form => DesignHost.Click(form, "Add"), form => DesignHost.Click(form, "OK"));
				editor.EditValue(service, service, header.Columns);

				Assert.Equal(new[] { "Column 0", "Column 1", "Column 2" }, header.Columns.Cast<Column>().Select(c => c.Id));
			}
		}

		/// <summary>
		/// The colour picker's H and V boxes show the colour's hue and brightness, and a hue typed
		/// into the H box gives the colour that hue.
		/// </summary>
		[Fact]
		public void ColorPickerShowsAndTakesHueAndBrightness()
		{
			var type = typeof(GridDesigner).Assembly.GetType("Cysavan.Net.Design.Ui.ColorPicker");
			using (var picker = (Control)Activator.CreateInstance(type, true))
			{
				var color = type.GetProperty("Color");
				color.SetValue(picker, Color.FromArgb(255, 0, 204, 0));
				var hue = DesignHost.All(picker).First(c => c.Name == "tbH");

				Assert.Equal("120", hue.Text);
				Assert.Equal("80", DesignHost.All(picker).First(c => c.Name == "tbV").Text);

				hue.Text = "240";
				Assert.Equal(240f, ((Color)color.GetValue(picker)).GetHue(), 0);
			}
		}

		/// <summary>
		/// In the design-time licence context, with no licence in the registry and a registration
		/// check that refuses, the grid's licence provider gives an expired trial licence. (The
		/// provider is asked directly: Mono's LicenseManager.Validate disposes the licence it gets
		/// and returns null.)
		/// </summary>
		[Fact]
		public void DesignTimeLicenceIsAnExpiredTrial()
		{
			var attribute = TypeDescriptor.GetAttributes(typeof(Grid)).OfType<LicenseProviderAttribute>().Single();
			var provider = (LicenseProvider)Activator.CreateInstance(attribute.LicenseProvider);

			var license = provider.GetLicense(new DesigntimeLicenseContext(), typeof(Grid), null, true);

			Assert.Equal("ExpiredTrialLicense", license.GetType().Name);
		}

		/// <summary>
		/// The smart tag's "Behavior" action opens the designer form on its page with the grid's
		/// settings; OK writes the page back to the grid.
		/// </summary>
		[Fact]
		public void BehaviorPageShowsTheGridAndOkAppliesIt()
		{
			using (var host = new DesignHost())
			{
				var grid = (Grid)host.Host.CreateComponent(typeof(Grid));
				var designer = (GridDesigner)host.Host.GetDesigner(grid);
				grid.DataConnection.AllowRemove = false;
				bool? shown = null;

				DesignHost.Answer(((GridDesigner.EditHeaderActionList)designer.ActionLists[0]).ConfigureBehavior, form =>
				{
					var allowRemove = DesignHost.All(form).OfType<CheckBox>().First(c => c.Name == "cbAllowRemove");
					shown = allowRemove.Checked;
					allowRemove.Checked = true;
					DesignHost.Click(form, "Ok");
				});

				Assert.False(shown);
				Assert.True(grid.DataConnection.AllowRemove);
			}
		}

		/// <summary>
		/// The header page shows a header's Resizing and Configurable as the grid's header has them,
		/// though the header's serialization state, which the page copies, does not carry them, and Ok
		/// hands them back to the grid.
		/// </summary>
		[Fact]
		public void HeaderPageKeepsResizingAndConfigurable()
		{
			using (var host = new DesignHost())
			{
				var grid = (Grid)host.Host.CreateComponent(typeof(Grid));
				var designer = (GridDesigner)host.Host.GetDesigner(grid);
				grid.Headers.Clear();
				grid.Headers.Add(new Header { CanResizeColumns = false, Configurable = false });
				bool? resizing = null, configurable = null;

				DesignHost.Answer(((GridDesigner.EditHeaderActionList)designer.ActionLists[0]).ConfigureHeader, form =>
				{
					resizing = DesignHost.All(form).OfType<CheckBox>().First(c => c.Name == "cbHeaderResizing").Checked;
					configurable = DesignHost.All(form).OfType<CheckBox>().First(c => c.Name == "cbHeaderConfigurable").Checked;
					DesignHost.Click(form, "Ok");
				});

				Assert.False(resizing);
				Assert.False(configurable);
				Assert.False(grid.Headers[0].CanResizeColumns);
				Assert.False(grid.Headers[0].Configurable);
			}
		}

		/// <summary>
		/// "Save .Net Grid layout..." writes the grid's headers to an XML file and "Load .Net Grid
		/// layout..." brings them back.
		/// </summary>
		[Fact]
		public void SavedLayoutLoadsBack()
		{
			using (var host = new DesignHost())
			{
				var grid = (Grid)host.Host.CreateComponent(typeof(Grid));
				var layout = (GridDesigner.EditGridSettingsActionList)((GridDesigner)host.Host.GetDesigner(grid)).ActionLists[1];
				var header = new Header();
				header.Add(new Column("A"));
				header.Add(new Column("B"));
				grid.Headers.Add(header);
				var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
				try
				{
					DesignHost.Answer(layout.SaveLayout, form => DesignHost.FileName(form, file));
					grid.Headers.Clear();
					DesignHost.Answer(layout.LoadLayout, form => DesignHost.FileName(form, file));
				}
				finally
				{
					File.Delete(file);
				}

				Assert.Equal(new[] { "A", "B" }, ((Header)Assert.Single(grid.Headers)).Columns.Cast<Column>().Select(c => c.Id));
			}
		}
	}
}
