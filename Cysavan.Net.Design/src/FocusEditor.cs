/*
 * UITypeEditor that fills the property grid's value preview box with the color of a Grid.GridFocus
 * value.
 */
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    internal class FocusEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Returning true makes the property grid reserve the preview box and call PaintValue.
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            var focus = e.Value as Grid.GridFocus;
            // A null or non-GridFocus value leaves the box as the base editor drew it.
            if (focus != null)
            {
                using (var brush = new SolidBrush(focus.Color))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
        }
    }
}
