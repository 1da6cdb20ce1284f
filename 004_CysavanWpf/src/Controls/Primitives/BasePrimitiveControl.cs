using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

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
