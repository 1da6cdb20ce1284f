namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.Windows.Forms;
	using Xunit;
	using static ProgramTestHelper;

	/// <summary>
	/// The benchmark's search for the highest update rate the GUI thread sustains
	/// (LoadBalancingGrid): ProcessUpdate is raised "multiplier" times a tick; from the 12th tick
	/// the multiplier ramps by 3 until the 7th tick arriving later than 3 intervals marks the
	/// limit, after which it steps by 1 around 2 intervals and never drops below 0. Ticks are
	/// driven here directly, with the time since the last tick set by the test.
	/// </summary>
	public class BenchmarkLoadBalancingTests : IDisposable
	{
		private const int OnTime = 5;
		private const int Slow = 25;
		private const int Late = 60;

		private readonly Timer timer = new Timer { Interval = 10 };
		private readonly object grid;
		private int raised;

		public BenchmarkLoadBalancingTests()
		{
			var type = typeof(Cysavan.Net.Grid.Benchmark.MainForm).Assembly.GetType("Cysavan.Net.Grid.Benchmark.LoadBalancingGrid");
			grid = Uninitialized(type);
			SetField(grid, "timer", timer);
			type.GetEvent("ProcessUpdate").AddEventHandler(grid, new EventHandler((sender, e) => raised++));
			// Stopping resets the counters and the multiplier, as starting does.
			Call(grid, "StopLoadBalancingProcess");
		}

		public void Dispose()
		{
			timer.Dispose();
		}

		private bool IsLimitFound
		{
			get { return (bool)grid.GetType().GetProperty("IsLimitFound").GetValue(grid); }
		}

		/// <summary>
		/// One tick coming the given number of milliseconds after the previous one; returns how
		/// many updates it raised.
		/// </summary>
		private int Tick(int millisecondsSinceLastTick)
		{
			raised = 0;
			SetField(grid, "lastTick", DateTime.UtcNow - TimeSpan.FromMilliseconds(millisecondsSinceLastTick));
			Call(grid, "timer_Tick", timer, EventArgs.Empty);
			return raised;
		}

		[Fact]
		public void SeventhLateTickMarksLimitThenRateStepsByOne()
		{
			for (int i = 0; i < 11; i++)
			{
				Tick(OnTime);
			}

			// Six late ticks still ramp: 1, 4, ..., 16 raised, the multiplier reaching 19.
			for (int i = 0; i < 6; i++)
			{
				Assert.Equal(1 + 3 * i, Tick(Late));
				Assert.False(IsLimitFound);
			}

			Assert.Equal(19, Tick(Late));
			Assert.True(IsLimitFound);

			// Past the limit: over 2 intervals steps down, else up.
			Assert.Equal(18, Tick(OnTime));
			Assert.Equal(19, Tick(Slow));
			Assert.Equal(18, Tick(OnTime));
			Assert.Equal(19, Tick(OnTime));
			Assert.True(IsLimitFound);
		}

		[Fact]
		public void LateTicksNeedNotBeConsecutiveAndRateNeverDropsBelowZero()
		{
			for (int i = 0; i < 11; i++)
			{
				Tick(OnTime);
			}

			// Seven late ticks among on-time ones: the multiplier ramps 3 a tick throughout.
			for (int i = 0; i < 6; i++)
			{
				Tick(Late);
				Tick(OnTime);
			}
			Assert.False(IsLimitFound);
			Assert.Equal(37, Tick(Late));
			Assert.True(IsLimitFound);

			for (int i = 0; i < 60; i++)
			{
				Tick(Late);
			}
			Assert.Equal(0, Tick(Late));
			Assert.Equal(0, Tick(OnTime));
			Assert.Equal(1, Tick(OnTime));
		}
	}
}
