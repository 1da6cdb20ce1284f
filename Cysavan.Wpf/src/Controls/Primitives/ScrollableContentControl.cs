/*
 * Lays out the rows of a grid's scrollable area and draws the selection, focus and lasso
 * highlights over them. On each measure and arrange pass, BuildArrangeInfo stacks data rows, group
 * rows and nested-level headers top-down from the current vertical offset until the height is
 * filled. ArraggeRows then binds those entries to recycled controls and either measures or
 * arranges them. After arranging, the nested SelectionAdorner reads the on-screen positions of
 * selected and focused rows and redraws only when those spans change. Outside callers reach
 * individual row and cell controls through the node-keyed pool, and Invalidate defers a full
 * remeasure through a short timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Internal.Licenseing;
using Thickness = System.Windows.Thickness;

namespace Cysavan.Wpf.Controls.Primitives
{
    /// <summary>
    /// Kept out of the designer toolbox; it is created by the grid's template, and it needs a
    /// GridControl and a GridScrollControl among its ancestors.
    /// </summary>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class ScrollableContentControl : Control
    {
        /// <summary>
        /// Holds every row, group row and header control created here, which makes them visual
        /// children. The shown code only adds to it: controls that fall out of view are collapsed,
        /// not removed.
        /// </summary>
        readonly VisualCollection _visualChildren;
        /// <summary>
        /// Group row controls reused by position; each layout pass hands them out in order from
        /// index 0.
        /// </summary>
        readonly List<GroupRowControl> _groupRowsPool = new List<GroupRowControl>();
        /// <summary>
        /// Header controls reused by position, in the same way as the group row pool.
        /// </summary>
        readonly List<HeaderControl> _headerPool = new List<HeaderControl>();
        /// <summary>
        /// Defers a remeasure requested through Invalidate. The tick handler stops the timer, so
        /// each start yields one InvalidateMeasure call.
        /// </summary>
        readonly DispatcherTimer _scrollTimer = new DispatcherTimer();
        /// <summary>
        /// Maps each data node now on screen to the RowControl bound to it. Cell and row lookups by
        /// outside callers only succeed for nodes in this map.
        /// </summary>
        readonly Dictionary<Node, RowControl> _rowPoolHash = new Dictionary<Node, RowControl>();
        /// <summary>
        /// Data row controls taken out of the map and free to be bound to another node; used as a
        /// stack, taking from the end.
        /// </summary>
        readonly List<RowControl> _unboundRows = new List<RowControl>();
        /// <summary>
        /// Data and group row controls in screen order, rebuilt on each layout pass; headers are
        /// never added. Index 0 is the top row, and positions are assumed to follow consecutive
        /// VisibleIndex values.
        /// </summary>
        readonly List<BaseRowControl> _visibleRows = new List<BaseRowControl>();
        /// <summary>
        /// Last node that received a rectangle in the latest BuildArrangeInfo, even if it is cut
        /// off at the bottom.
        /// </summary>
        Node _bottomFullyVisibleNode;
        /// <summary>
        /// Last node whose rectangle ended within the available height.
        /// </summary>
        Node _bottomVisibleNode;
        GridControl _grid;
        IScrollInfo _scrollInfo;
        SelectionAdorner _selectionAdorner;

        static ScrollableContentControl()
        {
            // Lets a theme style keyed by this type apply as the default style.
            DefaultStyleKeyProperty.OverrideMetadata(//
                typeof (ScrollableContentControl),
                new FrameworkPropertyMetadata(typeof (ScrollableContentControl)));
        }

        public ScrollableContentControl()
        {
            _visualChildren = new VisualCollection(this);
            // 15 ms between an Invalidate call and the resulting remeasure.
            _scrollTimer.Interval = TimeSpan.FromMilliseconds(15);
            // Rows extending past the bottom edge are clipped instead of drawn over neighbouring
            // elements.
            ClipToBounds = true;
            IsTabStop = false;
        }

        /// <summary>
        /// Gets associated Grid.
        /// </summary>
        public GridControl Grid
        {
            get { return _grid; }
        }

        internal List<BaseRowControl> VisibleRows
        {
            get { return _visibleRows; }
        }

        protected override int VisualChildrenCount
        {
            get { return _visualChildren.Count; }
        }

        internal Node BottomVisibleNode
        {
            get { return _bottomVisibleNode; }
        }

        internal Node BottomFullyVisibleNode
        {
            get { return _bottomFullyVisibleNode; }
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Both ancestors must be found before the first layout pass, because BuildArrangeInfo
            // and ArraggeRows dereference _grid and _scrollInfo without null checks.
            _grid = Internal.VisualTreeHelper<GridControl>.GetParent(this);
            _scrollInfo = Internal.VisualTreeHelper<GridScrollControl>.GetParent(this);
            _scrollTimer.Tick += (sender, args) =>
            {
                InvalidateMeasure();
                _scrollTimer.Stop();
            };
            base.OnVisualParentChanged(oldParent);
        }

        internal void InvalidateSelection()
        {
            if (_selectionAdorner != null)
            {
                _selectionAdorner.Invalidate();
            }
        }

        /// <summary>
        /// Refreshes every visible row, every pooled header (including collapsed ones) and the
        /// selection drawing, and schedules a new measure.
        /// </summary>
        internal void InvalidateRows()
        {
            InvalidateMeasure();
            foreach (BaseRowControl control in _visibleRows)
            {
                control.InvalidateRow();
            }

            foreach (HeaderControl control in _headerPool)
            {
                control.InvalidateHeader(null);
            }

            if (_selectionAdorner != null)
            {
                _selectionAdorner.Invalidate();
            }
        }

        /// <summary>
        /// Only data rows hold cells, so group rows in the visible list are skipped.
        /// </summary>
        internal void InvalidateCells(Column column)
        {
            InvalidateMeasure();
            foreach (BaseRowControl control in _visibleRows)
            {
                var row = control as RowControl;
                if (row != null)
                {
                    row.InvalidateCell(column);
                }
            }
        }

        /// <summary>
        /// Returns null for a null cell or for a cell whose row is not on screen, since only nodes
        /// in the pool map have controls.
        /// </summary>
        internal CellControl GetCellControl(Cell cell)
        {
            if (cell != null)
            {
                RowControl rowControl;
                if (_rowPoolHash.TryGetValue(cell._row._node, out rowControl))
                {
                    return rowControl.GetCellControl(cell);
                }
            }
            return null;
        }

        internal RowControl GetRowControl(Row row)
        {
            if (row != null)
            {
                RowControl rowControl;
                if (_rowPoolHash.TryGetValue(row._node, out rowControl))
                {
                    return rowControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes the control showing the node, if it is on screen. A group node is matched
        /// against the group row pool by reference and only the first match is refreshed. If
        /// anything was refreshed, the adorner recomputes the selection spans, because row heights
        /// or states may have changed.
        /// </summary>
        internal void InvalidateRow(Node node)
        {
            bool invalidated = false;
            if (node != null)
            {
                RowControl rowControl;
                if (_rowPoolHash.TryGetValue(node, out rowControl))
                {
                    invalidated = true;
                    rowControl.InvalidateRow();
                    if (_selectionAdorner != null)
                    {
                        _selectionAdorner.Invalidate();
                    }
                }
            }
            if (node != null && node.IsGroup && _groupRowsPool != null)
            {
                invalidated = true;
                foreach (var groupRow in _groupRowsPool)
                {
                    if (groupRow.Node == node)
                    {
                        groupRow.InvalidateRow();
                        break;
                    }
                }
            }
            if (invalidated)
            {
                if (_selectionAdorner != null)
                {
                    _selectionAdorner.UpdateSelectionAndFocus();
                }
            }
        }

        /// <summary>
        /// Refreshes the visible rows whose visible index falls in [first, first + count - 1] and
        /// schedules a measure. Nothing happens when no rows are visible.
        /// </summary>
        internal void InvalidateRow(int first, int count)
        {
            this.InvalidateMeasure();

            // Maps a row index range onto the rows now on screen. If the first visible index is 10
            // and 5 rows are visible, the visible range is 10 to 14. A request for first 12,
            // count 10 then invalidates 12 to 14.
            int visibleRowStartIndex = _visibleRows.Count > 0 ? _visibleRows[0].VisibleIndex : -1;

            if (visibleRowStartIndex >= 0)
            {
                int visibleRowEndIndex = visibleRowStartIndex + _visibleRows.Count;
                int start = Math.Max(visibleRowStartIndex, first);
                int end = Math.Min(visibleRowEndIndex - 1, first + count - 1);

                // No overlap with the visible range. With visible rows 10 to 14, a request for
                // first 20 and count 3 gives start 20 and end 14. A count of 0 also lands here,
                // because end becomes first - 1.
                if (start > end)
                {
                    return;
                }

                for (int i = start; i <= end; i ++)
                {
                    // The position is bounds-checked.
                    BaseRowControl control = (i - visibleRowStartIndex < _visibleRows.Count) ?
                        _visibleRows[i - visibleRowStartIndex]
                        : null;

                    if (control != null)
                    {
                        control.InvalidateRow();
                    }
                }
            }
        }

        internal void InvalidateCell(Node node, Column column)
        {
            if (node != null)
            {
                RowControl rowControl;
                if (_rowPoolHash.TryGetValue(node, out rowControl))
                {
                    rowControl.InvalidateCell(column);
                }
            }
        }

        /// <summary>
        /// Out-of-range indexes give null instead of throwing.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index >= 0
                && index < _visualChildren.Count)
            {
                return _visualChildren[index];
            }

            return null;
        }

        internal void ArrangeInternal(Rect arrangeRect)
        {
            this.Arrange(arrangeRect);
        }

        /// <summary>
        /// Schedules the remeasure through the timer instead of invalidating at once.
        /// </summary>
        internal void Invalidate()
        {
            _scrollTimer.Start();
        }

        /// <summary>
        /// Measures rows for their heights without arranging them. The returned width is the full
        /// constraint width, and the height is the sum of the measured row and header heights.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            InvalidateVisual();
            System.Windows.Size panelSize = ArraggeRows(constraint, true);
            return new System.Windows.Size(constraint.Width, panelSize.Height);
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            using (var helper = new MeasureLayoutChecher.ArrangeOverride())
            {
                // Cleared here and set again by BuildArrangeInfo during ArraggeRows, so they
                // describe only this arrange pass.
                _bottomVisibleNode = null;
                _bottomFullyVisibleNode = null;

                // The adorner is created on the first arrange, before ArraggeRows runs, because
                // the arrange branch of ArraggeRows calls it without a null check. Before this
                // point the other members guard it with null checks. If the control has no adorner
                // layer yet, the adorner still exists and its methods work, but it is never
                // displayed.
                if (_selectionAdorner == null)
                {
                    _selectionAdorner = new SelectionAdorner(_grid, this);
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);

                    if (layer != null)
                    {
                        layer.Add(_selectionAdorner);
                    }
                }

                ArraggeRows(arrangeBounds, false);
                // Sizes the adorner to this control's full bounds and stores them so that the
                // adorner's own Invalidate can arrange it again later.
                _selectionAdorner.ArrangeInternal(new Rect(0, 0, arrangeBounds.Width, arrangeBounds.Height));
                return arrangeBounds;
            }
        }

        /// <summary>
        /// Shared by measure (measureOnly true), which sizes the controls and sums their heights,
        /// and by arrange (false), which places them at the computed rectangles. Both passes bind
        /// controls to nodes in the same way.
        /// </summary>
        private System.Windows.Size ArraggeRows(System.Windows.Size arrangeBounds, bool measureOnly)
        {
            var panelSize = new System.Windows.Size();
            _visibleRows.Clear();

            IList<ArrangeInfo> arrangeInfo = BuildArrangeInfo(arrangeBounds);

            int hi = 0;
            int gi = 0;
            if (arrangeInfo != null)
            {
                // Collects the entries whose node already has a pooled control, so that those
                // controls keep their node and are not rebound.
                Dictionary<Node, ArrangeInfo> indexesNodes = null;
                for (int i = 0; i < arrangeInfo.Count; i ++)
                {
                    ArrangeInfo info = arrangeInfo[i];
                    if (info.Node != null)
                    {
                        RowControl rowControl;
                        if (_rowPoolHash.TryGetValue(info.Node, out rowControl))
                        {
                            if (indexesNodes == null)
                            {
                                indexesNodes = new Dictionary<Node, ArrangeInfo>();
                            }
                            indexesNodes.Add(info.Node, info);
                        }
                    }
                }

                // Fewer needed nodes than pooled controls means some pooled controls are no longer
                // on screen. Those are moved to the unbound stack so the second loop can reuse
                // them. When the counts are equal, every pooled control stays bound.
                if (indexesNodes != null
                    && indexesNodes.Count != _rowPoolHash.Count)
                {
                    var nodesToRemove = new List<Node>();
                    foreach (var item in _rowPoolHash)
                    {
                        if (!indexesNodes.ContainsKey(item.Key))
                        {
                            nodesToRemove.Add(item.Key);
                            _unboundRows.Add(item.Value);
                        }
                    }

                    foreach (Node node in nodesToRemove)
                    {
                        _rowPoolHash.Remove(node);
                    }
                }
                else if (indexesNodes == null
                    && _rowPoolHash.Count > 0)
                {
                    foreach (var item in _rowPoolHash)
                    {
                        _unboundRows.Add(item.Value);
                    }
                    _rowPoolHash.Clear();
                }

                for (int i = 0; i < arrangeInfo.Count; i ++)
                {
                    ArrangeInfo info = arrangeInfo[i];
                    if (info.Node != null)
                    {
                        // Data rows are recycled by node identity; group rows and headers are
                        // recycled by position in their pools.
                        if (!info.Node.IsGroup)
                        {
                            RowControl rowControl;
                            if (!_rowPoolHash.TryGetValue(info.Node, out rowControl))
                            {
                                if (_unboundRows.Count > 0)
                                {
                                    // Reuses the most recently freed control. A new control is
                                    // added to the visual children only when the stack is empty.
                                    rowControl = _unboundRows[_unboundRows.Count - 1];
                                    _unboundRows.RemoveAt(_unboundRows.Count - 1);
                                }
                                else
                                {
                                    rowControl = new RowControl();
                                    _visualChildren.Add(rowControl);
                                }
                                _rowPoolHash.Add(info.Node, rowControl);
                            }

                            rowControl.Visibility = Visibility.Visible;
                            _visibleRows.Add(rowControl);
                            rowControl.Node = info.Node;

                            if (measureOnly)
                            {
                                rowControl.Measure(info.Rectangle.Size);
                                panelSize.Height += rowControl.DesiredSize.Height;
                            }
                            else
                            {
                                rowControl.ArrangeInternal(info.Rectangle, false);
                                // Re-evaluates Background and Foreground after arranging, which
                                // picks up any coercion based on the row's new node and state.
                                rowControl.CoerceValue(BackgroundProperty);
                                rowControl.CoerceValue(ForegroundProperty);
                            }
                        }
                        else
                        {
                            GroupRowControl groupRow;
                            if (gi >= _groupRowsPool.Count)
                            {
                                groupRow = new GroupRowControl();
                                _visualChildren.Add(groupRow);
                                _groupRowsPool.Add(groupRow);
                            }
                            else
                            {
                                // gi counts the group rows used so far in this pass; later group
                                // rows get later pool entries.
                                groupRow = _groupRowsPool[gi];
                            }
                            gi++;

                            _visibleRows.Add(groupRow);
                            groupRow.Node = info.Node;
                            groupRow.Visibility = Visibility.Visible;
                            if (measureOnly)
                            {
                                groupRow.Measure(info.Rectangle.Size);
                                panelSize.Height += groupRow.DesiredSize.Height;
                            }
                            else
                            {
                                groupRow.Arrange(info.Rectangle);
                                groupRow.CoerceValue(BackgroundProperty);
                                groupRow.CoerceValue(ForegroundProperty);
                            }
                        }
                    }
                    else if (info.Header != null)
                    {
                        HeaderControl header;
                        if (hi >= _headerPool.Count)
                        {
                            header = new HeaderControl();
                            _visualChildren.Add(header);
                            _headerPool.Add(header);
                        }
                        else
                        {
                            header = _headerPool[hi];
                        }
                        hi++;

                        // hi counts the headers used in this pass, in the same way as gi.
                        header.HeaderInternal = info.Header;
                        header.Visibility = Visibility.Visible;

                        if (measureOnly)
                        {
                            header.Measure(info.Rectangle.Size);
                            panelSize.Height += header.DesiredSize.Height;
                        }
                        else
                        {
                            header.Arrange(info.Rectangle);
                        }
                    }
                }

                // Selection spans are read from the arranged row positions, so they are only
                // updated after the arrange loop and never while measuring.
                if (!measureOnly)
                {
                    _selectionAdorner.UpdateSelectionAndFocus();
                }

                // Freed controls that were not reused in this pass are detached from their node
                // and hidden. They stay in the visual collection.
                foreach (RowControl row in _unboundRows)
                {
                    row.Node = null;
                    row.Visibility = Visibility.Collapsed;
                }
            }

            // Pooled headers beyond those used in this pass are collapsed, but only if they have a
            // laid-out size; entries with zero actual width or height keep their current
            // visibility.
            for (int i = hi; i < _headerPool.Count; i ++)
            {
                HeaderControl header = _headerPool[i];
                if (header.ActualWidth > 0 && header.ActualHeight > 0)
                    header.Visibility = Visibility.Collapsed;
            }

            for (int i = gi; i < _groupRowsPool.Count; i ++)
            {
                GroupRowControl row = _groupRowsPool[i];
                if (row.ActualWidth > 0 && row.ActualHeight > 0)
                    row.Visibility = Visibility.Collapsed;
            }

            // When scrolled away from the top and the truncated offset plus viewport equals the
            // row count, the height of the row just above the first shown row is added. Example:
            // 100 rows, offset 90, viewport 10 gives 100, so the height of row 89 is added to the
            // returned size.
            if (( int ) _scrollInfo.VerticalOffset > 0 &&
                ( int ) (_scrollInfo.VerticalOffset + _scrollInfo.ViewportHeight) == _grid.Rows.Count)
            {
                if (_grid.Rows.Count > 0)
                {
                    panelSize.Height += Grid.Rows[( int ) _scrollInfo.VerticalOffset - 1].Height;
                }
            }

            return panelSize;
        }

        /// <summary>
        /// Vertical span from Y1 to Y2, in this control's coordinates, of one highlighted block of
        /// rows.
        /// </summary>
        class SelectionInfo
        {
            private readonly double _y1;
            private readonly double _y2;

            public SelectionInfo(double y1, double y2)
            {
                _y1 = y1;
                _y2 = y2;
            }

            public double Y1
            {
                get { return _y1; }
            }

            public double Y2
            {
                get { return _y2; }
            }
        }

        /// <summary>
        /// One layout slot: either a Node (data or group row) or a Header is set, never both, with
        /// the slot's rectangle in this control's coordinates.
        /// </summary>
        private class ArrangeInfo
        {
            public ArrangeInfo(Node node, Rect restangle)
            {
                Node = node;
                Rectangle = restangle;
            }

            public ArrangeInfo(Header header, Rect restangle)
            {
                Header = header;
                Rectangle = restangle;
            }

            public Node Node { get; private set; }
            public Header Header { get; private set; }
            public Rect Rectangle { get; private set; }
        }

        /// <summary>
        /// Draws the selection spans, the focus span and the lasso rectangle over the adorned
        /// control as one frozen drawing. It receives no input because IsHitTestVisible is false.
        /// </summary>
        private class SelectionAdorner : Adorner
        {
            readonly GridControl _grid;
            IList<SelectionInfo> _selection = new List<SelectionInfo>();
            Size _arrangeSize;
            SelectionInfo _focus;
            Rect _arrangeBounds;

            public SelectionAdorner(GridControl grid, UIElement adornedElement) : base(adornedElement)
            {
                _grid = grid;
                IsHitTestVisible = false;
            }

            protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
            {
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                DrawingGroup drawingGroup = null;

                // Highlights start right of the row selector so that it stays uncovered; a
                // negative selector width is treated as 0.
                double rowSelectorWidth = 0;
                if (_grid.RowSelectorVisible)
                {
                    rowSelectorWidth = Math.Max(0, _grid.RowSelectorWidth);
                }

                foreach (SelectionInfo info in _selection)
                {
                    // Horizontal and vertical border thickness sums shrink each rectangle, and the
                    // pen is half the horizontal sum. Example: thickness 1 on every side, width
                    // 300, selector 20, span 40 to 80 gives pen 1 and the rect (21, 41, 278, 38).
                    var left = _grid.AppearanceSelectionBorderThickness.Left + _grid.AppearanceSelectionBorderThickness.Right;
                    var top = _grid.AppearanceSelectionBorderThickness.Top + _grid.AppearanceSelectionBorderThickness.Bottom;
                    var width = _arrangeSize.Width - left - rowSelectorWidth;
                    var height = info.Y2 - info.Y1 - top;

                    // Spans too small to hold their border are skipped, not drawn with a negative
                    // size.
                    if (width <= 0 || height <= 0)
                    {
                        continue;
                    }

                    if (drawingGroup == null)
                    {
                        drawingGroup = new DrawingGroup();
                    }

                    var penWidth = left / 2;
                    var selectionPen = new Pen(_grid.AppearanceSelectionBorder, penWidth);
                    drawingGroup.Children.Add(new GeometryDrawing(_grid.AppearanceSelectionBackground,
                            selectionPen,
                            new RectangleGeometry(new Rect(rowSelectorWidth + penWidth, info.Y1 + penWidth, width, height)
                        )));
                }

                // The focus span uses the focus appearance settings and is drawn only when focus
                // display is enabled in the grid settings.
                if (_focus != null && _grid.SettingsFocus.Enabled)
                {
                    var left = _grid.AppearanceFocusBorderThickness.Left + _grid.AppearanceFocusBorderThickness.Right;
                    var top = _grid.AppearanceFocusBorderThickness.Top + _grid.AppearanceFocusBorderThickness.Bottom;
                    var width = _arrangeSize.Width - left - rowSelectorWidth;
                    var height = _focus.Y2 - _focus.Y1 - top;

                    if (width > 0 && height > 0)
                    {
                        if (drawingGroup == null)
                        {
                            drawingGroup = new DrawingGroup();
                        }

                        var penWidth = left / 2;
                        var focusPen = new Pen(_grid.AppearanceFocusBorder, penWidth);
                        drawingGroup.Children.Add(new GeometryDrawing(_grid.AppearanceFocusBackground,
                            focusPen,
                            new RectangleGeometry(new Rect(rowSelectorWidth + penWidth, _focus.Y1 + penWidth, width, height)
                            )));
                    }
                }
                var scrollableControl = AdornedElement as ScrollableContentControl;
                if (scrollableControl != null)
                {
                    // The lasso bounds are in grid coordinates and are translated into this
                    // control. They are then clipped at the top edge, at the row selector on the
                    // left, and at this control's bottom and right edges. Example: a translated Y
                    // of -15 with height 50 becomes Y 0 and height 35.
                    var bounds = scrollableControl._grid.Internal.MouseManager.LassoBounds;
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        var point = scrollableControl._grid.TranslatePoint(bounds.Location, scrollableControl);
                        var height = point.Y < 0 ? bounds.Height + point.Y : bounds.Height;
                        var width = point.X < rowSelectorWidth ? bounds.Width + point.X - rowSelectorWidth : bounds.Width;
                        point.Y = Math.Max(point.Y, 0);
                        point.X = Math.Max(point.X, rowSelectorWidth);
                        height = Math.Min(height, scrollableControl.ActualHeight - point.Y);
                        width = Math.Min(width, scrollableControl.ActualWidth - point.X);
                        var left = _grid.AppearanceLassoBorderThickness.Left + _grid.AppearanceLassoBorderThickness.Right;
                        var top = _grid.AppearanceLassoBorderThickness.Top + _grid.AppearanceLassoBorderThickness.Bottom;
                        width -= left;
                        height -= top;
                        var penWidth = left / 2;
                        if (width > 0 && height > 0)
                        {
                            bounds = new Rect(point.X + penWidth, point.Y + penWidth, width, height);
                            if (drawingGroup == null)
                            {
                                drawingGroup = new DrawingGroup();
                            }

                            var lassoPen = new Pen(_grid.AppearanceLassoBorder, penWidth);
                            drawingGroup.Children.Add(new GeometryDrawing(_grid.AppearanceLassoBackground,
                                lassoPen,
                                new RectangleGeometry(bounds)));
                        }
                    }
                }

                // All highlights go into one group, frozen and drawn with a single call; nothing
                // is drawn when every part was skipped.
                if (drawingGroup != null)
                {
                    drawingGroup.Freeze();
                    drawingContext.DrawDrawing(drawingGroup);
                }

                // For a trial license, a notice that includes the license key is drawn in small
                // monospaced text at the bottom-right corner, in a fixed opaque color.
                if (_grid._license is TrialLicense)
                {
                    string licenceKey = string.Format(CultureInfo.InvariantCulture, "Cysavan.Wpf {0} trial", _grid._license.LicenseKey);
                    var typeface = new Typeface(new FontFamily("Courier New"),
                        FontStyles.Normal,
                        FontWeights.Normal,
                        FontStretches.Normal);
                    var brush = new SolidColorBrush(Color.FromArgb(0xff, 0xD9, 0x46, 0));
                    var formattedText = new FormattedText(licenceKey, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, 10, brush);
                    drawingContext.DrawText(formattedText, new Point(ActualWidth - formattedText.Width, ActualHeight - formattedText.Height));
                }
            }

            /// <summary>
            /// Replaces the spans and invalidates only when they differ in count, in any Y value,
            /// or in whether focus is present. A null current or new selection list always counts
            /// as changed. Skipping the invalidation otherwise avoids redundant arrange and render
            /// passes on every layout.
            /// </summary>
            void SetNewSelectionAndFocus(IList<SelectionInfo> newSelection, SelectionInfo newFocus)
            {
                var unchanged = false;
                if (_selection != null)
                {
                    if (newSelection != null)
                    {
                        if (_selection.Count == newSelection.Count)
                        {
                            unchanged = true;
                            for (int i = 0; i < _selection.Count; i ++)
                            {
                                unchanged &= _selection[i].Y1 == newSelection[i].Y1;
                                unchanged &= _selection[i].Y2 == newSelection[i].Y2;
                                if (!unchanged)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                if (_focus == null && newFocus != null ||
                    _focus != null && newFocus == null)
                {
                    unchanged = false;
                }

                if (_focus != null && newFocus != null)
                {
                    unchanged &= _focus.Y1 == newFocus.Y1;
                    unchanged &= _focus.Y2 == newFocus.Y2;
                }

                if (!unchanged)
                {
                    _selection = newSelection;
                    _focus = newFocus;
                    Invalidate();
                }
            }

            /// <summary>
            /// Measure calls InvalidateVisual, so OnRender runs again. The stored bounds are
            /// reused; before the first ArrangeInternal they are a zero-size rect at the origin.
            /// </summary>
            internal void Invalidate()
            {
                InvalidateMeasure();
                Arrange(_arrangeBounds);
            }

            /// <summary>
            /// Takes the size of the adorned control, and requests a redraw on every measure so the
            /// highlights follow its current rows.
            /// </summary>
            protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
            {
                using (new MeasureLayoutChecher.MeasureOverride())
                {
                    InvalidateVisual();
                    Size size = AdornedElement.RenderSize;
                    return new Size(size.Width, AdornedElement.RenderSize.Height);
                }
            }

            public void ArrangeInternal(Rect arrangeBounds)
            {
                _arrangeBounds = arrangeBounds;
                Arrange(arrangeBounds);
            }

            protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
            {
                using (new MeasureLayoutChecher.ArrangeOverride())
                {
                    _arrangeSize = finalSize;
                    return finalSize;
                }
            }

            /// <summary>
            /// Walks the visible rows top-down, joining consecutive selected and visible rows into
            /// spans and recording the last focused visible row. Example: 30 px rows with rows 1
            /// and 2 of rows 0 to 2 selected gives one span from 30 to 90.
            /// </summary>
            public void UpdateSelectionAndFocus()
            {
                var scrollableControl = AdornedElement as ScrollableContentControl;
                if (scrollableControl != null)
                {
                    if (scrollableControl._visibleRows.Count > 0)
                    {
                        var newSelection = new List<SelectionInfo>();

                        double? selectionStart = null, selectionEnd = null;
                        double? focusStart = null, focusEnd = null;

                        Node node = scrollableControl._visibleRows[0].Node;
                        Node prevNode = scrollableControl._grid.Internal.ScrollableContext.GetVisibleNodeAt(node.RowIndex - 1);
                        // If the selection continues from the row above the first visible row, the
                        // span starts at -1. Its top border then lies outside the view and the
                        // selection reads as continuing upward.
                        if (prevNode != null && prevNode.Selected && node.Selected)
                        {
                            selectionStart = -1;
                        }

                        for (int i = 0; i < scrollableControl._visibleRows.Count; i ++)
                        {
                            BaseRowControl row = scrollableControl._visibleRows[i];
                            node = row.Node;
                            if (node != null)
                            {
                                // The rows are visual children of the adorned control, so their
                                // positions are in the same coordinates the adorner draws in.
                                var parent = VisualTreeHelper.GetParent(row) as UIElement;
                                Point rowTopLocation = row.TranslatePoint(new Point(0, 0), parent);
                                if (node.Focused && node.Visible)
                                {
                                    focusStart = rowTopLocation.Y;
                                    focusEnd = focusStart + row.ActualHeight;
                                }

                                if (node.Selected && node.Visible)
                                {
                                    if (selectionStart == null)
                                    {
                                        selectionStart = rowTopLocation.Y;
                                    }

                                    selectionEnd = rowTopLocation.Y + row.ActualHeight;
                                }
                                else if (selectionStart != null && selectionEnd != null)
                                {
                                    newSelection.Add(new SelectionInfo((double) selectionStart, (double) selectionEnd));
                                    selectionStart = null;
                                    selectionEnd = null;
                                }
                            }
                        }

                        Node lastNode = scrollableControl._visibleRows[scrollableControl._visibleRows.Count - 1].Node;
                        Node nextNode = scrollableControl._grid.Internal.ScrollableContext.GetVisibleNodeAt(lastNode.RowIndex + 1);
                        // Similarly, a selection continuing past the last visible row extends the
                        // span one pixel below the bottom edge, which hides its bottom border.
                        if (nextNode != null && nextNode.Selected && lastNode.Selected)
                        {
                            selectionEnd = scrollableControl.RenderSize.Height + 1;
                        }

                        if (selectionStart != null && selectionEnd != null)
                        {
                            newSelection.Add(new SelectionInfo((double) selectionStart, (double) selectionEnd));
                        }

                        SetNewSelectionAndFocus(newSelection, focusStart != null ?
                            new SelectionInfo((double) focusStart, (double) focusEnd) : null);
                    }
                    else
                    {
                        // With no rows on screen, the highlights are cleared, and a redraw happens
                        // only if something was shown before.
                        bool changed = false;
                        if (_selection != null && _selection.Count > 0)
                        {
                            changed = true;
                            _selection = new List<SelectionInfo>();
                        }
                        if (_focus != null)
                        {
                            changed = true;
                            _focus = null;
                        }

                        if (changed)
                        {
                            Invalidate();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Stacks full-width rectangles top-down, starting at the row index given by the truncated
        /// vertical offset. It stops after the entry whose bottom passes the available height, so
        /// the last row may be cut off. Example: height 100 with 30 px rows places rows at 0, 30,
        /// 60 and 90; the fourth reaches 120, so it becomes the bottom visible node and the third
        /// stays the bottom fully visible node. A row ending exactly at the bottom edge counts as
        /// fully visible, and the next row is still added.
        /// </summary>
        private IList<ArrangeInfo> BuildArrangeInfo(System.Windows.Size size)
        {
            IList<ArrangeInfo> arrangeInfo = new List<ArrangeInfo>();
            double arangedSize = 0;

            for (int first = Math.Max(0, (int) _scrollInfo.VerticalOffset), i = first; i < _grid.Rows.Count; i ++)
            {
                Node node = _grid.Internal.ScrollableContext.GetVisibleNodeAt(i);
                // When the top row is a nested data row, the header of its level is placed above
                // it first, if visible. This keeps the header shown while scrolled into child
                // rows. If that header alone overflows the height, no row is added.
                if (i == first && !node.IsGroup && node.Level > 0)
                {
                    Header header = node.Header;
                    if (header != null && header.Visible && header.Level == node.Level)
                    {
                        arrangeInfo.Add(new ArrangeInfo(header, new Rect(0, arangedSize, size.Width, header.Height)));
                        arangedSize += header.Height;
                        if (arangedSize > size.Height)
                        {
                            break;
                        }
                    }
                }

                _bottomVisibleNode = node;
                arrangeInfo.Add(new ArrangeInfo(node, new Rect(0, arangedSize, size.Width, node.Height)));

                arangedSize += node.Height;
                if (arangedSize > size.Height)
                {
                    break;
                }

                _bottomFullyVisibleNode = node;

                // After a non-group row with visible children, the header of the first child is
                // inserted when it belongs to the next level. This places the header between the
                // parent row and its children.
                Header header_ = node.VisibleChildren > 0 && !node.IsGroup ? node.NodeContainer[0].Header : null;
                if (header_ != null && header_.Visible && header_.Level == node.Level + 1)
                {
                    arrangeInfo.Add(new ArrangeInfo(header_, new Rect(0, arangedSize, size.Width, header_.Height)));
                    arangedSize += header_.Height;
                    if (arangedSize > size.Height)
                    {
                        break;
                    }
                }
            }

            return arrangeInfo;
        }
    }
}
