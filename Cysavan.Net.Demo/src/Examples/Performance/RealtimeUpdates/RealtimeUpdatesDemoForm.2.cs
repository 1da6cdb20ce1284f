/*
 * Drives a grid with random cell updates at a rate the user types in. The updates come either from
 * a WinForms timer on the UI thread or from a System.Threading.Timer on a pool thread.
 * InitializeTimers picks the timer and its interval, and each tick calls UpdateItems, which sizes
 * a batch from the elapsed time. A one-second timer copies the grid's paint statistics into
 * labels, and row-count, rate or size changes recompute the visible-updates estimate.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Timer = System.Windows.Forms.Timer;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates
{
  [Example("Real-time updates", "Performance")]
  public partial class RealtimeUpdatesDemoForm : UserControl
  {
    public delegate void CallBack();

    /// <summary>
    /// Taken while rows are added, removed or cleared in OnRowCountChanged.
    /// </summary>
    private readonly object _synchro = new object();
    /// <summary>
    /// Time of the last batch; InitializeTimers resets it, so the first tick after a change counts
    /// only the time since that change.
    /// </summary>
    private DateTime _lastTimeStamp = DateTime.MinValue;
    private Timer _guiTimer;
    private Timer _guiAvgTimer;
    private System.Threading.Timer _nonGuiTimer;
    private Random _random = new Random();
    /// <summary>
    /// Volatile because the pool-thread timer reads it while the UI thread writes it.
    /// </summary>
    private volatile int _updatesPerSecond;

    public RealtimeUpdatesDemoForm()
    {
      InitializeComponent();

      lbGridSize.Text = string.Empty;
      lbAvgTime.Text = string.Empty;
      lbAvgCount.Text = string.Empty;

      _guiTimer = new Timer();
      _guiTimer.Interval = 10;
      _guiTimer.Tick += OnGuiTimerTick;

      _guiAvgTimer = new Timer();
      _guiAvgTimer.Interval = 1000;
      _guiAvgTimer.Tick += OnGuiAvgTimerTick;
      _guiAvgTimer.Start();

      // The timers must exist before these assignments, since each one raises its change handler.
      // Checking the GUI button is what starts the UI timer, because InitializeTimers does nothing
      // while neither button is checked.
      tbRowCount.Text = "2000";
      tbUpdatePerSec.Text = "5000";
      rbGuiThread.Checked = true;
    }

    /// <summary>
    /// The timers are released whether or not disposing is true; only the designer container
    /// depends on it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (_nonGuiTimer != null)
      {
        _nonGuiTimer.Dispose();
        _nonGuiTimer = null;
      }

      if (_guiAvgTimer != null)
      {
        _guiAvgTimer.Dispose();
        _guiAvgTimer = null;
      }

      if (_guiTimer != null)
      {
        _guiTimer.Dispose();
        _guiTimer = null;
      }

      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void OnGuiAvgTimerTick(object sender, EventArgs e)
    {
      lbAvgTime.Text = string.Format("{0:0.00}", grid.AverageTime);
      lbAvgCount.Text = string.Format("{0}", grid.AverageCallsPerSecond);
    }

    private void OnRowCountChanged(object sender, EventArgs e)
    {
      int count;

      // Non-negative counts resize the grid from its end: going from 2000 to 1500 removes the last
      // 500 rows. Negative or unparsable text leaves the rows unchanged, and empty text clears
      // them.
      if (!string.IsNullOrEmpty(tbRowCount.Text) && int.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out count) && (count >= 0))
      {
        lock (_synchro)
        {
          if (grid.Nodes.Count < count)
          {
            var addCount = count - grid.Nodes.Count;
            for (var i = 0; i < addCount; i++)
            {
              var dataObject = new DataObject(_random);
              grid.Rows.Add(dataObject);
            }
          }
          else if (count < grid.Nodes.Count)
          {
            var removeCount = grid.Nodes.Count - count;
            for (var i = 0; i < removeCount; i++)
            {
              grid.Rows.RemoveAt(grid.Rows.Count - 1);
            }
          }
        }
      }
      else if (string.IsNullOrEmpty(tbRowCount.Text))
      {
        lock (_synchro)
        {
          grid.Rows.Clear();
        }
      }

      SetUpdatesCountInVisibleBounds();
    }

    private void OnSourceCheckedChanged(object sender, EventArgs e)
    {
      InitializeTimers();
    }

    private void OnNonGuiTimerTick(object state)
    {
      UpdateItems();
    }

    private void OnGuiTimerTick(object sender, EventArgs e)
    {
      UpdateItems();
    }

    private void OnUpdatesCountChanged(object sender, EventArgs e)
    {
      // Unparsable text keeps the previous rate, and empty text stops updates by setting the rate
      // to 0.
      if (!string.IsNullOrEmpty(tbUpdatePerSec.Text))
      {
        int count;
        if (int.TryParse(tbUpdatePerSec.Text, out count))
        {
          _updatesPerSecond = count;
        }
      }
      else
      {
        _updatesPerSecond = 0;
      }

      InitializeTimers();
      SetUpdatesCountInVisibleBounds();
    }

    private void OnGridSizeChanged(object sender, EventArgs e)
    {
      lbGridSize.Text = string.Format("{0} x {1}", grid.Size.Width, grid.Size.Height);
      SetUpdatesCountInVisibleBounds();
    }

    private void UpdateItems()
    {
      var timestamp = DateTime.UtcNow;
      var span = timestamp - _lastTimeStamp;

      if ((_updatesPerSecond > 0) && (grid.Rows.Count > 0))
      {
        // Scales the batch to the real elapsed time: 10 ms at 5000 per second gives 50 updates,
        // and at least one update runs when the product rounds down to 0.
        var count = (int)((span.TotalMilliseconds * _updatesPerSecond) / 1000);
        count = Math.Max(1, count);
        for (var i = 0; i < count; i++)
        {
          var row = grid.Rows[GetRandom(grid.Rows.Count)];
          if (row != null)
          {
            UpdateDataObject((DataObject)row.DataObject);
          }
        }
      }

      _lastTimeStamp = DateTime.UtcNow;
    }

    private void UpdateDataObject(DataObject dataObject)
    {
      switch (GetRandom(10))
      {
        case 0:
          dataObject.Value0 = GetRandom(int.MaxValue);
          break;
        case 1:
          dataObject.Value1 = GetRandom(int.MaxValue);
          break;
        case 2:
          dataObject.Value2 = GetRandom(int.MaxValue);
          break;
        case 3:
          dataObject.Value3 = GetRandom(int.MaxValue);
          break;
        case 4:
          dataObject.Value4 = GetRandom(int.MaxValue);
          break;
        case 5:
          dataObject.Value5 = GetRandom(int.MaxValue);
          break;
        case 6:
          dataObject.Value6 = GetRandom(int.MaxValue);
          break;
        case 7:
          dataObject.Value7 = GetRandom(int.MaxValue);
          break;
        case 8:
          dataObject.Value8 = GetRandom(int.MaxValue);
          break;
        case 9:
          dataObject.Value9 = GetRandom(int.MaxValue);
          break;
      }
    }

    private void InitializeTimers()
    {
      // Assigning the text raises OnUpdatesCountChanged, which re-enters this method with 5000,
      // and the rest of this call also reads that rate.
      if ((_updatesPerSecond > 5000) && rbNonGuiThread.Checked)
      {
        // We need cpu time for gui thread on virtual pc (remote desktop factor)
        tbUpdatePerSec.Text = "5000";
      }

      // One period per update in ms, kept within 10 to 1000: a rate of 5000 gives 0, which becomes
      // 10; 50 gives 20; a rate of 0 uses 10.
      var interval = _updatesPerSecond > 0 ? (1000 / _updatesPerSecond) : 10;
      interval = Math.Min(1000, interval);
      interval = Math.Max(10, interval);
      _lastTimeStamp = DateTime.UtcNow;

      if (rbGuiThread.Checked)
      {
        if (_nonGuiTimer != null)
        {
          _nonGuiTimer.Dispose();
          _nonGuiTimer = null;
        }

        _guiTimer.Interval = interval;
        _guiTimer.Start();
      }
      else if (rbNonGuiThread.Checked)
      {
        _guiTimer.Stop();
        if (_nonGuiTimer != null)
        {
          _nonGuiTimer.Dispose();
        }

        // A due time of 0 fires the first callback at once, and callbacks run on pool threads.
        _nonGuiTimer = new System.Threading.Timer(new TimerCallback(OnNonGuiTimerTick), null, 0, interval);
      }
    }

    private void SetUpdatesCountInVisibleBounds()
    {
      // Counts visible rows inclusively, so indexes 10 to 29 give 20; the count is 0 when either
      // end is missing.
      var visibleRowsCount = (grid.Rows.TopVisibleRow != null) && (grid.Rows.BottomVisibleRow != null) ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex + 1 : 0;
      // Assumes updates spread evenly over rows: 5000 per second with 20 visible rows out of 2000
      // gives 50 upd/sec.
      var sec = grid.Rows.Count != 0 ? ((_updatesPerSecond * visibleRowsCount) / grid.Rows.Count) : 0;
      lbVisibleUpdates.Text = string.Format("{0} upd/sec", sec);
    }

    private int GetRandom(int max)
    {
      // The result lies in 0 to max-1 for a positive max and is 0 otherwise; a draw of zero also
      // replaces the generator for later calls.
      var rand = _random.Next();
      if (rand == 0)
      {
        _random = new Random();
      }
      return max > 0 ? rand % max : 0;
    }
  }
}
