/*
 * Measures an elapsed interval in milliseconds with the Windows performance counter. The
 * constructor reads the counter frequency once, and Start and Stop each record a raw counter
 * value. Call Start, then Stop, before reading Duration.
 */
namespace Cysavan.Net.Demo.Internal
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal class HighPerformanceTimer
    {
        private readonly long freq;
        private long startTime;
        private long stopTime;

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        public HighPerformanceTimer()
        {
            this.startTime = 0;
            this.stopTime = 0;

            // The frequency is fixed per system, so it is read only once; a failed read throws
            // instead of leaving a zero divisor.
            if (!QueryPerformanceFrequency(out this.freq))
            {
                throw new Win32Exception();
            }
        }

        public double Duration
        {
            get
            {
                // Ticks are converted to milliseconds: at 10,000,000 ticks per second, a
                // difference of 25,000 gives 2.5 ms. Before Start and Stop are called, both values
                // are 0, so the result is 0.
                return (1000.0 * (this.stopTime - this.startTime)) / this.freq;
            }
        }

        public void Start()
        {
            QueryPerformanceCounter(out this.startTime);
        }

        public void Stop()
        {
            QueryPerformanceCounter(out this.stopTime);
        }
    }
}
