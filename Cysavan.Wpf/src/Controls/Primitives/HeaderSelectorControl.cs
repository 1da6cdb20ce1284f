using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// The box above the row selectors, left of a header's columns, drawn with the grid's header
	/// selector appearance.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class HeaderSelectorControl : BasePrimitiveControl
	{
		private GridControl _grid;

		/// <summary>
		/// The header this selector belongs to.
		/// </summary>
		public object Content { get; set; }

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			_grid = VisualTreeHelper<GridControl>.GetParent(this);
			base.OnVisualParentChanged(oldParent);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			InvalidateVisual();
			return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
				double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (_grid != null)
				RenderBox(drawingContext, RenderSize, _grid.AppearanceHeaderSelectorBackground,
					_grid.AppearanceHeaderSelectorBorder, _grid.AppearanceHeaderSelectorBorderThickness);
		}
	}
}
