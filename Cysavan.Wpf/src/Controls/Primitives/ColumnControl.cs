using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// Shows the title of one column: its template (the column's, else the grid's) or its title
	/// text, the sort mark of a sorted column and, at the right edge, the filter button.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ColumnControl : Control
	{
		/// <summary>
		/// Width kept at the right of the title for the sort mark.
		/// </summary>
		private const double SortMarkWidth = 12;

		private readonly VisualCollection _visualChildren;
		private readonly ContentPresenter _contentControl = new ContentPresenter();
		private readonly ColumnFilterControl _filterControl = new ColumnFilterControl();
		private Column _column;

		static ColumnControl()
		{
			// Keeps the title off the left border.
			PaddingProperty.OverrideMetadata(typeof(ColumnControl), new FrameworkPropertyMetadata(new Thickness(4, 0, 0, 0)));
		}

		public ColumnControl()
		{
			_visualChildren = new VisualCollection(this);
			_visualChildren.Add(_contentControl);
			_visualChildren.Add(_filterControl);

			ClipToBounds = true;
			Focusable = false;
		}

		/// <summary>
		/// The column shown; setting another column reloads the title.
		/// </summary>
		public Column Column
		{
			get { return _column; }
			set
			{
				if (_column == value)
					return;

				_column = value;
				Invalidate();
			}
		}

		private GridControl Grid
		{
			get { return _column != null && _column.Header != null ? _column.Header.Grid : null; }
		}

		/// <summary>
		/// Reloads the title from the column and redraws it.
		/// </summary>
		internal void Invalidate()
		{
			var column = _column;
			var grid = Grid;
			var template = column != null ? (column.ColumnTemplate ?? (grid != null ? grid.TemplateColumn : null)) : null;

			// A template gets the column itself; without one the title text is shown.
			_contentControl.ContentTemplate = template;
			_contentControl.Content = column == null ? null : template != null ? (object) column : column.Title;
			_contentControl.HorizontalAlignment = column != null ? column.TitleHorizontalAlignment : HorizontalAlignment.Left;
			_contentControl.VerticalAlignment = column != null ? column.TitleVerticalAlignment : VerticalAlignment.Center;

			if (grid != null && grid.AppearanceColumnForeground != null)
				TextElement.SetForeground(_contentControl, grid.AppearanceColumnForeground);
			else
				_contentControl.ClearValue(TextElement.ForegroundProperty);

			SetOrClear(TextElement.FontFamilyProperty, column != null ? column.TitleFontFamily : null);
			SetOrClear(TextElement.FontSizeProperty, column != null ? column.TitleFontSize : null);
			SetOrClear(TextElement.FontStretchProperty, column != null ? column.TitleFontStretch : null);
			SetOrClear(TextElement.FontStyleProperty, column != null ? column.TitleFontStyle : null);
			SetOrClear(TextElement.FontWeightProperty, column != null ? column.TitleFontWeight : null);

			_filterControl.InvalidateMeasure();
			InvalidateMeasure();
			InvalidateVisual();
		}

		private void SetOrClear(DependencyProperty property, object value)
		{
			if (value != null)
				_contentControl.SetValue(property, value);
			else
				_contentControl.ClearValue(property);
		}

		protected override int VisualChildrenCount
		{
			get { return _visualChildren.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return _visualChildren[index];
		}

		/// <summary>
		/// Any point inside the bounds hits the column, also where no title is drawn.
		/// </summary>
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			using (new MeasureLayoutChecher.MeasureOverride())
			{
				var width = double.IsInfinity(constraint.Width) ? (_column != null ? _column.Width : 0) : constraint.Width;
				var height = double.IsInfinity(constraint.Height) ? 0 : constraint.Height;

				_filterControl.Measure(new Size(width, height));
				var titleWidth = Math.Max(0, width - _filterControl.DesiredSize.Width - SortMarkWidth - Padding.Left - Padding.Right);
				_contentControl.Measure(new Size(titleWidth, Math.Max(0, height - Padding.Top - Padding.Bottom)));

				if (height <= 0)
					height = _contentControl.DesiredSize.Height + Padding.Top + Padding.Bottom;

				InvalidateVisual();
				return new Size(width, height);
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			using (new MeasureLayoutChecher.ArrangeOverride())
			{
				var filterWidth = _filterControl.DesiredSize.Width;
				_filterControl.Arrange(new Rect(Math.Max(0, arrangeBounds.Width - filterWidth), 0, filterWidth, arrangeBounds.Height));

				var titleWidth = Math.Max(0, arrangeBounds.Width - filterWidth - SortMarkWidth - Padding.Left - Padding.Right);
				_contentControl.Arrange(new Rect(Padding.Left, Padding.Top, titleWidth, Math.Max(0, arrangeBounds.Height - Padding.Top - Padding.Bottom)));

				return arrangeBounds;
			}
		}

		/// <summary>
		/// Draws the column box and, for a sorted column, a triangle pointing up (ascending) or
		/// down (descending) left of the filter button.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			var grid = Grid;
			if (grid == null || _column == null)
				return;

			BasePrimitiveControl.RenderBox(drawingContext, RenderSize, grid.AppearanceColumnBackground,
				grid.AppearanceColumnBorder, grid.AppearanceColumnBorderThickness);

			var direction = _column.SortDirection;
			if (direction == SortDirection.Undefined)
				return;

			var right = ActualWidth - _filterControl.DesiredSize.Width - 3;
			var middle = ActualHeight / 2;
			if (right - 7 < 0 || ActualHeight < 5)
				return;

			var geometry = new StreamGeometry();
			using (var context = geometry.Open())
			{
				if (direction == SortDirection.Ascending)
				{
					context.BeginFigure(new Point(right - 7, middle + 2), true, true);
					context.LineTo(new Point(right, middle + 2), true, false);
					context.LineTo(new Point(right - 3.5, middle - 2), true, false);
				}
				else
				{
					context.BeginFigure(new Point(right - 7, middle - 2), true, true);
					context.LineTo(new Point(right, middle - 2), true, false);
					context.LineTo(new Point(right - 3.5, middle + 2), true, false);
				}
			}
			geometry.Freeze();

			var sortBorder = grid.AppearanceColumnSortBorder;
			drawingContext.DrawGeometry(grid.AppearanceColumnSort, sortBorder != null ? new Pen(sortBorder, 0.5) : null, geometry);
		}
	}
}
