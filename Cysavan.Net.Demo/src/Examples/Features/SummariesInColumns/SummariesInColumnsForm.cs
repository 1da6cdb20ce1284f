/*
 * Shows one summary per column, drawn in the column caption of each group. The constructor fills
 * the grid with five expanded parent rows, each holding child rows of three random integers.
 * InitializeComponent builds two headers: one with a single column, and one with three columns
 * keyed "Id1" to "Id3". grid_PaintColumnCaption runs for every caption. For headers whose Level is
 * above zero, it adds up the visible group's values and writes the total under the caption text.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

#endregion

namespace Cysavan.Net.Demo.Examples.Features.SummariesInColumns
{
  /// <summary>
  /// Summaries in columns example
  /// </summary>
  [Example("Summaries in columns", "Features")]
  public class SummariesInColumnsForm : System.Windows.Forms.UserControl
  {
    private ExampleDescription pnlTop;
    private Grid grid;
    /// <summary>
    /// Owned by this control and released in Dispose.
    /// </summary>
    private readonly Font _summaryFont = new Font("Arial", 8f, FontStyle.Bold | FontStyle.Italic);
    private System.ComponentModel.IContainer components = null;

    public SummariesInColumnsForm()
    {
      this.InitializeComponent();

      Random random = new Random();

      for (int i = 0; i < 5; i++)
      {
        Row row = grid.Rows.Add(new[] { "Object " + i });
        // The bound is drawn again on every pass, so the child count is not one fixed draw between
        // 10 and 29.
        for (int k = 0; k < random.Next(10, 30); k++)
        {
          row.Add(new[] { random.Next(1000), random.Next(1000), random.Next(1000) });
        }
        row.Expanded = true;
      }
    }

    #region Protected methods

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        _summaryFont.Dispose();
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion Protected methods

    private void grid_PaintColumnCaption(object sender, PaintColumnCaptionEventArgs e)
    {
      if (e.Column.Header.Level > 0)
      {
        e.PaintAll();
        e.Handled = true;

        // Keeps only the lower half of the caption, so the sum sits under the caption text. For
        // example, a 32-pixel-high caption gives a 16-pixel band that starts 16 pixels down.
        Rectangle bounds = e.VirtualBounds;
        bounds.Y += bounds.Height / 2;
        bounds.Height /= 2;

        // Tests the point just under the caption's bottom edge, which is the first row shown below
        // that header. A top-level row has no Parent, so nothing is drawn for it.
        Row row = grid.HitTests.RowTest(new Point(e.VisibleBounds.X, e.VisibleBounds.Bottom)) as Row;
        if (row != null && row.Parent != null)
        {
          int sum = 0;
          foreach (Row childRow in row.Parent.Children)
          {
            // Only rows that are not docked are added. The cast throws if such a cell holds null or
            // anything but a boxed int.
            if (Equals(RowDockStyle.None, childRow.Dock))
            {
              sum += (int)childRow[e.Column.Id].Value;
            }
          }

          // The using block disposes the StringFormat after each paint.
          using (StringFormat format = new StringFormat())
          {
            format.Alignment = StringAlignment.Center;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            e.Graphics.DrawString("Sum = " + sum, _summaryFont, Brushes.DarkGreen, bounds, format);
          }
        }
      }
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      Cysavan.Net.Ui.Header header9 = new Cysavan.Net.Ui.Header();
      Cysavan.Net.Ui.Column column16 = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Header header10 = new Cysavan.Net.Ui.Header();
      Cysavan.Net.Ui.Column column17 = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column column18 = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column column19 = new Cysavan.Net.Ui.Column();
      this.grid = new Cysavan.Net.Ui.Grid();
      this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
      ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
      this.SuspendLayout();
      // 
      // grid
      // 
      this.grid.DataConnection.AllowNew = false;
      this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
      column16.Id = "Id1";
      column16.Name = "Column 1";
      column16.Width = 200;
      header9.Columns.Add(column16);
      header10.ColumnPanelHeight = 32;
      column17.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.TopCenter;
      column17.Id = "Id1";
      column17.Name = "Column 1";
      column17.Width = 100;
      column18.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.TopCenter;
      column18.Id = "Id2";
      column18.Name = "Column 2";
      column18.Width = 100;
      column19.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.TopCenter;
      column19.Id = "Id3";
      column19.Name = "Column 3";
      column19.Width = 100;
      header10.Columns.Add(column17);
      header10.Columns.Add(column18);
      header10.Columns.Add(column19);
      this.grid.Headers.Add(header9);
      this.grid.Headers.Add(header10);
      this.grid.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.grid.Highlighting.Fading = false;
      this.grid.Location = new System.Drawing.Point(0, 53);
      this.grid.Name = "grid";
      this.grid.RowSelector.Visible = true;
      this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
      this.grid.Size = new System.Drawing.Size(644, 284);
      this.grid.TabIndex = 17;
      this.grid.Text = "grid1";
      this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
      this.grid.PaintColumnCaption += new System.EventHandler<Cysavan.Net.Ui.PaintColumnCaptionEventArgs>(this.grid_PaintColumnCaption);
      // 
      // pnlTop
      // 
      this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlTop.HelpFile = "Features/SummariesInColumns/index.html";
      this.pnlTop.HelpTitle = "Summaries in columns";
      this.pnlTop.Location = new System.Drawing.Point(0, 0);
      this.pnlTop.Name = "pnlTop";
      this.pnlTop.Size = new System.Drawing.Size(644, 53);
      this.pnlTop.TabIndex = 15;
      this.pnlTop.Text = "The example demonstrates summaries that are displayed directly in grid columns. Th" +
          "is information will always be available for user during vertical scrolling or so" +
          "rting.";
      // 
      // SummariesInColumnsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grid);
      this.Controls.Add(this.pnlTop);
      this.Name = "SummariesInColumnsForm";
      this.Size = new System.Drawing.Size(644, 337);
      ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
