using System;

namespace Cysavan.Wpf.Threading
{
    /// <summary>
    /// Carries an exception thrown by a task that a dispatcher ran asynchronously.
    /// </summary>
    public sealed class ExceptionEventArgs : EventArgs
    {
        private readonly Exception _exception;

        public ExceptionEventArgs(Exception exception)
        {
            _exception = exception;
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
