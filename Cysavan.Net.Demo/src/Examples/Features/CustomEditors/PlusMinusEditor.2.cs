/*
 * Grid cell editor that draws a minus icon at the left edge, a plus icon at the right edge and the
 * cell's text between them. A mouse click on one of the icons changes the cell's integer value by
 * -1 or +1. PaintCell and EditCell each work out the icon areas from the cell bounds and the image
 * widths, so the two must stay in step.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    public class PlusMinusEditor : UITypeEditorEx
    {
        public override bool GetPaintCellSupported()
        {
            return true;
        } // GetPaintCellSupported

        public override void PaintCell(PaintCellEventArgs e)
        {
            String text = e.Text;
            // The text is cleared before PaintAll so the background is drawn without it; the saved
            // text is then drawn only in the middle strip.
            e.Text = string.Empty;
            e.PaintAll();
            e.Handled = true;
            Rectangle rclMinus = e.Cell.VirtualBounds;
            rclMinus.Width = Resources.error.Width;
            Rectangle rclPlus = e.Cell.VirtualBounds;
            rclPlus.X = e.Cell.VirtualBounds.Right - Resources.error.Width;
            rclPlus.Width = Resources.error.Width;
            Rectangle rclText = e.Cell.VirtualBounds;
            rclText.X = rclMinus.Right;
            // The width is clamped at zero for narrow cells. With a cell 20 wide and 16-pixel
            // icons, the plus icon starts at 4 and the minus icon ends at 16, giving -12, which
            // becomes 0.
            rclText.Width = Math.Max(0, rclPlus.Left - rclMinus.Right);
            e.PaintText(text, rclText);
            e.Graphics.DrawImage(Resources.error, rclMinus);
            e.Graphics.DrawImage(Resources.add, rclPlus);
        } // PaintCell

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason retVal = StopEditReason.Nothing;
            // Only mouse clicks edit; any other start reason returns Nothing and leaves the value
            // unchanged.
            if (StartEditReason.MouseClick.Equals(reason) && cell.Column != null && cell.Row != null)
            {
                int sign = 0;
                Point mousePoint = cell.Row.Grid.PointToClient(Cursor.Position);
                Rectangle bounds = cell.VirtualBounds;
                bounds.X = cell.VirtualBounds.Right - Resources.error.Width;
                bounds.Width = Resources.add.Width;
                // The plus area is tested first, so where the two areas overlap in a narrow cell,
                // plus wins.
                if (bounds.Contains(mousePoint))
                {
                    sign = 1;
                }
                else
                {
                    bounds.X = cell.VirtualBounds.Left;
                    bounds.Width = Resources.error.Width;
                    if (bounds.Contains(mousePoint))
                    {
                        sign = -1;
                    }
                }
                if (sign != 0)
                {
                    // The cell value must be an int. A click outside both icons leaves the sign at
                    // 0 and changes nothing.
                    cell.Value = (int)cell.Value + sign;
                    retVal = StopEditReason.DataSourceChanged;
                }
            }
            return retVal;
        } // EditCell
    } // PlusMinusEditor
}
