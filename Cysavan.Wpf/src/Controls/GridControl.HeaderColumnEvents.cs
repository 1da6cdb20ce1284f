/*
 * Declares the grid control's header, column, sort and cell-navigation events, each paired with a
 * protected virtual raiser that subclasses can override to intercept or extend. Header and column
 * raisers wrap the control and the affected object in their event arguments. The two editable-cell
 * raisers differ: handlers may rewrite the proposed target cell, and the raiser returns the
 * result. The editing and data-object members forward directly to _impl.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Cysavan.Wpf.Controls {
	public partial class GridControl {
		public event EventHandler<GridControlHeaderEventArgs> HeaderVisibilityChanged;
		/// <summary>
		/// Raises only when a handler is attached, so with no subscribers no argument object is
		/// allocated; the same pattern repeats for every header and column raiser below.
		/// </summary>
		protected virtual void OnHeaderVisibilityChanged(Header header) {
			if (HeaderVisibilityChanged != null)
				HeaderVisibilityChanged(this, new GridControlHeaderEventArgs(this, header));
		}

		public event EventHandler<GridControlHeaderEventArgs> HeaderHeightChanged;
		protected virtual void OnHeaderHeightChanged(Header header) {
			if (HeaderHeightChanged != null)
				HeaderHeightChanged(this, new GridControlHeaderEventArgs(this, header));
		}

		public event EventHandler<GridControlHeaderEventArgs> GroupingChanged;
		protected virtual void OnGroupingChanged(Header header) {
			if (GroupingChanged != null)
				GroupingChanged(this, new GridControlHeaderEventArgs(this, header));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnAdded;
		protected virtual void OnColumnAdded(Column column) {
			if (ColumnAdded != null)
				ColumnAdded(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnRemoving;
		protected virtual void OnColumnRemoving(Column column) {
			if (ColumnRemoving != null)
				ColumnRemoving(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnRemoved;
		protected virtual void OnColumnRemoved(Column column) {
			if (ColumnRemoved != null)
				ColumnRemoved(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnWidthChanged;
		protected virtual void OnColumnWidthChanged(Column column) {
			if (ColumnWidthChanged != null)
				ColumnWidthChanged(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnVisibilityChanged;
		protected virtual void OnColumnVisibilityChanged(Column column) {
			if (ColumnVisibilityChanged != null)
				ColumnVisibilityChanged(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnMoving;
		protected virtual void OnColumnMoving(Column column) {
			if (ColumnMoving != null)
				ColumnMoving(this, new GridControlColumnEventArgs(this, column));
		}

		public event EventHandler<GridControlColumnEventArgs> ColumnMoved;
		protected virtual void OnColumnMoved(Column column) {
			if (ColumnMoved != null)
				ColumnMoved(this, new GridControlColumnEventArgs(this, column));
		}

		/// <summary>
		/// Uses plain EventHandler with empty EventArgs, so handlers learn only that sorting
		/// changed, not which column caused it.
		/// </summary>
		public event EventHandler SortChanged;
		protected virtual void OnSortChanged() {
			if (SortChanged != null)
				SortChanged(this, new EventArgs());
		}

		/// <summary>
		/// Internal, so only code in this assembly can subscribe and redirect backward cell
		/// navigation.
		/// </summary>
		internal event EventHandler<GridControlEditableCellEventArgs> PrevEditableCell;
		/// <summary>
		/// Handlers share one argument object and may overwrite NewEditableCell, so with several
		/// handlers the last assignment wins. With no handlers the proposed cell comes back
		/// unchanged; if a handler sets it to null, null is returned.
		/// </summary>
		protected virtual Cell OnPrevEditableCell(Cell editingCell, Cell newEditableCell) {
			if (PrevEditableCell != null) {
				var e = new GridControlEditableCellEventArgs(this, editingCell, newEditableCell);
				PrevEditableCell(this, e);
				newEditableCell = e.NewEditableCell;
			}
			return newEditableCell;
		}

		internal event EventHandler<GridControlEditableCellEventArgs> NextEditableCell;
		/// <summary>
		/// Mirrors OnPrevEditableCell for forward navigation, with the same rewrite-and-return
		/// behaviour.
		/// </summary>
		protected virtual Cell OnNextEditableCell(Cell editingCell, Cell newEditableCell) {
			if (NextEditableCell != null) {
				var e = new GridControlEditableCellEventArgs(this, editingCell, newEditableCell);
				NextEditableCell(this, e);
				newEditableCell = e.NewEditableCell;
			}
			return newEditableCell;
		}

		#region Cell Editing

		/// <summary>
		/// Passes through _impl's bool result unchanged; this member and the three below add no
		/// checks of their own.
		/// </summary>
		public bool BeginEdit() { return _impl.BeginEdit(); }
		public void CancelEdit() { _impl.CancelEdit(); }
		public void CommitEdit() { _impl.CommitEdit(); }
		public Cell EditingCell { get { return _impl.EditingCell; } }

		#endregion


		#region Data Objects

		private void OnRowValidationRulesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) { }

		/// <summary>
		/// These two attributes hide the property from the designer's property grid and keep it out
		/// of designer serialization.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridDataObjects DataObjects { get { return _impl.DataObjects; } }

		#endregion

	}
}
