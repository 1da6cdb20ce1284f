using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// Base for grid primitives that repaint whenever their size or measure changes; measure always
	/// claims the whole constraint.
	/// </summary>
	[DesignTimeVisible (false)]
	internal class BasePrimitiveControl : Control
	{
		protected override void OnRenderSizeChanged (SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged (sizeInfo);

			InvalidateVisual ();
		}

		internal virtual void Invalidate ()
		{
			InvalidateMeasure ();
		}

		/// <summary>
		/// Fills the given size with the background and draws each side of the border at its own
		/// width, e.g. a thickness of (0, 0, 0, 1) draws only a line along the bottom. Null brushes
		/// draw nothing.
		/// </summary>
		internal static void RenderBox (DrawingContext drawingContext, Size size, Brush background, Brush border, Thickness thickness)
		{
			if (background != null)
				drawingContext.DrawRectangle (background, null, new Rect (size));

			if (border == null)
				return;

			if (thickness.Left > 0)
				drawingContext.DrawRectangle (border, null, new Rect (0, 0, Math.Min (thickness.Left, size.Width), size.Height));
			if (thickness.Top > 0)
				drawingContext.DrawRectangle (border, null, new Rect (0, 0, size.Width, Math.Min (thickness.Top, size.Height)));
			if (thickness.Right > 0)
				drawingContext.DrawRectangle (border, null, new Rect (Math.Max (0, size.Width - thickness.Right), 0, Math.Min (thickness.Right, size.Width), size.Height));
			if (thickness.Bottom > 0)
				drawingContext.DrawRectangle (border, null, new Rect (0, Math.Max (0, size.Height - thickness.Bottom), size.Width, Math.Min (thickness.Bottom, size.Height)));
		}

		protected override Size MeasureOverride (Size constraint)
		{
			using (new MeasureLayoutChecher.MeasureOverride ())
			{
				base.MeasureOverride (constraint);

				InvalidateVisual ();

				return constraint;
			}
		}
	}
}
