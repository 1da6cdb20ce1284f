/*
 * Draws a filter glyph at the right edge of a column header and reserves room for it only when the
 * column has a filter template. The column is looked up on each use by walking up the visual tree
 * to the nearest ColumnControl, and the brushes come from that column's grid. Measure and arrange
 * both size the control to 13 units wide or to zero, and measuring also invalidates the visual.
 * Rendering then redraws the glyph and sets or clears the tooltip to match whether a filter is
 * active.
 */
namespace Cysavan.Wpf.Controls.Primitives
{
    using Cysavan.Wpf.Internal;
    using Cysavan.Wpf.Properties;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    [System.ComponentModel.DesignTimeVisible(false)]
    internal class ColumnFilterControl : global::System.Windows.Controls.Control
    {
        /// <summary>
        /// Shared by every instance, and parsed once from path markup in the static constructor.
        /// </summary>
        private static readonly global::System.Windows.Media.Geometry FilterGeometry;

        private GridControl _grid;

        static ColumnFilterControl()
        {
            FilterGeometry = System.Windows.Media.Geometry.Parse(ao.ke(28138));
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(global::Cysavan.Wpf.Controls.Primitives.ColumnFilterControl), new System.Windows.FrameworkPropertyMetadata(typeof(global::Cysavan.Wpf.Controls.Primitives.ColumnFilterControl)));
        }

        /// <summary>
        /// Updates the cached grid when re-parenting changes which GridControl ancestor is found.
        /// </summary>
        protected override void OnVisualParentChanged(System.Windows.DependencyObject oldParent)
        {
            GridControl grid = Cysavan.Wpf.Internal.VisualTreeHelper<Cysavan.Wpf.Controls.GridControl>.GetParent(this, 100);
            if (!(grid == this._grid))
            {
                this._grid = grid;
            }
            base.OnVisualParentChanged(oldParent);
        }

        /// <summary>
        /// With no visual children reported, any template content stays out of the visual tree, so
        /// everything seen here comes from OnRender.
        /// </summary>
        protected override int VisualChildrenCount { get { return 0; } }

        protected override global::System.Windows.Media.Visual GetVisualChild(int index) { return null; }

        protected override void OnRender(global::System.Windows.Media.DrawingContext drawingContext)
        {
            // Resolved again on each render, so moving the control under another ColumnControl
            // takes effect without extra wiring.
            global::Cysavan.Wpf.Controls.Column column = this.CurrentColumn;
            if (column != null)
            {
                if (this.ActualWidth > 10.0)
                {
                    if (column.Header != null && column.Header.Grid != null)
                    {
                        System.Windows.Media.Brush filterBrush = column.Filter != null ? column.Header.Grid.AppearanceColumnActiveFilter : column.Header.Grid.AppearanceColumnInactiveFilter;
                        System.Windows.Media.Brush borderBrush = column.Header.Grid.AppearanceColumnFilterBorder;
                        // A transparent fill makes the area hit-testable, so clicks land on the
                        // control and not on what is behind it.
                        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Transparent, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 0.0), new System.Windows.Rect(new System.Windows.Size(this.ActualWidth - 3.0, this.ActualHeight)));
                        // Centres the glyph vertically; for a height of 21 the top is (21 - 7) / 2
                        // = 7.
                        double arrowTop = (this.ActualHeight - 7) / 2;
                        // Places the glyph 11 units in from the right edge; at a width of 13 its
                        // left edge sits at x = 2.
                        drawingContext.PushTransform(new System.Windows.Media.TranslateTransform(this.ActualWidth - 3.0 - 8.0, arrowTop));
                        drawingContext.DrawGeometry(filterBrush, new System.Windows.Media.Pen(borderBrush, 0.5), FilterGeometry);
                        drawingContext.Pop();

                        // The tooltip is updated here in the render pass, so it follows the filter
                        // state only as often as the control is redrawn.
                        if (column.Filter != null)
                        {
                            this.ToolTip = Cysavan.Wpf.Properties.Resources.Filter_ShiftClick;
                        }
                        else
                        {
                            this.ClearValue(System.Windows.FrameworkElement.ToolTipProperty);
                        }
                    }
                }
            }
        }

        public global::Cysavan.Wpf.Controls.Column CurrentColumn
        {
            get
            {
                global::Cysavan.Wpf.Controls.Primitives.ColumnControl columnControl = global::Cysavan.Wpf.Internal.VisualTreeHelper<global::Cysavan.Wpf.Controls.Primitives.ColumnControl>.GetParent(this, 100);
                global::Cysavan.Wpf.Controls.Column column = columnControl != null ? columnControl.Column : null;
                return column;
            }
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            using (new MeasureLayoutChecher.MeasureOverride())
            {
                // Forces a redraw on every measure, so a change in the column's filter state shows
                // up on the next layout pass.
                this.InvalidateVisual();
                Column column = this.CurrentColumn;
                int width = 0;

                if (column != null)
                {
                    if (column.FilterTemplate != null)
                    {
                        width = 13;
                    }
                }

                // Height follows the constraint, while width is 13 if a filter template exists and
                // 0 otherwise.
                return new System.Windows.Size(width, constraint.Height);
            }
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            Column column = this.CurrentColumn;

            int width = 0;

            if (column != null)
            {
                if (column.FilterTemplate != null)
                {
                    width = 13;
                }
            }

            // Repeats the measure rule, so the base arrange gets a width of 13 or 0, whatever
            // width is offered.
            return base.ArrangeOverride(new System.Windows.Size(width, arrangeBounds.Height));
        }
    }
}
