using System;

namespace Cysavan.Wpf.Threading
{
    /// <summary>
    /// This class dispatches tasks to main thread in a manner defined by derived class.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Gets value indicating that classes should call synchronyzation methods to do (safe) UI operations.
        /// </summary>
        bool SynchronizationRequired { get; }

        /// <summary>
        /// Dispatches task to main thread in a manner (synchronous/asynchonous) defined by derived class.
        /// </summary>
        /// <param name="task">Task that is called in main thread.</param>
        void Dispatch(ITask task);

        /// <summary>
        /// *Synchronously* dispatches task to main thread.
        /// </summary>
        /// <param name="task">Task that is called in main thread.</param>
        void SyncDispatch(ITask task);

        /// <summary>
        /// Handlers receive ExceptionEventArgs. Callers must choose between Dispatch, whose timing
        /// the implementation decides, and SyncDispatch when the task must finish before the call
        /// returns.
        /// </summary>
        event EventHandler<ExceptionEventArgs> OnException;
    }
}
