/*
 * Draws a cell as a minus icon on the left, the text in the middle and a plus icon on the right. A
 * left click on either icon changes the cell's integer value by one. PaintCell and EditCell each
 * work out the icon strips from the cell bounds and the image widths, so the drawn areas and the
 * clickable areas stay in step only while both use the same widths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using Cysavan.Net.Demo.Properties;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    public class PlusMinusEditor : UITypeEditorEx
    {
		#region Overrides
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        /// <summary>
        /// Takes over painting for the whole cell and splits its bounds into three horizontal
        /// strips.
        /// </summary>
        public override void PaintCell(PaintCellEventArgs e)
        {
            string text = e.Text;
            // The text is cleared so PaintAll draws the cell without it; it is drawn again
            // afterwards into the narrower middle strip.
            e.Text = string.Empty;
            e.PaintAll();
            e.Handled = true;
            Rectangle minusRectangle = e.Cell.VirtualBounds;
            minusRectangle.Width = Resources.error.Width;
            Rectangle plusRectangle = 
                new Rectangle(e.Cell.VirtualBounds.Right - Resources.error.Width, e.Cell.VirtualBounds.Top, 
                    Resources.error.Width, e.Cell.VirtualBounds.Height);
            Rectangle textRectangle = e.Cell.VirtualBounds;
            textRectangle.X = minusRectangle.Right;
            // For bounds X=100 and Width=80 with a 16-pixel icon, minus covers 100–116, plus
            // covers 164–180 and the text covers 116–164, which is 48 pixels. A cell narrower than
            // two icons gets width 0 here rather than a negative width.
            textRectangle.Width = Math.Max(0, plusRectangle.Left - minusRectangle.Right);
            e.PaintText(text, textRectangle);
            e.Graphics.DrawImage(Resources.error, minusRectangle);
            e.Graphics.DrawImage(Resources.add, plusRectangle);
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason stopEditReason = StopEditReason.Undefined;
            if (StartEditReason.LButtonClick.Equals(reason) && cell.Column != null && cell.Row != null)
            {
                int multiplier = 0;
                // Cursor.Position is in screen coordinates, so it is converted to grid client
                // coordinates before the hit tests.
                Point cursorPosition = cell.Row.Grid.PointToClient(Cursor.Position);
                Rectangle plusRectangle =
                    new Rectangle(cell.VirtualBounds.Right - Resources.error.Width, cell.VirtualBounds.Top,
                        Resources.add.Width, cell.VirtualBounds.Height);
                // The right strip is tested first, so in a cell narrow enough for the strips to
                // overlap, a click counts as plus.
                if(plusRectangle.Contains(cursorPosition))
                    multiplier = 1;
                else
                {
                    plusRectangle = new Rectangle(cell.VirtualBounds.Left, cell.VirtualBounds.Top,
                            Resources.error.Width, cell.VirtualBounds.Height);
                    if(plusRectangle.Contains(cursorPosition))
                        multiplier = -1;
                }

                if (multiplier != 0)
                {
                    // The value is unboxed as int, so the cell must hold a boxed int. A click
                    // outside both icons leaves the value alone and returns Undefined.
                    cell.Value = (int)cell.Value + multiplier;
                    stopEditReason = StopEditReason.UserStop;
                }
            }

            return stopEditReason;
        }
		#endregion

    }
}
