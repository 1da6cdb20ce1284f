/*
 * Lets a property grid show a Grid.GridFocus value as a small swatch, filling the preview box it
 * is given with that value's Color.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    internal class FocusEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            var value = e.Value as Grid.GridFocus;
            // A null value, or a value of another type, gets only the base painting.
            if (value != null)
            {
                using (Brush br = new SolidBrush(value.Color))
                {
                    e.Graphics.FillRectangle(br, e.Bounds);
                }
            }
        }
    }
}
