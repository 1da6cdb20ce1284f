namespace Cysavan.Net.Tests.Demo
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;
	using Cysavan.Net.Demo.Internal;
	using Xunit;

	/// <summary>
	/// What the demo ships and reads at run time: the help pages.
	/// </summary>
	public class DemoResourceTests
	{
		private static readonly Assembly Demo = typeof(MainForm).Assembly;

		/// <summary>
		/// Program writes each "Documentation" resource to a file under DocumentationPath, where the
		/// start page and the help window read them.
		/// </summary>
		[Fact]
		public void DocumentationIsWrittenWhereTheHelpPagesAreRead()
		{
			var program = Demo.GetType("Cysavan.Net.Demo.Program");
			var root = (string)program.GetField("DocumentationPath").GetValue(null);
			if (Directory.Exists(root))
			{
				Directory.Delete(root, true);
			}

			program.GetMethod("EnsureDocumentation", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

			var pages = Demo.GetManifestResourceNames().Count(n => n.StartsWith("Cysavan.Net.Demo.Documentation."));
			Assert.Equal(29, pages);
			Assert.Equal(pages, Directory.GetFiles(root, "*", SearchOption.AllDirectories).Length);
			Assert.True(File.Exists(Path.Combine(root, "Default/index.html")));
			Assert.True(File.Exists(Path.Combine(root, "Performance/RealtimeUpdates/index.html")));
			Directory.Delete(root, true);
		}

		/// <summary>
		/// The help button of an example's description opens its page in a window titled with the
		/// help title.
		/// </summary>
		[Fact]
		public void HelpButtonOpensHelpWindow()
		{
			using (var description = new ExampleDescription { HelpTitle = "Logger", HelpFile = "Miscellaneous/Logger/index.html" })
			{
				var button = (Control)typeof(ExampleDescription).GetField("btnHelp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(description);
				typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });

				var window = Assert.Single(Application.OpenForms.OfType<ContentBrowser>());
				Assert.Equal("Logger", window.Text);
				window.Close();
			}
		}
	}
}
