using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Ui;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    /// <summary>
    /// Represents an editor for rating values
    /// </summary>
    public class BulletEditor : UITypeEditorEx
    {
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            e.Text = string.Empty; // clear any initial content

            e.PaintAll();
            e.Handled = true;

            Rectangle r = e.Cell.VirtualBounds; // get full editor display area

            // Centres five slots. For example, a 100 px cell with 16 px images gives (100 - 80) /
            // 2 = 10 px. Narrower cells stay left-aligned. Slot width comes from the star image,
            // not the bullets.
            int diff = (r.Width - Resources.star_grey.Width * 5) / 2;
            r.X += Math.Max(0, diff);

            r.Width = Resources.star_grey.Width;

            for (int i = 0; i < 5; i++)
            {
                Image img = null;

                switch (i)
                {
                    case 0: img = Resources.bullet_ball_glass_grey; break;
                    case 1: img = Resources.bullet_ball_glass_green; break;
                    case 2: img = Resources.bullet_ball_glass_blue; break;
                    case 3: img = Resources.bullet_ball_glass_yellow; break;
                    case 4: img = Resources.bullet_ball_glass_red; break;
                }

                if (img != null)
                {
                    Rectangle rr = r;

                    // Compares against a boxed int, so only an int value can select a bullet. The
                    // selected one is drawn full size and the others are shrunk by 4 px on each
                    // side.
                    if (!Equals(i, e.Cell.Value))
                    {
                        rr.Inflate(-4, -4);
                    }

                    // Scales the whole image into the slot, whatever its own size.
                    e.Graphics.DrawImage(img, rr, new Rectangle(new Point(), img.Size), GraphicsUnit.Pixel);

                    r.X += r.Width;
                }
            }

            // Issue: If you draw in low-level form, highlighting will be not available
            // I have to call it explicitly
            base.PaintCell(e);
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason sr = StopEditReason.Undefined;

            // open editor on mouse click

            if (cell.Row != null && Equals(StartEditReason.LButtonClick, reason))
            {
                Point ptMouse = cell.Row.Grid.PointToClient(Forms.Cursor.Position);

                Rectangle r = cell.VirtualBounds; // get full editor display area  

                // Must match the offset in PaintCell so that clicks map onto the drawn bullets.
                int diff = (r.Width - Resources.star_grey.Width * 5) / 2;
                r.X += Math.Max(0, diff);

                int cellWidth = Resources.star_grey.Width;

                // r keeps the full width after the shift, so clicks right of the fifth bullet can
                // give values above 4.
                if (r.Contains(ptMouse) && cellWidth > 0)
                {
                    // set new value
                    cell.Value = (ptMouse.X - r.X) / cellWidth;
                    cell.Invalidate();
                }

                sr = StopEditReason.UserStop;
            }

            return sr;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // No dropdown or modal editor; values are set only by clicks in EditCell.
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        ///Because the editor has its own mouse event processing 
        ///(writes values via mouse click) we remove keyboard navigation at all.
        /// </summary>
        public override bool Navigable
        {
            get { return false; }
        }
    }
}
