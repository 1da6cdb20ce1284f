/*
 * Simulates a live log in a grid. A 500 ms timer adds one message of random severity per tick,
 * highlights the new cells, and can scroll to them. The grid's Filter delegate, IsFiltered, hides
 * rows by the severity check boxes and a wildcard message pattern, and any change to those
 * controls re-runs it through FilterRefresh. Radio buttons set the sort on the Timestamp column.
 * Paint handlers swap severity text for icons and add child counts to group rows.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Cysavan.Net.Formats;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Diagnostics;

#endregion

namespace Cysavan.Net.Demo.Examples.Miscellaneous.Logger
{
	/// <summary>
	/// Demonstrates a logger that displays, sorts, filters and highlights log messages.
	/// </summary>
	[Example("Logger", "Miscellaneous")]
	public partial class LoggerDemoForm : UserControl
	{
		/// <summary>
		/// This Windows Forms timer ticks on the UI thread, so OnTick can change the grid directly.
		/// </summary>
		private readonly Timer _timer = new Timer();
		private readonly Random _random = new Random();

		public LoggerDemoForm()
		{
			InitializeComponent();

			// The filter is set before the timer starts, so every added row is tested.
			grid.Filter = new Filter(IsFiltered);
			// This must run after InitializeComponent has wired CheckedChanged, so that
			// OnSortChanged applies the initial descending sort. It also overrides the designer's
			// checked state for cbToLastInserted.
			rbDescendingSort.Checked = true;
			cbToLastInserted.Checked = false;

			_timer.Interval = 500;
			_timer.Tick += OnTick;
			_timer.Start();
		}

		protected override void Dispose(bool disposing)
		{
			// Disposing the timer stops further ticks from adding rows to a disposed grid.
			if (disposing)
				_timer.Dispose();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Grid Events

		private void OnPaintGroupRow(object sender, PaintGroupRowEventArgs e)
		{
			int count = e.Row.Children.Count;
			int visibleCount = e.Row.VisibleChildren.Count;
			// With 5 children and 3 visible the text gets ", Total instruments: 3/5". With all 5
			// visible it gets ", Total instruments: 5".
			e.Text += (count != visibleCount ? string.Format(", Total instruments: {0}/{1}", visibleCount, count) : string.Format(", Total instruments: {0}", count));
			if (e.Value is Severity)
				e.Image = GetImage((Severity)e.Value);
		}

		#endregion

		#region Events of a timer

		private void OnTick(object sender, EventArgs e)
		{
			// Next() is non-negative, so the modulo gives 0 to 4, which is cast straight to
			// Severity. _messageId starts at 0 and rises by one per message.
			var severity = (Severity) (_random.Next() % 5);
			var message = string.Format("Message id = {0}, Severity = {1}", _messageId++, severity);
			var row = grid.Rows.Add(new LogMessage(severity, message));
			if (cbToLastInserted.Checked)
				row.EnsureVisible();

			// Every cell of the new row flashes semi-transparent red for 2 seconds.
			for (int i = 0; i < row.DataAccessor.Count; i++)
				row[i].Highlight(new TimeSpan(0, 0, 0, 2), Color.FromArgb(180, Color.Red));

			// Redraws the group row so the counts from OnPaintGroupRow stay current.
			if (row.Parent != null)
				row.Parent.Invalidate();
		}

		#endregion

		#region Grid's Events

		private void OnPaintCell(object sender, PaintCellEventArgs e)
		{
			if (e.Cell.Row != null && e.Cell.Column != null && (e.Cell.Column.Id == "Severity"))
			{
				// Only Severity column cells get here. Clearing the text leaves just the centred
				// icon.
				e.Image = GetImage((Severity) e.Cell.Value);
				e.Text = string.Empty;
				e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
			}
		}

		#endregion

		#region Controls' Events

		private void OnUpdateFilter(object sender, EventArgs e)
		{
			grid.FilterRefresh();
		}

		private void OnSortChanged(object sender, EventArgs e)
		{
			if (rbAscendingSort.Checked)
			{
				// Clearing first makes Timestamp the only sort key. Both radio buttons raise
				// CheckedChanged on a switch, so the handler checks state rather than sender.
				grid.Sort.Clear();
				grid.Headers[0]["Timestamp"].SortDirection = SortDirection.Ascending;
			}
			else if (rbDescendingSort.Checked)
			{
				grid.Sort.Clear();
				grid.Headers[0]["Timestamp"].SortDirection = SortDirection.Descending;
			}
		}

		private void OnRowAdded(object sender, GridRowEventArgs e)
		{
			lbTotalRows.Text = e.Grid.Nodes.Count.ToString();
			lbVisibleRows.Text = e.Grid.Rows.Count.ToString();
		}

		#endregion

		private void OnBtnClearClick(object sender, EventArgs e)
		{
			grid.Rows.Clear();
		}

		private bool IsFiltered(Row row)
		{
			// Returns true to hide the row. The severity boxes are checked first, and the text
			// pattern is tried only for rows that pass.
			var severity = (Severity)row["Severity"].Value;

			var isRowFiltered = false;
			switch (severity)
			{
				case Severity.Debug:
					isRowFiltered = !cbDebug.Checked;
					break;
				case Severity.Info:
					isRowFiltered = !cbInfo.Checked;
					break;
				case Severity.Warning:
					isRowFiltered = !cbWarn.Checked;
					break;
				case Severity.Error:
					isRowFiltered = !cbError.Checked;
					break;
				case Severity.Fatal:
					isRowFiltered = !cbFatal.Checked;
					break;
			}

			if (!isRowFiltered && !string.IsNullOrEmpty(tbFilter.Text))
			{
				try
				{
					var message = (string)row["Message"].Value;
					var template = tbFilter.Text;
					// "*" becomes ".*" and "?" becomes ".". Matching is anchored at the start only
					// and ignores case, so the default "Message*id*" becomes "^Message.*id.*" and
					// matches "Message id = 3, …". Other regex characters pass through unchanged.
					template = template.Replace("*", ".*");
					template = template.Replace("?", ".");
					isRowFiltered = !Regex.IsMatch(message, "^" + template, RegexOptions.Singleline | RegexOptions.IgnoreCase);
				}
				catch { isRowFiltered = false; }
			}

			return isRowFiltered;
		}

		private static Image GetImage(Severity severity)
		{
			switch (severity)
			{
				case Severity.Debug:
					return Properties.Resources.debug;
				case Severity.Info:
					return Properties.Resources.info;
				case Severity.Fatal:
					return Properties.Resources.fatal;
				case Severity.Error:
					return Properties.Resources.error;
				case Severity.Warning:
					return Properties.Resources.warning;
			}
			// Any value outside the five known severities gets no icon.
			return null;
		}
	}
}
