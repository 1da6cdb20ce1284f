/*
 * Draws each grid cell bound to an Order as a button whose caption and color follow the order's
 * status, and changes that status when the cell is edited. PaintCell and EditCell read the same
 * Order from the cell's row and use matching status cases, so "Start" goes with Created or
 * Cancelled and "Stop" goes with Active.
 */
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding
{
    public class OrderStatusEditor : UITypeEditorEx
    {
        public
        override bool GetPaintCellSupported()
        {
            return true;
        }

        public
        override void PaintCell(PaintCellEventArgs e)
        {
            // Rows whose data object is not an Order are left untouched here: nothing is painted
            // and Handled keeps its incoming value.
            Order order = e.Cell.Row.DataObject as Order;
            if (order != null)
            {
                // Clears only the Editor bit from the parts to paint, so the default painting
                // below draws no stock button under the custom one.
                e.Parts ^= (e.Parts &PaintPart.Editor);
                e.PaintAll();
                e.Handled = true;
                Rectangle rbtn = e.Cell.VirtualBounds;
                // Shrinks the button by 2 px on the left and right and by 1 px on the top and
                // bottom, so a 100x20 cell gives a 96x18 button.
                rbtn.Inflate (-2, -1);
                // These defaults apply to Active and to any status not named in the switch below.
                Color btnColor = Color.LightGreen;
                string text = "Stop";
                BorderSide sides = BorderSide.Left|BorderSide.Right|BorderSide.Top|BorderSide.Bottom;

                switch (order.Status) // Conditional custom draw
                {
                    case Status.Created:
                    case Status.Cancelled:
                        btnColor = ControlPaint.LightLight(Color.OrangeRed);
                        text = "Start";
                        break;
                }
                e.Render.DrawCaption (new Appearance (SystemColors.WindowText, btnColor), ElementState.Normal, rbtn, sides, e.Graphics);
                e.PaintText (text, rbtn);
            }
        }

        public
        override StopEditReason EditCell (IGridEditorService service, Cell cell, StartEditReason reason)
        {
            Order order = cell.Row.DataObject as Order;
            if (order != null)
            {
                // Statuses other than Created, Cancelled and Active are left unchanged, and
                // UserStop is returned in every case, including rows that hold no Order.
                switch (order.Status) // Button clicked
                {
                    case Status.Created:
                    case Status.Cancelled:
                        order.Status = Status.Active;
                        break;
                    case Status.Active:
                        order.Status = Status.Cancelled;
                        break;
                }
            }
            return StopEditReason.UserStop;
        }
    }
}
