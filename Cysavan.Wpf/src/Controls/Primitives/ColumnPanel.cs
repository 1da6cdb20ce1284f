using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// Lays out the visible columns of a header side by side, at the same places the row panes put
	/// their cells: fixed columns at the left, the others moved by the horizontal scroll offset, and
	/// every column scaled to the width under Stretch.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class ColumnPanel : BasePrimitiveControl
	{
		private readonly VisualCollection _visualChildren;
		private readonly List<ColumnControl> _columnControls = new List<ColumnControl>();
		private Header _header;
		private GridControl _grid;
		private IScrollInfo _scrollInfo;

		public ColumnPanel()
		{
			_visualChildren = new VisualCollection(this);
			ClipToBounds = true;
			Focusable = false;
		}

		/// <summary>
		/// The header whose columns are shown.
		/// </summary>
		public Header Content
		{
			get { return _header; }
			set
			{
				if (_header == value)
					return;
				_header = value;
				InvalidateMeasure();
			}
		}

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			_grid = VisualTreeHelper<GridControl>.GetParent(this);
			_scrollInfo = VisualTreeHelper<GridScrollControl>.GetParent(this);
			base.OnVisualParentChanged(oldParent);
		}

		internal void InvalidateColumn(Column column)
		{
			foreach (var control in _columnControls)
			{
				if (control.Column == column)
					control.Invalidate();
			}
			InvalidateMeasure();
		}

		internal override void Invalidate()
		{
			foreach (var control in _columnControls)
				control.Invalidate();
			base.Invalidate();
		}

		protected override int VisualChildrenCount
		{
			get { return _visualChildren.Count; }
		}

		/// <summary>
		/// Children are handed out in reverse order, so the fixed columns, which come first, are
		/// drawn last and stay on top of scrolled columns passing under them.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			return _visualChildren[_visualChildren.Count - 1 - index];
		}

		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		private IList<Column> Columns
		{
			get { return _header != null ? _header.VisibleColumns : null; }
		}

		protected override Size MeasureOverride(Size constraint)
		{
			using (var checker = new MeasureLayoutChecher.MeasureOverride())
			{
				var columns = Columns;
				var count = columns != null ? columns.Count : 0;
				var height = double.IsInfinity(constraint.Height) ? (_header != null ? _header.ColumnPanelHeight : 0) : constraint.Height;
				double total = 0;

				// Column controls are created as needed and kept; unused ones are collapsed.
				for (var i = _columnControls.Count; i < count; i++)
				{
					var control = new ColumnControl();
					_columnControls.Add(control);
					_visualChildren.Add(control);
				}

				for (var i = 0; i < _columnControls.Count; i++)
				{
					var control = _columnControls[i];
					if (i < count)
					{
						control.Column = columns[i];
						control.Visibility = Visibility.Visible;
						total += columns[i].Width;
						if (!checker.IsArranging)
							control.Measure(new Size(columns[i].Width, height));
					}
					else
					{
						control.Column = null;
						control.Visibility = Visibility.Collapsed;
					}
				}

				InvalidateVisual();

				return new Size(double.IsInfinity(constraint.Width) ? total : constraint.Width, height);
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			using (new MeasureLayoutChecher.ArrangeOverride())
			{
				var columns = Columns;
				var count = columns != null ? Math.Min(columns.Count, _columnControls.Count) : 0;
				if (count == 0)
					return arrangeBounds;

				var fixedCount = Math.Min(_header.FixedColumns.Count, count);
				var scrollType = _header.ScrollType;
				double total = 0, fixedWidth = 0;
				for (var i = 0; i < count; i++)
				{
					total += columns[i].Width;
					if (i < fixedCount)
						fixedWidth += columns[i].Width;
				}

				double scale = 1, offset = 0;
				if (scrollType == ColumnScrollType.Stretch)
				{
					// Every column is scaled so that together they fill the width and nothing
					// scrolls.
					if (total > 0)
						scale = arrangeBounds.Width / total;
					fixedCount = count;
				}
				else if (_scrollInfo != null)
				{
					// Standard scrolls by the whole offset; Optimized stops once the last column's
					// right edge reaches the right edge.
					var scrollableWidth = Math.Max(0, arrangeBounds.Width - fixedWidth);
					offset = scrollType == ColumnScrollType.Standard
						? _scrollInfo.HorizontalOffset
						: Math.Min(Math.Max(0, total - fixedWidth - scrollableWidth), _scrollInfo.HorizontalOffset);
				}

				double x = 0;
				for (var i = 0; i < count; i++)
				{
					var width = columns[i].Width * scale;
					var left = i < fixedCount ? x : x - offset;
					_columnControls[i].Arrange(new Rect(left, 0, width, arrangeBounds.Height));
					x += width;
				}

				return arrangeBounds;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (_grid != null)
				RenderBox(drawingContext, RenderSize, _grid.AppearanceHeaderColumnPanelBackground,
					_grid.AppearanceHeaderColumnPanelBorder, _grid.AppearanceHeaderColumnPanelBorderThickness);
		}
	}
}
