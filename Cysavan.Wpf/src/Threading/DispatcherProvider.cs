using System.Windows;

namespace Cysavan.Wpf.Threading
{
    /// <summary>
    /// Gives the dispatcher of the application's GUI thread; null while no WPF application runs.
    /// </summary>
    internal static class DispatcherProvider
    {
        private static IDispatcher _dispatcher;

        public static IDispatcher Dispatcher
        {
            get
            {
                if (_dispatcher == null && Application.Current != null)
                {
                    _dispatcher = new GuiDispatcher(Application.Current.Dispatcher);
                }
                return _dispatcher;
            }
        }
    }
}
