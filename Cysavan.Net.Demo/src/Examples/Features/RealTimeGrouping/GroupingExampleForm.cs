/*
 * Shows a grid of 40 stock-like feeds whose prices and states change at random on a fast timer,
 * while the user groups, filters and sorts the rows live. The constructor builds the controls and
 * wires their events, fills the feed list, binds it to the grid, starts the timer, and then sets
 * the inputs. Setting the inputs fires their change handlers, so the filter and grouping are
 * already in place before the control is first shown. The filter handlers store a name pattern and
 * a change threshold in fields that OnFilterRow reads each time the grid refreshes its filter. The
 * grid's paint and row-update events add tinting, icons, sparklines, flash highlights and group
 * counts on top of the bound data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Properties;

namespace Cysavan.Net.Demo.Examples.Features.RealTimeGrouping
{
    [Example("Realtime grouping, sorting & filtering", "Features")]
    public class GroupingExampleForm : UserControl
    {
        #region Private fields

        /// <summary>
        /// Threshold parsed from tbDelta and compared with the absolute Change; it stays 0 when
        /// parsing fails, and 0 or a negative value turns the change filter off.
        /// </summary>
        private double _filterMaxVariation;
        /// <summary>
        /// Regex built from the wildcard text in tbFilter and anchored at the start in OnFilterRow;
        /// it is null until tbFilter first raises TextChanged.
        /// </summary>
        private string _filterNamePattern;
        private Panel panel1;
        private Grid grid;
        private RadioButton rbGroupByState;
        private RadioButton rbGroupByIndustry;
        private RadioButton rbUngroup;
        private TextBox tbFilter;
        private TextBox tbDelta;
        private CheckBox cbMaxChange;
        private ExampleDescription pnlTop;
        private readonly Random _r = new Random();
        /// <summary>
        /// A Windows Forms timer, so Tick and every feed mutation it drives run on the UI thread,
        /// along with the grid events those mutations raise.
        /// </summary>
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Bound to the grid as its data source and filled only in CreateData; the update methods
        /// index it with _r.Next(Count), so it must never be empty.
        /// </summary>
        private readonly List<InstrumentFeed> _feeds = new List<InstrumentFeed>();
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public GroupingExampleForm()
        {
            InitializeComponent();

            // The list is complete before the grid receives it as its data source.
            CreateData();

            grid.DataSource = _feeds;
            // OnFilterRow returns true for a row that should be filtered out.
            grid.Filter = new Ui.Filter(OnFilterRow);

            // At 10 ms per tick, each tick moves one bid or ask and one last price, and about one
            // tick in ten also changes a state.
            _timer.Interval = 10;
            _timer.Tick += (e, r) => UpdateData();
            _timer.Start();

            // These assignments fire OnFilterTextChanged and OnDeltaTextChanged, which were wired
            // in InitializeComponent. "*" becomes ".*", which matches every name. "1" sets the
            // threshold to 1.0, but that threshold has no effect until cbMaxChange is checked.
            tbFilter.Text = "*";
            tbDelta.Text = "1";
            // Fires OnRbGroupByStateCheckedChanged, which groups by State and hides the State
            // column. The sort line below then orders that column descending.
            rbGroupByState.Checked = true;
            grid.Headers[0]["State"].SortDirection = Cysavan.Net.Ui.SortDirection.Descending;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: the text "AC*" gives the pattern "AC.*", so ACCOR is kept and AIR LIQUIDE gets
        /// true. If the name test keeps a row, the box is checked and the threshold is 1, a Change
        /// of -0.4 gives |-0.4| &lt; 1, so that row also gets true. A row whose data object is not
        /// an InstrumentFeed is never filtered out.
        /// </summary>
        private bool OnFilterRow(Row row)
        {
            var result = false;
            var f = row.DataObject as InstrumentFeed;
            if (f != null)
            {
                // An empty text box escapes to an empty pattern, which skips the name test
                // entirely.
                if (!string.IsNullOrEmpty(_filterNamePattern))
                {
                    // The pattern is anchored only at the start, so plain text without wildcards
                    // acts as a prefix match; "AC" also matches ACCOR.
                    result = !Regex.IsMatch(f.InstrumentName, "^" + _filterNamePattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                // The change test runs only for rows the name test kept.
                if (!result && cbMaxChange.Checked && _filterMaxVariation > 0)
                {
                    result = Math.Abs(f.Change) < _filterMaxVariation;
                }
            }
            return result;
        }

        private void UpdateData()
        {
            UpdateBidAsk();
            UpdateLast();
            if (_r.Next() % 10 == 0) { UpdateState(); }
        }

        /// <summary>
        /// Picks one feed and, with equal odds, sets either the bid just below Last or the ask just
        /// above it. The offset is Last divided by 500 to 999, since the upper bound of Next is
        /// exclusive. For example, Last 50 moves the bid to between 49.9 and about 49.95.
        /// Quantities fall in 1 to 49.
        /// </summary>
        private void UpdateBidAsk()
        {
            var f = _feeds[_r.Next(_feeds.Count)];
            if (_r.Next() % 2 == 0)
            {
                // Update bid and bidQty
                f.Bid = f.Last - f.Last * (1f / _r.Next(500, 1000));
                f.BidQty = _r.Next(1, 50);
            }
            else
            {
                // Update ask and askQty
                f.Ask = f.Last + (f.Last) * (1f / (_r.Next(500, 1000)));
                f.AskQty = _r.Next(1, 50);
            }
        }

        /// <summary>
        /// rnd is in 0..99: values 6..99 set Ok (94 values), 3..5 set PartialOk and 0..2 set Nok (3
        /// values each).
        /// </summary>
        private void UpdateState()
        {
            var f = _feeds[_r.Next(_feeds.Count)];
            var rnd = _r.Next(100);
            if (rnd > 5)
            {
                f.State = FeedState.Ok;
            }
            else
                f.State = rnd > 2 ? FeedState.PartialOk : FeedState.Nok;
        }

        /// <summary>
        /// Random walk: Last moves up or down by Last/500 to Last/999 and is floored at half of
        /// Open. For example, ACCOR with Open 22.96 can never fall below 11.48.
        /// </summary>
        private void UpdateLast()
        {
            var f = _feeds[_r.Next(_feeds.Count)];
            var var = f.Last*(1f/(_r.Next(500, 1000)));
            var = _r.Next()%2 == 0 ? var : -var;
            f.Last = Math.Max(f.Last + var, f.Open/2.0);
            f.LastQty = _r.Next(1, 50);
        }

        /// <summary>
        /// Blends a faint tint (alpha 30) into the bid, ask and last-price columns. It also
        /// replaces the History text with a sparkline, puts a direction arrow on Last and a colored
        /// ball instead of text on State, and shades Change green or red by its sign.
        /// </summary>
        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            // Cells without a row, such as header-like cells, get no custom painting.
            var row = e.Cell.Row != null ? (InstrumentFeed) e.Cell.Row.DataObject : null;

            if (e.Cell.Column != null && row != null)
            {
                if (e.Cell.Column.Id == "Bid" || e.Cell.Column.Id == "BidQty")
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Cell.Appearance.BackColor, Color.FromArgb(30, Color.DarkRed));

                if (e.Cell.Column.Id == "Ask" || e.Cell.Column.Id == "AskQty")
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Cell.Appearance.BackColor, Color.FromArgb(30, Color.DarkBlue));

                if (e.Cell.Column.Id == "Last" || e.Cell.Column.Id == "LastQty" || e.Cell.Column.Id == "Change")
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Cell.Appearance.BackColor, Color.FromArgb(30, Color.DarkGreen));

                if (e.Cell.Column.Id == "History")
                {
                    // The background is painted first without the text, then the
                    // background part is cleared so the grid does not paint over the sparkline
                    // drawn next.
                    e.Parts &= ~PaintPart.Text;
                    // The background is painted here with the current tint, before the sparkline
                    // is drawn over it.
                    e.PaintBackground();

                    e.Parts &= ~PaintPart.Background;
                    DrawHistory((IList<double>) e.Cell.Value, e.Cell.VirtualBounds, e.Graphics);
                }

                if (e.Cell.Column.Id == "Last")
                {
                    // The arrow is up when Last rose above PrevLast, down when it fell, and absent
                    // when the two are equal.
                    e.Image = row.PrevLast < row.Last ? Resources.arrow_up_green : row.PrevLast > row.Last ? Resources.arrow_down_red : null;
                    e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
                }

                if (e.Cell.Column.Id == "State")
                {
                    // No default branch, so a state outside the three cases keeps whatever image
                    // the event already carried.
                    switch ((FeedState)e.Cell.Value)
                    {
                        case FeedState.Ok:
                            e.Image = Resources.bullet_ball_glass_green;
                            break;
                        case FeedState.Nok:
                            e.Image = Resources.bullet_ball_glass_red;
                            break;
                        case FeedState.PartialOk:
                            e.Image = Resources.bullet_ball_glass_yellow;
                            break;
                    }
                    e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
                    e.Parts &= ~PaintPart.Text;
                }

                if (e.Cell.Column.Id == "Change")
                {
                    var change = (double)e.Cell.Value;
                    // A zero change reuses the cell's own colors, so only a positive or negative
                    // change shifts the shade.
                    var blendColor = change>0 ? Color.FromArgb(128, Color.DarkGreen) : change<0 ? Color.FromArgb(128, Color.DarkRed) : e.Appearance.BackColor;
                    var blendColorEnd = change>0 ? Color.FromArgb(128, Color.DarkGreen) : change<0 ? Color.FromArgb(128, Color.DarkRed) : e.Appearance.GradientEndBackColor;
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, blendColor);
                    // The end color is blended from BackColor, which has already been updated on
                    // the line above, not from the original gradient end color.
                    e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, blendColorEnd);
                }
            }
        }

        /// <summary>
        /// Flashes changed cells for grid.Highlighting.Interval, which is 0.5 s with fading off.
        /// Last and LastQty flash green or red by direction, Change by sign, and State by its
        /// value. Bid and ask fields use a fixed 500 ms orange flash instead.
        /// </summary>
        private void OnRowUpdated(object sender, GridRowUpdateEventArgs e)
        {
            if (e.DataField != null)
            {
                InstrumentFeed feed;
                if (e.DataField.Id == "Last" || e.DataField.Id == "LastQty")
                {
                    feed = e.Row != null ? (InstrumentFeed) e.Row.DataObject : null;
                    // An unchanged price (PrevLast equal to Last) gets no flash.
                    if (feed != null && feed.PrevLast < feed.Last)
                        e.Row[e.DataField.Id].Highlight(grid.Highlighting.Interval, Color.FromArgb(128, Color.Green));
                    else if (feed != null && feed.PrevLast > feed.Last)
                        e.Row[e.DataField.Id].Highlight(grid.Highlighting.Interval, Color.FromArgb(128, Color.Red));
                }

                if (e.DataField.Id == "Change")
                {
                    feed = e.Row != null ? (InstrumentFeed) e.Row.DataObject : null;
                    if (feed != null)
                    {
                        var val = (double) e.Row[e.DataField.Id].Value;
                        // A zero change takes the red branch, because only val > 0 selects green.
                        e.Row[e.DataField.Id].Highlight(grid.Highlighting.Interval, Color.FromArgb(128, val > 0 ? Color.DarkGreen : Color.DarkRed));
                    }
                }

                if (e.DataField.Id == "State")
                {
                    var stateFeed = e.Row != null ? (InstrumentFeed) e.Row.DataObject : null;
                    if (stateFeed != null)
                    {
                        // Starts as green, so a state outside the listed cases still flashes
                        // green.
                        var c = Color.FromArgb(128, Color.DarkGreen);
                        switch ((FeedState)e.Row[e.DataField.Id].Value)
                        {
                            case FeedState.Ok:
                                c = Color.FromArgb(128, Color.DarkGreen);
                                break;
                            case FeedState.PartialOk:
                                c = Color.FromArgb(128, Color.DarkOrange);
                                break;
                            case FeedState.Nok:
                                c = Color.FromArgb(128, Color.DarkRed);
                                break;
                        }
                        e.Row[e.DataField.Id].Highlight(grid.Highlighting.Interval, c);
                    }
                }

                if (e.DataField.Id == "Bid" || e.DataField.Id == "Ask" || e.DataField.Id == "BidQty" || e.DataField.Id == "AskQty")
                {
                    e.Row[e.DataField.Id].Highlight(TimeSpan.FromMilliseconds(500), Color.FromArgb(128, Color.Orange));
                }

            }
        }

        /// <summary>
        /// Appends the visible and total child counts to the group caption. For example, 5 of 12
        /// children passing the filter gives ", Total instruments: 5/12", and when all 12 are
        /// visible it gives ", Total instruments: 12".
        /// </summary>
        private void OnPaintGroupRow(object sender, PaintGroupRowEventArgs e)
        {
            var childCount = e.Row.Children.Count;
            var visibleCount = e.Row.VisibleChildren.Count;
            e.Text += childCount != visibleCount
                ? string.Format(", Total instruments: {0}/{1}", visibleCount, childCount)
                : string.Format(", Total instruments: {0}", childCount);

            // Only groups keyed by a FeedState, that is when grouping by State, get the gradient
            // and ball. Other groupings keep the default look.
            if(e.Value is FeedState)
            {
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientDirection = GradientDirection.ToRight;
                switch ((FeedState)e.Value)
                {
                    case FeedState.Ok:
                        e.Appearance.BackColor = Color.FromArgb(212, 247, 232);
                        e.Appearance.GradientEndBackColor = Color.FromArgb(167, 239, 211);
                        e.Image = Resources.bullet_ball_glass_green;
                        break;
                    case FeedState.PartialOk:
                        e.Appearance.BackColor = Color.FromArgb(247, 232, 212);
                        e.Appearance.GradientEndBackColor = Color.FromArgb(239, 211, 167);
                        e.Image = Resources.bullet_ball_glass_yellow;
                        break;
                    case FeedState.Nok:
                        e.Appearance.BackColor = Color.FromArgb(247, 212, 232);
                        e.Appearance.GradientEndBackColor = Color.FromArgb(239, 167, 211);
                        e.Image = Resources.bullet_ball_glass_red;
                        break;
                }
            }
        }

        private void OnPaintGroupPanel(object sender, PaintGroupPanelEventArgs e)
        {
            // Adds the Text part so the group panel's text is painted.
            e.Parts |= PaintPart.Text;
        }

        /// <summary>
        /// Turns the user's wildcards into a regex. Regex.Escape makes every character literal, for
        /// example the dot in "ESSILOR INTL.". The escaped "\*" and "\?" are then turned back into
        /// ".*" and ".". Example: "A?C*" becomes "A.C.*".
        /// </summary>
        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            _filterNamePattern = Regex.Escape(tbFilter.Text);
            _filterNamePattern = _filterNamePattern.Replace("\\*", ".*");
            _filterNamePattern = _filterNamePattern.Replace("\\?", ".");
            grid.FilterRefresh();
        }

        private void OnDeltaTextChanged(object sender, EventArgs e)
        {
            var s = tbDelta.Text;
            // Accepts a comma as the decimal mark, so "0,5" parses as 0.5 under the invariant
            // culture.
            s = s.Replace(",", ".");
            if (!double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _filterMaxVariation))
            {
                _filterMaxVariation = 0;
            }
            grid.FilterRefresh();
        }

        private void OnCbMaxChangeCheckedChanged(object sender, EventArgs e)
        {
            // OnFilterRow reads cbMaxChange.Checked directly, so a refresh is all this handler
            // needs to do.
            grid.FilterRefresh();
        }

        /// <summary>
        /// Clears every grouped column and shows all columns again, including a column hidden by an
        /// earlier grouping.
        /// </summary>
        private void OnCbUngroupCheckedChanged(object sender, EventArgs e)
        {
            grid.Headers[0].GroupedColumns.Clear();
            foreach (var c in grid.Headers[0])
                c.Visible = true;
        }

        /// <summary>
        /// The handler does not test Checked, so it also runs when this button is being unchecked.
        /// Each grouping handler starts from an ungrouped layout with all columns visible.
        /// </summary>
        private void OnRbGroupByStateCheckedChanged(object sender, EventArgs e)
        {
            grid.Headers[0].GroupedColumns.Clear();
            foreach (var c in grid.Headers[0])
                c.Visible = true;
            // The grouped column is hidden because its value already appears in the group rows.
            grid.Headers[0]["State"].Grouped = true;
            grid.Headers[0]["State"].Visible = false;
        }

        private void OnGroupByIndustryCheckedChanged(object sender, EventArgs e)
        {
            grid.Headers[0].GroupedColumns.Clear();
            foreach (var c in grid.Headers[0])
                c.Visible = true;
            grid.Headers[0]["Industry"].Grouped = true;
            grid.Headers[0]["Industry"].Visible = false;
        }

        /// <summary>
        /// Adds a fixed set of 40 feeds; the list is never changed afterwards.
        /// </summary>
        private void CreateData()
        {
            _feeds.Add(new InstrumentFeed("ACCOR", "FR0000120404", "AC", "Hotel", 22.96, 546, 23.20));
            _feeds.Add(new InstrumentFeed("AIR LIQUIDE", "FR0000120073", "AI", "Chemical Industry", 84.99, 54, 84.16));
            _feeds.Add(new InstrumentFeed("ALCATEL-LUCENT", "FR0000130007", "ALU", "Telecommunications", 2.0870, 1032, 2.0880));
            _feeds.Add(new InstrumentFeed("ALSTOM", "FR0010220475", "ALO", "Industrial Materials", 36.135, 1000, 36.425));
            _feeds.Add(new InstrumentFeed("ARCELORMITTAL", "LU0323134006", "MT", "Steel industry", 22.81, 3645, 22.485));
            _feeds.Add(new InstrumentFeed("AXA", "FR0000120628", "CS", "Insurance Brokers", 12.695, 6532, 12.705));
            _feeds.Add(new InstrumentFeed("BNP PARIBAS ACT.A", "FR0000131104", "BNP", "Banking industry", 46.835, 650, 46.62));
            _feeds.Add(new InstrumentFeed("BOUYGUES", "FR0000120503", "EN", "Heavy Construction", 30.785, 65, 30.77));
            _feeds.Add(new InstrumentFeed("CAP GEMINI", "FR0000125338", "CAP", "Computer Software and Services", 36.275, 694, 36.195));
            _feeds.Add(new InstrumentFeed("CARREFOUR", "FR0000120172", "CA", "Supermarket Consolidation", 34.86, 368, 34.535));
            _feeds.Add(new InstrumentFeed("CREDIT AGRICOLE", "FR0000045072", "ACA", "Banking industry", 8.872, 3540, 8.869));
            _feeds.Add(new InstrumentFeed("DANONE", "FR0000120644", "BN", "Food & Beverage", 45.365, 93, 44.790));
            _feeds.Add(new InstrumentFeed("DEXIA", "BE0003796134", "DEXB", "Banking industry", 3.11, 1360, 3.154));
            _feeds.Add(new InstrumentFeed("EADS", "NL0000235190", "EAD", "Aerospace & Defense", 16.515, 1035, 16.30));
            _feeds.Add(new InstrumentFeed("EDF", "FR0010242511", "EDF", "Electric Utilities", 30.445, 650, 30.155));
            _feeds.Add(new InstrumentFeed("ESSILOR INTL.", "FR0000121667", "EI", "Medical Instruments & Supplies", 49.705, 469, 49.370));
            _feeds.Add(new InstrumentFeed("FRANCE TELECOM", "FR0000133308", "FTE", "Telecommunications", 14.85, 65, 14.650));
            _feeds.Add(new InstrumentFeed("GDF SUEZ", "FR0010208488", "GSZ", "Gas", 24.66, 87, 24.190));
            _feeds.Add(new InstrumentFeed("L'OREAL", "FR0000120321", "OR", "Personal Products", 83.04, 981, 82.50));
            _feeds.Add(new InstrumentFeed("LAFARGE", "FR0000120537", "LG", "Building Materials", 40.355, 64, 39.825));
            _feeds.Add(new InstrumentFeed("LAGARDERE S.C.A.", "FR0000130213", "MMB", "Publishing - Books", 25.735, 94, 25.595));
            _feeds.Add(new InstrumentFeed("LVMH", "FR0000121014", "MC", "Apparel - Clothing", 89.03, 84, 88.92));
            _feeds.Add(new InstrumentFeed("MICHELIN", "FR0000121261", "ML", "Tires", 58.30, 14, 58.43));
            _feeds.Add(new InstrumentFeed("PERNOD RICARD", "FR0000120693", "RI", "Beverages - Wineries & Distillers", 63.33, 5, 62.99));
            _feeds.Add(new InstrumentFeed("PEUGEOT", "FR0000121501", "UG", "Auto Makers", 23.435, 47, 23.56));
            _feeds.Add(new InstrumentFeed("PPR", "FR0000121485", "PP", "Retail", 98.72, 36, 98.50));
            _feeds.Add(new InstrumentFeed("RENAULT", "FR0000131906", "RNO", "Auto Makers", 33.42, 41, 33.59));
            _feeds.Add(new InstrumentFeed("SAINT GOBAIN", "FR0000125007", "SGO", "Building Materials", 31.455, 32, 31.01));
            _feeds.Add(new InstrumentFeed("SANOFI-AVENTIS", "FR0000120578", "SAN", "Drug Manufacturers - Major", 48.25, 12, 47.26));
            _feeds.Add(new InstrumentFeed("SCHNEIDER ELECTRIC", "FR0000121972", "SU", "Industrial Electrical Equipment", 84.94, 43, 85.01));
            _feeds.Add(new InstrumentFeed("SOCIETE GENERALE", "FR0000130809", "GLE", "Banking industry", 35.97, 73, 35.795));
            _feeds.Add(new InstrumentFeed("STMICROELECTRONICS", "NL0000226223", "STM", "Industrial Electrical Equipment", 6.649, 184, 6.621));
            _feeds.Add(new InstrumentFeed("SUEZ ENVIRONNEMENT", "FR0010613471", "SEV", "Water", 13.82, 73, 13.935));
            _feeds.Add(new InstrumentFeed("TECHNIP", "FR0000131708", "TEC", "Oil & Gas", 47.72, 6, 47.615));
            _feeds.Add(new InstrumentFeed("TOTAL", "FR0000120271", "FP", "Oil & Gas", 38.09, 87, 37.905));
            _feeds.Add(new InstrumentFeed("UNIBAIL-RODAMCO", "FR0000124711", "UL", "Real Estate Investment Trust (REIT)", 135.55, 13, 134.15));
            _feeds.Add(new InstrumentFeed("VALLOUREC", "FR0000120354", "VK", "Industrial Equipment & Components", 75.91, 64, 75.82));
            _feeds.Add(new InstrumentFeed("VEOLIA ENVIRON.", "FR0000124141", "VIE", "Water", 19.42, 9, 19.42));
            _feeds.Add(new InstrumentFeed("VINCI", "FR0000125486", "DG", "Heavy Construction", 35.005, 16, 34.70));
            _feeds.Add(new InstrumentFeed("VIVENDI", "FR0000127771", "VIV", "Media & Entertainment", 17.285, 21, 17.155));
        }

        /// <summary>
        /// Draws one blue polyline scaled to the cell height, with index 0 at the right edge and
        /// each later value stepping Width/40 pixels to the left. At most about 40 values fit
        /// inside the cell, and any beyond that go past its left edge.
        /// </summary>
        private static void DrawHistory(IList<double> list, Rectangle bounds, Graphics graphics)
        {
            if (list != null && list.Count > 0 && bounds.Height > 0)
            {
                double min = 0, max = 0;
                foreach (var o in list)
                {
                    var v = (double)o;
                    // min starts at 0 and is replaced by the first value while it is not positive,
                    // so for positive prices min ends as the smallest value. max is never below 0.
                    min = min > 0 ? Math.Min(min, v) : v;
                    max = Math.Max(max, v);
                }

                // delta is the value per pixel. Example: min 20, max 24 and height 20 give 0.2, so
                // v = 22 maps to 22-20 = 2, 2/0.2 = 10, minus 1 gives y 9, and v = 20 maps to -1,
                // which is clamped to 0. A flat list gives delta 0 and a line at mid-height.
                var delta = (max - min)/bounds.Height;
                var points = new List<Point>();
                for (var i = 0; i < list.Count; i++)
                {
                    var v = list[i];
                    // Screen y grows downward, so larger values are drawn lower in the cell.
                    var y = delta > 0 ? (int) ((v - min)/delta) - 1 : bounds.Height/2;
                    y = Math.Max(0, y);
                    var y1 = bounds.Y + y;
                    // Integer arithmetic: with Width 70, points land at Right-1, Right-3, Right-5
                    // and so on.
                    var x1 = bounds.Right - (i + 1)*bounds.Width/40;
                    // An extra anchor point at the right edge ensures DrawLines gets at least two
                    // points even for a single value.
                    if (points.Count == 0) points.Add(new Point(bounds.Right, y1));
                    points.Add(new Point(x1, y1));
                }

                using (var p = new Pen(Color.Blue))
                {
                    graphics.DrawLines(p, points.ToArray());
                }
            }
        }

        #endregion

        #region Component designer code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in components, so it is disposed here, which stops the ticks
                // that mutate feeds.
                _timer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the description panel, the input panel and the grid with 12 columns whose Ids are
        /// the keys used by the handlers above, and wires all events. Controls are added grid first
        /// and pnlTop last; Windows Forms docks in reverse z-order, so pnlTop and panel1 stack at
        /// the top and the grid fills the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            var header1 = new Cysavan.Net.Ui.Header();
            var col1 = new Cysavan.Net.Ui.Column();
            var col2 = new Cysavan.Net.Ui.Column();
            var col3 = new Cysavan.Net.Ui.Column();
            var col4 = new Cysavan.Net.Ui.Column();
            var col5 = new Cysavan.Net.Ui.Column();
            var col6 = new Cysavan.Net.Ui.Column();
            var col7 = new Cysavan.Net.Ui.Column();
            var col8 = new Cysavan.Net.Ui.Column();
            var col9 = new Cysavan.Net.Ui.Column();
            var col10 = new Cysavan.Net.Ui.Column();
            var col11 = new Cysavan.Net.Ui.Column();
            var col12 = new Cysavan.Net.Ui.Column();
            var resources1 = new System.ComponentModel.ComponentResourceManager(typeof(GroupingExampleForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbDelta = new System.Windows.Forms.TextBox();
            this.cbMaxChange = new System.Windows.Forms.CheckBox();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.rbGroupByState = new System.Windows.Forms.RadioButton();
            this.rbGroupByIndustry = new System.Windows.Forms.RadioButton();
            this.rbUngroup = new System.Windows.Forms.RadioButton();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            var label1 = new System.Windows.Forms.Label();
            var lbFilter = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // lbFilter
            // 
            lbFilter.AutoSize = true;
            lbFilter.Location = new System.Drawing.Point(166, 7);
            lbFilter.Name = "lbFilter";
            lbFilter.Size = new System.Drawing.Size(75, 13);
            lbFilter.TabIndex = 3;
            lbFilter.Text = "Filter by name:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(label1);
            this.panel1.Controls.Add(this.tbDelta);
            this.panel1.Controls.Add(this.cbMaxChange);
            this.panel1.Controls.Add(this.tbFilter);
            this.panel1.Controls.Add(lbFilter);
            this.panel1.Controls.Add(this.rbGroupByState);
            this.panel1.Controls.Add(this.rbGroupByIndustry);
            this.panel1.Controls.Add(this.rbUngroup);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 53);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(711, 69);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(461, 33);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(15, 13);
            label1.TabIndex = 8;
            label1.Text = "%";
            // 
            // tbDelta
            // 
            this.tbDelta.Location = new System.Drawing.Point(309, 29);
            this.tbDelta.Name = "tbDelta";
            this.tbDelta.Size = new System.Drawing.Size(146, 20);
            this.tbDelta.TabIndex = 7;
            this.tbDelta.TextChanged += new System.EventHandler(this.OnDeltaTextChanged);
            // 
            // cbMaxChange
            // 
            this.cbMaxChange.AutoSize = true;
            this.cbMaxChange.Location = new System.Drawing.Point(169, 29);
            this.cbMaxChange.Name = "cbMaxChange";
            this.cbMaxChange.Size = new System.Drawing.Size(124, 17);
            this.cbMaxChange.TabIndex = 6;
            this.cbMaxChange.Text = "Filter by Max change";
            this.cbMaxChange.UseVisualStyleBackColor = true;
            this.cbMaxChange.CheckedChanged += new System.EventHandler(this.OnCbMaxChangeCheckedChanged);
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(309, 6);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(168, 20);
            this.tbFilter.TabIndex = 4;
            this.tbFilter.TextChanged += new System.EventHandler(this.OnFilterTextChanged);
            // 
            // rbGroupByState
            // 
            this.rbGroupByState.AutoSize = true;
            this.rbGroupByState.Location = new System.Drawing.Point(12, 23);
            this.rbGroupByState.Name = "rbGroupByState";
            this.rbGroupByState.Size = new System.Drawing.Size(94, 17);
            this.rbGroupByState.TabIndex = 2;
            this.rbGroupByState.TabStop = true;
            this.rbGroupByState.Text = "Group by state";
            this.rbGroupByState.UseVisualStyleBackColor = true;
            this.rbGroupByState.CheckedChanged += new System.EventHandler(this.OnRbGroupByStateCheckedChanged);
            // 
            // rbGroupByIndustry
            // 
            this.rbGroupByIndustry.AutoSize = true;
            this.rbGroupByIndustry.Location = new System.Drawing.Point(12, 40);
            this.rbGroupByIndustry.Name = "rbGroupByIndustry";
            this.rbGroupByIndustry.Size = new System.Drawing.Size(107, 17);
            this.rbGroupByIndustry.TabIndex = 1;
            this.rbGroupByIndustry.TabStop = true;
            this.rbGroupByIndustry.Text = "Group by industry";
            this.rbGroupByIndustry.UseVisualStyleBackColor = true;
            this.rbGroupByIndustry.CheckedChanged += new System.EventHandler(this.OnGroupByIndustryCheckedChanged);
            // 
            // rbUngroup
            // 
            this.rbUngroup.AutoSize = true;
            this.rbUngroup.Location = new System.Drawing.Point(12, 6);
            this.rbUngroup.Name = "rbUngroup";
            this.rbUngroup.Size = new System.Drawing.Size(121, 17);
            this.rbUngroup.TabIndex = 0;
            this.rbUngroup.TabStop = true;
            this.rbUngroup.Text = "Ungroup all columns";
            this.rbUngroup.UseVisualStyleBackColor = true;
            this.rbUngroup.CheckedChanged += new System.EventHandler(this.OnCbUngroupCheckedChanged);
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            // 
            // col1
            // 
            col1.Id = "InstrumentName";
            col1.Name = "Name";
            col1.Width = 140;
            // 
            // col2
            // 
            col2.Id = "Industry";
            col2.Name = "Industry";
            col2.Width = 180;
            // 
            // col3
            // 
            col3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col3.Id = "State";
            col3.Name = "State";
            col3.Width = 60;
            // 
            // col4
            // 
            col4.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col4.Id = "BidQty";
            col4.Name = "Bid qty";
            col4.Width = 50;
            // 
            // col5
            // 
            col5.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col5.Id = "Bid";
            col5.Name = "Bid";
            col5.Width = 50;
            // 
            // col6
            // 
            col6.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col6.Id = "Ask";
            col6.Name = "Ask";
            col6.Width = 50;
            // 
            // col7
            // 
            col7.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col7.Id = "AskQty";
            col7.Name = "Ask qty";
            col7.Width = 50;
            // 
            // col8
            // 
            col8.Id = "History";
            col8.Name = "History";
            col8.Width = 70;
            // 
            // col9
            // 
            col9.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col9.Id = "Last";
            col9.Name = "Last";
            col9.Width = 55;
            // 
            // col10
            // 
            col10.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col10.Id = "LastQty";
            col10.Name = "Last qty";
            col10.Width = 50;
            // 
            // col11
            // 
            col11.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col11.Id = "Change";
            col11.Name = "% Change";
            col11.Width = 55;
            // 
            // col12
            // 
            col12.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col12.Id = "Open";
            col12.Name = "Open";
            col12.Width = 50;
            // 
            // header1
            // 
            header1.Columns.Add(col1);
            header1.Columns.Add(col2);
            header1.Columns.Add(col3);
            header1.Columns.Add(col4);
            header1.Columns.Add(col5);
            header1.Columns.Add(col6);
            header1.Columns.Add(col7);
            header1.Columns.Add(col8);
            header1.Columns.Add(col9);
            header1.Columns.Add(col10);
            header1.Columns.Add(col11);
            header1.Columns.Add(col12);
            header1.GroupingEnabled = true;
            this.grid.Headers.Add(header1);
            this.grid.Highlighting.Fading = false;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:00.5000000");
            this.grid.Location = new System.Drawing.Point(0, 122);
            this.grid.Name = "grid";
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(711, 318);
            this.grid.TabIndex = 1;
            this.grid.Text = "grid1";
            this.grid.Theme = Theme.Chrome;
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/RealTimeGrouping/index.html";
            this.pnlTop.HelpTitle = "Realtime grouping, sorting & filtering";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(711, 53);
            this.pnlTop.TabIndex = 8;
            this.pnlTop.Text = resources1.GetString("pnlTop.Text");
            this.grid.PaintGroupPanel += new System.EventHandler<Cysavan.Net.Ui.PaintGroupPanelEventArgs>(this.OnPaintGroupPanel);
            this.grid.RowUpdated += new System.EventHandler<Cysavan.Net.Ui.GridRowUpdateEventArgs>(this.OnRowUpdated);
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid.PaintGroupRow += new System.EventHandler<Cysavan.Net.Ui.PaintGroupRowEventArgs>(this.OnPaintGroupRow);
            // 
            // GroupingExampleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlTop);
            this.Name = "GroupingExampleForm";
            this.Size = new System.Drawing.Size(711, 440);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
