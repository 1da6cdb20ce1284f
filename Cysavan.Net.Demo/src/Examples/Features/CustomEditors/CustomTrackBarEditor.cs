/*
 * Draws an integer cell value as a sunken groove with a thumb placed in proportion to the value
 * within 0..range. A left click instead hosts a real TrackBar over the cell through the grid
 * editor service, and the TrackBar's value is written back into the cell after CellEditControl
 * returns. The range given to the constructor is shared by painting, where it divides the thumb
 * offset, and by editing, where it becomes the TrackBar maximum. Both paths cast the cell value
 * straight to int, so the cell must hold an int.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    /// <summary>
    /// Represents a custom editor for editing and previewing volume in custom format
    /// </summary>
    public class CustomTrackBarEditor : UITypeEditorEx
    {
        /// <summary>
        /// Maximum supported value
        /// </summary>
        private readonly int range;

        public CustomTrackBarEditor(int range)
        {
            // Zero would make the thumb offset in PaintCell divide by zero, and a negative range
            // would place the thumb backwards, so both are rejected here.
            if (range <= 0)
            {
                throw new ArgumentException("The range must be positive", "range");
            }

            this.range = range;
        }

        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            // clear any initial content
            e.Text = string.Empty;

            e.PaintAll();
            e.Handled = true;

            Rectangle r = e.Cell.VisibleBounds;
            // The 4 px inset on each side keeps the groove and thumb off the cell's left and right
            // edges.
            r.Inflate(-4, 0);

            int val = (int)e.Cell.Value; // extracting value

            // Groove is 4 px tall and starts 3 px above the vertical middle of the cell.
            Rectangle r2 = new Rectangle(r.X, r.Y + r.Height / 2 - 3, r.Width, 4);
            // Thumb offset is val * (r.Width - 4) / range in integer arithmetic; with a 100 px
            // inset width, range 10 and value 5 it is 5 * 96 / 10 = 48 px. The thumb is 5 px wide
            // with 3 px free above and below.
            Rectangle r3 = new Rectangle(r.X + val * (r.Width - 4) / range, r.Y + 3, 5, r.Height - 6);

            ControlPaint.DrawBorder3D(e.Graphics, r2, Border3DStyle.SunkenInner);

            // With visual styles on, the themed track bar thumb is drawn; otherwise a plain raised
            // button stands in for it.
            if (Application.RenderWithVisualStyles)
            {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer vsr = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar.ThumbBottom.Hot);
                vsr.DrawBackground(e.Graphics, r3);
            }
            else
            {
                ControlPaint.DrawButton(e.Graphics, r3, ButtonState.Normal);
            }
        }


        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason sr = StopEditReason.Undefined;

            // open editor on mouse click
            if (cell.Row != null && Equals(StartEditReason.LButtonClick, reason))
            {
                cell.EnsureVisible();

                // The TrackBar lives only for this edit; the using block disposes it once its
                // value has been copied out.
                using (TrackBar t = new TrackBar())
                {
                    t.BackColor = cell.Appearance.BackColor;
                    t.ForeColor = Color.Red;
                    t.TickStyle = TickStyle.None;
                    t.Maximum = range;
                    t.Value = (int)cell.Value; // extract value

                    // Releasing the mouse closes the hosted control, so one drag or click ends the
                    // edit.
                    t.MouseUp += (sender, args) => service.CloseCellControl(StopEditReason.Undefined);

                    // The TrackBar covers the cell's full virtual bounds while editing.
                    service.CellEditControl(t, cell.VirtualBounds, reason);

                    // set new value
                    cell.Value = t.Value;

                    // Only the left-click path reports UserStop; any other start reason returns
                    // Undefined and leaves the value alone.
                    sr = StopEditReason.UserStop;
                }
            }

            return sr;
        }
    }
}
