/*
 * Draws one grid row as a WPF element that owns four visual children, laid out left to right: a
 * row selector, an expander, a fixed-column pane and a scrollable-column pane. Assigning Node
 * points the selector's DataContext at the row, re-coerces the row brushes and refreshes cell text
 * in both panes. The Grid and ScrollInfo references are found by walking up the visual tree when
 * the parent changes, and that is also when the children are added. Measure and arrange share one
 * width calculation: selector width, then hierarchical indent, then the fixed columns and the
 * scrollable columns, with the level indent split between the two panes as first-column offsets.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Cysavan.Wpf.Internal;
using Node = Cysavan.Wpf.Internal.Node;

namespace Cysavan.Wpf.Controls.Primitives
{
  [ToolboxItem(false)]
  [DesignTimeVisible(false)]
  public class RowControl : BaseRowControl
  {
    /// <summary>
    /// Overriding the metadata with a null default makes every Foreground and Background value on a
    /// RowControl pass through the coerce callbacks below, which apply the grid appearance brushes
    /// and the row colour events.
    /// </summary>
    static RowControl()
    {
      Control.ForegroundProperty.OverrideMetadata(
        typeof(RowControl),
        new FrameworkPropertyMetadata(null, null,
          OnCoerceForegroundProperty));

      Control.BackgroundProperty.OverrideMetadata(
        typeof(RowControl),
        new FrameworkPropertyMetadata(null, null,
          OnCoerceBackgroundProperty));
    }

    private readonly RowFixedPane _fixedRows;
    private readonly RowExpanderControl _rowExpander;
    private readonly RowSelectorControl _rowSelector;
    private readonly RowScrollablePane _scrollableRows;
    private readonly VisualCollection _visualChildren;
    private GridControl _grid;

    /// <summary>
    /// -1 until the Node setter's same-node branch records a row index.
    /// </summary>
    private int _visibleIndex = -1;
    private Node _node;
    private IScrollInfo _scrollInfo;

    /// <summary>
    /// The children are created here but are added to the visual collection only in
    /// OnVisualParentChanged, so VisualChildrenCount stays 0 until the row has a parent.
    /// </summary>
    public RowControl()
    {
      _visualChildren = new VisualCollection(this);
      _rowSelector = new RowSelectorControl();
      _rowExpander = new RowExpanderControl();
      _fixedRows = new RowFixedPane(this);
      _scrollableRows = new RowScrollablePane(this);
    }

    protected override int VisualChildrenCount
    {
      get { return _visualChildren.Count; }
    }

    internal override int VisibleIndex
    {
      get { return _visibleIndex; }
    }

    internal override Node Node
    {
      get { return _node; }

      set
      {
        // Read before the assignment, so it is the row index of the node already held; only the
        // same-node branch uses it.
        int rowIndex = _node != null ? _node.RowIndex : -1;
        if (_node != value)
        {
          _node = value;
          Row row = _node == null ? null : _node.Row;

          // A null node also gives a null row, which clears the selector's data.
          _rowSelector.DataContext = row;

          // When the new node has no row, measure, brushes and cell text are left as they are.
          if (row != null)
          {
            InvalidateMeasure();
            CoerceValue(BackgroundProperty);
            CoerceValue(ForegroundProperty);

            _fixedRows.UpdateCellTextAndValue();
            _scrollableRows.UpdateCellTextAndValue();
          }
        }
        else if (_visibleIndex != rowIndex)
        {
          // Handles the case where the same node is assigned again after its RowIndex moved, for
          // example from 3 to 4: the parity changes, so IsAlternating flips and both brushes must
          // be coerced again.
          _visibleIndex = rowIndex;
          if (Grid.RowSelectorVisible && Grid.RowSelectorWidth > 0)
          {
            object dataContext = _rowSelector.DataContext;
            if (dataContext != null)
            {
              // Clearing and then restoring the same object makes the selector's bindings
              // re-evaluate; assigning an equal DataContext alone raises no change.
              _rowSelector.ClearValue(DataContextProperty);
              _rowSelector.DataContext = dataContext;
            }
          }

          CoerceValue(BackgroundProperty);
          CoerceValue(ForegroundProperty);
        }
      }
    }

    internal GridControl Grid
    {
      get { return _grid; }
    }

    public IScrollInfo ScrollInfo
    {
      get { return _scrollInfo; }
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
      // Grid stays null until the row has a GridControl ancestor, which is why the coerce
      // callbacks check it for null.
      _grid = VisualTreeHelper<GridControl>.GetParent(this);
      _scrollInfo = VisualTreeHelper<GridScrollControl>.GetParent(this);
      base.OnVisualParentChanged(oldParent);

      // The guard keeps the four children from being added again when the row is moved to another
      // parent.
      if (_visualChildren.Count == 0)
      {
        _visualChildren.Add(_rowSelector);
        _visualChildren.Add(_rowExpander);
        _visualChildren.Add(_fixedRows);
        _visualChildren.Add(_scrollableRows);
      }
    }

    public static object GetCoercedTransferPropertyValue(
      DependencyObject baseObject, object baseValue,
      DependencyProperty baseProperty, DependencyObject parentObject,
      DependencyProperty parentProperty)
    {
      return GetCoercedTransferPropertyValue(baseObject, baseValue, baseProperty,
        parentObject, parentProperty, null, null);
    }

    /// <summary>
    /// Returns the value from whichever object's property has the highest BaseValueSource. A tie
    /// keeps the closer object. Example: the base property is Default and the parent's is Local, so
    /// the parent's value wins; a grandparent set by Style then loses, because Local ranks higher.
    /// </summary>
    public static object GetCoercedTransferPropertyValue(
      DependencyObject baseObject, object baseValue,
      DependencyProperty baseProperty, DependencyObject parentObject,
      DependencyProperty parentProperty, DependencyObject grandParentObject,
      DependencyProperty grandParentProperty)
    {
      object result = baseValue;

      ValueSource valueSource = DependencyPropertyHelper.GetValueSource(baseObject, baseProperty);

      BaseValueSource maxSource = valueSource.BaseValueSource;

      if (parentObject != null)
      {
        ValueSource pvs = DependencyPropertyHelper.GetValueSource(
          parentObject, parentProperty);
        if (pvs.BaseValueSource > maxSource)
        {
          result = parentObject.GetValue(parentProperty);
          maxSource = pvs.BaseValueSource;
        }
      }

      if (grandParentObject != null)
      {
        ValueSource pvs = DependencyPropertyHelper.GetValueSource(
          grandParentObject, grandParentProperty);
        // This is compared against maxSource, which the parent may already have raised.
        if (pvs.BaseValueSource > maxSource)
          result = grandParentObject.GetValue(grandParentProperty);
      }

      return result;
    }

    /// <summary>
    /// The grid's appearance brush is used only when its value source outranks the row's own
    /// property. Otherwise, or when that brush is null, defaultValue (the incoming base value) is
    /// returned. Example: the row's Background comes from Default and the grid's brush is set
    /// locally, so the grid brush is used.
    /// </summary>
    private static object OnCoerceBrush(DependencyObject rowControl, object defaultValue,
      DependencyProperty rowBackgroundProperty,
      DependencyObject gridControl, DependencyProperty elementAppearanceProperty)
    {
      Brush result = null;
      ValueSource valueSource = DependencyPropertyHelper.GetValueSource(
        rowControl, rowBackgroundProperty);

      BaseValueSource maxSource = valueSource.BaseValueSource;

      if (gridControl != null)
      {
        ValueSource pvs = DependencyPropertyHelper.GetValueSource(
          gridControl, elementAppearanceProperty);
        if (pvs.BaseValueSource > maxSource)
          result = (Brush) gridControl.GetValue(elementAppearanceProperty);
      }
      return result ?? defaultValue;
    }

    private static object OnCoerceBackgroundProperty(DependencyObject d,
      object baseValue)
    {
      RowControl rowControl = (RowControl) d;

      // Odd row indices use the alternating appearance property.
      if (rowControl.IsAlternating)
      {
        baseValue = OnCoerceBrush(rowControl, baseValue,
          BackgroundProperty, rowControl.Grid,
          GridControl.AppearanceAlternatingRowBackgroundProperty);
      }
      else
      {
        baseValue = OnCoerceBrush(rowControl, baseValue,
          BackgroundProperty, rowControl.Grid,
          GridControl.AppearanceRowBackgroundProperty);
      }

      GridControl gridControl = rowControl.Grid;
      if (gridControl != null)
      {
        var newBackground = baseValue as Brush;
        Row row = rowControl.Node == null ? null : rowControl.Node.Row;
        if (newBackground != null && row != null)
        {
          // Row background handlers get the brush after the appearance step and may replace it.
          // This is skipped when there is no grid, no row, or no Brush.
          baseValue = gridControl.Internal.FireRowBackground(
            row, rowControl.IsAlternating, false, newBackground);
        }
      }
      return baseValue;
    }

    internal static object OnCoerceForegroundProperty(DependencyObject d,
      object baseValue)
    {
      RowControl rowControl = (RowControl) d;

      if (rowControl.IsAlternating)
      {
        baseValue = OnCoerceBrush(rowControl, baseValue,
          ForegroundProperty, rowControl.Grid,
          GridControl.AppearanceAlternatingRowForegroundProperty);
      }
      else
      {
        baseValue = OnCoerceBrush(rowControl, baseValue,
          ForegroundProperty, rowControl.Grid,
          GridControl.AppearanceRowForegroundProperty);
      }

      GridControl gridControl = rowControl.Grid;
      if (gridControl != null)
      {
        var newForeground = baseValue as Brush;
        Row row = rowControl.Node == null ? null : rowControl.Node.Row;
        if (newForeground != null && row != null)
        {
          // This works the same way as the background path, using the row foreground handlers.
          baseValue = gridControl.Internal.FireRowForeground(
            row, rowControl.IsAlternating, false, newForeground);
        }
      }
      return baseValue;
    }

    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      // A hit is reported on the row for every tested point, so empty areas without children still
      // hit the row.
      return new PointHitTestResult(this, hitTestParameters.HitPoint);
    }

    internal override void InvalidateRow()
    {
      InvalidateMeasure();

      // The row's own measure is always invalidated. The children are refreshed only while the
      // node is attached to a parent and not disposed.
      if (_node != null && _node.Parent != null && !_node.IsDisposed)
      {
        _rowSelector.InvalidateMeasure();
        _rowExpander.Invalidate();
        _fixedRows.InvalidateMeasure();
        _fixedRows.InvalidateCells();
        _scrollableRows.InvalidateMeasure();
        _scrollableRows.InvalidateCells();
        object dataContext = _rowSelector.DataContext;
        if (dataContext != null)
        {
          // Re-applying the DataContext forces the selector's bindings to refresh, as in the Node
          // setter.
          _rowSelector.ClearValue(DataContextProperty);
          _rowSelector.DataContext = dataContext;
        }
      }
    }

    internal void InvalidateCell(Column column)
    {
      _fixedRows.InvalidateCell(column);
      _scrollableRows.InvalidateCell(column);
    }

    protected override Visual GetVisualChild(int index)
    {
      return _visualChildren[index];
    }

    /// <summary>
    /// The fixed pane is asked first. If it has no control for the cell, the scrollable pane's
    /// answer, possibly null, is returned. A null cell gives null.
    /// </summary>
    internal CellControl GetCellControl(Cell cell)
    {
      while (cell != null)
      {
        CellControl control = _fixedRows.GetCellControl(cell);
        if (control != null)
          return control;
        control = _scrollableRows.GetCellControl(cell);
        return control;
      }

      return null;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);

      // Fills the full actual size with the coerced Background after the base rendering, so the
      // children draw over it.
      drawingContext.DrawRectangle(
        Background, null,
        new Rect(new Point(), new Size(ActualWidth, ActualHeight)));
    }

    protected override Size MeasureOverride(Size constraint)
    {
      using (new MeasureLayoutChecher.MeasureOverride())
      {
        double rowSelectorWidth = 0;
        if (_node != null && _grid.RowSelectorVisible)
          rowSelectorWidth = _grid.RowSelectorWidth;
        // A negative configured selector width is treated as 0.
        rowSelectorWidth = Math.Max(0, rowSelectorWidth);
        _rowSelector.Measure(new Size(rowSelectorWidth, constraint.Height));

        double expandButtonXOffset = _node != null
          ? Helper.HierarchicalIndent(_grid, _node.Level) : 0;

        _rowExpander.Measure(new Size(expandButtonXOffset, constraint.Height));

        // This is the width of one indent step. Example: an indent of 40 at the node's level and
        // 20 at the level above gives 20.
        double levelExtent = _node != null
          ? Helper.HierarchicalIndent(_grid, _node.Level)
          - Helper.HierarchicalIndent(_grid, _node.Level - 1)
          : 0;

        Header header1 = _node != null ? _node.Header : null;
        // Scales the step by the number of levels from the header to the node, inclusive. Example:
        // node level 3 and header level 1 give 3, so a 20 step becomes 60.
        int deltaLevel = header1 != null ? _node.Level - header1.Level + 1 : 1;

        levelExtent = levelExtent * deltaLevel;

        double fixedColumnsWidth = 0;
        double scrollableColumnsWidth = 0;

        Header header2 = _node != null ? _node.Header : null;
        if (header2 != null)
        {
          // In stretch mode the fixed pane takes all the remaining width and the scrollable pane
          // gets none.
          if (header2.ScrollType.Equals(ColumnScrollType.Stretch))
          {
            fixedColumnsWidth = Math.Max(0, constraint.Width - rowSelectorWidth - expandButtonXOffset);
            scrollableColumnsWidth = 0;

            _fixedRows.FirstColumnOffset = Math.Min(fixedColumnsWidth, levelExtent);
          }
          else
          {
            foreach (Column fixedColumn in header2.FixedColumns)
              fixedColumnsWidth += fixedColumn.Width;

            for (int i = header2.FixedColumns.Count; i < header2.VisibleColumns.Count; i++)
              scrollableColumnsWidth += header2.VisibleColumns[i].Width;

            // The indent is taken out of the fixed columns first. Any shortfall comes out of the
            // scrollable width. Example: fixed 50 with extent 60 gives -10, so scrollable 200
            // becomes 190 and fixed is clamped to 0.
            fixedColumnsWidth -= levelExtent;
            if (fixedColumnsWidth < 0)
              scrollableColumnsWidth += fixedColumnsWidth;

            fixedColumnsWidth = Math.Min(
              fixedColumnsWidth, constraint.Width - rowSelectorWidth - expandButtonXOffset);
            fixedColumnsWidth = Math.Max(0, fixedColumnsWidth);

            scrollableColumnsWidth = Math.Min(
              scrollableColumnsWidth, constraint.Width - rowSelectorWidth - expandButtonXOffset - fixedColumnsWidth);
            scrollableColumnsWidth = Math.Max(0, scrollableColumnsWidth);

            // The part of the indent the fixed pane can absorb becomes its first-column offset,
            // and the rest goes to the scrollable pane. With fixed width 0 and extent 60, the
            // offsets are 0 and 60.
            _fixedRows.FirstColumnOffset = Math.Min(fixedColumnsWidth, levelExtent);
            _scrollableRows.FirstColumnOffset = Math.Max(
              0, levelExtent - _fixedRows.FirstColumnOffset);

            scrollableColumnsWidth = Math.Min(
              scrollableColumnsWidth,
              constraint.Width - rowSelectorWidth + levelExtent + fixedColumnsWidth);
          }
        }

        // With infinite height the panes are not measured on this pass.
        if (!double.IsInfinity(constraint.Height))
        {
          _fixedRows.Measure(
            new Size(Math.Max(0, fixedColumnsWidth), constraint.Height));
          _scrollableRows.Measure(
            new Size(Math.Max(0, scrollableColumnsWidth), constraint.Height));
        }

        InvalidateVisual();

        // Infinite dimensions are reported as 0 because a desired size must be finite. Otherwise
        // the whole constraint is claimed, so the row fills the space it is given.
        constraint = new Size(
          double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
          double.IsInfinity(constraint.Height) ? 0 : constraint.Height);

        return constraint;
      }
    }

    internal void ArrangeInternal(Rect arrangeRectangle, bool force)
    {
      Arrange(arrangeRectangle);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      // Redraws so the background rectangle in OnRender follows the new size.
      InvalidateVisual();
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
      using (new MeasureLayoutChecher.ArrangeOverride())
      {
        double rowSelectorWidth = 0;
        if (_node != null && _grid.RowSelectorVisible)
          rowSelectorWidth = _grid.RowSelectorWidth;
        rowSelectorWidth = Math.Max(0, rowSelectorWidth);
        _rowSelector.Arrange(new Rect(0, 0, rowSelectorWidth, arrangeBounds.Height));

        double expanderOffset = _node != null
          ? Helper.HierarchicalIndent(_grid, _node.Level)
          : 0;

        // The expander sits at the previous level's indent, after the selector, and is the grid's
        // expansion button width wide. The panes start after the current level's indent.
        double expandButtonXOffset = _node != null
          ? Helper.HierarchicalIndent(_grid, _node.Level - 1)
          : 0;

        _rowExpander.ArrangeInternal(new Rect(rowSelectorWidth + expandButtonXOffset, 0, _grid.SettingsExpansionButtonWidth,
          arrangeBounds.Height));

        double levelExtent = _node != null
          ? Helper.HierarchicalIndent(_grid, _node.Level)
          - Helper.HierarchicalIndent(_grid, _node.Level - 1)
          : 0;

        Header header1 = _node != null ? _node.Header : null;
        int deltaLevel = header1 != null ? _node.Level - header1.Level + 1 : 1;

        levelExtent = levelExtent * deltaLevel;

        double leftPaneWidth = 0;
        double rightPaneWidth = 0;

        Header header2 = _node != null ? _node.Header : null;

        if (header2 != null)
        {
          if (header2.ScrollType.Equals(ColumnScrollType.Stretch))
          {
            leftPaneWidth = Math.Max(0, arrangeBounds.Width - rowSelectorWidth - expanderOffset);
            rightPaneWidth = 0;

            _fixedRows.FirstColumnOffset = Math.Min(leftPaneWidth, levelExtent);
          }
          else
          {
            // Repeats the width calculation from MeasureOverride, here against the arranged width.
            foreach (Column fixedColumn in header2.FixedColumns)
              leftPaneWidth += fixedColumn.Width;

            for (int i = header2.FixedColumns.Count; i < header2.VisibleColumns.Count; i++)
              rightPaneWidth += header2.VisibleColumns[i].Width;

            leftPaneWidth -= levelExtent;
            if (leftPaneWidth < 0)
              rightPaneWidth += leftPaneWidth;

            leftPaneWidth = Math.Min(
              leftPaneWidth, arrangeBounds.Width - rowSelectorWidth - expanderOffset);
            leftPaneWidth = Math.Max(0, leftPaneWidth);

            rightPaneWidth = Math.Min(
              rightPaneWidth, arrangeBounds.Width - rowSelectorWidth - expanderOffset - leftPaneWidth);
            rightPaneWidth = Math.Max(0, rightPaneWidth);

            _fixedRows.FirstColumnOffset = Math.Min(leftPaneWidth, levelExtent);
            _scrollableRows.FirstColumnOffset = Math.Max(
              0, levelExtent - _fixedRows.FirstColumnOffset);

            rightPaneWidth = Math.Min(
              rightPaneWidth,
              arrangeBounds.Width - rowSelectorWidth + levelExtent + leftPaneWidth);
          }
        }

        // The fixed pane starts after the selector and the current level's indent. The scrollable
        // pane starts directly after the fixed pane.
        _fixedRows.Arrange(new Rect(rowSelectorWidth + expanderOffset, 0,
          Math.Max(0, leftPaneWidth), arrangeBounds.Height));
        _scrollableRows.Arrange(new Rect(rowSelectorWidth + expanderOffset + leftPaneWidth, 0,
          Math.Max(0, rightPaneWidth), arrangeBounds.Height));

        return arrangeBounds;
      }
    }

    internal Boolean IsAlternating
    {
      get
      {
        // True for odd row indices (1, 3, 5); false for even indices and when there is no node
        // (-1).
        int rowCount = _node != null ? _node.RowIndex : -1;
        return rowCount >= 0 ? rowCount % 2 != 0 : false;
      }
    }
  }
}
