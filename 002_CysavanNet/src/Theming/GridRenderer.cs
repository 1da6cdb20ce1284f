using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Theming
{
	/// <summary>
	/// A GDI+ based grid renderer.
	/// You'll have to inherit this class in order to use your own drawing engine.
	/// </summary>
	public class GridRenderer
	{
		private readonly Grid.ThemeAppearance _appearance;
		private readonly Color _effectColor = Color.White;

		/// <summary>
		/// Initialize a new instance of GridRenderer class.
		/// </summary>
		/// <param name="appearance">The appearance to use</param>
		public GridRenderer(Grid.ThemeAppearance appearance)
		{
			if (appearance == null)
				throw new ArgumentNullException("appearance");

			_appearance = appearance;
		}

		/// <summary>
		/// Gets the appearance this renderer uses for theming.
		/// </summary>
		public virtual Grid.ThemeAppearance Appearance
		{
			get { return _appearance; }
		}

		#region Drawing

		public virtual void DrawBackground(Grid grid, Appearance appearance, ElementState state, Rectangle visibleBounds, Rectangle virtualBounds, Graphics graphics)
		{
            // The base fill is painted first so the hover glow and border are drawn over it.
            GDIPlusRender.Instance.Fill(appearance, virtualBounds, visibleBounds, graphics);

			if (state == ElementState.Hover)
			{
				Rectangle rcEffect = virtualBounds;
				// Growing the ellipse by an eighth per side lets the glow reach the corners; a
				// 80x40 cell inflates by 10 and 5 to 100x50.
				rcEffect.Inflate(virtualBounds.Width / 8, virtualBounds.Height / 8);

				using (GraphicsPath gp = new GraphicsPath())
				{
					gp.AddEllipse(rcEffect);
					using (PathGradientBrush pthGrBrush = new PathGradientBrush(gp))
					{
						pthGrBrush.CenterColor = Color.FromArgb(200, _effectColor);
						// The centre sits 2 pixels below the bottom edge, so the glow is brightest
						// along the lower border and fades upward.
						pthGrBrush.CenterPoint = new PointF(virtualBounds.X + virtualBounds.Width / 2,
							virtualBounds.Y + virtualBounds.Height + 2);
						pthGrBrush.SurroundColors = new Color[] 
			            {
				            PaintHelper.AlphaBlend(appearance.BackColor, Color.FromArgb(0, _effectColor)) 
			            };
						// Only the visible part is filled, although the gradient is laid out on
						// the full virtual bounds.
						graphics.FillRectangle(pthGrBrush, visibleBounds);
					}
				}
			}
			
			// The raised border is drawn last so neither fill covers it.
			ControlPaint.DrawBorder3D(graphics, virtualBounds, Border3DStyle.RaisedInner, 
				Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
		}

		#endregion
	}
}
