/*
 * Measures elapsed time in milliseconds from the Windows high-resolution counter, with Start
 * before Stop.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
	internal class HighPerformanceTimer
	{
		private readonly long _freq;
		private long _startTime;
		private long _stopTime;

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		public HighPerformanceTimer()
		{
			_startTime = 0;
			_stopTime = 0;
			// The counter's ticks per second are read once here; a failure throws instead of
			// leaving a zero divisor.
			if (QueryPerformanceFrequency(out _freq) == false)
			{
				// high-performance counter not supported
				throw new Win32Exception();
			}
		}

		public double Duration
		{
			// Example: 25000 ticks at 10000000 per second gives 2.5 ms.
			get { return 1000.0*(_stopTime - _startTime)/_freq; }
		}

		public void Start()
		{
			QueryPerformanceCounter(out _startTime);
		}

		public void Stop()
		{
			QueryPerformanceCounter(out _stopTime);
		}
	}
}
