/*
 * Grid cell editor that shows an integer value as a row of five star images and lets a left click
 * set that value. PaintCell draws the stars itself. EditCell turns the click position into a star
 * count, using the same virtual bounds and star width.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Properties;
using System.Drawing;

namespace Cysavan.Net.Demo.Examples.Features.Reporting
{
    public class RatingEditor : UITypeEditorEx
    {
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            e.Text = string.Empty;
            e.PaintAll();
            e.Handled = true;
            Rectangle bounds = e.Cell.VirtualBounds;
            bounds.Width = Resources.star_grey.Width;

            for (int i = 0; i < 5; i++)
            {
                // A null or non-integer value draws no stars, only the background from PaintAll.
                if (e.Cell.Value != null && e.Cell.Value is int)
                {
                    int selectedStar = (int)e.Cell.Value;
                    // Stars before the value are yellow and the rest grey: a value of 3 gives
                    // three yellow stars, then two grey.
                    Image image = i >= selectedStar ? Resources.star_grey : Resources.star_yellow;
                    e.Graphics.DrawImage(image, bounds);
                    bounds.X += bounds.Width;
                }
            }
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            if (cell.Row != null && StartEditReason.LButtonClick.Equals(reason))
            {
                // Cursor.Position is in screen coordinates; converting it to grid coordinates lets
                // it be compared with the cell bounds.
                Point point = cell.Row.Grid.PointToClient(Cursor.Position);
                Rectangle bounds = cell.VirtualBounds;
                int width = Resources.star_grey.Width;
                if (bounds.Contains(point) && width > 0)
                {
                    // The star index comes from the click offset: with 16-pixel stars, a click 40
                    // pixels in gives 40 / 16 + 1 = 3. A click past the fifth star in a wider cell
                    // gives more than 5, which paints as five yellow stars.
                    cell.Value = (point.X - bounds.X) / width + 1;
                    cell.Invalidate();
                }
            }

            return StopEditReason.UserStop;
        }
    }
}
