/*
 * Lazily creates a single GuiDispatcher on the first read of Dispatcher and returns that same
 * instance afterwards.
 */
namespace Cysavan.Net.Threading
{
	internal class DispatcherProvider
	{
		private static IDispatcher dispatcher;

		public static IDispatcher Dispatcher
		{
			get
			{
				if (dispatcher == null)
				{
					dispatcher = new GuiDispatcher();
				}
				return dispatcher;
			}
		}
	}
}
