/*
 * Paints column headers and row selectors with a fill from the appearance, a soft white glow on
 * hover and a raised 3D border. Row selectors reuse the column path with the same rectangle as
 * both visible and virtual bounds. Clone builds a new renderer over a copy of the theme
 * appearance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Theming
{
	public class GridRenderer : IGridRenderer
	{
		private readonly Grid.ThemeAppearance _appearance;
		private readonly Color _effectColor = Color.White;

		public GridRenderer(Grid.ThemeAppearance appearance)
		{
			if (appearance == null)
			{
				throw new ArgumentNullException(nameof(appearance)); 
			}
			_appearance = appearance;
		}

		public virtual Grid.ThemeAppearance Appearance
		{
			get
			{
				return _appearance;
			}
		}

		public virtual void DrawColumnBackground(Grid grid, Appearance appearance, ElementState state,
			Rectangle visibleBounds, Rectangle virtualBounds, Graphics graphics)
		{
			GDIPlusRender.Instance.Fill(appearance, virtualBounds, visibleBounds, graphics);

			if (state == Net.Ui.ElementState.Hover)
			{
				Rectangle rect = virtualBounds;
				// Enlarges the ellipse by an eighth of each dimension on every side, e.g. an 80x24
				// header gives a 100x30 ellipse.
				rect.Inflate(virtualBounds.Width / 8, virtualBounds.Height / 8);

				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddEllipse(rect);

					using (PathGradientBrush brush = new PathGradientBrush(path))
					{
						brush.CenterColor = Color.FromArgb(200, _effectColor);
						// The centre sits at the horizontal middle, two pixels below the bottom
						// edge, so the glow rises from the bottom; the fill itself is limited to
						// visibleBounds.
						brush.CenterPoint = new PointF(virtualBounds.X + virtualBounds.Width / 2,
							virtualBounds.Y + virtualBounds.Height + 2);
						brush.SurroundColors = new Color[] { PaintHelper.AlphaBlend(appearance.BackColor, Color.FromArgb(0, _effectColor)) };
						graphics.FillRectangle(brush, visibleBounds);
					}
				}
			}

			// The border is drawn only for a non-empty virtual rectangle.
			if (virtualBounds.Width > 0 && virtualBounds.Height > 0)
			{
				ControlPaint.DrawBorder3D(graphics, virtualBounds, Border3DStyle.RaisedInner,
					Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
			}
		}

		public void DrawRowSelectorBackground(Grid grid, Appearance appearance, ElementState state, 
			Rectangle bounds, Graphics graphics)
		{
			DrawColumnBackground(grid, appearance, state, bounds, bounds, graphics);
		}

		public IGridRenderer Clone()
		{
			return new GridRenderer(new Grid.ThemeAppearance(Appearance));
		}
	}
}
