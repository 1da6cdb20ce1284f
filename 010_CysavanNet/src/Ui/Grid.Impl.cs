/*
 * Keeps the grid's row selection and splits the grid into printed pages. Selected nodes live in
 * two dictionaries: one holds every selected node and one holds only those that are also visible.
 * The visible one feeds a cached, optionally row-ordered list, which is dropped and versioned on
 * each change. For printing, OnBeginPrint first runs OnPrintPage without a Graphics to count
 * pages, then resets the paging state. Each OnPrintPage call then prints rows from _printingRow
 * until the page is full, and _printedColumns splits wide headers into column slices so one band
 * of rows can span several pages. RebuildColumnBounds, the header printers and the panel printers
 * share _printingBounds and _printedColumns for the slice being printed.
 */
namespace Cysavan.Net.Ui
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	
	
	using Cysavan.Net.Internal;
	using Cysavan.Net.Internal.EditInPlace;
	using Cysavan.Net.Repository;
	using Cysavan.Net.Theming;
	using System.Collections.Generic;
	using System.Drawing.Printing;
	using Cysavan.Net.Internal.Checks;
	using Cysavan.Net.Internal.DataBinding;
	using System.CodeDom.Compiler;
	
	public partial class Grid
	{
		internal sealed partial class Impl : IDisposable
		{
			/// <summary>
			/// Gets the actual selected row list.
			/// The list is rebuild only on selection changes.
			/// </summary>
			internal IList<Node> Selection
			{
				// Rebuilt from the visible-selection keys on the first read after an invalidation;
				// callers get the cached list object itself until the next change drops it.
				get
				{
					if (_sortedSelection == null)
					{
						_sortedSelection = new List<Node>(_visibleSelection.Keys);
						if (_sortSelection)
						{
							_sortedSelection.Sort((n1, n2) =>
							{
								int i1 = n1.RowIndex;
								int i2 = n2.RowIndex;
								// Ascending by RowIndex: comparing row 5 with row 3 gives 1, so
								// row 3 comes first.
								return i1 == i2 ? 0 : (i1 >= i2 ? 1 : -1);
							});
						}
					}
					return _sortedSelection;
				}
			}

			/// <summary>
			/// Updates selection.
			/// </summary>
			/// <param name="startFocus">The start focused row.</param>
			/// <param name="newFocus">The new focused row.</param>
			/// <param name="shift">If <c>true</c> then a row range is selected. If <c>false</c> then
			/// single row selection or CTRL selection.</param>
			internal void UpdateSelection(Row startFocus, Row newFocus, bool shift)
			{
				// Does nothing at all when selection is disabled.
				if (_selectionEnabled)
				{
					if (!shift)
					{
						// A plain or CTRL click keeps the current selection only when both rows
						// exist and have the same visible index; any other move clears it first.
						if (startFocus == null || newFocus == null || startFocus.VisibleIndex != newFocus.VisibleIndex)
						{
							this.SelectionClear();
						}
						if (newFocus != null && newFocus.Visible)
						{
							// Without multi-selection the selection is cleared even on a repeated
							// click of the same row, so only the new focused row stays selected.
							if (!_multiSelectionEnabled)
							{
								this.SelectionClear();
							}
							newFocus.Selected = true;
						}
					}
					else
					{
						if (startFocus != null && startFocus.Visible && newFocus != null && newFocus.Visible)
						{
							// Shift selects the inclusive range in either direction without
							// clearing first: start 7 and new 4 selects rows 4, 5, 6 and 7, added
							// to whatever is already selected.
							int minIndex = System.Math.Min(startFocus.VisibleIndex, newFocus.VisibleIndex);
							int maxIndex = System.Math.Max(startFocus.VisibleIndex, newFocus.VisibleIndex);
							for (int i = minIndex; i <= maxIndex; ++i)
							{
								this._grid.Rows[i].Selected = true;
							}
						}
					}
				}
			}

			/// <summary>
			/// Brings one node's Selected and Visible state into both dictionaries; calling it
			/// twice has no further effect. Only a change to the visible set drops the cached list
			/// and bumps _selectionVersion, because only that set feeds Selection.
			/// </summary>
			internal void UpdateSelection(Node node)
			{
				//visible selection
				if (node.Selected && node.Visible)
				{
					if (!_visibleSelection.ContainsKey(node))
					{
						_visibleSelection.Add(node, node);
						this._sortedSelection = null;
						++this._selectionVersion;
					}
				}
				else
				{
					if (_visibleSelection.ContainsKey(node))
					{
						_visibleSelection.Remove(node);
						this._sortedSelection = null;
						++this._selectionVersion;
					}
				}
				// selection
				if (node.Selected)
				{
					if (!_fullSelection.ContainsKey(node))
					{
						_fullSelection.Add(node, node);
					}
				}
				else
				{
					if (_fullSelection.ContainsKey(node))
					{
						_fullSelection.Remove(node);
					}
				}
			}

			/// <summary>
			/// Removes the node from both dictionaries; the cached ordered list and the version
			/// counter are not changed here.
			/// </summary>
			internal void InternalRemoveSelection(Node node)
			{
				_fullSelection.Remove(node);
				_visibleSelection.Remove(node);
			}

			/// <summary>
			/// A moved node changes RowIndex order, so the cached list is only dropped when it is
			/// sorted; an unsorted list does not depend on row order. The node argument is not
			/// read.
			/// </summary>
			internal void SelectionMove(Node node)
			{
				if (this._sortSelection)
				{
					this._sortedSelection = null;
					++this._selectionVersion;
				}
			}

			internal void SelectionClear()
			{
				// Copied first so the loop below enumerates its own list rather than the
				// dictionaries that UpdateSelection changes.
				List<Node> oldSelection = new List<Node>(_fullSelection.Keys);
				_visibleSelection.Clear();
				_fullSelection.Clear();
				this._sortedSelection = null;
				++this._selectionVersion;
				foreach (Node row in oldSelection)
				{
					row.Selected = false;
					// A node that stays selected after being told to deselect is put back, so the
					// dictionaries match its real state.
					if (row.Selected)
					{
						this.UpdateSelection(row);
					}
				}
			}

			public void StopEdit()
			{
				// Ends an active modal editor; with no editor service this is a no-op.
				if (editorService != null)
				{
					editorService.StopModal();
				}
			}

			public void FireValidateCell(ValidateCellEventArgs e)
			{
				this._grid.OnValidateCell(e);
			}

			#region Printing
			public GridPrintSettings PrintSettings
			{
				get
				{
					// Created on first read and then reused, bound to this grid.
					if (_printSettings == null)
					{
						_printSettings = new GridPrintSettings(this._grid);
					}
					return _printSettings;
				}
			}

			public PrintDocument PrintDocument
			{
				get { return _printDocument; }
			}

			private void OnBeginPrint(object sender, PrintEventArgs e)
			{
				// Margin bounds are the page bounds shrunk by each margin: a page 850 wide with
				// left and right margins of 100 gives X 100 and width 650.
				Rectangle pageBounds = _printDocument.DefaultPageSettings.Bounds;
				Rectangle marginBounds = pageBounds;
				marginBounds.X += _printDocument.DefaultPageSettings.Margins.Left;
				marginBounds.Width -= _printDocument.DefaultPageSettings.Margins.Left + _printDocument.DefaultPageSettings.Margins.Right;
				marginBounds.Y += _printDocument.DefaultPageSettings.Margins.Top;
				marginBounds.Height -= _printDocument.DefaultPageSettings.Margins.Top + _printDocument.DefaultPageSettings.Margins.Bottom;

				// The dry run below must finish before real printing, because each real page
				// reports _totalPagesCount through PrintGridPageEventArgs.
				this._totalPagesCount = 0;

				PrintPageEventArgs printPageEventArgs;
				bool morePages;
				do
				{
					// No Graphics is passed, so OnPrintPage only advances the paging state and
					// skips drawing and the user page event; the count therefore does not see a
					// handler's HasMorePages override.
					printPageEventArgs = new PrintPageEventArgs(null, marginBounds, pageBounds, _printDocument.DefaultPageSettings);
					OnPrintPage(this._grid, printPageEventArgs);
					morePages = printPageEventArgs.HasMorePages;

					this._totalPagesCount++;
				}
				while (morePages);

				// Undoes what the dry run advanced, so real printing restarts at the first row and
				// first column slice.
				this._pagesNumber = 0;
				this._printingBounds.Clear();
				this._printingRow = 0;
				this._printedColumns.Clear();
			}

			private void OnEndPrint(object sender, PrintEventArgs e)
			{
			}

			private void OnPrintPage(object sender, PrintPageEventArgs e)
			{
				bool rtl = this._grid._impl.IsRightToLeft;

				// "First" means the first column slice of the current row band, not page one: the
				// slice map is empty only before a band starts.
				bool firstPage = this._printedColumns.Count == 0;
				bool paintTopHeader = (this._pagesNumber == 0);
				bool printRowSelector = this._grid.PrintSettings.PrintRowSelector;
				// On later slices the row selector is printed only when RepeatRowSelector is set.
				if (!firstPage && this._grid.PrintSettings.RepeatRowSelector == false)
				{
					printRowSelector = false;
				}
				this._printingBounds.Clear();
				// Page bounds are in local coordinates; the transform below moves the origin to
				// the margin corner.
				Rectangle pageBounds = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
				if (e.Graphics != null)
				{
					e.Graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);
				}
				Header topHeader = this._grid.Headers.Count > 0 ? this._grid.Headers[0] : null;
				if (firstPage && topHeader != null)
				{
					_printedColumns.Add(topHeader, new List<Column>(topHeader.VisibleColumns));
				}
				RebuildColumnBounds(topHeader, e.MarginBounds, printRowSelector);
				if (this._grid.PrintSettings.PrintHeader)
				{
					if (paintTopHeader || this._grid.PrintSettings.RepeatHeader)
					{
						pageBounds = this.PrintTopHeader(pageBounds, e.Graphics, printRowSelector);
					}
				}

				int rowIndex = this._printingRow;
				if (pageBounds.Width > 0 && pageBounds.Height > 0)
				{
					bool firstRow = true;
					// A null row marks the end of the rows, both here and when advancing below.
					Row printedRow = this._grid.Rows[rowIndex];
					while (printedRow != null)
					{
						Header printedHeader = printedRow.Header;
						// A header met for the first time gets its full visible-column list only
						// on a band's first slice; later slices keep working through the list left
						// from earlier pages.
						if (printedHeader != null && _printedColumns.ContainsKey(printedHeader) == false)
						{
							if (firstPage)
							{
								this._printedColumns.Add(printedHeader, new List<Column>(printedHeader.VisibleColumns));
							}
						}
						RebuildColumnBounds(printedHeader, e.MarginBounds, printRowSelector);
						int rowSelectorWidth = 0;
						if (firstPage || this._grid.PrintSettings.RepeatRowSelector)
						{
							if (printRowSelector && this._grid.RowSelector.Visible && this._grid.RowSelector.Width > 0)
							{
								rowSelectorWidth = this._grid.RowSelector.Width;
							}
						}
						// Child rows get their header above the first visible child, and also at
						// the top of every page, so continuation pages repeat it.
						if (printedRow.IsFirstVisibleChild || firstRow)
						{
							if (printedRow.Level > 0 && printedHeader != null)
							{
								if (this._grid.PrintSettings.PrintChildHeader == true)
								{
									// The child header area excludes the row selector width: on
									// the left normally, or by the narrower width only in
									// right-to-left layout.
									Rectangle availableBounds = new Rectangle(rtl ? 0 : rowSelectorWidth, pageBounds.Top, pageBounds.Width - rowSelectorWidth, pageBounds.Height);
									var pageBoundsWithOffset = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
									Rectangle restBounds = PrintChildHeader(e.Graphics, availableBounds, pageBoundsWithOffset, printedRow, printRowSelector);
									// The header's height is taken off the top of the remaining
									// page.
									int dy = restBounds.Top - pageBounds.Top;
									pageBounds.Y += dy;
									pageBounds.Height -= dy;
								}
							}
						}
						firstRow = false;
						//Calc row bounds
						int tindent = this.HierarchicalIndent(printedRow.node.RealLevel, printRowSelector);
						// The row is indented by its hierarchy level, and its width is clamped at
						// zero so deep levels on narrow pages give an empty rectangle rather than
						// a negative one.
						Rectangle itemBounds = new Rectangle(tindent, pageBounds.Top, System.Math.Max(0, pageBounds.Width - tindent), printedRow.Height);
						if (rtl)
						{
							// In right-to-left the row starts at 0 and the indent only shortens
							// the width, so the indent sits on the right.
							itemBounds.X -= tindent;
						}
						// Bounds are stored even during the dry run, when nothing is drawn.
						printedRow.SetPrintBounds(itemBounds);
						if (itemBounds.Width > 0 && itemBounds.Height > 0)
						{
							if (printedRow.node.IsGroup)
							{
								if (e.Graphics != null)
								{
									this.PrintGroupRow(printedRow, itemBounds, itemBounds, new Rectangle(0,
										0, e.MarginBounds.Width, e.MarginBounds.Height), e.Graphics, printRowSelector);
								}
							}
							else
							{
								IList<Column> columnsToPrint;
								List<Column> printedColumns;
								if (this._printedColumns.TryGetValue(printedHeader, out columnsToPrint) && columnsToPrint != null)
								{
									// A copy is passed so printing cannot change the slice list
									// that is trimmed after the page.
									printedColumns = new List<Column>(columnsToPrint);
								}
								else
								{
									printedColumns = new List<Column>();
								}
								if (e.Graphics != null)
								{
									this.PrintRow(printedRow, itemBounds, itemBounds, new Rectangle(0,
										0, e.MarginBounds.Width, e.MarginBounds.Height), e.Graphics, printedColumns, printRowSelector);
								}
							}
						}

						// next row
						pageBounds.Y += printedRow.Height;
						// The first row on a page is printed whatever its height; later rows must
						// fit, checked below.
						pageBounds.Height -= printedRow.Height;

						++rowIndex;
						printedRow = this._grid.Rows[rowIndex];
						// Remaining height 40 and next row height 50 stops the page, and that row
						// starts the next page or slice.
						if (printedRow == null || printedRow.Height > pageBounds.Height)
						{
							break;
						}
					}

					// remove printed columns
					foreach (KeyValuePair<Header, IList<Column>> pair in this._printedColumns)
					{
						// A stretched header scales all its columns into one slice, so it is done
						// after one page.
						if (object.Equals(ColumnStretchMode.All, pair.Key.StretchMode))
						{
							pair.Value.Clear();
						}
						else
						{
							// Removes the columns this slice could hold, starting from the header
							// level's indent. One column is always removed, even one wider than
							// the page. For example, with a 700 margin width, indent 20 and widths
							// 300, 300, 300: after two columns the width is 620, and 620 + 300 >
							// 700, so the third column waits for the next page.
							int width = this.HierarchicalIndent(pair.Key.Level, printRowSelector);
							while (pair.Value.Count > 0)
							{
								Column column = pair.Value[0];
								width += column.Width;
								pair.Value.RemoveAt(0);
								column = pair.Value.Count > 0 ? pair.Value[0] : null;
								if (column == null || width > e.MarginBounds.Width || (width + column.Width) > e.MarginBounds.Width)
								{
									break;
								}
							}
						}
					}

					// If any header still has columns left, the same rows print again with the
					// next slice and _printingRow stays put.
					bool morePages = false;
					foreach (KeyValuePair<Header, IList<Column>> pair in this._printedColumns)
					{
						if (pair.Value.Count > 0)
						{
							morePages = true;
						}
					}
					this._printingBounds.Clear();
					if (morePages == false)
					{
						// end of print row
						this._printingRow = rowIndex;
						this._printedColumns.Clear();
						if (this._printingRow < this._grid.Rows.Count)
						{
							e.HasMorePages = true;
						}
						else
						{
							e.HasMorePages = false;
							// After the last page the row is reset so a later print starts at the
							// top.
							this._printingRow = 0;
						}
					}
					else
					{
						e.HasMorePages = true;
					}
				}

				if (e.Graphics != null)
				{
					e.Graphics.ResetTransform();
				}

				// Incremented before the event, so page numbers reported to handlers start at 1.
				this._pagesNumber++;
				if (e.Graphics != null)
				{
					PrintGridPageEventArgs printGridPageEventArgs = new PrintGridPageEventArgs(this._grid,
						e.PageSettings, e.PageBounds, e.MarginBounds, e.Graphics,
						this._pagesNumber, this._totalPagesCount, e.HasMorePages);
					this._grid.OnPrintPage(printGridPageEventArgs);
					// A PrintPage handler can override whether more pages follow.
					e.HasMorePages = printGridPageEventArgs.HasMorePages;
				}
			}

			/// <summary>
			/// Fills _printingBounds with the x position and width of each column in the header's
			/// current slice, starting after the header level's indent.
			/// </summary>
			private void RebuildColumnBounds(Header header, Rectangle maxBounds, bool printRowSelector)
			{
				bool rtl = this._grid._impl.IsRightToLeft;
				IList<Column> printedColumns;
				if (header != null && this._printedColumns.TryGetValue(header, out printedColumns) && printedColumns != null)
				{
					int offset = this.HierarchicalIndent(header.Level, printRowSelector);
					if (object.Equals(ColumnStretchMode.All, header.StretchMode))
					{
						double realWidth = 0;
						foreach (Column column in printedColumns)
						{
							realWidth += column.Width;
						}

						// Stretching scales the slice to the free width: free width 780 and
						// columns totalling 500 give factor 1.56, so a 100-wide column prints 156
						// wide. With no column width or no free width the factor stays 1.
						double factor = realWidth > 0 && (maxBounds.Width - offset) > 0 ? (maxBounds.Width - offset) / realWidth : 1;

						for (int i = 0; i < printedColumns.Count; ++i)
						{
							Column printedColumn = printedColumns[i];

							// The stretched layout always places columns left to right and ignores
							// right-to-left.
							Header.Impl.XVector xv = new Header.Impl.XVector(offset, (int)(factor * printedColumn.Width));
							offset += xv.Width;
							if (this._printingBounds.ContainsKey(printedColumn) == false)
							{
								this._printingBounds.Add(printedColumn, xv);
							}
							else
							{
								this._printingBounds[printedColumn] = xv;
							}
						}
					}
					else
					{
						for (int i = 0; i < printedColumns.Count; ++i)
						{
							Column column = printedColumns[i];
							Header.Impl.XVector xv;
							if (rtl == false)
							{
								xv = new Header.Impl.XVector(offset, column.Width);
								offset += column.Width;
							}
							else
							{
								// Right-to-left positions are measured from the right edge: width
								// 800, offset 20 and column 100 give x 680.
								xv = new Header.Impl.XVector(maxBounds.Width - offset - column.Width, column.Width);
								offset += column.Width;
							}
							if (this._printingBounds.ContainsKey(column) == false)
							{
								this._printingBounds.Add(column, xv);
							}
							else
							{
								this._printingBounds[column] = xv;
							}
							column = i + 1 < printedColumns.Count ? printedColumns[i + 1] : null;
							// Placement stops after a column when the next one would overflow the
							// page; the first column of a slice is always placed.
							if (column == null || (rtl == false && ((column.Width + offset) > maxBounds.Width)))
							{
								break;
							}
							// Right-to-left placement stops instead once a column starts left of
							// the page.
							if (rtl && xv.X < 0)
							{
								break;
							}
						}
					}
				}
			}

			internal Rectangle PrintTopHeader(Rectangle pageBounds, Graphics graphics, bool printRowSelector)
			{
				Header topHeader = this._grid.Headers[0];
				// Returns the page area left under the header; with no top header the page is
				// returned unchanged.
				int height = topHeader != null ? Helper.GetHeaderHeight(topHeader) : 0;
				Rectangle headerBounds = pageBounds;
				headerBounds.Height = height;
				// Level -1 gives the indent that comes before the top header level.
				int offset = this.HierarchicalIndent(-1, printRowSelector);
				bool rtl = this._grid._impl.IsRightToLeft;
				if (rtl == false)
				{
					headerBounds.X += offset;
				}
				headerBounds.Width -= offset;
				if (topHeader != null)
				{
					IList<Column> printedColumns;
					List<Column> columnsToPrint;
					if (this._printedColumns.TryGetValue(topHeader, out printedColumns) && printedColumns != null)
					{
						// Copied so header printing cannot change the slice list.
						columnsToPrint = new List<Column>(printedColumns);
					}
					else
					{
						columnsToPrint = new List<Column>();
					}

					Rectangle retHeaderBounds = PrintHeaderWithRowSelector(topHeader, null, headerBounds, pageBounds,
						graphics, columnsToPrint, printRowSelector);
					return retHeaderBounds;
				}

				return pageBounds;
			}

			internal Rectangle PrintChildHeader(Graphics graphics, Rectangle availableBounds, Rectangle pageBounds, Row row, bool printRowSelector)
			{
				Rectangle ret = availableBounds;
				Row parentRow = row.Parent;
				if (parentRow != null)
				{
					Header header = row.Header;
					IList<Column> printedColumns;
					{
						// Only printed when the parent row allows a sub-header and the header is
						// part of the current slice.
						if (header != null && parentRow.node.CanShowSubHeader && this._printedColumns.TryGetValue(header, out printedColumns))
						{
							int height = Helper.GetHeaderHeight(header);
							Rectangle headerBounds = ret;
							headerBounds.Height = height;
							// The child header lines up with the parent level, so it uses the
							// indent of the level above the row.
							int offset = this.HierarchicalIndent(row.node.RealLevel - 1, printRowSelector);
							if (IsRightToLeft == false)
							{
								headerBounds.X = offset;
							}
							headerBounds.Width = availableBounds.Right - offset;
							this.PrintHeaderWithRowSelector(header, parentRow, headerBounds, pageBounds, graphics,
								printedColumns, printRowSelector);
							ret.Y += height;
							// A 24-high header on available Y 100, height 500 leaves Y 124, height
							// 476, with height clamped at zero.
							ret.Height = System.Math.Max(0, ret.Height - height);
						}
					}
				}
				return ret;
			}

			internal Rectangle PrintHeaderWithRowSelector(Header header, Row parentRow, Rectangle bounds, Rectangle pageBounds,
				Graphics graphics, IList<Column> toPrint, bool printRowSelector)
			{
				Rectangle boundsWithRowSelector = bounds;
				// The test below widens the bounds back to x 0 so a header whose row selector area
				// is still on the page is still printed.
				boundsWithRowSelector.Width += boundsWithRowSelector.X;
				boundsWithRowSelector.X = 0;
				if (boundsWithRowSelector.IntersectsWith(pageBounds) == false)
				{
					// Off-page headers consume no space: the page is returned unchanged.
					return pageBounds;
				}
				Rectangle middle = bounds;
				middle.Height -= header.Spacing.Top + header.Spacing.Bottom;
				Grid.GridRowSelector rowSelector = this._grid.RowSelector;
				int rowSelectorWidth = printRowSelector && rowSelector.Visible ? rowSelector.Width : 0;
				// top spacing
				if (header.Spacing.Top > 0)
				{
					// Spacing is painted only to the right of the row selector strip.
					Rectangle topSpacing = new Rectangle(System.Math.Max(rowSelectorWidth, bounds.X), bounds.Y, bounds.Width, header.Spacing.Top);
					Rectangle intersectedBounds = Rectangle.Intersect(topSpacing, pageBounds);
					if (intersectedBounds.Height > 0 && intersectedBounds.Width > 0)
					{
						if (graphics != null)
						{
							this.PaintEmptySpace(new Rectangle(rowSelectorWidth, bounds.Y, pageBounds.Width - rowSelectorWidth, header.Spacing.Top), intersectedBounds, graphics);
						}
					}
					middle.Y += header.Spacing.Top;
				}
				// header
				if (graphics != null)
				{
					this.PrintHeader(middle, middle, pageBounds, header, parentRow, graphics, toPrint, printRowSelector);
				}
				// bottom spacing
				if (header.Spacing.Bottom > 0)
				{
					Rectangle bottomSpacing = new Rectangle(System.Math.Max(rowSelectorWidth, bounds.X), middle.Bottom, bounds.Width, header.Spacing.Bottom);
					Rectangle intersectedBounds = Rectangle.Intersect(bottomSpacing, pageBounds);
					if (intersectedBounds.Height > 0 && intersectedBounds.Width > 0)
					{
						if (graphics != null)
						{
							this.PaintEmptySpace(new Rectangle(rowSelectorWidth, middle.Bottom, pageBounds.Width - rowSelectorWidth, header.Spacing.Bottom), bottomSpacing, graphics);
						}
					}
					middle.Y = bottomSpacing.Y;
					middle.Height = bottomSpacing.Height;
				}
				// Page Y 0, height 1000, header Y 0 height 30 with spacing 4 top and 6 bottom: the
				// middle is Y 4 height 20, the bottom spacing ends at 30, so 970 is left, starting
				// at Y 30.
				pageBounds.Height -= (middle.Bottom - pageBounds.Y);
				pageBounds.Y = middle.Bottom;

				return pageBounds;
			}

			/// <summary>
			/// Paint header part onto Graphics.
			/// </summary>
			/// <param name="bounds">Column area</param>
			/// <param name="clipBounds">Group panel (optional), column panel, spacing bounds to intersect with 
			/// pageBounds to get clip and offset for visualy composed header</param>
			/// <param name="pageBounds">Page visible area excludes margin, area occupied by header.</param>
			internal void PrintHeader(Rectangle bounds, Rectangle clipBounds, Rectangle pageBounds, Header header, Row parentRow, Graphics graphics, IList<Column> columnsToPrint, bool printRowSelector)
			{
				// Printing never draws focus or row selector images; selection is drawn only when
				// PrintSelection is set.
				PaintPart parts = PaintPart.All;
				parts &= ~PaintPart.Focus;
				parts &= ~PaintPart.RowSelectorImages;
				if (_grid.PrintSettings.PrintSelection == false)
				{
					parts &= ~PaintPart.Selection;
				}
				// The filter row is left out when there is no filter or it is being edited.
				if (header._impl.Filter == null || header._impl.FilterEditing)
				{
					parts &= ~PaintPart.Filter;
				}
				if (printRowSelector == false)
				{
					parts &= ~PaintPart.RowSelector;
				}
				// The two callbacks let PaintAll, or a handler, print the group panel and then the
				// column panel for this slice; a handler that sets Handled takes over all header
				// painting.
				PaintHeaderEventArgs eventArgs = new PaintHeaderEventArgs(_grid, header, parentRow, bounds, clipBounds, pageBounds, graphics, _grid._impl.Render, parts, e2 =>
				{
					this.PrintGroupPanel(e2, pageBounds);
				}, e2 =>
				{
					this.PrintColumnPanel(e2, columnsToPrint, printRowSelector);
				});
				if (this._grid.paintHeaderHandler != null)
				{
					this._grid.paintHeaderHandler(_grid, eventArgs);
				}
				if (eventArgs.Handled == false)
				{
					eventArgs.PaintAll();
				}
			}

			internal void PrintGroupPanel(PaintHeaderEventArgs e, Rectangle pageBounds)
			{
				// Printed only when grouping is enabled with a positive panel height, and only the
				// part inside the clip bounds.
				if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
				{
					Rectangle panelBounds = e.Bounds;
					panelBounds.Height = e.Header.GroupPanelHeight;
					Rectangle clientBounds = Rectangle.Intersect(panelBounds, e.ClipBounds);
					if (clientBounds.Width > 0 && clientBounds.Height > 0)
					{
						PaintPart parts = PaintPart.All;
						// With grouped columns their captions are drawn instead of the panel's
						// placeholder text, and without them only the text.
						if (e.Header.GroupedColumns.Count > 0)
						{
							parts &= ~PaintPart.Text;
						}
						else
						{
							parts &= ~PaintPart.ColumnCaptions;
						}
						Appearance final = e.Header._impl.GetFinalGroupPanelAppearance();
						PaintGroupPanelEventArgs eventArgs = new PaintGroupPanelEventArgs(_grid, e.Header,
							e.ParentRow, new ProxyAppearance(final, null),
							new TextSettings(Preferences.Grid.GroupPanelTextSettings), e.Header.Appearance.GroupPanelTextAlignment,
							Preferences.Grid.GroupPanelText, e.Header.Appearance.GroupPanelFont,
							Preferences.Grid.ColumnOnGroupPanelDefaultHeight, panelBounds, clientBounds,
							pageBounds, e.Graphics, parts, _grid._impl.Render);

						_grid.OnPaintGroupPanel(eventArgs);
					}
				}
			}

			internal void PrintColumnPanel(PaintHeaderEventArgs e, IList<Column> columnsToPrint, bool printRowSelector)
			{
				bool rtl = _grid._impl.IsRightToLeft;

				Rectangle columnPanelBounds = e.Bounds;
				Rectangle clientBounds = e.ClipBounds;
				Rectangle headerSpacing = Rectangle.Empty;

				// The column panel sits below the group panel, so its bounds and clip start under
				// the group panel.
				if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
				{
					Rectangle groupPanelBounds = e.Bounds;
					groupPanelBounds.Height = e.Header.GroupPanelHeight;

					columnPanelBounds.Height -= groupPanelBounds.Height;
					columnPanelBounds.Y = groupPanelBounds.Bottom;
					clientBounds = Rectangle.Intersect(clientBounds, columnPanelBounds);
				}

				if (clientBounds.Width > 0 && clientBounds.Height > 0)
				{
					PaintPart parts = PaintPart.All;

					parts &= ~PaintPart.Focus;
					parts &= ~PaintPart.RowSelectorImages;

					if (_grid.PrintSettings.PrintSelection == false)
					{
						parts &= ~PaintPart.Selection;
					}


					Rectangle contentFilter = columnPanelBounds;
					Rectangle rowSelectorBounds = columnPanelBounds;
					// The row selector cell is one indent step wide, the gap between this header
					// level's indent and the next level's.
					rowSelectorBounds.Width = this.HierarchicalIndent(e.Header.Level + 1, false) - this.HierarchicalIndent(e.Header.Level, false);
					if (rtl)
					{
						rowSelectorBounds.X = e.ClientBounds.Right - this.HierarchicalIndent(e.Header.Level, printRowSelector);
					}
					if (this._grid.PrintSettings.RepeatRowSelector)
					{
						if (printRowSelector && _grid.RowSelector.Visible)
						{
							// When the row selector is repeated, the part overlapping the grid's
							// row selector strip is trimmed: X 10 with selector width 30 gives
							// diff 20, so the cell moves to X 30 and loses 20 of its width.
							if ((rtl == false && rowSelectorBounds.X < _grid.RowSelector.Width) || (rtl && rowSelectorBounds.Right > e.ClientBounds.Right - _grid.RowSelector.Width))
							{
								if (rtl == false)
								{
									int diff = _grid.RowSelector.Width - rowSelectorBounds.X;
									rowSelectorBounds.Width -= diff;
									rowSelectorBounds.X += diff;
								}
								else
								{
									int diff = rowSelectorBounds.Right - (e.ClientBounds.Right - _grid.RowSelector.Width);
									rowSelectorBounds.Width -= diff;
									rowSelectorBounds.X -= diff;
								}
							}
						}
					}

					Appearance final = e.Header.Appearance.ColumnPanel;
					// Without a customized column panel appearance, the theme's normal column
					// appearance is used.
					if (this._theme != null && e.Header.Appearance.ShouldSerializeColumnPanel() == false)
					{
						final = this._theme.Renderers.GridRenderer.Appearance.ColumnNormal;
					}

					PaintColumnPanelEventArgs eventArgs = new PaintColumnPanelEventArgs(_grid, e.Header,
						e.ParentRow, new ProxyAppearance(final, null), rowSelectorBounds, contentFilter, headerSpacing, clientBounds,
						e.Graphics, _grid._impl.Render, parts, e2 =>
						{
							// Captions are printed only for the columns in the current slice.
							this.PrintColumnCaptions(e2, columnsToPrint);
						});

					_grid.OnPaintColumnPanel(eventArgs);
				}
			}
			#endregion
		}
	}

}
