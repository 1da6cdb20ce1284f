namespace Cysavan.Net.Tests.Library
{
	using Cysavan.Net.Theming;
	using Xunit;

	public class ThemeTests
	{
		[Fact]
		public void CopyOfXPStyleKeepsItsRenderer()
		{
			var copy = new Theme("MyXPStyle", Theme.XPStyle);

			Assert.IsType<GridXPRenderer>(copy.Renderers.GridRenderer);
		}
	}
}
