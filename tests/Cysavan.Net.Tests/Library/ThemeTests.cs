/*
 * Tests copying a built-in theme and the internal ProxyAppearance, which is made by reflection
 * around a base Appearance and a CallBack delegate that counts its calls.
 */
namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using Cysavan.Net.Theming;
	using Cysavan.Net.Ui;
	using Xunit;

	public class ThemeTests
	{
		[Fact]
		public void CopyOfXPStyleKeepsItsRenderer()
		{
			var copy = new Theme("MyXPStyle", Theme.XPStyle);

			Assert.IsType<GridXPRenderer>(copy.Renderers.GridRenderer);
		}

		[Fact]
		public void ProxyAppearanceReportsASetterThatChangesTheInheritedValue()
		{
			var type = typeof(Grid).Assembly.GetType("Cysavan.Net.Internal.ProxyAppearance");
			var calls = 0;
			Action counter = () => calls++;
			var callBack = Delegate.CreateDelegate(type.GetNestedType("CallBack"), counter.Target, counter.Method);
			var baseAppearance = new Appearance(Color.Red, Color.White);
			var proxy = (Appearance)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { baseAppearance, callBack }, null);

			// The base colour is changed to blue first, so setting the proxy to red now differs
			// from the inherited value and the callback must run exactly once.
			baseAppearance.ForeColor = Color.Blue;
			proxy.ForeColor = Color.Red;

			Assert.Equal(1, calls);
		}
	}
}
