using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Ui
{
	public partial class Grid : Control, ISupportInitialize
	{
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			// The base call comes first so the RightToLeftChanged event and the new value are in
			// place before the implementation re-lays itself out.
			base.OnRightToLeftChanged(e);
			_impl.UpdateRightToLeft();
		}

		protected override void OnParentRightToLeftChanged(EventArgs e)
		{
			// An inherited RightToLeft value can change through the parent alone. Without this
			// override, the layout would stay in the old direction when the parent flips.
			base.OnParentRightToLeftChanged(e);
			_impl.UpdateRightToLeft();
		}

		#region Hierarchy

		/// <summary>
		/// Gets the HierarchySettings object.
		/// </summary>
		[Description("Hierarchy settings")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridHierarchy Hierarchy
		{
			get
			{
				// The settings object is created on first access, so this property never returns
				// null and callers need no null check.
				if (_impl.gridHierarchy == null)
					_impl.gridHierarchy = new GridHierarchy(this);
				return _impl.gridHierarchy;
			}
		}


		// This method is used by FormDesigner to determine, whether to include a Hierarchy property in the generated code.
		private bool ShouldSerializeHierarchy()
		{
			// The designer writes Hierarchy into generated code only when at least one of its
			// settings differs from these defaults: HideWhenNoChildren buttons, button width 11,
			// hierarchical lines and fields both enabled, and black line colour. If any default in
			// GridHierarchy changes, this list must change with it. Otherwise values will be
			// omitted from, or needlessly written to, designer code. Reading Hierarchy here also
			// creates it if it does not yet exist.
			return !ExpansionButtonBehaviour.HideWhenNoChildren.Equals(Hierarchy.ButtonBehaviour) ||
			       !11.Equals(Hierarchy.ButtonWidth) || !Hierarchy.EnableHierarchicalLines ||
			       !Hierarchy.EnableHierarchicalFields || !Color.Black.Equals(Hierarchy.HierarchicalLinesColor);
		}

		#endregion

		#region Events CalledFromLib

		/// <summary>
		/// This method is called from library to notify that RowAppearance has been changed.
		/// </summary>
		protected virtual void OnRowAppearanceChanged(Row row)
		{
			// Like the other notifiers in this region, this creates args only when a handler is
			// attached, so unobserved changes cost no allocation.
			if (this.RowAppearanceChanged != null) RowAppearanceChanged(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row height has been changed.
		/// </summary>
		protected virtual void OnRowHeightChanged(Row row)
		{
			if (this.RowHeightChanged != null) RowHeightChanged(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row visibility has been changed.
		/// </summary>
		protected virtual void OnRowVisibilityChanged(Row row)
		{
			if (this.RowVisibilityChanged != null) RowVisibilityChanged(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row expansion is about to be changed.
		/// </summary>
		protected virtual bool OnRowExpansionChanging(Row row, bool newValue)
		{
			// false is the default so that expansion proceeds when nothing listens.
			bool cancel = false;
			if (this.RowExpansionChanging != null)
			{
				GridRowExpansionEventArgs e = new GridRowExpansionEventArgs(this, row, newValue);
				RowExpansionChanging(this, e);
				// A true return means "cancel the expansion change". It stays false when there are
				// no subscribers or when no handler sets Cancel.
				cancel = e.Cancel;
			}
			return cancel;
		}


		/// <summary>
		/// This method is called from library to notify that row expansion state has been changed.
		/// </summary>
		protected virtual void OnRowExpansionChanged(Row row)
		{
			if (this.RowExpansionChanged != null) RowExpansionChanged(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row selection state has been changed.
		/// </summary>
		protected virtual void OnSelectionChanged(Row row)
		{
			if (this.SelectionChanged != null) SelectionChanged(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that selection of the row is beeing changed.
		/// </summary>
		protected virtual bool OnSelectionChanging(Row row, bool newState)
		{
			if (this.SelectionChanging != null)
			{
				GridRowSelectionEventArgs e = new GridRowSelectionEventArgs(this, row, newState);
				SelectionChanging(this, e);
				// A handler may overwrite NewSelectionState. The returned value, not the requested
				// one, is the state the caller should apply. With no subscribers, the requested
				// state passes through unchanged.
				newState = e.NewSelectionState;
			}
			return newState;
		}

		/// <summary>
		/// This method is called from library to notify that new row has been added.
		/// </summary>
		protected virtual void OnRowAdded(Row row)
		{
			if (this.RowAdded != null) RowAdded(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that new row is being added. 
		/// </summary>
		protected virtual void OnRowAdding(Row parentRow, ref object dataObject, ref InsertionType insertionType)
		{
			if (this.RowAdding != null)
			{
				GridRowAddingEventArgs e = new GridRowAddingEventArgs(parentRow, dataObject, insertionType);
				RowAdding(this, e);
				// Handlers may replace the data object and the insertion type. Both are written
				// back through the ref parameters so the caller inserts what the handler chose.
				// With no subscribers, both stay as passed in.
				dataObject = e.DataObject;
				insertionType = e.InsertionType;
			}
		}


		/// <summary>
		/// This method is called from library to notify that row is about to be removed.
		/// </summary>
		protected virtual void OnRowRemoving(Row row)
		{
			if (this.RowRemoving != null) RowRemoving(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row has been removed.
		/// </summary>
		protected virtual void OnRowRemoved(Row row)
		{
			if (this.RowRemoved != null) RowRemoved(this, new GridRowEventArgs(this, row));
		}

		/// <summary>
		/// This method is called from library to notify that row has been moved.
		/// </summary>
		protected virtual void OnRowMoved(Row row)
		{
			if (this.RowMoved != null) RowMoved(this, new GridRowEventArgs(this, row));
		}


		/// <summary>
		/// This method is called from library to notify that row has been updated.
		/// </summary>
		protected virtual void OnRowUpdated(Row row, IDataField field)
		{
			if (this.RowUpdated != null) RowUpdated(this, new GridRowUpdateEventArgs(this, row, field));
		}

		/// <summary>
		/// This method is called from library to notify that cell is clicking.
		/// </summary>
		protected virtual void OnCellClicking(Cell cell)
		{
			if (this.CellClicking != null) CellClicking(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell has been clicked.
		/// </summary>
		protected virtual void OnCellClicked(Cell cell)
		{
			if (this.CellClicked != null) CellClicked(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell focus changed.
		/// </summary>
		protected virtual void OnCellEnter(Cell cell)
		{
			if (this.CellEnter != null) CellEnter(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell focus changed.
		/// </summary>
		protected virtual void OnCellLeave(Cell cell)
		{
			if (this.CellLeave != null) CellLeave(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell appearance has been changed.
		/// </summary>
		protected virtual void OnCellAppearanceChanged(Cell cell)
		{
			if (this.CellAppearanceChanged != null) CellAppearanceChanged(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell image has been changed.
		/// </summary>
		protected virtual void OnCellImageChanged(Cell cell)
		{
			if (this.CellImageChanged != null) CellImageChanged(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell format has been changed.
		/// </summary>
		protected virtual void OnCellFormatChanged(Cell cell)
		{
			if (this.CellFormatChanged != null) CellFormatChanged(this, new GridCellEventArgs(this, cell));
		}

		/// <summary>
		/// This method is called from library to notify that cell edit is beginning.
		/// </summary>
		protected virtual void OnCellBeginEdit(Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
		{
			GridCellBeginEditEventArgs e = new GridCellBeginEditEventArgs(this, cell, reason, editor, location);
			if (this.CellBeginEdit != null) CellBeginEdit(this, e);
			// The args object is built even when nobody subscribes, so the default edit start
			// still runs. A CellBeginEdit handler that sets Handled stops DoBeginEdit from
			// running. That handler then owns starting the edit, or nothing is edited.
			if (!e.Handled) e.DoBeginEdit();
		}

		/// <summary>
		/// This method is called from library to request editor for specific cell.
		/// </summary>
		protected virtual UITypeEditor OnCellEditor(Cell cell, UITypeEditor editor, ref bool editable)
		{
			if (this.CellEditor != null)
			{
				GridCellEditableEventArgs e = new GridCellEditableEventArgs(this, cell, editor, editable);
				e.Editor = editor;
				CellEditor(this, e);
				// The handler can swap the editor. The returned editor and the ref flag both carry
				// the handler's decision back to the caller. Without subscribers, the incoming
				// editor and editable flag are returned unchanged.
				editor = e.Editor;
				editable = e.Editable;
			}
			return editor;
		}

		/// <summary>
		/// This method is called from library to notify that cell edit is ending.
		/// </summary>
		protected virtual void OnCellEndEdit(Cell cell, StopEditReason reason, UITypeEditor editor)
		{
			GridCellEndEditEventArgs e = new GridCellEndEditEventArgs(this, cell, reason, editor);
			if (this.CellEndEdit != null) CellEndEdit(this, e);
			// This mirrors the begin-edit path. DoEndEdit runs unless a CellEndEdit handler sets
			// Handled. A handler that sets Handled takes over ending the edit, and the default
			// commit or cancel is skipped.
			if (!e.Handled) e.DoEndEdit();
		}

		/// <summary>
		/// This method is called from library to notify that header has been added.
		/// </summary>
		protected virtual void OnHeaderAdded(Header header)
		{
			if (this.HeaderAdded != null) HeaderAdded(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that header is about to be removed.
		/// </summary>
		protected virtual void OnHeaderRemoving(Header header)
		{
			if (this.HeaderRemoving != null) HeaderRemoving(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that header has been removed.
		/// </summary>
		protected virtual void OnHeaderRemoved(Header header)
		{
			if (this.HeaderRemoved != null) HeaderRemoved(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that header visibility has been changed.
		/// </summary>
		protected virtual void OnHeaderVisibilityChanged(Header header)
		{
			if (this.HeaderVisibilityChanged != null) HeaderVisibilityChanged(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that header height has been changed.
		/// </summary>
		protected virtual void OnHeaderHeightChanged(Header header)
		{
			if (this.HeaderHeightChanged != null) HeaderHeightChanged(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that header grouping has been changed.
		/// </summary>
		protected virtual void OnGroupingChanged(Header header)
		{
			if (this.GroupingChanged != null) GroupingChanged(this, new GridHeaderEventArgs(this, header));
		}

		/// <summary>
		/// This method is called from library to notify that new column has been added.
		/// </summary>
		protected virtual void OnColumnAdded(Column column)
		{
			if (this.ColumnAdded != null) ColumnAdded(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column is about to be removed.
		/// </summary>
		protected virtual void OnColumnRemoving(Column column)
		{
			if (this.ColumnRemoving != null) ColumnRemoving(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column has been removed.
		/// </summary>
		protected virtual void OnColumnRemoved(Column column)
		{
			if (this.ColumnRemoved != null) ColumnRemoved(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column appearance has been changed.
		/// </summary>
		protected virtual void OnColumnAppearanceChanged(Column column)
		{
			if (this.ColumnAppearanceChanged != null) ColumnAppearanceChanged(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column width has been changed.
		/// </summary>
		protected virtual void OnColumnWidthChanged(Column column)
		{
			if (this.ColumnWidthChanged != null) ColumnWidthChanged(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column visibility has been changed.
		/// </summary>
		protected virtual void OnColumnVisibilityChanged(Column column)
		{
			if (this.ColumnVisibilityChanged != null) ColumnVisibilityChanged(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column is moving.
		/// </summary>
		protected virtual void OnColumnMoving(Column column)
		{
			if (this.ColumnMoving != null) ColumnMoving(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that column has been moved.
		/// </summary>
		protected virtual void OnColumnMoved(Column column)
		{
			if (this.ColumnMoved != null) ColumnMoved(this, new GridColumnEventArgs(this, column));
		}

		/// <summary>
		/// This method is called from library to notify that focused column has been changed.
		/// </summary>
		protected virtual void OnFocusedColumnChanged(Column prevFocusedColumn, Column newFocusedColumn)
		{
			// Both the previous and the new focused column are passed. Either one may be null when
			// there was no focused column before or after the change.
			if (this.FocusedColumnChanged != null) FocusedColumnChanged(this, new FocusedColumnEventArgs(this, prevFocusedColumn, newFocusedColumn));
		}

		/// <summary>
		/// This method is called from library to notify that the sort has been changed.
		/// </summary>
		protected virtual void OnSortChanged()
		{
			// The shared EventArgs.Empty is passed because a sort change carries no data, which
			// also avoids an allocation per raise.
			if (this.SortChanged != null) SortChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// This method is called from library to calculate width of the cell.
		/// </summary>
		protected virtual void OnMeasureCellWidth(MeasureCellWidthEventArgs e)
		{
			// No default measurement happens here. Handlers fill in the args, and the caller reads
			// the result from e after this returns.
			if (this.MeasureCellWidth != null) MeasureCellWidth(this, e);
		}

		/// <summary>
		/// Called by library when beginning lasso selection.
		/// </summary>
		protected virtual void OnLassoSelectionBegin(LassoSelectionEventArgs e)
		{
			// Handlers receive the same args object the caller holds, so any allow or deny
			// decision made on it is visible to the caller after return.
			if (this.LassoSelectionBegin != null) LassoSelectionBegin(this, e);
		}


		/// <summary>
		/// Called by library when each time selection is changing while lasso selection.
		/// </summary>
		protected virtual void OnLassoSelection(LassoSelectionEventArgs e)
		{
			if (this.LassoSelection != null) LassoSelection(this, e);
		}

		/// <summary>
		/// Called by library when finishing lasso selection.
		/// </summary>
		protected virtual void OnLassoSelectionEnd(LassoSelectionEventArgs e)
		{
			// A handler may change the collected selection in e; the caller applies whatever e
			// holds after this returns.
			if (this.LassoSelectionEnd != null) LassoSelectionEnd(this, e);
		}

		/// <summary>
		/// Called by property grid to get previous editable cell. If not processed than previous cell is calculated in regular way.
		/// </summary>
		protected virtual void OnPrevEditableCell(GridEditableCellEventArgs e)
		{
			// If no handler supplies a cell, e is left as it came in, and the caller falls back to
			// its regular search for the previous editable cell.
			if (this.PrevEditableCell != null) PrevEditableCell(this, e);
		}

		/// <summary>
		/// Called by property grid to get next editable cell. If not processed than next cell is calculated in regular way.
		/// </summary>
		protected virtual void OnNextEditableCell(GridEditableCellEventArgs e)
		{
			// The same fallback applies here: an untouched e means the caller computes the next
			// editable cell itself.
			if (this.NextEditableCell != null) NextEditableCell(this, e);
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when scroll position changes.
		/// </summary>
		public event EventHandler<ScrollEventArgs> Scroll;

		/// <summary>
		/// Occurs when row appearance is changed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowAppearanceChanged;

		/// <summary>
		/// Occurs when row height is changed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowHeightChanged;

		/// <summary>
		/// Occurs when row visibility is changed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowVisibilityChanged;

		/// <summary>
		/// Occurs when row expansion is about to be changed.
		/// </summary>
		public event EventHandler<GridRowExpansionEventArgs> RowExpansionChanging;

		/// <summary>
		/// Occurs when row expansion changed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowExpansionChanged;

		/// <summary>
		/// Occurs when selection of the row is beeing changed.
		/// </summary>
		public event EventHandler<GridRowSelectionEventArgs> SelectionChanging;

		/// <summary>
		/// Occurs when row selection changed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> SelectionChanged;

		/// <summary>
		/// Occurs when new row has been added.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowAdded;

		/// <summary>
		/// Occurs when new row is being added. 
		/// </summary>
		public event EventHandler<GridRowAddingEventArgs> RowAdding;

		/// <summary>
		/// Occurs when row is about to be removed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowRemoving;

		/// <summary>
		/// Occurs when row has been removed.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowRemoved;

		/// <summary>
		/// Occurs when row has been moved.
		/// </summary>
		public event EventHandler<GridRowEventArgs> RowMoved;

		/// <summary>
		/// Occurs when grid drawing is changed.
		/// </summary>
		public event EventHandler<EventArgs> RenderChanged;

		/// <summary>
		/// Occurs when row has been updated.
		/// </summary>
		public event EventHandler<GridRowUpdateEventArgs> RowUpdated;

		/// <summary>
		/// Occurs when cell is clicking.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellClicking;

		/// <summary>
		/// Occurs when editor for the specific cell is requested.
		/// </summary>
		public event EventHandler<GridCellEditableEventArgs> CellEditor;

		/// <summary>
		/// Occurs befor cell edit is beginning.
		/// </summary>
		public event EventHandler<GridCellBeginEditEventArgs> CellBeginEdit;

		/// <summary>
		/// Occurs after cell edit is ending.
		/// </summary>
		public event EventHandler<GridCellEndEditEventArgs> CellEndEdit;

		/// <summary>
		/// Occurs when cell has been clicked.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellClicked;

		/// <summary>
		/// Occurs when cell focus has been changed.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellEnter;

		/// <summary>
		/// Occurs when cell focus has been changed.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellLeave;

		/// <summary>
		/// Occurs when cell appearance is changed.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellAppearanceChanged;

		/// <summary>
		/// Occurs when cell image is changed.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellImageChanged;

		/// <summary>
		/// Occurs when cell format is changed.
		/// </summary>
		public event EventHandler<GridCellEventArgs> CellFormatChanged;

		/// <summary>
		/// Occurs when new header has been added.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> HeaderAdded;

		/// <summary>
		/// Occurs when header is about to be removed.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> HeaderRemoving;

		/// <summary>
		/// Occurs when header has been removed.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> HeaderRemoved;

		/// <summary>
		/// Occurs when header visibility is changed.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> HeaderVisibilityChanged;

		/// <summary>
		/// Occurs when header height is changed.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> HeaderHeightChanged;

		/// <summary>
		/// Occurs when header grouping is changed.
		/// </summary>
		public event EventHandler<GridHeaderEventArgs> GroupingChanged;

		/// <summary>
		/// Occurs when new column has been added.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnAdded;

		/// <summary>
		/// Occurs when column is about to be removed.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnRemoving;

		/// <summary>
		/// Occurs when column has been removed.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnRemoved;

		/// <summary>
		/// Occurs when column appearance is changed.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnAppearanceChanged;

		/// <summary>
		/// Occurs when column width is changed.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnWidthChanged;

		/// <summary>
		/// Occurs when column visibility is changed.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnVisibilityChanged;

		/// <summary>
		/// Occurs when column is moving.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnMoving;

		/// <summary>
		/// Occurs when column has been moved.
		/// </summary>
		public event EventHandler<GridColumnEventArgs> ColumnMoved;

		/// <summary>
		/// Occurs when focused column has been changed.
		/// </summary>
		public event EventHandler<FocusedColumnEventArgs> FocusedColumnChanged;

		/// <summary>
		/// Occurs when the sort has been changed.
		/// </summary>
		public event EventHandler<EventArgs> SortChanged;

		/// <summary>
		/// Occurs when the cell width is calculating. Usualy for BestFit.
		/// </summary>
		public event EventHandler<MeasureCellWidthEventArgs> MeasureCellWidth;

		/// <summary>
		/// Occurs when Grid begins lasso selection. Use this event to allow/disallow lasso selection.
		/// </summary>
		public event EventHandler<LassoSelectionEventArgs> LassoSelectionBegin;

		/// <summary>
		/// Occurs each time selection is changing while lasso selection.
		/// </summary>
		public event EventHandler<LassoSelectionEventArgs> LassoSelection;

		/// <summary>
		/// Occurs when Grid ends lasso selection. Use this event to override collected selection.
		/// </summary>
		public event EventHandler<LassoSelectionEventArgs> LassoSelectionEnd;

		/// <summary>
		/// Occurs when Property Grid need to get previous editable cell. Used to override standard behaviour. 
		/// </summary>
		public event EventHandler<GridEditableCellEventArgs> PrevEditableCell;

		/// <summary>
		/// Occurs when Property Grid need to get next editable cell. Used to override standard behaviour. 
		/// </summary>
		public event EventHandler<GridEditableCellEventArgs> NextEditableCell;
		#endregion

		#region HitTests

		[Browsable(false)]
		public GridHitTests HitTests
		{
			get 
			{ 
				// Hit-test helpers are created lazily on first access and cached in _impl, so
				// every call returns the same instance.
				if (_impl._hitTests == null)
					_impl._hitTests = new GridHitTests(this);
				return _impl._hitTests;
			}
		}
		#endregion
	}
}
