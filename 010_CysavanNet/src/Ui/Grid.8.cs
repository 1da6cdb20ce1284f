/*
 * Holds several parts of the grid's internal implementation. It draws the image that marks a drop
 * target as a new child row, and it expands or scrolls a grid when the cursor rests on it or just
 * above or below it. It picks row appearances from the grid or its theme, and it manages adding
 * new records through a BindingManagerBase: an indicator row docked at the bottom starts the add,
 * and only one handler per grid may be adding at a time. Timed cell highlights are kept in
 * highlightContainer keyed by row node and column key. The cells among them with visible rows sit
 * in highlightVisibleCells; invalidateTimer repaints these, and invalidateCleanTimer removes
 * expired entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cysavan.Net.Internal;
using Cysavan.Net.Data;

namespace Cysavan.Net.Ui
{
	public partial class Grid : Control
	{
		/// <summary>
		/// Immutable pair of an integer id and a Header, both fixed at construction.
		/// </summary>
		private class SerializationIndexInfo
		{
			private readonly int _id;
			private readonly Header _header;

			public SerializationIndexInfo(int id, Header header)
			{
				_id = id;
				_header = header;
			}

			public int Id
			{
				get { return _id; }
			}

			public Header Header
			{
				get { return _header; }
			}
		}

		internal sealed partial class Impl : IDisposable
		{
			#region CreateChildIndicatorImage

			/// <summary>
			/// Builds a bitmap as wide as the client area and one and a half rows tall. It holds a
			/// 9x9 "plus" box, a red plus that overlaps the box's lower right, and a gradient
			/// L-shaped connector. The box is centred vertically in the row and horizontally in the
			/// hierarchy button. For example, row height 25 gives h = 8, and ButtonWidth 19 gives w
			/// = 5. The caller owns the returned bitmap and must dispose it.
			/// </summary>
			private Bitmap CreateChildIndicatorImage(Grid grid, Row targetRow)
			{
				bool rightToLeft = grid._impl.IsRightToLeft;
				int w = 0;
				int h = (targetRow.Height - 9)/2;
				w += Math.Max(0, (_grid.Hierarchy.ButtonWidth - 9)/2);
				Rectangle indicator = new Rectangle(w, h, 9, 9);
				var rect = _grid.ClientRectangle;

				// In right-to-left layout the row selector's width is taken off, and the result is
				// clamped at zero.
				var clientWidth = rect.Width - ((rightToLeft && _grid.RowSelector.Visible) ? _grid.RowSelector.Width : 0);
				clientWidth = Math.Max(0, clientWidth);

				// Starts at the box's centre X on the row's bottom pixel and is 2 pixels thick; it
				// runs to the client width less the row's left edge plus half the button width.
				var horizontalLine = new Rectangle(indicator.X + indicator.Width/2, targetRow.Height - 1, (clientWidth - targetRow.Bounds.Left + _grid.Hierarchy.ButtonWidth/2), 2);
				// Drops from the box bottom by the same gap that sits above the box, so the two
				// lines meet at the row's bottom edge.
				var verticalLine = new Rectangle(indicator.X + indicator.Width/2, indicator.Bottom, 2, (targetRow.Height - 9)/2);
				var image = new Bitmap(clientWidth, (targetRow.Height + targetRow.Height/2));
				using (var targetPen = new Pen(Color.FromArgb(166, 91, 9)))
				{
					using (var mark = new Pen(Color.FromArgb(180, 196, 15, 15)))
					{
						using (var back = new LinearGradientBrush(indicator, Color.White, Color.FromArgb(230, 190, 136), LinearGradientMode.ForwardDiagonal))
						{
							using (var graph = Graphics.FromImage(image))
							{
								using (var brush = new LinearGradientBrush(new Rectangle(0, 0, clientWidth, image.Height), Color.FromArgb(255, Color.Red), Color.FromArgb(255, targetRow.Appearance.BackColor), 0.0f))
								{
									// Mirrors the canvas so the drawing below can use
									// left-to-right coordinates in both layouts.
									if (rightToLeft)
									{
										graph.TranslateTransform(clientWidth, 0);
										graph.ScaleTransform(-1, 1);
									}

									var tempRectangle = indicator;
									tempRectangle.Inflate(-1, -1);
									if (indicator.Width > 0 && indicator.Height > 0)
									{
										graph.FillRectangle(back, tempRectangle);
										ControlPaint.DrawBorder(graph, indicator, Color.FromArgb(230, 190, 136), ButtonBorderStyle.Solid);

										// Horizontal and vertical strokes from offset 2 to 6,
										// crossing at offset 4, the box centre.
										graph.DrawLine(targetPen, new Point(indicator.X + 2, indicator.Y + 4), new Point(indicator.X + 6, indicator.Y + 4));
										graph.DrawLine(targetPen, new Point(indicator.X + 4, indicator.Y + 2), new Point(indicator.X + 4, indicator.Y + 6));

										graph.FillRectangle(brush, horizontalLine);
										graph.FillRectangle(brush, verticalLine);

										// Second plus centred at offset (10, 9), drawn with the
										// semi-transparent red pen.
										graph.DrawLine(mark, new Point(indicator.X + 8, indicator.Y + 9), new Point(indicator.X + 12, indicator.Y + 9));
										graph.DrawLine(mark, new Point(indicator.X + 10, indicator.Y + 7), new Point(indicator.X + 10, indicator.Y + 11));
									}
								}
							}
						}
					}
				}
				return image;
			}

			/// <summary>
			/// Disposes FlatIndicator and clears the reference, so a second call does nothing.
			/// </summary>
			public void DisposePositionIndicator()
			{
				if (FlatIndicator != null)
				{
					FlatIndicator.Dispose();
					FlatIndicator = null;
				}
			}

			#endregion

			#region OnExpandAndScrollTimerTick

			/// <summary>
			/// Timer handler that acts only while the cursor stays still. The first still tick
			/// stamps the time, and later still ticks measure how long it has rested. Inside
			/// LastTargedGrid, after ExpandMinInterval, a row under the cursor is expanded when the
			/// hit is a cell, the empty area right of the row, or its expansion button. Within
			/// ScrollDistance above or below the grid, and horizontally inside it, the grid scrolls
			/// after ScrollMinInterval. Any cursor movement resets both the timing and the scroll
			/// step.
			/// </summary>
			internal void OnExpandAndScrollTimerTick(object sender, EventArgs e)
			{
				var current = Cursor.Position;
				if (Equals(current, _lastExpandAndScrollTimerPosition))
				{
					if (_lastExpandAndScrollTime != null)
					{
						var diff = DateTime.UtcNow - _lastExpandAndScrollTime.Value;

						var milioseconds = (int) diff.TotalMilliseconds;

						if (LastTargedGrid != null && !LastTargedGrid.IsDisposed)
						{
							var mouse = LastTargedGrid.PointToClient(current);
							var gridRectangle = LastTargedGrid.ClientRectangle;
							if (gridRectangle.Contains(mouse))
							{
								if (milioseconds > ExpandMinInterval)
								{
									var htInfo = LastTargedGrid.HitTest(mouse);
									switch (htInfo)
                            		{
                                		case HitTestInfo.Cell:
                                		case HitTestInfo.RowEmptyRight:
                                		case HitTestInfo.ExpansionButton:
                                    		var item = LastTargedGrid.HitTests.RowTest(mouse);
                                    		if (item != null)
                                        		item.Expanded = true;
                                    		break;
                            		}
									// Clearing the stamp means the cursor must rest another full
									// interval before the next action.
									_lastExpandAndScrollTime = null;
								}
							}
							else if (mouse.X >= LastTargedGrid.ClientRectangle.Left && mouse.X <= LastTargedGrid.ClientRectangle.Right)
							{
								if (milioseconds > ScrollMinInterval)
								{
									//scroll up
									if (mouse.Y < LastTargedGrid.ClientRectangle.Top && mouse.Y > LastTargedGrid.ClientRectangle.Top - ScrollDistance)
									{
										var current2 = LastTargedGrid.ScrollManager.VerticalPosition;
										// The step grows by one per scroll, up to 40, so a resting
										// cursor speeds up: from position 100 it goes to 99, then
										// 97, then 94.
										current2 -= _scrollCoefficient;

										// Clamped so scrolling up never goes below position 0.
										current2 = Math.Max(0, current2);
										LastTargedGrid.ScrollManager.VerticalPosition = current2;
                                	
										_scrollCoefficient = Math.Min(40, _scrollCoefficient + 1);
									}
									// scroll down
									else if (mouse.Y > LastTargedGrid.ClientRectangle.Bottom && mouse.Y < LastTargedGrid.ClientRectangle.Bottom + ScrollDistance)
									{
										var current2 = LastTargedGrid.ScrollManager.VerticalPosition;
										current2 += _scrollCoefficient;

										// Clamped so scrolling down never passes VerticalMaxRange.
										current2 = Math.Min(LastTargedGrid.ScrollManager.VerticalMaxRange, current2);
										LastTargedGrid.ScrollManager.VerticalPosition = current2;
                                	
										_scrollCoefficient = Math.Min(40, _scrollCoefficient + 1);
									}
									else if (mouse.Y <= LastTargedGrid.ClientRectangle.Top - ScrollDistance || mouse.Y >= LastTargedGrid.ClientRectangle.Bottom + ScrollDistance)
									{
										LastTargedGrid = null;
									}
									_lastExpandAndScrollTime = null;
								}
							}
						}
					}
					else
					{
						_lastExpandAndScrollTime = DateTime.UtcNow;
					}
				}
				else
				{
					// The cursor moved: the scroll step goes back to 1 and timing restarts on the
					// next still tick.
					_scrollCoefficient = 1;
					_lastExpandAndScrollTime = null;
				}
				// Kept for the next tick's comparison, whatever branch ran.
				_lastExpandAndScrollTimerPosition = current;
			}

			#endregion

			#region FireAppearanceChanged

			/// <summary>
			/// Repaints the grid itself, without its children, and raises the grid's
			/// appearance-changed notification.
			/// </summary>
			public void FireAppearanceChanged()
			{
				_grid.Invalidate(false);
				_grid.OnAppearanceChanged();
			}

			/// <summary>
			/// Does exactly the same as FireAppearanceChanged.
			/// </summary>
			public void FireAppearanceHeaderChanged()
			{
				_grid.Invalidate(false);
				_grid.OnAppearanceChanged();
			}

			#endregion

			#region GetFinalEvenAppearance

			/// <summary>
			/// The grid's own EvenRows is used when there is no theme, or when that appearance
			/// reports it should be serialized; otherwise the theme renderer's EvenRow is used.
			/// </summary>
			internal Appearance GetFinalEvenAppearance()
			{
				if (_theme == null || gridAppearance.ShouldSerializeEvenRows())
					return gridAppearance.EvenRows;

				return _theme.Renderers.GridRenderer.Appearance.EvenRow;
			}

			#endregion

			#region GetFinalOddAppearance

			/// <summary>
			/// Same rule as for even rows, applied to OddRows and the theme's OddRow.
			/// </summary>
			internal Appearance GetFinalOddAppearance()
			{
				if (_theme == null || gridAppearance.ShouldSerializeOddRows())
					return gridAppearance.OddRows;

				return _theme.Renderers.GridRenderer.Appearance.OddRow;
			}

			#endregion

			#region Rendering stuff

			#region delegates

			internal delegate void PaintCellsHandler(PaintRowEventArgs e);
			internal delegate void PaintColumnCaptionsHandler(PaintColumnPanelEventArgs e);
			internal delegate void PaintHeaderHandler(PaintHeaderEventArgs e);

			#endregion
		
			/// <summary>
			/// Bit flags; adding them works like OR because each value is a distinct bit. Default
			/// is 0x1B, which leaves out KeepLevelOnKeyUpDown.
			/// </summary>
			[Flags]
			internal enum NavigationMode
			{
				ExpandOnKeyRight = 0x01,
				CollapseOnKeyLeft = 0x02,
				KeepLevelOnKeyUpDown = 0x04,
				JumpToFirstChildOnKeyLeft = 0x08,
				JumpToLastChildOnKeyRight = 0x10,
				Default =
					ExpandOnKeyRight + CollapseOnKeyLeft + JumpToFirstChildOnKeyLeft +
					JumpToLastChildOnKeyRight
			}

			#endregion

			#region Field Indicators

			/// <summary>
			/// Drives adding a record through a BindingManagerBase. An indicator row placed under
			/// the parent is hidden while a new record is being edited and shown again when the add
			/// ends or is cancelled.
			/// </summary>
			internal sealed class BindingListAddHandler : IDisposable
			{
				private readonly BindingManagerBase _bindingManager;
				private readonly Grid _grid;
				private readonly Node.BindingListHandler _handler;
				private readonly Node _indicator;
				private readonly Node _parent;
				private bool _adding;
				private Node _addingNode;
				private int _editedFilds;

				public BindingListAddHandler(Grid grid, Node parent, Node.BindingListHandler handler, BindingManagerBase bindingManager)
				{
					_parent = parent;
					_handler = handler;
					_bindingManager = bindingManager;
					_grid = grid;
					// If AddRow returns null, _indicator stays null and no indicator is docked or
					// flagged.
					var row = (_parent.AddRow(new DataIndicatorAccessor(this)));
					_indicator = row != null ? row.node : null;
					if (_indicator != null)
					{
						_indicator.Dock = RowDockStyle.Bottom;
						_indicator.SetAddDataRowFlag();
					}
				}

				/// <summary>
				/// Placeholder data source for the indicator row. It has no fields, identifiers or
				/// notifications, its indexers return empty placeholder fields, and BeginAddRow
				/// passes straight to the owning handler.
				/// </summary>
				internal class DataIndicatorAccessor : IEnumerable<IDataField>, IDataAccessor
				{
					private readonly BindingListAddHandler _owner;
					public DataIndicatorAccessor(BindingListAddHandler owner)
					{
						_owner = owner;
					}
					
					public IEnumerator<Cysavan.Net.Data.IDataField> GetEnumerator()
					{
						return new Enumerator();
					}

					IEnumerator IEnumerable.GetEnumerator()
					{
						return GetEnumerator();
					}

					IDataField IDataAccessor.this[string id]
					{
						get
						{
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
						get { return false; }
					}

					public bool SupportsNotifications
					{
						get { return false; }
					}

					public IList<IDataField> HierarchicalFields
					{
						get { return null; }
					}

					public int Count
					{
						get { return 0; }
					}

					public object DataObject
					{
						get { return null; }
					}

					/// <summary>
					/// Handlers are neither stored nor raised, so subscribing has no effect.
					/// </summary>
					public event EventHandler<FieldChangedEventArgs> FieldChanged
					{
						add { }
						remove { }
					}

					public void BeginAddRow()
					{
						_owner.BeginAddRow();
					}

					/// <summary>
					/// Enumerates nothing: MoveNext always returns false.
					/// </summary>
					private class Enumerator : IEnumerator<IDataField>
                    {
                        public Enumerator()
                        {
                        }

						public void Dispose()
						{
						}

						public bool MoveNext()
						{
							return false;
						}

						public void Reset()
						{
						}

						public IDataField Current
						{
							get { return null; }
						}

						object IEnumerator.Current
						{
							get { return Current; }
						}
					}

					/// <summary>
					/// Each constructor sets only one of _id and _index; the other keeps its
					/// default, null or 0. Every other member returns a fixed value, and setting
					/// Value is ignored.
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

						public System.Drawing.Design.UITypeEditor Editor
						{
							get { return null; }
						}

						public System.Type FieldType
						{
							get { return typeof (object); }
						}

					    public IDataAccessor DataAccessor
						{
							get { return _owner; }
						}

						public bool IsComposite
						{
							get { return false; }
						}

						public bool IsHierarchical
						{
							get { return false; }
						}

						public object Value
						{
							get { return null; }
							set { }
						}

						public void NotifyUpdate()
						{
						}
					}
				}



				#region Properties

				/// <summary>
				/// Reset to 0 each time BeginAddRow runs; nothing else in this class reads or
				/// changes it.
				/// </summary>
				public int EditedFilds
				{
					get { return _editedFilds; }
					set { _editedFilds = value; }
				}

				#endregion


				#region IDisposable Members

				/// <summary>
				/// Removes the indicator from its parent, then cancels any pending add so the
				/// binding manager's edit is not left open.
				/// </summary>
				public void Dispose()
				{
					if (_indicator != null && _indicator.Parent != null)
						_indicator.Parent.RemoveChild(_indicator);
					CancelAddRow();
				}

				#endregion

				#region Methods

				/// <summary>
				/// Cancels another handler's pending add first, so only one per grid is active. It
				/// then calls AddNew and takes the handler's LastAddedNode as the new record. If
				/// that node has a data accessor, the indicator is hidden and the node is docked at
				/// the bottom, flagged as the add row and scrolled into view. It is expanded when
				/// hierarchical, and an editor opens on its first cell at the cursor. Otherwise the
				/// add is cancelled at once. A call while already adding only resets EditedFilds.
				/// </summary>
				public void BeginAddRow()
				{
					_editedFilds = 0;
					if (!_adding)
					{
						if (_grid._impl._currentAddHandler != null && !ReferenceEquals(_grid._impl._currentAddHandler, this))
							_grid._impl._currentAddHandler.CancelAddRow();


						_grid._impl._currentAddHandler = this;

						_bindingManager.AddNew();

						_adding = true;
						_addingNode = _handler.LastAddedNode;

						if (_addingNode != null && _addingNode.DataAccessor != null && _grid != null)
						{
							_indicator.Filtered = true;
							// Current-row changes are blocked while the new node is set up and
							// opened for editing, and allowed again afterwards.
							_grid._impl.CanCurrentChange = false;
							_addingNode.Dock = RowDockStyle.Bottom;
							_addingNode.SetAddDataRowFlag();
							_addingNode.EnsureVisible();

							if (_addingNode.DataAccessor.HierarchicalFields != null)
								_addingNode.Expanded = true;

							var cell = _addingNode.Row[0];
							if (cell != null)
							{
								_grid._impl.MouseManager.DoEditCell(cell, _grid.PointToClient(Cursor.Position));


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
				/// Does nothing unless an add is pending. It cancels the binding manager's edit,
				/// drops the new node reference, shows the indicator again and clears this
				/// handler's registration on the grid.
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
				/// Commits the pending add with EndCurrentEdit. If LastAddedNode is then a
				/// different node, the node added here is removed from its parent. If it is still
				/// the same node, the add-row flag moves from it back to the indicator and the row
				/// and its child rows are repainted. Either way the indicator is shown again and
				/// the registration is cleared.
				/// </summary>
				public void EndAddRow()
				{
					if (_adding)
					{
						_adding = false;
						var lastNode = _addingNode;

						_bindingManager.EndCurrentEdit();
						if (lastNode != null)
						{
							if (lastNode.Parent != null && !ReferenceEquals(lastNode, _handler.LastAddedNode))
							{
								lastNode.Parent.RemoveChild(lastNode);
							}
							else if (lastNode.Parent != null)
							{
								_indicator.SetAddDataRowFlag();
								lastNode.DropAddDataRowFlag();
								lastNode.Row.Invalidate();
								foreach (Row row in lastNode.Row.Children)
									row.Invalidate();
							}
							_addingNode = null;
						}
						_indicator.Filtered = false;
						_indicator.EnsureVisible();

						_grid._impl._currentAddHandler = null;
					}
				}

				#endregion
			}

			/// <summary>
			/// Image holder that accepts drops and passes every drag event to the owning grid, so
			/// dragging over the image works like dragging over the grid. It owns its background
			/// image.
			/// </summary>
			private sealed class ImageIndicator : TransparentImageHolder
			{
				private readonly Grid _owner;

				public ImageIndicator(Grid owner)
				{
					_owner = owner;
					AllowDrop = true;
				}

				public void SetNewImage(Bitmap newImage)
				{
					var oldImage = BackgroundImage;
					// Cleared before the old image is disposed, so the control never holds a
					// disposed image.
					BackgroundImage = (Image) null;
					if (oldImage != null)
						oldImage.Dispose();
					BackgroundImage = newImage;
				}

				/// <summary>
				/// Disposes the current image before the base disposal.
				/// </summary>
				protected override void Dispose(bool disposing)
				{
					SetNewImage(null);
					base.Dispose(disposing);
				}


				protected override void OnDragEnter(DragEventArgs drgevent)
				{
					_owner.OnDragEnter(drgevent);
				}

				protected override void OnDragOver(DragEventArgs drgevent)
				{
					_owner.OnDragOver(drgevent);
				}

				protected override void OnDragLeave(EventArgs e)
				{
					_owner.OnDragLeave(e);
				}

				protected override void OnDragDrop(DragEventArgs drgevent)
				{
					_owner.OnDragDrop(drgevent);
				}
			}

			#endregion

			/// <summary>
			/// Immutable highlight record: UTC end time, full interval, and back and fore colors.
			/// </summary>
			private struct HighlightInfo
			{
				private readonly DateTime _endTime;
				private readonly TimeSpan _interval;
				private readonly Color _backColor;
				private readonly Color _foreColor;

				public HighlightInfo(DateTime endTime, TimeSpan interval, Color backColor, Color foreColor)
				{
					_endTime = endTime;
					_interval = interval;
					_backColor = backColor;
					_foreColor = foreColor;
				}

				public DateTime EndTime
				{
					get { return _endTime; }
				}

				public TimeSpan Interval
				{
					get { return _interval; }
				}

				public Color BackColor
				{
					get { return _backColor; }
				}

				public Color ForeColor
				{
					get { return _foreColor; }
				}
			}

			/// <summary>
			/// Returns Color.Empty when the key has no entry. An expired entry still returns its
			/// color until RemainingHighlight or the clean timer removes it.
			/// </summary>
			internal Color GetHighlightColor(long key)
			{
				Color result = Color.Empty;
				HighlightInfo info;
				if (highlightContainer.TryGetValue(key, out info))
				{
					result = info.BackColor;
				}
				return result;
			}

			internal Color GetHighlightForeColor(long key)
			{
				Color result = Color.Empty;
				HighlightInfo info;
				if (highlightContainer.TryGetValue(key, out info))
				{
					result = info.ForeColor;
				}
				return result;
			}

			#region UpdateHighlight

			/// <summary>
			/// Ignored for cells without a row or column. A positive interval sets the end time to
			/// now plus the interval and replaces any earlier entry; for example, 2 s ends 2 s from
			/// now. A zero or negative interval removes the highlight. The visible set, the cell's
			/// painting and the clean timer are then updated.
			/// </summary>
			internal void UpdateHighlight(Cell cell, TimeSpan interval, Color backColor, Color foreColor)
			{
				if (cell._row != null && cell._column != null)
				{
					long key = KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
					if (interval.TotalMilliseconds > 0)
					{
						var endTime = (DateTime.UtcNow + interval);
						if (highlightContainer.ContainsKey(key))
						{
							highlightContainer[key] = new HighlightInfo(endTime, interval, backColor, foreColor);
						}
						else
						{
							highlightContainer.Add(key, new HighlightInfo(endTime, interval, backColor, foreColor));
						}
					}
					else
					{
						highlightContainer.Remove(key);
					}
					UpdateHighlightVisibleContainer(cell);
					cell.Invalidate();
					UpdateHighlightCleanTimer();
				}
			}

			/// <summary>
			/// The clean timer runs exactly when at least one highlight is stored.
			/// </summary>
			private void UpdateHighlightCleanTimer()
			{
				if (highlightContainer.Count > 0)
				{
					if (!invalidateCleanTimer.Enabled)
					{
						invalidateCleanTimer.Start();
					}
				}
				else if (invalidateCleanTimer.Enabled)
				{
					invalidateCleanTimer.Stop();
				}
			}

			#endregion

			#region RemainingHighlight

			/// <summary>
			/// Returns end time minus now. Reading an expired highlight has side effects: it
			/// returns zero, removes the key from both dictionaries, repaints the cell and updates
			/// the clean timer.
			/// </summary>
			internal TimeSpan RemainingHighlight(Cell cell)
			{
				TimeSpan result = TimeSpan.Zero;
				if (cell._row != null && cell._column != null)
				{
					long key = KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
					HighlightInfo info;
					if (highlightContainer.TryGetValue(key, out info))
					{
						result = info.EndTime - DateTime.UtcNow;
						if (result <= TimeSpan.Zero)
						{
							result = TimeSpan.Zero;
							highlightContainer.Remove(key);
							highlightVisibleCells.Remove(key);
							cell.Invalidate();
							UpdateHighlightCleanTimer();
						}
					}
				}

				return result;
			}

			#endregion

			#region TotalHighlightInterval

			/// <summary>
			/// Falls back to the grid's Highlighting.Interval when the cell has no stored entry or
			/// the stored interval is negative.
			/// </summary>
			internal TimeSpan TotalHighlightInterval(Cell cell)
			{
				TimeSpan result = _grid.Highlighting.Interval;

				if (cell._row != null && cell._column != null)
				{
					long key = KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
					HighlightInfo info;
					if (highlightContainer.TryGetValue(key, out info))
					{
						result = info.Interval >= TimeSpan.Zero ? info.Interval : result;
					}
				}

				return result;
			}

			#endregion

			#region UpdateHighlightVisibleContainer

			/// <summary>
			/// Keeps highlightVisibleCells in step with one cell. An active highlight is kept only
			/// while the row's bounds have positive width and height; an ended one is repainted
			/// once more and removed. The invalidate timer then runs only while the set is not
			/// empty. Its interval is read from RefreshInterval only when the timer starts, so 50
			/// ms gives Interval 50.
			/// </summary>
			internal void UpdateHighlightVisibleContainer(Cell cell)
			{
				if (cell._row != null && cell._column != null)
				{
					long key = KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key);
					// RemainingHighlight may itself remove an expired key here.
					if (!Equals(RemainingHighlight(cell), TimeSpan.Zero))
					{
							if (highlightVisibleCells.ContainsKey(key))
							{
								Rectangle bounds = cell._row.Bounds;
								if (bounds.Height <= 0 || bounds.Width <= 0)
								{
									highlightVisibleCells.Remove(key);
								}
								else
								{
									highlightVisibleCells[key] = cell;
								}
							}
							else
							{
								Rectangle bounds = cell._row.Bounds;
								if (bounds.Height > 0 && bounds.Width > 0)
									highlightVisibleCells.Add(key, cell);
							}
	
					}
					else if (highlightVisibleCells.ContainsKey(key))
					{
						highlightVisibleCells[key].Invalidate();
						highlightVisibleCells.Remove(key);
					}
				}

				if (highlightVisibleCells.Count > 0)
				{
					if (!invalidateTimer.Enabled)
					{
						invalidateTimer.Interval = (int) _grid.Highlighting.RefreshInterval.TotalMilliseconds;
						invalidateTimer.Start();
					}
				}
				else if (invalidateTimer.Enabled)
				{
					invalidateTimer.Stop();
				}
			}

			/// <summary>
			/// Iterates a copy because UpdateHighlightVisibleContainer removes entries, and
			/// changing a dictionary while enumerating it throws.
			/// </summary>
			private void OnInvalidateTimerTick(object sender, EventArgs e)
			{
				if (highlightVisibleCells.Count > 0)
				{
					IList<Cell> cellList = new List<Cell>(highlightVisibleCells.Values);
					foreach (Cell cell in cellList)
					{
						// With fading, cells repaint every tick; without it, they repaint only
						// when the highlight ends.
						if (_grid.Highlighting.Fading)
						{
							cell.Invalidate();
						}
						UpdateHighlightVisibleContainer(cell);
					}
				}
			}

			#endregion

			/// <summary>
			/// Expired keys are collected first and removed afterwards, since a dictionary cannot
			/// change during enumeration. Only highlightContainer is purged here;
			/// highlightVisibleCells is left unchanged.
			/// </summary>
			private void OnInvalidateCleanTimerTick(object sender, EventArgs e)
			{
				if (highlightContainer.Count > 0)
				{
					var keys = new List<long>();
					var now = DateTime.UtcNow;
					foreach (var item in highlightContainer)
					{
						var highlightInfo = item.Value;
						var residue = highlightInfo.EndTime - now;
						if (residue <= TimeSpan.Zero)
						{
							keys.Add(item.Key);
						}
					}
					foreach (var key in keys)
					{
						highlightContainer.Remove(key);
					}
				}

				UpdateHighlightCleanTimer();
			}
		}

		public partial class ThemeAppearance
		{
			#region properties paint

			private readonly ProxyAppearance _columnNormal;
			private readonly ProxyAppearance _columnPressed;
			private readonly ProxyAppearance _columnHover;
			private readonly ProxyAppearance _groupPanel;
			private readonly ProxyAppearance _rowSelectorNormal;
			private readonly ProxyAppearance _rowSelectorPressed;
			private readonly ProxyAppearance _rowSelectorHover;
			private readonly ProxyAppearance _evenRow;
			private readonly ProxyAppearance _oddRow;
			private readonly ProxyAppearance _groupRow;
			private Color _selectionColor;
			private Color _focusedRowColor;
			private Color _backColor;
			private Image _currentRowImage;
			private Image _addRowImage;
			private Color _addRowColor;
			private Color _editorHotFrameColor;
			private Color _lassoSelectionColor;

			#endregion

			private ProxyAppearance _editor;
			private readonly ProxyAppearance.AppearanceChangedCallback _callback;

			#region constructor
			/// <summary>
			/// Each part gets its own ProxyAppearance over a fresh Appearance. Colors come from
			/// Preferences.Grid, images from the defaults, the editor hot frame is blue, and the
			/// lasso is red at alpha 60.
			/// </summary>
			public ThemeAppearance()
			{
				_columnNormal = new ProxyAppearance(new Appearance(), _callback);
				_columnPressed = new ProxyAppearance(new Appearance(), _callback);
				_columnHover = new ProxyAppearance(new Appearance(), _callback);
				_rowSelectorNormal = new ProxyAppearance(new Appearance(), _callback);
				_rowSelectorPressed = new ProxyAppearance(new Appearance(), _callback);
				_rowSelectorHover = new ProxyAppearance(new Appearance(), _callback);
				_groupPanel = new ProxyAppearance(new Appearance(), _callback);
				_evenRow = new ProxyAppearance(new Appearance(), _callback);
				_oddRow = new ProxyAppearance(new Appearance(), _callback);
				_groupRow = new ProxyAppearance(new Appearance(), _callback);
				_selectionColor = Preferences.Grid.SelectionColor;
				_focusedRowColor = Preferences.Grid.FocusColor;
				_backColor = Preferences.Grid.BackColor;
				_currentRowImage = DefaultCurrentRowImage;
				_addRowImage = DefaultAddRowImage;
				_addRowColor = Preferences.Grid.AddingDataRowColor;
				_editorHotFrameColor = Color.Blue;
				_lassoSelectionColor = Color.FromArgb(60, Color.Red);
				_editor = new ProxyAppearance(new Appearance(), _callback);
			}
			#endregion
		}
	}
}
