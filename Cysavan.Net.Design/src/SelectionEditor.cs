/*
 * Lets a property grid show a GridSelection value as a swatch of its Color, filling the preview
 * box after the base painting. Any other value leaves only the base painting.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

namespace Cysavan.Net.Design
{
    public sealed class SelectionEditor : UITypeEditor
    {
        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            Cysavan.Net.Ui.Grid.GridSelection hl = e.Value as Cysavan.Net.Ui.Grid.GridSelection;

            if (null != hl)
            {
                using (Brush brush = new SolidBrush(hl.Color))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
        }
    }
}
