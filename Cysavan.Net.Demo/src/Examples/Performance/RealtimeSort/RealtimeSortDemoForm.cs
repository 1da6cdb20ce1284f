/*
 * Drives a grid of random integer rows that is sorted, filtered and changed on a timer. The
 * constructor sets text boxes whose TextChanged handlers create the rows, start the timer and
 * parse the filter bounds, so each field those handlers use must exist first. Each tick changes
 * one value in each of several randomly chosen rows, and IsFiltered compares values against the
 * parsed bounds.
 */
using System;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

using DataObject = Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates.DataObject;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeSort {
	[Example("Real-time sort and filtering", "Performance", "//content/RealtimeSort")]
	public partial class RealtimeSortDemoForm: UserControl {
		private readonly Random random = new Random();
		private DateTime lastTimeStamp = DateTime.MinValue;

		public RealtimeSortDemoForm() {
			
			InitializeComponent();

			lbGridSize.Text = string.Empty;

			// Created before tbUpdatePerSec is set below, because that handler sets its interval
			// and starts it.
			guiTimer = new System.Windows.Forms.Timer();
			guiTimer.Interval = 10;
			guiTimer.Tick += OnGuiTimerTick;

			grid.SizeChanged += OnGridSizeChanged;

			// Setting these texts fires their handlers: 2000 rows are created and updates start at
			// 500 per second.
			tbRowCount.Text = "2000";
			tbUpdatePerSec.Text = "500";

			grid.Headers[0].VisibleColumns[2].SortDirection = SortDirection.Ascending;
			grid.Headers[0].VisibleColumns[4].SortDirection = SortDirection.Descending;
			grid.Headers[0].VisibleColumns[5].SortDirection = SortDirection.Descending;

			// Must be assigned before the filter controls change below, since each change calls
			// UpdateFilter, which calls filter.NotifyUpdate.
			filter = new Filter(IsFiltered);
			grid.Filter = filter;

			cbMinValue.Checked = true;
			cbMaxValue.Checked = true;
			tbMinValue.Text = "100";
			tbMaxValue.Text = "800";
		}

		/// <summary>
		/// Returns true when any visible column is below an enabled minimum or above an enabled
		/// maximum; with bounds 100 and 800, a row holding 50 in any column gives true.
		/// </summary>
		private bool IsFiltered(Ui.Row row) {
			foreach (var column in grid.Headers[0].VisibleColumns) {
				var value = (int)row[column.Id].Value;
				if ((tbMinValue.Enabled) && (value < filterMinVal)) return true;
				if ((tbMaxValue.Enabled) && (value > filterMaxVal)) return true;
			}

			return false;
		}

		private void OnFilterChanged(object sender, EventArgs e) {
			UpdateFilter();
		}

		private void UpdateFilter() {
			tbMinValue.Enabled = cbMinValue.Checked;
			tbMaxValue.Enabled = cbMaxValue.Checked;
			// A failed parse leaves the bound at 0.
			int.TryParse(tbMinValue.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out filterMinVal);
			int.TryParse(tbMaxValue.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out filterMaxVal);

			filter.NotifyUpdate();
		}

		private void UpdateDataObject(DataObject dataObject) {
			// The minimum of six draws from 0 to 1999 skews new values low; the switch then sets
			// one of ten properties, which raises its change event.
			var newValue = random.Next() % 2000;
			for (var i = 0; i < 5; i++) newValue = Math.Min(newValue, random.Next() % 2000);

			switch (random.Next() % 10) {
				case 0:
					dataObject.Value0 = newValue;
					break;
				case 1:
					dataObject.Value1 = newValue;
					break;
				case 2:
					dataObject.Value2 = newValue;
					break;
				case 3:
					dataObject.Value3 = newValue;
					break;
				case 4:
					dataObject.Value4 = newValue;
					break;
				case 5:
					dataObject.Value5 = newValue;
					break;
				case 6:
					dataObject.Value6 = newValue;
					break;
				case 7:
					dataObject.Value7 = newValue;
					break;
				case 8:
					dataObject.Value8 = newValue;
					break;
				case 9:
					dataObject.Value9 = newValue;
					break;
			}
		}

		private void OnRowCountChanged(object sender, EventArgs e) {
			int value;
			// Grows by appending new random objects or shrinks by removing from the end; negative
			// or unparsable text leaves the rows as they are, while empty text clears all rows.
			if ((!string.IsNullOrEmpty(tbRowCount.Text)) && int.TryParse(tbRowCount.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value) && (value >= 0)) {
				if (grid.Nodes.Count < value) {
					long add = value - grid.Nodes.Count;

					for (int i = 0; i < add; i++) {
						var dataObject = new DataObject(random);
						grid.Rows.Add(dataObject);
					}
				} else if (value < grid.Nodes.Count) {
					int remove = grid.Nodes.Count - value;
					for (int i = 0; i < remove; i++) {
						grid.Rows.Remove(grid.Nodes[grid.Nodes.Count - 1]);
					}
				}
			} else if (string.IsNullOrEmpty(tbRowCount.Text)) {
				grid.Rows.Clear();	
			}

			SetUpdatesCountInVisibleBounds();
		}

		private void OnGuiTimerTick(object sender, EventArgs e) {
			var currentTime = DateTime.UtcNow;
			var deltaTime = currentTime - lastTimeStamp;
			// Rows must exist, since the index below is taken modulo the row count.
			if ((updatesPerSecond > 0) && (grid.Rows.Count > 0)) {
				// Scales by the time since the last tick, with at least 1: at 500 per second and
				// 20 ms elapsed, 20 * 500 / 1000 = 10 changes.
				var updates = (int)(deltaTime.TotalMilliseconds * updatesPerSecond / 1000d);
				updates = Math.Max(1, updates);
				for (int i = 0; i < updates; i++) {
					var node = grid.Nodes[random.Next() % grid.Nodes.Count];
					var dataObject = (DataObject)node.DataObject;
					UpdateDataObject(dataObject);
				}
			}

			lastTimeStamp = DateTime.UtcNow;
			lbVisibleRows.Text = grid.Rows.Count.ToString();
		}

		private System.Windows.Forms.Timer guiTimer;
		private int updatesPerSecond;
		private readonly Filter filter;
		private int filterMinVal;
		private int filterMaxVal;

		private void OnUpdatesCountChanged(object sender, EventArgs e) {
			// Unparsable text keeps the previous rate; empty text gives 0, which stops row changes
			// while the timer still runs.
			if (!string.IsNullOrEmpty(tbUpdatePerSec.Text)) {
				int value;
				if (int.TryParse(tbUpdatePerSec.Text, out value)) {
					updatesPerSecond = value;
				}
			} else updatesPerSecond = 0;

			InitializeTimers();
			SetUpdatesCountInVisibleBounds();
		}

		private void InitializeTimers() {
			
			// Clamped to 10..1000 ms: 500 per second gives 2, raised to 10, and several updates
			// per tick make up the rate; 0 gives 10.
			var intertalMs = updatesPerSecond > 0 ? (1000 / updatesPerSecond) : 10;
			intertalMs = Math.Min(1000, intertalMs);
			intertalMs = Math.Max(10, intertalMs);

			// Keeps the first tick from measuring elapsed time from DateTime.MinValue.
			lastTimeStamp = DateTime.UtcNow;
			guiTimer.Interval = intertalMs;
			guiTimer.Start();
		}

		private void OnGridSizeChanged(object sender, EventArgs e) {
			lbGridSize.Text = string.Format("{0} x {1}", grid.Size.Width, grid.Size.Height);
			SetUpdatesCountInVisibleBounds();
		}

		private void SetUpdatesCountInVisibleBounds() {
			var visibleRowCount = grid.Rows.TopVisibleRow != null && grid.Rows.BottomVisibleRow != null
		                      ? grid.Rows.BottomVisibleRow.VisibleIndex - grid.Rows.TopVisibleRow.VisibleIndex + 1
		                      : 0;

			// Scales the rate by the visible share of rows with integer division: 500 per second
			// with 30 of 2000 rows visible gives 7.
			var effectiveUpdatesPerSec = grid.Rows.Count != 0 ? (updatesPerSecond * visibleRowCount) / grid.Rows.Count : 0;
			lbVisibleRows.Text = string.Format("{0} upd/sec", effectiveUpdatesPerSec);
		}
	}
}
