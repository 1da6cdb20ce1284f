/*
 * Paints a colour swatch for GridHighlighting values in a property grid: it fills the preview box
 * with the highlighting's Color after the base painting. Any other value gets only the base
 * painting.
 */
using System.Drawing.Design;

using Cysavan.Net.Ui;
using Cysavan.Net.Ui.Grid;
using Cysavan.Net.Ui.Grid.Collections;
using System.ComponentModel;
using System.Drawing;

namespace Cysavan.Net.Design
{
    internal sealed class HighlightingEditor : UITypeEditor
    {
        #region UITypeEditor implementation

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            GridHighlighting highlighting = e.Value as GridHighlighting;
            if(highlighting != null)
            {
                // The brush is disposed as soon as the fill is done, so each paint call releases
                // its GDI handle.
                using(Brush brush = new SolidBrush(highlighting.Color))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
        }

        #endregion UITypeEditor implementation
    }
}
