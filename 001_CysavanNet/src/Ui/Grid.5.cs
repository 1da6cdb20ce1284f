/*
 * Holds the internal state behind the Grid control: the constructor builds the scroll manager,
 * header collection, fixed and scrollable contexts and the layout that joins them, and the Fire
 * methods pass internal changes on to the Grid's On methods. Timed cell highlighting lives in two
 * dictionaries keyed by a cell key made from the row node and column key. UpdateHighlight writes
 * the main dictionary, UpdateHighlightVisibleContainer tracks which highlighted cells are on
 * screen, and two timers repaint those cells and purge expired entries. PaintBounds paints the top
 * header, then walks the scrollable rows from the top of the clip area, painting child headers,
 * rows, hierarchy lines and an optional watermark. When the license check returns an error
 * message, it paints that message instead.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Threading;
using Cursors = System.Windows.Forms.Cursors;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace Cysavan.Net.Ui
{
	public partial class Grid : Control, ISupportInitialize
	{
		internal sealed partial class Impl : IDisposable
		{
			#region Constants

			internal const int separatorWidth = 4;

			#endregion

			#region Fields

			/// <summary>
			/// Repaints the highlighted cells that are on screen. UpdateHighlightVisibleContainer
			/// starts it with Highlighting.RefreshInterval and stops it once no visible highlighted
			/// cell remains.
			/// </summary>
			internal Timer invalidateTimer = new Timer();

			// Custom Classes and Containers
			internal GridNavigarion gridNavigarion;
			internal GridRowSelector gridRowSelector;
			internal GridSort gridSort;
			internal GridHierarchy gridHierarchy;
			internal GridHighlighting gridHighlighting;
			internal GridTooltips _tooltips;
			internal GridHitTests hitTests;
			internal GridAppearance gridAppearance;

			/// <summary>
			/// Maps a cell key from KeyBuilder.GetCellKey to the highlight's end time, interval and
			/// color. An expired entry is dropped either by RemainingHighlight when it is queried
			/// or by the clean timer tick.
			/// </summary>
			private readonly Dictionary<long, Grid.Impl.HighlightInfo> highlightContainer = new Dictionary<long, Grid.Impl.HighlightInfo>();
			/// <summary>
			/// The highlighted cells that had a non-empty visible area at their last update. A
			/// non-empty set keeps invalidateTimer running.
			/// </summary>
			private readonly Dictionary<long, Cell> highlightVisibleCells = new Dictionary<long, Cell>();

			//  Flags
			internal bool illegalLicenseInvalidated;
			private bool paintFocus = true;

			private FocusMode focusMode;

			internal GridFocus gridFocus;
			internal EventHandler<FocusedRowEventArgs> internalFocusedRowChanged;
			internal EventHandler<EventArgs> internalFocusModeChanged;

			internal Cell editingCell;
			internal GridEditInPlace editInPlace;

			internal WindowsFormsEditorService editorService;

			internal bool startNotificationSent;
			internal bool internalEditEnabled = true;
			internal System.Drawing.Rectangle[] internalClipBounds;

			private SafeNativeMethods.RegionData rgnData;

			private readonly Grid.GridMouseManager gridMouseManager;
			private readonly PrivateContext fixedContext;
			private readonly GridLayout gridLayout;
			private readonly PrivateContext scrollableContext;
			private readonly Grid grid;
			private readonly HeaderCollection headerCollection;
			private readonly ScrollManager scrollManager;
			private IFilter filter;

			internal static readonly ConvertibleValueEditor defaultStringEditor = new ConvertibleValueEditor();
			// Kept for the life of the process: the registered window class calls it.
			private static readonly NativeUnsafeMethods.WndProc customWndProc = CustomWndProc;

			private IRender render = GDIPlusRender.Instance;
			private readonly PropertyAppearance cellAppearance = new PropertyAppearance();
			private readonly PropertyAppearance cellAppearanceInRows = new PropertyAppearance();
			private Color focusColor = Preferences.Grid.FocusColor;
			private Color selectionColor = Preferences.Grid.SelectionColor;
			private readonly PropertyCells cells = new PropertyCells();
			private readonly PropertyRows rows = new PropertyRows();
			private Grid.Impl.NavigationMode navigationMode = Grid.Impl.NavigationMode.Default;
			private MouseWheelBehaviour mouseWheelBehaviour = MouseWheelBehaviour.Scroll;
			private readonly PropertyContainer<object> rowTags = new PropertyContainer<object>();

			// Data binding
			private BindingManagerBase _bindingManager;
			private Grid.Impl.DataSourceRowInserterAccessor _dataInserter;
			private object _dataSource;
			private ISupportInitializeNotification _dataSourceNotification;
			internal bool _initializing;
			internal BindingContext _internalBindingContext;
			private bool _newDataAdding;
			private bool _preventAdding;
			private bool _preventChangeFocus;
			private bool _preventClearSelection;
			private readonly IDictionary<IDataAccessor, int> _dataReverseIndexes = new Dictionary<IDataAccessor, int>();
			private readonly IList<IDataAccessor> _dataRows = new List<IDataAccessor>();
			private readonly IDictionary<IDataAccessor, Node> _nodeMapper = new Dictionary<IDataAccessor, Node>();
			internal bool _allowEdit = true;
			internal bool _allowNew = true;
			internal bool _allowRemove = true;
			private string _dataMember = string.Empty;
			private int _lastAddedIndex = -1;

			// Selection
			internal GridSelection gridSelection;
			private int selectionVersion;
			private List<Node> sortedSelection;
			private bool sortSelection;
			private readonly Dictionary<Node, Node> fullSelection = new Dictionary<Node, Node>();
			private readonly Dictionary<Node, Node> visibleSelection = new Dictionary<Node, Node>();
			internal bool multiSelectionEnabled = true;
			internal bool selectionEnabled = true;

			#endregion

			#region Constructors and Destructor

			/// <summary>
			/// Runs once, before the first Impl is created. It asks GetClassInfoEx whether the
			/// window class is already known for this module's instance and calls RegisterClassEx
			/// only when that lookup fails. The same DecryptString call supplies the name for both
			/// the lookup and the registration. The result of RegisterClassEx is not checked.
			/// </summary>
			static Impl()
			{
				IntPtr instance = Marshal.GetHINSTANCE(typeof(Grid).Module);
				var windowClass = new NativeUnsafeMethods.WNDCLASSEX();
				windowClass.cbSize = Marshal.SizeOf(typeof(NativeUnsafeMethods.WNDCLASSEX));
				if (!NativeUnsafeMethods.GetClassInfoEx(instance, BabelEncrypt.DecryptString("", 60193), ref windowClass))
				{
					windowClass.style = 11;
					windowClass.lpfnWndProc = customWndProc;
					windowClass.cbClsExtra = 0;
					windowClass.cbWndExtra = 0;
					windowClass.hInstance = instance;
					windowClass.hIcon = IntPtr.Zero;
					windowClass.hCursor = Cursors.Arrow.Handle;
					windowClass.lpszMenuName = null;
					windowClass.lpszClassName = BabelEncrypt.DecryptString("", 60193);
					NativeUnsafeMethods.RegisterClassEx(ref windowClass);
				}
			}

			public Impl(Grid grid)
			{
				this.grid = grid;
				gridAppearance = new GridAppearance(this);
				// Reading grid.Handle forces the control's window handle to exist, because the
				// scroll manager is built around it. The header collection needs the scroll
				// manager, and the layout needs both contexts, so this order must hold.
				scrollManager = new ScrollManager(grid.Handle);
				headerCollection = new HeaderCollection(grid, scrollManager);
				headerCollection.impl.WidthChanged += OnHeaderWidthChanged;
				fixedContext = new PrivateContext(grid, headerCollection, DispatcherProvider.Dispatcher);
				// The fixed context gets no layout. Only the scrollable context is given the
				// ScrollableLayout that GridLayout later combines with it.
				fixedContext.Initialize(null);
				scrollableContext = new PrivateContext(grid, headerCollection, DispatcherProvider.Dispatcher);
				var scrollableLayout = new ScrollableLayout(scrollableContext, scrollManager, DispatcherProvider.Dispatcher);
				scrollableContext.Initialize(scrollableLayout);
				gridLayout = new GridLayout(headerCollection, fixedContext, scrollableContext, scrollableLayout, grid);
				this.gridMouseManager = new Grid.GridMouseManager(grid);
				scrollManager.HorizontalScrollChanged += (a, e) => grid.Invalidate(false);
				// Layout invalidations can still arrive after the grid is disposed, so they are
				// forwarded only while it is alive. Passing false repaints the grid itself and not
				// its child controls.
				scrollableLayout.Invalidated += (sender, e) => { if (!grid.IsDisposed)
																	 grid.Invalidate(e.InvalidRect, false); };
				invalidateTimer.Tick += OnInvalidateTimerTick;
				invalidateCleanTimer.Tick += OnInvalidateCleanTimerTick;

				gridSelection = new GridSelection(grid);

				gridFocus = new GridFocus(grid);

				// Under a debugger the license is refreshed and checked in debugger mode; the
				// message returned here is discarded.
				if (Debugger.IsAttached)
				{
					GridLicense.Instance.Refresh();
					GridLicense.Instance.GetErrorMessage(LicenseCheckMode.Debugger);
				}
			}

			#endregion

			#region Methods

			#region General

			/// <summary>
			/// Each Fire method below forwards to the matching On method of the owning Grid. A few
			/// of them update internal state first so that handlers see the new state.
			/// </summary>
			internal void FireRowAppearanceChanged(Row row)
			{
				grid.OnRowAppearanceChanged(row);
			}

			internal void FireRowHeightChanged(Row row)
			{
				grid.OnRowHeightChanged(row);
			}

			internal void FireRowVisibilityChanged(Row row)
			{
				grid.OnRowVisibilityChanged(row);
			}

			internal void FireRowExpansionChanged(Row row)
			{
				grid.OnRowExpansionChanged(row);
			}

			internal void FireSelectionChanged(Row row)
			{
				grid.OnSelectionChanged(row);
			}

			internal void FireRowAdded(Row row)
			{
				grid.OnRowAdded(row);
			}

			internal void FireRowRemoving(Row row)
			{
				grid.OnRowRemoving(row);
			}

			internal void FireRowRemoved(Row row)
			{
				grid.OnRowRemoved(row);
			}

			internal void FireRowMoved(Row row)
			{
				grid.OnRowMoved(row);
			}

			internal void FireInvalidated(Rectangle rectangle)
			{
				grid.OnInvalidated(new InvalidateEventArgs(rectangle));
			}

			internal void FireRowUpdated(Row row, IDataField field)
			{
				grid.OnRowUpdated(row, field);
			}

			#endregion General

			#region Cell

			internal void FireCellClicking(Cell cell)
			{
				grid.OnCellClicking(cell);
			}

			internal void FireCellClicked(Cell cell)
			{
				grid.OnCellClicked(cell);
			}

			internal void FireCellEnter(Cell cell)
			{
				grid.OnCellEnter(cell);
			}

			internal void FireCellLeave(Cell cell)
			{
				grid.OnCellLeave(cell);
			}

			internal void FireCellAppearanceChanged(Cell cell)
			{
				grid.OnCellAppearanceChanged(cell);
			}

			internal void FireCellImageChanged(Cell cell)
			{
				grid.OnCellImageChanged(cell);
			}

			internal void FireCellFormatChanged(Cell cell)
			{
				grid.OnCellFormatChanged(cell);
			}

			internal void FireCellBeginEdit(Cell cell, StartEditReason reason, System.Drawing.Design.UITypeEditor editor,
										   System.Drawing.Point location)
			{
				grid.OnCellBeginEdit(cell, reason, editor, location);
			}

			internal void FireCellEndEdit(Cell cell, StopEditReason reason, System.Drawing.Design.UITypeEditor editor)
			{
				grid.OnCellEndEdit(cell, reason, editor);
			}

			internal System.Drawing.Design.UITypeEditor FireCellEditor(Cell cell,
																	   System.Drawing.Design.UITypeEditor editor)
			{
				editor = grid.OnCellEditor(cell, editor);
				return editor;
			}

			#endregion Cell

			#region Header and Column

			internal void FireHeaderAdded(Header header)
			{
				grid.OnHeaderAdded(header);
			}

			internal void FireHeaderRemoving(Header header)
			{
				grid.OnHeaderRemoving(header);
			}

			internal void FireHeaderRemoved(Header header)
			{
				grid.OnHeaderRemoved(header);
			}

			internal void FireHeaderVisibilityChanged(Header header)
			{
				grid.OnHeaderVisibilityChanged(header);
			}

			internal void FireHeaderHeightChanged(Header header)
			{
				// The header layout is rebuilt before the event is raised, so handlers already see
				// the new header height.
				headerCollection.impl.FireRebuildLayout();
				grid.OnHeaderHeightChanged(header);
			}

			internal void FireGroupingChanged(Header header)
			{
				// The group collection is refreshed first, then group state is updated recursively
				// from the root before handlers run.
				scrollableContext.UpdateGroupsCollection();
				scrollableContext.Root.UpdateGroupRecurcively();
				grid.OnGroupingChanged(header);
			}

			internal void FireColumnAdded(Column column)
			{
				grid.OnColumnAdded(column);
			}

			internal void FireColumnRemoving(Column column)
			{
				grid.OnColumnRemoving(column);
			}

			internal void FireColumnRemoved(Column column)
			{
				grid.OnColumnRemoved(column);
			}

			internal void FireColumnAppearanceChanged(Column column)
			{
				grid.OnColumnAppearanceChanged(column);
			}

			internal void FireColumnWidthChanged(Column column)
			{
				grid.OnColumnWidthChanged(column);
			}

			internal void FireColumnVisibilityChanged(Column column)
			{
				grid.OnColumnVisibilityChanged(column);
			}

			internal void FireColumnMoving(Column column)
			{
				grid.OnColumnMoving(column);
			}

			internal void FireColumnMoved(Column column)
			{
				grid.OnColumnMoved(column);
			}

			#endregion Header and Column

			#region Sort

			internal void FireSortChanged()
			{
				// Both contexts and the layout react to the new sort before the public event is
				// raised.
				scrollableContext.SortChanged();
				fixedContext.SortChanged();
				gridLayout.SortChanged();
				grid.OnSortChanged();
			}

			#endregion Sort

			#region Row Selector

			internal void FireAppearanceRowSelectorChanged()
			{
				grid.Invalidate(false);
			}

			#endregion Row Selector

			#region Highlight

			internal System.Drawing.Color GetHighlightColor(long key)
			{
				// Gives Color.Empty when the key has no entry. The entry's expiry is not checked
				// here.
				System.Drawing.Color color = System.Drawing.Color.Empty;
				Grid.Impl.HighlightInfo info;

				if (highlightContainer.TryGetValue(key, out info))
					color = info.Color;

				return color;
			}

			/// <summary>
			/// Ignores cells that have no row or column. With a positive interval and highlighting
			/// enabled, the entry gets EndTime = now + interval and replaces any earlier entry for
			/// the key; a 2-second interval set at time T ends at T+2s. A zero or negative
			/// interval, or disabled highlighting, removes the entry. The visible set is then
			/// updated, the cell is repainted, and the clean timer is brought in line.
			/// </summary>
			internal void UpdateHighlight(Cell cell, TimeSpan interval, Color color)
			{
				if (cell.row != null && cell.column != null)
				{
					var key = KeyBuilder.GetCellKey(cell.row.node, cell.column.impl.key);

					if (interval.TotalMilliseconds > 0 && grid.Highlighting.Enabled)
					{
						var time = DateTime.UtcNow + interval;
						if (highlightContainer.ContainsKey(key))
							highlightContainer[key] = new Grid.Impl.HighlightInfo(time, interval, color);
						else
							highlightContainer.Add(key, new Grid.Impl.HighlightInfo(time, interval, color));
					}
					else
						highlightContainer.Remove(key);

					UpdateHighlightVisibleContainer(cell);

					cell.Invalidate();

					this.UpdateHighlightCleanTimer();
				}
			}

			/// <summary>
			/// Keeps the clean timer running exactly while at least one highlight entry exists.
			/// </summary>
			private void UpdateHighlightCleanTimer()
			{
				if (this.highlightContainer.Count > 0)
				{
					if (!this.invalidateCleanTimer.Enabled)
						this.invalidateCleanTimer.Start();
				}
				else if (this.invalidateCleanTimer.Enabled)
					this.invalidateCleanTimer.Stop();
			}

			/// <summary>
			/// Returns EndTime minus now, or zero when the cell has no row, column or entry. This
			/// method has side effects: an expired entry is removed from both dictionaries, the
			/// cell is repainted and the clean timer is brought in line, so the result is never
			/// negative.
			/// </summary>
			internal TimeSpan RemainingHighlight(Cell cell)
			{
				TimeSpan timeSpan = TimeSpan.Zero;
				if (cell.row != null && cell.column != null)
				{
					var key = KeyBuilder.GetCellKey(cell.row.node, cell.column.impl.key);
					Grid.Impl.HighlightInfo info;
					if (highlightContainer.TryGetValue(key, out info))
					{
						timeSpan = info.EndTime - DateTime.UtcNow;
						if (timeSpan <= TimeSpan.Zero)
						{
							timeSpan = TimeSpan.Zero;
							highlightContainer.Remove(key);
							highlightVisibleCells.Remove(key);
							cell.Invalidate();
							this.UpdateHighlightCleanTimer();
						}
					}
				}
				return timeSpan;
			}

			internal TimeSpan TotalHighlightInterval(Cell cell)
			{
				// Uses the entry's own interval when it is zero or positive. Otherwise, or when
				// there is no entry, it falls back to the grid-wide Highlighting.Interval.
				TimeSpan interval = grid.Highlighting.Interval;
				if (cell.row != null && cell.column != null)
				{
					var key = KeyBuilder.GetCellKey(cell.row.node, cell.column.impl.key);
					Grid.Impl.HighlightInfo info;
					if (highlightContainer.TryGetValue(key, out info))
						interval = info.Interval >= TimeSpan.Zero ? info.Interval : interval;
				}
				return interval;
			}

			/// <summary>
			/// A cell with remaining highlight time is kept in the visible set only while both its
			/// visible width and height are positive. Once the time is zero, a cell still in the
			/// set is repainted once to clear the highlight and is then dropped.
			/// </summary>
			internal void UpdateHighlightVisibleContainer(Cell cell)
			{
				if (cell.row != null && cell.column != null)
				{
					var key = KeyBuilder.GetCellKey(cell.row.node, cell.column.impl.key);

					// RemainingHighlight may already have removed an expired key from the visible
					// set. In that case the cleanup branch finds nothing to do.
					if (!RemainingHighlight(cell).Equals(TimeSpan.Zero))
					{
						// update
						Rectangle bounds = cell.VisibleBounds;
						if (highlightVisibleCells.ContainsKey(key))
						{
							if (bounds.Height <= 0 || bounds.Width <= 0)
								highlightVisibleCells.Remove(key);
							else
								highlightVisibleCells[key] = cell;
						}
						else if (bounds.Height > 0 && bounds.Width > 0)
							highlightVisibleCells.Add(key, cell);
					}
					else if (highlightVisibleCells.ContainsKey(key))
					{
						// clean
						highlightVisibleCells[key].Invalidate();
						highlightVisibleCells.Remove(key);
					}
				}

				if (highlightVisibleCells.Count > 0)
				{
					if (!invalidateTimer.Enabled)
					{
						// The interval is read only when the timer starts, so a later change to
						// RefreshInterval applies after the next restart. The cast drops
						// fractional milliseconds, and the Windows Forms Timer rejects intervals
						// below 1, so RefreshInterval must be at least one millisecond.
						invalidateTimer.Interval = (int)grid.Highlighting.RefreshInterval.TotalMilliseconds;
						invalidateTimer.Start();
					}
				}
				else if (invalidateTimer.Enabled)
					invalidateTimer.Stop();
			}

			private void OnInvalidateTimerTick(object sender, EventArgs e)
			{
				if (highlightVisibleCells.Count > 0)
				{
					// Iterates over a copy, because UpdateHighlightVisibleContainer can remove
					// entries, and changing a Dictionary while enumerating it throws.
					IList<Cell> list = new List<Cell>(highlightVisibleCells.Values);

					foreach (Cell item in list)
					{
						// With Fading, every tick repaints each visible cell so its color can
						// change over time. Without it, a cell is repainted only when its
						// highlight ends.
						if (grid.Highlighting.Fading)
							item.Invalidate();
						UpdateHighlightVisibleContainer(item);
					}
				}
			}

			internal System.Windows.Forms.Timer invalidateCleanTimer = new System.Windows.Forms.Timer();

			/// <summary>
			/// Collects the expired keys first and removes them afterwards, since removing during
			/// the foreach would throw. It touches only highlightContainer; visible cells are
			/// repainted and dropped through the invalidateTimer path.
			/// </summary>
			private void OnInvalidateCleanTimerTick(object sender, EventArgs e)
			{
				if (this.highlightContainer.Count > 0)
				{
					List<long> keysForClean = new List<long>();
					DateTime now = DateTime.UtcNow;

					foreach (var item in this.highlightContainer)
					{
						Grid.Impl.HighlightInfo info = item.Value;
						TimeSpan timeSpan = info.EndTime - now;
						if (timeSpan <= TimeSpan.Zero)
							keysForClean.Add(item.Key);
					}

					foreach (var item in keysForClean)					
							this.highlightContainer.Remove(item);					
				}

				this.UpdateHighlightCleanTimer();

			}

			#endregion Highlight

			#region Painting

			internal void PaintBounds(Rectangle clipBounds, Graphics graphics)
			{
				// An empty error message selects normal painting. Any message replaces the grid's
				// content with the error text in the else branch.
				if (string.IsNullOrEmpty(GridLicense.Instance.GetErrorMessage()))
				{
					String watermarkText = GridLicense.Instance.GetWatermarkText();

					// PaintTopHeader returns the clip bounds to use for the rest of the painting,
					// unchanged when there is no header.
					clipBounds = PaintTopHeader(clipBounds, graphics);
					Rectangle dataRowsRect = Rectangle.Intersect(this.GridLayout.ScrollableLayout.Bounds, clipBounds);
					if (dataRowsRect.Height > 0 && dataRowsRect.Width > 0)
					{
						Node currentNode;
						// HitTest returns the node whose row covers the current top Y, and each
						// pass then moves that top to the row's bottom. For example, with Y=100,
						// Height=300 and a row bottom of 140, the loop continues with Y=140 and
						// Height=260. It stops when no row is hit or no height is left.
						while ((currentNode = this.GridLayout.ScrollableLayout.HitTest(dataRowsRect.Y)) != null)
						{
							Row row = currentNode.Row;
							Rectangle bounds = row.Bounds;
							// A gap between the current top and a child row's top is where that
							// row's sub-header goes, so it is painted there.
							if (dataRowsRect.Y < bounds.Y && row.Parent != null)
							{
								PaintChildHeader(graphics, bounds, clipBounds, row);
							}

							// The row rectangle is stretched to start at X=0 so the area left of
							// the row bounds is included in the clip test.
							Rectangle intersectBounds = bounds;
							intersectBounds.Width += intersectBounds.X;
							intersectBounds.X = 0;
							intersectBounds.Intersect(dataRowsRect);
							if (intersectBounds.Width > 0 && intersectBounds.Height > 0)
							{
								PaintRow(row, bounds, intersectBounds, graphics);
							}

							dataRowsRect.Height -= bounds.Bottom - dataRowsRect.Top;
							dataRowsRect.Y = bounds.Bottom;

							if (dataRowsRect.Height <= 0)
								break;
						}

						// Ancestors of the first visible row get their hierarchy lines too, so
						// lines from parents scrolled above the view still appear. The loop then
						// covers each row from VerticalPosition up to BottomVisibleIndex.
						Row generallyParentRow = grid.Rows[this.ScrollManager.VerticalPosition];
						generallyParentRow = generallyParentRow != null ? generallyParentRow.Parent : null;
						for (; generallyParentRow != null; generallyParentRow = generallyParentRow.Parent)
							PaintHierarchicalLines(generallyParentRow, clipBounds, graphics);

						for (int i = this.ScrollManager.VerticalPosition;
							 i < grid.Rows.Count && i <= this.GridLayout.ScrollableLayout.BottomVisibleIndex; i++)
							PaintHierarchicalLines(grid.Rows[i], clipBounds, graphics);
					}

					// The watermark is drawn in the bottom-right corner of the client area in a
					// bold dialog font.
					if (!string.IsNullOrEmpty(watermarkText))
					{
						using (Font font = new Font(SystemFonts.DialogFont, FontStyle.Bold))
						using (StringFormat format = new StringFormat())
						{
							format.Alignment = StringAlignment.Far;
							format.LineAlignment = StringAlignment.Far;
							graphics.DrawString(watermarkText,
								font, Brushes.Brown, grid.ClientRectangle,
								format);
						}
					}
				}
				else
				{
					// The first time an error is seen, the whole grid is invalidated once, so all
					// of it is repainted in the error view and not only the current clip.
					if (!illegalLicenseInvalidated)
					{
						illegalLicenseInvalidated = true;
						grid.Invalidate(false);
					}

					graphics.FillRectangle(Brushes.White, clipBounds);
					using (StringFormat format = new StringFormat())
					using (Font font = new Font(BabelEncrypt.DecryptString("", 63125), 10f))
					{
						var text = new System.Text.StringBuilder();
						text.AppendFormat(GridLicense.Instance.GetErrorMessage());
						text.AppendLine();
						text.AppendLine();
						// The user name and key lines are added only when at least one of them is
						// non-empty. A null value prints as empty.
						if (!string.IsNullOrEmpty(GridLicense.GetUserName())
							||
							!string.IsNullOrEmpty(GridLicense.GetLicenseKey()))
						{
							text.AppendFormat(BabelEncrypt.DecryptString("", 63546),
								GridLicense.GetUserName() ?? string.Empty);
							text.AppendLine();
							text.AppendFormat(BabelEncrypt.DecryptString("", 60363),
								GridLicense.GetLicenseKey() ?? string.Empty);
							text.AppendLine();
							text.AppendLine();
						}
						text.AppendLine();
						text.AppendFormat(BabelEncrypt.DecryptString("", 59797));
						format.Trimming = StringTrimming.Word;

						// The text box starts 10 pixels below the top of the client area and is
						// shortened by the same amount.
						var rect = grid.ClientRectangle;
						rect.Y += 10;
						rect.Height -= 10;
						graphics.DrawString(text.ToString(), font, Brushes.Black, rect, format);
					}
				}
			}

			/// <summary>
			/// Only Headers[0] is painted here. Its bounds span the client width, minus the
			/// hierarchical indent for level -1, at the header's own height.
			/// </summary>
			internal Rectangle PaintTopHeader(Rectangle clipBounds, Graphics graphics)
			{
				Header header = grid.Headers[0];

				int height = header != null ? Helper.GetHeaderHeight(header) : 0;
				Rectangle headerBounds = grid.ClientRectangle;
				headerBounds.Height = height;

				int headerIndent = PaintHelper.HierarchicalIndent(grid, -1);
				headerBounds.X += headerIndent;
				headerBounds.Width -= headerIndent;
				return header == null
					? clipBounds
					: PaintHeaderWithRowSelector(header, null, headerBounds, clipBounds, graphics);
			}

			/// <summary>
			/// Paints a row's sub-header directly above the row, at rowBounds.Y minus the header
			/// height. This happens only when the row has a parent and the parent's node allows
			/// sub-headers. The header is indented for level Level-1.
			/// </summary>
			internal void PaintChildHeader(Graphics graphics, Rectangle rowBounds, Rectangle clipBounds, Row row)
			{
				var parent = row.Parent;
				if (parent != null)
				{
					Header header = row.Header;
					if (header != null && parent.node.CanShowSubHeader)
					{
						var columns = header.VisibleColumns;

						foreach (Column column in columns)
						{
							// A pending auto-adjust on a visible column is applied once and then
							// reset to None. This happens before the height is measured, so the
							// painted widths are current.
							if (!column.impl.adjustType.Equals(Column.Impl.AdjustType.None))
							{
								column.Adjust(column.impl.adjustType.Equals(Column.Impl.AdjustType.CellsAndCaptions), true);
								column.impl.adjustType = Column.Impl.AdjustType.None;
							}
						}

						int height = Helper.GetHeaderHeight(header);
						Rectangle headerBounds = grid.ClientRectangle;
						headerBounds.Y = rowBounds.Y - height;
						headerBounds.Height = height;

						int headerIndent = PaintHelper.HierarchicalIndent(grid, row.Level - 1);
						headerBounds.X += headerIndent;
						headerBounds.Width -= headerIndent;
						PaintHeaderWithRowSelector(header, parent, headerBounds, clipBounds, graphics);

					}
				}
			}

			/// <summary>
			/// Builds the event arguments and passes them to paintHeaderHandler first. A handler
			/// that sets Handled replaces the default PaintAll.
			/// </summary>
			internal void PaintHeader(Rectangle bounds, Rectangle clipBounds, Header header, Row parentRow, Graphics graphics)
			{
				PaintHeaderEventArgs e = new PaintHeaderEventArgs(
						grid, header, parentRow, bounds, clipBounds, graphics, grid.impl.Render,
						PaintPart.All);

				if (grid.paintHeaderHandler != null)
					grid.paintHeaderHandler.Invoke(grid, e);

				if (!e.Handled)
					e.PaintAll();
			}

			internal void PaintGroupPanel(PaintHeaderEventArgs e)
			{
				// Paints only when grouping is on, the panel height is positive and the panel
				// overlaps the clip area.
				if (e.Header.GroupingEnabled && e.Header.GroupPanelHeight > 0)
				{
					Rectangle groupPanelBounds = e.Bounds;
					groupPanelBounds.Height = e.Header.GroupPanelHeight;
					Rectangle groupPanelClipBounds = Rectangle.Intersect(groupPanelBounds, e.ClipBounds);
					if (groupPanelClipBounds.Width > 0 && groupPanelClipBounds.Height > 0)
					{
						PaintPart part = PaintPart.All;
						if (e.Header.GroupedColumns.Count > 0)
						{
							// When All contains the Text bit, part ^ Text clears that bit and the
							// AND keeps the rest. So with grouped columns the placeholder text is
							// skipped, and without any the column captions are skipped instead.
							part &= part ^ PaintPart.Text;
						}
						else
						{
							part &= part ^ PaintPart.ColumnCaptions;
						}

						PaintGroupPanelEventArgs pgpe = new PaintGroupPanelEventArgs(
							grid, e.Header, e.ParentRow,
							new ProxyAppearance(e.Header.Appearance.GroupPanel, null), new TextSettings(Preferences.Grid.GroupPanelTextSettings),
							e.Header.Appearance.GroupPanelTextAlignment,
							Preferences.Grid.GroupPanelText,
							e.Header.Appearance.GroupPanelFont,
							Preferences.Grid.ColumnOnGroupPanelDefaultHeight,
							groupPanelBounds, groupPanelClipBounds,
							e.Graphics, part,
							grid.impl.Render);

						grid.OnPaintGroupPanel(pgpe);
					}
				}
			}

			#endregion

			#endregion
		}
	}
}
