using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    /// <summary>
    /// Allows to change choose the rating from.
    /// </summary>
    public class BulletEditor : UITypeEditorEx
    {
        #region UITypeEditorEx members

        /// <summary>
        /// Indicates whether editor supports SetContent events.
        /// </summary>
        /// <returns>True if events are supported.</returns>
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        /// <summary>
        /// Raised to paint the cell content.
        /// </summary>
        /// <param name="e">The <see cref="Cysavan.Net.Ui.PaintCellEventArgs"/> instance containing the event data.</param>
        public override void PaintCell(PaintCellEventArgs e)
        {
            // The text is cleared before PaintAll, so the numeric value is not drawn under the
            // bullets.
            e.Text = string.Empty;
            e.PaintAll();

            e.Handled = true;
            var r = e.Cell.VirtualBounds;

            // Centers five images of star_grey's width in the cell; if the cell is narrower than
            // five images, delta is negative and drawing starts at the left edge.
            var delta = (r.Width - 5 * Properties.Resources.star_grey.Width) / 2;
            r.X += Math.Max(0, delta);
            r.Width = Properties.Resources.star_grey.Width;

            for (var i = 0; i < 5; i++)
            {
                var image = default(System.Drawing.Image);

                switch (i)
                {
                    case 0:
                        image = Properties.Resources.bullet_ball_glass_grey;
                        break;
                    case 1:
                        image = Properties.Resources.bullet_ball_glass_green;
                        break;
                    case 2:
                        image = Properties.Resources.bullet_ball_glass_blue;
                        break;
                    case 3:
                        image = Properties.Resources.bullet_ball_glass_yellow;
                        break;
                    case 4:
                        image = Properties.Resources.bullet_ball_glass_red;
                        break;
                }

                if (null != image)
                {
                    var r1 = r;
                    // Every bullet except the one matching the cell value is shrunk by 4 px on
                    // each side, so the selected rating is drawn at full size. Equals compares
                    // boxed values, so only an int value can match i.
                    if (!Equals(i, e.Cell.Value))
                        r1.Inflate(-4, -4);

                    e.Graphics.DrawImage(image, r1,
                            new System.Drawing.Rectangle(new System.Drawing.Point(), image.Size),
                            System.Drawing.GraphicsUnit.Pixel);
                    r.X += r.Width;
                }
            }

            // The base call comes after Handled is set to true, so the base painter runs with
            // Handled already set.
            base.PaintCell(e);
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
            var retval = default(StopEditReason);

            // Acts only when editing starts with StartEditReason.Create, and uses the mouse
            // position at that moment to pick a rating.
            if (cell.Row != null)
                if (Equals(StartEditReason.Create, reason))
                {
                    var point = cell.Row.Grid.PointToClient(System.Windows.Forms.Cursor.Position);
                    var r = cell.VirtualBounds;
                    // This must use the same centering as PaintCell, or the clicked bullet will
                    // not match the bullet that is drawn.
                    var delta = (r.Width - 5 * Properties.Resources.star_grey.Width) / 2;
                    r.X += Math.Max(0, delta);
                    var width = Properties.Resources.star_grey.Width;

                    if (r.Contains(point))
                        if (width > 0)
                        {
                            // Integer division gives the bullet index: with 16 px images, a click
                            // 40 px from the left edge selects 2. r keeps the full cell width, so
                            // a click past the fifth bullet can give an index above 4.
                            cell.Value = (point.X - r.X) / width;
                            cell.Invalidate();
                        }

                    retval = StopEditReason.KeyboardHandled;
                }

            return retval;
        }

        /// <summary>
        /// Gets cell editor style.
        /// </summary>
        /// <param name="context">Editor context.</param>
        /// <returns>Type editor.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// gets a value indicating whether cell is navigable.
        /// </summary>
        public override bool Navigable => false;

        #endregion UITypeEditorEx members
    }
}
