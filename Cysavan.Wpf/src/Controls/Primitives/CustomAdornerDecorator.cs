using System.Windows.Documents;
using System.Windows.Controls;
using System.ComponentModel;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
    //For some reason the Adorner Decorator holds up the measure pass for its
    //children. I guess they didn't expect a user control to be its child.
    //To get around this this class calls Measure on its child imediatly, thus
    //allowing the wpf layout system to correctly calculate the children's sizes.

	/// <summary>
	/// A class that overrides AdornerDecorator.
	/// </summary>
    [DesignTimeVisible(false)]
	public class CustomAdornerDecorator : AdornerDecorator
	{
		/// <summary>
		/// Invalidates the measure of the child control and of this decorator.
		/// </summary>
		public void Invalidate()
		{
			using (var m = new MeasureLayoutChecher.MeasureOverride())
			{
				Control child = this.Child as Control;
				// The child is not invalidated while an arrange pass is in progress.
				if (child != null && !m.IsArranging)
				{
					child.InvalidateMeasure();
				}
			}

			this.InvalidateMeasure();
		}

		/// <summary>
		/// Measures the child control.
		/// </summary>
		/// <param name="constraint">The constraint.</param>
		/// <returns></returns>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
		{
			using (var m = new MeasureLayoutChecher.MeasureOverride())
			{
				Control child = this.Child as Control;
				if (child != null && !m.IsArranging)
				{
					child.Measure(constraint);
					// Reports the child's desired size as its own, not the incoming constraint.
					constraint = child.DesiredSize;
				}
				this.InvalidateVisual();
				return constraint;
			}
		}

		/// <summary>
		/// Arranges the child control.
		/// </summary>
		/// <param name="finalSize">The final size.</param>
		/// <returns></returns>
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
		{
			using (var m = new MeasureLayoutChecher.ArrangeOverride())
			{
				// A BasePrimitiveControl child is arranged here; any other child is
				// arranged by the base decorator.
				BasePrimitiveControl child = this.Child as BasePrimitiveControl;
				if (child != null)
				{
					child.Arrange(new System.Windows.Rect(0, 0, finalSize.Width, finalSize.Height));
				}
				else
				{
					return base.ArrangeOverride(finalSize);
				}
				return finalSize;
			}
		}
	}
}
