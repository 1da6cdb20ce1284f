/*
 * Shows a two-level grid of root rows, each holding ten DataObject children, and keeps changing
 * random child values on a Windows Forms timer to exercise live updates. The row-count box adds or
 * removes root rows. The updates-per-second box sets the rate and restarts the timer through
 * InitializeTimers. Each tick scales its number of updates by the time elapsed since
 * _lastTimeStamp. Clicking and painting a root row's "_id0" cell toggles and shows that row's
 * expansion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.Threading;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;
using System.Globalization;
using Timer = System.Windows.Forms.Timer;

namespace Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates
{
	[Example("Hierarchical grid updating", "Performance")]
	public partial class HierarchicalUpdatesDemoForm : UserControl
	{
		#region Private

		public delegate void CallBack();
		private Timer _guiTimer;
		/// <summary>
		/// Holds the time of the last tick or timer restart; the next tick measures its elapsed
		/// period from it.
		/// </summary>
		private DateTime _lastTimeStamp = DateTime.MinValue;
		private int _updatesPerSecond;
		Random _random = new Random();

		#endregion Private

		#region Constructor

		public HierarchicalUpdatesDemoForm()
		{
			InitializeComponent();
			
			lbGridSize.Text = String.Empty;

			_guiTimer = new Timer();
			_guiTimer.Interval = 10;
			_guiTimer.Tick += OnGuiTimerTick;

			// Setting these texts raises the TextChanged handlers wired in InitializeComponent.
			// This fills the grid with 2000 roots and starts the timer at 5000 updates per second
			// before the loop below runs.
			tbRowCount.Text = "2000";
			tbUpdatePerSec.Text = "5000";

			for (int i = 0; i < grid.Nodes.Count; i++)
			{
				// Expands node 3, node 10, node 17 and every seventh node after that.
				if ((i + 4) % 7 == 0)
				{
					grid.Nodes[i].Expanded = true;
				}
			}
			lbVisibleRows.Text = grid.Rows.Count.ToString();
		}

		#endregion Constructor

		#region EH

		private void OnRowCountChanged(object sender, EventArgs e)
		{
			int value;

			if (!String.IsNullOrEmpty(tbRowCount.Text) &&
					Int32.TryParse(tbRowCount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) &&
					value >= 0)
			{
				if (grid.Nodes.Count < value)
				{
					// Each new root gets a label showing its index and receives ten children with
					// random values.
					long addCount = value - grid.Nodes.Count;
					for (int j = 0; j < addCount; j++)
					{
						RootDataObject dataObject = new RootDataObject(String.Format("Node {0}: To expand the node double click on the row.", grid.Nodes.Count));

						Row row = grid.Rows.Add(dataObject);

						for (int i = 0; i < 10; i++)
						{
							row.Add(new DataObject(_random));
						}
					}
				}
				else if (value < grid.Nodes.Count)
				{
					int removeCount = grid.Nodes.Count - value;
					for (int j = 0; j < removeCount; j++)
					{
						grid.Nodes[grid.Nodes.Count - 1].Expanded = false;
						grid.Rows.RemoveAt(grid.Rows.Count - 1);
					}
				}
				grid.Headers[0][0].Adjust(true, false);
			}
			else if (String.IsNullOrEmpty(tbRowCount.Text))
			{
				// Empty text clears all rows; text that is not a non-negative number changes
				// nothing.
				grid.Rows.Clear();
			}
			lbVisibleRows.Text = grid.Rows.Count.ToString();
		}

		private void OnGuiTimerTick(object sender, EventArgs e)
		{
			DateTime now = DateTime.UtcNow;
			TimeSpan period = now - _lastTimeStamp;

			if (_updatesPerSecond > 0 && grid.Rows.Count > 0)
			{
				// For example, a 10 ms period at 5000 updates per second gives 10 * 5000 / 1000 =
				// 50 updates; a shorter period still gives at least one.
				int value = (int)((period.TotalMilliseconds * _updatesPerSecond) / 1000);

				value = Math.Max(1, value);

				for (int j = 0; j < value; j++)
				{
					Row row = grid.Rows[GetRandom(grid.Rows.Count)];

					DataObject dataObject = row.DataObject as DataObject;

					// Root rows carry a RootDataObject rather than a DataObject, so a picked root
					// falls back to its first visible child. When that child is null, no update
					// happens.
					if (dataObject == null)
					{
						row = row.FirstVisibleChild;
						
						if (row != null)
						{
							dataObject = row.DataObject as DataObject;
						}
					}

					if (dataObject != null)
					{
						UpdateDataObject(dataObject);
					}
				}
			}
			_lastTimeStamp = DateTime.UtcNow;
		}

		private void OnUpdatesCountChanged(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(tbUpdatePerSec.Text))
			{
				int value;
				// Unparseable text keeps the previous rate, but the timer is still restarted
				// below.
				if (Int32.TryParse(tbUpdatePerSec.Text, out value))
				{
					_updatesPerSecond = value;
				}
			}
			else
			{
				_updatesPerSecond = 0;
			}
			InitializeTimers();
		}

		private void OnGridSizeChanged(object sender, EventArgs e)
		{
			lbGridSize.Text = String.Format("{0} x {1}", grid.Size.Width, grid.Size.Height);
		}

		private void OnGridCellClicked(object sender, GridCellEventArgs e)
		{
			if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Level == 0 && e.Cell.Column.Id == "_id0")
			{
				e.Cell.Row.Expanded = !e.Cell.Row.Expanded;
			}
		}

		private void OnGridPaintCell(object sender, PaintCellEventArgs e)
		{
			if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Level == 0 && e.Cell.Column.Id == "_id0")
			{
				e.Image = e.Cell.Row.Expanded ? Properties.Resources.nav_up_red : Properties.Resources.nav_redo_green; 
				e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
			}
		}

		private void OnExpandAllRows(object sender, EventArgs e)
		{
			grid.Rows.ExpandAll();
			lbVisibleRows.Text = grid.Rows.Count.ToString();
		}

		private void OnCollapseAllRows(object sender, EventArgs e)
		{
			grid.Rows.CollapseAll();
			lbVisibleRows.Text = grid.Rows.Count.ToString();
		}

		#endregion EH

		#region Internal
		private void UpdateDataObject(DataObject dataObject)
		{
			switch (GetRandom(10))
			{
				case 0:
					dataObject.Value0 = GetRandom(Int32.MaxValue);
					break;

				case 1:
					dataObject.Value1 = GetRandom(Int32.MaxValue);
					break;

				case 2:
					dataObject.Value2 = GetRandom(Int32.MaxValue);
					break;

				case 3:
					dataObject.Value3 = GetRandom(Int32.MaxValue);
					break;

				case 4:
					dataObject.Value4 = GetRandom(Int32.MaxValue);
					break;

				case 5:
					dataObject.Value5 = GetRandom(Int32.MaxValue);
					break;

				case 6:
					dataObject.Value6 = GetRandom(Int32.MaxValue);
					break;

				case 7:
					dataObject.Value7 = GetRandom(Int32.MaxValue);
					break;

				case 8:
					dataObject.Value8 = GetRandom(Int32.MaxValue);
					break;

				case 9:
					dataObject.Value9 = GetRandom(Int32.MaxValue);
					break;
			}
		}

		private void InitializeTimers()
		{
			// At 5000 updates per second, 1000 / 5000 is 0, which is raised to the 10 ms floor. At
			// 1 update per second the interval is 1000 ms.
			int interval = _updatesPerSecond > 0 ? (1000 / _updatesPerSecond) : 10;
			interval = Math.Min(1000, interval);
			interval = Math.Max(10, interval);

			_lastTimeStamp = DateTime.UtcNow;

			_guiTimer.Interval = interval;
			_guiTimer.Start();
		}

		private int GetRandom(int max)
		{
			int randomValue = _random.Next();
			// A zero from Next() replaces the generator, but the zero itself is still used for
			// this result.
			if (randomValue == 0)
			{
				_random = new Random();
			}
			// A non-positive max yields 0, so the modulo never divides by zero.
			return max > 0 ? randomValue % max : 0;
		}
		#endregion Internal

		#region Hd

		protected override void Dispose(bool disposing)
		{
			if (_guiTimer != null)
			{
				_guiTimer.Dispose();
				_guiTimer = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Hd

	}
}
