/*
 * Wraps a Row predicate as an IFilter and returns the predicate's result for each row.
 * NotifyUpdate copies the FilterUpdated handlers under the lock and then invokes the copy outside
 * it.
 */
using System;


namespace Cysavan.Net.Ui
{
	
	public sealed class Filter: IFilter
	{
		public delegate bool Callback(Row row);

		private readonly Callback callback;
		private EventHandler<EventArgs> internalFilterUpdated;
		private readonly object synchro = new object();

		public Filter(Callback callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");
			this.callback = callback;
		}

		public bool IsFiltered(Row row)
		{
			return callback(row);
		}

		public void NotifyUpdate()
		{
			EventHandler<EventArgs> evt;
			lock (synchro)
				evt = internalFilterUpdated == null ? null : (EventHandler<EventArgs>) internalFilterUpdated.Clone();
			
			if (evt != null)
				evt(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> FilterUpdated
		{
			add { lock (synchro) internalFilterUpdated += value; }
			remove { lock (synchro) internalFilterUpdated -= value; }
		}
	}
}
