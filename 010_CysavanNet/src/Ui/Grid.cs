/*
 * Defines a Windows Forms grid control as a partial class: the constructor checks a component
 * license, creates the internal Impl object that the control hands work to, and then sets the
 * default size, double buffering and right-to-left layout. Most of this part is event plumbing.
 * Each public event keeps its subscribers in a private delegate field through add and remove
 * accessors that lock on the instance, and a protected virtual On... method raises it. Some
 * raisers only notify. Others copy values back out of the args, such as a cancel flag, a selection
 * state, a data object or an editor, so subscribers can change the caller's decision. The
 * begin-edit and end-edit raisers also run the default edit step unless a subscriber marks the
 * args handled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cysavan.Net.AccessControl;
using Cysavan.Net.ComponentModel;
using Cysavan.Net.ComponentModel.WorkerTasks;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Globalization.Conversion;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Diagnostics;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Reporting;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui.ColumnChooser;
using Cysavan.Net.Ui.Comparers;
using Cysavan.Net.Ui.Design;
using Cysavan.Net.Ui.Filter;
using Cysavan.Net.Ui.Filter.Expressions;
using Cysavan.Net.Ui.Internal.Filter;
using Cysavan.Net.Ui.Items;
using Cysavan.Net.Ui.KeyboardActions;
using Cysavan.Net.Ui.Layout;
using Cysavan.Net.Ui.Printing;
using Cysavan.Net.Ui.Themes;

namespace Cysavan.Net.Ui
{
    [ToolboxBitmap(typeof(Grid), "grid_component.ico")]
    [LicenseLocations("NetGrid", "NetSuite")]
    [LicenseTypes("NetGrid", "NetSuite")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [DefaultEvent("PaintCell")]
    [Description("A powerful hierarchical event-driven .Net control with ultimate performance.")]
    [LicenseProvider(typeof(CysavanComponentLicenseProvider))]
    [Designer("Cysavan.Net.Design.GridDesigner,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
    public partial class Grid : Control, ISupportInitialize
    {
        /// <summary>
        /// Holds the License returned by LicenseManager.Validate in the constructor. Because the
        /// field is readonly it is fixed for the life of the control, and because it is internal
        /// other types in the assembly can read it.
        /// </summary>
        internal readonly License _license;

        /// <summary>
        /// Backing fields for the events below. Each is null while no handler is subscribed. The +=
        /// accessor combines delegates, and -= removes the last matching entry, leaving null once
        /// the list is empty. The raisers test for null first, so with no subscribers a
        /// notification allocates no args object.
        /// </summary>
        private EventHandler<ScrollEventArgs>? scrollHandler;
        private EventHandler<GridRowEventArgs>? rowAppearanceChangedHandler;
        private EventHandler<GridRowEventArgs>? rowHeightChangedHandler;
        private EventHandler<GridRowEventArgs>? rowVisibilityChangedHandler;
        private EventHandler<GridRowEventArgs>? rowExpansionChangedHandler;
        /// <summary>
        /// Subscribers of this field get args that carry the requested expansion state and a Cancel
        /// flag, which OnRowExpansionChanging reads back after they run.
        /// </summary>
        private EventHandler<GridRowExpansionEventArgs>? rowExpansionChangingHandler;
        /// <summary>
        /// The args for this field carry NewSelectionState. Subscribers may overwrite it, and
        /// OnSelectionChanging returns the value they leave there.
        /// </summary>
        private EventHandler<GridRowSelectionEventArgs>? selectionChangingHandler;
        private EventHandler<GridRowEventArgs>? selectionChangedHandler;
        private EventHandler<GridRowEventArgs>? rowAddedHandler;
        /// <summary>
        /// The args for this field carry a data object and an insertion type. OnRowAdding copies
        /// both back into the caller's ref parameters.
        /// </summary>
        private EventHandler<GridRowAddingEventArgs>? rowAddingHandler;
        private EventHandler<GridRowEventArgs>? rowRemovingHandler;
        private EventHandler<GridRowEventArgs>? rowRemovedHandler;
        private EventHandler<GridRowEventArgs>? rowMovedHandler;
        private EventHandler<EventArgs>? renderChanged;
        /// <summary>
        /// The args for this field carry the row and an optional data field, which may be null.
        /// </summary>
        private EventHandler<GridRowUpdateEventArgs>? rowUpdatedHandler;
        private EventHandler<GridCellEventArgs>? cellClickingHandler;
        /// <summary>
        /// The args for this field carry the proposed editor and an editable flag. OnCellEditor
        /// reads both back, so subscribers can swap the editor or make the cell read-only.
        /// </summary>
        private EventHandler<GridCellEditableEventArgs>? cellEditorHandler;
        /// <summary>
        /// The begin-edit and end-edit fields get args with a Handled flag. If no subscriber sets
        /// it, the raiser runs the default begin or end edit itself.
        /// </summary>
        private EventHandler<GridCellBeginEditEventArgs>? cellBeginEditHandler;
        private EventHandler<GridCellEndEditEventArgs>? cellEndEditHandler;
        private EventHandler<GridCellEventArgs>? cellClickedHandler;
        private EventHandler<GridCellEventArgs>? cellEnterHandler;
        private EventHandler<GridCellEventArgs>? cellLeaveHandler;
        private EventHandler<GridCellEventArgs>? cellAppearanceChangedHandler;
        private EventHandler<GridCellEventArgs>? cellImageChangedHandler;
        private EventHandler<GridCellEventArgs>? cellFormatChangedHandler;
        private EventHandler<GridHeaderEventArgs>? headerAddedHandler;
        private EventHandler<GridHeaderEventArgs>? headerRemovingHandler;
        private EventHandler<GridHeaderEventArgs>? headerRemovedHandler;
        private EventHandler<GridHeaderEventArgs>? headerVisibilityChangedHandler;
        private EventHandler<GridHeaderEventArgs>? headerHeightChangedHandler;
        private EventHandler<GridHeaderEventArgs>? groupingChangedHandler;
        private EventHandler<GridColumnEventArgs>? columnAddedHandler;
        private EventHandler<GridColumnEventArgs>? columnRemovingHandler;
        private EventHandler<GridColumnEventArgs>? columnRemovedHandler;
        private EventHandler<GridColumnEventArgs>? columnAppearanceChangedHandler;
        private EventHandler<GridColumnEventArgs>? columnWidthChangedHandler;
        private EventHandler<GridColumnEventArgs>? columnVisibilityChangedHandler;
        private EventHandler<GridColumnEventArgs>? columnMovingHandler;
        private EventHandler<GridColumnEventArgs>? columnMovedHandler;
        /// <summary>
        /// This field receives both the previously focused column and the newly focused column in
        /// one args object.
        /// </summary>
        private EventHandler<FocusedColumnEventArgs>? focusedColumnChangedHandler;
        private EventHandler<EventArgs>? sortChangedHandler;
        /// <summary>
        /// The raiser for this field passes through an args object supplied by its caller, so
        /// anything subscribers write into it is visible to that caller afterwards.
        /// </summary>
        private EventHandler<MeasureCellWidthEventArgs>? measureCellWidthHandler;
        /// <summary>
        /// Three fields cover the start, the progress and the end of a lasso selection. All three
        /// share the LassoSelectionEventArgs type, and each raiser forwards the caller's args
        /// object unchanged.
        /// </summary>
        private EventHandler<LassoSelectionEventArgs>? lassoSelectionBeginHandler;
        private EventHandler<LassoSelectionEventArgs>? lassoSelectionHandler;
        private EventHandler<LassoSelectionEventArgs>? lassoSelectionEndHandler;
        /// <summary>
        /// Previous and next editable-cell subscribers get the caller's GridEditableCellEventArgs.
        /// Any result they store in it stays readable by the code that raised the event.
        /// </summary>
        private EventHandler<GridEditableCellEventArgs>? prevEditableCellHandler;
        private EventHandler<GridEditableCellEventArgs>? nextEditableCellHandler;
        /// <summary>
        /// Filter updating and updated notifications carry no data; their raisers pass
        /// EventArgs.Empty.
        /// </summary>
        private EventHandler<EventArgs>? filterUpdatingHandler;
        private EventHandler<EventArgs>? filterUpdatedHandler;
        private EventHandler<ValidateCellEventArgs>? validateCellHandler;
        private EventHandler<PrintGridPageEventArgs>? printPageHandler;
        /// <summary>
        /// Painting handler fields, one per drawn region. Each is typed by the args class for its
        /// region.
        /// </summary>
        private EventHandler<PaintBackgroundEventArgs>? paintBackgroundHandler;
        private EventHandler<PaintHeaderEventArgs>? paintHeaderHandler;
        private EventHandler<PaintRectangleEventArgs>? paintRectangleHandler;
        private EventHandler<PaintColumnCaptionEventArgs>? paintColumnCaptionHandler;
        private EventHandler<PaintMergedColumnEventArgs>? paintMergedColumnHandler;
        private EventHandler<PaintGroupPanelEventArgs>? paintGroupPanelHandler;
        private EventHandler<PaintColumnPanelEventArgs>? paintColumnPanelHandler;
        private EventHandler<PaintCellEventArgs>? paintCellHandler;
        private EventHandler<PaintRowEventArgs>? paintRowHandler;
        private EventHandler<PaintGroupRowEventArgs>? paintGroupRowHandler;
        private EventHandler<PaintHierarchyEventArgs>? paintHierarchyHandler;
        /// <summary>
        /// Drag fields follow the drag from begin through enter, over and drop to end, each with
        /// its own args type.
        /// </summary>
        private EventHandler<DragContentBeginEventArgs>? dragBeginHandler;
        private EventHandler<DragContentEndEventArgs>? dragEndHandler;
        private EventHandler<DragContentEventArgs>? dragEnterContentHandler;
        private EventHandler<DragContentEventArgs>? dragOverContentHandler;
        private EventHandler<DragDropContentEventArgs>? dragDropContentHandler;
        private EventHandler<EventArgs>? appearanceChangedHandler;

        /// <summary>
        /// dispatcher may be null; the parameterless constructor passes null. The value is handed
        /// straight to Impl and is not stored on the control itself.
        /// </summary>
        public Grid(IDispatcher? dispatcher)
        {
            // LicenseManager.Validate throws LicenseException when no valid license is granted, so
            // a failed check ends construction before _impl is created. The provider it consults
            // comes from the LicenseProvider attribute on the class.
            _license = LicenseManager.Validate(typeof (Grid), this);
            // Impl gets a back reference to this control. _impl is readonly, so this is the only
            // place it can be set, and it must be set before UpdateRightToLeft is called at the
            // end of the constructor.
            _impl = new Impl(this, dispatcher);
            InitializeComponent();
            // Default size is 400 by 300 pixels. A designer or the caller can change it after
            // construction.
            Size = new Size(400, 300);
            // OptimizedDoubleBuffer draws into an off-screen buffer, and AllPaintingInWmPaint
            // skips the separate background erase. Together they keep repaints from flickering
            // while the grid scrolls or updates.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            // Runs last, after size and styles are set, so Impl reads the control's right-to-left
            // state as it stands once construction is done.
            _impl.UpdateRightToLeft();
        }

        /// <summary>
        /// Parameterless constructor, as the Windows Forms designer and toolbox need. It runs the
        /// full constructor with a null dispatcher.
        /// </summary>
        public Grid() : this(null)
        {
        }

        /// <summary>
        /// Calls the base first so the RightToLeftChanged event and its propagation to child
        /// controls happen before Impl recomputes its own layout direction.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            _impl.UpdateRightToLeft();
        }

        /// <summary>
        /// RightToLeft is an ambient property: while it is Inherit, the control takes its parent's
        /// value. A parent change can therefore flip the effective direction, so Impl is refreshed
        /// here as well.
        /// </summary>
        protected override void OnParentRightToLeftChanged(EventArgs e)
        {
            base.OnParentRightToLeftChanged(e);
            _impl.UpdateRightToLeft();
        }

        /// <summary>
        /// Last recorded mouse position. It starts as Point.Empty, which is (0, 0), until something
        /// assigns it.
        /// </summary>
        private Point _lastMouseMove = Point.Empty;

        #region Events & Triggers

        /// <summary>
        /// Each accessor is marked Synchronized, so as an instance member it locks on this Grid.
        /// Concurrent add and remove calls from different threads therefore cannot lose a
        /// subscriber. This is the same lock that lock(this) would take elsewhere.
        /// </summary>
        public event EventHandler<ScrollEventArgs> Scroll
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { scrollHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { scrollHandler -= value; }
        }

        public event EventHandler<GridRowEventArgs> RowAppearanceChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowAppearanceChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowAppearanceChangedHandler -= value; }
        }

        /// <summary>
        /// Builds a new GridRowEventArgs with this grid as both sender and grid for every raise. An
        /// override that does not call the base keeps subscribers from seeing the event.
        /// </summary>
        protected virtual void OnRowAppearanceChanged(Row row)
        {
            if (rowAppearanceChangedHandler != null)
                rowAppearanceChangedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowEventArgs> RowHeightChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowHeightChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowHeightChangedHandler -= value; }
        }

        /// <summary>
        /// Notification only: nothing is read back from the args, so subscribers cannot change the
        /// row's height through this method.
        /// </summary>
        protected virtual void OnRowHeightChanged(Row row)
        {
            if (rowHeightChangedHandler != null)
                rowHeightChangedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowEventArgs> RowVisibilityChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowVisibilityChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowVisibilityChangedHandler -= value; }
        }

        protected virtual void OnRowVisibilityChanged(Row row)
        {
            if (rowVisibilityChangedHandler != null)
                rowVisibilityChangedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowEventArgs> RowExpansionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowExpansionChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowExpansionChangedHandler -= value; }
        }

        public event EventHandler<GridRowExpansionEventArgs> RowExpansionChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowExpansionChangingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowExpansionChangingHandler -= value; }
        }

        /// <summary>
        /// Returns true when the expansion change should be cancelled. With no subscribers it
        /// returns false. For example, a row about to expand with newValue true comes back false
        /// unless a subscriber sets Cancel.
        /// </summary>
        protected virtual bool OnRowExpansionChanging(Row row, bool newValue)
        {
            bool cancel = false;
            if (rowExpansionChangingHandler != null)
            {
                // newValue goes into the args so subscribers can see the target state, not only
                // the row's current state.
                GridRowExpansionEventArgs args = new GridRowExpansionEventArgs(this, row, newValue);
                rowExpansionChangingHandler(this, args);
                // All subscribers run against the same args object, so the last one to write
                // Cancel decides the result.
                cancel = args.Cancel;
            }

            return cancel;
        }

        protected virtual void OnRowExpansionChanged(Row row)
        {
            if (rowExpansionChangedHandler != null)
                rowExpansionChangedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowSelectionEventArgs> SelectionChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { selectionChangingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { selectionChangingHandler -= value; }
        }

        public event EventHandler<GridRowEventArgs> SelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { selectionChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { selectionChangedHandler -= value; }
        }

        protected virtual void OnSelectionChanged(Row row)
        {
            if (selectionChangedHandler != null)
                selectionChangedHandler(this, new GridRowEventArgs(this, row));
        }

        /// <summary>
        /// Returns the selection state to apply, not a cancel flag. With no subscribers, newState
        /// is returned as given.
        /// </summary>
        protected virtual bool OnSelectionChanging(Row row, bool newState)
        {
            if (selectionChangingHandler != null)
            {
                GridRowSelectionEventArgs e = new GridRowSelectionEventArgs(this, row, newState);
                selectionChangingHandler(this, e);
                // For example, if newState is true and a subscriber sets NewSelectionState to
                // false, the method returns false and the row stays unselected as far as this
                // result goes.
                newState = e.NewSelectionState;
            }

            return newState;
        }

        #endregion

        #region Row Events and Event Triggers

        public event EventHandler<GridRowEventArgs> RowAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowAddedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowAddedHandler -= value; }
        }

        protected virtual void OnRowAdded(Row row)
        {
            if (rowAddedHandler != null)
                rowAddedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowAddingEventArgs> RowAdding
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowAddingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowAddingHandler -= value; }
        }

        /// <summary>
        /// dataObject and insertionType are ref parameters, so after the call the caller sees any
        /// values that subscribers substituted. With no subscribers both are left exactly as passed
        /// in.
        /// </summary>
        protected virtual void OnRowAdding(Row parentRow, ref object dataObject, ref InsertionType insertionType)
        {
            if (rowAddingHandler != null)
            {
                // Unlike the other row args, this constructor is not given the grid. It receives
                // the parent row, the data object and the insertion type.
                GridRowAddingEventArgs e = new GridRowAddingEventArgs(parentRow, dataObject, insertionType);
                rowAddingHandler(this, e);
                // Both values are copied back even if no subscriber touched them; an unchanged
                // args object simply returns the original inputs.
                dataObject = e.DataObject;
                insertionType = e.InsertionType;
            }
        }

        public event EventHandler<GridRowEventArgs> RowRemoving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowRemovingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowRemovingHandler -= value; }
        }

        /// <summary>
        /// Returns void and reads nothing from the args, so subscribers cannot affect the removal
        /// through this method.
        /// </summary>
        protected virtual void OnRowRemoving(Row row)
        {
            if (rowRemovingHandler != null)
                rowRemovingHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowEventArgs> RowRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowRemovedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowRemovedHandler -= value; }
        }

        protected virtual void OnRowRemoved(Row row)
        {
            if (rowRemovedHandler != null)
                rowRemovedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<GridRowEventArgs> RowMoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowMovedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowMovedHandler -= value; }
        }

        /// <summary>
        /// Raised with only the moved row. The args carry no old or new position.
        /// </summary>
        protected virtual void OnRowMoved(Row row)
        {
            if (rowMovedHandler != null)
                rowMovedHandler(this, new GridRowEventArgs(this, row));
        }

        public event EventHandler<EventArgs> RenderChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { renderChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { renderChanged -= value; }
        }

        public event EventHandler<GridRowUpdateEventArgs> RowUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowUpdatedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowUpdatedHandler -= value; }
        }

        /// <summary>
        /// field may be null and is passed into GridRowUpdateEventArgs as it is.
        /// </summary>
        protected virtual void OnRowUpdated(Row row, IDataField? field)
        {
            if (rowUpdatedHandler != null)
                rowUpdatedHandler(this, new GridRowUpdateEventArgs(this, row, field));
        }

        #endregion

        #region Cell Events and Event Triggers

        public event EventHandler<GridCellEventArgs> CellClicking
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellClickingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellClickingHandler -= value; }
        }

        /// <summary>
        /// Nothing is read back after subscribers run, so this raiser cannot stop the click itself.
        /// </summary>
        protected virtual void OnCellClicking(Cell cell)
        {
            if (cellClickingHandler != null)
                cellClickingHandler(this, new GridCellEventArgs(this, cell));
        }

        public event EventHandler<GridCellEditableEventArgs> CellEditor
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellEditorHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellEditorHandler -= value; }
        }

        /// <summary>
        /// Lets subscribers choose the editor for a cell and whether it is editable. The chosen
        /// editor is the return value, and editable is updated through ref.
        /// </summary>
        protected virtual UITypeEditor? OnCellEditor(Cell cell, UITypeEditor? editor, ref bool editable)
        {
            if (cellEditorHandler != null)
            {
                GridCellEditableEventArgs e = new GridCellEditableEventArgs(this, cell, editor, editable);
                // The editor is written to e.Editor as well as passed to the constructor, so the
                // args hold it before any subscriber runs.
                e.Editor = editor;
                cellEditorHandler(this, e);
                // If a subscriber sets Editor to null, null is returned. editable is copied back
                // next, so the two results always come from the same args object.
                editor = e.Editor;
                editable = e.Editable;
            }

            return editor;
        }

        public event EventHandler<GridCellBeginEditEventArgs> CellBeginEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellBeginEditHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellBeginEditHandler -= value; }
        }

        /// <summary>
        /// The args are built even when nobody is subscribed, because the default begin-edit step
        /// runs through them.
        /// </summary>
        protected virtual void OnCellBeginEdit(Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
        {
            GridCellBeginEditEventArgs e = new GridCellBeginEditEventArgs(this, cell, reason, editor, location);
            if (cellBeginEditHandler != null)
                cellBeginEditHandler(this, e);
            // If no subscriber sets Handled, DoBeginEdit starts the edit with the given reason,
            // editor and location. A subscriber that sets Handled to true takes over starting the
            // edit, and the default is skipped.
            if (e.Handled == false)
                e.DoBeginEdit();
        }

        public event EventHandler<GridCellEndEditEventArgs> CellEndEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellEndEditHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellEndEditHandler -= value; }
        }

        /// <summary>
        /// Same shape as OnCellBeginEdit, but editor may be null here. The args exist before the
        /// null check so the default end-edit step can run from them.
        /// </summary>
        protected virtual void OnCellEndEdit(Cell cell, StopEditReason reason, UITypeEditor? editor)
        {
            GridCellEndEditEventArgs e = new GridCellEndEditEventArgs(this, cell, reason, editor);
            if (cellEndEditHandler != null)
                cellEndEditHandler(this, e);
            // With Handled left false, DoEndEdit ends the edit for the given reason. Setting
            // Handled true in a subscriber suppresses it.
            if (e.Handled == false)
                e.DoEndEdit();
        }

        public event EventHandler<GridCellEventArgs> CellClicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellClickedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellClickedHandler -= value; }
        }

        protected virtual void OnCellClicked(Cell cell)
        {
            if (cellClickedHandler != null)
                cellClickedHandler(this, new GridCellEventArgs(this, cell));
        }

        public event EventHandler<GridCellEventArgs> CellEnter
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellEnterHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellEnterHandler -= value; }
        }

        protected virtual void OnCellEnter(Cell cell)
        {
            if (cellEnterHandler != null)
                cellEnterHandler(this, new GridCellEventArgs(this, cell));
        }

        public event EventHandler<GridCellEventArgs> CellLeave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellLeaveHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellLeaveHandler -= value; }
        }

        protected virtual void OnCellLeave(Cell cell)
        {
            if (cellLeaveHandler != null)
                cellLeaveHandler(this, new GridCellEventArgs(this, cell));
        }

        public event EventHandler<GridCellEventArgs> CellAppearanceChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellAppearanceChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellAppearanceChangedHandler -= value; }
        }

        protected virtual void OnCellAppearanceChanged(Cell cell)
        {
            if (cellAppearanceChangedHandler != null)
                cellAppearanceChangedHandler(this, new GridCellEventArgs(this, cell));
        }

        public event EventHandler<GridCellEventArgs> CellImageChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellImageChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellImageChangedHandler -= value; }
        }

        /// <summary>
        /// Raised with the cell only; the args carry no old or new image.
        /// </summary>
        protected virtual void OnCellImageChanged(Cell cell)
        {
            if (cellImageChangedHandler != null)
                cellImageChangedHandler(this, new GridCellEventArgs(this, cell));
        }


        public event EventHandler<GridCellEventArgs> CellFormatChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellFormatChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellFormatChangedHandler -= value; }
        }

        protected virtual void OnCellFormatChanged(Cell cell)
        {
            if (cellFormatChangedHandler != null)
                cellFormatChangedHandler(this, new GridCellEventArgs(this, cell));
        }

        #endregion

        #region Header Events and Event Triggers

        public event EventHandler<GridHeaderEventArgs> HeaderAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { headerAddedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { headerAddedHandler -= value; }
        }

        protected virtual void OnHeaderAdded(Header header)
        {
            if (headerAddedHandler != null)
                headerAddedHandler(this, new GridHeaderEventArgs(this, header));
        }

        public event EventHandler<GridHeaderEventArgs> HeaderRemoving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { headerRemovingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { headerRemovingHandler -= value; }
        }

        protected virtual void OnHeaderRemoving(Header header)
        {
            if (headerRemovingHandler != null)
                headerRemovingHandler(this, new GridHeaderEventArgs(this, header));
        }

        public event EventHandler<GridHeaderEventArgs> HeaderRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { headerRemovedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { headerRemovedHandler -= value; }
        }

        protected virtual void OnHeaderRemoved(Header header)
        {
            if (headerRemovedHandler != null)
                headerRemovedHandler(this, new GridHeaderEventArgs(this, header));
        }

        public event EventHandler<GridHeaderEventArgs> HeaderVisibilityChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { headerVisibilityChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { headerVisibilityChangedHandler -= value; }
        }

        protected virtual void OnHeaderVisibilityChanged(Header header)
        {
            if (headerVisibilityChangedHandler != null)
                headerVisibilityChangedHandler(this, new GridHeaderEventArgs(this, header));
        }

        public event EventHandler<GridHeaderEventArgs> HeaderHeightChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { headerHeightChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { headerHeightChangedHandler -= value; }
        }

        protected virtual void OnHeaderHeightChanged(Header header)
        {
            if (headerHeightChangedHandler != null)
                headerHeightChangedHandler(this, new GridHeaderEventArgs(this, header));
        }

        public event EventHandler<GridHeaderEventArgs> GroupingChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { groupingChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { groupingChangedHandler -= value; }
        }

        /// <summary>
        /// Raised with the header whose grouping changed, not with a column.
        /// </summary>
        protected virtual void OnGroupingChanged(Header header)
        {
            if (groupingChangedHandler != null)
                groupingChangedHandler(this, new GridHeaderEventArgs(this, header));
        }

        #endregion

        #region Column Events and Event Triggers

        public event EventHandler<GridColumnEventArgs> ColumnAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnAddedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnAddedHandler -= value; }
        }

        protected virtual void OnColumnAdded(Column column)
        {
            if (columnAddedHandler != null)
                columnAddedHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnRemoving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnRemovingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnRemovingHandler -= value; }
        }

        protected virtual void OnColumnRemoving(Column column)
        {
            if (columnRemovingHandler != null)
                columnRemovingHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnRemovedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnRemovedHandler -= value; }
        }

        protected virtual void OnColumnRemoved(Column column)
        {
            if (columnRemovedHandler != null)
                columnRemovedHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnAppearanceChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnAppearanceChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnAppearanceChangedHandler -= value; }
        }

        protected virtual void OnColumnAppearanceChanged(Column column)
        {
            if (columnAppearanceChangedHandler != null)
                columnAppearanceChangedHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnWidthChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnWidthChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnWidthChangedHandler -= value; }
        }

        protected virtual void OnColumnWidthChanged(Column column)
        {
            if (columnWidthChangedHandler != null)
                columnWidthChangedHandler(this, new GridColumnEventArgs(this, column));
        }


        public event EventHandler<GridColumnEventArgs> ColumnVisibilityChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnVisibilityChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnVisibilityChangedHandler -= value; }
        }

        protected virtual void OnColumnVisibilityChanged(Column column)
        {
            if (columnVisibilityChangedHandler != null)
                columnVisibilityChangedHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnMoving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnMovingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnMovingHandler -= value; }
        }

        /// <summary>
        /// Nothing is read back after subscribers run, so this method gives them no way to veto the
        /// move.
        /// </summary>
        protected virtual void OnColumnMoving(Column column)
        {
            if (columnMovingHandler != null)
                columnMovingHandler(this, new GridColumnEventArgs(this, column));
        }

        public event EventHandler<GridColumnEventArgs> ColumnMoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnMovedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnMovedHandler -= value; }
        }

        protected virtual void OnColumnMoved(Column column)
        {
            if (columnMovedHandler != null)
                columnMovedHandler(this, new GridColumnEventArgs(this, column));
        }

        /// <summary>
        /// Both the previous and the new column go into one args object, so subscribers can compare
        /// them without tracking focus themselves.
        /// </summary>
        protected virtual void OnFocusedColumnChanged(Column prevFocusedColumn, Column newFocusedColumn)
        {
            if (focusedColumnChangedHandler != null)
                focusedColumnChangedHandler(this, new FocusedColumnEventArgs(this, prevFocusedColumn, newFocusedColumn));
        }

        #endregion

        #region Other Events and Event Triggers

        /// <summary>
        /// Uses the shared EventArgs.Empty instance, so raising this event allocates no args.
        /// </summary>
        protected virtual void OnSortChanged()
        {
            if (sortChangedHandler != null)
                sortChangedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the caller's args instead of creating new ones, so widths written by
        /// subscribers reach the measuring code after this returns.
        /// </summary>
        protected virtual void OnMeasureCellWidth(MeasureCellWidthEventArgs e)
        {
            if (measureCellWidthHandler != null)
                measureCellWidthHandler(this, e);
        }

        /// <summary>
        /// Like the other two lasso raisers, this passes the same args object through, so changes
        /// made by subscribers stay visible to the code that raised it.
        /// </summary>
        protected virtual void OnLassoSelectionBegin(LassoSelectionEventArgs e)
        {
            if (lassoSelectionBeginHandler != null)
            {
                lassoSelectionBeginHandler(this, e);
            }
        }

        protected virtual void OnLassoSelection(LassoSelectionEventArgs e)
        {
            if (lassoSelectionHandler != null)
            {
                lassoSelectionHandler(this, e);
            }
        }

        protected virtual void OnLassoSelectionEnd(LassoSelectionEventArgs e)
        {
            if (lassoSelectionEndHandler != null)
            {
                lassoSelectionEndHandler(this, e);
            }
        }

        /// <summary>
        /// The args come from the caller, so the cell a subscriber picks for previous or next
        /// navigation can be read back from them once this returns.
        /// </summary>
        protected virtual void OnPrevEditableCell(GridEditableCellEventArgs e)
        {
            if (prevEditableCellHandler != null)
                prevEditableCellHandler(this, e);
        }

        protected virtual void OnNextEditableCell(GridEditableCellEventArgs e)
        {
            if (nextEditableCellHandler != null)
                nextEditableCellHandler(this, e);
        }

        /// <summary>
        /// Updating and updated bracket a filter refresh. Both pass EventArgs.Empty and read
        /// nothing back.
        /// </summary>
        protected virtual void OnFilterUpdating()
        {
            if (filterUpdatingHandler != null)
                filterUpdatingHandler(this, EventArgs.Empty);
        }

        protected virtual void OnFilterUpdated()
        {
            if (filterUpdatedHandler != null)
                filterUpdatedHandler(this, EventArgs.Empty);
        }

        #endregion Events/Triggers

        /// <summary>
        /// The working object the control delegates to. It is readonly and assigned only in the
        /// constructor, after the license check succeeds.
        /// </summary>
        internal readonly Impl _impl;
        /// <summary>
        /// Marked null! so the nullable compiler accepts the missing initializer; the field holds
        /// null until something assigns it.
        /// </summary>
        private IContainer components = null!;

        /// <summary>
        /// Context menu for headers. It is nullable and is not created in the constructor.
        /// </summary>
        private HeaderContextMenuStrip? _headerContextMenu;

        /// <summary>
        /// Static, so one comparison delegate is shared by every Grid instance in the process. It
        /// is null until assigned.
        /// </summary>
        private static Comparison<SerializationIndexInfo>? sortComparison;
    }
}
