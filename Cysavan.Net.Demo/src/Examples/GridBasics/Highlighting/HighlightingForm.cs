/*
 * Demo control that fills a grid with 100 auto-columned rows of TestClass objects and keeps
 * changing them: every 10 ms the timer writes a random number into one of ten fields of a random
 * row. The checkboxes, numeric inputs, trackbar and colour button are first loaded from
 * grid.Highlighting and then write back to it through their change handlers. Leaving a cell while
 * mouse tracking is checked highlights that cell briefly in translucent dark red. The control owns
 * the timer and stops and disposes it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Examples.GridBasics.Highlighting;

[Internal.Example("Highlighting", "GridBasics", "//content/Highlighting")]
public partial class HighlightingForm : UserControl
{
    private readonly Timer timer = new();
    private readonly Random random = new();
    private readonly IList<TestClass> dataObjects = new List<TestClass>();

    public HighlightingForm()
    {
        InitializeComponent();
        CreateData();
        PopulateGrid();

        grid.Hierarchy.ButtonBehaviour = Ui.ExpansionButtonBehaviour.HideAlways;

        grid.Headers[0].Appearance.ColumnPanel.BackColor = Color.Moccasin;
        grid.Headers[0].Appearance.ColumnPanel.GradientEndBackColor = Color.Goldenrod;
        grid.Headers[0].Appearance.ColumnPanel.GradientEnabled = true;

        grid.Appearance.EvenRows = new(
            Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), Ui.GradientDirection.ToRight);

        grid.Appearance.OddRows = new(
            Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), Ui.GradientDirection.ToRight);

        grid.CellLeave += OnCellLeave;
        cbEnabled.Checked = grid.Highlighting.Enabled;
        cbFading.Checked = grid.Highlighting.Fading;
        // Only the seconds component of Interval is shown, so an interval of 65 seconds reads as
        // 5.
        udInterval.Value = grid.Highlighting.Interval.Seconds;
        udRefresh.Value = (decimal)grid.Highlighting.RefreshInterval.TotalMilliseconds;

        btnColor.Color = grid.Highlighting.Color;
        // The trackbar holds alpha in steps of ten: an alpha of 200 shows as 20, and
        // tbTransparency_ValueChanged turns 20 back into 200.
        tbTransparency.Value = grid.Highlighting.Color.A / 10;

        timer.Interval = 10;
        timer.Tick += OnTick;
        timer.Start();
    }

    private void OnTick(object? sender, EventArgs e)
    {
        // The list must already hold items here, which the constructor ensures by calling
        // CreateData before starting the timer.
        var item = dataObjects[random.Next(dataObjects.Count)];

        switch (random.Next(10))
        {
            case 0: item.Field1 = random.Next(); break;
            case 1: item.Field2 = random.Next(); break;
            case 2: item.Field3 = random.Next(); break;
            case 3: item.Field4 = random.Next(); break;
            case 4: item.Field5 = random.Next(); break;
            case 5: item.Field6 = random.Next(); break;
            case 6: item.Field7 = random.Next(); break;
            case 7: item.Field8 = random.Next(); break;
            case 8: item.Field9 = random.Next(); break;
            case 9: item.Field10 = random.Next(); break;
        }
    }

    private void OnCellLeave(object? sender, Ui.GridCellEventArgs e)
    {
        if (cbMouseTracking.Checked)
        {
            // Each cell left while tracking is on gets its own 300 ms highlight at alpha 200,
            // separate from the colour picked with btnColor.
            e.Cell.Highlight(
                TimeSpan.FromMilliseconds(300.0),
                Color.FromArgb(200, Color.DarkRed));
        }
    }

    private void CreateData()
    {
        for (int i = 0; i < 100; i++)
        {
            dataObjects.Add(new TestClass());
        }
    }

    private void PopulateGrid()
    {
        grid.Headers.AutoGenerate = true;
        foreach (var item in dataObjects)
            grid.Rows.Add(item);

        // Columns of header 0 exist only after rows were added with AutoGenerate on, so widths are
        // set afterwards.
        foreach (Ui.Column column in grid.Headers[0])
            column.Width = 80;

        grid.Highlighting.Fading = true;
    }

    private void cbEnabled_CheckedChanged(object? sender, EventArgs e)
    {
        grid.Highlighting.Enabled = cbEnabled.Checked;
    }

    private void cbFading_CheckedChanged(object? sender, EventArgs e)
    {
        grid.Highlighting.Fading = cbFading.Checked;
    }

    private void numericUpDown2_ValueChanged(object? sender, EventArgs e)
    {
        // udRefresh is read as milliseconds, truncated to an int, so 50 gives a 50 ms refresh
        // interval.
        grid.Highlighting.RefreshInterval = new TimeSpan(0, 0, 0, 0, (int)udRefresh.Value);
    }

    private void udInterval_ValueChanged(object? sender, EventArgs e)
    {
        grid.Highlighting.Interval = new TimeSpan(0, 0, (int)udInterval.Value);
    }

    private void tbTransparency_ValueChanged(object? sender, EventArgs e)
    {
        // Ten alpha units per trackbar step, capped at 255: a value of 26 gives 260, which becomes
        // 255.
        var alpha = Math.Min(10 * tbTransparency.Value, 255);
        var color = Color.FromArgb(alpha, grid.Highlighting.Color);
        grid.Highlighting.Color = color;
    }

    private void btnColor_ColorChanged(object? sender, EventArgs e)
    {
        var oldColor = grid.Highlighting.Color;
        // Only the RGB part comes from the button; the current alpha is kept so the transparency
        // setting survives a colour change.
        var newColor = Color.FromArgb(oldColor.A, btnColor.Color);
        grid.Highlighting.Color = newColor;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            timer.Stop();
            timer.Dispose();
        }

        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
