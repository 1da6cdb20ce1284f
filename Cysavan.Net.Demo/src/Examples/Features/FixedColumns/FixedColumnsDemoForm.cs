/*
 * Runs the fixed-columns demo. The constructor fills the grid with 20 parent rows, each holding 10
 * child DataObject rows, and expands every level. Each handler copies one control's state to a
 * header: index 0 for the top level and 1 for the child level, so the grid must hold both headers
 * before any control fires. OnPaintCell grays the cells inside a header's fixed range, and Dispose
 * releases the components container.
 */
using System;
using System.Drawing;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.FixedColumns {
  [Example("Fixed columns", "Features")]
  public partial class FixedColumnsDemoForm : System.Windows.Forms.UserControl {

    #region Fields (1)

    /// <summary>
    /// One Random is shared by all rows, because Random instances created in quick succession can
    /// get the same clock-based seed and repeat values.
    /// </summary>
    private readonly Random random = new Random();

    #endregion Fields 

    #region Construction (1)

    public FixedColumnsDemoForm() {
      InitializeComponent();

      for (int i = 0; i < 20; i++) {
        DataObject data = new DataObject(random);

        Row row = grid.Rows.Add(data);

        for (int j = 0; j < 10; j++) {
          row.Add(new DataObject(random));
        }
      }

      // Expands all 20 parents, so their child rows are shown at once.
      grid.Rows.ExpandAll();
    }

    #endregion Construction 

    #region Methods (7)

    private void OnPaintCell(object sender, PaintCellEventArgs e) {
      if (e.Cell.Row != null && e.Cell.Column != null) {
        // Count 3 grays the cells at visible indexes 0, 1 and 2, and Count 0 grays none; the null
        // checks above keep cells without a row or column out of this test.
        if (e.Cell.Column.VisibleIndex < e.Cell.Column.Header.FixedColumns.Count) {
          e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(40, Color.Gray));
          e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(40, Color.Gray));
        }
      }
    }

    private void OnTopHeaderVisibleChanged(object sender, EventArgs e) {
      grid.Headers[0].Visible = cbTopHeaderVisible.Checked;
    }

    private void OnTopHeaderFixedColumnsChanged(object sender, EventArgs e) {
      // The decimal Value is cast to int, so any fraction would be dropped toward zero.
      grid.Headers[0].FixedColumns.Count = (int)udTopFixedColumns.Value;
    }

    private void OnChildHeaderVisibleChanged(object sender, EventArgs e) {
      grid.Headers[1].Visible = cbChildHeaderVisible.Checked;
    }

    private void OnChildHeaderFixedColumnsChanged(object sender, EventArgs e) {
      grid.Headers[1].FixedColumns.Count = (int)udChildFixedColumns.Value;
    }

    /// <summary>
    /// Both radio buttons raise this on every switch, and both calls give the same result. Anything
    /// but Normal means Optimized.
    /// </summary>
    private void OnScrollTypeChanged(object sender, EventArgs e) {
      ColumnScrollType type = ColumnScrollType.Optimized;

      if (rbNormal.Checked) {
        type = ColumnScrollType.Normal;
      }

      // Both headers get the same type, so the two levels never scroll differently.
      grid.Headers[0].ScrollType = type;
      grid.Headers[1].ScrollType = type;
    }

    protected override void Dispose(bool disposing) {
      // The components are disposed only when called with disposing true, not from the finalizer.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Methods 




    #region Fields (10) 

    private System.Windows.Forms.Panel pnlControls;
    private Cysavan.Net.Ui.Grid grid;
    private System.Windows.Forms.CheckBox cbTopHeaderVisible;
    private System.Windows.Forms.CheckBox cbChildHeaderVisible;
    private System.Windows.Forms.GroupBox gbScrolling;
    private System.Windows.Forms.RadioButton rbNormal;
    private System.Windows.Forms.RadioButton rbOptimized;
    private System.Windows.Forms.NumericUpDown udTopFixedColumns;
    private System.Windows.Forms.NumericUpDown udChildFixedColumns;
    private Cysavan.Net.Demo.Internal.ExampleDescription pnlTop;

    #endregion Fields 
  }
}
