/*
 * Grid, a hierarchical grid control, stores public event subscriptions in private handler fields
 * and passes most of its properties to the inner implementation object held in _impl. It turns
 * WinForms mouse, keyboard, wheel and window messages into calls on that object's mouse manager,
 * scroll manager and the Navigation helper. Moving, resizing, scrolling, hiding the control or
 * destroying its handle first ends any in-place edit through _impl.StopEdit, so the editor does
 * not outlive the layout it was placed in. Setting SerializationState clears the header collection
 * and rebuilds it from saved header states, then reactivates each column's filter. Keyboard
 * navigation works as a pair: IsInputKey claims the navigation keys so that OnKeyDown receives
 * them, and OnKeyDown moves the focus and then updates the selection between the old and the new
 * focused row.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Cysavan.Net.Design;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Outline;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// <para>A powerful hierarchical event-driven .Net control with ultimate performance.</para>
    /// </summary>
    public partial class Grid : Control, ISupportInitialize
    {
        #region Public Events

        /// <summary>
        /// Event fired when the focused column is changed
        /// </summary>
        public event EventHandler<FocusedColumnEventArgs> FocusedColumnChanged
        {
            // MethodImplOptions.Synchronized on an instance accessor locks on the Grid instance,
            // so adding and removing handlers is serialized across threads; every event accessor
            // in this region follows the same pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { focusedColumnChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { focusedColumnChangedHandler -= value; }
        }

        /// <summary>
        /// This event occurs when the sort criteria has been applied to the column.
        /// </summary>
        public event EventHandler<EventArgs> SortChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { sortChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { sortChangedHandler -= value; }
        }

        /// <summary>
        /// This event occurs when the built in algorithm calculate a new cell width.
        /// </summary>
        public event EventHandler<MeasureCellWidthEventArgs> MeasureCellWidth
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { measureCellWidthHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { measureCellWidthHandler -= value; }
        }
        
        /// <summary>
        /// Occurs before a lasso selection operation starts
        /// </summary>
        public event EventHandler<LassoSelectionEventArgs> LassoSelectionBegin
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { lassoSelectionBeginHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { lassoSelectionBeginHandler -= value; }
        }

        /// <summary>
        /// Occurs when performing a lasso selection operation
        /// </summary>
        public event EventHandler<LassoSelectionEventArgs> LassoSelection
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { lassoSelectionHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { lassoSelectionHandler -= value; }
        }
        
        /// <summary>
        /// Occurs after a lasso selection operation has been ended.
        /// </summary>
        public event EventHandler<LassoSelectionEventArgs> LassoSelectionEnd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { lassoSelectionEndHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { lassoSelectionEndHandler -= value; }
        }

        /// <summary>
        /// Occurs when moving to the previous editable cell by pressing shift-tab on the current editor.
        /// </summary>
        public event EventHandler<GridEditableCellEventArgs> PrevEditableCell
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { prevEditableCellHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { prevEditableCellHandler -= value; }
        }

        /// <summary>
        /// Occurs when moving to the next editable cell by pressing tab on the current editor.
        /// </summary>
        public event EventHandler<GridEditableCellEventArgs> NextEditableCell
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { nextEditableCellHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { nextEditableCellHandler -= value; }
        }

        /// <summary>
        /// Occurs when filter is about to update. 
        /// </summary>
        public event EventHandler<EventArgs> FilterUpdating
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { filterUpdatingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { filterUpdatingHandler -= value; }
        }

        /// <summary>
        /// Occurs when filter has been updated. 
        /// </summary>
        public event EventHandler<EventArgs> FilterUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { filterUpdatedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { filterUpdatedHandler -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the serialization state of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridSerializationState SerializationState
        {
            get
            {
                // Each read constructs a new state object from this control, so two reads never
                // return the same instance.
                return new GridSerializationState(this);
            }
            set
            {
                // Assigning null is ignored and leaves the current appearance, row selector and
                // headers untouched.
                if (value != null)
                {
                    Appearance.SerializationState = value.GridAppearanceState;
                    RowSelector.Visible = value.RowSelectorVisible;
                    RowSelector.Width = value.RowSelectorWidth;
                    RowSelector.Resizable = value.RowSelectorResizable;
                    // A null or empty string clears the row selector appearance; any other string
                    // is parsed back with AppearanceConverter using the invariant culture.
                    RowSelector.Appearance = 
                        !string.IsNullOrEmpty(value.RowSelectorAppearance) ?
                        (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.RowSelectorAppearance)
                        :
                        (Appearance)null;

                    // Existing headers are removed first, so restoring replaces the whole header
                    // layout rather than merging with it.
                    Headers.Clear();

                    // Each rebuilt header is paired with the Level stored in its state, so the
                    // headers can be sorted before they are added instead of being added in the
                    // order HeaderStates yields them.
                    List<SerializationIndexInfo> ixs = new List<SerializationIndexInfo>();
                    foreach (Header.HeaderSerializationState headerState in value.HeaderStates)
                    {
                        Header hdr = new Header();
                        hdr.SerializationState = headerState;
                        ixs.Add(new SerializationIndexInfo(headerState.Level, hdr));
                    }

                    // The comparison delegate is created on the first restore and cached in
                    // sortComparison, so later restores reuse it.
                    if (sortComparison == null)
                    {
                        sortComparison = new Comparison<SerializationIndexInfo>(CompareSerializationIndex);
                    }
                    ixs.Sort(sortComparison);

                    foreach (SerializationIndexInfo ix in ixs)
                    {
                        // Each header is added to Headers before its columns' deserialized filters
                        // are activated and its filter is rebuilt, and it is fully processed
                        // before the next header is added.
                        Headers.Add(ix.Header);

                        foreach (Column col in ix.Header.Columns)
                        {
                            col.ActivateDeserializedFilter(false);
                        }

                        ix.Header._impl.RebuildFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Returns defaultValue for null or empty input; any other string is true unless it equals
        /// "False" with case ignored, so "false" gives false while "0", "no" or "yes" all give
        /// true.
        /// </summary>
        private static bool ParseToBool(string sValue, bool defaultValue)
        {
            bool res = defaultValue;
            if (!string.IsNullOrEmpty(sValue))
                res = string.Compare(false.ToString(CultureInfo.InvariantCulture), sValue, true, CultureInfo.InvariantCulture) != 0;
            return res;
        }
    
        /// <summary>
        /// Returns defaultValue for null, empty or unparsable input; NumberStyles.Number allows a
        /// sign, surrounding whitespace and thousands separators, so "1,234" gives 1234 and "abc"
        /// gives defaultValue.
        /// </summary>
        private static int ParseToInt(string sValue, int defaultValue)
        {
            int res = defaultValue;
            if (!string.IsNullOrEmpty(sValue) && 
                !Int32.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out res))
            {
                // TryParse writes 0 to res when it fails, so the default has to be restored here.
                res = defaultValue;
            }
            return res;
        }

        #endregion

        #region Overrided

        protected override void OnLocationChanged(EventArgs e)
        {
            // The in-place edit is ended before base raises LocationChanged.
            _impl.StopEdit();
            base.OnLocationChanged(e);
        }

        protected override void OnParentVisibleChanged(EventArgs e)
        {
            // Ends editing whenever a parent's visibility changes, whether it is shown or hidden.
            _impl.StopEdit();
            base.OnParentVisibleChanged(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // Walks up from the direct parent to the first enclosing Form and passes it to _impl;
            // if no Form is found, SetParentForm is not called and any form set earlier stays in
            // place.
            base.OnParentChanged(e);
            Control ctrl = Parent;
            while (ctrl != null)
            {
                Form form = ctrl as Form;
                // The walk advances before the Form check so the loop always moves up a level even
                // when the current control is not a Form.
                ctrl = ctrl.Parent;
                if (form != null)
                {
                    _impl.SetParentForm(form);
                    return;
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The scroll manager is reset only when OnHandleDestroyed has set the flag, which
            // means the handle is being re-created after destruction; the flag is then cleared so
            // a later creation does not reset again.
            if (this._impl.HandleDestroyed)
            {
                this._impl.HandleDestroyed = false;
                this._impl.ScrollManager.Reset();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The destroyed flag is set before editing stops and the parent form is detached, and
            // base runs last, while the handle is still valid.
            _impl.HandleDestroyed = true;
            _impl.StopEdit();
            _impl.SetParentForm(null);
            base.OnHandleDestroyed(e);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Call BeginUpdate to prevent updating the grid when performing massive changes (for example adding or changing rows, changin headers, etc)
        /// </summary>
        public void BeginUpdate()
        {
            // Pair each call with EndUpdate; both are passed to the scroll manager, which controls
            // when the grid is updated.
            _impl.ScrollManager.BeginUpdate();
        }

        /// <summary>
        /// Call EndUpdate to enable updating the grid when perfroming changes. Should be called after BeginUpdate.
        /// </summary>
        public void EndUpdate()
        {
            _impl.ScrollManager.EndUpdate();
        }

        /// <summary>
        /// Scroll manager to update treeview scrolling stuffs
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScrollManager ScrollManager
        {
            get
            {
                return _impl.ScrollManager;
            }
        }

        /// <summary>
        /// Custom filter implementation
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFilter Filter
        {
            get
            {
                return _impl.Filter;
            }
            set
            {
                _impl.Filter = value;
            }
        }

        /// <summary>
        /// Custom sorting
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomSort CustomSort
        {
            get
            {
                return _impl.CustomSort;
            }
            set
            {
                _impl.CustomSort = value;
            }
        }

        /// <summary>
        /// Refreshes currently applied filter
        /// </summary>
        public void FilterRefresh()
        {
            // When the dispatcher reports that synchronization is required, the refresh is queued
            // as tasks instead of being run inline; in both branches the scrollable context is
            // refreshed before the fixed context.
            if (_impl._dispatcher.SynchronizationRequired)
            {
                _impl._dispatcher.Dispatch(new Internal.PrivateContext.FilterUpdateTask(_impl.ScrollableContext));
                _impl._dispatcher.Dispatch(new Internal.PrivateContext.FilterUpdateTask(_impl.FixedContext));
            }
            else
            {
                Internal.PrivateContext.FilterUpdateTask.Execute(_impl.ScrollableContext);
                Internal.PrivateContext.FilterUpdateTask.Execute(_impl.FixedContext);
            }
        }

        /// <summary>
        /// The collection of rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowCollection Rows
        {
            // Rows comes from the scrollable context only, not from the fixed context that
            // FilterRefresh also updates.
            get { return _impl.ScrollableContext.RowCollection; }
        }

        /// <summary>
        /// The collection of root rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeCollection Nodes
        {
            get { return _impl.ScrollableContext.Nodes; }
        }

        /// <summary>
        /// Rendering implementation
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRender Render
        {
            get
            {
                return _impl.Render;
            }
            set
            {
                // Assigning the instance already in use does nothing and raises no event; because
                // of this check, assigning null while the current render is already null does not
                // throw.
                if (!object.ReferenceEquals(_impl.Render, value))
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException(BabelEncrypt.DecryptString("", 60163));
                    }
                    else
                    {
                        _impl.Render = value;

                        // renderChanged is raised only after the new render has been stored, so
                        // handlers see the new value.
                        if (renderChanged != null)
                        {
                            renderChanged(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Headers and Columns in the grid
        /// </summary>
        [Category("Behavior")]
        [Description("Headers and columns in the grid")]
        [Editor("Cysavan.Net.Design.HeaderCollectionEditor,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public HeaderCollection Headers
        {
            get { return _impl.HeaderCollection; }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        [Browsable(false)]
        protected override Size DefaultSize
        {
            get
            {
                // Initial size in pixels, 200 wide and 155 high, used when no size is set.
                return new Size(200, 155);
            }
        }

        #endregion

        #region Overrides: input events

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Resetting the last position means the next move event is always forwarded, even at
            // the point where the pointer left.
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                // The move is reported at the current cursor position with a null button so the
                // mouse manager can update its hover state for the leave.
                _impl.MouseManager.DoMouseMove(
                        this.PointToClient(Cursor.Position),
                        null
                );
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                // Repeated move messages at an unchanged location are not forwarded to the mouse
                // manager, but base still raises MouseMove for them.
                if (!_lastMouseMove.Equals(e.Location))
                {
                    _impl.MouseManager.DoMouseMove(e.Location, e.Button);
                }

                _lastMouseMove = e.Location;

                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Clicks reset the last move position so that the first move after a click is always
            // forwarded.
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                _impl.MouseManager.DoMouseDoubleClick(e);
                base.OnMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                // The hit test uses the current cursor position rather than e.Location.
                Point location = this.PointToClient(Cursor.Position);
                // Cell events fire only when the area hit is a cell and CellTest also returns a
                // cell: CellClicking before the mouse manager and base MouseDown handle the press,
                // CellClicked after both.
                bool isCell = HitTest(location) == HitTestInfo.Cell;
                Cell hitCell = HitTests.CellTest(location);
                if (hitCell != null)
                {
                    if (isCell)
                    {
                        _impl.FireCellClicking(hitCell);
                    }
                }

                _impl.MouseManager.DoMouseDown(e);
                base.OnMouseDown(e);

                if (hitCell != null)
                {
                    if (isCell)
                    {
                        _impl.FireCellClicked(hitCell);
                    }
                }
            }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The position is reset for the same reason as after other clicks: the next move is
            // always forwarded.
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                _impl.MouseManager.DoMouseUp(e);
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Standard Win32 message identifiers intercepted by WndProc.
        /// </summary>
        private const int WmPaint = 0x000F;
        private const int WmEraseBackground = 0x0014;
        private const int WmWindowPosChanging = 0x0046;
        private const int WmWindowPosChanged = 0x0047;
        private const int WmContextMenu = 0x007B;
        private const int WmHScroll = 0x0114;
        private const int WmVScroll = 0x0115;

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WmPaint:
                    // The clip rectangles are exposed on _impl only while base handles WM_PAINT,
                    // and cleared straight after.
                    _impl._internalClipBounds = this._impl.GetClipRectangles();
                    base.WndProc(ref m);
                    this._impl._internalClipBounds = null;
                    return;
                // Background erase messages never reach base, so the default erase never runs.
                case WmEraseBackground:
                    return;
                // Window position changes end editing and then continue to base.
                case WmWindowPosChanging:
                case WmWindowPosChanged:
                    this._impl.StopEdit();
                    break;
                // Scroll messages end editing, are handled by the scroll manager, and are then
                // still passed to base.
                case WmVScroll:
                    this._impl.StopEdit();
                    this._impl.ScrollManager.OnVScrollMessage(ref m);
                    break;
                case WmHScroll:
                    this._impl.StopEdit();
                    this._impl.ScrollManager.OnHScrollMessage(ref m);
                    break;
                case WmContextMenu:
                    // When the header context menu is enabled and the cursor is over the header's
                    // empty right area, a column, a column separator or a filter icon, the message
                    // is dropped so the default context menu is not shown there; anywhere else it
                    // goes to base.
                    if (HeaderContextMenu.Enabled)
                    {
                        switch (HitTest(this.PointToClient(Cursor.Position)))
                        {
                            case HitTestInfo.HeaderEmptyRight:
                            case HitTestInfo.Column:
                            case HitTestInfo.ColumnSeparator:
                            case HitTestInfo.ColumnFilterIcon:
                                return;
                        }
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        #endregion

        #region Overrides: screen updating

        #region Overrided OnResize

        protected override void OnResize(EventArgs e)
        {
            _impl.StopEdit();
            // In right-to-left layout, a change of width makes the whole control repaint rather
            // than only the newly exposed area.
            if (_impl.IsRightToLeft)
            {
                Rectangle rect = _impl.GridLayout.Bounds;
                if (rect.Width != ClientRectangle.Width)
                {
                    Invalidate(false);
                }
            }

            // The header screen width and the layout bounds are updated before base raises Resize,
            // so Resize handlers see the new layout.
            _impl.HeaderCollection.impl.ScreenWidth = ClientRectangle.Width;
            _impl.GridLayout.SetBounds(ClientRectangle);

            // For a trial license the bottom strip, 30 pixels high and as wide as the client area,
            // is repainted on every resize; a zero width skips the invalidation.
            if (_license != null && _license is TrialLicense)
            {
                Rectangle r1 = new Rectangle(ClientRectangle.Left, ClientRectangle.Bottom - 30, ClientRectangle.Width, 30);
                if (r1.Width > 0 && r1.Height > 0)
                {
                    Invalidate(r1, false);
                }
            }

            base.OnResize(e);
        }

        #endregion

        #region Overrided OnVisibleChanged

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Editing stops only when the control is hidden, not when it is shown.
            if (!this.Visible)
            {
                _impl.StopEdit();
            }
            base.OnVisibleChanged(e);
        }

        #endregion

        public override Color BackColor
        {
            get
            {
                // Without a theme the explicitly set color is used, or the Preferences default
                // when none is set; with a theme, the theme renderer's color wins and the stored
                // value is ignored.
                if (_impl.Theme == null)
                {
                    return _impl.BackColor ?? Preferences.Grid.BackColor;
                }
                else
                {
                    return _impl.Theme.Renderers.GridRenderer.Appearance.BackColor;
                }
            }
            set
            {
                // The control is repainted only when the effective color changes and a live handle
                // exists.
                if (!object.Equals(this.BackColor, value))
                {
                    if (this.IsHandleCreated && !this.IsDisposed)
                    {
                        base.Invalidate(false);
                    }
                }

                // The value is stored even while a theme is active, so it takes effect once the
                // theme is removed.
                _impl.BackColor = value;
            }
        }

        internal bool ShouldSerializeBackColor()
        {
            // BackColor is serialized only when a color was set explicitly and it differs from the
            // Preferences default.
            return
                _impl.BackColor != null
                &&
                !object.Equals(_impl.BackColor.Value, Preferences.Grid.BackColor);
        }

        private bool ShouldSerializeHeaders()
        {
            // Headers are serialized only when the collection holds at least one header.
            return Headers.Count > 0;
        }

        #endregion

        #region Themes

        /// <summary>
        /// Theme
        /// </summary>
        [DefaultValue(null), RefreshProperties(RefreshProperties.Repaint)]
        public Cysavan.Net.Theming.Theme Theme
        {
            get
            {
                return _impl.Theme;
            }
            set
            {
                _impl.Theme = value;
            }
        }

        #endregion

        #region Presentation

        #region Selection

        /// <summary>
        /// The available settings for selection if focuced row
        /// </summary>
        [Category("Behavior")]
        [Description("Selection settings")]
        [Editor("Cysavan.Net.Design.SelectionEditor,Cysavan.Net.Design,Culture=neutral,Version=2.10.2.23453,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridSelection Selection
        {
            get
            {
                return _impl._gridSelection;
            }
        }

        private bool ShouldSerializeSelection()
        {
            // Selection is serialized when any setting differs from the values compared here:
            // color alpha 80 with RGB 10, 36, 106, Enabled, MultipleEnabled, Sorted and
            // LassoSelectionEnabled all true, and a lasso color of red at alpha 60.
            return
                    !object.Equals(Color.FromArgb(80, 10, 36, 106), Selection.Color)
                    || !Selection.Enabled
                    || !Selection.MultipleEnabled
                    || !Selection.Sorted
                    || !Selection.LassoSelectionEnabled
                    || !object.Equals(Color.FromArgb(60, Color.Red), Selection.LassoSelectionColor);
        }

        #endregion

        #endregion

        #region Behavior

        #region Navigation

        [Category("Behavior")]
        [Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridNavigarion Navigation
        {
            get
            {
                // The navigation helper is created on first access and cached in _impl.
                if (_impl._gridNavigarion == null)
                {
                    _impl._gridNavigarion = new GridNavigarion(this);
                }
                return _impl._gridNavigarion;
            }
        }

        #endregion

        protected override bool IsInputKey(Keys keyData)
        {
            // These keys, plain or with Shift, are treated as input keys so that they reach
            // OnKeyDown instead of being used for dialog navigation; any other combination, Ctrl
            // included, is left to base.
            switch (keyData)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Return:
                case Keys.Escape:
                case Keys.Space:
                case Keys.A:
                case Keys.Prior | Keys.Shift:
                case Keys.Next | Keys.Shift:
                case Keys.End | Keys.Shift:
                case Keys.Home | Keys.Shift:
                case Keys.Left | Keys.Shift:
                case Keys.Up | Keys.Shift:
                case Keys.Right | Keys.Shift:
                case Keys.Down | Keys.Shift:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            MouseWheelBehaviour mouseWheelBehaviour = this.Navigation.MouseWheelBehaviour;
            // MouseWheelBehaviour.None turns off all wheel handling here, but base still raises
            // MouseWheel.
            if (!object.Equals(MouseWheelBehaviour.None, mouseWheelBehaviour))
            {
                // The high bit of GetKeyState means Ctrl is held; in that case the wheel moves one
                // step up or down through Navigation whatever the size of the delta.
                bool isZoomingBehavior = (Internal.SafeNativeMethods.GetKeyState((int)Keys.ControlKey) & 32768) != 0;
                if (isZoomingBehavior)
                {
                    // Integer division means a delta below 120 gives 0 and does nothing, for
                    // example a delta of 60 from a fine-grained wheel.
                    int d = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
                    if (d < 0)
                    {
                        Navigation.Down();
                    }
                    else if (d > 0)
                    {
                        Navigation.Up();
                    }
                }
                else
                {
                    // The delta is scaled by the system lines-per-notch setting: with 3 lines, a
                    // delta of 120 gives d=3 and a delta of -240 gives d=-6; a positive d moves
                    // toward the top.
                    int d = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
                    if (d != 0)
                    {
                        if (this.Rows.Count > 0)
                        {
                            Row row = this.FocusedRow;
                            // The focused row is the starting point unless there is none or the
                            // behaviour is Scroll; then the bottom fully visible row is used when
                            // scrolling down and the top visible row when scrolling up.
                            if (row == null || object.Equals(MouseWheelBehaviour.Scroll, mouseWheelBehaviour))
                            {
                                row = d < 0 ? this.Rows.BottomFullyVisibleRow : this.Rows.TopVisibleRow;
                            }
                            if (row != null)
                            {
                                // The target index is clamped to the valid range; from visible
                                // index 10 with d=3 the target is 7, and a target below 0 becomes
                                // 0.
                                int nrow = row.VisibleIndex - d;
                                nrow = Math.Min(nrow, this.Rows.Count - 1);
                                nrow = Math.Max(nrow, 0);
                                this.Rows[nrow].EnsureVisible();
                                if (object.Equals(MouseWheelBehaviour.MoveFocus, mouseWheelBehaviour) ||
                                    object.Equals(MouseWheelBehaviour.MoveFocusAndSelection, mouseWheelBehaviour)
                                )
                                {
                                    this.Rows[nrow].Focused = true;
                                }
                                if (object.Equals(MouseWheelBehaviour.MoveFocusAndSelection, mouseWheelBehaviour))
                                {
                                    GridSelection selection = Selection;
                                    // The selection is replaced by the target row unless that row
                                    // is already the only selected row, which avoids clearing and
                                    // reselecting the same row.
                                    if (!(selection != null && selection.Count == 1 && selection[0].VisibleIndex == nrow))
                                    {
                                        if (selection != null)
                                        {
                                            selection.Clear();
                                        }
                                        this.Rows[nrow].Selected = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base runs first so that KeyDown subscribers can set Handled and suppress all of the
            // handling below.
            base.OnKeyDown(e);

            if (e.Handled)
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Without Ctrl the focused row is recorded before the move, and
                    // UpdateSelection extends the selection when Shift is held; with Ctrl only the
                    // focus moves and the selection is left as it was.
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.Down();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.Down();
                    }
                    break;
                case Keys.Up:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.Up();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.Up();
                    }
                    break;
                case Keys.Next:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.PageDown();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.PageDown();
                    }
                    break;
                case Keys.Prior:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.PageUp();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.PageUp();
                    }
                    break;
                case Keys.Home:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.Home();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.Home();
                    }
                    break;
                case Keys.End:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.End();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.End();
                    }
                    break;
                case Keys.Right:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.Right();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.Right();
                    }
                    break;
                case Keys.Left:
                    if (!e.Control)
                    {
                        Row frow = FocusedRow;
                        Navigation.Left();
                        _impl.UpdateSelection(frow, FocusedRow, e.Shift);
                    }
                    else
                    {
                        Navigation.Left();
                    }
                    break;
                case Keys.Enter:
                    Navigation.Enter();
                    break;
                case Keys.Escape:
                    // Escape clears the focused row only when SupportCurrent is false, and always
                    // clears the selection and cancels any mouse operation in progress.
                    if (!_impl.SupportCurrent)
                    {
                        FocusedRow = null;
                    }
                    Selection.Clear();
                    this._impl.MouseManager.Cancel();
                    break;
                case Keys.Space:
                    // Shift+Space pages up and Space pages down; the selection is updated without
                    // extending, even when Shift is held.
                    if (e.Shift)
                    {
                        Row frow = FocusedRow;
                        Navigation.PageUp();
                        _impl.UpdateSelection(frow, FocusedRow, false);
                    }
                    else
                    {
                        Row frow = FocusedRow;
                        Navigation.PageDown();
                        _impl.UpdateSelection(frow, FocusedRow, false);
                    }
                    break;
                case Keys.A:
                    if (e.Control)
                    {
                        // Ctrl+A selects every row only when both selection and multiple selection
                        // are enabled.
                        if (this.Selection.Enabled && this.Selection.MultipleEnabled)
                        {
                            foreach (Row row in Rows)
                            {
                                row.Selected = true;
                            }
                        }
                    }
                    break;
                case Keys.Delete:
                    if (Navigation.RemoveSelectionOnDelete)
                    {
                        // The selection is copied into a list before rows are removed because
                        // removing rows changes the live selection; rows are then removed from
                        // last to first.
                        List<Row> rows = new List<Row>(Selection);
                        // The visible index of the first row in the selection's enumeration order
                        // is remembered, or -1 when nothing is selected.
                        int ix = (rows.Count > 0) ? rows[0].VisibleIndex : -1;
                        for (int j = rows.Count - 1; j >= 0; j--)
                        {
                            rows[j].Remove();
                        }
                        // The remembered index is clamped to the last remaining row: for index 5
                        // with 4 rows left, row 3 is focused; if no rows are left, the index
                        // becomes -1 and nothing is focused.
                        ix = (ix < this.Rows.Count) ? ix : this.Rows.Count - 1;
                        if (ix >= 0)
                        {
                            Row row = this.Rows[ix];
                            if (row != null)
                            {
                                row.Focused = true;
                                row.Selected = true;
                                row.EnsureVisible();
                            }
                        }
                    }
                    break;
            }
        }

        #region EditInPlace

        [Category("Behavior")]
        [Description("Edit settings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEditInPlace EditInPlace
        {
            // The edit settings object is created on first access and cached in _impl.
            get { return _impl.editInPlace ?? (_impl.editInPlace = new GridEditInPlace(this)); }
        }

        /// <summary>
        /// The method stops editing in place.
        /// </summary>
        public void StopEdit()
        {
            // Same routine that the control runs itself when it moves, resizes, scrolls or is
            // hidden.
            _impl.StopEdit();
        }

        #endregion

        #endregion
    }
}
