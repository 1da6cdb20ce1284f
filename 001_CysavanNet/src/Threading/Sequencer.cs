/*
 * Runs tasks one at a time in arrival order, whichever threads submit them. The first caller that
 * finds no processing under way becomes the runner and keeps dequeuing, including tasks that other
 * threads add meanwhile. Later callers, including a task calling back in, only enqueue and return.
 */
using System;
using System.Collections;
using System.Threading;

namespace Cysavan.Net.Threading
{
	public class Sequencer
	{
		private bool processing;

		private readonly Queue pending = new Queue();

		private readonly object synchro = new object();

		public void ProcessTask(ITask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 59636));
			}
			object obj;
            Monitor.Enter(obj = this.synchro);
			try
			{
				this.pending.Enqueue(task);
				if (this.processing)
				{
					return;
				}
				this.processing = true;
			}
			finally
			{
                Monitor.Exit(obj);
			}
			while (true)
			{
				object obj2;
                Monitor.Enter(obj2 = this.synchro);
				ITask task2;
				try
				{
					if (this.pending.Count == 0)
					{
						this.processing = false;
						break;
					}
					task2 = (ITask)this.pending.Dequeue();
				}
				finally
				{
                    Monitor.Exit(obj2);
				}
				try
				{
					task2.Execute();
				}
				catch
				{
					lock (this.synchro)
					{
						this.processing = false;
					}
					// When a task fails, the flag is cleared before rethrowing, and tasks still
					// pending wait for the next ProcessTask call to run them.
					throw;
				}
			}
		}
	}
}
