/*
 * Adds a 10 ms dispatcher timer that raises ProcessUpdate a variable number of times per tick and
 * tunes that number from the measured time between ticks. Start and Stop reset the same search
 * state; one starts the timer and the other stops it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    class LoadBalancingGrid : GridControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private int _multiplier = 1;
        private bool _isLimitFound;
        private TimeSpan _lastPeriodBetweenTicks;
        private DateTime _lastTick;
        private long _limitCount;
        private long _tickCount;

        static LoadBalancingGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadBalancingGrid),
                                                     new FrameworkPropertyMetadata(typeof(LoadBalancingGrid)));
        }

        public LoadBalancingGrid()
        {
            _timer.Interval = TimeSpan.FromMilliseconds(10);
            _lastTick = DateTime.UtcNow;
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            _timer.Tick += OnTimerTick;
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
        }

        #region BoundsUpdate

        public event EventHandler ProcessUpdate;

        public void StartLoadBalancingProcess()
        {
            _tickCount = 0;
            _limitCount = 0;
            _multiplier = 1;
            _isLimitFound = false;
            _timer.Start();
        }

        public void StopLoadBalancingProcess()
        {
            _tickCount = 0;
            _limitCount = 0;
            _multiplier = 1;
            _isLimitFound = false;
            _timer.Stop();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            for(int i=0;i<_multiplier;++i)
            {
                if(ProcessUpdate!=null)
                {
                    ProcessUpdate(this,EventArgs.Empty);
                }
            }
            // The period runs from the end of the previous tick to the end of this one, so it
            // includes this tick's handler time.
            _lastPeriodBetweenTicks = DateTime.UtcNow - _lastTick;
            _lastTick = DateTime.UtcNow;
            // The first eleven ticks after a start only run updates; adjustment begins on the
            // twelfth.
            if(_tickCount++>10)
            {
                AdjustRefreshSpeed();
            }
        }

        public bool IsLimitFound
        {
            get
            {
                return _isLimitFound;
            }
        }

        /// <summary>
        /// Before the limit is found, the multiplier grows 1, 4, 7, and so on; at 100 it jumps to
        /// 108. The limit is set on the seventh tick slower than 50 ms. After that, a tick over 20
        /// ms lowers the multiplier by one (never below 0), and a faster tick raises it by one.
        /// </summary>
        private void AdjustRefreshSpeed()
        {
            if (_lastPeriodBetweenTicks.TotalMilliseconds > 5 * _timer.Interval.TotalMilliseconds)
            {
                if (_limitCount++ > 5)
                {
                    _isLimitFound = true;
                }
            }
            if (_isLimitFound)
            {
                if (_lastPeriodBetweenTicks.TotalMilliseconds > 2 * _timer.Interval.TotalMilliseconds)
                {
                    --_multiplier;
                }
                else
                {
                    ++_multiplier;
                }
                _multiplier = Math.Max(_multiplier, 0);
            }
            else
            {
                _multiplier += 3 + _multiplier / 20;
            }
        }

        #endregion
   }
}
