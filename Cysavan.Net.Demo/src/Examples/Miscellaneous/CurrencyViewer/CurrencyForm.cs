/*
 * Shows a matrix of exchange rates between every pair of currencies and randomly changes rates on
 * a timer. CreateData builds the USD rates and derives all cross rates from them. The constructor
 * then adds one column per currency and one CurrencyRow per rate object, and starts the timer that
 * drives UpdateRate. The paint handlers colour the cells above the diagonal, below it and on it
 * differently. With the hot-cell option on, they tint the cell under the cursor along with its row
 * and column; with the mirror option also on, they tint the cell for the reverse pair as well.
 * RowUpdated flashes a changed cell green or red.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;

#endregion

namespace Cysavan.Net.Demo.Examples.Miscellaneous.CurrencyViewer
{
    using Appearance = Ui.Appearance;
    using Theming;
    using Formats;
    using Properties;
    using Internal;

    [Example("Currency Viewer", "Miscellaneous")]
    public class CurrencyForm : UserControl
    {
        private Grid grid;
        private Panel panel1;
        private CheckBox cbImages;
        private CheckBox cbMirroir;
        private CheckBox cbHighlightCell;
        private CheckBox cbRefresh;
        private CheckBox cbHighlighting;
        private ExampleDescription pnlTop;
        /// <summary>
        /// Used for cells whose column's enum value is below the row's visible index.
        /// </summary>
        private readonly Appearance _bottomLeft = new Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
        /// <summary>
        /// The hot colours are semi-transparent and are alpha-blended over the colours already set,
        /// so blends applied in turn build up.
        /// </summary>
        private readonly Color _hotCellColor = Color.FromArgb(70, Color.Blue);
        private readonly Color _hotMirroredCellColor = Color.FromArgb(120, Color.Orange);
        private readonly Color _hotMirroredRowColumnColor = Color.FromArgb(40, Color.Orange);
        private readonly Color _hotMirroredSelectorColor = Color.FromArgb(120, Color.Orange);
        private readonly Color _hotRowColumnColor = Color.FromArgb(40, Color.Blue);
        private readonly Color _hotSelectorColor = Color.FromArgb(120, Color.Blue);
        private readonly Random _r = new Random();
        /// <summary>
        /// Keyed by currency. Each CurrencyRate is indexed by the target currency. The enum values
        /// are used as indexes (UpdateRate, GetMirroredCell, OnPaintCell), so they are assumed to
        /// run from 0 to Count-1.
        /// </summary>
        private readonly Dictionary<CurrencyType, CurrencyRate> _rates = new Dictionary<CurrencyType, CurrencyRate>();
        /// <summary>
        /// Declared without the designer's components container, so Dispose must release it
        /// explicitly.
        /// </summary>
        private readonly Timer _timer = new Timer();
        private readonly Appearance _topRight = new Appearance(Color.Black, Color.FromArgb(255, 253, 242), true, Color.FromArgb(255, 249, 209), GradientDirection.Vertical);
        private IContainer components;

        /// <summary>
        /// The order matters: CreateData fills _rates before PopulateGrid reads it, and columns
        /// exist before rows so each row gets a cell per currency id. AdjustColumns runs last so it
        /// can size the columns to the content.
        /// </summary>
        public CurrencyForm()
        {
            InitializeComponent();
            CreateData();

            Header main = grid.Headers[0];
            foreach (CurrencyType s in Enum.GetValues(typeof(CurrencyType)))
            {
                // The column id is the enum name; the handlers turn it back into a CurrencyType
                // with Enum.Parse.
                Column c = new Column(s.ToString(), s.ToString(), 50, ContentAlignment.MiddleCenter, true, true);
                // Shows at most three decimals, so 1.0376996 is displayed as 1.038.
                c.Format = new StringFormat("0.###");
                c.Sortable = false;
                c.Editable = false;
                main.Add(c);
            }
            PopulateGrid();
            grid.Headers[0].AdjustColumns(true, false);

            _timer.Tick += (e, r) => UpdateRate();
            // A WinForms timer ticks on the UI thread, so UpdateRate never runs at the same time
            // as painting.
            _timer.Interval = 1;
            _timer.Start();
        }

        /// <summary>
        /// Picks a random ordered pair and moves its rate by 1/399 to 1/200 (about 0.25% to 0.5%),
        /// up or down with equal chance. For example, a rate of 1.0377 with a draw of 250 and a
        /// minus sign becomes 1.0377 × 0.996 ≈ 1.0335. When both picks are the same currency,
        /// nothing changes.
        /// </summary>
        public void UpdateRate()
        {
            CurrencyType from = (CurrencyType) Enum.ToObject(typeof(CurrencyType), _r.Next(_rates.Count));
            CurrencyType to = (CurrencyType) Enum.ToObject(typeof(CurrencyType), _r.Next(_rates.Count));

            if (!Equals(from, to))
            {
                double current = _rates[from][to].Rate;
                double newvalue = 1.0 / _r.Next(200, 400);
                newvalue = (_r.Next()%2 == 0 ? newvalue : -newvalue);

                current *= (1.0 + newvalue);
                current = (current == 0 ? _rates[from][to].Rate : current);

                _rates[from][to].Rate = current;
                // Only this pair and its inverse are updated; other cross rates that go through
                // these currencies are not recalculated.
                _rates[to][from].Rate = 1.0/current;
            }
        }

        /// <summary>
        /// Seeds the USD row, then sets each rate from→to as USD→to divided by USD→from. For
        /// example, EUR→GBP = 0.6549 / 0.7781 ≈ 0.8417, and CAD→USD = 1 / 1.0377 ≈ 0.9637. A
        /// currency's rate to itself comes out as 1.
        /// </summary>
        private void CreateData()
        {
            foreach (CurrencyType currency in Enum.GetValues(typeof (CurrencyType)))
            {
                _rates.Add(currency, new CurrencyRate(currency));
            }

            _rates[CurrencyType.USD][CurrencyType.USD].Rate = 1;
            _rates[CurrencyType.USD][CurrencyType.CAD].Rate = 1.0376996274658337;
            _rates[CurrencyType.USD][CurrencyType.EUR].Rate = 0.7780890133831311;
            _rates[CurrencyType.USD][CurrencyType.GBP].Rate = 0.6549217368524461;
            _rates[CurrencyType.USD][CurrencyType.JPY].Rate = 86.986778009742524;
            _rates[CurrencyType.USD][CurrencyType.AUD].Rate = 1.1314777098891151;
            _rates[CurrencyType.USD][CurrencyType.ZAR].Rate = 7.55452478261855;
            _rates[CurrencyType.USD][CurrencyType.SEK].Rate = 7.3700114235177058;
            _rates[CurrencyType.USD][CurrencyType.CHF].Rate = 1.0515003859006415;
            _rates[CurrencyType.USD][CurrencyType.DKK].Rate = 5.7982106721865625;
            _rates[CurrencyType.USD][CurrencyType.HKD].Rate = 7.775928834699306;
            _rates[CurrencyType.USD][CurrencyType.INR].Rate = 47.265680389469208;
            _rates[CurrencyType.USD][CurrencyType.ILS].Rate = 3.8585010495122853;
            _rates[CurrencyType.USD][CurrencyType.ISK].Rate = 162.91951775822744;
            _rates[CurrencyType.USD][CurrencyType.RUB].Rate = 30.431210249231612;
            _rates[CurrencyType.USD][CurrencyType.MAD].Rate = 8.6381894354943195;

            foreach (KeyValuePair<CurrencyType, CurrencyRate> t in _rates)
            {
                CurrencyType from = t.Key;
                // The USD row is skipped, so its seeded values stay as they are.
                if (from != CurrencyType.USD)
                {
                    foreach (CurrencyType to in Enum.GetValues(typeof(CurrencyType)))
                    {
                        double fromTo = _rates[CurrencyType.USD][from].Rate;
                        double toFrom = _rates[CurrencyType.USD][to].Rate;

                        // Pairs where either USD rate is not positive are left unchanged.
                        if (fromTo > 0 && toFrom > 0)
                        {
                            t.Value[to].Rate = (toFrom/fromTo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds rows in the order _rates is enumerated; GetMirroredCell and OnPaintCell expect row
        /// n to hold the currency whose enum value is n.
        /// </summary>
        private void PopulateGrid()
        {
            foreach (KeyValuePair<CurrencyType, CurrencyRate> currency in _rates)
            {
                grid.Rows.Add(new CurrencyRow(currency.Value));
            }
        }

        /// <summary>
        /// Returns the cell for the reverse pair: the cell at row EUR, column GBP maps to row GBP,
        /// column EUR. Returns null unless both the hot-cell and mirror options are checked.
        /// </summary>
        private Cell GetMirroredCell(Cell cell)
        {
            if (cbHighlightCell.Checked && cbMirroir.Checked && cell != null && cell.Row != null && cell.Column != null && cell.Row.DataObject != null)
            {
                CurrencyType from = ((CurrencyRate) cell.Row.DataObject).MainCurrency;
                CurrencyType to = (CurrencyType) Enum.Parse(typeof (CurrencyType), cell.Column.Id);
                Row row = grid.Rows[(int) to];

                return (row != null ? row[from.ToString()] : null);
            }

            return null;
        }

        /// <summary>
        /// Repaints the cell, its row and its whole column, caption included, because the hot
        /// painting tints the full row, the full column and the selectors.
        /// </summary>
        private static void InvalidateCell(Cell cell)
        {
            if (cell != null)
            {
                cell.Invalidate();
                if (cell.Row != null)
                {
                    cell.Row.Invalidate();
                }
                if (cell.Column != null)
                {
                    cell.Column.InvalidateCells();
                    cell.Column.Invalidate();
                }
            }
        }

        /// <summary>
        /// Both the cell and its mirror are invalidated so that both the old and the new highlight
        /// get repainted.
        /// </summary>
        private void OnCellLeave(object sender, GridCellEventArgs e)
        {
            InvalidateCell(e.Cell);
            InvalidateCell(GetMirroredCell(e.Cell));
        }

        private void OnCellEnter(object sender, GridCellEventArgs e)
        {
            InvalidateCell(e.Cell);
            InvalidateCell(GetMirroredCell(e.Cell));
        }

        /// <summary>
        /// Reads the live cursor position, not the event's, and tints the caption when the cursor
        /// is within this column over a cell. Otherwise it tints the caption when the mirrored cell
        /// lies in this column.
        /// </summary>
        private void OnPaintColumnCaption(object sender, PaintColumnCaptionEventArgs e)
        {
            // Hot cells
            if (cbHighlightCell.Checked)
            {
                Point point = e.Grid.PointToClient(Cursor.Position);
                if (!(point.X < e.VisibleBounds.Left || point.X >= e.VisibleBounds.Right || e.Grid.HitTests.CellTest(point) == null))
                {
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotSelectorColor);
                    e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotSelectorColor);
                }
                else
                {
                    Cell cell = GetMirroredCell(e.Grid.HitTests.CellTest(point));
                    if (cell != null && cell.Column != null && Equals(cell.Column, e.Column))
                    {
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotMirroredSelectorColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotMirroredSelectorColor);
                    }
                }
            }
        }

        /// <summary>
        /// Tints the row selector for the hot row or the mirrored row, paints the default parts,
        /// then draws the currency name centred in the selector.
        /// </summary>
        private void OnPaintRow(object sender, PaintRowEventArgs e)
        {
            if (cbHighlightCell.Checked)
            {
                // Hot cells
                Point point = e.Grid.PointToClient(Cursor.Position);
                if (e.Row.Bounds.Contains(point) && e.Grid.HitTests.CellTest(point) != null)
                {
                    e.RowSelectorAppearance.BackColor = PaintHelper.AlphaBlend(e.RowSelectorAppearance.BackColor, _hotSelectorColor);
                    e.RowSelectorAppearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.RowSelectorAppearance.GradientEndBackColor, _hotSelectorColor);
                }
                else
                {
                    Cell cell = GetMirroredCell(e.Grid.HitTests.CellTest(point));
                    if (cell != null && cell.Row != null && cell.Row.VisibleIndex == e.Row.VisibleIndex)
                    {
                        e.RowSelectorAppearance.BackColor = PaintHelper.AlphaBlend(e.RowSelectorAppearance.BackColor, _hotMirroredSelectorColor);
                        e.RowSelectorAppearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.RowSelectorAppearance.GradientEndBackColor, _hotMirroredSelectorColor);
                    }
                }
            }

            // Clears the expansion button flag only when it is set; an XOR alone would turn it on
            // when it was off.
            e.Parts = (!e.Parts.HasFlag(PaintPart.ExpansionButton) ? e.Parts : e.Parts ^ PaintPart.ExpansionButton);
            // The default parts are painted first so the currency name drawn below ends up on top
            // of them.
            e.PaintAll();
            e.Handled = true;

            // Draw vertical grid string
            if (e.Row != null)
            {
                System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                try
                {
                    format.Alignment = StringAlignment.Center;
                    e.Graphics.DrawString(((CurrencyRate) e.Row.DataObject).MainCurrency.ToString(), grid.Headers[0].Appearance.ColumnCaptionFont, Brushes.Black, e.RowSelectorBounds, format);
                }
                finally
                {
                    if (format != null) format.Dispose();
                }
            }
        }

        /// <summary>
        /// Green when the new rate is above PrevRate, red otherwise (equal rates included); the
        /// flash lasts one second at alpha 30.
        /// </summary>
        private void OnRowUpdated(object sender, GridRowUpdateEventArgs e)
        {
            CurrencyType type = (CurrencyType) Enum.Parse(typeof (CurrencyType), e.DataField.Id);
            CurrencyRate value = (CurrencyRate) e.Row.DataObject;
            Color color = (value[type].Rate > value[type].PrevRate ? Color.Green : Color.Red);
            e.Row[e.DataField.Id].Highlight(TimeSpan.FromMilliseconds(1000), Color.FromArgb(30, color));
        }

        /// <summary>
        /// Chooses the base look by comparing the row's visible index with the column's enum value:
        /// row 1 in column 3 gets _topRight, row 3 in column 1 gets _bottomLeft, and equal values
        /// get a light blue tint. The hot-cell tints are then blended on top.
        /// </summary>
        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null)
            {
                CurrencyRate value = (CurrencyRate) e.Cell.Row.DataObject;
                CurrencyType type = (CurrencyType) Enum.Parse(typeof (CurrencyType), e.Cell.Column.Id);

                // The arrow is drawn only off the diagonal, since a currency's rate to itself does
                // not move.
                if (!Equals(type, value.MainCurrency) && cbImages.Checked)
                {
                    e.Image = (value[type].Rate > value[type].PrevRate ? Resources.arrow_up_green : Resources.arrow_down_red);
                    e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
                }

                if (e.Cell.Row.VisibleIndex < (int) type)
                {
                    e.Appearance.ForeColor = _topRight.ForeColor;
                    e.Appearance.BackColor = _topRight.BackColor;
                    e.Appearance.GradientEndBackColor = _topRight.GradientEndBackColor;
                    e.Appearance.GradientDirection = _topRight.GradientDirection;
                    e.Appearance.GradientEnabled = _topRight.GradientEnabled;
                }
                else if ((int) type < e.Cell.Row.VisibleIndex)
                {
                    e.Appearance.ForeColor = _bottomLeft.ForeColor;
                    e.Appearance.BackColor = _bottomLeft.BackColor;
                    e.Appearance.GradientEndBackColor = _bottomLeft.GradientEndBackColor;
                    e.Appearance.GradientDirection = _bottomLeft.GradientDirection;
                    e.Appearance.GradientEnabled = _bottomLeft.GradientEnabled;
                }
                else
                {
                    e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(40, Color.Blue));
                    e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(40, Color.Blue));
                }

                // Hot cells
                if (cbHighlightCell.Checked)
                {
                    Point point = e.Grid.PointToClient(Cursor.Position);
                    if (e.Cell.Row.Bounds.Contains(point))
                    {
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotRowColumnColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotRowColumnColor);
                    }
                    // Tints the column under the cursor, but only while the cursor is inside the
                    // grid and over a cell.
                    if (!(point.X <= e.Cell.VisibleBounds.Left || point.X >= e.Cell.VisibleBounds.Right || !e.Grid.ClientRectangle.Contains(point) || e.Grid.HitTests.CellTest(point) == null))
                    {
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotRowColumnColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotRowColumnColor);
                    }

                    Cell cell = GetMirroredCell(e.Grid.HitTests.CellTest(point));
                    if (cell != null && cell.Row.VisibleIndex == e.Cell.Row.VisibleIndex)
                    {
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotMirroredRowColumnColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotMirroredRowColumnColor);
                    }
                    if (cell != null && cell.Column.VisibleIndex == e.Cell.Column.VisibleIndex)
                    {
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, _hotMirroredRowColumnColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, _hotMirroredRowColumnColor);
                    }

                    Cell hot = e.Grid.HitTests.CellTest(e.Grid.PointToClient(Cursor.Position));

                    Color hotColor;
                    // The mirrored colour wins when this cell is the mirror. The frame is drawn
                    // after PaintAll so it stays visible on top of the painted cell.
                    if (Equals(e.Cell, hot) || Equals(e.Cell, cell))
                    {
                        hotColor = (Equals(e.Cell, cell) ? _hotMirroredCellColor : _hotCellColor);
                        e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, hotColor);
                        e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, hotColor);
                        e.PaintAll();
                        e.Handled = true;

                        e.Render.DrawFrame(Color.Black, e.Cell.VirtualBounds, ButtonBorderStyle.Solid, e.Graphics);
                    }
                }
            }
        }

        /// <summary>
        /// Showing or hiding the arrows changes how wide the content is, so the columns are resized
        /// before the repaint.
        /// </summary>
        private void OnImagesCheckedChanged(object sender, EventArgs e)
        {
            grid.Headers[0].AdjustColumns(true, false);
            grid.Invalidate(false);
        }

        private void OnRefreshCheckedChanged(object sender, EventArgs e)
        {
            // Turns the timer on or off, pausing or resuming rate changes.
            _timer.Enabled = cbRefresh.Checked;
        }

        private void OnHighlightingCheckedChanged(object sender, EventArgs e)
        {
            grid.Highlighting.Enabled = cbHighlighting.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The paint and cell handlers are wired here. cbMirroir and cbHighlightCell have no
        /// CheckedChanged handler; their state is read each time a paint handler runs.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header11 = new Cysavan.Net.Ui.Header();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrencyForm));
            this.grid = new Cysavan.Net.Ui.Grid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbHighlighting = new System.Windows.Forms.CheckBox();
            this.cbRefresh = new System.Windows.Forms.CheckBox();
            this.cbMirroir = new System.Windows.Forms.CheckBox();
            this.cbHighlightCell = new System.Windows.Forms.CheckBox();
            this.cbImages = new System.Windows.Forms.CheckBox();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.White);
            this.grid.Appearance.HorizontalFullSizeLines = false;
            this.grid.Appearance.HorizontalLines = true;
            this.grid.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.White);
            this.grid.Appearance.VerticalLines = true;
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);
            header11.Appearance.ColumnCaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.grid.Headers.Add(header11);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Highlighting.Color = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            this.grid.Highlighting.Fading = false;
            this.grid.Location = new System.Drawing.Point(0, 86);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.RowSelector.Width = 40;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
            this.grid.Selection.Enabled = false;
            this.grid.Size = new System.Drawing.Size(636, 239);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid1";
            this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
            this.grid.CellEnter += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellEnter);
            this.grid.RowUpdated += new System.EventHandler<Cysavan.Net.Ui.GridRowUpdateEventArgs>(this.OnRowUpdated);
            this.grid.PaintRow += new System.EventHandler<Cysavan.Net.Ui.PaintRowEventArgs>(this.OnPaintRow);
            this.grid.PaintColumnCaption += new System.EventHandler<Cysavan.Net.Ui.PaintColumnCaptionEventArgs>(this.OnPaintColumnCaption);
            this.grid.CellLeave += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellLeave);
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbHighlighting);
            this.panel1.Controls.Add(this.cbRefresh);
            this.panel1.Controls.Add(this.cbMirroir);
            this.panel1.Controls.Add(this.cbHighlightCell);
            this.panel1.Controls.Add(this.cbImages);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 53);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(636, 33);
            this.panel1.TabIndex = 1;
            // 
            // cbHighlighting
            // 
            this.cbHighlighting.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbHighlighting.BackgroundImage = Cysavan.Net.Demo.Properties.Resources.table_refresh;
            this.cbHighlighting.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cbHighlighting.Checked = true;
            this.cbHighlighting.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHighlighting.Location = new System.Drawing.Point(135, 4);
            this.cbHighlighting.Name = "cbHighlighting";
            this.cbHighlighting.Size = new System.Drawing.Size(23, 23);
            this.cbHighlighting.TabIndex = 4;
            this.cbHighlighting.UseVisualStyleBackColor = true;
            this.cbHighlighting.CheckedChanged += new System.EventHandler(this.OnHighlightingCheckedChanged);
            // 
            // cbRefresh
            // 
            this.cbRefresh.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbRefresh.BackgroundImage = Cysavan.Net.Demo.Properties.Resources.refresh;
            this.cbRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cbRefresh.Checked = true;
            this.cbRefresh.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRefresh.Location = new System.Drawing.Point(108, 4);
            this.cbRefresh.Name = "cbRefresh";
            this.cbRefresh.Size = new System.Drawing.Size(23, 23);
            this.cbRefresh.TabIndex = 3;
            this.cbRefresh.UseVisualStyleBackColor = true;
            this.cbRefresh.CheckedChanged += new System.EventHandler(this.OnRefreshCheckedChanged);
            // 
            // cbMirroir
            // 
            this.cbMirroir.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbMirroir.BackgroundImage = Cysavan.Net.Demo.Properties.Resources.table_selection_column;
            this.cbMirroir.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cbMirroir.Checked = true;
            this.cbMirroir.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMirroir.Location = new System.Drawing.Point(74, 4);
            this.cbMirroir.Name = "cbMirroir";
            this.cbMirroir.Size = new System.Drawing.Size(23, 23);
            this.cbMirroir.TabIndex = 2;
            this.cbMirroir.UseVisualStyleBackColor = true;
            // 
            // cbHighlightCell
            // 
            this.cbHighlightCell.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbHighlightCell.BackgroundImage = Cysavan.Net.Demo.Properties.Resources.table_selection_cell;
            this.cbHighlightCell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cbHighlightCell.Checked = true;
            this.cbHighlightCell.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHighlightCell.Location = new System.Drawing.Point(48, 4);
            this.cbHighlightCell.Name = "cbHighlightCell";
            this.cbHighlightCell.Size = new System.Drawing.Size(23, 23);
            this.cbHighlightCell.TabIndex = 1;
            this.cbHighlightCell.UseVisualStyleBackColor = true;
            // 
            // cbImages
            // 
            this.cbImages.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbImages.BackgroundImage = Cysavan.Net.Demo.Properties.Resources.updown;
            this.cbImages.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cbImages.Location = new System.Drawing.Point(12, 4);
            this.cbImages.Name = "cbImages";
            this.cbImages.Size = new System.Drawing.Size(23, 23);
            this.cbImages.TabIndex = 0;
            this.cbImages.UseVisualStyleBackColor = true;
            this.cbImages.CheckedChanged += new System.EventHandler(this.OnImagesCheckedChanged);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Miscellaneous/CurrencyViewer/index.html";
            this.pnlTop.HelpTitle = "Currency viewer";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(636, 53);
            this.pnlTop.TabIndex = 12;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // CurrencyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlTop);
            this.Name = "CurrencyForm";
            this.Size = new System.Drawing.Size(636, 325);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
