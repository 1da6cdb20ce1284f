/*
 * Lays out the grouped columns of a header in a single row. Measure creates column controls as
 * needed, reuses them, and collapses the ones it does not need. Arrange then places them left to
 * right from the inset, with a gap after each. The panel's box is drawn with the grid's group
 * panel appearance, so it appears only once the panel sits inside a grid's visual tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// Shows the grouped columns of a header in grouping order. As the grid's drop logic expects,
	/// they start 5 units from the left, each at its own width, with a 10-unit gap between them.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class GroupPanel : BasePrimitiveControl
	{
		private const double Inset = 5;
		private const double Gap = 10;

		private readonly VisualCollection _visualChildren;
		private readonly List<ColumnControl> _columnControls = new List<ColumnControl>();
		private Header _header;
		private GridControl _grid;

		public GroupPanel()
		{
			_visualChildren = new VisualCollection(this);
			ClipToBounds = true;
			Focusable = false;
		}

		/// <summary>
		/// The header whose grouped columns are shown.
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

		/// <summary>
		/// Finds the grid used for rendering; outside a grid it is null and OnRender draws nothing.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			_grid = VisualTreeHelper<GridControl>.GetParent(this);
			base.OnVisualParentChanged(oldParent);
		}

		/// <summary>
		/// Reloads every control that shows this column, then remeasures the panel because the
		/// column's width may have changed.
		/// </summary>
		internal void InvalidateColumn(Column column)
		{
			foreach (var control in _columnControls)
			{
				if (control.Column == column)
					control.Invalidate();
			}
			InvalidateMeasure();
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

		protected override Size MeasureOverride(Size constraint)
		{
			using (var checker = new MeasureLayoutChecher.MeasureOverride())
			{
				var columns = _header != null ? _header.GroupedColumns : null;
				var count = columns != null ? columns.Count : 0;
				// An unbounded height measures as 0, so the panel then asks for no height.
				var height = double.IsInfinity(constraint.Height) ? 0 : constraint.Height;
				// The inset is kept at top and bottom too: a 30-unit panel gives columns 20 units,
				// and any panel under 10 units gives them 0.
				var columnHeight = Math.Max(0, height - 2 * Inset);
				// Each column adds its width plus a gap, trailing gap included: columns of 80 and
				// 60 ask for 5 + 90 + 70 = 165 when the width is unbounded.
				double width = Inset;

				// Controls are only ever added, never removed from the visual children.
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
						width += columns[i].Width + Gap;
						if (!checker.IsArranging)
							control.Measure(new Size(columns[i].Width, columnHeight));
					}
					else
					{
						control.Column = null;
						control.Visibility = Visibility.Collapsed;
					}
				}

				InvalidateVisual();

				return new Size(double.IsInfinity(constraint.Width) ? width : constraint.Width, height);
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			using (new MeasureLayoutChecher.ArrangeOverride())
			{
				var columns = _header != null ? _header.GroupedColumns : null;
				// Capped by the controls created in measure, so a column grouped since the last
				// measure is placed only after the next one.
				var count = columns != null ? Math.Min(columns.Count, _columnControls.Count) : 0;
				var columnHeight = Math.Max(0, arrangeBounds.Height - 2 * Inset);

				var x = Inset;
				for (var i = 0; i < count; i++)
				{
					_columnControls[i].Arrange(new Rect(x, Inset, columns[i].Width, columnHeight));
					x += columns[i].Width + Gap;
				}

				return arrangeBounds;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (_grid != null)
				RenderBox(drawingContext, RenderSize, _grid.AppearanceHeaderGroupPanelBackground,
					_grid.AppearanceHeaderGroupPanelBorder, _grid.AppearanceHeaderGroupPanelBorderThickness);
		}
	}
}
