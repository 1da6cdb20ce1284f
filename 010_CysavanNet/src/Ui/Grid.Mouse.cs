/*
 * Handles the mouse side of the grid, run from a nested manager class: dragging column headers to
 * reorder, group or hide columns, dragging separators to resize rows and columns, double-click
 * actions, and hot and current cell tracking. A header drag runs in three calls: BeginColumnDrag,
 * then DoDragColumn on each move, then EndDragColumn to apply the drop. BeginColumnDrag takes the
 * column under startPoint, paints its caption into a bitmap shown in a floating image holder, and
 * starts a timer that scrolls the header and refreshes the arrow holders. The drag state lives in
 * fields that these methods share: draggingColumn, draggingHeaderRectangle, startPoint and the
 * holders. CanShowInsertionArrows, HitGroupIndexTest, CanInsertAfter and CanInsertBefore decide
 * where a drop is allowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui {
	#region Grid
	public partial class Grid: Control, ISupportInitialize {

		#region GridMouseManager
		internal partial class GridMouseManager {

			/// <summary>
			/// Cancels any earlier drag first so its holders and timer do not linger. The drag goes
			/// ahead only when a column with a header is hit and its visible bounds are not empty.
			/// Otherwise draggingHeaderRectangle is set to empty, and the other methods read a
			/// rectangle of zero width or height as "no drag in progress".
			/// </summary>
			private void BeginColumnDrag() {
				CancelColumnDragging();

				draggingColumn = grid.HitTests.ColumnTest(startPoint);
				Rectangle rect = grid.HitTests.ColumnVisibleBoundsTest(startPoint);
				if (draggingColumn != null && draggingColumn.Header != null && rect.Width > 0 && rect.Height > 0) {
					draggingHeaderRectangle = grid.HitTests.HeaderVisibleBoundsTest(startPoint);
										
					// The left auto-scroll zone is any cursor X below this indent for the header's
					// level.
					int indent = PaintHelper.HierarchicalIndent(grid, draggingColumn.Header.Level);

					// The arrow and delete holders are created on the first drag and reused by
					// later drags.
					if (arrowUp1 == null) {
						arrowUp1 = new TransparentImageHolder();
						arrowUp1.BackgroundImage = Resources.arrow_up;
					}
					if (arrowDown1 == null) {
						arrowDown1 = new TransparentImageHolder();
						arrowDown1.BackgroundImage = Resources.arrow_down;
					}
					if (arrowLeft1 == null) {
						arrowLeft1 = new TransparentImageHolder();
						arrowLeft1.BackgroundImage = Resources.arrow_left;
					}
					if (arrowRight1 == null) {
						arrowRight1 = new TransparentImageHolder();
						arrowRight1.BackgroundImage = Resources.arrow_right;
					}

					if (iconDelete1 == null) {
						iconDelete1 = new TransparentImageHolder();
						iconDelete1.BackgroundImage = Resources.icon_delete;
					}

					// captionY is the top of the column caption band: the header bottom minus the
					// column panel height, with the group panel above it. Example: bottom 60 and
					// panel height 24 give captionY 36, so an arrow 16 high is placed at 36 + (24
					// - 16) / 2 = 40, centred in the band.
					int captionY = draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight;
					// The holders are positioned in screen coordinates, so both points go through
					// PointToScreen. The right arrow sits flush against the right client edge.
					arrowLeft1.Location = grid.PointToScreen(new Point(indent, captionY + (draggingColumn.Header.ColumnPanelHeight - arrowLeft1.Height) / 2));
					arrowRight1.Location = grid.PointToScreen(new Point(grid.ClientRectangle.Right - arrowRight1.Width, 
						captionY + (draggingColumn.Header.ColumnPanelHeight - arrowRight1.Height) / 2));

                    // The bitmap is only as large as the visible part of the column.
                    draggingBitmap = new Bitmap(rect.Size.Width, rect.Size.Height);
                    using (Graphics g = Graphics.FromImage(draggingBitmap)) {
						Rectangle destination = new Rectangle(0, 0, rect.Size.Width, rect.Size.Height);

						Rectangle source;
						// For a column scrolled partly out of view, the source is shifted by the
						// virtual X minus the visible X and given the full virtual width, so the
						// caption is painted at full size and clipped to the bitmap. Example:
						// virtual X 80, visible X 100 and virtual width 120 give source.X -20 and
						// Width 120, so the 20 hidden pixels fall left of the bitmap.
						if (draggingColumn.Visible) {
							Header.Impl.XVector r1 = draggingColumn.Header._impl.GetVisibleXVector(draggingColumn);
							Header.Impl.XVector r2 = draggingColumn.Header._impl.GetVirtualXVector(draggingColumn);
							source = destination;
							source.X += r2.X - r1.X;
							source.Width = r2.Width;
						} else {
							source = destination;
						}

						PaintColumnCaptionEventArgs e = new PaintColumnCaptionEventArgs(
                            grid, 
                            draggingColumn.Header, 
                            draggingColumn,
                            new ProxyAppearance(draggingColumn.Appearance.GetFinalCaptionAppearance(), null),
							new ProxyTextSettings(draggingColumn.Appearance.CaptionTextSettings, null), 
                            draggingColumn.Appearance.CaptionTextAlignment,
							new ImageSettings(draggingColumn.Appearance.CaptionImageSettings), 
                            draggingColumn.Name, 
                            draggingColumn.CaptionImage, 
                            draggingColumn.Appearance.CaptionFont,
							source, 
                            destination, 
                            destination, 
                            g, 
                            PaintPart.All, 
                            grid._impl.Render);
						
						// The caption is painted through OnPaintColumnCaption, so the normal
						// caption painting, including any handlers of that event, draws into the
						// bitmap's Graphics.
						grid.OnPaintColumnCaption(e);
					}

					// draggingImageLocaion keeps the image origin in client coordinates so that
					// DoDragColumn can offset it by the cursor's movement from startPoint.
					draggingImage1 = new TransparentImageHolder();
					draggingImage1.Location = grid.PointToScreen(rect.Location);
					draggingImageLocaion = rect.Location;
					draggingImage1.BackgroundImage = draggingBitmap;


					draggingImage1.ShowNonActive();

					// The timer uses its default interval until the first tick, which switches it
					// to timerInterval. Each tick reads the cursor again, so scrolling goes on
					// while the mouse is held still.
					dragColumnTimer = new Timer();
					dragColumnTimer.Start();
					dragColumnTimer.Tick += delegate(object sender, EventArgs e) {
						Point ptCursor = grid.PointToClient(Cursor.Position);

						UpdateHotColumn(ptCursor);
						UpdateHotRow(ptCursor);
						dragColumnTimer.Interval = timerInterval;

						Point pt = grid.PointToClient(Cursor.Position);
						// captionEnter is true when the cursor is at or below the top of the
						// caption band, that is, below the group panel when grouping is enabled.
						bool captionEnter = draggingColumn != null && draggingColumn.Header != null && 
							draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 ? 
							pt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled ? draggingColumn.Header.GroupPanelHeight : 0) : false;

						// Auto-scroll: a cursor past the right client edge brings the next column
						// on the right into view, and a cursor left of the indent brings the
						// previous one into view.
						if (captionEnter && draggingColumn != null) {
							if (ptCursor.X > grid.ClientRectangle.Width) {
								Column column = RightDraggingColumnToEnsureVisible();
								if (column != null) {
									column.EnsureVisible();
								}
							} else if (ptCursor.X < indent) {
								Column column = LeftDraggingColumnToEnsureVisible();
								if (column != null) {
									column.EnsureVisible();
								}
							}
						}
						UpdateHeaderDragArrows();
					};
				} else {
					draggingHeaderRectangle = Rectangle.Empty;
				}
			}

			/// <summary>
			/// Moves the image by the cursor's offset from startPoint. Example: image origin (100,
			/// 10), start (120, 20) and new location (150, 25) give client point (130, 15).
			/// </summary>
			private void DoDragColumn(Point newLocation) {
				if (draggingImage1 != null && draggingColumn != null) {
					draggingImage1.Location = grid.PointToScreen(new Point(
						draggingImageLocaion.X + (newLocation.X - startPoint.X),
						draggingImageLocaion.Y + (newLocation.Y - startPoint.Y)));
					// The delete icon is centred over the drag image and is shown only while
					// MakeColumnInvisible holds.
					iconDelete1.Location = new Point(
						draggingImage1.Left + (draggingImage1.Width - iconDelete1.Width) / 2,
						draggingImage1.Top + (draggingImage1.Height - iconDelete1.Height) / 2);

					if (MakeColumnInvisible()) {
						iconDelete1.ShowNonActive();
					} else {
						iconDelete1.Visible = false;
					}

					// Turning Enabled off and on again restarts the countdown, so the scroll tick
					// fires only after the cursor has rested for initialTimerInterval. The tick
					// handler then changes the interval to timerInterval for repeats.
					dragColumnTimer.Enabled = false;
					dragColumnTimer.Enabled = true;
					dragColumnTimer.Interval = initialTimerInterval;

					UpdateHeaderDragArrows();
				}
			}

			/// <summary>
			/// Applies the drop at newLocation, given in client coordinates. A drop far below the
			/// header hides and ungroups the column, a drop in the caption band reorders or shows
			/// it, and a drop in the group panel groups it. A point outside the header rectangle
			/// takes neither of the last two paths.
			/// </summary>
			private void EndDragColumn(Point newLocation) {
				if (draggingColumn != null && draggingColumn.Header != null) {
					if (MakeColumnInvisible()) {
						draggingColumn.Visible = false;
						draggingColumn.Grouped = false;
					}
					// The header rectangle is split at its bottom minus ColumnPanelHeight: the
					// caption band lies below that line and the group panel above it.
					bool captionEnter = draggingHeaderRectangle.Contains(newLocation) && !(newLocation.Y < draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight);
					bool groupPanelEnter = !captionEnter && draggingHeaderRectangle.Contains(newLocation) && newLocation.Y < draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight;

					bool isRightToLeft = grid._impl.IsRightToLeft;
					bool canInsertAfter = true;
					if (captionEnter) {
						// A caption drop is accepted only into an empty header or when insertion
						// arrows can show. CanShowInsertionArrows reads Cursor.Position, not
						// newLocation.
						if (draggingColumn.Header.VisibleColumns.Count == 0 || CanShowInsertionArrows()) {
							//dropping column to caption columns;
							Rectangle rect = grid.HitTests.ColumnVisibleBoundsTest(new Point(newLocation.X, newLocation.Y));											
							Column location = grid.HitTests.ColumnTest(new Point(newLocation.X, newLocation.Y));
							if (location != null && rect.Width > 0 && rect.Height > 0) {
								int index;
								// The right half of the target (the left half in right-to-left
								// layout) means inserting after it. The index makes up for the
								// dragged column leaving its own slot. Example: dragging from 1
								// onto the right half of 4 gives index 4; dragging from 3 onto the
								// right half of 0 gives index 1.
								if ((!isRightToLeft && newLocation.X >= rect.X + rect.Width / 2) ||
									(isRightToLeft && newLocation.X <= rect.X + rect.Width / 2)) {
									canInsertAfter = CanInsertAfter(location);
									index = location.VisibleIndex + (location.VisibleIndex < draggingColumn.VisibleIndex ? 1 : 0);
								} else {
									canInsertAfter = CanInsertBefore(location);
									index = location.VisibleIndex - (location.VisibleIndex > draggingColumn.VisibleIndex ? 1 : 0);
								}
								index += draggingColumn.Visible ? 0 : 1;

								// A hidden column becomes visible here only when the merge rule
								// allows the insertion.
								draggingColumn.Visible = draggingColumn.Visible || canInsertAfter;
								if (index != draggingColumn.VisibleIndex) {
									if (canInsertAfter) {
										draggingColumn.VisibleIndex = index;
									}
								}
							}
							// When location is null, as in an empty header, canInsertAfter keeps
							// its initial true, so the column is still shown and ungrouped.
							if (canInsertAfter) {
								draggingColumn.Visible = true;
								draggingColumn.Grouped = false;
							}
						}
					} else if (groupPanelEnter && draggingColumn.MergedColumn == null) {                            
						bool after;
						int index = HitGroupIndexTest(newLocation, out after);
						if (index >= 0) {
							// A column that is already grouped frees its own slot when it moves.
							// Example: grouped at 0 and dropped before the bar at 3, it gets index
							// 2.
							if (draggingColumn.Grouped) {
								if (!after && draggingColumn.GroupIndex < index) {
									index--;
								} else if (after && draggingColumn.GroupIndex > index) {
									index++;								
								}
							}
							// A column that was not grouped, dropped after the bar at k, gets
							// index k + 1.
							index += draggingColumn.Grouped || !after ? 0 : 1;
							index = Math.Max(0, index);
						}
						// With no bar hit (index -1), the column is still grouped, but its
						// GroupIndex is not set here.
						if (draggingColumn.Groupable) {
							draggingColumn.Grouped = true;
							if (index >= 0) {
								draggingColumn.GroupIndex = index;
							}
							draggingColumn.Visible = false;
						}
					}
				}
			}

			/// <summary>
			/// Updates the hot column and row first. Only the left button is handled, and only when
			/// the mouse is not captured or a row or column resize is in progress. The action then
			/// depends on the hit zone.
			/// </summary>
			public void DoMouseDoubleClick(MouseEventArgs e) {
				UpdateHotColumn(e.Location);
				UpdateHotRow(e.Location);

				switch (e.Button) {
					case MouseButtons.Left: {
							if (!this.IsCaptured || object.Equals(_state, State.ColumnResize) || object.Equals(_state, State.RowResize)) {
								switch (grid.HitTest(e.Location)) {
									case HitTestInfo.RowSelector:
									case HitTestInfo.RowHierarchicalIndent:
										break;
									// A double click on a cell, the empty area right of a row, or
									// a group row toggles that row's expansion.
									case HitTestInfo.Cell:
									case HitTestInfo.RowEmptyRight:
									case HitTestInfo.GroupRow: {
											Row row = grid.HitTests.RowTest(e.Location);
											if (row != null) {
												row.Expanded = !row.Expanded;
											}
											break;
										}
									// The cell vertical separator auto-sizes the column only while
									// the header is hidden; the ColumnSeparator case handles a
									// visible header.
									case HitTestInfo.CellVerticalSeparator: {
											Cell cell = grid.HitTests.CellTest(e.Location);
											if (cell != null && this.CanResizeCell(cell) && cell.Column.Resizable
												&& cell.Column.Header.CanResizeColumns && !cell.Column.Header.Visible) {
												cell._column.Adjust(true, true);
											}
											break;
										}
									case HitTestInfo.ColumnSeparator: {
											Column v = grid.HitTests.ColumnSeparatorTest(e.Location);
											if (v != null && v.Resizable && grid._impl._editingCell == null) {
												v.Adjust(true, true);
											}
											break;
										}
									// The horizontal separator auto-sizes the row when the row
									// selector is resizable and CanResizeCell allows it.
									case HitTestInfo.CellHorizontalSeparator: {
											Cell cell = grid.HitTests.CellTest(e.Location);
											if (grid.RowSelector.Resizable && CanResizeCell(cell) && cell._row != null) {
												cell._row.Adjust();
											}
											break;
										}
									case HitTestInfo.RowSeparator: {
											if (grid.RowSelector.Resizable && grid._impl._editingCell == null) {
												Row row = grid.HitTests.RowSeparatorTest(e.Location);
												if (row != null) {
													row.Adjust();
												}
											}
											break;
										}
								}
							}
							break;
						}
				}
			}

			/// <summary>
			/// The new height is the starting height plus the cursor's vertical movement from
			/// startPoint, floored at 0 when shrinking. Example: height 20 with start Y 100 gives
			/// 10 at cursor Y 90 and 0 at Y 70. An equal Y leaves the height unchanged.
			/// </summary>
			private void ResizeRow() {
				if (this.resizingRow != null && startPoint != Point.Empty) {
					Point pt = Cursor.Position;
					pt = grid.PointToClient(pt);

					if (pt.Y > startPoint.Y) {
						resizingRow.Height = resizingRowInitialHeight + (pt.Y - startPoint.Y);
					} else if (pt.Y < startPoint.Y) {
						int sw = Math.Max(0, resizingRowInitialHeight - (startPoint.Y - pt.Y));
						resizingRow.Height = sw;
					}
				}
			}

			/// <summary>
			/// Without stretching, the column grows or shrinks by the cursor's distance in the drag
			/// direction, mirrored for right-to-left layout. In All stretch mode, the column's
			/// change is taken from the columns after it.
			/// </summary>
			private void ResizeColumn() {
				if (resizingColumn != null && !startPoint.IsEmpty) {
					Point pt = Cursor.Position;
					pt = grid.PointToClient(pt);
					if (object.Equals(ColumnStretchMode.None, resizingColumn.Header.StretchMode)) {
						bool rtl = grid._impl.IsRightToLeft;
						if (!rtl && pt.X > startPoint.X || rtl && pt.X < startPoint.X) {
							resizingColumn.Width = this._resizingColumnInitialWidth + Math.Abs(pt.X - startPoint.X);
						} else if (!rtl && pt.X < startPoint.X || rtl && pt.X > startPoint.X) {
							// When shrinking while scrolled to the right end, that is, hpos > 0
							// and hpage + hpos - 1 == hmax (for example 400 + 600 - 1 = 999), a
							// timer starts. It lowers the starting width by 5, down to
							// ColumnMinimalWidth, and calls ResizeColumn again while the header is
							// wider than the client area, and it stops once the header fits.
							int hmax = grid._impl.ScrollManager.HorizontalMaxRange;
							int hpos = grid._impl.ScrollManager.HorizontalPosition;
							int hpage = grid._impl.ScrollManager.HorizontalPageSize;
							int w = Math.Max(0, this._resizingColumnInitialWidth - Math.Abs(startPoint.X - pt.X));
							if (w != resizingColumn.Width) {
								resizingColumn.Width = w;
								if (this.resizeColumnTimer == null && hpos > 0 && hpage + hpos - 1 == hmax) {
									this.resizeColumnTimer = new Timer();
									this.resizeColumnTimer.Interval = resizeInterval;
									this.resizeColumnTimer.Tick += delegate {
										grid.PointToClient(Cursor.Position);
										if (resizingColumn != null) {
											int w1 = resizingColumn.Header._impl.FullColumnWidth + PaintHelper.HierarchicalIndent(grid, resizingColumn.Header.Level);
											if (w1 > grid.ClientRectangle.Width) {
												_resizingColumnInitialWidth -= 5;
												_resizingColumnInitialWidth = Math.Max(Preferences.Grid.ColumnMinimalWidth, _resizingColumnInitialWidth);
												this.ResizeColumn();
											} else {
												this.resizeColumnTimer.Stop();
											}
										}
									};
									this.resizeColumnTimer.Start();
								}
							}
						}
					} else if (object.Equals(ColumnStretchMode.All, resizingColumn.Header.StretchMode)) {
						// The cursor X is clamped to the header area, beyond the hierarchical
						// indent, before any width is derived from it.
						Header header = resizingColumn.Header;
						bool rtl = grid._impl.IsRightToLeft;
						int newPosition = pt.X;
						int baseOffset = PaintHelper.HierarchicalIndent(grid, header.Level);
						if (!rtl) {
							newPosition = Math.Max(newPosition, baseOffset);
							newPosition = Math.Min(newPosition, grid.ClientRectangle.Right);
						} else {
							newPosition = Math.Min(newPosition, grid._impl.ScrollableContext.Bounds.Right - baseOffset);
							newPosition = Math.Max(0, newPosition);
						}

						// headerFactor turns pixels into column-width units as the sum of visible
						// column widths divided by the header's visible width. Example: a sum of
						// 1200 over a visible width of 600 gives a factor of 2, so a 10 px move
						// changes the width by 20.
						int columnsWidth = 0;
						double headerFactor = 1;
						foreach (Column vc in header.VisibleColumns) {
							columnsWidth += vc.Width;
						}
						if (header._impl.VisibleWidth > 0) {
							headerFactor = ((double)columnsWidth) / header._impl.VisibleWidth;
						}
						
						int newWidth;
						if (!rtl && (newPosition > startPoint.X) || rtl && (newPosition < startPoint.X)) {
							newWidth = _resizingColumnInitialWidth + (int)(headerFactor * Math.Abs(newPosition - startPoint.X));
						} else {
							newWidth = Math.Max(0, _resizingColumnInitialWidth - (int)(headerFactor * Math.Abs(startPoint.X - newPosition)));
						}
						
						// Minimal width is reserved for each column after the resized one.
						// Example: three columns follow and the minimum is 20, so 60 is reserved.
						int minAdditionalNextColumnsWidth = Math.Max(0, Preferences.Grid.ColumnMinimalWidth * (header.VisibleColumns.Count - (resizingColumn.VisibleIndex + 1)));
						
						// The new width is capped at the summed starting widths of this column and
						// the ones after it, minus that reserve, so each following column can keep
						// its minimum.
						if (resizingColumn.Visible) {
							int startNext = 0;
							for (int i = resizingColumn.VisibleIndex; i < header.VisibleColumns.Count; i++) {
								if (this._initialWidths.ContainsKey(header.VisibleColumns[i])) {
									startNext += this._initialWidths[header.VisibleColumns[i]];
								}
							}
							newWidth = Math.Min(startNext - minAdditionalNextColumnsWidth, newWidth);
						}
						resizingColumn.Width = newWidth;
						if (resizingColumn.Visible) {
							// The width is read back because the setter may not keep the requested
							// value.
							newWidth = resizingColumn.Width;
							if (resizingColumn.VisibleIndex + 1 < header.VisibleColumns.Count) {
								// The change is split equally among the following columns, and the
								// truncated shares add up in missed. The last column takes the
								// remainder so that the total width is kept. Example: delta 10
								// over 3 columns gives 3, 3, and 10 - 6 = 4.
								int delta = _resizingColumnInitialWidth - newWidth;
								double factor = 1.0 / (header.VisibleColumns.Count - (resizingColumn.VisibleIndex + 1));
								int missed = 0;
								for (int i = resizingColumn.VisibleIndex + 1; i < header.VisibleColumns.Count; i++) {
									Column next = header.VisibleColumns[i];
									if (this._initialWidths.ContainsKey(next)) {
										if (next.VisibleIndex + 1 == header.VisibleColumns.Count) {
											next.Width = this._initialWidths[next] + delta - missed;
										} else {
											int newDemandedWidth = (int)(factor * delta);
											missed += newDemandedWidth;
											next.Width = newDemandedWidth + this._initialWidths[next];
										}
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// The cursor must lie inside the header horizontally, and between its top and
			/// removeDistance below its bottom. In the caption band, the result is true when a
			/// column is hit at that X. In the group panel, it is true when a bar other than the
			/// column's own group slot is hit, and merged columns never qualify there.
			/// </summary>
			private bool CanShowInsertionArrows() {
				if (draggingColumn != null && !startPoint.IsEmpty) {
					Point pt = grid.PointToClient(Cursor.Position);
					if (draggingHeaderRectangle.Height > 0 && draggingHeaderRectangle.Width > 0) {
						if ((pt.Y >= draggingHeaderRectangle.Y) &&
							(pt.Y <= draggingHeaderRectangle.Bottom + removeDistance) &&
							(pt.X >= draggingHeaderRectangle.X) &&
							(pt.X <= draggingHeaderRectangle.Right)) {
							Rectangle captionRect = grid.HitTests.ColumnVirtualBoundsTest(pt);								
							if (pt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled ? draggingColumn.Header.GroupPanelHeight : 0)) {
								if (captionRect.Width > 0 && captionRect.Height > 0) {										
									Column column = grid.HitTests.ColumnTest(new Point(pt.X, captionRect.Y));
									return column != null;
								}
							} else {
								if (draggingColumn.MergedColumn != null) {
									return false;
								}
								//bars:
								bool after;
								int index = HitGroupIndexTest(pt, out after);
								if (index >= 0 && index != draggingColumn.GroupIndex) {
									return true;
								}
							}
						}
					}
				}
				return false;
			}
            
            /// <summary>
            /// The bar bounds are computed for the parent of the row under the cursor. Each bar's
            /// zone reaches 9 px past its edge: its near half means "before" and its far half means
            /// "after", mirrored for right-to-left layout. The first match ends the scan. The
            /// result stays -1 when no bar is hit or when the hit bar or its neighbour on that side
            /// is the dragged column, because that drop would not move it.
            /// </summary>
            private int HitGroupIndexTest(Point location, out bool after) {
                after = false;

                int result = -1;
                Node node = grid.Rows.PrivateContext.Layout.HitTest(location.Y);
                for (int i = 0; i < draggingColumn.Header.GroupedColumns.Count; i++) {
                    Column c = draggingColumn.Header.GroupedColumns[i];
                    Rectangle r = Helper.GetGroupedColumnBounds(grid, c, node != null ? node.Row.Parent : null, grid.ClientRectangle);
                    if (r.Height > 0 && r.Width > 0) {
                        if ((!grid._impl.IsRightToLeft && location.X >= r.X - 9 && location.X <= r.X + r.Width / 2) || 
                            (grid._impl.IsRightToLeft && location.X < r.X + r.Width + 9 && location.X >= r.Right - r.Width / 2)) {
                            Column prev = i > 0 ? draggingColumn.Header.GroupedColumns[i - 1] : null;
                            if (!object.ReferenceEquals(prev, draggingColumn) && (!object.ReferenceEquals(c, draggingColumn))) {
                                result = c.GroupIndex;
                            }
                            after = false;
                            break;
                        } else if ((!grid._impl.IsRightToLeft && location.X > r.X + r.Width / 2 && location.X < r.X + r.Width + 9) || 
                            (grid._impl.IsRightToLeft && location.X < r.X + r.Width - r.Width / 2 && location.X > r.X - 9)) {
                                Column next = i < draggingColumn.Header.GroupedColumns.Count - 1 ? draggingColumn.Header.GroupedColumns[i + 1] : null;
                                if (!object.ReferenceEquals(next, draggingColumn) && (!object.ReferenceEquals(c, draggingColumn))) {
                                    result = c.GroupIndex;
                                }
                                after = true;
                                break;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Example: with a header bottom of 60 and a removeDistance of 30, cursor Y 91 returns
            /// true and Y 90 returns false.
            /// </summary>
            private bool MakeColumnInvisible() {
				if (draggingColumn != null && draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0) {
					Point pt = grid.PointToClient(Cursor.Position);
					return pt.Y - draggingHeaderRectangle.Bottom > removeDistance;
				}
				return false;
			}

			/// <summary>
			/// The left and right scroll arrows show only in the caption band, past the matching
			/// edge, and when a column exists to scroll to. The up and down insertion arrows frame
			/// the edge where the column would land and are hidden whenever CanShowInsertionArrows
			/// is false or no column is hit.
			/// </summary>
			private void UpdateHeaderDragArrows() {
				Point pt = grid.PointToClient(Cursor.Position);

				int indent = PaintHelper.HierarchicalIndent(grid, draggingColumn.Header.Level);

				bool xCheck = draggingColumn != null && draggingColumn.Header != null && draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0 ?
					pt.Y >= draggingHeaderRectangle.Y + (draggingColumn.Header.GroupingEnabled ? draggingColumn.Header.GroupPanelHeight : 0) : false;
				if (xCheck && pt.X < indent && LeftDraggingColumnToEnsureVisible() != null) {
					arrowLeft1.ShowNonActive();
				} else {
					arrowLeft1.Visible = false;
				}

				if (xCheck && pt.X > grid.ClientRectangle.Width && RightDraggingColumnToEnsureVisible() != null) {
					arrowRight1.ShowNonActive();
				} else {
					arrowRight1.Visible = false;
				}
								
				if (CanShowInsertionArrows()) {
					bool isRightToLeft = grid._impl.IsRightToLeft;
					Rectangle location = grid.HitTests.ColumnVisibleBoundsTest(new Point(pt.X, pt.Y));											
					Column column = grid.HitTests.ColumnTest(new Point(pt.X, pt.Y));
					if (column != null && location.Width > 0 && location.Height > 0) {
						bool show = false;
						if (xCheck) {
							// In right-to-left layout, the right half of a column means inserting
							// before it, so the insert checks are swapped.
							if (pt.X >= (location.X + location.Width / 2)) {
								show = isRightToLeft ? CanInsertBefore(column) : CanInsertAfter(column);
								arrowDown1.Location = grid.PointToScreen(new Point(location.Right - arrowDown1.Width / 2, location.Top - arrowDown1.Height));
								arrowUp1.Location = grid.PointToScreen(new Point(location.Right - arrowUp1.Width / 2, location.Bottom));
							} else {
								show = isRightToLeft ? CanInsertAfter(column) : CanInsertBefore(column);
								arrowDown1.Location = grid.PointToScreen(new Point(location.Left - arrowDown1.Width / 2, location.Top - arrowDown1.Height));
								arrowUp1.Location = grid.PointToScreen(new Point(location.Left - arrowUp1.Width / 2, location.Bottom));
							}
						} else if (draggingColumn != null && draggingColumn.Header != null && draggingColumn.MergedColumn == null) {
							show = true;
							//bars:

							bool after;
							int index = HitGroupIndexTest(pt, out after);
							if (index >= 0 && index < draggingColumn.Header.GroupedColumns.Count && index != draggingColumn.GroupIndex) {
								Column indexColumn = draggingColumn.Header.GroupedColumns[index];
								if (indexColumn != null && draggingHeaderRectangle.Width > 0 && draggingHeaderRectangle.Height > 0) {
                                    int x;
                                    if (!isRightToLeft) {
										x = (after ? location.Right + 4 : location.Left - 4 - 1) - arrowDown1.Width / 2;
									} else {
										x = (after ? location.Left - 4 : location.Right + 4 + 1) - arrowDown1.Width / 2;
									}
									arrowDown1.Location = grid.PointToScreen(new Point(x, draggingHeaderRectangle.Top - arrowDown1.Height));
									arrowUp1.Location = grid.PointToScreen(new Point(x, draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight));																		
								}
							}
						}							
						if (show) {
							arrowDown1.ShowNonActive();
							arrowUp1.ShowNonActive();
						} else {
							arrowUp1.Visible = false;
							arrowDown1.Visible = false;
						}
					}
				} else {
					arrowUp1.Visible = false;
					arrowDown1.Visible = false;
				}
			}

			/// <summary>
			/// For a merged dragged column, it can be inserted after a column only when that column
			/// or the next visible one belongs to the same merge. For a column that is not merged,
			/// the insertion is refused only when both the column and its next visible neighbour
			/// are merged.
			/// </summary>
			private bool CanInsertAfter(Column column) {
				if (column != null && draggingColumn != null) {				   
                    Column next = column.VisibleIndex >= 0 && column.VisibleIndex + 1 < column.Header.VisibleColumns.Count ? column.Header.VisibleColumns[column.VisibleIndex + 1] : null;								
                    if (draggingColumn.MergedColumn != null) {
						return column.MergedColumn == draggingColumn.MergedColumn || (next != null && next.MergedColumn == draggingColumn.MergedColumn);
					} else {
						return next == null || column.MergedColumn == null || next.MergedColumn == null;
					}
				} else {
					return false;
				}
			}

			/// <summary>
			/// This mirrors CanInsertAfter, using the previous visible neighbour.
			/// </summary>
			private bool CanInsertBefore(Column column) {
				if (column != null && draggingColumn != null) {
                    bool isRightToLeft = grid._impl.IsRightToLeft;
					Column prev = column.VisibleIndex - 1 >= 0 && column.VisibleIndex < column.Header.VisibleColumns.Count ? column.Header.VisibleColumns[column.VisibleIndex - 1] : null;								
					if (draggingColumn.MergedColumn != null) {
						return (column.MergedColumn == draggingColumn.MergedColumn) || (prev != null && prev.MergedColumn == draggingColumn.MergedColumn);
					} else {
						return prev == null || column.MergedColumn == null || prev.MergedColumn == null;
					}
				} else {
					return false;
				}
			}

			/// <summary>
			/// Tests the column at the indent in the caption band. If its visible X differs from
			/// its virtual X, it is partly hidden and is returned; otherwise the previous visible
			/// column is returned. The result is null when there is none.
			/// </summary>
			private Column LeftDraggingColumnToEnsureVisible() {
				Column column = null;
				if (draggingColumn != null) {
					int indent = PaintHelper.HierarchicalIndent(grid, draggingColumn.Header.Level);
					Column t = grid.HitTests.ColumnTest(new Point(indent, draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight));
					if (t != null) {
						Header.Impl.XVector v1 = t.Header._impl.GetVisibleXVector(t);
						Header.Impl.XVector v2 = t.Header._impl.GetVirtualXVector(t);
						if (v1 != null && v2 != null && v1.X != v2.X) {
							column = t;
						} else if (t.VisibleIndex > 0) {
							column = t.Header.VisibleColumns[t.VisibleIndex - 1];
						}
					}
				}
				return column;
			}

			/// <summary>
			/// Tests the column at the last client pixel. If its virtual right edge passes the
			/// client edge, it is returned; otherwise the next visible column is returned, or null
			/// when there is none.
			/// </summary>
			private Column RightDraggingColumnToEnsureVisible() {
				Column column = null;
				if (!startPoint.IsEmpty) {
					int e = draggingHeaderRectangle.Bottom - draggingColumn.Header.ColumnPanelHeight;
                    Rectangle pl = grid.HitTests.ColumnVirtualBoundsTest(new Point(grid.ClientRectangle.Width - 1, e));									
                    Column cl = grid.HitTests.ColumnTest(new Point(grid.ClientRectangle.Width - 1, e));
					if (cl != null) {
						if (pl.Right > grid.ClientRectangle.Right) {
							column = cl;
						} else if (cl.VisibleIndex + 1 < cl.Header.VisibleColumns.Count) {
							column = cl.Header.VisibleColumns[cl.VisibleIndex + 1];
						}
					}
				}
				return column;
			}

			/// <summary>
			/// When the hot bounds change, both the old and the new bounds and columns are
			/// invalidated so that the hot highlight repaints. Bounds that are unchanged cause no
			/// repaint, and moving off all columns clears the stored state.
			/// </summary>
			private void UpdateHotColumn(Point pt) {
				Column currentColumn = grid.HitTests.ColumnTest(pt);
				Rectangle rect = grid.HitTests.ColumnVisibleBoundsTest(pt);
				if (!rect.IsEmpty) {
					if (!object.Equals(rect, this._lastHotColumnBounds)) {
						if (!this._lastHotColumnBounds.IsEmpty) {
							grid.Invalidate(this._lastHotColumnBounds);
						}
						if (this._lastHotColumn != null) {
							this._lastHotColumn.Invalidate();
						}
						if (currentColumn != null) {
							currentColumn.Invalidate();
						}
						this._lastHotColumnBounds = rect;
						_lastHotColumn = currentColumn;
						grid.Invalidate(_lastHotColumnBounds);
					} 
				} else {
					if (!this._lastHotColumnBounds.IsEmpty) {
						grid.Invalidate(_lastHotColumnBounds);
						this._lastHotColumnBounds = Rectangle.Empty;
					}

					if (this._lastHotColumn != null) {
						this._lastHotColumn.Invalidate();
						this._lastHotColumn = null;
					}
				}
			}

			#region Encapsulation
			internal Cell GetHotCell()
			{
				return hotCell;
			}

			/// <summary>
			/// Leave fires for the old cell before Enter fires for the new one, and only when the
			/// cell actually changes.
			/// </summary>
			internal void SetCurrentCell(Cell newCell)
			{
				if (!object.Equals(currentCell, newCell))
				{
					if (currentCell != null)
					{
						grid._impl.FireCellLeave(currentCell);
					}

					currentCell = newCell;

					if (currentCell != null)
					{
						grid._impl.FireCellEnter(currentCell);
					}
				}
			}

			/// <summary>
			/// Only editable cells that have both a row and a column are repainted, for the old
			/// cell and for the new one.
			/// </summary>
			internal void SetHotCell(Cell newCell)
			{
				if (!object.Equals(hotCell, newCell))
				{
					if (hotCell != null && hotCell.Row != null && hotCell.Column != null && hotCell.Editable)
					{
						hotCell.Invalidate();
					}

					hotCell = newCell;
					if (hotCell != null && hotCell.Row != null && hotCell.Column != null && hotCell.Editable)
					{
						hotCell.Invalidate();
					}
				}
			}

			/// <summary>
			/// Returns false while a cell is being edited. Otherwise it returns true only for cells
			/// that are not editable in place, or when in-place editing is off, and only when no
			/// tooltip text would show for the cell.
			/// </summary>
			private bool CanResizeCell(Cell cell)
			{
				if (cell != null && cell._row != null && cell._column != null && cell._column.Header != null && grid._impl._editingCell == null)
				{
					if (!grid.EditInPlace.Enabled || !cell.Editable) {
						return grid._impl._tooltips == null || !grid.Tooltips.TooltipEnabled || string.IsNullOrEmpty(cell.TooltipMessage);
					}
				}
				return false;
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
