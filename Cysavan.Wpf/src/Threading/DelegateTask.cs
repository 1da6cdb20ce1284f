/*
 * Wraps a parameterless callback as an ITask, so a dispatcher such as GuiDispatcher can run any
 * code on its thread by calling Execute.
 */
using System;

namespace Cysavan.Wpf.Threading
{
    /// <summary>
    /// A task that runs a delegate.
    /// </summary>
    public class DelegateTask : ITask
    {
        public delegate void CallBack();

        private readonly CallBack _callBack;

        public DelegateTask(CallBack callBack)
        {
            // A null callback is rejected at construction, not later when Execute runs, possibly
            // on the dispatcher thread.
            if (callBack == null)
            {
                throw new ArgumentNullException("callBack");
            }
            _callBack = callBack;
        }

        public void Execute()
        {
            _callBack();
        }
    }
}
