/*
 * Runs each non-null task at once on the calling thread for both dispatch calls and reports that
 * no synchronization is required.
 */
namespace Cysavan.Net.Threading
{
	internal class DirectDispatcher : IDispatcher
	{
		public bool SynchronizationRequired
		{
			get
			{
				return false;
			}
		}

		public void Dispatch(ITask task)
		{
			if (task != null)
			{
				task.Execute();
			}
		}

		public void SyncDispatch(ITask task)
		{
			if (task != null)
			{
				task.Execute();
			}
		}
	}
}
