/*
 * Main window of the basket demo. It builds sample data, binds the instrument classes to the grid
 * as an always-expanded hierarchy, and customises cell and row painting, update highlighting and
 * filtering. Prices change from a button or a 100 ms timer, both scaling one random share's price.
 * After each change the RowUpdated handler repaints the percentage column and flashes the changed
 * cell. The ISIN box turns a wildcard pattern into a regular expression that the grid filter
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cysavan.Net.Diagnostics;
using Cysavan.Net.Grid.BasketViewer.BusinessLevel;
using Cysavan.Net.Grid.BasketViewer.Properties;
using Cysavan.Net.Ui;
using Timer=System.Windows.Forms.Timer;

namespace Cysavan.Net.Grid.BasketViewer {
	public partial class Form1: Form {
		readonly Basket _basket = new Basket ();
		readonly Random _r = new Random ();
		readonly Timer _timer = new Timer ();
		/// <summary>
		/// The regex made from the ISIN box. Null or empty means no filtering.
		/// </summary>
		string _regExpression;


		/// <summary>
		/// Basket consist of Groups (instrumentClasses), 
		/// each instrumentClass consists of Industries, 
		/// each industry consists of Shares
		/// </summary>
		public Form1() {
			InitializeComponent ();

			BuildData ();

			grid.Appearance.VerticalLines = true;
			grid.Appearance.HorizontalLines = true;
			grid.Appearance.HorizontalFullSizeLines = false;
			grid.DataSource = _basket.InstrumentClasses;
			// Expansion buttons are hidden and zero-width and every row is expanded, so the
			// hierarchy always shows fully open.
			grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
			grid.Hierarchy.ButtonWidth = 0;
			grid.Rows.ExpandAll ();

			grid.RowUpdated += (sender, e) => {
				// A price change moves every class's share of the total, so the whole percentage
				// column is repainted.
				if (e.DataField.Id == "Price") {
					grid.Headers [0] ["MarketPartPercent"].InvalidateCells ();
				}
				if (e.Row.DataObject is Share) {
					var share = (Share) e.Row.DataObject;
					// Alpha 80 makes the flash translucent. The colour is green when price exceeds
					// last price and red otherwise, including when the two are equal.
					var color = Color.FromArgb (80, share.Price > share.LastPrice ? Color.Green : Color.Red);
					e.Row [e.DataField.Id].Highlight (TimeSpan.FromMilliseconds (1000), color);
				}
			};
			grid.PaintCell += (sender, e) => {
				// If this is an Instrument class row (0 hierarchy level) 
				// or an Industry row (level 1) 
				// then do not paint lines around the cell.
				// We will paint all in the PaintRow handler.
				if (e.Cell.Row.Level < 2) {
					// ANDing keeps only the line bits that are set, and XOR then removes just
					// those bits while leaving other parts intact.
					e.Parts ^= e.Parts & (PaintPart.VerticalLines | PaintPart.HorizontalLines);
				}

				if (e.Cell.Row.DataObject is Share && e.Cell.Column != null) {
					var share = (Share) e.Cell.Row.DataObject;
					switch (e.Cell.Column.Id) {
						case "Price":
							e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
							// When price equals last price neither arrow is drawn.
							if (share.Price > share.LastPrice) {
								e.Image = Resources.arrow_up_green;
							}
							if (share.Price < share.LastPrice) {
								e.Image = Resources.arrow_down_red;
							}
							e.Appearance.BackColor = Color.FromArgb (255, 255, 215, 0);
							break;
						case "LastPrice":
							e.Appearance.BackColor = Color.FromArgb (255, 255, 228, 196);
							break;
						// The history cell paints its background itself, then drops highlighting,
						// default background and text, and draws the price curve in their place.
						case "History":
							// do not highlight cell refresh
							e.Parts &= e.Parts ^ PaintPart.Highlighting;
							// extend background to share parent level (instrumentClass and industry respectively)
							e.PaintBackground ();

							// do not paint history cell value
							e.Parts &= e.Parts ^ (PaintPart.Background | PaintPart.Text);
							// instead paint history
							PaintHistory (share, e.Cell, e.Graphics);
							break;
					}
				}
			};
			grid.PaintRow += (sender, e) => {
				if (e.Row.DataObject is Industry) {
					e.Appearance.BackColor = Color.FromArgb (255, 0, 0, 139);
					e.Appearance.ForeColor = Color.White;
				}
				if (e.Row.DataObject is InstrumentClass) {
					e.Appearance.BackColor = Color.FromArgb (255, 239 , 0, 0);
					e.Appearance.ForeColor = Color.White;
				}
				// The row is painted in the colours chosen above and marked handled to skip
				// default painting. The industry or class name is then written across the whole
				// row.
				e.PaintAll ();
				e.Handled = true;

				var ind = e.Row.DataObject as Industry;
				if (ind != null) {
					e.Graphics.DrawString(ind.IndustryName, e.Font, Brushes.White, e.Row.Bounds);
				}
				var instrumentClass = e.Row.DataObject as InstrumentClass;
				if (instrumentClass != null) {
					e.Graphics.DrawString (instrumentClass.InstrumentClassName, e.Font, Brushes.White, e.Row.Bounds);
				}
			};
			// Returning true hides a row. A share is hidden when its ISIN doesn't match, and an
			// industry when none of its shares match. Nothing is hidden while the pattern is
			// empty.
			grid.Filter = new Filter(row => {
				if (!string.IsNullOrEmpty (_regExpression)) {
					if (row.DataObject is Share) {
						return ! IsMatch ((Share) row.DataObject);
					}
					if (row.DataObject is Industry) {
						var ind = (Industry)row.DataObject;
						foreach (var share in ind.Shares) {
							if (IsMatch (share)) {
								return false;
							}
						}
						return true;
					}
				}
				return false;
			});

			// ---------- random updates ---------- 
			// this is an easy fast-moving flow of updates 
			_timer.Tick += OnRandomUpdate;
			// The interval is in milliseconds. The timer runs only while Random Updates is
			// checked.
			_timer.Interval = 100;

			// turn off color fading to remove any visual bugs
			grid.Highlighting.Fading = false;
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose ();
			}
			// disposing is true only on an explicit Dispose, so the timer is released there and
			// not from a finalizer.
			if (disposing) {
				_timer.Dispose();
			}
			base.Dispose (disposing);
		}


		void PaintHistory(Share share, Cell cell, Graphics graphics) {
			// paint history curve
			if (share.History != null && share.History.Count > 0) {
				var r = cell.VirtualBounds;
				if (r.Height > 0) {
					decimal minimum = 0;
					decimal maximum = 0;
					foreach (decimal he in share.History) {
						// A zero minimum counts as unset, so the first value seeds it. The maximum
						// starts at 0, which suits positive prices.
						minimum = minimum > 0 ? Math.Min (minimum, he) : he;
						maximum = Math.Max (maximum, he);
					}
					var range = maximum - minimum;
					// Example: a history from 50 to 60 in a 20-pixel cell gives 0.5 per pixel, so
					// 55 maps to y = 10 - 1 = 9.
					var deltaPerPixel = range / cell.VirtualBounds.Height;
					var points = new List<Point>();
					for (int i = 0; i < share.History.Count; i++) {
						var value = share.History [i];
						// A flat history with zero range is drawn at mid-height. The next line
						// raises negative offsets to 0.
						var y = deltaPerPixel > 0 ? (int) ((value - minimum)/deltaPerPixel) - 1 : cell.VirtualBounds.Height/2;
						y = Math.Max(0, y);
						int pointY = cell.VirtualBounds.Y + y;
						// Each entry steps a fortieth of the width leftward from the right edge,
						// so entry 0 sits nearest the right.
						int pointX = cell.VirtualBounds.Right - (i+1)*cell.VirtualBounds.Width/40;
						if (points.Count == 0) {
							// An extra first point on the right edge gives DrawLines at least two
							// points, even for a single entry.
							points.Add (new Point (cell.VirtualBounds.Right, pointY));
						}
						points.Add (new Point (pointX, pointY));
					}
					using (var pen = new Pen (Color.Blue)) {
						graphics.DrawLines (pen, points.ToArray ());
					}
				}
			}
		}

		void BuildData() {
			// build 2 hierarchy levels: group - industryType - share
			var instrumentClass1 = new InstrumentClass ("Shares", _basket);
			{
				var industry = new Industry ("Automobile & Parts", instrumentClass1);
				industry.AddShare (new Share ("CONTINENTAL AG", "DE0005439004", industry, 77.1m, 661));
				industry.AddShare (new Share ("MICHELIN (CGDE)B", "FR0000121261", industry, 66.38m, 1662));
				instrumentClass1.AddIndustry (industry);
			}
			{
				var industry = new Industry ("Utilities", instrumentClass1);
				industry.AddShare (new Share ("RWE AG", "DE0007037129", industry, 316.98m, 1750));
				instrumentClass1.AddIndustry (industry);
			}
			{
				var industry = new Industry ("Technology", instrumentClass1);
				industry.AddShare (new Share ("ATOS ORIGIN", "FR0000051732", industry, 53.28m, 1362));
				industry.AddShare (new Share ("INGENICO", "FR0000125346", industry, 3946.75m, 1886));
				industry.AddShare (new Share ("SAP AG", "DE0007164600", industry, 57.54m, 1382));
				instrumentClass1.AddIndustry (industry);
			}
			_basket.AddIndustryType (instrumentClass1);
		}

		void btnUpdatePrice_Click(object sender, EventArgs e) {
			var instrumentClass = _basket.InstrumentClasses [_r.Next (_basket.InstrumentClasses.Count)];
			var industry = instrumentClass.Industries [_r.Next (instrumentClass.Industries.Count)];
			var share = industry.Shares [_r.Next (industry.Shares.Count)];
			// The multiplier falls in (0.95, 1.05]. NextDouble in [0, 1), divided by 10, is taken
			// from 1.05.
			decimal change = (decimal)(1.05 - _r.NextDouble () / 10);
			share.Price *= change;
		}
		void addItems_Click(object sender, EventArgs e) {
			// This adds one class holding one industry of 100 shares, priced in (95, 105] with
			// quantities from 1000 to 9999. Rows are re-expanded and percentages repainted because
			// the total changed.
			var instrumentClass = new InstrumentClass ("Class " + _basket.InstrumentClasses.Count, _basket);
			var industry = new Industry ("Industry 1", instrumentClass);
			for (int i = 0; i < 100; i++) {
				industry.AddShare (new Share ("Share " + i, "XX000000" + i, industry, (decimal) (1.05 - _r.NextDouble () / 10)*100, _r.Next (1000, 10000)));
			}
			instrumentClass.AddIndustry (industry);
			_basket.AddIndustryType (instrumentClass);
			grid.Rows.ExpandAll ();
			grid.Headers [0] ["MarketPartPercent"].InvalidateCells ();
		}

		void tbISIN_TextChanged(object sender, EventArgs e) {
			_regExpression = tbISIN.Text;
			// Wildcards become regex, so "DE*" becomes "DE.*". A lone "*" ends up empty, which
			// turns filtering off.
			_regExpression = _regExpression.Replace("*", ".*");
			_regExpression = _regExpression.Replace("?", ".");
			_regExpression = _regExpression.Trim ();
			if (_regExpression == ".*") {
				_regExpression = string.Empty;
			}
			grid.FilterRefresh ();
		}
		bool IsMatch(Share share) {
			try {
				// The pattern is anchored only at the start, so "FR" matches any ISIN beginning
				// with FR. An invalid pattern throws, and that counts as no match.
				return Regex.IsMatch (share.Isin, "^" + _regExpression, RegexOptions.Singleline | RegexOptions.IgnoreCase);
			} catch {
				return false;
			}
		}

		void cbRandomUpdates_CheckedChanged(object sender, EventArgs e) {
			if (cbRandomUpdates.Checked) {
				_timer.Start ();
			} else {
				_timer.Stop ();
			}
		}

		void OnRandomUpdate(object sender, EventArgs e) {
			btnUpdatePrice_Click (this, EventArgs.Empty);
		}

		void btnInspector_Click(object sender, EventArgs e) {
			// Each click opens a new, non-modal inspector owned by this form.
			new InspectorForm ().Show (this);
		}
	}
}
