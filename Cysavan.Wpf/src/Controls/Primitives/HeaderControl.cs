/*
 * Lays out a grid header as three child visuals: a header selector on the left, a group panel
 * across the top, and a column panel beneath the group panel. When the control gets a visual
 * parent, it finds the enclosing GridControl and GridScrollControl and adds the three children.
 * Setting HeaderInternal passes the header to the children and invalidates their layout. Measure
 * and arrange compute the same geometry. The left offset is the hierarchical indent for the
 * header's level plus the row selector width. The group panel gets its height from the header only
 * when both the group panel and the header are visible.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
    [DesignTimeVisible(false)]
    internal class HeaderControl : BasePrimitiveControl
    {
        static HeaderControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(HeaderControl), new FrameworkPropertyMetadata(typeof(HeaderControl)));
        }

        public HeaderControl()
        {
            // The VisualCollection parents the three children to this control, and GetVisualChild
            // and VisualChildrenCount expose it so WPF renders them.
            _visualChildren = new VisualCollection(this);

            _headerSelector = new HeaderSelectorControl();
            _groupPanel = new GroupPanel();
            _columnPanel = new ColumnPanel();

            // Clips any child content that is arranged beyond the control's bounds.
            ClipToBounds = true;
            Focusable = false;
        }

        private GridControl _grid;
        private Header _header;

        private readonly HeaderSelectorControl _headerSelector;
        private readonly GroupPanel _groupPanel;
        private readonly ColumnPanel _columnPanel;

        private readonly VisualCollection _visualChildren;
        private IScrollInfo _scrollInfo;

        public Header Header
        {
            get { return _header;}
            private set
            {
                // Skipping equal values avoids resetting the selector's content.
                if (_header == value)
                    return;

                _header = value;

                _headerSelector.Content = _header;
            }
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // _grid is read in MeasureOverride and ArrangeOverride without a null check, so the
            // control must sit inside a GridControl before layout runs.
            _grid = VisualTreeHelper<GridControl>.GetParent(this);
            _scrollInfo = VisualTreeHelper<GridScrollControl>.GetParent(this);

            base.OnVisualParentChanged(oldParent);

            // Children are cleared on every parent change and re-added only when oldParent is
            // null, so a change from one non-null parent to another leaves the control with no
            // children.
            _visualChildren.Clear();

            if (oldParent == null)
            {
                _visualChildren.Add(_headerSelector);
                _visualChildren.Add(_groupPanel);
                _visualChildren.Add(_columnPanel);
            }
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Reports a hit at any point passed in, without consulting the children's geometry.
            var result = new PointHitTestResult(this, hitTestParameters.HitPoint);

            return result;
        }

        internal void InvalidateColumn(Column column)
        {
            _groupPanel.InvalidateColumn(column);
            _columnPanel.InvalidateColumn(column);
        }

        internal void InvalidateHeader(Header header)
        {
            _groupPanel.InvalidateMeasure();
            _columnPanel.Invalidate();

            InvalidateMeasure();
        }

        internal GridControl Grid
        {
            get { return _grid; }
        }

        internal IScrollInfo ScrollInfo
        {
            get { return _scrollInfo; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualChildren[index];
        }

        protected override int VisualChildrenCount
        {
            get { return _visualChildren.Count; }
        }

        internal ScrollViewer ScrollOwner { get; set; }

        internal virtual Header HeaderInternal
        {
            get { return _header; }
            set
            {
                if (_header == value) return;

                _header = value;

                InvalidateMeasure();
                _headerSelector.InvalidateMeasure();
                _columnPanel.InvalidateMeasure();
                _columnPanel.Content = value;
                _groupPanel.InvalidateMeasure();
                _groupPanel.Content = value;

                _columnPanel.InvalidateMeasure();

                // _header already equals value here, so the Header setter returns at its equality
                // check, and the selector's Content is not reassigned.
                Header = value;
                _headerSelector.DataContext = Header;
            }
        }

        internal override void Invalidate()
        {
            _headerSelector.InvalidateMeasure();
            _groupPanel.InvalidateMeasure();
            _columnPanel.InvalidateMeasure();

            base.Invalidate();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var width = constraint.Width;

            // When measure runs while an arrange is in progress, the children are not re-measured
            // and the returned width stays the constraint width.
            using (var checker = new MeasureLayoutChecher.MeasureOverride())
            {
                if (!checker.IsArranging)
                {
                    var header = HeaderInternal;

                    // A header at Level 2 requests the indent for level 1, and a null header
                    // passes -1.
                    var headerSelectorWidth = Helper.HierarchicalIndent(_grid, header == null ? -1 : header.Level - 1);

                    var groupPanelHeight = 0.0d;

                    if (header != null && header.VisibleGroupPanel && header.Visible)
                    {
                        groupPanelHeight = header.GroupPanelHeight;
                    }

                    // Despite its name, this value is the row selector's width; it is zero when
                    // the row selector is hidden and is clamped so it is never negative.
                    var height = (_grid.RowSelectorVisible ? Math.Max(0.0d, _grid.RowSelectorWidth) : 0.0d);

                    _headerSelector.Measure(new Size(height, constraint.Height));

                    headerSelectorWidth += height;

                    // For example, with a constraint width of 500, an indent of 20 and a row
                    // selector of 30, both panels are measured with a width of 450.
                    _groupPanel.Measure(new Size(Math.Max(0.0d, constraint.Width - headerSelectorWidth), groupPanelHeight));
                    _columnPanel.Measure(new Size(Math.Max(0.0d, constraint.Width - headerSelectorWidth),
                                                  Math.Max(0.0d, constraint.Height - groupPanelHeight)));

                    // The desired width follows the column panel's content plus the left offset,
                    // so it can be narrower or wider than the constraint.
                    width = _columnPanel.DesiredSize.Width + headerSelectorWidth;
                }

                InvalidateVisual();

                // Infinite heights become 0 because a measure pass must return a finite size.
                constraint = new Size(width, Double.IsInfinity(constraint.Height) ? 0.0 : constraint.Height);
            }

            return constraint;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            using (new MeasureLayoutChecher.ArrangeOverride())
            {
                var header = HeaderInternal;
                var headerSelectorWidth = Helper.HierarchicalIndent(_grid, header == null ? -1 : header.Level - 1);
                var groupPanelHeight = 0.0d;

                if (header != null && header.VisibleGroupPanel && header.Visible)
                {
                    groupPanelHeight = header.GroupPanelHeight;
                }

                var height = (_grid.RowSelectorVisible ? Math.Max(0.0d, _grid.RowSelectorWidth) : 0.0d);

                // The selector occupies a left strip as wide as the row selector, at full height;
                // the indent space lies between it and the panels.
                _headerSelector.Arrange(new Rect(0.0d, 0.0d, height, arrangeBounds.Height));

                headerSelectorWidth += height;

                _groupPanel.Arrange(new Rect(headerSelectorWidth, 0.0d,
                                             Math.Max(0.0d, arrangeBounds.Width - headerSelectorWidth),
                                             groupPanelHeight));

                // The column panel starts below the group panel, so an arrange height of 60 with a
                // group panel height of 25 leaves it 35.
                _columnPanel.Arrange(new Rect(headerSelectorWidth, groupPanelHeight,
                                              Math.Max(0.0d, arrangeBounds.Width - headerSelectorWidth),
                                              Math.Max(0.0d, arrangeBounds.Height - groupPanelHeight)));

                return arrangeBounds;
            }
        }
    }
}
