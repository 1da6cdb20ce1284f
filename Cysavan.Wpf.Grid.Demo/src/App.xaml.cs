using System.Windows;

namespace Cysavan.Wpf.Grid.Demo
{
	/// <summary>
	/// The demo application; its assembly is the one searched for examples.
	/// </summary>
	public partial class App : Application
	{
	}
}
