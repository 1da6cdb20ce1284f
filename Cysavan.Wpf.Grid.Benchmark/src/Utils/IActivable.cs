/*
 * Lets a benchmark page be switched on when shown and off when hidden.
 */
namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
	internal interface IActivable
	{
		#region Methods

		void Activate();

		void Deactivate();

		#endregion
	}
}
