/*
 * Times an interval in milliseconds with the Windows high-resolution performance counter: call
 * Start, then Stop, then read Duration. The counter frequency is read once in the constructor,
 * which throws Win32Exception if it cannot be read.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cysavan.Net.Demo.Internal
{
    class HighPerformanceTimer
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
            startTime = 0;
            stopTime = 0;

            if (!QueryPerformanceFrequency(out freq))
            {
                throw new Win32Exception();
            }
        }

        public double Duration
        {
            get
            {
                // Multiplying by 1000.0 first makes the arithmetic double. For example, 25,000
                // ticks at 10,000,000 ticks per second gives 2.5 ms; before Start and Stop both
                // stamps are 0, giving 0.
                return 1000.0 * (stopTime - startTime) / freq;
            }
        }

        public void Start()
        {
            QueryPerformanceCounter(out startTime);
        }

        public void Stop()
        {
            QueryPerformanceCounter(out stopTime);
        }
    }
}
