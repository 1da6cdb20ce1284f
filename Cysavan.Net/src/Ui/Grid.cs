namespace Cysavan.Net.Ui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Cysavan.Net.Internal.Licensing;
    using static Cysavan.Net.Internal.PrivateContext;
    using Cysavan.Net.Threading;
    using Cysavan.Net.TypeConverters;
    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// A powerful hierarchical event-driven .Net control with ultimate performance.
    /// </summary>
    [Designer("Cysavan.Net.Design.GridDesigner,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
    [Description("A powerful hierarchical event-driven .Net control with ultimate performance.")]
    [ToolboxBitmap(typeof(Grid), "grid_component.ico")]
    [LicenseProvider(typeof(NetGridLicenseProvider))]
    [DefaultEvent("PaintCell")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    public partial class Grid : Control, ISupportInitialize
    {
        #region Begin Drag events

        private EventHandler<DragContentBeginEventArgs> _dragBegin;

        /// <summary>
        /// Raised when drag operation begins.
        /// </summary>
        public event EventHandler<DragContentBeginEventArgs> DragBegin
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dragBegin += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dragBegin -= value;
            }
        }

        #endregion

        #region End Drag events

        private EventHandler<DragContentEndEventArgs> _dragEnd;

        /// <summary>
        /// Raised when drag operation ends.
        /// </summary>
        public event EventHandler<DragContentEndEventArgs> DragEnd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dragEnd += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dragEnd -= value;
            }
        }

        #endregion

        #region DragEnterContent events

        private EventHandler<DragContentEventArgs> _dragEnterContent;

        /// <summary>
        /// Raised when drag operation enters grid client area.
        /// </summary>
        public event EventHandler<DragContentEventArgs> DragEnterContent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dragEnterContent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dragEnterContent -= value;
            }
        }

        #endregion

        #region DragOverContent events

        private EventHandler<DragContentEventArgs> _dragOverContent;

        /// <summary>
        /// Raised when drag cursor hovers over grid's content area.
        /// </summary>
        public event EventHandler<DragContentEventArgs> DragOverContent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dragOverContent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dragOverContent -= value;
            }
        }

        #endregion

        #region DragDropContent events

        private EventHandler<DragDropContentEventArgs> _dragDropContent;

        /// <summary>
        /// Raised when grid needs to do default drop (e.g. add drag item to data source) operation in the cursor
        /// tip position.
        /// </summary>
        public event EventHandler<DragDropContentEventArgs> DragDropContent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dragDropContent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dragDropContent -= value;
            }
        }

        #endregion

        #region Private fields

        internal readonly License _license;

        private EventHandler<EventArgs> _themeChanged;

        private HeaderContextMenuStrip _headerContextMenu;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="Grid"/>.
        /// </summary>
        public Grid(IDispatcher dispatcher)
        {
            _license = LicenseManager.Validate(typeof(Grid), this);
            _impl = new Impl(this, dispatcher);
            InitializeComponent();
            Size = new Size(400, 300);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            _impl.UpdateRightToLeft();
        }

        /// <summary>
        /// Creates a new instance of <see cref="Grid"/>.
        /// </summary>
        public Grid() : this(null)
        {
        }

        #endregion

        #region Raising DragBegin event

        /// <summary>
        /// Raises <see cref="DragBegin"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnDragBegin(DragContentBeginEventArgs e)
        {
            if (_dragBegin != null)
            {
                _dragBegin(this, e);
            }

            if (!e.Cancel)
            {
                try
                {
                    Impl.DragSource = this;
                    Impl.DragContent = e.Content;
                    Impl.DragAllowedEffects = e.AllowedEffects;

                    _impl.ExpandAndScrollTimer = new Timer();
                    _impl.ExpandAndScrollTimer.Interval = Impl.ExpandAndScrollTimerInterval;
                    _impl.ExpandAndScrollTimer.Tick += _impl.OnExpandAndScrollTimerTick;
                    _impl.ExpandAndScrollTimer.Start();

                    DragDropEffects effect = DoDragDrop(e.Data ?? string.Empty, e.AllowedEffects);

                    _impl.ExpandAndScrollTimer.Stop();
                    _impl.ExpandAndScrollTimer.Dispose();
                    _impl.ExpandAndScrollTimer = null;
                    Impl.LastTargedGrid = null;

                    DragContentEndEventArgs args = new DragContentEndEventArgs(this, effect);
                    OnDragEnd(args);
                    _impl.DisposePositionIndicator();
                }
                finally
                {
                    Impl.DragSource = null;
                    Impl.DragContent = null;
                    Impl.DragAllowedEffects = DragDropEffects.None;
                }
            }
        }

        #endregion

        #region Raising DragEnd event

        /// <summary>
        /// Raises <see cref="DragEnd"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnDragEnd(DragContentEndEventArgs e)
        {
            if (_dragEnd != null)
            {
                _dragEnd(this, e);
            }
        }

        #endregion

        #region Raising DragEnterContent event

        /// <summary>
        /// Raises <see cref="E:DragEnterContent"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnDragEnterContent(DragContentEventArgs e)
        {
            if (_dragEnterContent != null)
            {
                _dragEnterContent(this, e);
            }
        }

        #endregion

        private Point _lastMouseMove = Point.Empty;

        #region Raising DragOverContent event

        /// <summary>
        /// Raises <see cref="E:DragOverContent"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnDragOverContent(DragContentEventArgs e)
        {
            if (_dragOverContent != null)
            {
                _dragOverContent(this, e);
            }
        }

        #endregion

        #region Raising DragDropContent event

        /// <summary>
        /// Raises <see cref="E:DragDropContent"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnDragDropContent(DragDropContentEventArgs e)
        {
            if (_dragDropContent != null)
            {
                _dragDropContent(this, e);
            }

            if (!e.Handled)
            {
                switch (e.Effect)
                {
                    case DragDropEffects.Move:
                        e.DoMove();
                        break;
                    case DragDropEffects.Copy:
                        e.DoCopy();
                        break;
                    case DragDropEffects.Link:
                        e.DoLink(DragAndDrop.LinkWithHierarchy);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raises the <see cref="Control.DragOver"/> event.
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
            HitTestInfo ht = HitTest(p);
            Row targetRow = HitTests.RowTest(p);
            DragDropEffects effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
            DropRowPosition pos = _impl.GetDropPosition(ht, drgevent.KeyState);

            if (_impl.CanPreDrop(ht))
            {
                DragContentEventArgs args = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, targetRow, pos, drgevent.X, drgevent.Y, drgevent.KeyState);
                OnDragOverContent(args);
                targetRow = args.TargetRow;
                pos = args.TargetPosition;
                drgevent.Effect = _impl.PostDropEffect(targetRow, pos, args.Content, args.Effect);
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }

            _impl.UpdateDropPositionIndicatior(p, drgevent.Effect, ht, targetRow, pos);

            if (Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
            {
                Impl.LastTargedGrid._impl.DisposePositionIndicator();
            }
            Impl.LastTargedGrid = this;
            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Raises the <see cref="Control.DragEnter"/> event.
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
            HitTestInfo ht = HitTest(p);
            Row targetRow = HitTests.RowTest(p);
            DragDropEffects effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
            DropRowPosition pos = _impl.GetDropPosition(ht, drgevent.KeyState);

            if (_impl.CanPreDrop(ht))
            {
                DragContentEventArgs args = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, targetRow, pos, drgevent.X, drgevent.Y, drgevent.KeyState);
                OnDragEnterContent(args);
                drgevent.Effect = _impl.PostDropEffect(args.TargetRow, args.TargetPosition, args.Content, args.Effect);
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            if (Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
            {
                Impl.LastTargedGrid._impl.DisposePositionIndicator();
            }
            Impl.LastTargedGrid = this;
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.DragLeave"/> event.
        /// </summary>
        /// <param name="e"></param> 
        protected override void OnDragLeave(EventArgs e)
        {
            HitTestInfo ht = HitTest(PointToClient(Cursor.Position));
            if (ht == HitTestInfo.OutsideGrid)
            {
                _impl.DisposePositionIndicator();
                if (Impl.LastTargedGrid != null && Impl.LastTargedGrid != this)
                {
                    Impl.LastTargedGrid._impl.DisposePositionIndicator();
                }
                Impl.LastTargedGrid = this;
            }
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.DragDrop"/> event.
        /// </summary>
        /// <param name="drgevent">A <see cref="DragEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
            HitTestInfo ht = HitTest(p);
            Row targetRow = HitTests.RowTest(p);
            DragDropEffects effect = _impl.GetEffect(drgevent.AllowedEffect, drgevent.KeyState);
            DropRowPosition pos = _impl.GetDropPosition(ht, drgevent.KeyState);
            DragContentEventArgs args = new DragContentEventArgs(this, Impl.DragSource, Impl.DragContent, Impl.DragAllowedEffects, effect, drgevent.Data, targetRow, pos, drgevent.X, drgevent.Y, drgevent.KeyState);

            if (_impl.CanPreDrop(ht))
            {
                OnDragOverContent(args);
                drgevent.Effect = _impl.PostDropEffect(args.TargetRow, args.TargetPosition, args.Content, args.Effect);
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            if (drgevent.Effect != DragDropEffects.None)
            {
                DragDropContentEventArgs postEventArgs = new DragDropContentEventArgs(this, Impl.DragSource, args.Content, args.AllowedEffects, args.Effect, args.Data, args.TargetRow, args.TargetPosition, drgevent.X, drgevent.Y, drgevent.KeyState);
                OnDragDropContent(postEventArgs);
                drgevent.Effect = postEventArgs.Effect;
                if (drgevent.Effect != DragDropEffects.None)
                {
                    Select();
                }
            }
            _impl.DisposePositionIndicator();
            base.OnDragDrop(drgevent);
        }

        bool ShouldSerializeDragAndDrop()
        {
            return !Equals(new GridDragAndDrop(), _impl.DragAndDrop);
        }

        #region Properties

        /// <summary>
        /// Allows user to style focus appearance.
        /// </summary>
        [Editor("Cysavan.Net.Design.FocusEditor,Cysavan.Net.Design,Culture=neutral,Version=2.9.5.10152,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Focus settings")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridFocus FocusSettings
        {
            get { return _impl.gridFocus; }
        }

        /// <summary>
        /// Gets or sets the currently focused row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Row FocusedRow
        {
            get
            {
                int index = _impl.ScrollableContext.FocusedRow;
                if (index < 0 || index >= Rows.Count)
                {
                    return null;
                }
                return Rows[index];
            }
            set
            {
                if (value == null)
                {
                    _impl.ScrollableContext.FocusedRow = -1;
                    return;
                }
                value.Focused = true;
            }
        }

        /// <summary>
        /// Raised when user changes <see cref="FocusedRow"/>.
        /// </summary>
        public event EventHandler<FocusedRowEventArgs> FocusedRowChanged
        {
            add { _impl.internalFocusedRowChanged += value; }
            remove { _impl.internalFocusedRowChanged -= value; }
        }

        /// <summary>
        /// Raised when the focus mode of <see cref="FocusSettings"/> changes.
        /// </summary>
        public event EventHandler<EventArgs> FocusModeChanged
        {
            add { _impl.internalFocusModeChanged += value; }
            remove { _impl.internalFocusModeChanged -= value; }
        }

        bool ShouldSerializeFocusSettings()
        {
            return !Equals(Color.FromArgb(10, 10, 36, 106), FocusSettings.Color) ||
                !Equals(FocusMode.Row, FocusSettings.Mode) ||
                !FocusSettings.PaintFocus;
        }

        /// <summary>
        /// Allows user to style row highlighting.
        /// </summary>
        [Description("Highlighting settings")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("Cysavan.Net.Design.HighlightingEditor,Cysavan.Net.Design,Culture=neutral,Version=2.9.5.10152,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
        public GridHighlighting Highlighting
        {
            get 
            {
                if (_impl.gridHighlighting == null)
                {
                    _impl.gridHighlighting = new GridHighlighting(this);
                    _impl.invalidateTimer.Interval = (int)_impl.gridHighlighting.Interval.TotalMilliseconds;
                    _impl.invalidateCleanTimer.Interval = (int)(10 * _impl.gridHighlighting.Interval.TotalMilliseconds);
                }
                return _impl.gridHighlighting; 
            }
        }

        bool ShouldSerializeHighlighting()
        {
            GridHighlighting defaultValue = new GridHighlighting(this);
            return !Equals(defaultValue, Highlighting);
        }

        /// <summary>
        /// Gets or sets state of the grid. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridSerializationState SerializationState
        {
            get
            {
                return new GridSerializationState(this);
            }
            set
            {
                if (value != null)
                {
                    Appearance.SerializationState = value.GridAppearanceState;
                    RowSelector.Visible = value.RowSelectorVisible;
                    RowSelector.Width = value.RowSelectorWidth;
                    RowSelector.Resizable = value.RowSelectorResizable;
                    RowSelector.Appearance = !string.IsNullOrEmpty(value.RowSelectorAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.RowSelectorAppearance) : null;
                    Headers.Clear();
                    List<SerializationIndexInfo> serializationInfos = new List<SerializationIndexInfo>();
                    // create all headers first
                    foreach (Header.HeaderSerializationState headerState in value.HeaderStates)
                    {
                        Header newHeader = new Header();
                        newHeader.SerializationState = headerState;
                        serializationInfos.Add(new SerializationIndexInfo(headerState.Level, newHeader));
                    }
                    serializationInfos.Sort(delegate(SerializationIndexInfo info1, SerializationIndexInfo info2)
                    {
                        return Comparer<int>.Default.Compare(info1.Id, info2.Id);
                    });

                    foreach (SerializationIndexInfo info in serializationInfos)
                    {
                        // add header to grid
                        Headers.Add(info.Header);
                        // init filter first
                        foreach (Column column in info.Header.Columns)
                        {
                            column.ActivateDeserializedFilter();
                        }
                        // rebuild filter
                        info.Header._impl.RebuildFilter();
                    }
                }
            }
        }

        static bool ParseToBool(string sValue, bool defaultValue)
        {
            bool boolean = defaultValue;
            if (!string.IsNullOrEmpty(sValue))
                boolean = (string.Compare(bool.FalseString, sValue, true, CultureInfo.InvariantCulture) != 0);
            return boolean;
        }

        static int ParseToInt(string sValue, int defaultValue)
        {
            int value = defaultValue;
            if (!string.IsNullOrEmpty(sValue))
                if (!int.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    value = defaultValue;
            return value;
        }

        /// <summary>
        /// Gets a value that describes drag-and-drop functionality of the <see cref="Grid"/>.
        /// </summary>
        [Description("Drad and drop settings")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridDragAndDrop DragAndDrop
        {
            get { return _impl.DragAndDrop; }
        }

        /// <summary>
        /// Allows controlling filtration and all window messages that need to be implemented by the Render.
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
                if (_impl.Render != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    _impl.Render = value;
                    if (_themeChanged != null)
                    {
                        _themeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion

        #region Scrolling API

        /// <summary>
        /// Suspends committing pending scroll updates until EndUpdate method is called.
        /// </summary>
        public void BeginUpdate()
        {
            _impl.ScrollManager.BeginUpdate();
        }

        /// <summary>
        /// Commits pending scroll updates.
        /// </summary>
        public void EndUpdate()
        {
            _impl.ScrollManager.EndUpdate();
        }

        /// <summary>
        /// Gets <see cref="IScrollManager"/> instance containing scroll properties.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScrollManager ScrollManager
        {
            get { return _impl.ScrollManager; }
        }

        #endregion 

        #region Filter API

        /// <summary>
        /// Gets or sets filter instance for the grid. 
        /// Note: filter predicate must not raise any events during comparison.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFilter Filter
        {
            get { return _impl.Filter; }
            set { _impl.Filter = value; }
        }

        /// <summary>
        /// Gets or sets custom sort comparer for the grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomSort CustomSort
        {
            get { return _impl.CustomSort; }
            set { _impl.CustomSort = value; }
        }

        /// <summary>
        /// Re-calculates filter predicate once again. Filter temporarily becames outdated if any value 
        /// from outer world has been changed that could affect comparison the filter predicate function.
        /// Note: if a column in <see cref="HeaderCollection"/> has been modified column filter will be updated automatically,
        /// you need to refresh filter only if something has been changed outside the scope of the filter.
        /// </summary>
        public void FilterRefresh()
        {
            if (_impl._dispatcher.SynchronizationRequired)
            {
                _impl._dispatcher.Dispatch(new FilterUpdateTask(_impl.ScrollableContext));
                _impl._dispatcher.Dispatch(new FilterUpdateTask(_impl.FixedContext));
            }
            else
            {
                FilterUpdateTask.Execute(_impl.ScrollableContext);
                FilterUpdateTask.Execute(_impl.FixedContext);
            }
        }

        #endregion 

        /// <summary>
        /// Gets a collection of rows for the grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowCollection Rows
        {
            get { return _impl.ScrollableContext.RowCollection; }
        }

        /// <summary>
        /// Gets a collection of nodes for the grid. Note: the collection is not deep: if a node contains nodes, only root nodes
        /// will be present in the collection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeCollection Nodes
        {
            get { return _impl.ScrollableContext.Nodes; }
        }

        /// <summary>
        /// Gets a collection of headers for the grid.
        /// </summary>
        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Headers and columns in the grid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("Cysavan.Net.Design.HeaderCollectionEditor,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
        public HeaderCollection Headers
        {
            get { return _impl.HeaderCollection; }
        }

        #region Internal private section

        #region Propery section

        internal readonly Grid.Impl _impl;

        #endregion

        #region Default Property section 

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"/> that represents the background color of 
        /// the control. The default is the value of the System.Windows.Forms.Control.DefaultBackColor 
        /// property.
        /// </value>
        public override Color BackColor
        {
            get
            {
                if (_impl.Theme == null)
                {
                    return _impl.BackColor ?? Preferences.Grid.BackColor;
                }
                return _impl.Theme.Renderers.GridRenderer.Appearance.BackColor;
            }
            set
            {
                if (!Equals(BackColor, value))
                {
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
                _impl.BackColor = value;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="BackColor"/> property should be persisted.
        /// </summary>
        internal bool ShouldSerializeBackColor()
        {
            return _impl.BackColor.HasValue && !Equals(_impl.BackColor.Value, Preferences.Grid.BackColor);
        }

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// An ordered pair of type <see cref="System.Drawing.Size"/> representing
        /// the width and height of a rectangle.
        /// </returns>
        [Browsable(false)]
        protected override Size DefaultSize
        {
            get
            {
                return new Size(200, 155);
            }
        }

        #endregion

        #region Protected member section

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnMouseLeave"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnMouseLeave"/></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                _impl.MouseManager.DoMouseMove(PointToClient(Cursor.Position), null);
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnMouseMove"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnMouseMove"/></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                if (!Equals(_lastMouseMove, e.Location))
                {
                    _impl.MouseManager.DoMouseMove(e.Location, e.Button);
                }
                _lastMouseMove = e.Location;
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnMouseDoubleClick"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnMouseDoubleClick"/></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                _impl.MouseManager.DoMouseDoubleClick(e);
                base.OnMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnMouseDown"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnMouseDown"/></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                Point point = PointToClient(Cursor.Position);
                var hb = HitTest(point) == HitTestInfo.Cell;
                Cell cell = HitTests.CellTest(point);
                if (cell != null)
                {
                    if (hb)
                    {
                        _impl.FireCellClicking(cell);
                    }
                }
                _impl.MouseManager.DoMouseDown(e);
                base.OnMouseDown(e);
                if (cell != null)
                {
                    if (hb)
                    {
                        _impl.FireCellClicked(cell);
                    }
                }
            }
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnMouseUp"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnMouseUp"/></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _lastMouseMove = Point.Empty;
            if (!IsDisposed)
            {
                _impl.MouseManager.DoMouseUp(e);
                base.OnMouseUp(e);
            }
        }

        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private const int WM_WINDOWPOSCHANGED = 0x0047;

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">[In,Out] The Windows <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WindowMessages.WM_PAINT:
                    _impl._internalClipBounds = _impl.GetClipRectangles();
                    base.WndProc(ref m);
                    _impl._internalClipBounds = null;
                    return;
                case WindowMessages.WM_ERASEBKGND:
                    return;
                case WM_WINDOWPOSCHANGING:
                case WM_WINDOWPOSCHANGED:
                    _impl.StopEdit();
                    break;
                case WindowMessages.WM_HSCROLL:
                    _impl.StopEdit();
                    _impl.ScrollManager.OnHScrollMessage(ref m);
                    break;
                case WindowMessages.WM_VSCROLL:
                    _impl.StopEdit();
                    _impl.ScrollManager.OnVScrollMessage(ref m);
                    break;
                case WindowMessages.WM_CONTEXTMENU:
                    if (HeaderContextMenu.Enabled)
                    {
                        HitTestInfo info = HitTest(PointToClient(Cursor.Position));
                        if (info == HitTestInfo.ColumnFilterIcon || info == HitTestInfo.Column || info == HitTestInfo.ColumnSeparator || info == HitTestInfo.HeaderEmptyRight)
                        {
                            return;
                        }
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnResize"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnResize"/></param>
        protected override void OnResize(EventArgs e)
        {
            _impl.StopEdit();
            if (_impl.IsRightToLeft)
            {
                Rectangle oldBounds = _impl.GridLayout.Bounds;
                if (oldBounds.Width != ClientRectangle.Width)
                {
                    // background must be update in
                    // right to left mode
                    Invalidate(false);
                }
            }
            // update screen width for all
            // header instances once per WM_SIZED 
            _impl.HeaderCollection.impl.ScreenWidth = ClientRectangle.Width;
            _impl.GridLayout.SetBounds(ClientRectangle);

            if (_license != null && _license is TrialLicense)
            {
                Rectangle clientRect = ClientRectangle;
                Rectangle textRect = new Rectangle(clientRect.Right - 300, ClientRectangle.Bottom - 30, 300, 30);
                textRect.IntersectsWith(ClientRectangle);
                if (textRect.Width > 0 && textRect.Height > 0)
                {
                    Invalidate(textRect, false);
                }
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Raises <see cref="Control.VisibleChanged"/> event.
        /// </summary>
        /// <param name="e">Empty event argumen.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (!Visible)
            {
                _impl.StopEdit();
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnLocationChanged"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnLocationChanged"/></param>
        protected override void OnLocationChanged(EventArgs e)
        {
            _impl.StopEdit();
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnParentVisibleChanged"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnParentVisibleChanged"/></param>
        protected override void OnParentVisibleChanged(EventArgs e)
        {
            _impl.StopEdit();
            base.OnParentVisibleChanged(e);
        }

        /// <summary>
        /// Finds the <see cref="System.Windows.Forms.Form"/> that the control is on
        /// and passes it to the grid.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the
        /// event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Control ctl = Parent;
            while (ctl != null)
            {
                Form form = ctl as Form;
                ctl = ctl.Parent;
                if (form != null)
                {
                    _impl.SetParentForm(form);
                    break;
                }
            }
        }

        /// <summary>
        /// see <see cref="System.Windows.Forms.Control.OnHandleCreated"/> for more information
        /// </summary>
        /// <param name="e">see <see cref="System.Windows.Forms.Control.OnHandleCreated"/></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_impl.HandleDestroyed)
            {
                _impl.HandleDestroyed = false;
                // the grid scroller position is restored
                // once the handle has been recreated
                _impl.ScrollManager.Reset();
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.HandleDestroyed"/> event.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _impl.HandleDestroyed = true;
            _impl.StopEdit();
            _impl.SetParentForm(null);
            base.OnHandleDestroyed(e);
        }
        #endregion

        #endregion

        #region Container implementation

        #region Fields

        /// <summary>
        /// see <see cref="System.ComponentModel.IContainer"/> for more information
        /// </summary>
        private IContainer components;

        #endregion

        #endregion

        #region Headers serialization support 

        /// <summary>
        /// Informs caller whether the Headers property should be serialized.
        /// </summary>
        bool ShouldSerializeHeaders()
        {
            return Headers.Count > 0;
        }

        #endregion

    }
}
