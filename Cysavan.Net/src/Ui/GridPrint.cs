/*
 * Prints the grid over Windows Forms print pages. OnBeginPrint runs OnPrintPage with no Graphics
 * until it reports no more pages, which counts the pages, and then resets the paging state. Each
 * real OnPrintPage call lays rows down the page from _printingRow, using for each header the
 * columns still queued in _printedColumns. RebuildColumnBounds stores each column's horizontal
 * span in _printingBounds, and PrintColumnCaptions reads those spans back. Rows move forward only
 * after every header's column queue is empty, so a wide grid prints one band of rows over several
 * column pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

namespace Cysavan.Net.Ui
{
	public partial class Grid : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
	{
		internal sealed partial class Impl : IDisposable
		{
			private void OnBeginPrint(object sender, PrintEventArgs e)
			{
				// The margin rectangle is the page less its margins. For example, a page of
				// 850x1100 with margins of 100 on every side gives 650x900 at (100,100).
				PageSettings settings = _printDocument.DefaultPageSettings;
				Rectangle pageBounds = settings.Bounds;
				Rectangle marginBounds = pageBounds;
				marginBounds.X += settings.Margins.Left;
				marginBounds.Width -= settings.Margins.Left + settings.Margins.Right;
				marginBounds.Y += settings.Margins.Top;
				marginBounds.Height -= settings.Margins.Top + settings.Margins.Bottom;

				// Lays out every page once without graphics to count them
				_totalPagesCount = 0;
				bool hasMorePages;
				do
				{
					// With null Graphics, OnPrintPage draws nothing and raises no grid print
					// event, but it still moves the row and column paging state forward exactly as
					// a real page would.
					PrintPageEventArgs args = new PrintPageEventArgs(null, marginBounds, pageBounds, settings);
					OnPrintPage(_grid, args);
					hasMorePages = args.HasMorePages;
					// The last pass, which reports no more pages, is counted as well, so the total
					// matches the number of pages printed.
					_totalPagesCount++;
				} while (hasMorePages);

				// Undoes the state changes made by the counting passes, so real printing starts
				// again at the first row and the first column page.
				_pagesNumber = 0;
				_printingBounds.Clear();
				_printingRow = 0;
				_printedColumns.Clear();
			}

			private void OnEndPrint(object sender, PrintEventArgs e)
			{
			}

			private void OnPrintPage(object sender, PrintPageEventArgs e)
			{
				bool rightToLeft = _grid._impl.IsRightToLeft;
				// An empty column queue means this page begins a new band of rows with the
				// leftmost columns.
				bool firstColumnPage = _printedColumns.Count == 0;
				bool firstPage = _pagesNumber == 0;
				bool printRowSelector = _grid.PrintSettings.PrintRowSelector;
				// On later column pages of the same rows, the row selector is kept only when
				// RepeatRowSelector is set.
				if (!firstColumnPage && !_grid.PrintSettings.RepeatRowSelector)
				{
					printRowSelector = false;
				}

				_printingBounds.Clear();
				// Space is measured from the margin origin; the transform below maps that origin
				// onto the page margins.
				Rectangle available = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
				if (e.Graphics != null)
				{
					e.Graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);
				}

				Header topHeader = _grid.Headers.Count > 0 ? _grid.Headers[0] : null;
				if (firstColumnPage && topHeader != null)
				{
					// On the first column page, every visible column of the top header is queued.
					// Pages that follow consume this list from the front.
					_printedColumns.Add(topHeader, new List<Column>(topHeader.VisibleColumns));
				}
				RebuildColumnBounds(topHeader, e.MarginBounds, printRowSelector);

				// The top header is printed on the first page, or on every page when RepeatHeader
				// is set. PrintTopHeader returns the area left below it.
				if (_grid.PrintSettings.PrintHeader && (firstPage || _grid.PrintSettings.RepeatHeader))
				{
					available = PrintTopHeader(available, e.Graphics, printRowSelector);
				}

				int rowIndex = _printingRow;
				if (available.Width > 0 && available.Height > 0)
				{
					bool firstRowOnPage = true;
					// The row indexer's null result is treated as the end of the rows.
					Row row = _grid.Rows[rowIndex];
					while (row != null)
					{
						Header header = row.Header;
						// A child header's columns are queued the first time one of its rows
						// appears on a first column page.
						if (header != null && !_printedColumns.ContainsKey(header) && firstColumnPage)
						{
							_printedColumns.Add(header, new List<Column>(header.VisibleColumns));
						}
						RebuildColumnBounds(header, e.MarginBounds, printRowSelector);

						int selectorWidth = 0;
						if ((firstColumnPage || _grid.PrintSettings.RepeatRowSelector) &&
							printRowSelector && _grid.RowSelector.Visible && _grid.RowSelector.Width > 0)
						{
							selectorWidth = _grid.RowSelector.Width;
						}

						// A child header is printed above a parent's first visible child, and also
						// above the first row of a page, so that a continued block still shows its
						// captions.
						if ((row.IsFirstVisibleChild || firstRowOnPage) &&
							row.Level > 0 && header != null && _grid.PrintSettings.PrintChildHeader)
						{
							Rectangle headerBounds = new Rectangle(rightToLeft ? 0 : selectorWidth, available.Top, available.Width - selectorWidth, available.Height);
							Rectangle childPageBounds = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
							Rectangle rest = PrintChildHeader(e.Graphics, headerBounds, childPageBounds, row, printRowSelector);
							// The header height is taken from how far PrintChildHeader moved the
							// top of the returned rectangle.
							int headerHeight = rest.Top - available.Top;
							available.Y += headerHeight;
							available.Height -= headerHeight;
						}
						firstRowOnPage = false;

						// Rows are indented by their hierarchy level. For example, indent 20 and
						// width 600 give x=20 and width 580. In right-to-left mode X goes back to
						// 0, so the free strip ends up on the right.
						int indent = HierarchicalIndent(row.node.RealLevel, printRowSelector);
						Rectangle rowBounds = new Rectangle(indent, available.Top, Math.Max(0, available.Width - indent), row.Height);
						if (rightToLeft)
						{
							rowBounds.X -= indent;
						}
						// Print bounds are recorded during the counting pass too, because that
						// pass has no Graphics and draws nothing.
						row.SetPrintBounds(rowBounds);

						if (rowBounds.Width > 0 && rowBounds.Height > 0)
						{
							if (row.node.IsGroup)
							{
								if (e.Graphics != null)
								{
									Rectangle rowPageBounds = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
									PrintGroupRow(row, rowBounds, rowBounds, rowPageBounds, e.Graphics, printRowSelector);
								}
							}
							else
							{
								IList<Column> columns;
								List<Column> toPrint;
								if (header != null && _printedColumns.TryGetValue(header, out columns) && columns != null)
								{
									// A copy is passed to PrintRow because the queue itself is
									// trimmed after the page is laid out.
									toPrint = new List<Column>(columns);
								}
								else
								{
									toPrint = new List<Column>();
								}

								if (e.Graphics != null)
								{
									Rectangle rowPageBounds = new Rectangle(0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
									PrintRow(row, rowBounds, rowBounds, rowPageBounds, e.Graphics, toPrint, printRowSelector);
								}
							}
						}

						// The fit test only guards the next row. The first row of a page is always
						// placed, so every page moves forward by at least one row.
						available.Y += row.Height;
						available.Height -= row.Height;
						rowIndex++;
						row = _grid.Rows[rowIndex];
						if (row == null || row.Height > available.Height)
						{
							break;
						}
					}

					// Drops the columns that fitted on this page
					foreach (KeyValuePair<Header, IList<Column>> pair in _printedColumns)
					{
						// A stretched header scales all its columns to the page width, so all of
						// them count as printed at once.
						if (pair.Key.StretchMode == ColumnStretchMode.All)
						{
							pair.Value.Clear();
							continue;
						}

						// Columns are taken from the front of the queue until the next one would
						// cross the margin width, and at least one is always taken. For example,
						// with indent 0, widths 300, 250 and 200, and margin width 650: 300 is
						// taken (300+250=550 fits), then 250 is taken (550+200=750 does not), so
						// 200 is left for the next column page.
						int width = HierarchicalIndent(pair.Key.Level, printRowSelector);
						while (pair.Value.Count > 0)
						{
							Column column = pair.Value[0];
							width += column.Width;
							pair.Value.RemoveAt(0);
							Column next = pair.Value.Count > 0 ? pair.Value[0] : null;
							if (next == null || width > e.MarginBounds.Width || width + next.Width > e.MarginBounds.Width)
							{
								break;
							}
						}
					}

					// If any header still has queued columns, the same rows are printed again with
					// those columns.
					bool columnsLeft = false;
					foreach (KeyValuePair<Header, IList<Column>> pair in _printedColumns)
					{
						if (pair.Value.Count > 0)
						{
							columnsLeft = true;
						}
					}

					_printingBounds.Clear();
					if (!columnsLeft)
					{
						// Only here does _printingRow move forward. Otherwise it stays put, and
						// the next page repeats the band.
						_printingRow = rowIndex;
						_printedColumns.Clear();
						if (_printingRow < _grid.Rows.Count)
						{
							e.HasMorePages = true;
						}
						else
						{
							e.HasMorePages = false;
							// Resets to the first row so that a later print job starts from the
							// top.
							_printingRow = 0;
						}
					}
					else
					{
						e.HasMorePages = true;
					}
				}

				if (e.Graphics != null)
				{
					// The transform is reset before the grid's page event, so its handler draws in
					// page coordinates.
					e.Graphics.ResetTransform();
				}

				// Page numbers passed to the handler start at 1, and the total comes from the
				// counting pass.
				_pagesNumber++;
				if (e.Graphics != null)
				{
					PrintGridPageEventArgs args = new PrintGridPageEventArgs(_grid, e.PageSettings, e.PageBounds, e.MarginBounds, e.Graphics, _pagesNumber, _totalPagesCount, e.HasMorePages);
					_grid.OnPrintPage(args);
					// The handler may change HasMorePages, for example to stop printing early.
					// Only pages with Graphics reach it.
					e.HasMorePages = args.HasMorePages;
				}
			}

			/// <summary>
			/// Fills _printingBounds with an X span for each queued column of the header, starting
			/// after the header's hierarchical indent. Headers with no queued columns are left
			/// alone.
			/// </summary>
			private void RebuildColumnBounds(Header header, Rectangle maxBounds, bool printRowSelector)
			{
				bool rightToLeft = _grid._impl.IsRightToLeft;
				IList<Column> columns;
				if (header == null || !_printedColumns.TryGetValue(header, out columns) || columns == null)
				{
					return;
				}

				int position = HierarchicalIndent(header.Level, printRowSelector);
				if (header.StretchMode == ColumnStretchMode.All)
				{
					double totalWidth = 0d;
					foreach (Column column in columns)
					{
						totalWidth += column.Width;
					}

					// Scales the columns to fill the width left after the indent. For example,
					// width 600, indent 0 and columns of 100 and 200 give a ratio of 2, so the
					// widths become 200 and 400. If there are no widths or no room left, the ratio
					// is 1.
					double ratio = totalWidth > 0d && maxBounds.Width - position > 0 ? (maxBounds.Width - position) / totalWidth : 1d;
					foreach (Column column in columns)
					{
						// The int cast truncates each scaled width, so a few pixels can stay
						// unused at the right edge.
						Header.Impl.XVector vector = new Header.Impl.XVector(position, (int)(ratio * column.Width));
						position += vector.Width;
						_printingBounds[column] = vector;
					}
					return;
				}

				for (int i = 0; i < columns.Count; i++)
				{
					Column column = columns[i];
					// Right-to-left mirrors the span from the right edge. For example, width 600,
					// position 20 and column width 100 give X=480.
					Header.Impl.XVector vector = rightToLeft
						? new Header.Impl.XVector(maxBounds.Width - position - column.Width, column.Width)
						: new Header.Impl.XVector(position, column.Width);
					position += column.Width;
					_printingBounds[column] = vector;

					Column next = i + 1 < columns.Count ? columns[i + 1] : null;
					// Left-to-right stops before a column that would cross the right edge.
					// Right-to-left stops after storing a column whose X went below zero.
					if (next == null || (!rightToLeft && next.Width + position > maxBounds.Width))
					{
						break;
					}
					if (rightToLeft && vector.X < 0)
					{
						return;
					}
				}
			}

			internal Rectangle PrintTopHeader(Rectangle pageBounds, Graphics graphics, bool printRowSelector)
			{
				Header header = _grid.Headers[0];
				// A missing header has zero height.
				int headerHeight = header != null ? Cysavan.Net.Internal.Helper.GetHeaderHeight(header) : 0;
				Rectangle bounds = pageBounds;
				bounds.Height = headerHeight;
				// A level of -1 gives the indent used for the top header.
				int indent = HierarchicalIndent(-1, printRowSelector);
				if (!_grid._impl.IsRightToLeft)
				{
					bounds.X += indent;
				}
				bounds.Width -= indent;

				if (header == null)
				{
					// Without a header, the available area is returned unchanged.
					return pageBounds;
				}

				IList<Column> columns;
				List<Column> toPrint;
				if (_printedColumns.TryGetValue(header, out columns) && columns != null)
				{
					toPrint = new List<Column>(columns);
				}
				else
				{
					toPrint = new List<Column>();
				}
				// Returns the part of the area below the header, its spacing included.
				return PrintHeaderWithRowSelector(header, null, bounds, pageBounds, graphics, toPrint, printRowSelector);
			}

			/// <summary>
			/// Prints the row's header just above the row when the parent allows sub-headers and
			/// that header has queued columns. Returns the given area shortened by the header's
			/// height, never to a negative height.
			/// </summary>
			internal Rectangle PrintChildHeader(Graphics graphics, Rectangle availableBounds, Rectangle pageBounds, Row row, bool printRowSelector)
			{
				Rectangle result = availableBounds;
				Row parent = row.Parent;
				if (parent != null)
				{
					Header header = row.Header;
					IList<Column> columns;
					if (header != null && parent.node.CanShowSubHeader && _printedColumns.TryGetValue(header, out columns))
					{
						int headerHeight = Cysavan.Net.Internal.Helper.GetHeaderHeight(header);
						Rectangle headerBounds = result;
						headerBounds.Height = headerHeight;
						// The child header is indented to the parent's level, one step left of the
						// row itself.
						int indent = HierarchicalIndent(row.node.RealLevel - 1, printRowSelector);
						if (!IsRightToLeft)
						{
							headerBounds.X = indent;
						}
						// The width runs to the right edge of the available area, whatever the
						// indent.
						headerBounds.Width = availableBounds.Right - indent;
						PrintHeaderWithRowSelector(header, parent, headerBounds, pageBounds, graphics, columns, printRowSelector);
						result.Y += headerHeight;
						result.Height = Math.Max(0, result.Height - headerHeight);
					}
				}
				return result;
			}

			internal Rectangle PrintHeaderWithRowSelector(Header header, Row parentRow, Rectangle bounds, Rectangle pageBounds, Graphics graphics, IList<Column> toPrint, bool printRowSelector)
			{
				Rectangle fullBounds = bounds;
				// The test rectangle is stretched to x=0, so a header whose indent lies left of
				// the page still counts if its selector area is on the page. A header off the page
				// leaves the area unchanged.
				fullBounds.Width += fullBounds.X;
				fullBounds.X = 0;
				if (!fullBounds.IntersectsWith(pageBounds))
				{
					return pageBounds;
				}

				Rectangle headerBounds = bounds;
				// The drawn header excludes the top and bottom spacing; those bands are painted
				// separately as empty space.
				headerBounds.Height -= header.Spacing.Top + header.Spacing.Bottom;
				GridRowSelector rowSelector = _grid.RowSelector;
				int selectorWidth = printRowSelector && rowSelector.Visible ? rowSelector.Width : 0;

				if (header.Spacing.Top > 0)
				{
					Rectangle spaceBounds = new Rectangle(Math.Max(selectorWidth, bounds.X), bounds.Y, bounds.Width, header.Spacing.Top);
					Rectangle clip = Rectangle.Intersect(spaceBounds, pageBounds);
					if (clip.Height > 0 && clip.Width > 0 && graphics != null)
					{
						// The spacing band is painted across the page width to the right of the
						// row selector.
						PaintEmptySpace(new Rectangle(selectorWidth, bounds.Y, pageBounds.Width - selectorWidth, header.Spacing.Top), clip, graphics);
					}
					headerBounds.Y += header.Spacing.Top;
				}

				if (graphics != null)
				{
					PrintHeader(headerBounds, headerBounds, pageBounds, header, parentRow, graphics, toPrint, printRowSelector);
				}

				if (header.Spacing.Bottom > 0)
				{
					Rectangle spaceBounds = new Rectangle(Math.Max(selectorWidth, bounds.X), headerBounds.Bottom, bounds.Width, header.Spacing.Bottom);
					Rectangle clip = Rectangle.Intersect(spaceBounds, pageBounds);
					if (clip.Height > 0 && clip.Width > 0 && graphics != null)
					{
						PaintEmptySpace(new Rectangle(selectorWidth, headerBounds.Bottom, pageBounds.Width - selectorWidth, header.Spacing.Bottom), spaceBounds, graphics);
					}
					// Moves headerBounds onto the bottom spacing band, so the area returned starts
					// below the spacing.
					headerBounds.Y = spaceBounds.Y;
					headerBounds.Height = spaceBounds.Height;
				}

				// Returns the page area under the header. For example, page Y 0 and height 900
				// with the header ending at 60 give Y 60 and height 840.
				pageBounds.Height -= headerBounds.Bottom - pageBounds.Y;
				pageBounds.Y = headerBounds.Bottom;
				return pageBounds;
			}

			internal void PrintHeader(Rectangle bounds, Rectangle clipBounds, Rectangle pageBounds, Header header, Row parentRow, Graphics graphics, IList<Column> columnsToPrint, bool printRowSelector)
			{
				// Focus and row selector images are never printed. Selection is printed only with
				// PrintSelection, a filter only when one is set and not being edited, and the
				// selector only when requested.
				PaintPart parts = PaintPart.All;
				parts &= ~PaintPart.Focus;
				parts &= ~PaintPart.RowSelectorImages;
				if (!_grid.PrintSettings.PrintSelection)
				{
					parts &= ~PaintPart.Selection;
				}
				if (header._impl.Filter == null || header._impl.FilterEditing)
				{
					parts &= ~PaintPart.Filter;
				}
				if (!printRowSelector)
				{
					parts &= ~PaintPart.RowSelector;
				}

				PaintHeaderEventArgs args = new PaintHeaderEventArgs(_grid, header, parentRow, bounds, clipBounds, pageBounds, graphics, _grid._impl.Render, parts,
					new PaintHeaderHandler(headerArgs => PrintGroupPanel(headerArgs, pageBounds)),
					new PaintHeaderHandler(headerArgs => PrintColumnPanel(headerArgs, columnsToPrint, printRowSelector)));

				// The grid's header handler runs first. If it sets Handled, the default painting
				// through the group panel and column panel delegates is skipped.
				if (_grid._paintHeader != null)
				{
					_grid._paintHeader.Invoke(_grid, args);
				}
				if (!args.Handled)
				{
					args.PaintAll();
				}
			}

			internal void PrintGroupPanel(PaintHeaderEventArgs e, Rectangle pageBounds)
			{
				// A group panel is printed only when grouping is enabled and the panel has height.
				// It takes that height from the top of the header.
				if (!e.Header.GroupingEnabled || e.Header.GroupPanelHeight <= 0)
				{
					return;
				}

				Rectangle panelBounds = e.Bounds;
				panelBounds.Height = e.Header.GroupPanelHeight;
				Rectangle clip = Rectangle.Intersect(panelBounds, e.ClipBounds);
				if (clip.Width <= 0 || clip.Height <= 0)
				{
					return;
				}

				PaintPart parts = PaintPart.All;
				// The panel shows either its text, when no columns are grouped, or the grouped
				// column captions, never both.
				if (e.Header.GroupedColumns.Count > 0)
				{
					parts &= ~PaintPart.Text;
				}
				else
				{
					parts &= ~PaintPart.ColumnCaptions;
				}

				Appearance appearance = e.Header._impl.GetFinalGroupPanelAppearance();
				PaintGroupPanelEventArgs args = new PaintGroupPanelEventArgs(_grid, e.Header, e.ParentRow,
					new Cysavan.Net.Internal.ProxyAppearance(appearance, (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
					new TextSettings(Preferences.Grid.GroupPanelTextSettings),
					e.Header.Appearance.GroupPanelTextAlignment,
					Preferences.Grid.GroupPanelText,
					e.Header.Appearance.GroupPanelFont,
					Preferences.Grid.ColumnOnGroupPanelDefaultHeight,
					panelBounds, clip, pageBounds, e.Graphics, parts, _grid._impl.Render);
				_grid.OnPaintGroupPanel(args);
			}

			internal void PrintColumnPanel(PaintHeaderEventArgs e, IList<Column> columnsToPrint, bool printRowSelector)
			{
				bool rightToLeft = _grid._impl.IsRightToLeft;
				Rectangle panelBounds = e.Bounds;
				Rectangle clip = e.ClipBounds;
				// When a group panel is present, the column panel starts below it and the clip is
				// narrowed to match.
				if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
				{
					Rectangle groupPanelBounds = e.Bounds;
					groupPanelBounds.Height = e.Header.GroupPanelHeight;
					panelBounds.Height -= groupPanelBounds.Height;
					panelBounds.Y = groupPanelBounds.Bottom;
					clip = Rectangle.Intersect(clip, panelBounds);
				}

				if (clip.Width <= 0 || clip.Height <= 0)
				{
					return;
				}

				PaintPart parts = PaintPart.All;
				parts &= ~PaintPart.Focus;
				parts &= ~PaintPart.RowSelectorImages;
				if (!_grid.PrintSettings.PrintSelection)
				{
					parts &= ~PaintPart.Selection;
				}

				Rectangle indentBounds = panelBounds;
				// The indent area is one hierarchy step wide: the difference between the indents
				// of two consecutive levels.
				indentBounds.Width = HierarchicalIndent(e.Header.Level + 1, false) - HierarchicalIndent(e.Header.Level, false);
				if (rightToLeft)
				{
					indentBounds.X = e.ClientBounds.Right - HierarchicalIndent(e.Header.Level, printRowSelector);
				}

				// Keeps the indent area clear of a repeated row selector
				if (_grid.PrintSettings.RepeatRowSelector && printRowSelector && _grid.RowSelector.Visible)
				{
					// For example, with a selector width of 30 and an indent at X=10 with width
					// 20, the overlap is 20, which leaves a width of 0 at X=30.
					int selectorWidth = _grid.RowSelector.Width;
					if (!rightToLeft)
					{
						if (indentBounds.X < selectorWidth)
						{
							int overlap = selectorWidth - indentBounds.X;
							indentBounds.Width -= overlap;
							indentBounds.X += overlap;
						}
					}
					else
					{
						int overlap = indentBounds.Right - (e.ClientBounds.Right - selectorWidth);
						if (overlap > 0)
						{
							indentBounds.Width -= overlap;
							indentBounds.X -= overlap;
						}
					}
				}

				Appearance appearance = e.Header.Appearance.ColumnPanel;
				// A theme's column appearance is used only when the header's column panel
				// appearance was not customized.
				if (_theme != null && !e.Header.Appearance.ShouldSerializeColumnPanel())
				{
					appearance = _theme.Renderers.GridRenderer.Appearance.ColumnNormal;
				}

				PaintColumnPanelEventArgs args = new PaintColumnPanelEventArgs(_grid, e.Header, e.ParentRow,
					new Cysavan.Net.Internal.ProxyAppearance(appearance, (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
					indentBounds, panelBounds, default(Rectangle), clip, e.Graphics, _grid._impl.Render, parts,
					new PaintColumnCaptionsHandler(panelArgs => PrintColumnCaptions(panelArgs, columnsToPrint)));
				_grid.OnPaintColumnPanel(args);
			}

			/// <summary>
			/// Places each caption at the span stored by RebuildColumnBounds for the current page.
			/// A column with no stored span is not drawn.
			/// </summary>
			internal void PrintColumnCaptions(PaintColumnPanelEventArgs args, IList<Column> columnsToPrint)
			{
				bool rightToLeft = IsRightToLeft;
				Column column = columnsToPrint.Count > 0 ? columnsToPrint[0] : null;
				int position = rightToLeft ? args.Bounds.Right : args.Bounds.Left;

				for (int i = 0; column != null && i < columnsToPrint.Count; i++)
				{
					Header.Impl.XVector vector;
					_printingBounds.TryGetValue(column, out vector);
					if (vector != null && vector.Width > 0)
					{
						// The span is made relative to the panel to track the end of the last
						// caption. The caption rectangle then adds the panel X back.
						vector = new Header.Impl.XVector(vector.X - args.Bounds.Left, vector.Width);
						position = rightToLeft ? vector.X : vector.X + vector.Width;

						Rectangle captionBounds = args.Bounds;
						captionBounds.X = vector.X + args.Bounds.X;
						captionBounds.Width = vector.Width;

						Rectangle visibleClip = Rectangle.Intersect(captionBounds, args.ClipBounds);
						if (visibleClip.Width > 0 && visibleClip.Height > 0)
						{
							PaintPart parts = PaintPart.All;
							parts &= ~PaintPart.Borders;
							parts &= ~PaintPart.Focus;
							parts &= ~PaintPart.RowSelectorImages;
							if (!_grid.PrintSettings.PrintSelection)
							{
								parts &= ~PaintPart.Selection;
							}

							Appearance appearance = column.Appearance.GetFinalCaptionAppearance();
							Cysavan.Net.Internal.ProxyAppearance captionColor = (object)column.Appearance.CaptionColor as Cysavan.Net.Internal.ProxyAppearance;
							// An explicitly set caption color overrides the computed caption
							// appearance.
							if (captionColor != null && captionColor.SetterCalled)
							{
								appearance = captionColor;
							}

							if (column.impl.MergedColumn != null)
							{
								// For a merged column, the caption is pushed below the merged
								// band, keeping only the remaining height.
								int height = Math.Max(0, captionBounds.Height - column.impl.MergedColumn.Height);
								captionBounds.Y += captionBounds.Height - height;
								captionBounds.Height = height;
							}

							PaintColumnCaptionEventArgs captionArgs = new PaintColumnCaptionEventArgs(_grid, args.Header, column,
								new Cysavan.Net.Internal.ProxyAppearance(appearance, (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
								new Cysavan.Net.Internal.ProxyTextSettings(column.Appearance.CaptionTextSettings, null),
								column.Appearance.CaptionTextAlignment,
								new Cysavan.Net.Internal.ProxyImageSettings(column.Appearance.CaptionImageSettings, null),
								column.Name, column.CaptionImage, column.Appearance.CaptionFont,
								captionBounds, captionBounds, captionBounds, args.Graphics, parts, args.Render);
							_grid.OnPaintColumnCaption(captionArgs);
						}
					}
					else if (vector != null && args.ClipBounds.Right < vector.X)
					{
						return;
					}

					column = i + 1 < columnsToPrint.Count ? columnsToPrint[i + 1] : null;
					int nextWidth = column != null ? column.Width : 0;
					// Stops before a next column that would run past the panel edge, in either
					// direction.
					if (!rightToLeft && position + nextWidth > args.Bounds.Right)
					{
						break;
					}
					if (rightToLeft && position - nextWidth < args.Bounds.Left)
					{
						return;
					}
				}
			}

			internal void PrintGroupRow(Row row, Rectangle rowBounds, Rectangle clipBounds, Rectangle pageBounds, Graphics graphics, bool printRowSelector)
			{
				PaintPart parts = PaintPart.All;
				parts &= ~PaintPart.Focus;
				parts &= ~PaintPart.RowSelectorImages;
				if (!_grid.PrintSettings.PrintSelection)
				{
					parts &= ~PaintPart.Selection;
				}
				// Horizontal lines are drawn on group rows when the grid's appearance enables
				// them.
				if (_grid.Appearance.HorizontalLines)
				{
					parts |= PaintPart.HorizontalLines;
				}
				if (!printRowSelector)
				{
					parts &= ~PaintPart.RowSelector;
				}

				Header header = row.Header;
				// Only group rows have a group accessor; for other rows the caption text is empty
				// and the group value is null.
				Cysavan.Net.Internal.GroupDataAccessor accessor = row.IsGroup ? row.DataAccessor as Cysavan.Net.Internal.GroupDataAccessor : null;
				StringBuilder text = new StringBuilder();
				Column groupColumn = null;
				if (header != null && accessor != null)
				{
					// The grouping column is found on the row's header by the accessor's group id.
					// The caption is built from its name and this row's text for it, with null
					// text becoming empty.
					groupColumn = header[accessor.GroupId];
					if (groupColumn != null)
					{
						string value = row[groupColumn].Text;
						text.AppendFormat(BabelEncrypt.DecryptString("", 62181), groupColumn.Name, value ?? string.Empty);
					}
				}

				Appearance selectorAppearance = Cysavan.Net.Internal.Helper.GetRowSelectorAppearance(_grid, row.RowSelectorBounds);
				PaintGroupRowEventArgs args = new PaintGroupRowEventArgs(_grid, row, _grid._impl.Render.DefaultFont,
					new Cysavan.Net.Internal.ProxyAppearance(row.Appearance, (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
					new Cysavan.Net.Internal.ProxyAppearance(selectorAppearance, (Cysavan.Net.Internal.ProxyAppearance.CallBack)null),
					rowBounds, clipBounds, pageBounds, graphics, _grid._impl.Render, parts,
					_grid.Appearance.GroupRowsImageSettings, _grid.Appearance.GroupRowsTextSettings, _grid.Appearance.GroupRowsTextAlignment,
					null, text.ToString(), false, groupColumn, accessor != null ? accessor.GroupValue : null);
				_grid.OnPaintGroupRow(args);
			}
		}
	}
}
