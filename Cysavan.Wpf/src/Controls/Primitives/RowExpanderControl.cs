using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// The expansion button of a row. It is drawn at the right end of the space it is arranged in,
	/// at the grid's expansion button width: a box with a minus for an expanded row and a plus for
	/// a collapsed one, or the grid's collapse/expand template when one is set. Rows without
	/// children show no button unless the grid's ExpansionButtonState event asks for one.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class RowExpanderControl : BasePrimitiveControl
	{
		private const double BoxSize = 8;

		private BaseRowControl _rowControl;
		private GridControl _grid;

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			_rowControl = VisualTreeHelper<BaseRowControl>.GetParent(this);
			_grid = VisualTreeHelper<GridControl>.GetParent(this);
			base.OnVisualParentChanged(oldParent);
		}

		internal void ArrangeInternal(Rect arrangeRectangle)
		{
			Arrange(arrangeRectangle);
		}

		internal override void Invalidate()
		{
			InvalidateVisual();
			base.Invalidate();
		}

		private ExpansionButtonState State
		{
			get
			{
				var node = _rowControl != null ? _rowControl.Node : null;
				if (node == null || _grid == null || node.Row == null)
					return ExpansionButtonState.Hidden;

				var state = !_grid.SettingsExpansionButtonEnabled || node.ChildrenCount == 0
					? ExpansionButtonState.Hidden
					: node.Expanded ? ExpansionButtonState.Expanded : ExpansionButtonState.Collapsed;

				return _grid.GetExpansionButtonState(node.Row, state);
			}
		}

		/// <summary>
		/// Picks the template that fits the state; a change of template is applied on the next
		/// measure.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			using (new MeasureLayoutChecher.MeasureOverride())
			{
				var state = State;
				var template = _grid == null ? null
					: state == ExpansionButtonState.Expanded ? _grid.TemplateExpansionButtonCollapse
					: state == ExpansionButtonState.Collapsed ? _grid.TemplateExpansionButtonExpand
					: null;
				if (Template != template)
					Template = template;

				var size = new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
					double.IsInfinity(constraint.Height) ? 0 : constraint.Height);

				if (VisualChildrenCount > 0)
				{
					var child = GetVisualChild(0) as UIElement;
					if (child != null)
						child.Measure(new Size(ButtonWidth(size.Width), size.Height));
				}

				InvalidateVisual();
				return size;
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			using (new MeasureLayoutChecher.ArrangeOverride())
			{
				if (VisualChildrenCount > 0)
				{
					var child = GetVisualChild(0) as UIElement;
					var width = ButtonWidth(arrangeBounds.Width);
					if (child != null)
						child.Arrange(new Rect(arrangeBounds.Width - width, 0, width, arrangeBounds.Height));
				}
				return arrangeBounds;
			}
		}

		private double ButtonWidth(double width)
		{
			return Math.Max(0, Math.Min(width, _grid != null ? _grid.SettingsExpansionButtonWidth : width));
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// A template draws the button itself.
			if (Template != null)
				return;

			var state = State;
			if (state == ExpansionButtonState.Hidden)
				return;

			var width = ButtonWidth(ActualWidth);
			var size = Math.Min(BoxSize, Math.Min(width, ActualHeight) - 2);
			if (size <= 2)
				return;

			var left = Math.Round(ActualWidth - width + (width - size) / 2) + 0.5;
			var top = Math.Round((ActualHeight - size) / 2) + 0.5;
			var pen = new Pen(Foreground ?? Brushes.Black, 1);
			pen.Freeze();

			drawingContext.DrawRectangle(Brushes.White, pen, new Rect(left, top, size, size));
			var middleY = top + size / 2;
			var middleX = left + size / 2;
			drawingContext.DrawLine(pen, new Point(left + 2, middleY), new Point(left + size - 2, middleY));
			if (state == ExpansionButtonState.Collapsed)
				drawingContext.DrawLine(pen, new Point(middleX, top + 2), new Point(middleX, top + size - 2));
		}
	}
}
