using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// The selector at the left of a row, drawn with the grid's row selector appearance. Its data
	/// context is the row, which the grid's row selector template, if any, is applied to.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class RowSelectorControl : BasePrimitiveControl
	{
		private readonly VisualCollection _visualChildren;
		private readonly ContentPresenter _contentControl = new ContentPresenter();
		private GridControl _grid;

		public RowSelectorControl()
		{
			_visualChildren = new VisualCollection(this);
			_visualChildren.Add(_contentControl);
			ClipToBounds = true;
		}

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			_grid = VisualTreeHelper<GridControl>.GetParent(this);
			base.OnVisualParentChanged(oldParent);
		}

		protected override int VisualChildrenCount
		{
			get { return _visualChildren.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return _visualChildren[index];
		}

		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		/// <summary>
		/// The template is taken from the grid on every measure, so a new template shows once the
		/// rows are invalidated.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			using (new MeasureLayoutChecher.MeasureOverride())
			{
				var template = _grid != null ? _grid.TemplateRowSelector : null;
				if (_contentControl.ContentTemplate != template)
				{
					_contentControl.ContentTemplate = template;
					// The content follows the data context (the row) while there is a template;
					// without one there is nothing to show, so the row is not printed as text.
					if (template != null)
						_contentControl.SetBinding(ContentPresenter.ContentProperty, new Binding());
					else
						BindingOperations.ClearBinding(_contentControl, ContentPresenter.ContentProperty);
				}

				if (_grid != null && _grid.AppearanceRowSelectorForeground != null)
					TextElement.SetForeground(_contentControl, _grid.AppearanceRowSelectorForeground);

				var size = new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
					double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
				_contentControl.Measure(size);

				InvalidateVisual();
				return size;
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			using (new MeasureLayoutChecher.ArrangeOverride())
			{
				_contentControl.Arrange(new Rect(arrangeBounds));
				return arrangeBounds;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (_grid != null)
				RenderBox(drawingContext, RenderSize, _grid.AppearanceRowSelectorBackground,
					_grid.AppearanceRowSelectorBorder, _grid.AppearanceRowSelectorBorderThickness);
		}
	}
}
