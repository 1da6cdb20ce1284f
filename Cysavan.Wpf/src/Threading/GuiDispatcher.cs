using System;
using System.Windows.Threading;

namespace Cysavan.Wpf.Threading
{
    /// <summary>
    /// Runs tasks on the thread of a WPF dispatcher. Tasks dispatched asynchronously report their
    /// exceptions through OnException instead of throwing on the dispatcher thread.
    /// </summary>
    internal sealed class GuiDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public GuiDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public bool SynchronizationRequired
        {
            get { return !_dispatcher.CheckAccess(); }
        }

        public void Dispatch(ITask task)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    task.Execute();
                }
                catch (Exception e)
                {
                    var handler = OnException;
                    if (handler == null)
                        throw;
                    handler(this, new ExceptionEventArgs(e));
                }
            }));
        }

        public void SyncDispatch(ITask task)
        {
            if (SynchronizationRequired)
                _dispatcher.Invoke(new Action(task.Execute));
            else
                task.Execute();
        }

        public event EventHandler<ExceptionEventArgs> OnException;
    }
}
