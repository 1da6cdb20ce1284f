/*
 * Declares a Windows Forms grid control. It defines the public events for row, cell, header,
 * column and sort changes, most paired with a protected virtual On... method that builds the
 * matching event args. It also routes keyboard input and handles the mouse wheel. The constructor
 * creates the Impl object that holds internal state. Navigation lazily creates its navigation
 * object and caches it in that state, and OnMouseWheel reads the wheel behaviour from it to decide
 * whether to scroll, move focus, or move focus and selection. The begin-edit and end-edit raisers
 * let handlers replace the default step through Handled, and the editor raiser lets handlers swap
 * the editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
#pragma warning disable 1591
    [Designer("Cysavan.Net.Design.GridDesigner,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [ToolboxBitmap(typeof(Grid), "grid_component.ico")]
    public partial class Grid : Control, ISupportInitialize
    {
        #region Impl
        /// <summary>
        /// Internal state for the control. It is assigned once in the constructor and, being
        /// readonly, never replaced afterwards, so Navigation can dereference it without a null
        /// check.
        /// </summary>
        internal readonly Impl impl;
        #endregion

        private IContainer components;

        #region Initialization
        public Grid()
            : base()
        {
            // Required initialization
            InitializeComponent();
            // Impl is created after InitializeComponent and receives this control, so anything run
            // inside InitializeComponent that reads impl would still see null.
            impl = new Impl(this);

            // All painting happens in WM_PAINT with background erasing skipped, and drawing goes
            // to an off-screen buffer. Together these reduce flicker when the grid repaints.
            SetStyle((ControlStyles)(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer), true);
        }

        #endregion;

        #region Public Events

        #region RowAppearanceChanged

        public event EventHandler<GridRowEventArgs> RowAppearanceChanged;

        /// <summary>
        /// Each raiser checks for subscribers before allocating its args, so nothing is built when
        /// no one listens. A subclass that overrides one of these and does not call base stops the
        /// event from being raised.
        /// </summary>
        protected virtual void OnRowAppearanceChanged(Row row)
        {
            if (RowAppearanceChanged != null)
                RowAppearanceChanged(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowHeightChanged

        public event EventHandler<GridRowEventArgs> RowHeightChanged;

        protected virtual void OnRowHeightChanged(Row row)
        {
            if (RowHeightChanged != null)
                RowHeightChanged(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowVisibilityChanged

        public event EventHandler<GridRowEventArgs> RowVisibilityChanged;

        protected virtual void OnRowVisibilityChanged(Row row)
        {
            if (RowVisibilityChanged != null)
                RowVisibilityChanged(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowExpansionChanged

        public event EventHandler<GridRowEventArgs> RowExpansionChanged;

        protected virtual void OnRowExpansionChanged(Row row)
        {
            if (RowExpansionChanged != null)
                RowExpansionChanged(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region SelectionChanged

        public event EventHandler<GridRowEventArgs> SelectionChanged;

        protected virtual void OnSelectionChanged(Row row)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowAdded

        public event EventHandler<GridRowEventArgs> RowAdded;

        protected virtual void OnRowAdded(Row row)
        {
            if (RowAdded != null)
                RowAdded(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowRemoving

        public event EventHandler<GridRowEventArgs> RowRemoving;

        protected virtual void OnRowRemoving(Row row)
        {
            if (RowRemoving != null)
                RowRemoving(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowRemoved

        public event EventHandler<GridRowEventArgs> RowRemoved;

        protected virtual void OnRowRemoved(Row row)
        {
            if (RowRemoved != null)
                RowRemoved(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RowMoved

        public event EventHandler<GridRowEventArgs> RowMoved;

        protected virtual void OnRowMoved(Row row)
        {
            if (RowMoved != null)
                RowMoved(this, new GridRowEventArgs(this, row));
        }

        #endregion

        #region RenderChanged

        public event EventHandler<EventArgs> RenderChanged;

        #endregion

        #region RowUpdated

        public event EventHandler<GridRowUpdateEventArgs> RowUpdated;

        /// <summary>
        /// Besides the row, the handler gets the data field whose update triggered the event.
        /// </summary>
        protected virtual void OnRowUpdated(Row row, IDataField field)
        {
            if (RowUpdated != null)
                RowUpdated(this, new GridRowUpdateEventArgs(this, row, field));
        }

        #endregion

        #region CellClicking

        public event EventHandler<GridCellEventArgs> CellClicking;

        protected virtual void OnCellClicking(Cell cell)
        {
            if (CellClicking != null)
                CellClicking(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellEditor

        public event EventHandler<GridCellEditableEventArgs> CellEditor;

        /// <summary>
        /// Handlers may replace the editor through e.Editor, and whatever they leave there, null
        /// included, is what the caller receives. With no subscribers, the editor passed in is
        /// returned unchanged.
        /// </summary>
        protected virtual UITypeEditor OnCellEditor(Cell cell, UITypeEditor editor)
        {
            if (CellEditor != null)
            {
                GridCellEditableEventArgs e = new GridCellEditableEventArgs(this, cell, editor);
                e.Editor = editor;
                CellEditor(this, e);
                editor = e.Editor;
            }
            return editor;
        }

        #endregion

        #region CellBeginEdit

        public event EventHandler<GridCellBeginEditEventArgs> CellBeginEdit;

        protected virtual void OnCellBeginEdit(Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
        {
            // The args are built even when nobody subscribes, because they also carry out the
            // default begin-edit step. If any handler sets Handled, DoBeginEdit is skipped and
            // starting the edit is left to that handler.
            GridCellBeginEditEventArgs e = new GridCellBeginEditEventArgs(this, cell, reason, editor, location);
            if (CellBeginEdit != null)
            {
                CellBeginEdit(this, e);
            }
            if (!e.Handled)
            {
                e.DoBeginEdit();
            }
        }

        #endregion

        #region CellEndEdit

        public event EventHandler<GridCellEndEditEventArgs> CellEndEdit;

        protected virtual void OnCellEndEdit(Cell cell, StopEditReason reason, UITypeEditor editor)
        {
            // Same contract as begin-edit: the stop reason and editor travel in the args. Setting
            // Handled in a handler suppresses DoEndEdit, so the default end-edit work does not
            // run.
            GridCellEndEditEventArgs e = new GridCellEndEditEventArgs(this, cell, reason, editor);
            if (CellEndEdit != null)
            {
                CellEndEdit(this, e);
            }
            if (!e.Handled)
            {
                e.DoEndEdit();
            }
        }

        #endregion

        #region CellClicked

        public event EventHandler<GridCellEventArgs> CellClicked;

        protected virtual void OnCellClicked(Cell cell)
        {
            if (CellClicked != null)
                CellClicked(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellEnter

        public event EventHandler<GridCellEventArgs> CellEnter;

        protected virtual void OnCellEnter(Cell cell)
        {
            if (CellEnter != null)
                CellEnter(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellLeave

        public event EventHandler<GridCellEventArgs> CellLeave;

        protected virtual void OnCellLeave(Cell cell)
        {
            if (CellLeave != null)
                CellLeave(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellAppearanceChanged

        public event EventHandler<GridCellEventArgs> CellAppearanceChanged;

        protected virtual void OnCellAppearanceChanged(Cell cell)
        {
            if (CellAppearanceChanged != null)
                CellAppearanceChanged(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellImageChanged

        public event EventHandler<GridCellEventArgs> CellImageChanged;

        protected virtual void OnCellImageChanged(Cell cell)
        {
            if (CellImageChanged != null)
                CellImageChanged(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region CellFormatChanged

        public event EventHandler<GridCellEventArgs> CellFormatChanged;

        protected virtual void OnCellFormatChanged(Cell cell)
        {
            if (CellFormatChanged != null)
                CellFormatChanged(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region HeaderAdded

        public event EventHandler<GridHeaderEventArgs> HeaderAdded;

        protected virtual void OnHeaderAdded(Header header)
        {
            if (HeaderAdded != null)
                HeaderAdded(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region HeaderRemoving

        public event EventHandler<GridHeaderEventArgs> HeaderRemoving;

        protected virtual void OnHeaderRemoving(Header header)
        {
            if (HeaderRemoving != null)
                HeaderRemoving(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region HeaderRemoved

        public event EventHandler<GridHeaderEventArgs> HeaderRemoved;

        protected virtual void OnHeaderRemoved(Header header)
        {
            if (HeaderRemoved != null)
                HeaderRemoved(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region HeaderVisibilityChanged

        public event EventHandler<GridHeaderEventArgs> HeaderVisibilityChanged;

        protected virtual void OnHeaderVisibilityChanged(Header header)
        {
            if (HeaderVisibilityChanged != null)
                HeaderVisibilityChanged(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region HeaderHeightChanged

        public event EventHandler<GridHeaderEventArgs> HeaderHeightChanged;

        protected virtual void OnHeaderHeightChanged(Header header)
        {
            if (HeaderHeightChanged != null)
                HeaderHeightChanged(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region GroupingChanged

        public event EventHandler<GridHeaderEventArgs> GroupingChanged;

        protected virtual void OnGroupingChanged(Header header)
        {
            if (GroupingChanged != null)
                GroupingChanged(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region ColumnAdded

        public event EventHandler<GridColumnEventArgs> ColumnAdded;

        protected virtual void OnColumnAdded(Column column)
        {
            if (ColumnAdded != null)
                ColumnAdded(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnRemoving

        public event EventHandler<GridColumnEventArgs> ColumnRemoving;

        protected virtual void OnColumnRemoving(Column column)
        {
            if (ColumnRemoving != null)
                ColumnRemoving(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnRemoved

        public event EventHandler<GridColumnEventArgs> ColumnRemoved;

        protected virtual void OnColumnRemoved(Column column)
        {
            if (ColumnRemoved != null)
                ColumnRemoved(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnAppearanceChanged

        public event EventHandler<GridColumnEventArgs> ColumnAppearanceChanged;

        protected virtual void OnColumnAppearanceChanged(Column column)
        {
            if (ColumnAppearanceChanged != null)
                ColumnAppearanceChanged(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnWidthChanged

        public event EventHandler<GridColumnEventArgs> ColumnWidthChanged;

        protected virtual void OnColumnWidthChanged(Column column)
        {
            if (ColumnWidthChanged != null)
                ColumnWidthChanged(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnVisibilityChanged

        public event EventHandler<GridColumnEventArgs> ColumnVisibilityChanged;

        protected virtual void OnColumnVisibilityChanged(Column column)
        {
            if (ColumnVisibilityChanged != null)
                ColumnVisibilityChanged(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnMoving

        public event EventHandler<GridColumnEventArgs> ColumnMoving;

        protected virtual void OnColumnMoving(Column column)
        {
            if (ColumnMoving != null)
                ColumnMoving(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region ColumnMoved

        public event EventHandler<GridColumnEventArgs> ColumnMoved;

        protected virtual void OnColumnMoved(Column column)
        {
            if (ColumnMoved != null)
                ColumnMoved(this, new GridColumnEventArgs(this, column));
        }

        #endregion

        #region SortChanged

        public event EventHandler<EventArgs> SortChanged;

        protected virtual void OnSortChanged()
        {
            if (SortChanged != null)
                SortChanged(this, EventArgs.Empty);
        }

        #endregion

        #endregion


        /// <summary>
        /// Created on first access and cached in impl, so every later call returns the same
        /// instance. It is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public GridNavigarion Navigation
        {
            get
            {
                if (impl.gridNavigarion == null)
                {
                    impl.gridNavigarion = new GridNavigarion(this);
                }
                return impl.gridNavigarion;
            }
        }

        /// <summary>
        /// Arrows, Page Up/Down, Home, End, Enter, Escape, Space and plain A, plus the shifted
        /// navigation keys, are claimed as input keys. Claiming them means they reach the control's
        /// own key handling instead of being used by the form for dialog navigation. Any other
        /// combination, for example Ctrl+A or Shift+Enter, falls through to the base decision.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Prior:
                case Keys.Next:
                case Keys.Home:
                case Keys.End:
                case Keys.Enter:
                case Keys.Escape:
                case Keys.Space:
                case Keys.A:
                /*shift keys*/
                case Keys.Left | Keys.Shift:
                case Keys.Up | Keys.Shift:
                case Keys.Down | Keys.Shift:
                case Keys.Right | Keys.Shift:
                case Keys.Prior | Keys.Shift:
                case Keys.Next | Keys.Shift:
                case Keys.Home | Keys.Shift:
                case Keys.End | Keys.Shift:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Depending on Navigation.MouseWheelBehaviour and on whether Ctrl is held, turns wheel
        /// movement into row navigation, scrolling, focus changes or selection changes, then lets
        /// the base raise the usual wheel event.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            MouseWheelBehaviour behaviour = Navigation.MouseWheelBehaviour;
            // None turns off all custom handling, so only the base call at the end runs.
            if (!MouseWheelBehaviour.None.Equals(behaviour))
            {
                // The 0x8000 bit of the Ctrl key state is tested to see whether Ctrl is held. When
                // it is, the wheel steps through navigation one row at a time instead of
                // scrolling.
                bool control = (SafeNativeMethods.GetKeyState((int)Keys.ControlKey) & 0x8000) != 0;
                if (control)
                {
                    // One notch is a delta of 120, and integer division drops any partial notch. A
                    // delta of 60 therefore gives 0 lines and no move. With Ctrl held only the
                    // sign matters: each event makes a single Down or Up call, however many
                    // notches it carries.
                    int lines = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
                    if (lines < 0)
                        Navigation.Down();
                    else if (lines > 0)
                        Navigation.Up();
                }
                else
                {
                    // Example: with 3 scroll lines per notch, a delta of -240 gives -2 * 3 = -6
                    // lines. A negative value means the wheel moved toward the user. Zero lines or
                    // an empty grid skip the rest.
                    int lines = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
                    if (lines != 0 && (Rows.Count > 0))
                    {
                        Row focusedRow = FocusedRow;

                        // In Scroll mode, or when no row has focus, the move starts from the
                        // viewport edge in the direction of travel. Scrolling down starts at the
                        // last fully visible row and scrolling up at the top visible row, so the
                        // view moves by a full step beyond what is shown.
                        if (focusedRow == null || MouseWheelBehaviour.Scroll.Equals(behaviour))
                        {
                            focusedRow = (lines < 0) ? Rows.BottomFullyVisibleRow : Rows.TopVisibleRow;
                        }

                        if (focusedRow != null)
                        {
                            // Wheel up gives positive lines, so subtracting moves toward index 0.
                            // Example: the top visible row is at visible index 10 and one notch up
                            // gives 3 lines, so the target is 7.
                            int index = focusedRow.VisibleIndex - lines;

                            // The target is clamped to a valid index. Example: from index 1 with 3
                            // lines up, 1 - 3 = -2 becomes 0. Moving past the last row stops at
                            // Rows.Count - 1.
                            index = Math.Min(index, Rows.Count - 1);
                            index = Math.Max(index, 0);

                            // The target row is brought into view in every mode. For Scroll this
                            // is the only visible effect.
                            Rows[index].EnsureVisible();

                            if (MouseWheelBehaviour.MoveFocus.Equals(behaviour) ||
                                MouseWheelBehaviour.MoveFocusAndSelection.Equals(behaviour))
                            {
                                Rows[index].Focused = true;
                            }

                            if (MouseWheelBehaviour.MoveFocusAndSelection.Equals(behaviour))
                            {
                                GridSelection selection = Selection;
                                // Nothing changes when the selection is already just the target
                                // row. Otherwise the current selection is cleared first, so the
                                // target ends up as the only selected row.
                                if (selection == null || selection.Count != 1 || selection[0].VisibleIndex != index)
                                {
                                    if (selection != null)
                                        selection.Clear();
                                    Rows[index].Selected = true;
                                }
                            }
                        }
                    }
                }
            }
            // The base is always called last, so MouseWheel subscribers still get the event after
            // the grid has already acted on it.
            base.OnMouseWheel(e);
        }
    }
#pragma warning restore 1591
}
