using System.Windows.Forms;

namespace Cysavan.Net.Threading
{
    /// <summary>
    /// Provides direct call without of special threads.
    /// </summary>
    /// <remarks>
    /// This dispatcher should be used to disable any multithreading
    /// in the modules like creating background formatter which would call
    /// any pluggable cell painters, etc.
    /// </remarks>
    internal class DirectDispatcher : IDispatcher
    {
        /// <summary>
        /// Returns false.
        /// </summary>
        public bool SynchronizationRequired
        {
            // Dispatch runs on the calling thread, so callers never need to marshal to another
            // thread.
            get { return false; }
        }

        /// <summary>
        /// Immidiately executes any delegate.
        /// </summary>
        /// <param name="task">
        /// Task instance.
        /// </param>
        public void Dispatch(ITask task)
        {
            // A null task is ignored, and an exception thrown by the task reaches the caller
            // directly.
            if (task != null)
            {
                task.Execute();
            }
        }

        /// <summary>
        /// Immidiately executes any delegate.
        /// </summary>
        /// <param name="task">
        /// Task instance.
        /// </param>
        public void SyncDispatch(ITask task)
        {
            // This behaves exactly like Dispatch, because with no other thread there is nothing to
            // wait for.
            if (task != null)
            {
                task.Execute();
            }
        }
    }
}
