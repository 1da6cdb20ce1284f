/*
 * Runs submitted tasks one at a time in arrival order. The first caller to find the sequencer idle
 * drains the queue on its own thread, including tasks added by others, while callers arriving
 * meanwhile only enqueue and return.
 */
using System.Collections;

namespace Cysavan.Net.Threading
{
	/// <summary>
	/// Sequencer - first entry first execute
	/// </summary>
	public class Sequencer
	{
		/// <summary>
		/// Execute task for sequencer
		/// </summary>
		public void ProcessTask(ITask task)
		{
			if(task == null)
				throw new System.ArgumentNullException("task");

			ITask t;

			lock(this.synchro)
			{
				this.pending.Enqueue(task);

				if(this.processing)
					return;

				processing = true;
			}

			while(true)
			{
				lock(this.synchro)
				{
					if(this.pending.Count == 0)
					{
						processing = false;
						break;
					}

					t = (ITask)this.pending.Dequeue();
				}

				try
				{
					t.Execute();
				}
				catch
				{
					// A failing task clears the busy flag and rethrows; tasks still queued run
					// when the next ProcessTask call arrives.
					lock(this.synchro)
					{
						processing = false;
					}
					throw;
				}
			}
		}


		private readonly Queue pending = new Queue();
		private readonly object synchro = new object();
		private bool processing;
	}
}
