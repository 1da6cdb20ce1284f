using System.Windows;
using System.Windows.Media;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Finds the rows, cells, columns and headers under points given in the grid's coordinates.
    /// </summary>
    public sealed class GridHitTests
    {
        private readonly GridControl _grid;

        internal GridHitTests(GridControl grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// The data or group row under the point, or null.
        /// </summary>
        public Row RowTest(Point pt)
        {
            var control = ElementAt<BaseRowControl>(_grid, pt);
            return control != null && control.Node != null ? control.Node.Row : null;
        }

        /// <summary>
        /// The cell under the point, or null where no cell is shown.
        /// </summary>
        public Cell CellTest(Point pt)
        {
            var control = ElementAt<CellControl>(_grid, pt);
            var row = control != null ? RowTest(pt) : null;
            return row != null && control.Column != null ? row[control.Column] : null;
        }

        /// <summary>
        /// The column whose header or cell is under the point, or null.
        /// </summary>
        public Column ColumnTest(Point pt)
        {
            var columnControl = ElementAt<ColumnControl>(_grid, pt);
            if (columnControl != null)
            {
                return columnControl.Column;
            }

            var cellControl = ElementAt<CellControl>(_grid, pt);
            return cellControl != null ? cellControl.Column : null;
        }

        /// <summary>
        /// The header under the point, or null.
        /// </summary>
        public Header HeaderTest(Point pt)
        {
            var control = ElementAt<HeaderControl>(_grid, pt);
            return control != null ? control.Header : null;
        }

        /// <summary>
        /// The whole area of the column header under the point, including any part scrolled out
        /// of view; empty when no column header is there.
        /// </summary>
        public Rect ColumnVirtualBoundsTest(Point pt)
        {
            return BoundsOf(ElementAt<ColumnControl>(_grid, pt));
        }

        /// <summary>
        /// The part of the column header under the point that is in view.
        /// </summary>
        public Rect ColumnVisibleBoundsTest(Point pt)
        {
            var control = ElementAt<ColumnControl>(_grid, pt);
            var bounds = BoundsOf(control);
            if (!bounds.IsEmpty)
            {
                bounds.Intersect(BoundsOf(VisualTreeHelper<ColumnPanel>.GetParent(control) ?? (FrameworkElement)VisualTreeHelper<GroupPanel>.GetParent(control)));
            }
            return bounds;
        }

        /// <summary>
        /// The part of the header under the point that is in view.
        /// </summary>
        public Rect HeaderVisibleBoundsTest(Point pt)
        {
            var bounds = BoundsOf(ElementAt<HeaderControl>(_grid, pt));
            if (!bounds.IsEmpty)
            {
                bounds.Intersect(new Rect(_grid.RenderSize));
            }
            return bounds;
        }

        /// <summary>
        /// The element of type T under the point, or the nearest such ancestor of the element
        /// hit; null when there is none within the grid.
        /// </summary>
        internal static T ElementAt<T>(GridControl grid, Point pt) where T : DependencyObject
        {
            for (var element = grid.InputHitTest(pt) as DependencyObject; element != null && element != grid; element = VisualTreeHelper.GetParent(element))
            {
                var result = element as T;
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// The element's area in the grid's coordinates; empty for none.
        /// </summary>
        private Rect BoundsOf(FrameworkElement element)
        {
            return element == null ? Rect.Empty : element.TransformToAncestor(_grid).TransformBounds(new Rect(element.RenderSize));
        }
    }
}
