using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Displays boolean values or null as a tri-state check box.
    /// </summary>
    /// <remarks>
    /// This editor can be used as CheckBoxes as native controls.
    /// </remarks>
    public class CheckBoxEditor : UITypeEditorEx
    {
        /// <summary>
        /// Returns true: this editor paints cells itself.
        /// </summary>
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        /// <summary>
        /// Repaints check box.
        /// </summary>
        /// <param name="e">
        /// A <see cref="PaintCellEventArgs"/> that contains the event data.
        /// </param>
        public override void PaintCell(PaintCellEventArgs e)
        {
            // This clears the Text bit and leaves every other part as it was: if Text is set, the
            // XOR removes it, and if it is not set, the AND keeps it cleared. The base class
            // therefore never paints the value's text under the box.
            e.Parts &= e.Parts ^ PaintPart.Text;
            base.PaintCell(e);

            var rc = e.Cell.VirtualBounds;
            // The glyph takes the size of the system scroll-bar arrow, clipped to the cell. For
            // example, a 17x17 glyph in a 40x20 cell is placed 11 pixels right and 1 pixel down.
            var h = Math.Min(SystemInformation.HorizontalScrollBarHeight, rc.Height);
            var w = Math.Min(SystemInformation.VerticalScrollBarWidth, rc.Width);

            rc.X += (rc.Width - w)/2;
            rc.Width = w;

            rc.Y += (rc.Height - h)/2;
            rc.Height = h;

            // Equals tolerates null and values that are not bool; anything other than true or
            // false is drawn as the inactive third state.
            if (Equals(true, e.Cell.Value))
            {
                ControlPaint.DrawCheckBox(e.Graphics, rc, ButtonState.Checked | ButtonState.Flat);
            }
            else if (Equals(false, e.Cell.Value))
            {
                ControlPaint.DrawCheckBox(e.Graphics, rc, ButtonState.Flat);
            }
            else
            {
                ControlPaint.DrawCheckBox(e.Graphics, rc, ButtonState.Flat | ButtonState.Inactive);
            }
        }

        /// <summary>
        /// Retrieves check to another state.
        /// </summary>
        /// <param name="service">Editor service instance.</param>
        /// <param name="cell">Cell instance containing data.</param>
        /// <param name="reason">Edit reason.</param>
        /// <returns>Editing result reason.</returns>
        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            var oldValue = cell.Value;
            // Both null and false become true, and only true becomes false, so a click can never
            // bring back the null state.
            cell.Value = !Equals(true, oldValue);

            return StopEditReason.UserStop;
        }

        #region Overrides.

        /// <summary>
        /// None means there is no drop-down or modal dialog; the click is handled entirely in
        /// EditCell.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// Returns false.
        /// </summary>
        public override bool Navigable
        {
            get { return false; }
        }

        #endregion
    }
}
