/*
 * Shows a grid of quote rows that a timer changes at random, with panel controls that adjust the
 * grid's selection. The constructor splits each selection colour into an opaque colour button and
 * an alpha trackbar, adds one row per data object, starts the timer and preselects two row ranges.
 * Each tick changes data objects and highlights the changed cells. The paint handler draws the
 * History column as a line chart and the State column as an image. The selection handlers rebuild
 * the grid settings from the control values each time one of them changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Ui;
using State = Cysavan.Net.Demo.Examples.Features.RealTimeGrouping.FeedState;

namespace Cysavan.Net.Demo.Examples.GridBasics.Selection;

[Example("Semi-transparent selection", ".Net Grid basics")]
public class SelectionForm : UserControl
{
    private IContainer components = null;
    private ExampleDescription pnlTop;
    private Panel panel1;
    private Grid grid;
    private GroupBox gbSelection;
    private CheckBox cbLasso;
    private GroupBox gbLassoSelection;
    private RadioButton rbMultiple;
    private RadioButton rbSingle;
    private CheckBox cbEnabled;
    private GroupBox groupBox1;
    private Label label1;
    private Label lbSelection;
    private ColorButton clrLasso;
    private ColorButton clrSelection;
    private Label lbLassoTransparency;
    private TrackBar tbLasso;
    private Label lbSelectionTransparency;
    private TrackBar tbSelection;
    /// <summary>
    /// Holds the data objects behind the rows. The timer handler picks from this list by random
    /// index.
    /// </summary>
    private readonly List<DataObject> _dataObjects = new List<DataObject>();
    /// <summary>
    /// This is the Windows Forms timer, so Tick runs on the UI thread and the handler can update
    /// the grid directly.
    /// </summary>
    private readonly Timer _timer = new Timer();
    private readonly Random _random = new Random();

    #region Constructor, destructor, initialization

    public SelectionForm()
    {
        InitializeComponent();
        // Each colour is split into opaque RGB for the button and alpha for the trackbar. For
        // example, the designer's selection alpha of 80 becomes tbSelection.Value 80. The button
        // is set before the trackbar because the trackbar's ValueChanged handler rebuilds the grid
        // colour from both controls.
        Color selectionColor = grid.Selection.Color;
        Color lassoColor = grid.Selection.LassoSelectionColor;
        clrSelection.Color = Color.FromArgb(255, selectionColor);
        tbSelection.Value = selectionColor.A;
        clrLasso.Color = Color.FromArgb(255, lassoColor);
        tbLasso.Value = lassoColor.A;
        CreateData();
        foreach (DataObject dataObject in _dataObjects)
        {
            grid.Rows.Add(dataObject);
        }
        _timer.Interval = 100;
        _timer.Tick += OnTimerTick;
        _timer.Start();
        // Selects rows 3–7 and 12–23. This needs at least 24 rows, and CreateData supplies 40.
        for (int i = 3; i < 8; i++)
        {
            grid.Rows[i].Selected = true;
        }
        for (int i = 12; i < 24; i++)
        {
            grid.Rows[i].Selected = true;
        }
    }

    /// <summary>
    /// The timer is not in components, so it is disposed here separately, which also stops its
    /// ticks.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (_timer != null))
        {
            _timer.Dispose();
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Private methods

    private void CreateData()
    {
        _dataObjects.Add(new DataObject("ACCOR", 22.96, 546));
        _dataObjects.Add(new DataObject("AIR LIQUIDE", 84.99, 54));
        _dataObjects.Add(new DataObject("ALCATEL-LUCENT", 2.087, 1032));
        _dataObjects.Add(new DataObject("ALSTOM", 36.135, 1000));
        _dataObjects.Add(new DataObject("ARCELORMITTAL", 22.81, 3645));
        _dataObjects.Add(new DataObject("AXA", 12.695, 6532));
        _dataObjects.Add(new DataObject("BNP PARIBAS ACT.A", 46.835, 650));
        _dataObjects.Add(new DataObject("BOUYGUES", 30.785, 65));
        _dataObjects.Add(new DataObject("CAP GEMINI", 36.275, 694));
        _dataObjects.Add(new DataObject("CARREFOUR", 34.86, 368));
        _dataObjects.Add(new DataObject("CREDIT AGRICOLE", 8.872, 3540));
        _dataObjects.Add(new DataObject("DANONE", 45.365, 93));
        _dataObjects.Add(new DataObject("DEXIA", 3.11, 1360));
        _dataObjects.Add(new DataObject("EADS", 16.515, 1035));
        _dataObjects.Add(new DataObject("EDF", 30.445, 650));
        _dataObjects.Add(new DataObject("ESSILOR INTL.", 49.705, 469));
        _dataObjects.Add(new DataObject("FRANCE TELECOM", 14.85, 65));
        _dataObjects.Add(new DataObject("GDF SUEZ", 24.66, 87));
        _dataObjects.Add(new DataObject("L'OREAL", 83.04, 981));
        _dataObjects.Add(new DataObject("LAFARGE", 40.355, 64));
        _dataObjects.Add(new DataObject("LAGARDERE S.C.A.", 25.735, 94));
        _dataObjects.Add(new DataObject("LVMH", 89.03, 84));
        _dataObjects.Add(new DataObject("MICHELIN", 58.3, 14));
        _dataObjects.Add(new DataObject("PERNOD RICARD", 63.33, 5));
        _dataObjects.Add(new DataObject("PEUGEOT", 23.435, 47));
        _dataObjects.Add(new DataObject("PPR", 98.72, 36));
        _dataObjects.Add(new DataObject("RENAULT", 33.42, 41));
        _dataObjects.Add(new DataObject("SAINT GOBAIN", 31.455, 32));
        _dataObjects.Add(new DataObject("SANOFI-AVENTIS", 48.25, 12));
        _dataObjects.Add(new DataObject("SCHNEIDER ELECTRIC", 84.94, 43));
        _dataObjects.Add(new DataObject("SOCIETE GENERALE", 35.97, 73));
        _dataObjects.Add(new DataObject("STMICROELECTRONICS", 6.649, 184));
        _dataObjects.Add(new DataObject("SUEZ ENVIRONNEMENT", 13.82, 73));
        _dataObjects.Add(new DataObject("TECHNIP", 47.72, 6));
        _dataObjects.Add(new DataObject("TOTAL", 38.09, 87));
        _dataObjects.Add(new DataObject("UNIBAIL-RODAMCO", 135.55, 13));
        _dataObjects.Add(new DataObject("VALLOUREC", 75.91, 64));
        _dataObjects.Add(new DataObject("VEOLIA ENVIRON.", 19.42, 9));
        _dataObjects.Add(new DataObject("VINCI", 35.005, 16));
        _dataObjects.Add(new DataObject("VIVENDI", 17.285, 21));
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Each tick updates the bid or the ask of one random object and moves the last price of
    /// another. On about one tick in ten it also sets the state of a third object.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        DataObject dataObject = _dataObjects[_random.Next(_dataObjects.Count)];
        // FindFirstRow gives null when the object has no row, and then that update is skipped.
        Row row = grid.DataObjects.FindFirstRow(dataObject);
        if (row != null)
        {
            double b = dataObject.Bid;
            if (_random.Next() % 2 == 0)
            {
                // The bid is set to Last*(1 - 1/k), with k in 500..999. For example, Last 50 and k
                // 500 give 49.9. The cell flashes green if the new bid is higher than the old one
                // in b, and red otherwise.
                dataObject.Bid = dataObject.Last - dataObject.Last * (1f / _random.Next(500, 1000));
                dataObject.BidQty = _random.Next(1, 50);

                row["Bid"].Highlight(TimeSpan.FromSeconds(1), dataObject.Bid > b ? Color.Green : Color.Red);
                row["BidQty"].Highlight(TimeSpan.FromSeconds(1), dataObject.Bid > b ? Color.Green : Color.Red);
            }
            else
            {
                b = dataObject.Ask;
                // The ask is set above Last by the same kind of fraction. The colour comes from
                // comparing it with the previous ask.
                dataObject.Ask = dataObject.Last + dataObject.Last * (1f / _random.Next(500, 1000));
                dataObject.AskQty = _random.Next(1, 50);

                row["Ask"].Highlight(TimeSpan.FromSeconds(1), dataObject.Ask > b ? Color.Green : Color.Red);
                row["AskQty"].Highlight(TimeSpan.FromSeconds(1), dataObject.Ask > b ? Color.Green : Color.Red);
            }
        }
        dataObject = _dataObjects[_random.Next(_dataObjects.Count)];
        row = grid.DataObjects.FindFirstRow(dataObject);
        if (row != null)
        {
            // The move is ±Last/k. For example, Last 40 and k 800 give ±0.05. The result is
            // floored at Open/2, so repeated drops cannot push Last below half of Open.
            double value = dataObject.Last * (1f / _random.Next(500, 1000));
            value = (_random.Next() % 2 == 0) ? value : -value;
            dataObject.Last = Math.Max(dataObject.Last + value, dataObject.Open / 2);
            dataObject.LastQty = _random.Next(1, 50);

            row["Last"].Highlight(TimeSpan.FromSeconds(1), (value > 0) ? Color.Green : Color.Red);
            row["Change"].Highlight(TimeSpan.FromSeconds(1), (value > 0) ? Color.Green : Color.Red);
        }
        if (_random.Next() % 10 == 0)
        {
            dataObject = _dataObjects[_random.Next(_dataObjects.Count)];
            int value = _random.Next(100);
            // value is in 0..99. 6–99 give Ok (94 cases), 3–5 give PartialOk, and 0–2 give Nok.
            if (value > 5)
            {
                dataObject.State = State.Ok;
            }
            else
            {
                dataObject.State = (value > 2) ? State.PartialOk : State.Nok;
            }
        }
    }

    private void OnGridPaintCell(object sender, PaintCellEventArgs e)
    {
        DataObject dataObject = e.Cell.Row.DataObject as DataObject;
        if ((e.Cell.Column != null) && (dataObject != null))
        {
            switch (e.Cell.Column.Id)
            {
                case "History":
                    // Text is removed, the background is painted now, and then the background is
                    // removed from Parts, so the remaining default painting skips both and the
                    // chart drawn after stays visible.
                    e.Parts &= ~PaintPart.Text;
                    e.PaintBackground();
                    e.Parts &= ~PaintPart.Background;
                    DrawHistory(dataObject.History, e.Cell.VirtualBounds, e.Graphics);
                    break;
                case "State":
                    // A state with no case leaves e.Image as it was.
                    switch (dataObject.State)
                    {
                        case State.Ok:
                            e.Image = Resources.bullet_ball_glass_green;
                            break;
                        case State.Nok:
                            e.Image = Resources.bullet_ball_glass_red;
                            break;
                        case State.PartialOk:
                            e.Image = Resources.bullet_ball_glass_yellow;
                            break;
                    }
                    e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
                    e.Parts &= ~PaintPart.Text;
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a line chart with list[0] at the right edge. Each later value steps Width/40 pixels to
    /// the left, so 40 values span the full width.
    /// </summary>
    private static void DrawHistory(IList<double> list, Rectangle bounds, Graphics graphics)
    {
        if ((list != null) && (list.Count > 0) && (bounds.Height > 0))
        {
            // min takes the first value, then the smallest later value while it stays positive.
            // max starts at 0. For [10, 12, 8], min is 8 and max is 12.
            double min = 0;
            double max = 0;
            foreach (double value in list)
            {
                double d = value;
                min = (min > 0) ? Math.Min(min, d) : d;
                max = Math.Max(max, d);
            }
            // With min 8, max 12 and Height 20, yScale is 0.2 per pixel.
            double yScale = (max - min) / bounds.Height;
            
            List<Point> points = new List<Point>();
            
            for (int i = 0; i < list.Count; i++)
            {
                double d = list[i];
                // d=12 gives 20-1 = 19, and d=8 gives -1, which is clamped to 0. Because screen y
                // grows downward, larger values are drawn lower. If all values are equal, yScale
                // is 0 and the line is drawn at mid-height.
                int y = (yScale > 0) ? (int)((d - min) / yScale) - 1 : bounds.Height / 2;
                y = Math.Max(0, y);
                // With Width 70, i=0 gives x = Right-1 and i=1 gives Right-3, since 140/40 = 3.
                int x = bounds.Right - (i + 1) * bounds.Width / 40;
                // The extra point at bounds.Right starts the line at the right edge. It also gives
                // DrawLines the two points it needs, even when the list holds a single value.
                if (points.Count == 0)
                {
                    points.Add(new Point(bounds.Right, y + bounds.Y));
                }
                points.Add(new Point(x, y + bounds.Y));
            }
            using (Pen pen = new Pen(Color.Blue))
            {
                graphics.DrawLines(pen, points.ToArray());
            }
        }
    }

    /// <summary>
    /// The enabled checkbox and both radio buttons share this handler. The lasso checkbox can be
    /// used only when selection is enabled and multiple; its checked state is not changed here.
    /// </summary>
    private void OnUpdateSelection(object sender, EventArgs e)
    {
        rbSingle.Enabled = cbEnabled.Checked;
        rbMultiple.Enabled = cbEnabled.Checked;
        cbLasso.Enabled = rbMultiple.Checked && cbEnabled.Checked;
        grid.Selection.Enabled = cbEnabled.Checked;
        grid.Selection.MultipleEnabled = rbMultiple.Checked;
    }

    private void OnLassoSelectionUpdate(object sender, EventArgs e)
    {
        grid.Selection.LassoSelectionEnabled = cbLasso.Checked;
    }

    /// <summary>
    /// Alpha comes from the trackbar and RGB from the button. The handler runs when either of them
    /// changes.
    /// </summary>
    private void OnUpdateSelectionColor(object sender, EventArgs e)
    {
        grid.Selection.Color = Color.FromArgb(tbSelection.Value, clrSelection.Color);
    }

    private void OnUpdateLassoColor(object sender, EventArgs e)
    {
        grid.Selection.LassoSelectionColor = Color.FromArgb(tbLasso.Value, clrLasso.Color);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// The column Ids set here must match the strings used in OnGridPaintCell and in the row
    /// indexers of OnTimerTick.
    /// </summary>
    private void InitializeComponent()
    {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column8 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column9 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column10 = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionForm));
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.gbSelection = new System.Windows.Forms.GroupBox();
            this.rbMultiple = new System.Windows.Forms.RadioButton();
            this.rbSingle = new System.Windows.Forms.RadioButton();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.gbLassoSelection = new System.Windows.Forms.GroupBox();
            this.cbLasso = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbLassoTransparency = new System.Windows.Forms.Label();
            this.tbLasso = new System.Windows.Forms.TrackBar();
            this.lbSelectionTransparency = new System.Windows.Forms.Label();
            this.tbSelection = new System.Windows.Forms.TrackBar();
            this.clrLasso = new Cysavan.Net.Ui.ColorButton();
            this.label1 = new System.Windows.Forms.Label();
            this.lbSelection = new System.Windows.Forms.Label();
            this.clrSelection = new Cysavan.Net.Ui.ColorButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.gbSelection.SuspendLayout();
            this.gbLassoSelection.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbLasso)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbSelection)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "GridBasics/Selection/index.html";
            this.pnlTop.HelpTitle = "Semi-transparent selection";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(820, 53);
            this.pnlTop.TabIndex = 4;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.gbLassoSelection);
            this.panel1.Controls.Add(this.gbSelection);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 53);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(820, 95);
            this.panel1.TabIndex = 5;
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Id = "InstrumentName";
            column1.Name = "Name";
            column1.Width = 140;
            column2.Id = "State";
            column2.Name = "State";
            column2.Width = 40;
            column3.Id = "BidQty";
            column3.Name = "Bid qty";
            column3.Width = 50;
            column4.Id = "Bid";
            column4.Name = "Bid";
            column4.Width = 50;
            column5.Id = "Ask";
            column5.Name = "Ask";
            column5.Width = 50;
            column6.Id = "AskQty";
            column6.Name = "Ask qty";
            column6.Width = 50;
            column7.Id = "History";
            column7.Name = "History";
            column7.Width = 70;
            column8.Id = "Last";
            column8.Name = "Last";
            column8.Width = 55;
            column9.Id = "LastQty";
            column9.Name = "Last qty";
            column9.Width = 50;
            column10.Id = "Change";
            column10.Name = "% Change";
            column10.Width = 55;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.Columns.Add(column8);
            header1.Columns.Add(column9);
            header1.Columns.Add(column10);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Highlighting.Color = System.Drawing.Color.Transparent;
            this.grid.Location = new System.Drawing.Point(0, 148);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(820, 305);
            this.grid.TabIndex = 6;
            this.grid.Text = "grid1";
            this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
            this.grid.Tooltips.CellMessageImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnGridPaintCell);
            // 
            // gbSelection
            // 
            this.gbSelection.Controls.Add(this.rbMultiple);
            this.gbSelection.Controls.Add(this.rbSingle);
            this.gbSelection.Controls.Add(this.cbEnabled);
            this.gbSelection.Location = new System.Drawing.Point(4, 3);
            this.gbSelection.Name = "gbSelection";
            this.gbSelection.Size = new System.Drawing.Size(138, 87);
            this.gbSelection.TabIndex = 0;
            this.gbSelection.TabStop = false;
            this.gbSelection.Text = "Selection";
            // 
            // rbMultiple
            // 
            this.rbMultiple.AutoSize = true;
            this.rbMultiple.Checked = true;
            this.rbMultiple.Location = new System.Drawing.Point(33, 59);
            this.rbMultiple.Name = "rbMultiple";
            this.rbMultiple.Size = new System.Drawing.Size(61, 17);
            this.rbMultiple.TabIndex = 2;
            this.rbMultiple.TabStop = true;
            this.rbMultiple.Text = "Multiple";
            this.rbMultiple.UseVisualStyleBackColor = true;
            this.rbMultiple.CheckedChanged += new System.EventHandler(this.OnUpdateSelection);
            // 
            // rbSingle
            // 
            this.rbSingle.AutoSize = true;
            this.rbSingle.Location = new System.Drawing.Point(33, 42);
            this.rbSingle.Name = "rbSingle";
            this.rbSingle.Size = new System.Drawing.Size(54, 17);
            this.rbSingle.TabIndex = 1;
            this.rbSingle.Text = "Single";
            this.rbSingle.UseVisualStyleBackColor = true;
            this.rbSingle.CheckedChanged += new System.EventHandler(this.OnUpdateSelection);
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Checked = true;
            this.cbEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnabled.Location = new System.Drawing.Point(19, 20);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(65, 17);
            this.cbEnabled.TabIndex = 0;
            this.cbEnabled.Text = "Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.OnUpdateSelection);
            // 
            // gbLassoSelection
            // 
            this.gbLassoSelection.Controls.Add(this.cbLasso);
            this.gbLassoSelection.Location = new System.Drawing.Point(148, 3);
            this.gbLassoSelection.Name = "gbLassoSelection";
            this.gbLassoSelection.Size = new System.Drawing.Size(112, 87);
            this.gbLassoSelection.TabIndex = 1;
            this.gbLassoSelection.TabStop = false;
            this.gbLassoSelection.Text = "Lasso selection";
            // 
            // cbLasso
            // 
            this.cbLasso.AutoSize = true;
            this.cbLasso.Checked = true;
            this.cbLasso.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLasso.Location = new System.Drawing.Point(19, 20);
            this.cbLasso.Name = "cbLasso";
            this.cbLasso.Size = new System.Drawing.Size(65, 17);
            this.cbLasso.TabIndex = 0;
            this.cbLasso.Text = "Enabled";
            this.cbLasso.UseVisualStyleBackColor = true;
            this.cbLasso.CheckedChanged += new System.EventHandler(this.OnLassoSelectionUpdate);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbLassoTransparency);
            this.groupBox1.Controls.Add(this.tbLasso);
            this.groupBox1.Controls.Add(this.lbSelectionTransparency);
            this.groupBox1.Controls.Add(this.tbSelection);
            this.groupBox1.Controls.Add(this.clrLasso);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lbSelection);
            this.groupBox1.Controls.Add(this.clrSelection);
            this.groupBox1.Location = new System.Drawing.Point(266, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(417, 88);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Appearance";
            // 
            // lbLassoTransparency
            // 
            this.lbLassoTransparency.AutoSize = true;
            this.lbLassoTransparency.Location = new System.Drawing.Point(172, 54);
            this.lbLassoTransparency.Name = "lbLassoTransparency";
            this.lbLassoTransparency.Size = new System.Drawing.Size(75, 13);
            this.lbLassoTransparency.TabIndex = 19;
            this.lbLassoTransparency.Text = "Transparency:";
            // 
            // tbLasso
            // 
            this.tbLasso.LargeChange = 25;
            this.tbLasso.Location = new System.Drawing.Point(244, 44);
            this.tbLasso.Maximum = 255;
            this.tbLasso.Name = "tbLasso";
            this.tbLasso.Size = new System.Drawing.Size(169, 45);
            this.tbLasso.TabIndex = 18;
            this.tbLasso.TickFrequency = 10;
            this.tbLasso.ValueChanged += new System.EventHandler(this.OnUpdateLassoColor);
            // 
            // lbSelectionTransparency
            // 
            this.lbSelectionTransparency.AutoSize = true;
            this.lbSelectionTransparency.Location = new System.Drawing.Point(172, 18);
            this.lbSelectionTransparency.Name = "lbSelectionTransparency";
            this.lbSelectionTransparency.Size = new System.Drawing.Size(75, 13);
            this.lbSelectionTransparency.TabIndex = 17;
            this.lbSelectionTransparency.Text = "Transparency:";
            // 
            // tbSelection
            // 
            this.tbSelection.LargeChange = 25;
            this.tbSelection.Location = new System.Drawing.Point(243, 11);
            this.tbSelection.Maximum = 255;
            this.tbSelection.Name = "tbSelection";
            this.tbSelection.Size = new System.Drawing.Size(169, 45);
            this.tbSelection.TabIndex = 16;
            this.tbSelection.TickFrequency = 10;
            this.tbSelection.ValueChanged += new System.EventHandler(this.OnUpdateSelectionColor);
            // 
            // clrLasso
            // 
            this.clrLasso.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.clrLasso.Color = System.Drawing.Color.Empty;
            this.clrLasso.Location = new System.Drawing.Point(76, 51);
            this.clrLasso.Name = "clrLasso";
            this.clrLasso.Size = new System.Drawing.Size(75, 18);
            this.clrLasso.TabIndex = 8;
            this.clrLasso.Text = "button1";
            this.clrLasso.UseVisualStyleBackColor = true;
            this.clrLasso.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateLassoColor);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Lasso:";
            // 
            // lbSelection
            // 
            this.lbSelection.AutoSize = true;
            this.lbSelection.Location = new System.Drawing.Point(16, 18);
            this.lbSelection.Name = "lbSelection";
            this.lbSelection.Size = new System.Drawing.Size(54, 13);
            this.lbSelection.TabIndex = 6;
            this.lbSelection.Text = "Selection:";
            // 
            // clrSelection
            // 
            this.clrSelection.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.clrSelection.Color = System.Drawing.Color.Empty;
            this.clrSelection.Location = new System.Drawing.Point(76, 16);
            this.clrSelection.Name = "clrSelection";
            this.clrSelection.Size = new System.Drawing.Size(75, 18);
            this.clrSelection.TabIndex = 5;
            this.clrSelection.Text = "button1";
            this.clrSelection.UseVisualStyleBackColor = true;
            this.clrSelection.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateSelectionColor);
            // 
            // SelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlTop);
            this.Name = "SelectionForm";
            this.Size = new System.Drawing.Size(820, 453);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.gbSelection.ResumeLayout(false);
            this.gbSelection.PerformLayout();
            this.gbLassoSelection.ResumeLayout(false);
            this.gbLassoSelection.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbLasso)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbSelection)).EndInit();
            this.ResumeLayout(false);
    }

    #endregion
}
