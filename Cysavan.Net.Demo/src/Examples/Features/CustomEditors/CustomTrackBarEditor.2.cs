/*
 * Draws an integer cell as a slider and lets the user change it with a TrackBar placed over the
 * cell. The range field is shared by both paths: PaintCell places the thumb at value/range of the
 * cell width, and EditCell uses range as the TrackBar maximum. After service.CellEditControl
 * returns, EditCell copies the TrackBar value back into the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors;

public class CustomTrackBarEditor : UITypeEditorEx
{
    #region Constructor, destructor, initialization

    /// <summary>
    /// range is the largest cell value. It must be positive because PaintCell divides by it.
    /// </summary>
    public CustomTrackBarEditor(int range)
    {
        if (range <= 0)
        {
            throw new ArgumentException("The range must be positive", nameof(range));
        }
        this.range = range;
    }
    #endregion

    #region TypeEditor members

    public override bool GetPaintCellSupported()
    {
        return true;
    }

    public override void PaintCell(PaintCellEventArgs e)
    {
        // The text is cleared first, so PaintAll draws only the default non-text parts. The track
        // and thumb are then drawn on top of them.
        e.Text = string.Empty;
        e.PaintAll();
        e.Handled = true;
        Rectangle bounds = e.Cell.VisibleBounds;
        // Leaves a 4-pixel margin on the left and right so the thumb stays clear of the cell
        // edges.
        bounds.Inflate(-4, 0);
        int value = (int)e.Cell.Value;
        Rectangle rect = new Rectangle(bounds.X, bounds.Y + bounds.Height/2 - 3, bounds.Width, 4);
        // The thumb's X offset is value*(Width-4)/range, using integer division after the
        // multiply. For example, with Width 100, range 10 and value 5 it is 5*96/10 = 48.
        Rectangle thumb = new Rectangle(bounds.X + value*(bounds.Width - 4)/range, bounds.Y + 3, 5, bounds.Height - 6);
        ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.SunkenInner);
        if (Application.RenderWithVisualStyles)
        {
            VisualStyleRenderer rendererThumb = new VisualStyleRenderer(VisualStyleElement.TrackBar.ThumbBottom.Hot);
            rendererThumb.DrawBackground(e.Graphics, thumb);
        }
        else
        {
            ControlPaint.DrawButton(e.Graphics, thumb, ButtonState.Normal);
        }
    }

    /// <summary>
    /// Only a custom-editor start on a cell that has a row opens the slider. Any other start
    /// returns Aborted and leaves the value unchanged.
    /// </summary>
    public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
    {
        StopEditReason result = StopEditReason.Aborted;
        if ((cell.Row != null) && Equals(reason, StartEditReason.CustomEditor))
        {
            cell.EnsureVisible();
            using TrackBar trackBar = new TrackBar();
            trackBar.BackColor = cell.Appearance.BackColor;
            trackBar.ForeColor = System.Drawing.Color.Red;
            trackBar.TickStyle = TickStyle.None;
            trackBar.Maximum = range;
            // TrackBar throws ArgumentOutOfRangeException unless the cell value lies in 0..range.
            trackBar.Value = (int)cell.Value;
            // Releasing the mouse closes the hosted control. The value is still copied back below,
            // whatever stop reason is given here.
            trackBar.MouseUp += delegate
            {
                service.CloseCellControl(StopEditReason.Aborted);
            };
            service.CellEditControl(trackBar, cell.VirtualBounds, reason);
            cell.Value = trackBar.Value;
            result = StopEditReason.LostFocus;
        }
        return result;
    }
    #endregion

    #region Fields

    private readonly int range;
    #endregion
}
