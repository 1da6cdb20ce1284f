/*
 * Carries the grid, cell, start reason, editor and mouse location for a cell's begin-edit event,
 * and DoBeginEdit runs the in-place edit session they describe. Each pass opens a
 * WindowsFormsEditorService over the cell's bounds and records it and the cell on the grid's _impl
 * while editing. It then hands the cell value to the editor and writes back a changed result.
 * Activating the containing form stops the edit through a handler subscribed only for the pass.
 * Afterwards the cell's validation result decides whether to edit again, and the grid's end-edit
 * event is fired with the final stop reason.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.EditInPlace;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.CellBeginEdit"/> event.
    /// </summary>
    public sealed class GridCellBeginEditEventArgs : EventArgs
    {
        private readonly Cell _cell;

        private readonly Grid _grid;

        /// <summary>
        /// May be replaced inside DoBeginEdit, so the replacement is kept for later passes and is
        /// what FireCellEndEdit receives.
        /// </summary>
        private UITypeEditor _editor;

        private bool _handled;

        /// <summary>
        /// Used only to test whether the click landed on the drop-down button strip of the cell.
        /// </summary>
        private Point _location;

        /// <summary>
        /// Reaches only UITypeEditorEx.EditCell; plain UITypeEditors never see it.
        /// </summary>
        private StartEditReason _reason;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridCellBeginEditEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that the editing cell belongs to.</param>
        /// <param name="cell">The <see cref="Cell"/> object that represents the cell to start editing.</param>
        /// <param name="reason">A <see cref="StartEditReason"/> that represents the reason to start editing.</param>
        /// <param name="editor">The <see cref="UITypeEditor"/> to use.</param>
        /// <param name="location">The mouse location.</param>
        public GridCellBeginEditEventArgs(
            Grid grid,
            Cell cell,
            StartEditReason reason,
            UITypeEditor editor,
            Point location)
        {
            _cell = cell;
            _grid = grid;
            _reason = reason;
            _editor = editor;
            _location = location;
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
        /// Gets or sets a <see cref="StartEditReason"/> that represents the reason to start editing.
        /// </summary>
        public StartEditReason Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="UITypeEditor"/> to use to edit a editing cell.
        /// </summary>
        /// <remarks>
        /// Use this property to replace cell's default editor.
        /// </remarks>
        public UITypeEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Gets the mouse location in grid.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the begin editing code was or should be interrupted.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Performs the editing process.
        /// </summary>
        public void DoBeginEdit()
        {
            // Created once and reused on every pass, so the delegate removed in finally is the
            // same instance that was added.
            EventHandler compareClicks = null;
            ValidateCellEventArgs error = null;
            StopEditReason? endEditReason = null;
            // The first pass always runs because error starts null; later passes run only when
            // validation asks for RestartEdit.
            while (error == null || error.Action == ValidateCellAction.RestartEdit)
            {
                // Reset each pass so a pass that throws does not report the previous pass's stop
                // reason.
                endEditReason = null;
                // Cleared so the context read after editing holds only this pass's result.
                _cell.ClearValidationContext();
                Form parent = null;
                if (compareClicks == null)
                {
                    // Activating the parent form ends the edit, unless the grid has already been
                    // disposed.
                    compareClicks = (e, g) =>
                    {
                        if (!_grid.IsDisposed)
                        {
                            _grid._impl.StopEdit();
                        }
                    };
                }
                EventHandler deactivate = compareClicks;
                try
                {
                    Appearance appearance =
                        _grid.Theme != null ? _grid.Theme.Renderers.GridRenderer.Appearance.Editor : null;
                    using (
                        var editor = new WindowsFormsEditorService(
                            _grid,
                            _editor,
                            _cell.VirtualBounds,
                            false,
                            _cell,
                            _grid.EditInPlace.NavigationEnabled,
                            _grid._impl.IsRightToLeft,
                            appearance))
                    {
                        // Walks up to the nearest Form ancestor; if there is none, parent stays
                        // null and no activation handler is attached.
                        for (Control p = _grid.Parent; p != null; p = p.Parent)
                        {
                            parent = p as Form;
                            if (parent != null)
                            {
                                break;
                            }
                        }
                        if (parent != null)
                        {
                            parent.Activated += deactivate;
                        }
                        // Set before editing begins so that StopEdit, called from the activation
                        // handler, can reach the running editor service.
                        _grid._impl.editorService = editor;
                        _grid._impl._editingCell = _cell;
                        _cell.Row.Focused = true;
                        if (FocusMode.Cell.Equals(_grid.FocusSettings.Mode))
                        {
                            _cell.Column.Focused = true;
                        }
                        IDataField field;
                        // With no editor supplied, only string and StringBuilder fields get a
                        // ConvertibleValueEditor; for any other field _editor stays null and the
                        // value is not edited.
                        if (_editor == null)
                        {
                            field = _cell.DataField;
                            if (field != null)
                            {
                                if (typeof(string).Equals(field.FieldType) || typeof(StringBuilder).Equals(field.FieldType))
                                {
                                    _editor = new ConvertibleValueEditor();
                                }
                            }
                        }
                        // A UITypeEditorEx does the whole edit itself from the cell and reason,
                        // bypassing the edit-style handling below.
                        var exEditor = _editor as UITypeEditorEx;
                        if (exEditor != null)
                        {
                            exEditor.EditCell(editor, _cell, _reason);
                        }
                        else
                        {
                            UITypeEditorEditStyle style =
                                _editor != null
                                    ? _editor.GetEditStyle(editor)
                                    : UITypeEditorEditStyle.None;
                            // With DropDownTextEditor on, a drop-down or modal style stays only
                            // when the click falls in a strip as wide as a vertical scrollbar at
                            // the cell's right edge. Example: scrollbar width 17 and cell X 100
                            // with width 80 give a strip from X 163 to 179, so a click at X 120
                            // turns the style to None.
                            if (_grid.EditInPlace.DropDownTextEditor &&
                                (UITypeEditorEditStyle.DropDown.Equals(style) ||
                                 UITypeEditorEditStyle.Modal.Equals(style)))
                            {
                                // Math.Min keeps the strip inside narrow cells; a cell 10 wide
                                // makes the strip the whole cell.
                                int width = Math.Min(SystemInformation.VerticalScrollBarWidth, _cell.VirtualBounds.Width);
                                Rectangle bounds = _cell.VirtualBounds;
                                bounds.X = bounds.Right - width;
                                bounds.Width = width;
                                if (!bounds.Contains(_location))
                                {
                                    style = UITypeEditorEditStyle.None;
                                }
                            }
                            // All three styles reach the same EditValue call, and any other style
                            // skips editing.
                            switch (style)
                            {
                                case UITypeEditorEditStyle.None:
                                case UITypeEditorEditStyle.Modal:
                                case UITypeEditorEditStyle.DropDown:
                                    if (_editor != null)
                                    {
                                        object oldValue = _cell.Value;
                                        // Repainted before and after editing so the cell is drawn
                                        // in its editing state and then in its final state.
                                        _cell.Invalidate();
                                        object newValue = _editor.EditValue(editor, oldValue);
                                        // The grid can be disposed while the editor is open, so
                                        // nothing more is written to it in that case.
                                        if (!_grid.IsDisposed)
                                        {
                                            _cell.Invalidate();
                                            // Reference comparison on objects: a new boxed 5
                                            // replacing an old boxed 5 still counts as a change
                                            // and is assigned.
                                            if (newValue != oldValue)
                                            {
                                                _cell.Value = newValue;
                                                // The column only ever widens to fit, and is never
                                                // narrowed.
                                                if (_grid.EditInPlace.AdjustAfterEdit &&
                                                    _cell.Column != null &&
                                                    _cell.Column.Width < _cell.OptimalWidth)
                                                {
                                                    _cell.Column.Width = _cell.OptimalWidth;
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        _grid._impl._editingCell = null;
                        _cell.Invalidate();
                        if (!_grid.IsDisposed)
                        {
                            // The mouse may have moved during the edit, so the hot cell is
                            // recomputed from the current cursor position.
                            _grid._impl.MouseManager.SetHotCell(
                                _grid.HitTests.CellTest(_grid.PointToClient(Cursor.Position)));
                        }
                        // An exception recorded during editing is rewrapped with its message as
                        // the error text and raised through ValidateCell, and the handler's Action
                        // on these args drives the loop.
                        error = _cell.ValidationContext;
                        if (error != null && error.Exception != null)
                        {
                            error = new ValidateCellEventArgs(
                                _grid,
                                _cell,
                                error.Exception.Message,
                                null,
                                error.Exception);
                            _grid._impl.FireValidateCell(error);
                        }
                        // Read inside the using block, before the editor service is disposed.
                        endEditReason = editor.StopEditReason;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported through ValidateCell. With cell message images enabled
                    // the full exception text goes to the tooltip and editing continues; otherwise
                    // the exception is rethrown after finally runs.
                    error = new ValidateCellEventArgs(_grid, _cell, ex.Message, null, ex);
                    _grid._impl.FireValidateCell(error);
                    if (_grid != null && _grid.Tooltips.CellMessageImageEnabled)
                    {
                        _cell.TooltipMessage = ex.ToString();
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    // Runs on success and on throw, so the form handler and the editing state
                    // never outlive the pass.
                    if (parent != null)
                    {
                        parent.Activated -= deactivate;
                    }
                    _grid._impl.editorService = null;
                    _grid._impl._editingCell = null;
                }
                _grid.Tooltips.HideTooltip();
                // This replaces any text set in the catch block with the error's ErrorText, or
                // clears it when there was no error.
                _cell.TooltipMessage = error != null ? error.ErrorText : string.Empty;
                // Any outcome other than RestartEdit ends the loop.
                if (error == null || !Equals(error.Action, ValidateCellAction.RestartEdit))
                {
                    break;
                }
            }
            // A StopEdit action overrides the editor's own stop reason.
            if (error != null && Equals(error.Action, ValidateCellAction.StopEdit))
            {
                endEditReason = StopEditReason.UserStop;
            }
            // When a pass throws before the editor's reason is read, no reason is set and no
            // end-edit event is fired.
            if (endEditReason.HasValue)
            {
                _grid._impl.FireCellEndEdit(_cell, endEditReason.Value, _editor);
            }
        }
    }
}
