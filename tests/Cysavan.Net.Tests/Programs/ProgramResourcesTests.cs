namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using Xunit;
	using static ProgramTestHelper;

	/// <summary>
	/// The resources each program reads are embedded under the names its code asks for.
	/// </summary>
	public class ProgramResourcesTests
	{
		[Theory]
		[InlineData(typeof(Cysavan.Net.PerfDemo.MainForm))]
		[InlineData(typeof(Cysavan.Net.Grid.BasketViewer.Form1))]
		public void FormIconLoads(Type form)
		{
			Assert.IsType<Icon>(new ComponentResourceManager(form).GetObject("$this.Icon"));
		}

		[Theory]
		[InlineData(typeof(Cysavan.Net.Grid.BasketViewer.Form1), "Cysavan.Net.Grid.BasketViewer.Properties.Resources", "arrow_up_green")]
		[InlineData(typeof(Cysavan.Net.Grid.BasketViewer.Form1), "Cysavan.Net.Grid.BasketViewer.Properties.Resources", "arrow_down_red")]
		[InlineData(typeof(Cysavan.Net.Grid.Benchmark.MainForm), "Cysavan.Net.Grid.Benchmark.Properties.Resources", "logo")]
		[InlineData(typeof(Cysavan.Net.Grid.Benchmark.MainForm), "Cysavan.Net.Grid.Benchmark.Properties.Resources", "cysavan_logo32")]
		public void BitmapLoads(Type program, string resources, string name)
		{
			var property = program.Assembly.GetType(resources).GetProperty(name, Members);
			Assert.IsType<Bitmap>(property.GetValue(null));
		}
	}
}
