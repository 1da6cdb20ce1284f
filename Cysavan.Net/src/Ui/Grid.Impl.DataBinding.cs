/*
 * Connects the grid's internal implementation to WinForms data binding and keeps its selection
 * state. RebuildContent turns a data source into Node.BindingListHandler objects under the
 * scrollable root. UpdateBindingListAddHandler then may install a BindingListAddHandler, which
 * docks an add-new-row indicator at the bottom. When the source is a BindingSource, its
 * CurrencyManager and the focused row are kept in step both ways by OnCurrentChanged and
 * ChangeCurrent, and the _currentChanging flag stops each direction from echoing back. Selection
 * is kept in a visible dictionary and a full dictionary, plus a lazily built list whose cache is
 * dropped and whose version counter rises on each visible change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Timers;

using System.Collections;
using System.Security.Cryptography;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Threading;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;

using Cysavan.Net.Theming;

using System.Diagnostics.CodeAnalysis;
using Cysavan.Net.Data;
namespace Cysavan.Net.Ui
{
	/// <summary>
	/// A powerful hierarchical event-driven .Net control with ultimate performance.
	/// </summary>
    public partial class Grid : Control, ISupportInitialize
	{
		internal sealed partial class Impl : IDisposable
		{
			/// <summary>
			/// Cancels any pending add and disposes the previous add handler before deciding
			/// whether to build a new one, so the grid never keeps two indicator rows. A new
			/// handler is created only when the grid's data connection allows new rows, the source
			/// is an IBindingList with AllowNew, and exactly one list handler exists. A multi-list
			/// source therefore gets no add row.
			/// </summary>
			public void UpdateBindingListAddHandler(object dataSource, string dataMember)
			{
				if (_currentAddHandler != null)
				{
					_currentAddHandler.CancelAddRow();
				}
				_currentAddHandler = null;
				if (_bindingListAddHandler != null)
				{
					_bindingListAddHandler.Dispose();
					_bindingListAddHandler = null;
				}
				if (_grid.DataConnection.AllowNew)
				{
					if (dataSource is IBindingList && (dataSource as IBindingList).AllowNew && _listHandlers != null
						&& _listHandlers.Length == 1 && _listHandlers[0] != null)
					{
						BindingSource bs = dataSource as BindingSource;
						// A BindingSource supplies its own CurrencyManager, so AddNew and
						// CancelCurrentEdit act on the same manager that other controls bound to
						// that BindingSource use.
						var bindingManager = bs != null ? bs.CurrencyManager : (BindingManagerBase)null;
						if (bindingManager == null)
						{
							// Other lists get a manager from a fresh BindingContext. Its position
							// is separate from any form-level binding context.
							var bc = new BindingContext();
							bindingManager = bc[dataSource, dataMember];
						}
						_bindingListAddHandler = new BindingListAddHandler(_grid, _scrollableContext.Root, _listHandlers[0], bindingManager);
					}
				}
			}

			/// <summary>
			/// Sorting is switched off while the handlers are replaced, then switched back on, and
			/// an active sort is applied once at the end. The old currency subscription and list
			/// handlers are released first. An IListSource without a list collection yields one
			/// list. With a list collection and no member, each item of GetList that is an IList
			/// gets its own handler. With a member, the CurrencyManager's List is used, and the
			/// member is cleared so later steps see a plain list. A plain IList gets one handler.
			/// Any other source leaves _listHandlers null.
			/// </summary>
			private void RebuildContent(object dataSource, string dataMember)
			{
				_scrollableContext.SortDisabled = true;
				if (_currencyManager != null)
				{
					_currencyManager.CurrentChanged -= OnCurrentChanged;
					_currencyManager = null;
				}
				if (_listHandlers != null)
				{
					// Entries can be null when built from a list collection, hence the check.
					foreach (var v in _listHandlers)
					{
						if (v != null)
							v.Dispose();
					}
					_listHandlers = null;
				}

				if (dataSource != null)
				{
					IListSource listSource = dataSource as IListSource;
					if (listSource != null)
					{
						if (!listSource.ContainsListCollection)
						{
							dataSource = listSource.GetList();
							if (dataSource != null)
							{
								_listHandlers = new Node.BindingListHandler[] { new Node.BindingListHandler(_scrollableContext.Root, dataSource as IList) };
							}
						}
						else
						{
							if (string.IsNullOrEmpty(dataMember))
							{
								// Clearing dataSource here means a multi-list source gets neither
								// an add handler nor currency tracking later on.
								dataSource = null;
								var list = listSource.GetList();
								if (list != null)
								{
									// The array has one slot per item. Slots for items that are
									// not an IList stay null, and if no item is an IList the array
									// is discarded and _listHandlers stays null.
									var handlers = new Node.BindingListHandler[list.Count];
									bool ok = false;
									for (var i = 0; i < list.Count; ++i)
									{
										var data = list[i] as IList;
										if (data != null)
										{
											ok = true;
											handlers[i] = new Node.BindingListHandler(_scrollableContext.Root, data);
										}
									}
									if (ok)
										_listHandlers = handlers;
								}
							}
							else
							{
								var bc = new BindingContext();
								var bm = bc[dataSource, dataMember] as CurrencyManager;
								if (bm != null && bm.List != null)
								{
									dataSource = bm.List;
									dataMember = null;
									_listHandlers = new Node.BindingListHandler[] { new Node.BindingListHandler(_scrollableContext.Root, bm.List) };
								}
							}
						}
					}
					else
					{
						var il = dataSource as IList;
						if (il != null)
						{
							_listHandlers = new Node.BindingListHandler[] { new Node.BindingListHandler(_scrollableContext.Root, il) };
						}
					}
					// Receives the resolved list, not the caller's source. For example, an
					// IListSource is tested through the IList it returned.
					UpdateBindingListAddHandler(dataSource, dataMember);

					// Only a BindingSource enables currency synchronisation. Sources resolved
					// through IListSource were replaced by their inner list above and get none.
					var bindingSource = dataSource as BindingSource;
					_currencyManager = bindingSource != null ? bindingSource.CurrencyManager : null;
					if (_currencyManager != null)
					{
						_currencyManager.CurrentChanged += OnCurrentChanged;
						// Called once right away so that the focused row matches the manager's
						// current position without waiting for a change.
						OnCurrentChanged(_currencyManager, EventArgs.Empty);
					}
				}
				else
				{
					UpdateBindingListAddHandler(null, null);
				}
				_scrollableContext.SortDisabled = false;
				if (_scrollableContext.HasSort)
				{
					_scrollableContext.SortChanged();
				}
			}
			/// <summary>
			/// Because &amp;&amp; binds tighter than ||, columns are rebuilt when a non-null source
			/// arrives and no headers exist, or when the stored _dataSource is set and differs from
			/// the new one, including a new null. The same source with existing headers changes
			/// nothing. A single header is built from the item properties of the source's
			/// CurrencyManager. If the manager is not a CurrencyManager, the headers are cleared
			/// and not refilled.
			/// </summary>
			private void ReBuildColumns(object dataSource, string dataMember)
			{
				if (dataSource != null && _grid.Headers.Count == 0 || _dataSource != null && _dataSource != dataSource)
				{
					//Columns
					_grid.Headers.Clear();
					if (dataSource != null)
					{
						var bc = new BindingContext();
						var bm = bc[dataSource, dataMember];
						var cm = bm as CurrencyManager;
						var collection = cm != null ? cm.GetItemProperties() : null;
						if (collection != null)
						{
							var header = Header.FromPropertyDescriptorCollection(collection);
							_grid.Headers.Add(header);
						}
					}
				}
			}

			/// <summary>
			/// True only while bound through a BindingSource, as set up at the end of
			/// RebuildContent.
			/// </summary>
			public bool SupportCurrent { get { return _currencyManager != null; } }

			public void UpdateCurrent()
			{
				if (_currencyManager != null)
				{
					OnCurrentChanged(_currencyManager, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Pushes the grid's focused node into the CurrencyManager's position. Nothing happens
			/// when current changes are disabled, when there are no handlers or manager, or during
			/// a change already under way. Handlers are matched by reference against the manager's
			/// list, and the node's index must lie within the list count. A null node sets Position
			/// to -1.
			/// </summary>
			public void ChangeCurrent(Node node)
			{
				if (_canCurrentChange && _listHandlers != null && _currencyManager != null && !_currentChanging)
				{
					if (node != null)
					{
						foreach (var handler in _listHandlers)
						{
							if (handler.BoundList == _currencyManager.List)
							{
								int index = handler.GetNodeIndex(node);
								if (index >= 0 && index < _currencyManager.List.Count)
								{
									// Setting Position can raise CurrentChanged. The flag makes
									// OnCurrentChanged ignore that echo.
									_currentChanging = true;
									_currencyManager.Position = index;
									_currentChanging = false;
								}
							}
						}
					}
					else
					{
						_currentChanging = true;
						_currencyManager.Position = -1;
						_currentChanging = false;
					}
				}
			}

			/// <summary>
			/// Applies a CurrencyManager position change to the grid. It looks up the node at
			/// cm.Position in the handler bound to cm.List. If that node is visible, it focuses the
			/// node's row, clears the selection, selects only that row and stops at the first
			/// match. If the node is missing or filtered out, focus and selection stay as they
			/// were.
			/// </summary>
			private void OnCurrentChanged(object sender, EventArgs e)
			{
				if (_listHandlers != null)
				{
					var cm = sender as CurrencyManager;
					if (cm != null)
					{
						if (!_currentChanging)
						{
							foreach (var handler in _listHandlers)
							{
								if (handler.BoundList == cm.List)
								{
									var node = handler.GetNode(cm.Position);
									if (node != null && node.Visible)
									{
										// Guards the row updates below so that ChangeCurrent, if
										// reached during them, does nothing and the manager's
										// position is not rewritten.
										_currentChanging = true;
										node.Row.Focused = true;
										_grid.Selection.Clear();
										node.Row.Selected = true;
										_currentChanging = false;
										return;
									}
								}
							}
						}
					}
				}
			}

			private static IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
			{
				// Passes every message to the default window procedure unchanged.
				return NativeUnsafeMethods.DefWindowProc(hWnd, msg, wParam, lParam);
			}

			#region IDisposable Members

			/// <summary>
			/// Teardown order: rows are cleared, then RebuildContent(null, null) unbinds the
			/// currency manager, disposes the list handlers and, through
			/// UpdateBindingListAddHandler, the add handler. After that the position indicator,
			/// pending add, mouse state, theme subscription, parent form link, font and timers are
			/// released.
			/// </summary>
			public void Dispose()
			{
				ScrollableContext.RowCollection.Clear();
				RebuildContent(null, null);
				DisposePositionIndicator();
				if (_currentAddHandler != null)
					_currentAddHandler.Dispose();
                MouseManager.Cancel();
                // The static DefaultThemeChanged event is subscribed only for the default theme,
                // so it is unsubscribed only in that case. A static event would otherwise keep
                // this instance reachable.
                if (_theme is Cysavan.Net.Theming.Theme.DefaultTheme)
					Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
				SetParentForm(null);
				if (_poweredByCysavanFont != null)
				{
					_poweredByCysavanFont.Dispose();
				}
				if (_poweredByCysavanTimer != null)
				{
					_poweredByCysavanTimer.Dispose();
					_poweredByCysavanTimer = null;
				}
				// Tick handlers are detached before disposal so that a queued tick does not reach
				// a disposed instance.
				invalidateTimer.Tick -= OnInvalidateTimerTick;
				invalidateTimer.Dispose();

				invalidateCleanTimer.Tick -= OnInvalidateCleanTimerTick;
				invalidateCleanTimer.Dispose();

				_cellPartialTextTimer.Dispose();
			}
			public bool HandleDestroyed { get { return _handleDestroyed; } set { _handleDestroyed = value; } }
			#endregion

			#region Properties
			/// <summary>
			/// The height comes from the first header, and the left edge is pushed right by the row
			/// selector when it is visible. Example: selector width 20, client width 500, header
			/// height 24 gives (20, 0, 480, 24). With no headers the result is Rectangle.Empty.
			/// </summary>
			public Rectangle HeaderBounds
			{
				get
				{
					if (HeaderCollection.Count > 0)
					{
						int height = HeaderCollection[0].Height;
						int rw = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
						return new Rectangle(rw, 0, _grid.ClientRectangle.Width - rw, height);
					}
					else
					{
						return Rectangle.Empty;
					}
				}
			}

			internal GridMouseManager MouseManager
			{
                get { return _gridMouseManager; }
			}
			public PrivateContext FixedContext
			{
				get { return _fixedContext; }
			}
			public GridLayout GridLayout
			{
				get { return _gridLayout; }
			}

			public PrivateContext ScrollableContext
			{
				get { return _scrollableContext; }
			}

			[Browsable(false)]
			public IRender Render
			{
				get { return _render; }
				set { _render = value; }
			}
			public HeaderCollection HeaderCollection
			{
				get { return _headerCollection; }
			}
			public ScrollManager ScrollManager
			{
				get { return _scrollManager; }
			}
			public IFilter Filter
			{
				get { return _filter; }
				// When the caller is off the dispatcher's thread, both assignments run as one task
				// through SyncDispatch, so the field and the scrollable context receive the same
				// filter together.
				set
				{
					if (_dispatcher.SynchronizationRequired)
					{
                        _dispatcher.SyncDispatch(new DelegateTask(() =>
                        {
                            _filter = value;
                            _scrollableContext.Filter = value;
                        }));
					}
					else
					{
						_filter = value;
						_scrollableContext.Filter = value;
					}
				}
			}
			public ICustomSort CustomSort
			{
				get { return _customSort; }
				// Follows the same dispatch rule as Filter, so _customSort and the context's sort
				// stay paired.
				set
				{
					if (_dispatcher.SynchronizationRequired)
					{
                        _dispatcher.SyncDispatch(new DelegateTask(() =>
                        {
                            _customSort = value;
                            _scrollableContext.CustomSort = value;
                        }));
					}
					else
					{
                        _customSort = value;
                        _scrollableContext.CustomSort = value;
					}
				}
			}

			public PropertyRows Rows
			{
				get { return _rows; }
			}

			public PropertyCells Cells
			{
				get { return _cells; }
			}
			public PropertyAppearance CellAppearance
			{
				get { return _cellAppearance; }
			}

			public PropertyAppearance CellAppearanceInRows
			{
				get { return _cellAppearanceInRows; }
			}

			internal NavigationMode Navigation
			{
				get { return _navigationMode; }
				set { _navigationMode = value; }
			}
			public MouseWheelBehaviour MouseWheelBehaviour
			{
				get { return _mouseWheelBehaviour; }
				set { _mouseWheelBehaviour = value; }
			}
			internal FocusMode FocusMode { get { return focusMode; } set { focusMode = value; } }

            public bool PaintFocus { get { return paintFocus; } set { paintFocus = value; } }

			internal Color FocusColor
			{
				get { return _focusColor; }
				// Repaints only when the control has been created and is not disposed.
				// Invalidate(false) leaves child controls alone.
				set
				{
					_focusColor = value;
					if (_grid.Created && !_grid.IsDisposed)
					{
						_grid.Invalidate(false);
					}
				}
			}

			public Color SelectionColor
			{
				get { return _selectionColor; }
				set
				{
					_selectionColor = value;
					if (_grid.Created && !_grid.IsDisposed)
					{
						_grid.Invalidate(false);
					}
				}
			}

			public PropertyContainer<object> RowTags
			{
				get { return _rowTags; }
			}
			public Node HotInspectedNode
			{
				get { return _hotInspectedNode; }
			}

			public Color? BackColor
			{
				get
				{
					return _backColor;
				}
				set
				{
					_backColor = value;
				}
			}

			#endregion
			/// <summary>
			/// Converts a native scroll notification into a ScrollEventArgs for the Scroll event.
			/// Only the low word of sbCode is read, because the high word of a scroll message's
			/// wParam carries a thumb position. For example, a code whose low word is SB.THUMBTRACK
			/// maps to ThumbTrack whatever the high word holds. Unlisted codes keep the default of
			/// EndScroll.
			/// </summary>
			public void FireScrollEvent(ScrollOrientation orientation, int sbCode, int oldPos, int newPos)
			{
				if (_grid.Scroll != null)
				{
					ScrollEventType evt = ScrollEventType.EndScroll;
					switch (sbCode & 0xffff)
					{
						case (int)SB.THUMBPOSITION:
							evt = ScrollEventType.ThumbPosition;
							break;
						case (int)SB.THUMBTRACK:
							evt = ScrollEventType.ThumbTrack;
							break;
						case (int)SB.LINEUP:
							evt = ScrollEventType.SmallDecrement;
							break;
						case (int)SB.LINEDOWN:
							evt = ScrollEventType.SmallIncrement;
							break;
						case (int)SB.PAGEUP:
							evt = ScrollEventType.LargeDecrement;
							break;
						case (int)SB.PAGEDOWN:
							evt = ScrollEventType.LargeIncrement;
							break;
						case (int)SB.TOP:
							evt = ScrollEventType.First;
							break;
						case (int)SB.BOTTOM:
							evt = ScrollEventType.Last;
							break;
						case (int)SB.ENDSCROLL:
							evt = ScrollEventType.EndScroll;
							break;
					}
					_grid.Scroll.Invoke(_grid, new ScrollEventArgs(evt, oldPos, newPos, orientation));
				}
			}

			internal void NotifyColumnAppearanceChanged()
			{
			}

			internal void NotifyGroupPanelAppearanceChanged()
			{
			}
			/// <summary>
			/// Raises the internal focused-row event with both rows. Nothing happens when no
			/// handler is attached.
			/// </summary>
			internal void FireFocusedRowChanged(Row prevRow, Row newRow)
			{
                if (_grid._impl.internalFocusedRowChanged != null)
                    _grid._impl.internalFocusedRowChanged(_grid, new FocusedRowEventArgs(_grid, prevRow, newRow));
			}

			internal void FireColumnFilterChanged(Header header)
			{
				if (header != null)
				{
					_grid.FilterRefresh();
				}
				else
				{
					_grid.FilterRefresh();
				}
			}

            /// <summary>
            /// Repaints the old hot row, if it is still visible, and the new one. Passing the
            /// current hot node again does nothing. Passing null clears it. Callers off the UI
            /// thread should go through SetHotInspectedRow.
            /// </summary>
            internal void SafeSetHotInspectedNode(Node node)
			{
				if (_hotInspectedNode == null || node != _hotInspectedNode)
				{
					if (_hotInspectedNode != null && _hotInspectedNode.Visible)
					{
						_hotInspectedNode.Row.Invalidate();
					}
					_hotInspectedNode = null;
					if (node != null)
					{
						_hotInspectedNode = node;
						node.Row.Invalidate();
					}
				}
			}

			/// <summary>
			/// A row that has no Grid clears the hot node instead of setting it. rowGrid is read
			/// before dispatch, so the dispatched task uses the value seen by the caller.
			/// </summary>
			internal void SetHotInspectedRow(Row row)
			{
				var rowGrid = row != null ? row.Grid : null;
				if (_dispatcher.SynchronizationRequired)
				{
                    _dispatcher.SyncDispatch(new DelegateTask(() =>
                    {
                        SafeSetHotInspectedNode(row != null && rowGrid != null ? row.node : null);
                    }));
				}
				else
				{
					SafeSetHotInspectedNode(row != null && rowGrid != null ? row.node : null);
				}
			}

            private void OnParentFormVisibleChanged(object sender, EventArgs e)
			{
				// Any cell edit ends when the parent form is shown or hidden.
				StopEdit();
			}

            /// <summary>
            /// Moves the VisibleChanged subscription from the old form to the new one. The
            /// subscription changes only when the form changes, so repeated calls never attach the
            /// handler twice. Passing null just detaches.
            /// </summary>
            internal void SetParentForm(Form form)
            {
                if (_parentForm != form)
                {
                    if (_parentForm != null)
                    {
                        _parentForm.VisibleChanged -= OnParentFormVisibleChanged;
                    }
                    _parentForm = form;
                    if (_parentForm != null)
                    {
                        _parentForm.VisibleChanged += OnParentFormVisibleChanged;
                    }
                }
            }

			private void OnHeaderWidthChanged(object sender, EventArgs e)
			{
				// Header width changes alter the scrollable width, so the horizontal scroll range
				// and page are recalculated before the repaint.
				_scrollManager.SetHorizontalScroll(_headerCollection.impl.HorzontalScroll, _headerCollection.impl.MaxScrollWidth, _headerCollection.impl.PageWidth);
				_grid.Invalidate(false);
			}

			/// <summary>
			/// Returns the control's pending update area as rectangles, or null when there is no
			/// handle, the region cannot be created, or the update region is empty or an error. A
			/// first GetRegionData call with a null buffer reports the needed size. When that size
			/// is no larger than RGNDATAHEADER.GetSize(), the rectangle list is copied from
			/// _rgnData. Otherwise the single bounding rectangle from GetUpdateRect is used.
			/// </summary>
			internal Rectangle[] GetClipRectangles()
			{
				Rectangle[] cr = null;
				if (_grid.Handle != IntPtr.Zero)
				{
					IntPtr update_rgn = SafeNativeMethods.CreateRectRgn(0, 0, 0, 0);
					if(update_rgn != IntPtr.Zero)
					{
						int type = SafeNativeMethods.GetUpdateRgn(_grid.Handle, update_rgn, 0);
						if ((type == SafeNativeMethods.SIMPLEREGION) || (type == SafeNativeMethods.COMPLEXREGION))
						{
							int size = SafeNativeMethods.GetRegionData(update_rgn, 0, IntPtr.Zero);
							if (size <= SafeNativeMethods.RGNDATAHEADER.GetSize())
							{
								SafeNativeMethods.GetRegionData(update_rgn, size, ref _rgnData);
								int j = _rgnData.rdh.nCount;
								cr = new Rectangle[j];
								for (int i = 0; i < j; ++i)
								{
									// Each region rectangle is four ints: left, top, right,
									// bottom. For example, 10, 20, 110, 70 becomes Rectangle(10,
									// 20, 100, 50).
									cr[i] = new Rectangle(_rgnData.Buffer[4 * i], _rgnData.Buffer[4 * i + 1], _rgnData.Buffer[4 * i + 2] - _rgnData.Buffer[4 * i], _rgnData.Buffer[4 * i + 3] - _rgnData.Buffer[4 * i + 1]);
								}
							}
							else
							{
								SafeNativeMethods.RECT area;
								area = new SafeNativeMethods.RECT();
								if (SafeNativeMethods.GetUpdateRect(_grid.Handle, ref area, 0) != 0)
								{
									cr = new Rectangle[1];
									cr[0] = new Rectangle(area.left, area.top, area.right - area.left, area.bottom - area.top);
								}
							}
						}
						// The region handle is released on every path after it is created.
						SafeNativeMethods.DeleteObject(update_rgn);
					}
				}
				return cr;
			}

			#region Row Selector
			internal void FireAppearanceRowSelectorChanged()
			{
				_grid.Invalidate(false);
			}
			#endregion

			#region Selection
            internal int SelectionVersion
            {
                get
                {
                    return _selectionVersion;
                }
            }
			/// <summary>
			/// Only a switch from off to on drops the cached list and raises the version, so the
			/// next read of Selection sorts it.
			/// </summary>
			internal bool SortSelection
			{
				get { return _sortSelection; }
				set
				{
					if (_sortSelection != value)
					{
						if (!_sortSelection)
						{
							_sortedSelection = null;
							_selectionVersion++;
						}
						_sortSelection = value;
					}
				}
			}

			/// <summary>
			/// Built lazily from the keys of the visible selection and cached until a selection
			/// change sets _sortedSelection to null. When sorting is on, nodes are ordered by
			/// ascending RowIndex, and equal indexes compare as 0. Callers receive the cached list
			/// itself.
			/// </summary>
			internal IList<Cysavan.Net.Internal.Node> Selection
			{
				get
				{
					if (_sortedSelection == null)
					{
						_sortedSelection = new List<Cysavan.Net.Internal.Node>(_visibleSelection.Keys);
						if (_sortSelection)
						{
							_sortedSelection.Sort((n1, n2) =>
							{
								int v1 = n1.RowIndex;
								int v2 = n2.RowIndex;
								if (v1 != v2)
								{
									return v1 < v2 ? -1 : 1;
								}
								else
								{
									return 0;
								}
							});
						}
					}
					return _sortedSelection;
				}
			}

			/// <summary>
			/// Without shift, the selection is cleared unless focus stays on the same visible
			/// index, and then the new focus row is selected. With multi-select off, it is cleared
			/// first. With shift, every row between the two visible indexes, inclusive, is selected
			/// and existing selections are kept. For example, start 7 and new 3 selects rows 3 to
			/// 7. Nothing happens when selection is disabled.
			/// </summary>
			internal void UpdateSelection(Row startFocus, Row newFocus, bool shift)
			{
				if (_selectionEnabled)
				{
					if (!shift)
					{
						if (startFocus == null || newFocus == null || startFocus.VisibleIndex != newFocus.VisibleIndex)
						{
							SelectionClear();
						}
						if (newFocus != null && newFocus.Visible)
						{
							if (!_multiSelectionEnabled)
							{
								SelectionClear();
							}
							newFocus.Selected = true;
						}
					}
					else
					{
						if (startFocus != null && startFocus.Visible && newFocus != null && newFocus.Visible)
						{
							int l = Math.Min(startFocus.VisibleIndex, newFocus.VisibleIndex);
							int r = Math.Max(startFocus.VisibleIndex, newFocus.VisibleIndex);

							for (var vi = l; vi <= r; ++vi)
							{
								_grid.Rows[vi].Selected = true;
							}
						}
					}
				}
			}

			/// <summary>
			/// Brings both dictionaries in line with node.Selected. The visible dictionary holds
			/// nodes that are both selected and visible, and the full dictionary holds every
			/// selected node. Only changes to the visible dictionary drop the sorted cache and
			/// raise SelectionVersion. Adding a node already present, or removing one that is
			/// absent, does nothing.
			/// </summary>
			internal void UpdateSelection(Node node)
			{
				if (node.Selected && node.Visible)
				{
					if (!_visibleSelection.ContainsKey(node))
					{
						_visibleSelection.Add(node, node);
						_sortedSelection = null;
						_selectionVersion++;
					}
				}
				else
				{
					if (_visibleSelection.ContainsKey(node))
					{
						_visibleSelection.Remove(node);
						_sortedSelection = null;
						_selectionVersion++;
					}
				}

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

			internal void InternalRemoveSelection(Node node)
			{
				_fullSelection.Remove(node);
				// The version rises only when the node was really in the visible selection.
				if (_visibleSelection.Remove(node))
				{
					_sortedSelection = null;
					_selectionVersion++;
				}
			}

			internal void SelectionMove(Node node)
			{
				// With sorting on, a moved node may change its RowIndex order, so the cached order
				// is discarded.
				if (_sortSelection)
				{
					_sortedSelection = null;
					_selectionVersion++;
				}
			}

			internal void SelectionClear()
			{
				// The keys are copied first because both dictionaries are emptied before the nodes
				// are visited.
				var keys = new List<Node>(_fullSelection.Keys);
				_visibleSelection.Clear();
				_fullSelection.Clear();
				_sortedSelection = null;
				_selectionVersion++;
				foreach (var node in keys)
				{
					node.Selected = false;
					// A node that stays selected after being set to false is tracked again through
					// UpdateSelection, so the dictionaries still match node state.
					if (node.Selected)
					{
						UpdateSelection(node);
					}
				}
			}

			/// <summary>
			/// Manages the placeholder row used to add items to a bound IBindingList. The
			/// constructor adds an indicator row docked at the bottom and flagged as the add row.
			/// BeginAddRow calls AddNew, takes the list handler's LastAddedNode as the new row,
			/// hides the indicator and starts editing. EndAddRow commits the new item and
			/// CancelAddRow discards it, and both restore the indicator. The grid-wide
			/// _currentAddHandler records which handler is adding.
			/// </summary>
			internal sealed class BindingListAddHandler : IDisposable
			{
				/// <summary>
				/// An empty accessor backing the indicator row. It has no fields, a count of 0, no
				/// data object and no notifications or identifiers. Its indexers return placeholder
				/// fields. BeginAddRow forwards to the owner so the row can start an add.
				/// </summary>
				internal class DataIndicatorAccessor : IDataAccessor
				{
					/// <summary>
					/// A placeholder field built from either an id or an index, and the other one
					/// keeps its default. It reports type object, null metadata and a null Value,
					/// and the Value setter discards what it is given.
					/// </summary>
					private class DataField : IDataField
					{
						private readonly string _id;
						private readonly int _index;
						private readonly DataIndicatorAccessor _owner;

                        public DataField(DataIndicatorAccessor owner, string id)
						{
							_owner = owner;
							_id = id;
						}

						public DataField(DataIndicatorAccessor owner, int index)
						{
							_owner = owner;
							_index = index;
						}

						#region IDataField Members
						public string Id
						{
							get { return _id; }
						}
						public int Index
						{
							get { return _index; }
						}
						public string DisplayName
						{
							get { return null; }
						}
						public string Description
						{
							get { return null; }
						}
						public Cysavan.Net.Formats.IFormat Format
						{
							get { return null; }
						}
						public bool Browsable
						{
							get { return false; }
						}
						public bool Bindable
						{
							get { return false; }
						}
						public bool Readonly
						{
							get { return false; }
						}
						public UITypeEditor Editor
						{
							get { return null; }
						}
				
						public Type FieldType
						{
							get
							{
								return typeof(object);
							}
						}

						public IDataAccessor DataAccessor
						{
							get
							{
								return _owner;
							}
						}

						public bool IsComposite
						{
							get
							{
								return false;
							}
						}

						public bool IsHierarchical
						{
							get
							{
								return false;
							}
						}

						public object Value
						{
							get
							{
								return null;
							}
							set
							{
							}
						}
						#endregion

						public void NotifyUpdate()
						{
						}
					}

					/// <summary>
					/// Always empty: MoveNext returns false and Current is null.
					/// </summary>
					private class Enumerator : IEnumerator<IDataField>
					{
						public Enumerator()
						{
						}

						#region IEnumerator<IDataField> Members

						public IDataField Current
						{
							get 
							{
								return null;
							}
						}

						#endregion

						#region IDisposable Members

						public void Dispose()
						{
						}

						#endregion

						#region IEnumerator Members

						object IEnumerator.Current
						{
							get 
							{
								return Current;
							}
						}

						public bool MoveNext()
						{
							return false;
						}

						public void Reset()
						{
						}

						#endregion

					}

					private readonly BindingListAddHandler _owner;

					public DataIndicatorAccessor(BindingListAddHandler owner)
					{
						_owner = owner;
					}

					#region IEnumerable<IDataField> Members

					public IEnumerator<IDataField> GetEnumerator()
					{
						return new Impl.BindingListAddHandler.DataIndicatorAccessor.Enumerator();
					}

					#endregion

					#region IEnumerable Members

					System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
					{
						return GetEnumerator();
					}

					#endregion

					#region IDataAccessor Members

					IDataField IDataAccessor.this[string id] 
					{ 
						get 
						{
							// A new placeholder is created on every lookup, so two lookups never
							// return the same instance.
							return new DataField(this, id);
						} 
					}

					IDataField IDataAccessor.this[int index] 
					{ 
						get 
						{
							return new DataField(this, index);
						} 
					}

					public bool SupportsIdentifiers
					{
						get 
						{
                            return false;
						}
					}

					public bool SupportsNotifications
					{
						get 
						{
							return false;
						}
					}

					public System.Collections.Generic.IList<IDataField> HierarchicalFields
					{
						get 
						{
							return null;
						}
					}

					#endregion

					public int Count
					{
						get 
						{
							return 0;
						}
					}

					public object DataObject
					{
						get 
						{
							return null;
						}
					}

					public event EventHandler<FieldChangedEventArgs> FieldChanged
					{
						// Handlers are ignored, so the indicator never raises FieldChanged.
						add
						{
						}
						remove
						{
						}
					}

                    public void BeginAddRow()
                    {
                        _owner.BeginAddRow();
                    }
				}

				private readonly BindingManagerBase _bindingManager;
				private readonly Grid _grid;
				private readonly Node.BindingListHandler _handler;
				private readonly Node _indicator;
				private readonly Node _parent;
				private bool _adding;
				private Node _addingNode;
				/// <summary>
				/// Reset to 0 by each BeginAddRow and otherwise changed only through EditedFilds.
				/// </summary>
				private int _editedFilds;

				public BindingListAddHandler(Grid grid, Node parent, Node.BindingListHandler handler, BindingManagerBase bindingManager)
				{
					_parent = parent;
					_handler = handler;
					_bindingManager = bindingManager;
					_grid = grid;
                    // AddRow may return null, in which case the handler runs without an indicator
                    // node.
                    var indicatorRow = _parent.AddRow(new DataIndicatorAccessor(this));
                    _indicator = indicatorRow != null ? indicatorRow.node : null;
					if (_indicator != null)
					{
						_indicator.Dock = RowDockStyle.Bottom;
						_indicator.SetAddDataRowFlag();
					}
				}

				#region IDisposable Members

				/// <summary>
				/// Takes the indicator out of its parent and then cancels any add still pending.
				/// </summary>
				public void Dispose()
				{
					if (_indicator != null && _indicator.Parent != null)
					{
						_indicator.Parent.RemoveChild(_indicator);
					}
					CancelAddRow();
				}
				#endregion


				public int EditedFilds
				{
					get { return _editedFilds; }
					set { _editedFilds = value; }
				}

				/// <summary>
				/// Only one add runs across the grid at a time, so another handler's pending add is
				/// cancelled first. After AddNew, the node for the new item is taken from the list
				/// handler's LastAddedNode. If that node exists and has an accessor, the indicator
				/// is filtered out and the new row is docked at the bottom, flagged, scrolled into
				/// view and expanded when it has hierarchical fields. Editing then starts on its
				/// first cell at the mouse position. Otherwise the add is cancelled. A call during
				/// an add only resets the edited count.
				/// </summary>
				public void BeginAddRow()
				{
					_editedFilds = 0;
					if (!_adding)
					{
						if (_grid._impl._currentAddHandler != null && _grid._impl._currentAddHandler != this)
							_grid._impl._currentAddHandler.CancelAddRow();
						_grid._impl._currentAddHandler = this;
						_bindingManager.AddNew();
						_adding = true;
						_addingNode = _handler.LastAddedNode;
						if ((_addingNode != null) && (_addingNode.DataAccessor != null) && _grid != null)
						{
							_indicator.Filtered = true;
							// CanCurrentChange is turned off around this setup and turned back on
							// afterwards.
							_grid._impl.CanCurrentChange = false;
							_addingNode.Dock = RowDockStyle.Bottom;
							_addingNode.SetAddDataRowFlag();
							_addingNode.EnsureVisible();
							if (_addingNode.DataAccessor.HierarchicalFields != null)
							{
								_addingNode.Expanded = true;
							}
							var cell = _addingNode.Row[0];
							if (cell != null)
							{
								_grid._impl.MouseManager.DoEditCell(cell, _grid.PointToClient(System.Windows.Forms.Cursor.Position));
							}
							_grid._impl.CanCurrentChange = true;
						}
						else
						{
							CancelAddRow();
						}
					}
				}

				/// <summary>
				/// Asks the binding manager to cancel the current edit, then shows the indicator
				/// again and releases the grid-wide slot. It does nothing when no add is running.
				/// </summary>
				public void CancelAddRow()
				{
					if (_adding)
					{
						_adding = false;
						_bindingManager.CancelCurrentEdit();
						_addingNode = null;
						_indicator.Filtered = false;
						_indicator.EnsureVisible();
						_grid._impl._currentAddHandler = null;
					}
				}

				/// <summary>
				/// Commits through EndCurrentEdit. If the committed node is no longer the handler's
				/// LastAddedNode, it is removed from its parent. Otherwise it stays in place as an
				/// ordinary row: it loses the add flag, the indicator takes the flag back, and the
				/// row and its children are repainted. In both cases the indicator is shown again
				/// and the slot is released.
				/// </summary>
				public void EndAddRow()
				{
					if (_adding)
					{
						_adding = false;
						var an = _addingNode;
						_bindingManager.EndCurrentEdit();
						if (an != null)
						{
							if (an.Parent != null && an != _handler.LastAddedNode)
							{
								an.Parent.RemoveChild(an);
							}
							else if (an.Parent != null)
							{
								_indicator.SetAddDataRowFlag();
								an.DropAddDataRowFlag();

								an.Row.Invalidate();
								foreach (Row child in an.Row.Children)
								{
									child.Invalidate();
								}
							}
							_addingNode = null;
						}
						_indicator.Filtered = false;
						_indicator.EnsureVisible();
						_grid._impl._currentAddHandler = null;
					}
				}
			}

			#endregion

		    private partial struct HighlightInfo
		    {
		        private readonly DateTime _endTime;
		        private readonly TimeSpan _interval;
		        private readonly Color _backColor;
		        private readonly Color _foreColor;
		    }
        }
    }
}
