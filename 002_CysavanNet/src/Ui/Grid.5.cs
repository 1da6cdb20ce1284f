/*
 * Maps client points to grid elements (cells, headers, columns, row and column separators, header
 * and column rectangles) and turns mouse presses and releases into grid actions. GridHitTests
 * resolves a point by first finding the row or header under it and then measuring columns from
 * that header's hierarchical indent. GridMouseManager uses grid.HitTest on mouse down to pick an
 * action: it either acts at once (expand, edit, add row, filter, context menu) or records a start
 * point and moves `_state` out of None. DoMouseUp reads `_state` to finish a resize, drag or sort.
 * Every finished or aborted gesture goes through Cancel, which applies any deferred selection and
 * returns all gesture fields to their idle values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
	{
		public sealed partial class GridHitTests
		{
			/// <summary>
			/// Finds the cell under a point, returns a cell with a null column when the point lies
			/// in the row's empty area right of its last visible column, and returns null
			/// otherwise.
			/// </summary>
			public Cysavan.Net.Ui.Cell CellTest( Point pt )
			{
				Row row = RowTest( pt );

				if ( row != null )
				{
					Header header = row.Header;

					if ( header != null )
					{
						// indent is where this row's content starts for its real nesting level;
						// rowX starts at the header's own level indent, and nested headers (Level
						// > 0) use the row indent instead.
						int indent = PaintHelper.HierarchicalIndent( grid, row.node.RealLevel );
						int rowX = PaintHelper.HierarchicalIndent( grid, header.Level );
						if ( header.Level > 0 )
						{
							rowX = indent;
						}

						int cellSearchRelativePos;
						Column col = ColumnTest( header, pt, out cellSearchRelativePos );

						// This branch runs only for a top-level header whose indent is smaller
						// than the row's, so the column found by X may not line up with the row's
						// shifted cells. It walks right from the hit column and checks each cell's
						// VisibleBounds, and it clears col if none contains the point.
						if ( col != null && rowX < indent )
						{
							int iCol = col.VisibleIndex;
							while ( (col != null) && (iCol < header.VisibleColumns.Count) )
							{
								Cell c = row[col];

								Rectangle cell = c.VisibleBounds;

								if ( cell.Contains( pt ) )
								{
									return c;
								}
								col = (iCol + 1) < header.VisibleColumns.Count ? header.VisibleColumns[iCol + 1] : null;
								iCol++;
							}
							col = null;
						}

						if ( col != null )
						{
							return row[col];
						}

						// No column matched, so the right edge of the last visible column,
						// measured from rowX, marks where the row's empty right area begins.
						col = header.VisibleColumns[ header.VisibleColumns.Count - 1];

						if ( col != null )
						{
							Header.Impl.XVector vector = header.impl.GetVisibleXVector( col );
							rowX += vector.X + vector.Width;
							// Example: rowX 20, last column X 300 and width 80 give an edge of
							// 400, so a point with X in 400 up to row.Bounds.Right yields a
							// column-less cell.
							if ( pt.X >= rowX && pt.X < row.Bounds.Right )
							{
								return new Cell( row, null );
							}
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the first header when the point lies in its top band (0 up to its height).
			/// Otherwise it returns the header of the row under the point, but only when the point
			/// is above that row's top, which is where that row's nested header is drawn.
			/// </summary>
			public Header HeaderTest( Point pt )
			{
				Header header = grid.Headers.Count > 0 ? grid.Headers[ 0 ] : null;
				if ( header != null && header.Visible && pt.Y >= 0 && pt.Y < header.Height )
				{
					return header;
				}

				IContextLayout layout = grid.impl.GridLayout.ScrollableLayout;
				if ( layout != null && layout.Bounds.Contains( pt ) )
				{
					Node n = grid.Rows.PrivateContext.Layout.HitTest( pt.Y );
					Row row = n != null ? n.Row : null;
					if ( row != null )
					{
						if ( pt.Y < row.Bounds.Top )
						{
							return row.Header;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the grouped column or the column header button under the point, or null. For
			/// a nested header the indent, the bottom of the header band (row top) and the owner
			/// row for grouped-column bounds are taken from the row under the point.
			/// </summary>
			public Column ColumnTest(Point pt)
			{
				Header header = HeaderTest(pt );
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent(grid, 0 );
					int height = header.Height;

					Row owner = null;
					if ( header.Level > 0 )
					{
						IContextLayout layout = grid.impl.GridLayout.ScrollableLayout;
						if ( layout != null )
						{
							if ( layout.Bounds.Contains( pt ) )
							{
								Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y );
								if ( node != null )
								{
									Row r = node.Row;
									indent = PaintHelper.HierarchicalIndent(grid, node.RealLevel );
									height = r.Bounds.Top;
									owner = r.Parent;
								}
							}
						}
					}

					// Grouped columns are tested before ordinary columns, and their bounds depend
					// on the owner row.
					foreach ( Column gc in header.GroupedColumns )
					{
						Rectangle bounds = Helper.GetGroupedColumnBounds( grid, gc, owner );
						if ( bounds.Contains( pt ) )
						{
							return gc;
						}
					}

					// The X position is made relative to the indent before the header's own hit
					// test. The Y check limits the match to the column panel band just above
					// height; for example, height 40 and ColumnPanelHeight 20 accept Y from 20
					// upward.
					if ( pt.X >= indent && pt.X < grid.ClientRectangle.Width )
					{
						Column column = header.impl.HitTest( pt.X - indent );
						if ( column != null && pt.Y >= (height - header.ColumnPanelHeight) )
						{
							return column;
						}
					}
				}
				return null;
			}

            /// <summary>
            /// Returns the row whose bottom 4-pixel band holds the point; for example, a row bottom
            /// of 100 accepts Y 96 to 99.
            /// </summary>
            public Row RowSeparatorTest(Point pt)
			{
				Row row = RowTest(pt );

				if ( row != null )
				{
					Rectangle bounds = row.Bounds;

					if ( pt.Y >= (bounds.Bottom - 4) &&
						pt.Y < bounds.Bottom )
					{
						return row;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the column whose right 4-pixel edge is under the point, so it can be
			/// resized. When the point is not in a header, it falls back to the header of the
			/// column of the cell under the point, so the separator can also be grabbed inside the
			/// cell area.
			/// </summary>
			public Column ColumnSeparatorTest( Point pt )
			{
				Header header = HeaderTest(pt );

				if ( header == null )
				{
					Cell cell = CellTest( pt );
					if ( cell != null && cell.Column != null )
					{
						header = cell.Column.Header;
					}
				}
				
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent(grid, 0 );
					int height = header.Height;

					Row prow = null;
					if ( header.Level > 0 )
					{
						IContextLayout il = grid.impl.GridLayout.ScrollableLayout;
						if ( il != null && il.Bounds.Contains( pt ) )
						{
							Node n = grid.Rows.PrivateContext.Layout.HitTest( pt.Y );
							if ( n != null )
							{
								Row row = n.Row;
								indent = PaintHelper.HierarchicalIndent(grid, n.RealLevel );
								height = row.Bounds.Top;
								prow = row.Parent;
							}
						}
					}

					// A point inside a grouped column's bounds returns that grouped column and
					// skips the edge check.
					foreach ( Column gc in header.GroupedColumns )
					{
						Rectangle bounds = Helper.GetGroupedColumnBounds( grid, gc, prow );
						if ( bounds.Contains( pt ) )
						{
							return gc;
						}
					}

					if ( pt.X >= indent && pt.X < grid.ClientRectangle.Width )
					{
						Column column = header.impl.HitTest( pt.X - indent );
						if ( column != null && pt.Y >= (height - header.ColumnPanelHeight ))
						{
							// The edge uses the column's virtual X vector plus the indent; for
							// example, X 100, indent 20 and width 80 put the right edge at 200,
							// which accepts X 196 to 199.
							Header.Impl.XVector vector = header.impl.GetVirtualXVector(column);
							int right = vector.X + indent + vector.Width;
							if ( pt.X >= (right - 4 ) && pt.X < right )
							{
								return column;
							}
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Returns the whole header band at the point, from the indent to the client's right
			/// edge, ending at height. It returns Rectangle.Empty when no header is hit or the
			/// point is left of the indent.
			/// </summary>
			public Rectangle HeaderVisibleBoundsTest( Point pt )
			{
				Header header = HeaderTest(pt );
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent(grid, 0 );
					int height = header.Height;

					if ( header.Level > 0 )
					{
						IContextLayout layout = grid.impl.GridLayout.ScrollableLayout;
						if ( layout != null )
						{
							if ( layout.Bounds.Contains( pt ) )
							{
								Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y );
								if ( node != null )
								{
									Row owner = node.Row;
									indent = PaintHelper.HierarchicalIndent(grid, node.RealLevel );
									height = owner.Bounds.Top;
								}
							}
						}
					}

					if ( pt.X >= indent && pt.X < grid.ClientRectangle.Width )
					{
						if ( pt.Y >= (height - header.Height) )
						{
							// For a top-level header height equals header.Height, so the rectangle
							// starts at Y 0; for a nested header it ends at the owner row's top.
							return new Rectangle( indent, height - header.Height, grid.ClientRectangle.Width - indent, header.Height );
						}
					}
				}

				return Rectangle.Empty;
			}

			/// <summary>
			/// Returns the rectangle of the column button under the point, using the column's
			/// visible X vector. A grouped column's bounds are returned as they are. The rectangle
			/// spans the column panel band above height.
			/// </summary>
			public Rectangle ColumnVisibleBoundsTest( Point pt )
			{
				Header header = HeaderTest(pt );
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent(grid, 0 );
					int height = header.Height;

					Row prow = null;
					if ( header.Level > 0 )
					{
						IContextLayout il = grid.impl.GridLayout.ScrollableLayout;
						if ( il != null && il.Bounds.Contains( pt ) )
						{
							Node n = grid.Rows.PrivateContext.Layout.HitTest( pt.Y );
							if ( n != null )
							{
								Row row = n.Row;
								indent = PaintHelper.HierarchicalIndent(grid, n.RealLevel );
								height = row.Bounds.Top;
								prow = row.Parent;
							}
						}
					}

					foreach ( Column gc in header.GroupedColumns )
					{
						Rectangle bounds = Helper.GetGroupedColumnBounds( grid, gc, prow );
						if ( bounds.Contains( pt ) )
						{
							return bounds;
						}
					}

					if ( pt.X >= indent && pt.X < grid.ClientRectangle.Width )
					{
						Column column = header.impl.HitTest( pt.X - indent );
						if ( column != null && pt.Y >= (height - header.ColumnPanelHeight ))
						{
							Header.Impl.XVector vector = header.impl.GetVisibleXVector(column);
							return new Rectangle( vector.X + indent, height - header.ColumnPanelHeight, vector.Width, header.ColumnPanelHeight );
						}
					}
				}

				return Rectangle.Empty;
			}

			/// <summary>
			/// Like ColumnVisibleBoundsTest, but it measures with the virtual X vector. It widens a
			/// hit grouped column's bounds to that column's Width, and it applies no X range check
			/// before the header hit test.
			/// </summary>
			public Rectangle ColumnVirtualBoundsTest( Point pt )
			{
				Header header = HeaderTest(pt );
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent(grid, 0 );
					int height = header.Height;

					Row prow = null;
					if ( header.Level > 0 )
					{
						IContextLayout il = grid.impl.GridLayout.ScrollableLayout;
						if ( il != null && il.Bounds.Contains( pt ) )
						{
							Node n = grid.Rows.PrivateContext.Layout.HitTest( pt.Y );
							if ( n != null )
							{
								Row row = n.Row;
								indent = PaintHelper.HierarchicalIndent(grid, n.RealLevel );
								height = row.Bounds.Top;
								prow = row.Parent;
							}
						}
					}

					foreach ( Column gc in header.GroupedColumns )
					{
						Rectangle bounds = Helper.GetGroupedColumnBounds( grid, gc, prow );
						if ( bounds.Contains( pt ) )
						{
							bounds.Width = gc.Width;
							return bounds;
						}
					}
					
					Column column = header.impl.HitTest( pt.X - indent );
					if ( column != null && pt.Y >= (height - header.ColumnPanelHeight) )
					{
						Header.Impl.XVector vector = header.impl.GetVirtualXVector( column );
						return new Rectangle( vector.X + indent, height - header.ColumnPanelHeight, vector.Width, header.ColumnPanelHeight );
					}
				}
				
				return Rectangle.Empty;
			}

			/// <summary>
			/// Returns the column under the point within the given header, and it sets relativePos
			/// to the point's offset from that column's visible left edge (0 when nothing is hit).
			/// </summary>
			internal Column ColumnTest( Header header, Point pt, out int relativePos )
			{
				relativePos= 0;
				if ( header != null )
				{
					int indent = PaintHelper.HierarchicalIndent( grid, 0 );
					int height = header.Height;

					if ( header.Level > 0 )
					{
						IContextLayout layout = grid.impl.GridLayout.ScrollableLayout;
						if ( layout != null )
						{
							if ( layout.Bounds.Contains( pt ) )
							{
								Node node = grid.Rows.PrivateContext.Layout.HitTest( pt.Y );
								if ( node != null )
								{
									Row r = node.Row;
	
									int rowInd = node.RealLevel;
	
									// For a non-group row, each consecutive group ancestor above
									// it lowers the indent level by one, so group rows add no
									// indent to the data row's columns.
									if ( !r.IsGroup )
									{
										Row parent = r;
										while ( (parent = parent.Parent) != null && parent.IsGroup )
										{
											rowInd--;
										}
									}
									
									indent = PaintHelper.HierarchicalIndent(grid, rowInd );
									height = r.Bounds.Top;
								}
							}
						}
					}

					if ( pt.X >= indent && pt.X < grid.ClientRectangle.Width )
					{
						Column column = header.impl.HitTest( pt.X - indent );
						if ( column != null && pt.Y >= (height - header.ColumnPanelHeight ))
						{
							Header.Impl.XVector vector = header.impl.GetVisibleXVector( column );
							// Example: pt.X 150, indent 20 and vector.X 100 give relativePos 30.
							relativePos = pt.X - indent - vector.X;
							return column;
						}
					}
				}
				return null;
			}
		}

		internal partial class GridMouseManager
		{
			// constants
			const int timerInterval = 500;

			const int resizeStep = 5;

			const int resizeInterval = 15;

			const int dragDistance = 5;

			const int removeDistance = 50;

			const int initialTimerInterval = 700;

			/// <summary>
			/// When true, the selection change of the current press is held back so
			/// already-selected rows stay selected for a possible drag; Cancel applies the
			/// held-back change.
			/// </summary>
			private bool _dragPreventSelectionChanging = false;
			private bool _dragStartSelected;

			/// <summary>
			/// Press location recorded for row selection, dragging or lasso; Cancel uses it to
			/// apply a deferred selection.
			/// </summary>
			private Point? _dragRowStartPoint = null;
			private Timer _dragRowTimer;
			private Point? _lastLassoPoint = null;

			Grid grid;

			/// <summary>
			/// Current mouse gesture; any value other than None counts as captured.
			/// </summary>
			private State _state = State.None;

			TransparentImageHolder arrowDown1 = null,
				arrowLeft1 = null,
				arrowRight1 = null,
				arrowUp1 = null;

			/// <summary>
			/// Client point where the current gesture began; DoMouseUp compares it with the release
			/// point to decide a column sort.
			/// </summary>
			private Point startPoint = Point.Empty;

			private Cell hotCell = null;

			private Cell currentCell = null;

			private Timer dragColumnTimer;

			private Bitmap draggingBitmap = null;

			private Column draggingColumn = null;

			private TransparentImageHolder draggingImage1 = null;

			private Rectangle draggingHeaderRectangle = Rectangle.Empty;

			private Point draggingImageLocaion = Point.Empty;

			private TransparentImageHolder iconDelete1 = null;
			private Timer resizeColumnTimer;

			private Column resizingColumn = null;

			/// <summary>
			/// Width of each visible column of the resized column's header, taken when the resize
			/// starts; it is cleared on each mouse down and on Cancel, so Add never meets a key
			/// from an earlier gesture.
			/// </summary>
			Dictionary<Column, int> _initialWidths = new Dictionary<Column, int>();

			int _resizingColumnInitialWidth;

			private Row resizingRow = null;

			private int resizingRowInitialHeight;

			private Rectangle _lastHotColumn = Rectangle.Empty;

			private int _lassoXScroll;

            private int _lassoYScroll;

			private Timer _scrollTimer;

			/// <summary>
			/// The grid whose hit tests, selection and cursor this manager drives for its whole
			/// life.
			/// </summary>
			public GridMouseManager( Grid grid )
			{
				this.grid = grid;
			}

			public bool IsCaptured
			{
				get { return !this._state.Equals(GridMouseManager.State.None); }
			}

			internal bool IsColumnDragging
			{
				get { return this._state.Equals(GridMouseManager.State.ColumnDrag); }
			}

			public State ManagerState
			{
				get { return this._state; }
			}

			/// <summary>
			/// Enters a gesture state only when no gesture is active. The start point is taken from
			/// the current cursor position converted to client coordinates, not from the event
			/// arguments.
			/// </summary>
			private void Begin(GridMouseManager.State newState)
			{
				if (!IsCaptured)
				{
					this._state = newState;
					Point srcPos = Cursor.Position;
					this.startPoint = this.grid.PointToClient(srcPos);
				}
			}

			/// <summary>
			/// Ends any gesture and resets all gesture fields, disposing dragging images, bitmaps
			/// and timers. The deferred selection must run before `_state` is reset because it
			/// reads IsCaptured.
			/// </summary>
			public void Cancel()
			{
				if ( _dragPreventSelectionChanging && _dragRowStartPoint.HasValue )
				{
					// If a gesture is still captured the flag stays true and the held-back
					// selection is dropped; otherwise it becomes false and the forced call below
					// selects the cell under the press point.
					_dragPreventSelectionChanging = IsCaptured;

					UpdateFocusAndSelection( grid.HitTests.CellTest( _dragRowStartPoint.Value ), true );
				}
				this._state = GridMouseManager.State.None;
				this.startPoint = Point.Empty;

				Cursor.Current = Cursors.Default;
				resizingRow = null;
				resizingRowInitialHeight = 0;
				_dragPreventSelectionChanging = false;
				_dragStartSelected = false;
				this.CancelColumnDragging();
				CancelColumnResizing();
				CancelLassoSelection();
			}

			/// <summary>
			/// Clears the column resize fields and disposes the resize timer if one exists.
			/// </summary>
			private void CancelColumnResizing()
			{
				this.resizingColumn = null;
				this._resizingColumnInitialWidth = 0;
				this._initialWidths.Clear();
				if (this.resizeColumnTimer != null)
				{
					this.resizeColumnTimer.Dispose();
					this.resizeColumnTimer = null;
				}
			}

			/// <summary>
			/// Disposes every image, bitmap and timer that column dragging may have created, and
			/// nulls each one so a repeated call does nothing.
			/// </summary>
			private void CancelColumnDragging()
			{
				if (this.draggingImage1 != null)
				{
					this.draggingImage1.Dispose();
					this.draggingImage1 = null;
				}
				if (this.arrowDown1 != null)
				{
					this.arrowDown1.Dispose();
					this.arrowDown1 = null;
				}
				if (this.arrowUp1 != null)
				{
					this.arrowUp1.Dispose();
					this.arrowUp1 = null;
				}
				if (this.arrowLeft1 != null)
				{
					this.arrowLeft1.Dispose();
					this.arrowLeft1 = null;
				}
				if (this.arrowRight1 != null)
				{
					this.arrowRight1.Dispose();
					this.arrowRight1 = null;
				}
				if (this.iconDelete1 != null)
				{
					this.iconDelete1.Dispose();
					this.iconDelete1 = null;
				}
				this.draggingImage1 = null;
				this.draggingColumn = null;
 				this.draggingHeaderRectangle = Rectangle.Empty;
				if (this.draggingBitmap != null)
				{
					this.draggingBitmap.Dispose();
					this.draggingBitmap = null;
				}
				this.draggingImageLocaion = Point.Empty;
				if (this.dragColumnTimer != null)
				{
					this.dragColumnTimer.Dispose();
					this.dragColumnTimer = null;
				}
			}

			/// <summary>
			/// Lasso rectangle from the recorded start to the current cursor position in client
			/// coordinates.
			/// </summary>
			public Rectangle LassoBounds
			{
				get
				{
					return GetLassoBounds( grid.PointToClient( Cursor.Position )  );
				}
			}



			/// <summary>
			/// Runs the cell editor with `_state` set to CellEdit, so IsCaptured is true while Edit
			/// runs; Cancel then returns the manager to None.
			/// </summary>
			public void DoEditCell(Cell cell, Point location )
			{
				_state = State.CellEdit;
				if ( cell != null )
				{
					cell.Edit( StartEditReason.LButtonClick, location );
				}
				Cancel();
			}


			/// <summary>
			/// Decides what a press does from the grid's hit-test kind. Leftover column resize,
			/// column drag and lasso data from the previous gesture is cleared first, but `_state`
			/// is left as it is.
			/// </summary>
			public void DoMouseDown(MouseEventArgs e)
			{
				UpdateHotColumn( e.Location );

				resizingColumn = null;
				_resizingColumnInitialWidth = 0;
				_initialWidths.Clear();
				_dragPreventSelectionChanging = false;
				_dragStartSelected = false;
				this.CancelColumnDragging();
				CancelLassoSelection();

				switch ( e.Button )
				{
					case MouseButtons.Left:
						{
							this.grid.Focus();

							// A left press during a gesture that is still captured only refocuses
							// the grid and starts nothing new.
							if ( !IsCaptured )
							{

								HitTestInfo hit = grid.HitTest( e.Location );
								switch ( hit )
								{
									case HitTestInfo.HeaderSelector:
									{
										Header header = grid.HitTests.HeaderTest( e.Location );
										if ( header != null )
										{
											header.impl.FilterRemove();
										}
										break;
									}
									case HitTestInfo.Column:
									case HitTestInfo.GroupedColumn:
										// The sort is not applied here; DoMouseUp sorts only if
										// the release lands on the same column.
										this.startPoint = e.Location;
										this._state = GridMouseManager.State.ColumnButtonDown;
										break;
									case HitTestInfo.ExpansionButton:
									{
										Row row = grid.HitTests.RowTest( e.Location );
										
										if ( row != null )
										{
											row.Expanded = !row.Expanded;
										}
										break;
									}
									case HitTestInfo.CellHorizontalSeparator:
									{
										Cell cell = grid.HitTests.CellTest( e.Location );
										
										if ( cell != null )
										{
											// Starting an in-place edit takes precedence over row
											// resizing on this separator.
											if ( grid.EditInPlace.Enabled && cell.Editable && grid.impl.editingCell == null )
											{
												this._state = GridMouseManager.State.CellEdit;
												cell.Edit( StartEditReason.LButtonClick, e.Location );
												Cancel();
											}
											else if ( grid.RowSelector.Resizable && CanResizeCell( cell ) )
											{
												Cursor.Current = Cursors.HSplit;
												Begin( GridMouseManager.State.RowResize );
												resizingRow = cell._row;
												resizingRowInitialHeight = cell._row.Height;
											}
										}
										break;
									}
									case HitTestInfo.RowSeparator:
									{
										Row row = grid.HitTests.RowSeparatorTest(e.Location);
										
										if ( row != null )
										{
											if ( grid.RowSelector.Resizable )
											{
												Cursor.Current = Cursors.HSplit;
												Begin( GridMouseManager.State.RowResize );
												resizingRow = row;
												resizingRowInitialHeight = row.Height;
											}
										}
										break;
									}
									case HitTestInfo.RowSelector:
									case HitTestInfo.GroupRow:
										{
											Row row = grid.HitTests.RowTest(e.Location);
											
											// Clicks on the add-new-row indicator row are ignored
											// here. A null row still records the press point, so a
											// lasso or drag can start from it.
											if ( row == null || !( row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor ) )
											{
												if ( row != null )
												{
													UpdateFocusAndSelection( row );
												}

												this._dragRowStartPoint = new Point?( e.Location );
											}
											break;
										}
									case HitTestInfo.CellVerticalSeparator:
									{
										Cell cell = grid.HitTests.CellTest( e.Location );
										// With a visible header, a vertical cell separator acts as
										// a plain cell click, because the header's own separator
										// handles resizing.
										if ( cell != null && cell.Column != null && cell.Column.Header != null && cell.Column.Header.Visible )
										{
											DoCellLButtonDown(e, cell );
										}
										else if ( cell != null && grid.EditInPlace.Enabled && cell.Editable && grid.impl.editingCell == null )
										{
											this._state = GridMouseManager.State.CellEdit;
											cell.Edit( StartEditReason.LButtonClick, e.Location );
											Cancel();
										}
										else if ( cell != null && CanResizeCell( cell ) && cell.Column.Resizable && cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible )
										{
											Cursor.Current = Cursors.VSplit;
											Begin( GridMouseManager.State.ColumnResize );
											resizingColumn = cell.Column;
											_resizingColumnInitialWidth = cell.Column.Width;
											foreach ( Column col in cell.Column.Header.VisibleColumns )
											{
												_initialWidths.Add( col, col.Width );
											}
										}
										break;
									}
									case HitTestInfo.ColumnSeparator:
									{
										Column col = grid.HitTests.ColumnSeparatorTest( e.Location );
										
										if ( col != null && col.Header != null && 
											col.Header.CanResizeColumns && col.Resizable )
										{
											Cursor.Current = Cursors.VSplit;
											Begin( GridMouseManager.State.ColumnResize );
											resizingColumn = col;
											_resizingColumnInitialWidth = col.Width;
											foreach ( Column column in col.Header.VisibleColumns )
											{
												_initialWidths.Add( column, column.Width );
											}
										}
										break;
									}
									case HitTestInfo.Cell:
									{
										Cell cell = grid.HitTests.CellTest( e.Location );
										DoCellLButtonDown(e, cell );
										break;
									}
									case HitTestInfo.ColumnFilterIcon:
									{
										if ( !IsCaptured )
										{
											Column column = grid.HitTests.ColumnTest( e.Location );
											if (Helper.CanShowColumnFilter( column ))
											{
												_state = State.ColumnFilterEdit;

												EditColumnFilter( column, e.Location );
												Cancel();
											}
										}
										break;
									}
									case HitTestInfo.RowEmptyRight:
									{
										// The empty right part of the add-new-row indicator row
										// starts adding a row; on other rows it acts like a cell
										// click.
										Row row = grid.HitTests.RowTest( e.Location );
										
										if ( row != null && ( row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor ) )
										{
											Impl.BindingListAddHandler.DataIndicatorAccessor da = ( Impl.BindingListAddHandler.DataIndicatorAccessor )row.DataAccessor;
											da.BeginAddRow();
										}
										else
										{
											this._dragRowStartPoint = new Point?( e.Location );
											UpdateFocusAndSelection( grid.HitTests.CellTest(e.Location), false );
											_dragStartSelected = true;
										}
										break;
									}
									case HitTestInfo.EmptyBottom:
									{
										// A press below the last row clears the selection and
										// drops row focus unless the grid keeps a current row
										// (SupportCurrent), then records the press point.
										grid.Selection.Clear();
										if ( grid.FocusedRow != null && !grid.impl.SupportCurrent )
										{
											grid.FocusedRow.Focused = false;
										}
										this._dragRowStartPoint = new Point?( e.Location );
										break;
									}
								}
							}
							break;
						}
					case MouseButtons.Right:
						
						// A right press during a gesture aborts it.
						if ( IsCaptured )
						{
							this.Cancel();
						}
						else
						{
							switch ( grid.HitTest( e.Location ) )
							{
								case HitTestInfo.HeaderEmptyRight:
								case HitTestInfo.Column:
								case HitTestInfo.ColumnSeparator:
								{
									Header header = grid.HitTests.HeaderTest( e.Location );
									if ( header != null && header.Configurable )
									{
										Point pt = e.Location;
										Rectangle bounds = grid.HitTests.HeaderVisibleBoundsTest( pt );
										
										// The menu opens at the bottom of the header band when one
										// is found, while Configure receives the original click
										// location.
										if ( !bounds.IsEmpty )
										{
											pt.Y = bounds.Bottom;
										}
										
										grid._headerContextMenu.Configure( header, e.Location );
										grid._headerContextMenu.Show(grid, pt );
									}
									break;
								}
							}
						}
						break;
				}
				{
					// The cell under the press is always repainted so it shows the new press or
					// selection state.
					Cell cell = grid.HitTests.CellTest( e.Location );
					if (cell != null)
					{
						cell.Invalidate();
					}
				}
			}

			/// <summary>
			/// A cell press either starts adding a row on the indicator row, starts an edit, or
			/// selects the cell and records a possible drag start. A null cell only records the
			/// start point.
			/// </summary>
			private void DoCellLButtonDown(MouseEventArgs e, Cell cell )
			{
				if ( cell != null )
				{
					if ( cell.Row != null && ( cell.Row.DataAccessor is Impl.BindingListAddHandler.DataIndicatorAccessor ) )
					{
						Impl.BindingListAddHandler.DataIndicatorAccessor da = ( Impl.BindingListAddHandler.DataIndicatorAccessor )cell.Row.DataAccessor;
						da.BeginAddRow();
					}
					else if ( grid.EditInPlace.Enabled && cell.Editable )
					{
						DoEditCell( cell, e.Location );
					}
					else
					{
						this._dragRowStartPoint = new Point?( e.Location );
						UpdateFocusAndSelection( cell, false );
						_dragStartSelected = true;
					}
				}
				else
				{
					this._dragRowStartPoint = new Point?( e.Location );
				}
			}

			/// <summary>
			/// Opens the column's filter editor as a drop-down over the column's visible bounds.
			/// FilterEditing is true only while EditValue runs.
			/// </summary>
			private void EditColumnFilter( Column column, Point location )
			{
				UITypeEditor editor = column != null ? column.Filter : null;

				if ( editor != null )
				{
					Rectangle bounds = grid.HitTests.ColumnVisibleBoundsTest(location );
					using ( Internal.EditInPlace.WindowsFormsEditorService wfes = new Internal.EditInPlace.WindowsFormsEditorService(grid, editor, 
						bounds, false, null, false ) )
					{
                        column.impl.FilterEditing = true;
						object result = editor.EditValue( wfes, column );
                        column.impl.FilterEditing = false;
						// Returning the column itself means no change. Any other result becomes
						// the filter, and a result that is not an IFilter clears the filter.
						if ( !object.ReferenceEquals( column, result ) )
						{
							IFilter filter = result as IFilter;
							column.impl.Filter = filter;
						}

						column.Invalidate();
					}
				}
			}

			private void UpdateFocusAndSelection( Row row )
			{
				if ( row != null )
				{
					// GetKeyState sets the high-order bit (32768) while the key is held down.
					bool ctrl = ( Internal.SafeNativeMethods.GetKeyState( (int) Keys.ControlKey ) & 32768 ) != 0;
					if ( !grid.Selection.MultipleEnabled )
					{
						bool old = row.Selected;
						grid.Selection.Clear();
						
						// With single selection, Ctrl toggles the row's previous state after the
						// clear, and a plain click selects it.
						row.Selected = ctrl ? !old : true;
					}
					else
					{
						bool shift = ( Internal.SafeNativeMethods.GetKeyState( (int) Keys.ShiftKey ) & 32768 ) != 0;
						
						if ( shift )
						{
							Row current = grid.FocusedRow;
							if ( current != null )
							{
								bool old = row.Selected;
								// Shift selects a range by VisibleIndex between the focused row
								// and the clicked row, setting each row to the opposite of the
								// clicked row's old state; the clicked row always ends selected.
								// Example: focus at 2 and an unselected row at 5 selects rows 2 to
								// 5.
								int start = Math.Min( current.VisibleIndex, row.VisibleIndex );
								int end = Math.Max( current.VisibleIndex, row.VisibleIndex );
								
								for ( int i = start; i <= end; i++ )
								{
									grid.Rows[ i ].Selected = !old;
								}
								
								row.Selected = true;
							}
							else
							{
								row.Selected = true;
							}
						}
						else
						{
							if ( ctrl )
							{
								row.Selected = !row.Selected;
							}
							else
							{
								grid.Selection.Clear();
								row.Selected = true;
							}
						}
					}
					// The clicked row always takes focus, whatever selection rule applied.
					row.Focused = true;
				}
			} 

			/// <summary>
			/// Selects and focuses the cell's row and column. Unless forced, a press on an
			/// already-selected row with drag and drop enabled holds back the change, so that a
			/// drag moves the existing selection.
			/// </summary>
			private void UpdateFocusAndSelection( Cell cell, bool force )
			{
				if ( !force && _dragRowStartPoint.HasValue && grid.impl.DragAndDrop.Enabled )
				{
					Row row = grid.HitTests.RowTest( _dragRowStartPoint.Value );
					if ( row != null && row.Selected )
					{
						_dragPreventSelectionChanging = true;
					}
				}
				
				if ( !_dragPreventSelectionChanging && cell != null )
				{
					UpdateFocusAndSelection( cell.Row );
					if ( cell.Row != null )
					{
						if ( cell.Column != null)
						{
							cell.Column.Focused = true;
						}
						else if ( cell.Row.Header != null && cell.Row.Header.FocusedColumn != null )
						{
							cell.Row.Header.FocusedColumn.Focused = false;
						}
					}
				}
			}

			/// <summary>
			/// Finishes the gesture recorded in `_state` and then calls Cancel in every listed
			/// state, which also applies any selection held back at press time.
			/// </summary>
			public void DoMouseUp(MouseEventArgs e)
			{
				UpdateHotColumn(e.Location);

				switch (this._state)
				{
					case GridMouseManager.State.ColumnResize:
						this.ResizeColumn();
						this.Cancel();
						break;
				
					case GridMouseManager.State.RowResize:
						this.ResizeRow();
						this.Cancel();
						break;

					case GridMouseManager.State.ColumnDrag:
						this.EndDragColumn(e.Location);
						this.Cancel();
						break;
					
					case GridMouseManager.State.ColumnButtonDown:
						switch ( e.Button )
						{
							case MouseButtons.Left:
								{
									HitTestInfo hit = grid.HitTest( e.Location );
									switch ( hit )
									{
										case HitTestInfo.Column:
										case HitTestInfo.GroupedColumn:
											Column c1;
											if ( !startPoint.IsEmpty )
											{
												c1 = grid.HitTests.ColumnTest( startPoint );
												Column c2 = grid.HitTests.ColumnTest( e.Location );
												// A sort is applied only when the press and the
												// release hit the same sortable column; a press on
												// one column and a release on another does nothing.
												if ( c2 != null && object.ReferenceEquals( c2, c1 ) && c2.Sortable )
												{
													GridSort.UpdateSort( c2 );
												}
											}
											break;
									}
								}
								break;
						}
						this.Cancel();
						break;
					
					case GridMouseManager.State.Lasso:
						Cancel();
						break;
                
					case GridMouseManager.State.None:
						this.Cancel();
						break;
				}

				Cell cell = grid.HitTests.CellTest( e.Location );
				if ( cell != null )
				{
					cell.Invalidate();
				}
			}
		}
	}
}
