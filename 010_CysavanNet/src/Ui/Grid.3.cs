/*
 * Classifies a client point into a HitTestInfo region, and the drag-and-drop overrides build on
 * that result. HitTest checks the top-level header band first, then the scrollable layout. In the
 * scrollable layout it checks nested headers drawn above a row, then the row's selector, expander,
 * indent and cells. The drag overrides combine HitTest, HitTests.RowTest and _impl helpers to pick
 * an effect and a drop position, raise the content events, and keep the drop indicator on one grid
 * at a time. The drag state on Impl is set by the source grid in OnDragBegin and read by the
 * target grid's handlers while DoDragDrop blocks. The appearance and highlighting properties are
 * designer-serialized only when they differ from freshly built defaults.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Security;
using System.Threading;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Configuration;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Windows.Forms.VisualStyles;
using System.Xml.Schema;
using Microsoft.Win32;

using Cysavan.Net.Ui;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Ui {
	public partial class Grid : Control, ISupportInitialize {
		/// <summary>
		/// Regions are tested in a fixed order and the first match wins; a point that nothing
		/// claims is OutsideGrid. In right-to-left layout the selector and indent move to the right
		/// edge, so every X test is mirrored against ClientRectangle.Width.
		/// </summary>
		[Browsable(false)]
		public HitTestInfo HitTest(Point pt) {
			bool IsRightToLeft = _impl.IsRightToLeft;
			// Only the first header gets the fixed band at the top; headers of deeper levels are
			// hit-tested further down, as parent headers drawn above their rows.
			var header = Headers.Count > 0 ? Headers[0] : null; // First level of hierarchy
			if(header != null && header.Visible) {
				// The level-0 hierarchical indent is the strip before the first column, and in
				// that band it counts as the header selector.
				int HierarchicalIndent = PaintHelper.HierarchicalIndent(this, 0);
				if(pt.Y >= 0 && pt.Y < header.Height) { // Headers on the topmost level of hierarchy
					if(pt.X < 0 || pt.X >= ClientRectangle.Width)
						return HitTestInfo.OutsideGrid;
					if(!IsRightToLeft && (pt.X >= 0 && pt.X < HierarchicalIndent))
						return HitTestInfo.HeaderSelector;
					else if(IsRightToLeft && pt.X >= (ClientRectangle.Width - HierarchicalIndent) && pt.X < ClientRectangle.Width)
						return HitTestInfo.HeaderSelector;
					else if((!IsRightToLeft && pt.X >= HierarchicalIndent) || (IsRightToLeft && pt.X < (ClientRectangle.Width - HierarchicalIndent))) {
						// In left-to-right layout the indent is subtracted so the header's column
						// test works in header-local X; in right-to-left layout X is passed
						// unchanged.
						var col = header._impl.HitTest(pt.X - (IsRightToLeft ? 0 : HierarchicalIndent));
						if(col != null) {
							// With grouping enabled, the top GroupPanelHeight pixels belong to the
							// group panel, so column parts are only reported below it.
							if(pt.Y >= (header.GroupingEnabled ? header.GroupPanelHeight : 0)) {
								var xxv = header._impl.GetVisibleXVector(col);
								// The resize grip is the 4 pixels at the column's trailing edge.
								// Example, left to right: indent 20, column X 100 and width 80, so
								// pt.X - 20 >= 176, which means pt.X from 196 up.
								if(col.Resizable && ((!IsRightToLeft && (pt.X - HierarchicalIndent) >= (xxv.X + xxv.Width - 4)) || (IsRightToLeft && pt.X < xxv.X + 4))) {
									// In the upper band of a merged column, a separator is
									// reported only where the next visible column is not part of
									// the same merge, that is, at the merged block's outer edge.
									if(col.MergedColumn == null || pt.Y >= col.MergedColumn.Height) {
										return HitTestInfo.ColumnSeparator;
									} else {
										var nextCol = col.VisibleIndex < (col.Header.VisibleColumns.Count - 1) ? col.Header.VisibleColumns[col.VisibleIndex + 1] : null;
										if(nextCol == null || nextCol.MergedColumn != col.MergedColumn) {
											return HitTestInfo.ColumnSeparator;
										}
									}
								}
								// The filter zone is 12 pixels at the trailing edge. Since it is
								// checked after the grip, a resizable column leaves 8 pixels for
								// the filter icon.
								if(Helper.CanShowColumnFilter(col) && ((!IsRightToLeft && (pt.X - HierarchicalIndent) >= (xxv.X + xxv.Width - 12)) || (IsRightToLeft && pt.X < xxv.X + 12))) {
									if(col.MergedColumn == null || pt.Y >= col.MergedColumn.Height) {
										return HitTestInfo.ColumnFilterIcon;
									}
								}

								// Above the merged column's height the point is on the shared
								// merged caption rather than on the individual column.
								if(col.MergedColumn != null && pt.Y < col.MergedColumn.Height)
									return HitTestInfo.MergedColumn;
								return HitTestInfo.Column;
							}
						}
						// Reached when no column lies under X or the point is inside the group
						// panel. Grouped-column rectangles are computed with a null parent row for
						// the top level.
						if(pt.Y >= 0 && pt.Y < (header.GroupingEnabled ? header.GroupPanelHeight : 0)) {// If we are probably over the header's grouping panel, we should check it.
							foreach(Column c in header) {
								var rcGrpCol = Helper.GetGroupedColumnBounds(this, c, null, ClientRectangle);
								if(rcGrpCol.Contains(pt)) {
									// Same 4-pixel grip and 12-pixel filter rules as for column
									// headers, measured against the grouped column's rectangle.
									if(c.Resizable && ((!IsRightToLeft && ((rcGrpCol.Right - pt.X) <= 4)) || (IsRightToLeft && pt.X >= rcGrpCol.Left && pt.X < rcGrpCol.Left + 4)))
										return HitTestInfo.ColumnSeparator;
									if(Helper.CanShowColumnFilter(c) && ((!IsRightToLeft && ((rcGrpCol.Right - pt.X) <= 12)) || (IsRightToLeft && pt.X < rcGrpCol.Left + 12)))
										return HitTestInfo.ColumnFilterIcon;

									return HitTestInfo.GroupedColumn;
								}
							}
							return HitTestInfo.HeaderGroupPanel;
						}
					}
					// Anything else inside the top header band, such as space past the last
					// column, ends up here.
					return HitTestInfo.HeaderEmptyRight;
				}
			}
			// Points outside the scrollable layout's bounds skip all row tests and return
			// OutsideGrid.
			var layout = _impl.GridLayout.ScrollableLayout;
			var rcScroll = layout.Bounds;
			if(rcScroll.Contains(pt)) {
				var rowSelectorWidth = RowSelector.Visible ? RowSelector.Width : 0;
				// The row is found by Y alone through the rows layout. A null result means the
				// point lies below the last row.
				var node = Rows.PrivateContext.Layout.HitTest(pt.Y);
				var row = node != null ? node.Row : null;
				if(row != null) {
					// A Y above the row's own bounds means the point is on the nested header drawn
					// between the parent row and this row.
					if(pt.Y < row.Bounds.Top) { // Parent header is above the current row
						var parRow = row.Parent;
						var hdr = row.Header;
						if(parRow != null && hdr != null) {
							if(!IsRightToLeft && pt.X >= 0 && pt.X < rowSelectorWidth || IsRightToLeft && pt.X >= ClientRectangle.Width - rowSelectorWidth && pt.X < ClientRectangle.Width)
								return HitTestInfo.HeaderSelector;
							if((!IsRightToLeft && pt.X < parRow.Bounds.Left) || (IsRightToLeft && pt.X >= parRow.Bounds.Right))
								return HitTestInfo.HeaderHierarchicalIndent;

							var y = parRow.Bounds.Bottom;
							// For a parent row of zero height, the header top is moved down to the
							// first visible row's top minus the header height, if that is lower.
							// Example: parent bottom 0, first visible top 50, header height 30, so
							// y = 20.
							if(parRow.Bounds.Height == 0) {
								var fv = Rows.PrivateContext.Layout.FirstVisibleIndex >= 0 && Rows.PrivateContext.Layout.FirstVisibleIndex < Rows.Count ? Rows[Rows.PrivateContext.Layout.FirstVisibleIndex] : null;
								y = Math.Max(y, fv == null ? y : fv.Bounds.Top - hdr.Height);
							}
							// Grouped columns of the nested header are only tested inside its
							// group panel band, from y to y + GroupPanelHeight.
							if(pt.Y >= y && pt.Y < y + (hdr.GroupingEnabled ? hdr.GroupPanelHeight : 0)) { // We should hit test only if we are really over the parent's header.
								foreach(Column c in hdr) {
									var rcGrpCol = Helper.GetGroupedColumnBounds(this, c, parRow, ClientRectangle);
									if(rcGrpCol.Contains(pt)) {
										if(c.Resizable && ((!IsRightToLeft && ((rcGrpCol.Right - pt.X) <= 4)) || (IsRightToLeft && pt.X >= rcGrpCol.Left && pt.X < rcGrpCol.Left + 4)))
											return HitTestInfo.ColumnSeparator;
										if(Helper.CanShowColumnFilter(c) && ((!IsRightToLeft && ((rcGrpCol.Right - pt.X) <= 12)) || (IsRightToLeft && pt.X < rcGrpCol.Left + 12)))
											return HitTestInfo.ColumnFilterIcon;

										return HitTestInfo.GroupedColumn;
									}
								}
								return HitTestInfo.HeaderGroupPanel;
							}

							// For header levels from 1 upward, one expander button width is
							// removed per group ancestor. Example: indent 60, two group ancestors,
							// ButtonWidth 16, so ht = 28.
							var ht = PaintHelper.HierarchicalIndent(this, row.node.RealLevel);
							if(hdr.Level >= 1) {
								int gl = 0;
								for(var p = parRow; p != null; p = p.Parent) gl += (p.IsGroup ? 1 : 0);
								ht -= (gl * Hierarchy.ButtonWidth);
							}
							var col = hdr._impl.HitTest(pt.X - (IsRightToLeft ? 0 : ht));
							if(col != null) {
								var rcCol = hdr._impl.GetVisibleXVector(col);
								// The merged-column band here is measured from the header top y
								// rather than from 0. The right-to-left grip uses a strict pt.X >
								// rcCol.X.
								if(col.Resizable && ((!IsRightToLeft && ((pt.X - ht) >= (rcCol.X + rcCol.Width - 4))) || (IsRightToLeft && pt.X > rcCol.X && pt.X < rcCol.X + 4))) {
									if(col.MergedColumn == null || pt.Y >= (y + col.MergedColumn.Height)) {
										return HitTestInfo.ColumnSeparator;
									}
									var nextCol = col.VisibleIndex < (col.Header.VisibleColumns.Count - 1) ? col.Header.VisibleColumns[col.VisibleIndex + 1] : null;
									if(nextCol == null || nextCol.MergedColumn != col.MergedColumn) {
										return HitTestInfo.ColumnSeparator;
									}
								}
								// Unlike the top header band, a filter-zone hit inside the merged
								// caption band returns MergedColumn directly.
								if(Helper.CanShowColumnFilter(col) && ((!IsRightToLeft && ((pt.X - ht) >= (rcCol.X + rcCol.Width - 12))) || (IsRightToLeft && pt.X > rcCol.X && pt.X < rcCol.X + 12))) {
									if(col.MergedColumn == null || pt.Y >= (y + col.MergedColumn.Height)) {
										return HitTestInfo.ColumnFilterIcon;
									} else if(col.MergedColumn != null) {
										return HitTestInfo.MergedColumn;
									}
								}

								if(col.MergedColumn != null && pt.Y < (y + col.MergedColumn.Height))
									return HitTestInfo.MergedColumn;
								return HitTestInfo.Column;
							}
							// The nested header was hit but no column lies under X.
							return HitTestInfo.HeaderEmptyRight;
						}
					} else {
						// The row selector occupies rowSelectorWidth pixels at the left edge, or
						// at the right edge in right-to-left layout. It is zero wide when hidden.
						if(!IsRightToLeft && pt.X >= 0 && pt.X < rowSelectorWidth || IsRightToLeft && pt.X >= (ClientRectangle.Width - rowSelectorWidth) && pt.X < ClientRectangle.Width) {
							var rcRow = row.Bounds;
							// The bottom 4 pixels of a row's selector are the row-resize grip, but
							// only when RowSelector.Resizable is set.
							if(RowSelector.Resizable && pt.Y >= (rcRow.Bottom - 4) && pt.Y < rcRow.Bottom)
								return HitTestInfo.RowSeparator;
							return HitTestInfo.RowSelector;
						}
						// Expander, indent and group-row checks come before cell tests, so a group
						// row never resolves to a cell.
						var rcExpander = row.ExpandButtonBounds;
						if(rcExpander.Contains(pt))
							return HitTestInfo.ExpansionButton;
						var rcIndent = row.HierarchicalIndent;
						if(rcIndent.Contains(pt))
							return HitTestInfo.RowHierarchicalIndent;
						if(row.node.IsGroup)
							return HitTestInfo.GroupRow;
						var hdr = row.Header;
						if(hdr != null) {
							int offset;
							// ColumnTest also returns the point's offset within the found column,
							// which the separator test below uses.
							var col = HitTests.ColumnTest(hdr, pt, out offset);
							if(col != null) {
								var rcCol = hdr._impl.GetVisibleXVector(col);
								// Left to right, the grip is the last 4 pixels of the column:
								// width 80 and offset 78 give 2 < 4. Right to left, it is offsets
								// 0 to 3.
								if(col.Resizable && ((!IsRightToLeft && offset <= rcCol.Width && rcCol.Width - offset < 4) || (IsRightToLeft && offset >= 0 && offset < 4))) {
									return HitTestInfo.CellVerticalSeparator;
								}

								var rcRow = row.Bounds;
								// The horizontal cell separator is gated by the row selector's
								// Resizable flag, not by any column setting.
								if(RowSelector.Resizable && pt.Y >= (rcRow.Bottom - 4) && pt.Y < rcRow.Bottom)
									return HitTestInfo.CellHorizontalSeparator;

								return HitTestInfo.Cell;
							} else {
								// A row with a header but no column under X; a row with no header
								// falls through to OutsideGrid.
								return HitTestInfo.RowEmptyRight;
							}
						}
					}
				} else {
					return HitTestInfo.EmptyBottom;
				}
			}
			return HitTestInfo.OutsideGrid;
		}

		/// <summary>
		/// Gets drag and drop settings
		/// </summary>
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Drad and drop settings")]
		public GridDragAndDrop DragAndDrop { get => _impl.DragAndDrop; }

		/// <summary>
		/// Occurs when a row starts to drag.
		/// </summary>
		public event EventHandler<DragContentBeginEventArgs> DragBegin {
			// The synchronized accessors lock on the grid instance while a handler is combined
			// into or removed from the delegate field.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dragBeginHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dragBeginHandler -= value; }
		}
		/// <summary>
		/// Occurs when a row ends a drag operation.
		/// </summary>
		public event EventHandler<DragContentEndEventArgs> DragEnd {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dragEndHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dragEndHandler -= value; }
		}
		/// <summary>
		/// Occurs when an external data content is being dragged and enters target grid's bounds.
		/// </summary>
		public event EventHandler<DragContentEventArgs> DragEnterContent {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dragEnterContentHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dragEnterContentHandler -= value; }
		}
		/// <summary>
		/// Occurs when an external data content is being dragged and the mouse is over the target grid.
		/// </summary>
		public event EventHandler<DragContentEventArgs> DragOverContent {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dragOverContentHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dragOverContentHandler -= value; }
		}
		/// <summary>
		/// Occurs when an external data content is dropped onnto the target grid.
		/// </summary>
		public event EventHandler<DragDropContentEventArgs> DragDropContent {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dragDropContentHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dragDropContentHandler -= value; }
		}

		/// <summary>
		/// Raises the DragBegin event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDragBegin(DragContentBeginEventArgs e) {
			// Handlers run first and may cancel, or change Content, Data and AllowedEffects,
			// before any drag state is set.
			if(dragBeginHandler != null) dragBeginHandler(this, e);
			if(e.Cancel == false) {
				// The state is published before DoDragDrop so that target grids' drag overrides
				// can read it during the blocking call. The finally block clears it even if
				// DoDragDrop or a DragEnd handler throws.
				try {
					Impl.DragSource = this;
					Impl.DragContent = e.Content;
					Impl.DragAllowedEffects = e.AllowedEffects;
					// The timer ticks every 50 ms inside DoDragDrop's message loop, and the loop's
					// return stops and disposes it. A throw skips these lines, so the finally
					// block does not stop the timer.
					_impl.ExpandAndScrollTimer = new System.Windows.Forms.Timer();
					_impl.ExpandAndScrollTimer.Interval = 50;
					_impl.ExpandAndScrollTimer.Tick += _impl.OnExpandAndScrollTimerTick;
					_impl.ExpandAndScrollTimer.Start();
					// DoDragDrop blocks until the drop or cancel and returns the final effect.
					// Null Data is replaced by an empty string.
					var effect = DoDragDrop(e.Data ?? String.Empty, e.AllowedEffects);
					_impl.ExpandAndScrollTimer.Stop();
					_impl.ExpandAndScrollTimer.Dispose();
					_impl.ExpandAndScrollTimer = null;
					Impl.LastTargedGrid = null;
					var args = new DragContentEndEventArgs(this, effect);
					OnDragEnd(args);
					// The indicator is removed only after the DragEnd handlers have run.
					_impl.DisposePositionIndicator();
				} finally {
					Impl.DragSource = null;
					Impl.DragContent = null;
					Impl.DragAllowedEffects = System.Windows.Forms.DragDropEffects.None;
				}
			}
		}

		/// <summary>
		/// Raises the DragEnd event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDragEnd(DragContentEndEventArgs e) {
			if(dragEndHandler != null) dragEndHandler(this, e);
		}

		/// <summary>
		/// Raises the DragEnterContent event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDragEnterContent(DragContentEventArgs e) {
			if(dragEnterContentHandler != null) dragEnterContentHandler(this, e);
		}

		/// <summary>
		/// Raises the DragOverContent event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDragOverContent(DragContentEventArgs e) {
			if(dragOverContentHandler != null) dragOverContentHandler(this, e);
		}

		/// <summary>
		/// Raises the DragDropContent event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnDragDropContent(DragDropContentEventArgs e) {
			// Unless a handler sets Handled, the grid performs the default action for the effect.
			// Effects other than Move, Copy or Link do nothing.
			if(dragDropContentHandler != null) dragDropContentHandler(this, e);
			if(!e.Handled) {
				if(e.Effect == DragDropEffects.Move) {
					e.DoMove();
				} else if(e.Effect == DragDropEffects.Copy) {
					e.DoCopy();
				} else if(e.Effect == DragDropEffects.Link) {
					e.DoLink(DragAndDrop.LinkWithHierarchy);
				}
			}
		}

		/// <summary>
		/// Raises the DragOver event.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent) {
			// DragEventArgs carries screen coordinates, so they are converted before hit testing.
			var pt = PointToClient(new Point(drgevent.X, drgevent.Y));
			var hitInfo = HitTest(pt);
			var row = HitTests.RowTest(pt);
			var effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
			var position = _impl.GetDropPosition(hitInfo, drgevent.KeyState);
			// Areas rejected by CanPreDrop force DragDropEffects.None without raising
			// DragOverContent.
			if(_impl.CanPreDrop(hitInfo)) {
				var e = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, row, position, drgevent.X, drgevent.Y, drgevent.KeyState);
				OnDragOverContent(e);
				// Handlers may retarget the row and position. The retargeted values drive both the
				// effect and the indicator update below.
				row = e.TargetRow;
				position = e.TargetPosition;
				drgevent.Effect = _impl.PostDropEffect(row, position, e.Content, e.Effect);
			} else {
				drgevent.Effect = DragDropEffects.None;
			}
			_impl.UpdateDropPositionIndicatior(pt, drgevent.Effect, hitInfo, row, position);
			// Only one grid shows a drop indicator: when the cursor moves to this grid, the
			// previously targeted grid's indicator is disposed.
			if(Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
				Impl.LastTargedGrid._impl.DisposePositionIndicator();
			Impl.LastTargedGrid = this;
			base.OnDragOver(drgevent);
		}

		/// <summary>
		/// Raises the DragEnter event.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent) {
			var pt = PointToClient(new Point(drgevent.X, drgevent.Y));
			var hitInfo = HitTest(pt);
			var row = HitTests.RowTest(pt);
			var effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
			var position = _impl.GetDropPosition(hitInfo, drgevent.KeyState);
			if(_impl.CanPreDrop(hitInfo)) {
				var e = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, row, position, drgevent.X, drgevent.Y, drgevent.KeyState);
				OnDragEnterContent(e);
				// Retargeted row and position affect only the effect here; the indicator is not
				// redrawn on enter.
				drgevent.Effect = _impl.PostDropEffect(e.TargetRow, e.TargetPosition, e.Content, e.Effect);
			} else {
				drgevent.Effect = DragDropEffects.None;
			}
			if(Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
				Impl.LastTargedGrid._impl.DisposePositionIndicator();
			Impl.LastTargedGrid = this;
			base.OnDragEnter(drgevent);
		}

		/// <summary>
		/// Raises the DragLeave event.
		/// </summary>
		protected override void OnDragLeave(EventArgs e) {
			// Leave is reported even when the cursor moves onto child areas; the indicator is
			// cleared only when the cursor position hit-tests as Empty or outside the grid.
			var hitInfo = HitTest(PointToClient(Cursor.Position));
			if(hitInfo == HitTestInfo.Empty || hitInfo == HitTestInfo.OutsideGrid) {
				_impl.DisposePositionIndicator();
				if(Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
					Impl.LastTargedGrid._impl.DisposePositionIndicator();
				Impl.LastTargedGrid = this;
			}
			base.OnDragLeave(e);
		}

		/// <summary>
		/// Raises the DragDrop event.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent) {
			var pt = PointToClient(new Point(drgevent.X, drgevent.Y));
			var hitInfo = HitTest(pt);
			var row = HitTests.RowTest(pt);
			var effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
			var position = _impl.GetDropPosition(hitInfo, drgevent.KeyState);
			// The args are built before the CanPreDrop check so their content, effect and target
			// can be copied into the drop args below.
			var e = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, row, position, drgevent.X, drgevent.Y, drgevent.KeyState);

			if(_impl.CanPreDrop(hitInfo)) {
				// DragOverContent handlers run once more at drop time to settle the final target
				// and effect.
				OnDragOverContent(e);
				drgevent.Effect = _impl.PostDropEffect(e.TargetRow, e.TargetPosition, e.Content, e.Effect);
			} else {
				drgevent.Effect = DragDropEffects.None;
			}

			if(drgevent.Effect != DragDropEffects.None) {
				// DragDropContent handlers may change Effect, and the grid takes focus only if the
				// final effect is not None.
				var ee = new DragDropContentEventArgs(this, Impl.DragSource, e.Content, e.AllowedEffects, e.Effect, e.Data, e.TargetRow, e.TargetPosition, drgevent.X, drgevent.Y, drgevent.KeyState);
				OnDragDropContent(ee);
				drgevent.Effect = ee.Effect;
				if(drgevent.Effect != DragDropEffects.None) Select();
			}
			// The indicator is disposed after every drop, whether or not anything was dropped.
			_impl.DisposePositionIndicator();
			base.OnDragDrop(drgevent);
		}
		/// <summary>
		/// The designer writes DragAndDrop only when it differs from a default instance, as judged
		/// by GridDragAndDrop's Equals.
		/// </summary>
		private Boolean ShouldSerializeDragAndDrop() { return !object.Equals(new GridDragAndDrop(), _impl.DragAndDrop); }

		/// <summary>
		/// Gets appearance settings
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Appearance")]
		[Description("Specifies navigation settings (KeyUp, KeyDows etc.)")]
		[RefreshProperties(RefreshProperties.All)]
		public GridAppearance Appearance { get => _impl.gridAppearance; }

		/// <summary>
		/// Raises the AppearanceChanged event.
		/// </summary>
		protected virtual void OnAppearanceChanged() {
			if(appearanceChangedHandler != null) appearanceChangedHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the grid's appearance is changed.
		/// </summary>
		[Description("Occurs when the grid's appearance is changed.")]
		public event EventHandler<EventArgs> AppearanceChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { appearanceChangedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { appearanceChangedHandler -= value; }
		}

		/// <summary>
		/// Compares against a new GridAppearance bound to the same impl, so only changed settings
		/// are serialized.
		/// </summary>
		private Boolean ShouldSerializeAppearance() { return !object.Equals(new GridAppearance(_impl), Appearance); }

		/// <summary>
		/// Gets the context menu shown for headers
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ContextMenuStrip HeaderContextMenu { get => _headerContextMenu; }

		/// <summary>
		/// Gets highlighting settings
		/// </summary>
		[Editor("Cysavan.Net.Design.HighlightingEditor,Cysavan.Net.Design,Culture=neutral,Version=2.10.2.23453,PublicKeyToken=4427dced42249680", typeof(UITypeEditor))]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Highlighting settings")]
		public GridHighlighting Highlighting {
			get {
				// Highlighting is created on first access, and the timer intervals are derived
				// from its Interval. Example: 200 ms gives invalidateTimer 200 and
				// invalidateCleanTimer 2000.
				if(_impl.gridHighlighting == null) {
					_impl.gridHighlighting = new GridHighlighting(this);
					_impl.invalidateTimer.Interval = (int)_impl.gridHighlighting.Interval.TotalMilliseconds;
					_impl.invalidateCleanTimer.Interval = (int)(10d * _impl.gridHighlighting.Interval.TotalMilliseconds);
				}
				return _impl.gridHighlighting;
			}
		}

		/// <summary>
		/// Reading Highlighting here creates the instance if it does not exist yet.
		/// </summary>
		private Boolean ShouldSerializeHighlighting() { return !object.Equals(new GridHighlighting(this), Highlighting); }

		/// <summary>
		/// Orders by Id ascending, and equal Ids compare as 0. The signature fits
		/// Comparison&lt;SerializationIndexInfo&gt;.
		/// </summary>
		private static int CompareSerializationIndex(SerializationIndexInfo x, SerializationIndexInfo y) {
			if(x.Id < y.Id) return -1;
			if(x.Id > y.Id) return 1;
			return 0;
		}

		/// <summary>
		/// Grid appearance settings
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Specifies navigation settings (KeyUp, KeyDows etc.)")]
		public sealed partial class GridAppearance {
			/// <summary>
			/// Each proxy wraps a selector or a settings object together with a change callback
			/// supplied by the grid impl.
			/// </summary>
			private readonly ProxyAppearance _groupRowAppearance;
			private readonly ProxyImageSettings _groupRowImageSettings;
			private readonly ProxyTextSettings _groupRowTextSettings;
			private readonly ProxyAppearance _evenAppearance;
			private readonly ProxyAppearance _oddAppearance;
			private readonly ProxyAppearance _groupPanelAppearance;
			private readonly ProxyAppearance _columnPanelAppearance;
			/// <summary>
			/// The line flags default to false, while horizontal full-size lines default to true.
			/// Both line colors start as LightGray.
			/// </summary>
			private bool _verticalLines;
			private bool _horizontalLines;
			private bool _verticalFullSizeLines;
			private readonly Impl _gridImpl;
			private System.Drawing.ContentAlignment _groupRowTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			private Color _verticalLinesColor = Color.LightGray;
			private Color _horizontalLinesColor = Color.LightGray;
			private bool _horizontalFullSizeLines = true;

			/// <summary>
			/// Each appearance proxy is followed by Update(). Group-row and row appearance changes
			/// call FireAppearanceChanged, while group-panel and column-panel changes call
			/// FireAppearanceHeaderChanged.
			/// </summary>
			internal GridAppearance(Impl gridImpl) {
				var imageSettings = new ImageSettings();
				// The group-row image defaults to MiddleLeft, the same as _groupRowTextAlignment.
				imageSettings.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
				_groupRowImageSettings = new ProxyImageSettings(imageSettings, gridImpl.FireAppearanceChanged);
				_groupRowTextSettings = new ProxyTextSettings(new TextSettings(), gridImpl.FireAppearanceChanged);
				_groupRowAppearance = new ProxyAppearance(new GroupRowAppearanceSelector(gridImpl), gridImpl.FireAppearanceChanged);
				_groupRowAppearance.Update();
				// Even and odd rows use the same selector type, distinguished by the boolean
				// argument.
				_evenAppearance = new ProxyAppearance(new RowAppearanceSelector(gridImpl, true), gridImpl.FireAppearanceChanged);
				_evenAppearance.Update();
				_oddAppearance = new ProxyAppearance(new RowAppearanceSelector(gridImpl, false), gridImpl.FireAppearanceChanged);
				_oddAppearance.Update();
				_groupPanelAppearance = new ProxyAppearance(new GroupPanelAppearanceSelector(gridImpl), gridImpl.FireAppearanceHeaderChanged);
				_groupPanelAppearance.Update();
				_columnPanelAppearance = new ProxyAppearance(new ColumnPanelAppearanceSelector(gridImpl), gridImpl.FireAppearanceHeaderChanged);
				_columnPanelAppearance.Update();
				_gridImpl = gridImpl;
			}
		}
	}
}
