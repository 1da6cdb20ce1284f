using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Pumps the message queue of the calling thread while a modal edit runs.
	/// </summary>
	internal static class MessageQueueHelper
	{
		/// <summary>
		/// Processes pending messages until the time is spent; the queue is pumped at least once.
		/// </summary>
		/// <param name="time">How long to keep pumping.</param>
		public static void ProcessModal(TimeSpan time)
		{
			Stopwatch watch = Stopwatch.StartNew();
			do
			{
				Application.DoEvents();
			}
			while (watch.Elapsed < time);
		}
	}
}
