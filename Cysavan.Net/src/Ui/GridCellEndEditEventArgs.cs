using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.CellEndEdit"/> event.
    /// </summary>
    public sealed class GridCellEndEditEventArgs : EventArgs
    {
        private readonly Cell _cell;
        private readonly UITypeEditor _editor;
        private readonly Grid _grid;
        private bool _handled;
        private StopEditReason _reason;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridCellEndEditEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that the editing cell belongs to.</param>
        /// <param name="cell">The <see cref="Cell"/> object that represents the cell to stop editing.</param>
        /// <param name="reason">The <see cref="StopEditReason"/>.</param>
        /// <param name="editor">The <see cref="UITypeEditor"/>.</param>
        public GridCellEndEditEventArgs(
            Grid grid,
            Cell cell,
            StopEditReason reason,
            UITypeEditor editor)
        {
            _grid = grid;
            _cell = cell;
            _reason = reason;
            _editor = editor;
        }

        /// <summary>
        /// Gets the grid that editing cell belongs.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Cell"/> object that represents the editing cell.
        /// </summary>
        public Cell Cell => _cell;

        /// <summary>
        /// Gets the <see cref="UITypeEditor"/> to use to edit a editing cell.
        /// </summary>
        public UITypeEditor Editor => _editor;

        /// <summary>
        /// Gets or sets a <see cref="StopEditReason"/> that represents the reason to stop editing.
        /// </summary>
        public StopEditReason Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the stop editing code was or should be interrupted.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// This decides what follows a finished edit: move on to another editable cell, or commit
        /// or cancel a pending new row. Nothing happens unless in-place navigation is enabled on
        /// the cell's grid.
        /// </summary>
        public void DoEndEdit()
        {
            Cell nextEditingCell =  null;
            Grid.Impl.BindingListAddHandler bindingListAddHandler = _grid._impl.CurrentAddHandler;            
            StartEditReason startEditReason = StartEditReason.Navigation;
            if(_cell != null && _cell.Row != null && _cell.Row.Grid != null && _cell.Row.Grid.EditInPlace.NavigationEnabled)
            {
                switch(_reason)
                {
                    case StopEditReason.Enter:
                    case StopEditReason.SelectValue:                        
                        // Enter and SelectValue move to the next cell only while a new row is
                        // being added. Otherwise they just end the edit.
                        if(bindingListAddHandler != null)
                        {
                            nextEditingCell = _cell.NextEditableCell;
                        }
                        break;
                    case StopEditReason.Tab:
                        nextEditingCell = _cell.NextEditableCell;
                        break;
                    case StopEditReason.ShiftTab:
                        nextEditingCell = _cell.PrevEditableCell;
                        break;
                    case StopEditReason.LButtonOutsideClick:
                        startEditReason = StartEditReason.LButtonClick;
                        Cell hotCell = _cell.Row.Grid.HitTests.CellTest(_cell.Row.Grid.PointToClient(Cursor.Position));
                        // A click only carries the edit to a cell on the same side of the add-row
                        // boundary, so it never jumps between the new row and existing data.
                        if(hotCell != null &&
                           hotCell.Editable &&
                            _cell._row.node.IsAddDataRowIndirectly == hotCell._row.node.IsAddDataRowIndirectly)
                        {
                            nextEditingCell = hotCell;
                        }
                        break;
                }
                if(nextEditingCell != null)
                {
                    if(bindingListAddHandler != null)
                    {
                        // This counts fields visited in the pending new row. A count of zero later
                        // allows a click outside to discard the row.
                        bindingListAddHandler.EditedFilds++;
                    }
                    nextEditingCell.EnsureVisible();
                    nextEditingCell.Edit(startEditReason, _grid.PointToClient(Cursor.Position));
                }
                else
                {
                    if(bindingListAddHandler != null)
                    {
                        var cancel = false;
                        switch(_reason)
                        {
                            case StopEditReason.Escape:
                            case StopEditReason.Exception:
                                cancel = true;
                                break;
                            case StopEditReason.LButtonOutsideClick:
                                // A click that lands outside any cell cancels the new row only if
                                // no field was edited.
                                cancel = bindingListAddHandler.EditedFilds == 0 && _grid.HitTests.CellTest(_grid.PointToClient(Cursor.Position)) == null;
                                break;
                        }
                        if(cancel)
                        {
                            bindingListAddHandler.CancelAddRow();
                            return;
                        }
                        // Any other end commits the pending row. Enter and Tab then open a fresh
                        // add row straight away, for continuous entry.
                        bindingListAddHandler.EndAddRow();
                        switch(_reason)
                        {
                            case StopEditReason.Enter:
                            case StopEditReason.Tab:
                                bindingListAddHandler.BeginAddRow();
                                break;
                        }
                    }
                }
            }
        }
    }
}
