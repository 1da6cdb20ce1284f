/*
 * Turns left-button presses and double-clicks on the grid into the start of grid actions, and
 * declares template-change events and an add-new contract used by the grid's internals.
 * DoMouseDown resets the per-press fields and cancels any lasso or column drag. It returns unless
 * only the left button is down and the mouse is not captured, then closes any open column filter
 * popup. It hit-tests the press position and branches on the result: a header press, a filter
 * popup, a column or row resize, a cell click, a row toggle, or a focus, selection and drag-start
 * update. The fields it sets, such as _state, _resizingColumn, _initialWidths and
 * _dragRowStartPoint, stay set on the manager for the rest of the class to read.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Filters;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Internal.Licenseing;
using VisualTreeHelper = Cysavan.Wpf.Internal.VisualTreeHelper<System.Windows.Controls.Control>;

#endregion

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Represents a grid for presenting bound or free data.
    /// </summary>
    public partial class GridControl : Control
    {
        internal sealed partial class Impl
        {
            internal partial class ObservableTemplates
            {
                /// <summary>
                /// Each Raise method invokes its event only when it has subscribers, so raising
                /// with none attached does nothing; the grid is passed as sender with
                /// EventArgs.Empty.
                /// </summary>
                public void RaiseHeaderGroupPanelTemplateChanged(GridControl grid)
                {
                    if(HeaderGroupPanelTemplateChanged != null)
                        HeaderGroupPanelTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler HeaderGroupPanelTemplateChanged;

                public void RaiseHeaderSelectorTemplateChanged(GridControl grid)
                {
                    if(HeaderSelectorTemplateChanged != null)
                        HeaderSelectorTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler HeaderSelectorTemplateChanged;

                public void RaiseRowSelectorTemplateChanged(GridControl grid)
                {
                    if(RowSelectorTemplateChanged != null)
                        RowSelectorTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler RowSelectorTemplateChanged;

                public void RaiseTemplateColumnChanged(GridControl grid)
                {
                    if (ColumnTemplateChanged != null)
                        ColumnTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler ColumnTemplateChanged;

                public void RaiseGroupRowTemplateChanged(GridControl grid)
                {
                    if (GroupRowTemplateChanged != null)
                        GroupRowTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler GroupRowTemplateChanged;

                public void RaiseCellEditingTemplateChanged(GridControl grid)
                {
                    if (CellEditingTemplateChanged != null)
                        CellEditingTemplateChanged(grid, EventArgs.Empty);
                }

                public event EventHandler CellEditingTemplateChanged;

                public void RaiseCellTemplateChanged(GridControl grid)
                {
                    if (CellTemplateChanged != null)
                    {
                        CellTemplateChanged(grid, EventArgs.Empty);
                    }
                }

                public event EventHandler CellTemplateChanged;

                public void RaiseRowExpanderStyleChanged(GridControl grid)
                {
                    if (RowExpanderStyleChanged != null)
                    {
                        RowExpanderStyleChanged(grid, EventArgs.Empty);
                    }
                }

                public event EventHandler RowExpanderStyleChanged;
            }

            /// <summary>
            /// Adds AddNew and a capability flag to ICancelAddNew, whose CancelNew and EndNew take
            /// the index of the item being added.
            /// </summary>
            internal interface IAddNew
                : ICancelAddNew
            {
                void AddNew();
                bool SupportCancelNew { get; }
            }
        }

        #region nested types

        #region GridMouseManager class

        internal partial class GridMouseManager
        {
            /// <summary>
            /// DragDistance and removeDistance are in device-independent pixels; the two intervals
            /// are in milliseconds.
            /// </summary>
            private const double DragDistance = 7d;
            private const int initialTimerInterval = 700;
            private const int timerInterval = 500;
            private const int removeDistance = 50;

            private readonly GridControl _grid;
            private State _state;
            private Point? _dragRowStartPoint;
            private bool _dragStartSelected;
            private bool _dragPreventSelectionChanging;
            private DispatcherTimer _dragRowTimer;
			private System.Windows.Point _startResizePoint;
            private Column _resizingColumn;
            private double _resizingColumnInitialWidth;
            private double _initialHorzScrollPos;
            private Row _resizingRow;
            private double _resizingRowInitialHeight;
            private Column _draggingColumn;
            private Rect _draggingImageBounds;
            private readonly DispatcherTimer _dragColumnTimer;
            private Point? _lastLassoPoint;
            private double _lassoXScroll;
            private double _lassoYScroll;
            private bool _lassoScrolled;
            private DispatcherTimer _scrollTimer;
            private bool _isCursorOverriden;
            private ContentPresenter _columnFilterPresenter;
            private Cell _clickingCell;
            /// <summary>
            /// Cleared and refilled with the width of every visible column of the header whenever a
            /// column resize begins, so the widths from before the drag stay available.
            /// </summary>
            private readonly Dictionary<Column, double> _initialWidths = new Dictionary<Column, double>();
            private Rect _draggingHeaderRectangle = Rect.Empty;
            /// <summary>
            /// Starts as a popup that was never opened, so the first press sees no open filter; a
            /// new Popup replaces it each time a filter opens.
            /// </summary>
            private Popup _columnFilter = new Popup();

            #region Constructor

            public GridMouseManager(GridControl grid)
            {
                _grid = grid;

                // Created once per manager and ticks every 500 ms through OnDragColumnTick; it is
                // not started here.
                _dragColumnTimer = new DispatcherTimer();
                _dragColumnTimer.Tick += OnDragColumnTick;
                _dragColumnTimer.Interval = TimeSpan.FromMilliseconds(timerInterval);
            }

            #endregion

            public void DoMouseDoubleClick(MouseEventArgs e)
            {
                _clickingCell = null;
                // Only a pure left press counts; a double-click with the middle or right button
                // also down does nothing.
                if (e.LeftButton != MouseButtonState.Pressed || e.MiddleButton != MouseButtonState.Released || e.RightButton != MouseButtonState.Released) return;

                CloseFilter();

                // While the mouse is captured, a double-click is ignored unless the capture
                // belongs to a column or row resize.
                if (IsCaptured && !State.Equals(_state, State.ColumnResize) && !State.Equals(_state, State.RowResize)) return;

                var position = e.GetPosition(_grid);
                var hitTest = _grid.HitTest(position);
                // A double-click on a cell, a group row or the far empty area of a row flips that
                // row's Expanded, for example from false to true.
                switch (hitTest)
                {
                    case HitTestInfo.RowEmptyFar:
                    case HitTestInfo.Cell:
                    case HitTestInfo.GroupRow:
                        var row = _grid.HitTests.RowTest(position);
                        if (row == null) return;

                        row.Expanded = !row.Expanded;
                        break;
                }
            }
			/// <summary>
			/// Handles the MouseDown event of the grid.
			/// </summary>
			/// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
			
			public void DoMouseDown(MouseEventArgs e)
			{
				// These fields describe a single press, so they are reset before any early return,
				// leaving no state from the previous gesture.
				this._clickingCell = null;
				this._resizingColumn = null;
				this._resizingColumnInitialWidth = 0.0;
				this._dragPreventSelectionChanging = false;
				this._dragStartSelected = false;

				// Both cancels run before the button check, so even a right or middle press ends a
				// lasso or column drag in progress.
				this.CancelLassoSelection();
				this.CancelColumnDragging();

				if (e.LeftButton != MouseButtonState.Pressed || e.MiddleButton != MouseButtonState.Released || e.RightButton != MouseButtonState.Released) return;

				Point position = e.GetPosition(this._grid);

				// No new gesture starts while the mouse is captured.
				if (this.IsCaptured) return;

				// The popup's open state and its column are read before CloseFilter runs, so the
				// filter-icon branch can tell a second click on the same icon from a click on
				// another column's icon.
				bool filterWasOpen = this._columnFilter != null && this._columnFilter.IsOpen;

				Column currentFilterColumn = this._columnFilterPresenter == null ? null : this._columnFilterPresenter.Content as Column;

				this.CloseFilter();

				HitTestInfo hitTest = this._grid.HitTest(position);
				int levelsLeft;
				UIElement parent;
				ColumnControl columnControl;
				bool shiftPressed, processColumnFilter;
				Control container;
				switch (hitTest)
				{
					// A header press commits any edit and records the start point, moving the
					// state to ColumnButtonDown.
					case HitTestInfo.Column:
					case HitTestInfo.GroupedColumn:
						this._grid.CommitEdit();
						this._startResizePoint = position;
						this._state = State.ColumnButtonDown;
						break;

					case HitTestInfo.ColumnFilterIcon:
						// The popup is created and positioned inside this using block, so the
						// helper object is disposed once placement is done.
						using (GridControl.GridMouseManager.Win8SetPopupAlignmentFix win8FixContext = new GridControl.GridMouseManager.Win8SetPopupAlignmentFix())
						{
							this._grid.CommitEdit();
							this._startResizePoint = position;
							this._state = State.ColumnButtonDown;

							// Walks up at most seven visual parents from the element under the
							// pointer to find the ColumnControl; if none is found within seven
							// levels, columnControl stays null and no popup opens.
							levelsLeft = 7;
							parent = this._grid.InputHitTest(position) as UIElement;
							columnControl = null;
							while (parent != null && levelsLeft > 0)
							{
								levelsLeft--;
								columnControl = parent as Cysavan.Wpf.Controls.Primitives.ColumnControl;
								if (columnControl != null)
								{
									break;
								}
								parent = System.Windows.Media.VisualTreeHelper.GetParent(parent) as UIElement;
							}
							// Shift+click on the filter icon clears the column's Filter and Tag
							// instead of opening the popup.
							shiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.None;
							if (!shiftPressed)
							{
								// Worked cases: no filter open opens one; a filter open for column
								// A and a click on B's icon opens B's; a second click on A's icon
								// leaves it closed, so the icon toggles.
								processColumnFilter = !filterWasOpen;
								if (!processColumnFilter && ((currentFilterColumn != null) && ((columnControl != null) && (!ReferenceEquals(currentFilterColumn, columnControl.Column)))))
								{
									processColumnFilter = true;
								}
								if (((columnControl != null) && ((columnControl.Column != null) && processColumnFilter)))
								{

									// A fresh popup is built for each opening, placed below the
									// column control and showing the column through its
									// FilterTemplate.
									this._columnFilter = new Popup();
									this._columnFilter.Placement = PlacementMode.Bottom;
									this._columnFilter.VerticalOffset = 0.0;
									this._columnFilter.HorizontalOffset = 0.0;
									this._columnFilterPresenter = new ContentPresenter();
									this._columnFilter.Child = this._columnFilterPresenter;
									this._columnFilterPresenter.Content = columnControl.Column;
									this._columnFilterPresenter.ContentTemplate = columnControl.Column.FilterTemplate;
									this._columnFilter.PlacementTarget = columnControl;
									FilterAlignment alignment = columnControl.Column.FilterAlignment;
									// The popup is opened before the presenter's first child is
									// looked up, and that child's min and max sizes are copied to
									// the presenter.
									this._columnFilter.IsOpen = true;
									container = VisualTreeHelper.GetFirstChild(this._columnFilterPresenter);
									if (container != null)
									{
										this._columnFilterPresenter.MinWidth = container.MinWidth;
										this._columnFilterPresenter.MaxWidth = container.MaxWidth;
										this._columnFilterPresenter.MinHeight = container.MinHeight;
										this._columnFilterPresenter.MaxHeight = container.MaxHeight;
									}
									// With a column 120 wide and a presenter 200 wide: InsideRight
									// gives offset -80, Center gives -40, OutsideLeft gives -200,
									// OutsideRight gives 120, and InsideLeft gives 0.
									switch (alignment)
									{
										case FilterAlignment.Stretch:
											// Stretch widens the presenter to the column width
											// when its MinWidth allows; otherwise it right-aligns
											// the popup as InsideRight does.
											if (this._columnFilterPresenter.MinWidth < columnControl.ActualWidth)
											{
												this._columnFilterPresenter.Width = columnControl.ActualWidth;
											}
											else
											{
												this._columnFilter.HorizontalOffset = columnControl.ActualWidth - this._columnFilterPresenter.ActualWidth;
											}
											break;
										case FilterAlignment.Center:
											this._columnFilter.HorizontalOffset = (columnControl.ActualWidth - this._columnFilterPresenter.ActualWidth) / 2.0;
											break;
										case FilterAlignment.InsideLeft:
											this._columnFilter.HorizontalOffset = 0.0;
											break;

										case FilterAlignment.InsideRight:
											this._columnFilter.HorizontalOffset = columnControl.ActualWidth - this._columnFilterPresenter.ActualWidth;
											break;

										case FilterAlignment.OutsideLeft:
											this._columnFilter.HorizontalOffset = -this._columnFilterPresenter.ActualWidth;
											break;

										case FilterAlignment.OutsideRight:
											this._columnFilter.HorizontalOffset = columnControl.ActualWidth;
											break;
									}
								}
							}
							else
							{
								if ((columnControl != null) && (columnControl.Column != null))
								{
									columnControl.Column.Filter = null;
									columnControl.Column.Tag = null;
								}
							}
						}
						break;
					// The cell is remembered and FireCellClicking is raised before
					// DoCellLButtonDown processes the press.
					case HitTestInfo.Cell:
						Cell cell = this._grid.HitTests.CellTest(position);
						this._clickingCell = cell;
						this._grid.Internal.FireCellClicking(cell);

						this.DoCellLButtonDown(e, cell, position);
						break;

					// A column resize starts only when the column has a header that allows
					// resizing and the column itself is resizable; the cursor changes to SizeWE
					// and every visible column's width is captured.
					case HitTestInfo.ColumnSeparator:
						this._grid.CommitEdit();

						Column column = this._grid.HitTests.ColumnTest(position);
						if (((column != null) && (column.Header != null)) && ((column.Header.CanResizeColumns && column.Resizable)))
						{
							this.OverrideCursor(Cursors.SizeWE);
							this.BeginResize(State.ColumnResize);
							this._resizingColumn = column;
							this._resizingColumnInitialWidth = column.Width;
							this._initialWidths.Clear();
							foreach (Column visibleColumn in column.Header.VisibleColumns)
							{
								this._initialWidths.Add(visibleColumn, visibleColumn.Width);
							}
						}
						break;
					// When the column's header is visible, a press on a cell's vertical separator
					// is treated as an ordinary cell press; resizing from inside the cells happens
					// only when that header exists but is hidden.
					case HitTestInfo.CellVerticalSeparator:
						this._grid.CommitEdit();

						Cell verticalSeparatorCell = this._grid.HitTests.CellTest(position);
						if (((verticalSeparatorCell != null) && ((verticalSeparatorCell.Column != null) && ((verticalSeparatorCell.Column.Header != null) && verticalSeparatorCell.Column.Header.Visible))))
						{
							this.DoCellLButtonDown(e, verticalSeparatorCell, position);
						}
						else
						{
							if (((verticalSeparatorCell != null) && ((verticalSeparatorCell.Column != null) && ((verticalSeparatorCell.Column.Header != null) && (this.CanResizeCell(verticalSeparatorCell) && (verticalSeparatorCell.Column.Resizable && verticalSeparatorCell.Column.Header.CanResizeColumns))))))
							{
								this.OverrideCursor(Cursors.SizeWE);
								this.BeginResize(State.ColumnResize);
								this._resizingColumn = verticalSeparatorCell.Column;
								this._resizingColumnInitialWidth = verticalSeparatorCell.Column.Width;
								this._initialWidths.Clear();
								foreach (Column visibleColumn in verticalSeparatorCell.Column.Header.VisibleColumns)
								{
									this._initialWidths.Add(visibleColumn, visibleColumn.Width);
								}
							}
						}
						break;
					// A press on a cell's horizontal separator starts resizing that cell's row,
					// recording its current height, when row resizing is allowed and CanResizeCell
					// agrees.
					case HitTestInfo.CellHorizontalSeparator:
						this._grid.CommitEdit();

						Cell horizontalSeparatorCell = this._grid.HitTests.CellTest(position);
						if (this._grid.RowSelectorResizable && ((horizontalSeparatorCell != null) && this.CanResizeCell(horizontalSeparatorCell)))
						{
							this.OverrideCursor(Cursors.SizeNS);
							this.BeginResize(State.RowResize);
							this._resizingRow = horizontalSeparatorCell._row;
							this._resizingRowInitialHeight = horizontalSeparatorCell._row.Height;
						}
						break;
					// The expansion button flips the row's Expanded after committing any edit.
					case HitTestInfo.ExpansionButton:
						this._grid.CommitEdit();

						Row row = this._grid.HitTests.RowTest(position);
						if (row != null)
						{
							row.Expanded = !row.Expanded;
						}
						break;
					// A row resize from a row separator needs only a hit row and
					// RowSelectorResizable.
					case HitTestInfo.RowSeparator:
						this._grid.CommitEdit();

						Row separatorRow = this._grid.HitTests.RowTest(position);
						if ((separatorRow != null) && this._grid.RowSelectorResizable)
						{
							this.OverrideCursor(Cursors.SizeNS);
							this.BeginResize(State.RowResize);
							this._resizingRow = separatorRow;
							this._resizingRowInitialHeight = separatorRow.Height;
						}
						break;
					// A press on the row selector or a group row of a new-row indicator row
					// returns at once, before any drag start is recorded; other rows get focus and
					// selection, and the press point is kept for a row drag.
					case HitTestInfo.RowSelector:
					case HitTestInfo.GroupRow:
                        Row r = this._grid.HitTests.RowTest(position);

                        if (r != null && r.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor) return;

                        if (r != null) UpdateFocusAndSelection(r);

						this._dragRowStartPoint = new Nullable<Point>(position);
						break;
					// On a new-row indicator row, a press in the far empty area begins adding a
					// row and ends the handling there.
					case HitTestInfo.RowEmptyFar:
						this._grid.CommitEdit();

						Row farAreaRow = this._grid.HitTests.RowTest(position);
                        if (farAreaRow != null && farAreaRow.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor )
                        {
                            var accessor = (Impl.BindingListAddHandler.DataIndicatorAccessor)farAreaRow.DataAccessor;
                            
                            accessor.BeginAddRow();

                            return;
                        }                                               

                        // Otherwise the press point is kept for a row drag, the hit cell is
                        // focused and selected, or the row is when no cell is hit, and the press
                        // is marked as having started on a selection.
                        this._dragRowStartPoint = new Nullable<Point>(position);
                        var cd = _grid.HitTests.CellTest(position);
                        if (cd != null)
                        {
                            UpdateFocusAndSelection(cd, false);

                        }
                        else
                            UpdateFocusAndSelection(_grid.HitTests.RowTest(position));
                        this._dragStartSelected = true;
						break;
					// A press below the last row commits any edit, clears the selection and
					// unfocuses the focused row, and still records the press point as a drag
					// start.
					case HitTestInfo.EmptyBottom:
						this._grid.CommitEdit();
                        this._grid.Selection.Clear();

                        if (this._grid.FocusedRow != null)
                        {
                            this._grid.FocusedRow.Focused = false;
                        }
                        this._dragRowStartPoint = new Nullable<Point>(position);
						break;
				}
			}
		}
		#endregion
		#endregion
	}
}
