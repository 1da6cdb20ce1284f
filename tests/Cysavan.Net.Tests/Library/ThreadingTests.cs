/*
 * Checks that Sequencer runs tasks one at a time. A task added while another runs waits until that
 * one returns. When a task throws, the exception reaches the caller, and tasks it queued run at
 * the start of the next ProcessTask call.
 */
namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Collections.Generic;
	using Cysavan.Net.Threading;
	using Xunit;

	public class ThreadingTests
	{
		[Fact]
		public void SequencerRunsTasksOneAfterAnotherEvenWhenATaskAddsOne()
		{
			var sequencer = new Sequencer();
			var log = new List<string>();

			sequencer.ProcessTask(new DelegateTask(() =>
			{
				log.Add("first begins");
				sequencer.ProcessTask(new DelegateTask(() => log.Add("second")));
				log.Add("first ends");
			}));

			Assert.Equal(new[] { "first begins", "first ends", "second" }, log);
		}

		[Fact]
		public void SequencerPassesAFailureOnAndRunsTheQueuedTasksOnTheNextCall()
		{
			var sequencer = new Sequencer();
			var log = new List<string>();

			Assert.Throws<InvalidOperationException>(() => sequencer.ProcessTask(new DelegateTask(() =>
			{
				sequencer.ProcessTask(new DelegateTask(() => log.Add("queued")));
				throw new InvalidOperationException();
			})));
			// The task queued inside the failing one has not run yet.
			Assert.Empty(log);

			sequencer.ProcessTask(new DelegateTask(() => log.Add("next")));
			Assert.Equal(new[] { "queued", "next" }, log);
		}
	}
}
