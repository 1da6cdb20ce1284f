/*
 * Decides what happens after a cell edit stops, based on the stop reason. When navigation is
 * enabled, DoEndEdit picks a next cell from the reason and starts editing it; otherwise, if a row
 * is being added through the current add handler, it cancels the row or commits it. It reads the
 * cursor position at call time, so it has to run while the stop is still being handled.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Ui
{
	public sealed class GridCellEndEditEventArgs : EventArgs
	{
		private readonly Cell _cell;
		private readonly UITypeEditor _editor;
		private readonly Grid _grid;
		private bool _handled;
		private StopEditReason _reason;

		public GridCellEndEditEventArgs(Grid grid, Cell cell, StopEditReason reason, UITypeEditor editor)
		{
			_grid = grid;
			_cell = cell;
			_reason = reason;
			_editor = editor;
		}

		public Grid Grid { get { return _grid; } }

		public Cell Cell { get { return _cell; } }

		public UITypeEditor Editor { get { return _editor; } }

		public StopEditReason Reason { get { return _reason; } set { _reason = value; } }

		public bool Handled { get { return _handled; } set { _handled = value; } }

		public void DoEndEdit()
		{
			
			Cell nextCell = null;

			// Cell Navigation
			Grid.Impl.BindingListAddHandler addHandler = _grid._impl.CurrentAddHandler;
			// Navigation is the start reason for the next edit unless the edit stopped because of
			// an outside left click.
			StartEditReason reasonEdit = StartEditReason.Navigation;

			// Without a row, without a grid, or with navigation turned off, the method returns
			// without doing anything.
			if (_cell != null && _cell.Row != null && _cell.Row.Grid != null && _cell.Row.Grid.EditInPlace.NavigationEnabled)
			{
				switch (_reason)
				{
					// Enter and SelectValue move on only while a row is being added; otherwise
					// editing simply ends.
					case StopEditReason.Enter:
					case StopEditReason.SelectValue:
						if (addHandler != null)
							nextCell = _cell.NextEditableCell;
						break;

					case StopEditReason.Tab:
						nextCell = _cell.NextEditableCell;
						break;
					case StopEditReason.ShiftTab:
						nextCell = _cell.PrevEditableCell;
						break;
					case StopEditReason.LButtonOutsideClick:
						reasonEdit = StartEditReason.LButtonClick;
						Cell newCell = _cell.Row.Grid.HitTests.CellTest(_cell.Row.Grid.PointToClient(System.Windows.Forms.Cursor.Position));
						// The clicked cell is accepted only if it is editable and lies on the same
						// side of the add-data row as the edited cell, so a click cannot carry
						// editing into or out of a row being added.
						if (newCell != null && newCell.Editable && _cell._row.node.IsAddDataRowIndirectly == newCell._row.node.IsAddDataRowIndirectly)
							nextCell = newCell;
						break;
				}

				if (nextCell != null)
				{
					// Counting the visited fields lets a later outside click tell whether anything
					// was entered in the new row.
					if (addHandler != null)
						addHandler.EditedFilds++;

					nextCell.EnsureVisible();
					nextCell.Edit(reasonEdit, _grid.PointToClient(System.Windows.Forms.Cursor.Position));
				}
				else
				{
					if (addHandler != null)
					{
						bool cancelAdd = false;
						switch (_reason)
						{
							case StopEditReason.Escape:
							case StopEditReason.Exception:
								cancelAdd = true;
								break;

							case StopEditReason.LButtonOutsideClick:
								// The new row is dropped only when no field was moved through and
								// the click hit no cell. For example, EditedFilds 0 with a click
								// on empty space cancels the row, while EditedFilds 1 commits it.
								cancelAdd = addHandler.EditedFilds == 0 &&
									_grid.HitTests.CellTest(_grid.PointToClient(System.Windows.Forms.Cursor.Position)) == null;
								break;
						}
						
						if (cancelAdd)
						{
							addHandler.CancelAddRow();
							return;
						}

						// The row is committed; after Enter or Tab, a fresh add row begins so data
						// entry can go on.
						addHandler.EndAddRow();
						switch (_reason)
						{
							case StopEditReason.Enter:
							case StopEditReason.Tab:
								addHandler.BeginAddRow();
								break;
						}

						return;
					}
				}
			}
		}
	}
}
