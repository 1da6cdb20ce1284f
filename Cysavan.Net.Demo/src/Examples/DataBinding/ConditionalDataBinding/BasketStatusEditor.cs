using System.Drawing;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding
{
    /// <summary>
    /// Editor allows to activate/deactivate a basket.
    /// </summary>
    public class BasketStatusEditor : UITypeEditorEx
    {
        #region Fields

        /// <summary>
        /// Gets the font used to paint the value.
        /// </summary>
        private readonly Font _font;

        #endregion Fields

        #region UITypeEditorEx members

        /// <summary>
        /// Initializes a new instance of the <see cref="BasketStatusEditor"/> class.
        /// </summary>
        public BasketStatusEditor()
        {
            try
            {
                // If the font cannot be created, the constructor falls back to the system menu
                // font rather than failing.
                _font = new Font(
                    "Microsoft Sans Serif",
                    8.25f,
                    FontStyle.Bold);
            }
            catch
            {
                _font = SystemFonts.MenuFont;
            }
        }

        /// <summary>
        /// Indicates whether editor supports SetContent events.
        /// </summary>
        /// <returns>True if events are supported.</returns>
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        /// <summary>
        /// Raised to paint the cell.
        /// </summary>
        /// <param name="e">The <see cref="Cysavan.Net.Ui.PaintCellEventArgs"/> instance containing the event data.</param>
        public override void PaintCell(PaintCellEventArgs e)
        {
            // Rows whose data object is not a Basket get no painting here, and Handled stays
            // false.
            var basket = e.Cell.Row.DataObject as Basket;

            // Text is cleared from the parts first, so PaintAll draws only the background and
            // borders, and the status bar is drawn on top without the raw value.
            e.Parts &= ~PaintPart.Text;

            if (basket != null)
            {
                e.PaintAll();
                e.Handled = true;

                var r = e.Cell.VirtualBounds;
                r.Inflate(-2, -1);

                var count = 0;
                foreach (var order in basket.Orders)
                    if (order.Status == Status.Active)
                        count++;

                // The green share is the fraction of active orders: a 100 px wide area with 3 of 4
                // orders active gives 75 px. With no orders the fraction is 0, so the whole width
                // goes to the orange part.
                double width = r.Width;
                width *= basket.Orders.Count > 0 ? (count / (double) basket.Orders.Count) : 0;

                var r1 = r;
                r1.Width = (int) width;

                e.Render.DrawCaption(
                    new Appearance(SystemColors.WindowText, Color.LightGreen),
                    ElementState.Normal, r1, BorderSide.Left | BorderSide.Top | BorderSide.Right | BorderSide.Bottom, e.Graphics);

                // The orange part starts where the green part ends and takes the rest of the
                // width, so the two together always fill r.
                var r2 = r;
                r2.Width = r.Width - r1.Width;
                r2.X = r1.Right;

                e.Render.DrawCaption(
                    new Appearance(SystemColors.WindowText,
                        System.Windows.Forms.ControlPaint.LightLight(Color.OrangeRed)), ElementState.Normal, r2,
                    BorderSide.Left | BorderSide.Top | BorderSide.Right | BorderSide.Bottom, e.Graphics);

                // The caption is drawn only when there is something to start or stop. The text
                // follows basket.Status, not the count of active orders.
                if (basket.Orders.Count > 0)
                {
                    var text = "Start all";

                    switch (basket.Status)
                    {
                        case Status.Active:
                            text = "Stop all";
                            break;
                    }

                    e.Font = _font;
                    e.PaintText(text, r);
                }
            }
        }

        /// <summary>
        /// Starts cell editing.
        /// </summary>
        /// <param name="service">The service allowing to manage cell editing.</param>
        /// <param name="cell">The cell being edited.</param>
        /// <param name="reason">Reason of starting.</param>
        /// <returns>The reason why editing has been stopped.</returns>
        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            var basket = cell.Row.DataObject as Basket;

            if (basket != null)
            {
                // Check statuses of all orders
                var count = 0;
                foreach (var order in basket.Orders)
                    if (order.Status == Status.Active)
                        count++;

                // One click toggles every order: if any order is active they all become inactive,
                // otherwise they all become active.
                foreach (var order in basket.Orders)
                    order.Status = (count > 0) ? Status.Inactive : Status.Active;
            }

            return StopEditReason.UserStop;
        }

        #endregion UITypeEditorEx members
    }
}
