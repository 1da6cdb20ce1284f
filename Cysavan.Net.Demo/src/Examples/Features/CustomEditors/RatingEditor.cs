using System.Drawing;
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
    public class RatingEditor : UITypeEditorEx
    {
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

            Rectangle r = e.Cell.VirtualBounds; // get full editor display area  
            // Each star slot is as wide as the grey star image, laid out left to right from the
            // cell's left edge.
            r.Width = Resources.star_grey.Width;

            for (int i = 0; i < 5; i++)
            {
                int val = (int)e.Cell.Value; // get value

                // Star i is yellow while i <= value. Value 0 lights one star, 4 or more lights all
                // five, and a negative value lights none.
                Image img = (i > val) ? Resources.star_grey : Resources.star_yellow;
                e.Graphics.DrawImage(img, r);

                r.X += r.Width;
            }
        }


        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason sr = StopEditReason.Undefined;

            // open editor on mouse click
            if (cell.Row != null && Equals(StartEditReason.LButtonClick, reason))
            {
                Point ptMouse = cell.Row.Grid.PointToClient(Forms.Cursor.Position);

                Rectangle r = cell.VirtualBounds; // get full editor display area  

                int cellWidth = Resources.star_grey.Width;

                // Value is the index of the clicked slot. For example, with 16 px stars a click 40
                // px in gives 2. Clicks past the fifth star give values above 4.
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
