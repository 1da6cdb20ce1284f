using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
	public sealed class SelectionEditor : UITypeEditor
	{
		/// <summary>
		/// Always true, so the property grid draws a swatch next to the value.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

        /// <summary>
        /// Paint a representation of the value of a given object.
        /// </summary>
        /// <param name="e">A PaintValueEventArgs.</param>
        public override void PaintValue(PaintValueEventArgs e)
		{
			base.PaintValue(e);
			// Values that are not a GridSelection keep only the base painting.
			Grid.GridSelection sel = e.Value as Grid.GridSelection;
			if (sel != null)
			{
				using (Brush brush = new SolidBrush(sel.Color))
				{
					e.Graphics.FillRectangle(brush, e.Bounds);
				}
			}
		}
	}
}
