/*
 * Represents one entry of a hierarchical grid tree: a data row, a group row that gathers rows
 * sharing grouping values, or the root, each holding its parent, a NodeContainer of children and a
 * bit-packed State. Structural changes go through AddChild/SafeAddToChildren and
 * RemoveChild/SafeRemoveChild, which route rows into groups, keep sort and docking order, apply
 * filters and then call Show or Hide to keep the flat row list in PrivateContext.Rows in step with
 * the tree. Context, dispatcher and headers are found by walking up to the RootNode, so most
 * members need an attached node. Public members called off the dispatcher's thread wrap their work
 * in an ITask and dispatch it, while the Safe* and static Execute paths do the work directly.
 * BindingListHandler mirrors an IList into child nodes and replays its ListChanged events on the
 * tree.
 */
using System;
using System.Collections.Generic;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PaintHelper = Cysavan.Net.Ui.PaintHelper;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// Equality and hashing rest on a per-instance key, and tags and tooltips are stored in the
    /// grid under that key, so a node's identity survives moves between parents, regrouping and
    /// hide/show cycles.
    /// </summary>
    internal class Node : IDisposable
    {
        /// <summary>
        /// Leaves parent and accessor unset, so DataAccessor falls back to an UnboundNodeAccessor
        /// and context and dispatcher must come from a derived type such as RootNode; only the key
        /// and default row height are set.
        /// </summary>
        protected Node()
        {
            // Interlocked increment hands out a distinct key even when nodes are created on
            // several threads at once.
            _key = System.Threading.Interlocked.Increment(ref ClassKey);
            _height = Cysavan.Net.Ui.Preferences.Grid.RowDefaultHeight;
        }

        /// <summary>
        /// The parent is only recorded here; the node does not become one of its children until
        /// SafeAddToChildren inserts it. Sort and group snapshots read the accessor and reach the
        /// context through the parent, so they are taken on the dispatcher's thread when
        /// synchronisation is required.
        /// </summary>
        public Node(Node parent, IDataAccessor dataAccessor)
        {
            _key = System.Threading.Interlocked.Increment(ref ClassKey);
            if (dataAccessor == null)
            {
                throw new ArgumentNullException("dataAccessor");
            }

            _parent = parent;
            _dataAccessor = dataAccessor;
            _height = Cysavan.Net.Ui.Preferences.Grid.RowDefaultHeight;
            if (Dispatcher.SynchronizationRequired)
            {
                Dispatcher.SyncDispatch(new UpdateSnapshotsTask(this));
            }
            else
            {
                UpdateSortSnapshot();
                UpdateGroupSnapshot();
            }

            // The subscription is removed in Dispose and when DataAccessor is replaced; each field
            // change runs Update(field, true), which refreshes position, filter state and
            // highlighting.
            dataAccessor.FieldChanged += OnFieldChanged;
        }

        /// <summary>
        /// Runs its body at most once, as the Disposed flag turns later calls into no-ops. Only the
        /// FieldChanged subscription is released; children, rows and tags are left as they are.
        /// </summary>
        public void Dispose()
        {
            if ((_state & State.Disposed) == 0)
            {
                if (_dataAccessor != null)
                {
                    _dataAccessor.FieldChanged -= OnFieldChanged;
                }
                _state |= State.Disposed;
            }
        }

        protected void OnFieldChanged(object sender, FieldChangedEventArgs e)
        {
            Update(e.Field, true);
        }

        public IDataAccessor DataAccessor
        {
            // A node built without an accessor hands out a new UnboundNodeAccessor on every read
            // instead of null.
            get { return _dataAccessor ?? new UnboundNodeAccessor(this); }
            set
            {
                // Moves the FieldChanged subscription from the old accessor to the new one, then
                // refreshes the sort snapshot and runs a full Update so the node's place, filter
                // state and painting follow the new data.
                if (_dataAccessor != null)
                {
                    _dataAccessor.FieldChanged -= OnFieldChanged;
                    _dataAccessor = null;
                }

                _dataAccessor = value;
                _dataAccessor.FieldChanged += OnFieldChanged;
                UpdateSortSnapshot();
                Update(null, false);
            }
        }

        /// <summary>
        /// Rows use the header their parent chooses for its children; the root has no header.
        /// </summary>
        internal Cysavan.Net.Ui.Header Header
        {
            get
            {
                if (_parent == null)
                {
                    return null;
                }
                return _parent.ChildrenHeader;
            }
        }

        /// <summary>
        /// True only when a visible header with positive height belongs exactly to the level below
        /// this node and this node is shown with at least one visible child; a header inherited
        /// from a shallower level fails the Level + 1 test.
        /// </summary>
        public bool CanShowSubHeader
        {
            get
            {
                Cysavan.Net.Ui.Header subHeader = ChildrenHeader;
                return subHeader != null && subHeader.Visible && subHeader.Height > 0 && Visible && VisibleChildren > 0 && subHeader.Level == Level + 1;
            }
        }

        /// <summary>
        /// Groups own no header level and pass the request up. Other nodes take
        /// HeaderCollection[Level + 1] and, when that index is past the end, inherit the nearest
        /// ancestor's choice. Example: with two headers a top-level row (Level 0) gets header 1 for
        /// its children, and those children (Level 1) find index 2 missing and inherit header 1
        /// too.
        /// </summary>
        internal Cysavan.Net.Ui.Header ChildrenHeader
        {
            get
            {
                if (IsGroup && _parent != null)
                {
                    return _parent.ChildrenHeader;
                }
                PrivateContext context = PrivateContext;
                if (context != null && context.HeaderCollection != null)
                {
                    int headerLevel = Level + 1;
                    if (headerLevel < context.HeaderCollection.Count)
                    {
                        return context.HeaderCollection[headerLevel];
                    }
                }
                if (_parent != null)
                {
                    return _parent.ChildrenHeader;
                }

                return null;
            }
        }

        /// <summary>
        /// Position in the flat list of displayed rows, found by the RowContainer through this
        /// node's RowItem; -1 when hidden or without a context.
        /// </summary>
        public int RowIndex
        {
            get
            {
                PrivateContext context = PrivateContext;
                RowContainer rows = context != null ? context.Rows : null;
                if (_rowItem != null && rows != null)
                {
                    return rows.Find(_rowItem, context);
                }

                return -1;
            }
        }

        public int DataSourceIndex
        {
            get
            {
                PrivateContext context = PrivateContext;
                // Delegated to the grid; -1 when the node is not attached to a grid.
                int index = context != null && context.Grid != null ? context.Grid.impl.GetDataRowIndex(this) : -1;
                return index;
            }
        }

        public RowItem RowItem
        {
            get { return _rowItem; }
        }

        public bool IsRoot
        {
            get { return _parent == null; }
        }

        /// <summary>
        /// The walk starts with this node, so a node counts as its own indirect parent; a null
        /// argument returns false because the loop ends before comparing with null.
        /// </summary>
        public bool HasIndirectParent(Node indirectParent)
        {
            for (Node node = this; node != null; node = node._parent)
            {
                if (node == indirectParent)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInitialized
        {
            get { return (_state & State.Initialized) != 0; }
        }

        /// <summary>
        /// Depth that ignores group rows: the root is -1, each non-group parent adds one and a
        /// group parent adds nothing. Example: root → group G → row N gives G level 0 and N level
        /// 0, so N uses the same Level-indexed headers and group lists as an ungrouped top-level
        /// row.
        /// </summary>
        public int Level
        {
            get
            {
                if (_parent == null)
                {
                    return -1;
                }

                return _parent.Level + (_parent.IsGroup ? 0 : 1);
            }
        }

        /// <summary>
        /// Depth counting every ancestor, groups included; in the example above N has RealLevel 1.
        /// The Filtered setter uses it for the indentation width it repaints.
        /// </summary>
        public int RealLevel
        {
            get
            {
                if (_parent == null)
                {
                    return -1;
                }

                return _parent.RealLevel + 1;
            }
        }

        public PrivateContext PrivateContext
        {
            get
            {
                // The shared context lives on the RootNode; any other node walks up to it, and a
                // detached chain yields null.
                RootNode rootNode = this as RootNode;
                if (rootNode == null)
                {
                    return _parent != null ? _parent.PrivateContext : null;
                }
                return rootNode._privateContext;
            }
        }

        public Node Parent
        {
            get { return _parent; }
        }

        public Row Row
        {
            // Builds a new Row wrapper on every read, bound to the current layout.
            get
            {
                PrivateContext context = PrivateContext;
                Layout layout = context != null ? context.Layout : null;
                return new Row(this, layout);
            }
        }

        public Node FirstVisibleChild
        {
            get
            {
                // Descendant rows sit directly after their ancestor in the flat list, so the first
                // visible child is the row at RowIndex + 1 when that row's node has this node as
                // parent; otherwise null.
                if (_rowItem != null && _children != null && _visibleChildren > 0)
                {
                    PrivateContext context = PrivateContext;
                    if (context != null)
                    {
                        RowItem next = context.Rows.Find(RowIndex + 1);
                        return next != null && next.Node.Parent == this ? next.Node : null;
                    }
                }
                return null;
            }
        }

        public Node LastVisibleChild
        {
            get
            {
                // Needs a shown node with visible children; the search itself is done by the
                // RowContainer.
                if (_rowItem != null && _children != null && _visibleChildren > 0)
                {
                    PrivateContext context = PrivateContext;
                    if (context == null)
                    {
                        return null;
                    }
                    return context.Rows.FindLastVisibleChild(this);
                }
                return null;
            }
        }

        public bool Visible
        {
            // The root counts as visible; any other node is visible exactly while it holds a
            // RowItem, which Show assigns and Hide clears.
            get { return _parent == null || _rowItem != null; }
        }

        public bool GroupFiltered
        {
            get
            {
                // True when the node has no children or every child is filtered, nested groups
                // judged by their own GroupFiltered; the scan stops at the first child that would
                // still show. Example: children [filtered row, group whose only child is
                // unfiltered] give false.
                if (_children == null)
                {
                    return true;
                }
                bool noneFiltered = false;
                foreach (Node node in _children)
                {
                    if (node.IsGroup)
                    {
                        noneFiltered = !node.GroupFiltered;
                    }
                    else
                    {
                        noneFiltered = !node.Filtered;
                    }
                    if (noneFiltered)
                    {
                        break;
                    }
                }

                return !noneFiltered;
            }
        }

        public bool Filtered
        {
            // The root is never reported as filtered.
            get { return _parent != null && (_state & State.Filtered) != 0; }
            set
            {
                // Setting true marks the node, hides it with its descendants and hides the highest
                // enclosing group that is now fully filtered; setting false clears the mark and
                // shows the node only if its parent is shown and expanded. The rest repaints the
                // indentation area between the ancestor row and the affected row.
                bool prevFiltered = Filtered;
                int invalidRowIndex = -1;
                int realLevel = RealLevel;
                if (value && _parent != null)
                {
                    _state |= State.Filtered;
                    if (Visible)
                    {
                        // Read before Hide, while the row still has an index: the row just above
                        // becomes the lower edge of the repaint; top-level nodes (RealLevel 0)
                        // capture nothing.
                        invalidRowIndex = realLevel > 0 ? RowIndex - 1 : -1;
                        Hide();
                        _parent.HideToTopGroupParent();
                    }
                }
                else if (!value && _parent != null)
                {
                    // Clears only the Filtered bit and leaves the other flags.
                    _state &= ~State.Filtered & _state;
                    if (!Visible && _parent.Visible && _parent.Expanded)
                    {
                        Show();
                        // After Show the node has its own row index, which becomes the lower edge
                        // of the repaint.
                        invalidRowIndex = realLevel > 0 ? RowIndex : -1;
                        // A node still being inserted is not Initialized yet; SafeAddToChildren
                        // calls ShowFromTopGroupParent itself after setting that flag.
                        if ((_state & State.Initialized) != 0)
                        {
                            ShowFromTopGroupParent();
                        }
                    }
                }
                // Repaint only for a nested node whose filter flag really changed while its parent
                // is shown.
                if (realLevel > 0 && prevFiltered != Filtered && _parent != null && _parent.Visible)
                {
                    Node node = this;
                    // The break makes the body run at most once, so node ends up as this node's
                    // direct parent and the repaint is anchored on that parent's row.
                    while (node != null && node.RealLevel > 0)
                    {
                        node = node._parent;
                        break;
                    }
                    if (node != null && node != this)
                    {
                        PrivateContext context = node.PrivateContext;
                        Grid grid = context != null ? context.Grid : null;
                        if (grid != null)
                        {
                            IContextLayout layout = context.Layout;
                            int topVisibleIndex = layout.FirstVisibleIndex;
                            int bottomVisibleIndex = layout.BottomVisibleIndex;
                            // Falls back to the parent row when no affected row was captured, for
                            // example when the node was already hidden.
                            invalidRowIndex = (invalidRowIndex >= 0) ? invalidRowIndex : node.RowIndex;
                            // Nothing is repainted when the span from the parent row to the
                            // affected row lies outside the rows currently in view.
                            if (node.RowIndex <= bottomVisibleIndex && invalidRowIndex >= topVisibleIndex)
                            {
                                Rectangle rowBounds = node.Row.Bounds;
                                int topMarginY = rowBounds.Top;
                                // A parent row with zero height anchors the top of the area to the
                                // layout's top edge instead.
                                if (rowBounds.Height == 0)
                                {
                                    topMarginY = layout.Bounds.Top;
                                }

                                // The affected row's bottom ends the area; an index past the last
                                // row, or a zero-height row, falls back to the parent row's
                                // bottom.
                                Rectangle invalidRowBounds = invalidRowIndex < grid.Rows.Count 
                                    ? grid.Rows[invalidRowIndex].Bounds 
                                    : Rectangle.Empty;
                                int bottomMarginY = invalidRowBounds.Bottom;
                                if (invalidRowBounds.Height == 0)
                                {
                                    bottomMarginY = rowBounds.Bottom;
                                }
                                // The width runs from the left edge to the hierarchical indent at
                                // this node's RealLevel, so only the indentation column is
                                // repainted, not the cells.
                                Rectangle invalidRect = new Rectangle(0,
                                                                      topMarginY,
                                                                      PaintHelper.HierarchicalIndent(grid,
                                                                                                     RealLevel),
                                                                      bottomMarginY - topMarginY);
                                grid.Invalidate(invalidRect, false);
                            }
                        }
                    }
                }
            }
        }

        public RowDockStyle Dock
        {
            get
            {
                // Seven internal states collapse into three styles: a docking row counts as
                // already docked on its side and an undocking row counts as not docked.
                NodeDockState dockState = DockState;
                switch (dockState)
                {
                    case NodeDockState.NotDocked:
                    case NodeDockState.UndockingUp:
                    case NodeDockState.UndockingDown:
                        return RowDockStyle.None;

                    case NodeDockState.DockingUp:
                    case NodeDockState.DockedUp:
                        return RowDockStyle.Top;

                    case NodeDockState.DockingDown:
                    case NodeDockState.DockedDown:
                        return RowDockStyle.Bottom;
                    default:
                        return RowDockStyle.None;
                }
            }
            set
            {
                // Acts only from the settled states NotDocked, DockedUp and DockedDown; in a
                // transitional state, or when the requested side equals the current one, nothing
                // happens. Each change stores a transitional state and calls SafeUpdate, which
                // moves the row into or out of its block and settles the state; switching sides
                // undocks fully before docking on the other side.
                NodeDockState dockState = DockState;
                switch (dockState)
                {
                    case NodeDockState.NotDocked:
                        if (value == RowDockStyle.Top)
                        {
                            DockState = NodeDockState.DockingUp;
                            SafeUpdate();
                        }
                        else if (value == RowDockStyle.Bottom)
                        {
                            DockState = NodeDockState.DockingDown;
                            SafeUpdate();
                        }
                        break;
                    case NodeDockState.DockedUp:
                        if (value == RowDockStyle.None)
                        {
                            DockState = NodeDockState.UndockingUp;
                            SafeUpdate();
                        }
                        else if (value == RowDockStyle.Bottom)
                        {
                            DockState = NodeDockState.UndockingUp;
                            SafeUpdate();
                            DockState = NodeDockState.DockingDown;
                            SafeUpdate();
                        }
                        break;
                    case NodeDockState.DockedDown:
                        if (value == RowDockStyle.None)
                        {
                            DockState = NodeDockState.UndockingDown;
                            SafeUpdate();
                        }
                        else if (value == RowDockStyle.Top)
                        {
                            DockState = NodeDockState.UndockingDown;
                            SafeUpdate();
                            DockState = NodeDockState.DockingUp;
                            SafeUpdate();
                        }
                        break;
                }
            }
        }

        public NodeDockState DockState
        {
            get
            {
                // Decodes three bits: dock0 alone DockingUp, dock1 alone DockedUp, dock0+dock1
                // UndockingUp, dock2 alone DockingDown, dock0+dock2 DockedDown, dock1+dock2
                // UndockingDown; no bits, or all three, read as NotDocked.
                switch (_state & (State.dock0 | State.dock1 | State.dock2))
                {
                    case State.dock0:
                        return NodeDockState.DockingUp;
                    case State.dock1:
                        return NodeDockState.DockedUp;
                    case State.dock0 | State.dock1:
                        return NodeDockState.UndockingUp;
                    case State.dock2:
                        return NodeDockState.DockingDown;
                    case State.dock0 | State.dock2:
                        return NodeDockState.DockedDown;
                    case State.dock1 | State.dock2:
                        return NodeDockState.UndockingDown;

                    default:
                        return NodeDockState.NotDocked;
                }
            }
            set
            {
                // Writes exactly the pattern the getter decodes and clears the other dock bits, so
                // two states never mix; a value outside the enum leaves the bits unchanged.
                switch (value)
                {
                    case NodeDockState.NotDocked:
                        _state &= ~State.dock0 & _state;
                        _state &= ~State.dock1 & _state;
                        _state &= ~State.dock2 & _state;
                        break;

                    case NodeDockState.DockingUp:
                        _state |= State.dock0;
                        _state &= ~State.dock1 & _state;
                        _state &= ~State.dock2 & _state;
                        break;
                    case NodeDockState.DockedUp:
                        _state &= ~State.dock0 & _state;
                        _state |= State.dock1;
                        _state &= ~State.dock2 & _state;
                        break;

                    case NodeDockState.UndockingUp:
                        _state |= State.dock0;
                        _state |= State.dock1;
                        _state &= ~State.dock2 & _state;
                        break;

                    case NodeDockState.DockingDown:
                        _state &= ~State.dock0 & _state;
                        _state &= ~State.dock1 & _state;
                        _state |= State.dock2;
                        break;
                    case NodeDockState.DockedDown:
                        _state |= State.dock0;
                        _state &= ~State.dock1 & _state;
                        _state |= State.dock2;
                        break;
                    case NodeDockState.UndockingDown:
                        _state &= ~State.dock0 & _state;
                        _state |= State.dock1;
                        _state |= State.dock2;
                        break;
                }
            }
        }

        public bool Expanded
        {
            // The root always reports expanded, which lets top-level rows show.
            get { return _parent == null || (_state & State.Expanded) != 0; }
            set
            {
                // A RowExpansionChanging handler can veto the change by returning true; without a
                // grid nothing can veto.
                bool cancel = false;
                PrivateContext context = PrivateContext;
                Grid grid = context != null ? context.Grid : null;
                if (grid != null)
                {
                    cancel = grid.impl.FireRowExpansionChanging(new Row(this, context.Layout), value);
                }
                if (!cancel)
                {
                    if (value != Expanded)
                    {
                        // When the state really flips and the row has on-screen bounds, the row is
                        // repainted together with the one-pixel line at its bottom if selected and
                        // the strip between the row selector and the row's left edge.
                        Rectangle prevBounds = grid != null && !grid.IsDisposed ? Row.Bounds : Rectangle.Empty;
                        if (grid != null && prevBounds.Width > 0 && prevBounds.Height > 0)
                        {
                            Row.Invalidate();

                            if (Selected)
                            {
                                Rectangle selectionBounds = prevBounds;
                                // Example: bounds (X 40, Y 100, W 300, H 20) give the strip (0,
                                // 119, 340, 1), reaching from the control's left edge to the row's
                                // right edge.
                                selectionBounds.Width += selectionBounds.X;
                                selectionBounds.X = 0;
                                selectionBounds.Y = selectionBounds.Bottom - 1;
                                selectionBounds.Height = 1;

                                grid.Invalidate(selectionBounds, false);
                            }

                            // With a 20-pixel selector and the row starting at X 60, the strip
                            // starts at X 20 with width 40; a row starting inside the selector
                            // repaints no strip.
                            int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                            Rectangle hierarchyBounds = prevBounds;
                            hierarchyBounds.Width = prevBounds.X - selectorWidth;
                            hierarchyBounds.X = selectorWidth;
                            if (hierarchyBounds.Width > 0)
                            {
                                grid.Invalidate(hierarchyBounds, false);
                            }
                        }
                    }
                    if (value && _parent != null)
                    {
                        // fireEvent and expanded both record that the node was collapsed before
                        // the flag is set below.
                        bool fireEvent = value != Expanded;
                        bool expanded = !Expanded;
                        _state |= State.Expanded;
                        // Shows the node when it is hidden or was collapsed; Show inserts the
                        // node's own row when missing and then shows its children, which now see
                        // an expanded parent.
                        if (!Visible || (Visible && expanded != false))
                        {
                            if (!Filtered && _parent.Visible && _parent.Expanded)
                            {
                                Show();
                                // The first visible child's header area is repainted once the
                                // children are shown.
                                Node firstVisibleChild = FirstVisibleChild;
                                if (firstVisibleChild != null)
                                {
                                    firstVisibleChild.Row.InvalidateHeader();
                                }
                            }
                        }
                        // The changed event is raised through the grid reached from the context's
                        // RowCollection, and only when the state really changed.
                        if (fireEvent && context != null && context.RowCollection.Grid != null)
                        {
                            context.RowCollection.Grid.impl.FireRowExpansionChanged(new Row(this, context.Layout));
                        }
                    }
                    else if (!value && _parent != null)
                    {
                        bool fireEvent = value != Expanded;
                        // Collapsing hides each direct child; Hide removes that child's row
                        // together with all its visible descendants.
                        _state &= ~State.Expanded & _state;
                        if (Visible && _children != null)
                        {
                            foreach (Node node in _children)
                            {
                                node.Hide();
                            }
                        }
                        if (fireEvent && context != null && grid != null)
                        {
                            grid.impl.FireRowExpansionChanged(new Row(this, context.Layout));
                        }
                    }
                }
            }
        }

        public bool Selected
        {
            get { return (_state & State.Selected) != 0; }
            set
            {
                // The value returned by FireSelectionChanging picks the branch: true sets the
                // Selected flag, false clears it; without a grid the requested value is used
                // directly. Setting is refused silently when selection is disabled, or when
                // multiple selection is off and the grid already holds a selection.
                bool cancel = value;
                PrivateContext context = PrivateContext;
                Grid grid = context != null ? context.Grid : null;
                if (grid != null)
                {
                    cancel = grid.impl.FireSelectionChanging(new Row(this, this.PrivateContext.Layout), cancel);
                }

                if (cancel)
                {
                    if (grid != null)
                    {
                        if (grid.Selection.Enabled == false)
                        {
                            return;
                        }
                        if (!grid.Selection.MultipleEnabled && grid.impl.Selection.Count >= 1)
                        {
                            return;
                        }
                    }

                    // Bookkeeping, repaint and SelectionChanged happen only on a real change with
                    // a grid present.
                    bool change = value != Selected;
                    _state |= State.Selected;
                    if (change && grid != null)
                    {
                        UpdateSelection();

                        InvalidateSelection();

                        grid.impl.FireSelectionChanged(new Row(this, this.PrivateContext.Layout));
                    }
                }
                else
                {
                    bool change = value != Selected;
                    _state &= ~State.Selected & _state;
                    if (change && grid != null)
                    {
                        UpdateSelection();
                        InvalidateSelection();

                        grid.impl.FireSelectionChanged(new Row(this, this.PrivateContext.Layout));
                    }
                }
            }
        }

        /// <summary>
        /// Besides its own row, repaints the gap to a selected neighbour above or below across the
        /// client width minus the row selector, so the span joining two selected rows is redrawn.
        /// </summary>
        private void InvalidateSelection()
        {
            PrivateContext context = PrivateContext;
            Grid grid = context != null ? context.Grid : null;
            if (Visible && grid != null)
            {
                Row row = Row;
                row.Invalidate();

                Node prevNode = context.Find(RowIndex - 1);
                if (prevNode != null && prevNode.Selected)
                {
                    Row prevRow = prevNode.Row;
                    int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                    Rectangle invalidateRect = grid.ClientRectangle;
                    invalidateRect.Width -= selectorWidth;
                    invalidateRect.X = selectorWidth;
                    invalidateRect.Y = prevRow.Bounds.Top;
                    // Height is the distance between the two rows' tops; rows at Y 80 and Y 100
                    // give a 20-pixel strip, and a zero or negative height repaints nothing.
                    invalidateRect.Height = row.Bounds.Top - prevRow.Bounds.Top;
                    if (invalidateRect.Height > 0 && invalidateRect.Width > 0)
                    {
                        grid.Invalidate(invalidateRect, false);
                    }
                }

                Node nextNode = context.Find(RowIndex + 1);
                if (nextNode != null && nextNode.Selected)
                {
                    Row nextRow = nextNode.Row;
                    int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                    Rectangle invalidateRect = grid.ClientRectangle;
                    invalidateRect.Width -= selectorWidth;
                    invalidateRect.X = selectorWidth;
                    invalidateRect.Y = row.Bounds.Bottom;
                    // Spans from this row's bottom to the next row's bottom.
                    invalidateRect.Height = nextRow.Bounds.Bottom - row.Bounds.Bottom;
                    if (invalidateRect.Height > 0 && invalidateRect.Width > 0)
                    {
                        grid.Invalidate(invalidateRect, false);
                    }
                }
            }
        }

        public void UpdateSelection()
        {
            PrivateContext context = PrivateContext;
            Grid grid = context != null ? context.Grid : null;
            if (grid != null)
            {
                // The grid keeps its own selection list, which is brought in line with this node's
                // flag and row.
                grid.impl.UpdateSelection(this);
            }
        }

        public bool IsGroup
        {
            get { return (_state & State.Group) != 0; }
        }

        public bool IsRemoving
        {
            get { return (_state & State.Removing) != 0; }
        }

        public bool IsAddDataRow
        {
            get { return (_state & State.AddDataRow) != 0; }
        }

        public bool IsAddDataRowIndirectly
        {
            // True when this node or any ancestor carries the add-data flag; the walk ends at the
            // root.
            get
            {
                if (IsAddDataRow)
                {
                    return true;
                }
                if (Parent == null)
                {
                    return false;
                }
                return Parent.IsAddDataRowIndirectly;
            }
        }

        public bool Adjustable
        {
            // Stored inverted as NonAdjustable so that a fresh node, with no bits set, is
            // adjustable.
            get { return (_state & State.NonAdjustable) == 0; }
            set
            {
                if (value)
                {
                    _state &= ~State.NonAdjustable & _state;
                }
                else
                {
                    _state |= State.NonAdjustable;
                }
            }
        }

        public int ChildrenCount
        {
            get { return _children != null ? _children.Count : 0; }
        }

        public int VisibleChildren
        {
            // Direct children currently holding a row, kept up to date by OnShowChild and
            // OnHideChild.
            get { return _visibleChildren; }
        }

        public int TotalVisibleChildren
        {
            // Visible descendants at every depth; Hide and SafeMoveChild use it to know how many
            // rows follow this one.
            get { return _totalVisibleChildren; }
        }

        public bool IsFirstVisibleChild
        {
            get
            {
                // True when the displayed row at the parent's _index plus one holds this node.
                if (_rowItem != null && _parent != null)
                {
                    PrivateContext context = PrivateContext;
                    if (context != null)
                    {
                        RowItem first = context.Rows.Find(_parent._index + 1);
                        if (first != null && first.Node.Equals(this))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public int ChildIndex
        {
            get
            {
                // Position among the parent's children, or -1 when detached; with a sort active
                // the sorted container is searched, otherwise a plain lookup is used.
                PrivateContext context = PrivateContext;
                if (_parent != null && context != null)
                {
                    IList<SortInfo> sort = context.GetSort(this);
                    return sort != null ?
                           _parent._children.FindIndexInSortedContainer(sort, context.CustomSort, this) :
                           _parent._children.Find(this);
                }

                return -1;
            }
        }

        public int VisibleChildIndex
        {
            get
            {
                // Counts filtered siblings before this node and subtracts them from its position;
                // -1 when hidden or the root. Example: siblings [A, F (filtered), this] give 2 − 1
                // = 1. When VisibleChildren plus the filtered count so far equals ChildrenCount,
                // the scan stops early and uses ChildIndex instead.
                int visibleIndex = -1;
                if (Visible)
                {
                    Node parent = Parent;
                    if (parent != null)
                    {
                        int filteredCount = 0;
                        int i;
                        for (i = 0; i < parent.ChildrenCount; i++)
                        {
                            if (!parent.NodeContainer[i].Filtered)
                            {
                                if (parent.NodeContainer[i] == this)
                                {
                                    break;
                                }
                                if (parent.VisibleChildren + filteredCount == parent.ChildrenCount)
                                {
                                    i = ChildIndex;
                                    break;
                                }
                            }
                            else
                            {
                                filteredCount++;
                            }
                        }
                        visibleIndex = i - filteredCount;
                    }
                }
                return visibleIndex;
            }
            set
            {
                // Looks up the sibling row shown at the target visible index and moves this node
                // to that sibling's child position under the docking rules; an index with no row
                // leaves the node in place.
                Node parent = Parent;
                Row newRow = new Row.VisibleRowCollection(parent)[value];
                if (newRow != null)
                {
                    int index = newRow.ChildIndex;

                    SafeMoveChildWithDockingCheck(index);
                }
            }
        }

        public int Height
        {
            get { return _height; }
            // Applied through NewHeightTask, which clamps to the minimal row height and raises the
            // height events.
            set
            {
                if (Dispatcher.SynchronizationRequired)
                {
                    Dispatcher.SyncDispatch(new NewHeightTask(this, value));
                }
                else
                {
                    NewHeightTask.Execute(this, value);
                }
            }
        }

        internal NodeContainer NodeContainer
        {
            get { return _children; }
        }

        public IDispatcher Dispatcher
        {
            get
            {
                // The RootNode owns the dispatcher; a detached non-root node falls back to the
                // DispatcherProvider one.
                RootNode rootNode = this as RootNode;
                if (rootNode == null)
                {
                    return _parent != null ? _parent.Dispatcher : DispatcherProvider.Dispatcher;
                }
                return rootNode._dispatcher;
            }
        }

        public object Tag
        {
            // Tags live in the grid's RowTags table keyed by _key, not on the node, so a node
            // outside a grid reads null and ignores writes; writing null removes the entry.
            get
            {
                if (Dispatcher != null && Dispatcher.SynchronizationRequired)
                {
                    GetTagTask task = new GetTagTask(this);
                    Dispatcher.SyncDispatch(task);
                    return task.Tag;
                }
                return GetTagTask.Execute(this);
            }
            set
            {
                if (Dispatcher != null && Dispatcher.SynchronizationRequired)
                {
                    Dispatcher.SyncDispatch(new SetTagTask(this, value));
                }
                else
                {
                    SetTagTask.Execute(this, value);
                }
            }
        }

        /// <summary>
        /// Adds a child row and, when header auto-generation is on and the grid has exactly as many
        /// headers as the new row's level, builds a header from the row's accessor. Example: the
        /// first top-level row (Level 0) in a grid with no headers creates header 0 and adjusts its
        /// columns.
        /// </summary>
        public Row AddRow(IDataAccessor dataObjectAccessor)
        {
            if (dataObjectAccessor == null)
            {
                throw new ArgumentNullException("dataObjectAccessor");
            }

            PrivateContext context = PrivateContext;
            Grid grid = context != null ? context.Grid : null;

            Node newNode = AddChild(dataObjectAccessor);
            Row row = newNode != null ? newNode.Row : null;
            if (row != null && grid != null && grid.Headers.Count == row.Level && grid.Headers.AutoGenerate)
            {
                Cysavan.Net.Ui.Header newHeader = Cysavan.Net.Ui.Header.FromDataAccessor(dataObjectAccessor);
                grid.Headers.Add(newHeader);
                newHeader.AdjustColumns(true, true);
            }
            return row;
        }

        public Node AddChild(IDataAccessor childDataAccessor)
        {
            Node fakeNode = null;
            return AddChild(null, childDataAccessor, out fakeNode);
        }

        /// <summary>
        /// Runs AddToChildrenTask on the dispatcher's thread when needed. Returns the new node, or
        /// null when the insertion was skipped, rejected or turned into a bound collection; in that
        /// last case fakeNode receives the placeholder EmptyNode.
        /// </summary>
        public Node AddChild(int? where, IDataAccessor childDataAccessor, out Node fakeNode)
        {
            fakeNode = null;
            Node result;
            if (Dispatcher.SynchronizationRequired)
            {
                AddToChildrenTask task = new AddToChildrenTask(this, childDataAccessor, where);
                Dispatcher.SyncDispatch(task);
                result = task.Result;
                fakeNode = task.FakeNode;
            }
            else
            {
                result = AddToChildrenTask.Execute(this, childDataAccessor, where, out fakeNode);
            }
            return result;
        }

        /// <summary>
        /// Hook called as the last step of SafeAddToChildren, after the node is inserted, filtered
        /// and shown.
        /// </summary>
        protected virtual void OnAddedToParent()
        {
        }

        /// <summary>
        /// Reports whether a node has children that could show.
        /// </summary>
        internal sealed class HasNonFilteredChildrenTask : ITask
        {
            private readonly Node node;
            private bool result;

            public HasNonFilteredChildrenTask(Node node)
            {
                this.node = node;
            }

            public bool Result
            {
                get { return result; }
            }

            public void Execute()
            {
                result = SafeHasNonFilteredChildren(node);
            }

            public static bool SafeHasNonFilteredChildren(Node parent)
            {
                // Any visible child answers true at once. A collapsed node shows no children, so
                // its children are checked for one that is not filtered; an expanded node with no
                // visible child returns false.
                if (parent.VisibleChildren > 0)
                {
                    return true;
                }
                if (!parent.Expanded && parent.NodeContainer != null)
                {
                    foreach (Node child in parent.NodeContainer)
                    {
                        if (!child.Filtered)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public object DataSource
        {
            get
            {
                // Read from the bound lists of the child container; null when the node has no
                // children.
                if (Dispatcher.SynchronizationRequired)
                {
                    GetDataSourceTask task = new GetDataSourceTask(this);
                    Dispatcher.SyncDispatch(task);
                    return task.DataSource;
                }
                return GetDataSourceTask.Execute(this);
            }
            set
            {
                // The task hands back the exception instead of throwing inside the dispatcher, and
                // it is rethrown here on the caller's thread. Only IList values are accepted; null
                // unbinds.
                Exception exception;
                if (Dispatcher.SynchronizationRequired)
                {
                    SetDataSourceTask task = new SetDataSourceTask(this, value);
                    Dispatcher.SyncDispatch(task);
                    exception = task.Exception;
                }
                else
                {
                    exception = SetDataSourceTask.Execute(this, value);
                }
                if (exception != null)
                {
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Unbinds the list registered under the given placeholder and drops the child container
        /// once it holds neither nodes nor bound lists.
        /// </summary>
        private void SafeRemoveCollection(EmptyNode fakeNode)
        {
            if (_children != null)
            {
                _children.RemoveBindingList(fakeNode);
                if (_children.Count == 0 && _children.BindingListCount == 0)
                {
                    _children = null;
                }
            }
        }

        /// <summary>
        /// Binds a list under this node keyed by a new EmptyNode placeholder, which AddChild
        /// reports as fakeNode; a null list binds nothing and returns null.
        /// </summary>
        private Node SafeAddCollection(IList collection)
        {
            EmptyNode fakeNode = null;
            if (collection != null)
            {
                if (_children == null)
                {
                    _children = new NodeContainer();
                }

                fakeNode = new EmptyNode();
                _children.AddBindingList(this, fakeNode, collection);
            }

            return fakeNode;
        }

        /// <summary>
        /// Inserts a node whose parent is already this node. In order: route it into its group,
        /// validate the index, replace it with the sort position, keep docked and add-data rows in
        /// their blocks, insert, apply filters, mark Initialized, register in the referrer, fire
        /// RowAdded and show it. Returns false, with the node left out of the tree, when there is
        /// no context or the index is out of range.
        /// </summary>
        private bool SafeAddToChildren(Node node, int? where)
        {
            Node newParent = this;
            if (newParent._children == null)
            {
                newParent._children = new NodeContainer();
            }

            PrivateContext context = PrivateContext;
            if (context == null)
            {
                return false;
            }
            // Group lists are indexed by level, so the root (Level −1) reads entry 0 for its
            // top-level rows; a non-empty list routes each non-group node into the matching group,
            // created if missing.
            IList<GroupInfo> newGroup = Level + 1 < context.Groups.Count ? context.Groups[Level + 1] : null;
            if (newGroup != null && newGroup.Count > 0 && !node.IsGroup)
            {
                newParent = FindOrCreateGroup(newGroup, node);
                // Group routing decides the parent, so the requested position is discarded on the
                // next line.
                node._parent = newParent;
                where = null;
            }

            // Without a position the node goes after the last child.
            int index = where.HasValue ? where.Value : newParent._children != null ? newParent._children.Count : 0;
            // Negative indexes and ones past the count are rejected, and an empty container
            // created above is dropped again.
            if (index < 0 || ((newParent._children == null && index > 0) || 
                (newParent._children != null && index > newParent._children.Count)))
            {
                if (newParent._children.Count == 0)
                {
                    newParent._children = null;
                }
                return false;
            }

            // With a sort active the container computes the insertion point and the requested
            // index is ignored.
            IList<SortInfo> sortList = context.GetSort(node);
            if (sortList != null)
            {
                index = newParent._children.FindInsertionPosition(sortList, context.CustomSort, node);
            }

            // docking UP
            if (index > 0 && index <= newParent._children.Count)
            {
                // Docking up: a node landing right after a docked-up child is pushed past the
                // whole docked-up block. Example: [U0, U1 (docked up), A] with index 1 ends at
                // index 2, before A.
                if (newParent._children[index - 1].DockState == NodeDockState.DockedUp)
                {
                    for (int i = index; i < newParent._children.Count; i++)
                    {
                        if (newParent._children[i].DockState != NodeDockState.DockedUp)
                        {
                            break;
                        }
                        index = i + 1;
                    }
                }
            }

            // docking DOWN
            if (index > 0 && index <= newParent._children.Count)
            {
                // Docking down: a node landing right after a docked-down or add-data child moves
                // in front of that whole trailing block. Example: [A, B, D (docked down)] appended
                // at index 3 ends at index 2, before D.
                if (newParent._children[index - 1].DockState == NodeDockState.DockedDown ||
                    newParent._children[index - 1].IsAddDataRow)
                {
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (newParent._children[i].DockState != NodeDockState.DockedDown &&
                            newParent._children[i].IsAddDataRow == false)
                        {
                            break;
                        }
                        index = i;
                    }
                }
            }

            // add data row
            if (IsAddDataRow && index > 0 && index < newParent._children.Count)
            {
                // When this node carries the add-data flag and the slot already holds an add-data
                // child, the index walks back in front of the add-data children before it.
                if (newParent._children[index].IsAddDataRow)
                {
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (newParent._children[i].IsAddDataRow == false)
                        {
                            break;
                        }
                        index = i;
                    }
                }
            }

            // The last argument tells the container whether the order is sort-driven.
            newParent._children.Insert(index, node, sortList != null);

            // While AttachingRow is set, filtering and showing are skipped; otherwise groups take
            // their filtered state from their children and rows from the grid and header filters.
            if (context.AttachingRow == false)
            {
                if (node.IsGroup)
                {
                    node.Filtered = node.GroupFiltered;
                }
                else
                {
                    node.Filtered = node.CheckIfFiltered;
                }
            }
            // Set only now, so SafeUpdate ignores the node and the Filtered setter skips
            // ShowFromTopGroupParent until insertion is done.
            node._state |= State.Initialized;

            if (context.UseObjectReferrer)
            {
                context.AddNodeToReferrer(node);
            }

            Grid grid = context.RowCollection.Grid;
            if (grid != null)
            {
                if (context.AttachingRow == false)
                {
                    grid.impl.FireRowAdded(node.Row);
                }
                // The grid's hot-inspected node is reset after each insertion.
                grid.impl.SafeSetHotInspectedNode(null);
            }
            if (context.AttachingRow == false)
            {
                // Hidden ancestor groups that now have an unfiltered child must be shown first;
                // showing the highest one brings this row up with it.
                node.ShowFromTopGroupParent();
            }
            node.OnAddedToParent();
            return true;
        }

        /// <summary>
        /// Climbs from the parent through group nodes that are hidden but still have an unfiltered
        /// child and shows the highest of them; Show then cascades down through expanded nodes to
        /// the rows. The climb stops at the first non-group or visible ancestor.
        /// </summary>
        private void ShowFromTopGroupParent()
        {
            Node lastGroup = null;
            for (Node node = _parent; node != null && node.IsGroup && (!node.Visible && !node.GroupFiltered); node = node.Parent)
            {
                lastGroup = node;
            }
            if (lastGroup != null)
            {
                lastGroup.Show();
            }
        }

        /// <summary>
        /// Starting with this node, climbs through visible groups whose children are all filtered
        /// and hides the highest, which also removes the rows of every group below it. Nothing
        /// happens when this node is not such a group.
        /// </summary>
        private void HideToTopGroupParent()
        {
            Node lastGroup = null;
            for (Node node = this; node != null && node.IsGroup && (node.Visible && node.GroupFiltered); node = node.Parent)
            {
                lastGroup = node;
            }
            if (lastGroup != null)
            {
                lastGroup.Hide();
            }
        }

        /// <summary>
        /// Returns the parent a node should sit under. Groups keep their parent; add-data and
        /// docked rows bypass grouping and go under the nearest non-group ancestor. Other rows
        /// descend from that ancestor one GroupInfo at a time, reusing the group found by the
        /// current field value or creating one. Example: groups [Region, City] for a row with
        /// Region North and City Oslo give root → North → Oslo.
        /// </summary>
        private Node FindOrCreateGroup(IList<GroupInfo> groups, Node node)
        {
            if (node.IsGroup)
            {
                return node.Parent;
            }
            if (node.IsAddDataRow || node.Dock != RowDockStyle.None)
            {
                Node parent = node.Parent;
                while (parent != null && parent.IsGroup)
                {
                    parent = parent.Parent;
                }
                return parent;
            }
            Node root = node.Parent;
            while (root != null && root.IsGroup)
            {
                root = root.Parent;
            }
            Node curParent = root;
            if (curParent != null && groups != null)
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    GroupInfo info = groups[i];
                    // A new group is built from the value cached by the last group snapshot, while
                    // the lookup below uses the live field value.
                    IDataField groupValue = node.GetGroupValue(info);
                    IDataAccessor accessor = node.DataAccessor;

                    IDataField groupIndexerValue = accessor.SupportsIdentifiers ? accessor[info.Id] : accessor[info.IndexId];

                    Node result = curParent._groupCollection != null ? 
                        curParent._groupCollection.GetGroup(groupIndexerValue) : 
                        null;

                    if (result == null)
                    {
                        // A new group gets an accessor over the group value, the group row height,
                        // the Group flag and an empty container ready for children.
                        Node newGroup = new Node(curParent, new GroupDataAccessor(info, groupValue));
                        newGroup.Height = Cysavan.Net.Ui.Preferences.Grid.GroupRowDefaultHeight;
                        newGroup._state |= State.Group;
                        newGroup._children = new NodeContainer();
                        if (curParent._groupCollection == null)
                        {
                            curParent._groupCollection = new GroupCollection();
                        }
                        // Registered for lookup before being attached; AttachGroupToParent goes
                        // through SafeAddToChildren, which does not route group nodes into further
                        // groups.
                        curParent._groupCollection.AddGroup(newGroup);

                        curParent.AttachGroupToParent(newGroup);
                        // Groups open at once when the grid preference asks for expanded groups.
                        if (Preferences.Grid.ExpandGroups)
                        {
                            newGroup.Expanded = true;
                        }

                        curParent = newGroup;
                    }
                    else
                    {
                        curParent = result;
                    }
                }
            }

            return curParent;
        }

        /// <summary>
        /// Appends a node after the current last child, or at the default end when there are none;
        /// sort and group routing in SafeAddToChildren may still choose another place.
        /// </summary>
        private void AttachGroupToParent(Node group)
        {
            SafeAddToChildren(group, this._children != null ? (int?) this._children.Count : null);
        }

        public void Clear()
        {
            // Removes every child row together with its descendants.
            if (Dispatcher.SynchronizationRequired)
            {
                ClearTask task = new ClearTask(this);
                Dispatcher.SyncDispatch(task);
            }
            ClearInGuiThread();
        }

        /// <summary>
        /// The children are copied in reverse order before removal because SafeRemoveChild changes
        /// the container and sets it to null once it empties.
        /// </summary>
        public void ClearInGuiThread()
        {
            if (_children != null)
            {
                IList<Node> childrenCopy = new List<Node>();
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    childrenCopy.Add(_children[i]);
                }

                foreach (Node node in childrenCopy)
                {
                    SafeRemoveChild(node);
                }
            }
        }

        /// <summary>
        /// Returns false when the node is not found among the children.
        /// </summary>
        public bool RemoveChild(Node node)
        {
            if (Dispatcher.SynchronizationRequired)
            {
                RemoveFromChildrenTask task = new RemoveFromChildrenTask(this, node);
                Dispatcher.SyncDispatch(task);
                return task.Success;
            }
            return SafeRemoveChild(node);
        }

        /// <summary>
        /// Removal has two phases: the node and all descendants are first flagged Removing and get
        /// RowRemoving while still in place; then the node is hidden, cut from the container and
        /// unregistered as a group, and each collected node leaves the referrer, loses its binding
        /// handlers and selection and gets RowRemoved. A node not found returns false.
        /// </summary>
        protected bool SafeRemoveChild(Node node)
        {
            bool success = false;
            if (node.Parent != null)
            {
                int index = node.ChildIndex;
                if (index >= 0)
                {
                    IList<Node> list = new List<Node>();
                    PrivateContext context = PrivateContext;

                    list.Add(node);
                    // Pre-order list: the node first, then its descendants depth first, so each
                    // event reaches a parent before its children.
                    node.CopyAllChildrenRecursively(list);
                    foreach (Node item in list)
                    {
                        item._state |= State.Removing;
                        if (context.RowCollection.Grid != null)
                        {
                            context.RowCollection.Grid.impl.FireRowRemoving(item.Row);
                        }
                    }
                    
                    if (node.Visible)
                    {
                        node.Hide();
                    }
                    _children.Remove(index);
                    // The removed node keeps its own children, so Attach can later re-insert the
                    // whole subtree.
                    node._parent = null;

                    // The container is dropped only when neither nodes nor bound lists remain.
                    if (_children.Count == 0 && _children.BindingListCount == 0)
                    {
                        _children = null;
                    }

                    if (node.IsGroup && _groupCollection != null)
                    {
                        _groupCollection.RemoveGroup(node);
                        if (_groupCollection.Count == 0)
                        {
                            _groupCollection = null;
                        }
                    }
                    
                    Grid grid = context.RowCollection.Grid;
                    foreach (Node item in list)
                    {
                        if (context.UseObjectReferrer)
                        {
                            context.RemoveNodeFromReferrer(item);
                        }

                        if (item._children != null)
                        {
                            item._children.ClearBindingHandlers();
                        }
                        if (grid != null)
                        {
                            grid.impl.InternalRemoveSelection(item);
                            grid.impl.FireRowRemoved(item.Row);
                        }
                    }
                    if (grid != null)
                    {
                        grid.impl.SafeSetHotInspectedNode(null);
                    }
                    // A group left empty or fully filtered by the removal is hidden, with any
                    // enclosing groups in the same state.
                    HideToTopGroupParent();

                    success = true;
                }
            }

            return success;
        }

        public void ShowChildren()
        {
            // The root's children always qualify; otherwise this node must be shown.
            if (_children != null)
            {
                if (_parent == null || Visible)
                {
                    foreach (Node node in _children)
                    {
                        node.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the node's row at the position the RowContainer computes, then shows its
        /// children recursively. Returns false when the parent is collapsed, the node is filtered
        /// (a filtered group only when all its children are filtered), there is no context or no
        /// position; returns true without acting for the root or a hidden parent.
        /// </summary>
        public bool Show()
        {
            bool changed = false;

            if (_parent == null || _parent.Visible == false)
            {
                return true;
            }

            if (_parent.Visible == false || _parent.Expanded == false)
            {
                return false;
            }

            if (Filtered)
            {
                if (IsGroup == false)
                {
                    return false;
                }
                else if (GroupFiltered)
                {
                    return false;
                }
            }

            bool prevVisibility = Visible;

            PrivateContext context = PrivateContext;
            if (context == null)
            {
                return false;
            }
            if (_rowItem == null)
            {
                int row = context.Rows.FindInsertionPosition(context, this);
                if (row >= 0)
                {
                    _rowItem = new RowItem(this);
                    // Called before the row enters the list; it raises VisibleChildren on the
                    // parent and TotalVisibleChildren on every ancestor.
                    _parent.OnShowChild(this);

                    context.Rows.Insert(row, _rowItem, context.HasSort);
                    // Rows at or after the insertion point shift down one, and the focus follows.
                    // Example: focus on row 7 with an insertion at 5 becomes 8.
                    if (context.FocusedRow >= 0)
                    {
                        if (context.FocusedRow >= row)
                        {
                            context.FocusedRow = context.FocusedRow + 1;
                        }
                    }

                    changed = true;
                }
            }

            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    node.Show();
                }
            }

            // A selected node re-registers its selection now that it has a row.
            if (Selected)
            {
                UpdateSelection();
            }

            // A group row is repainted when a child appears under it.
            if (prevVisibility != Visible)
            {
                if (Visible && _parent != null && _parent.IsGroup)
                {
                    _parent.Row.Invalidate();
                }
            }

            return changed;
        }

        /// <summary>
        /// Removes the node's row and its visible descendants, which occupy the
        /// TotalVisibleChildren rows right below it. Returns true for the root or an already hidden
        /// node, false without a context.
        /// </summary>
        public bool Hide()
        {
            if (_parent == null || _rowItem == null)
            {
                return true;
            }
            PrivateContext context = PrivateContext;
            if (context == null)
            {
                return false;
            }

            if (Visible && _parent.IsGroup)
            {
                _parent.Row.Invalidate();
            }

            int start = RowIndex;
            int end = start + _totalVisibleChildren;

            // Walks the range bottom-up, updating counters through each row's parent, clearing a
            // focus that falls inside and dropping each RowItem, then cuts the rows in one call.
            // Example: RowIndex 4 with 3 visible descendants removes rows 4 to 7.
            for (int row = end; row >= start; row--)
            {
                Node node = context.Find(row);
                if (node.Parent != null)
                {
                    node.Parent.OnHideChild(node);
                }

                if (context.FocusedRow >= 0 && context.FocusedRow == row)
                {
                    context.FocusedRow = -1;
                }
                node._rowItem = null;
            }
            int count = end - start + 1;
            context.Rows.Remove(start, count);

            // A focus below the removed block moves up by its size: with rows 4 to 7 removed,
            // focus 9 becomes 5.
            if (context.FocusedRow >= 0)
            {
                if (context.FocusedRow >= (start + count))
                {
                    context.FocusedRow -= count;
                }
            }

            return true;
        }

        /// <summary>
        /// Queued without waiting when called off the dispatcher's thread. For a hidden node each
        /// ancestor below the root is expanded, then the layout is asked to bring the row into view
        /// if it is now shown.
        /// </summary>
        public void EnsureVisible()
        {
            if (Dispatcher.SynchronizationRequired)
            {
                Dispatcher.Dispatch(new DelegateTask(() => EnsureVisible()));
                return;
            }

            PrivateContext context = PrivateContext;
            if (context != null && context.Layout != null && context.Layout.CanEnsureVisible())
            {
                if (Visible == false)
                {
                    for (Node parent = Parent; parent != null && !parent.IsRoot; parent = parent.Parent)
                    {
                        parent.Expanded = true;
                    }
                }

                if (Visible)
                {
                    context.Layout.EnsureVisible(this);
                }
            }
        }

        /// <summary>
        /// Queued without waiting when called off the dispatcher's thread.
        /// </summary>
        public void CollapseAll()
        {
            if (Dispatcher.SynchronizationRequired)
            {
                Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(false)));
                return;
            }
            SafeExpandAll(false);
        }

        public void ExpandAll()
        {
            if (Dispatcher.SynchronizationRequired)
            {
                Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(true)));
            }
            else
            {
                SafeExpandAll(true);
            }
        }

        /// <summary>
        /// Sets Expanded on this node and every descendant, parents before children, skipping the
        /// root; each set fires the expansion events and can be vetoed per node.
        /// </summary>
        private void SafeExpandAll(bool expand)
        {
            if (IsRoot == false)
            {
                Expanded = expand;
            }

            if (_children != null)
            {
                for (int i = 0; i < _children.Count; i++)
                {
                    _children[i].SafeExpandAll(expand);
                }
            }
        }

        /// <summary>
        /// Moves this node among its siblings with the docking adjustments and throws an
        /// index-out-of-range error through ExceptionManager when the move fails.
        /// </summary>
        public void MoveChild(int position)
        {
            bool success = false;
            if (Dispatcher.SynchronizationRequired)
            {
                Dispatcher.SyncDispatch(new DelegateTask(() => success = SafeMoveChildWithDockingCheck(position)));
            }
            else
            {
                success = SafeMoveChildWithDockingCheck(position);
            }

            if (success == false)
            {
                ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
            }
        }

        /// <summary>
        /// Turns a requested sibling position into one that keeps docked-up rows first and
        /// docked-down and add-data rows last. Each branch handles one kind of moving row; a row in
        /// a transitional dock state is not moved and false is returned.
        /// </summary>
        public bool SafeMoveChildWithDockingCheck(int position)
        {
            // Add-data rows stay in the trailing block: a target outside it becomes the slot after
            // the last ordinary row between the target and the current place. Example: [A, B, R1,
            // R2 (add-data, this)] with position 0 gives index 2, before R1.
            if (IsAddDataRow)
            {
                int addIndex = position;
                if (position >= 0 && position < _parent._children.Count)
                {
                    if (_parent._children[position].IsAddDataRow == false)
                    {
                        addIndex++;
                        for (int i = ChildIndex - 1; i > position; i--)
                        {
                            if (_parent._children[i].IsAddDataRow == false)
                            {
                                addIndex = i + 1;
                                break;
                            }
                        }
                    }
                }
                return SafeMoveChild(addIndex, true);
            }

            if (DockState == NodeDockState.NotDocked)
            {
                int newIndex = position;
                if (position >= 0 && position < _parent._children.Count)
                {
                    // An undocked row dropped onto the top block lands on the first non-docked-up
                    // child from the target up to its current place.
                    if (_parent._children[position].DockState == NodeDockState.DockedUp)
                    {
                        // Example: [U0, U1 (docked up), A, this] with position 0 gives index 2,
                        // the first free slot.
                        for (int i = position + 1; i <= ChildIndex; i++)
                        {
                            if (_parent._children[i].DockState != NodeDockState.DockedUp)
                            {
                                newIndex = i;
                                break;
                            }
                        }
                    }
                }
                if (position >= 0 && position < _parent._children.Count)
                {
                    // A target inside the docked-down or add-data block is pulled back to the last
                    // free slot between it and the current place. Example: [this, B, D1, D2
                    // (docked down)] with position 3 gives 1, just before D1.
                    if (_parent._children[position].DockState == NodeDockState.DockedDown ||
                        _parent._children[position].IsAddDataRow)
                    {
                        for (int i = position; i > ChildIndex; i--)
                        {
                            if (_parent._children[i].DockState != NodeDockState.DockedDown &&
                                _parent._children[i].IsAddDataRow == false)
                            {
                                newIndex = i;
                                break;
                            }
                            newIndex = i - 1;
                        }
                    }
                }

                return SafeMoveChild(newIndex, false);
            }
            // A docked-up row stays within its block: a target outside it becomes the last
            // docked-up slot. Example: [this, U1 (docked up), A, B] with position 3 gives 1.
            if (DockState == NodeDockState.DockedUp)
            {
                int newIndex = position;
                if (position >= 0 && position < _parent._children.Count)
                {
                    if (_parent._children[position].DockState != NodeDockState.DockedUp)
                    {
                        newIndex = newIndex - 1;
                        for (int i = ChildIndex + 1; i < position; i++)
                        {
                            if (_parent._children[i].DockState != NodeDockState.DockedUp)
                            {
                                newIndex = i - 1;
                                break;
                            }
                        }
                    }
                }

                return SafeMoveChild(newIndex, true);
            }
            // A docked-down row stays within its block: a target outside it becomes the block's
            // first slot. Example: [A, B, D0, this (docked down)] with position 0 gives 2.
            if (DockState == NodeDockState.DockedDown)
            {
                int newIndex = position;
                if (position >= 0 && position < _parent._children.Count)
                {
                    if (_parent._children[position].DockState != NodeDockState.DockedDown &&
                        _parent._children[position].IsAddDataRow == false)
                    {
                        newIndex++;
                        for (int i = ChildIndex - 1; i > position; i--)
                        {
                            if (_parent._children[i].DockState != NodeDockState.DockedDown &&
                                _parent._children[i].IsAddDataRow == false)
                            {
                                newIndex = i + 1;
                                break;
                            }
                        }
                    }
                }
                return SafeMoveChild(newIndex, true);
            }
            return false;
        }

        /// <summary>
        /// Reorders the node in its parent's container and, when shown, moves its block of rows in
        /// the flat list. With a sort active and force false nothing moves, though true is still
        /// returned; out-of-range positions return false.
        /// </summary>
        public bool SafeMoveChild(int position, bool force)
        {
            if (position < 0 || position >= _parent.ChildrenCount)
            {
                return false;
            }
            PrivateContext context = PrivateContext;
            if (context != null)
            {
                // The focused RowItem is remembered so the focus can follow it to its new index
                // afterwards.
                RowItem focusedRow = context.FocusedRow >= 0 ? context.Rows.Find(context.FocusedRow) : null;
                Node focusedNode = focusedRow != null ? focusedRow.Node : null;

                IList<SortInfo> sort = context.GetSort(this);
                if (sort == null || force)
                {
                    int oldPosition = _parent._children.Find(this);
                    int oldRow = RowIndex;
                    Node nodeAtDestinationIndex = _parent._children[position];

                    if (oldRow >= 0)
                    {
                        int visibleOldRowsCount = oldRow >= 0 ? 1 + TotalVisibleChildren : 0;
                        if (nodeAtDestinationIndex != null && Equals(nodeAtDestinationIndex) == false)
                        {
                            int indexToSwapWith = -1;
                            int totalVisibleChildrenToSwapWith = 0;
                            // When the destination sibling is hidden, the nearest shown sibling
                            // between it and the current place becomes the swap partner; with none
                            // shown, the rows stay and only the container order changes.
                            if (nodeAtDestinationIndex.RowItem == null)
                            {
                                int nodeAtDestinationIndexPosition = _parent._children.Find(nodeAtDestinationIndex);
                                if (nodeAtDestinationIndexPosition > oldPosition)
                                {
                                    for (int i = nodeAtDestinationIndexPosition - 1; i > 0 && i > oldPosition; i--)
                                    {
                                        if (_parent._children[i].RowItem != null)
                                        {
                                            indexToSwapWith = _parent._children[i].RowIndex;
                                            totalVisibleChildrenToSwapWith = _parent._children[i].TotalVisibleChildren;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = nodeAtDestinationIndexPosition + 1; i < _parent._children.Count && i < oldPosition; i++)
                                    {
                                        if (_parent._children[i].RowItem != null)
                                        {
                                            indexToSwapWith = _parent._children[i].RowIndex;
                                            totalVisibleChildrenToSwapWith = _parent._children[i].TotalVisibleChildren;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                indexToSwapWith = nodeAtDestinationIndex.RowIndex;
                                totalVisibleChildrenToSwapWith = nodeAtDestinationIndex.TotalVisibleChildren;
                            }
                            int updatedRowsTopIndex = -1;
                            int updatedRowsTotalHeight = 0;
                            // Moving down, the node's block swaps with all rows through the end of
                            // the partner's block. Example: rows 5–7 for the node (two
                            // descendants) and a partner at row 10 with one descendant give
                            // swapLength 10 − 5 − 3 + 1 + 1 = 4, rows 8 to 11, and 7 updated rows
                            // from row 5.
                            if (indexToSwapWith > oldRow)
                            {
                                int swapLength = indexToSwapWith - oldRow - visibleOldRowsCount + totalVisibleChildrenToSwapWith + 1;
                                context.Rows.SwapItems(oldRow, visibleOldRowsCount, swapLength, true);
                                updatedRowsTopIndex = oldRow;
                                updatedRowsTotalHeight = visibleOldRowsCount + swapLength;
                            }
                            else if (indexToSwapWith >= 0)
                            {
                                int swapLength = oldRow - indexToSwapWith;
                                context.Rows.SwapItems(oldRow, visibleOldRowsCount, swapLength, false);
                                updatedRowsTopIndex = oldRow - swapLength;
                                updatedRowsTotalHeight = visibleOldRowsCount + swapLength;
                            }

                            UpdateSwapedRows(updatedRowsTopIndex, updatedRowsTotalHeight);
                        }
                    }

                    // The container order follows the rows, shifting the siblings between the old
                    // and new position by one.
                    if (oldPosition < position)
                    {
                        _parent._children.SwapRows(oldPosition, 1, position - oldPosition, true);
                    }
                    else
                    {
                        _parent._children.SwapRows(oldPosition, 1, oldPosition - position, false);
                    }
                }

                // The focus goes back to the same RowItem at its new index.
                if (focusedRow != null && context.Grid != null)
                {
                    context.FocusedRow = focusedRow.RowIndex;
                }
            }

            if (Visible)
            {
                // A moved selected node, or one with children, has its selection re-synchronised
                // by the grid.
                if (Selected || _children != null)
                {
                    Grid grid = context != null ? context.Grid : null;
                    if (grid != null)
                    {
                        grid.impl.SelectionMove(this);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Tells the layout which rows moved; a full view refresh is asked only when the range's
        /// top and bottom rows differ in selection. Hot and current cells are recomputed from the
        /// mouse position because other rows now lie under the pointer. A count of zero does
        /// nothing.
        /// </summary>
        private void UpdateSwapedRows(int topIndex, int count)
        {
            PrivateContext context = PrivateContext;
            if (context != null && context.Layout != null && count > 0)
            {
                Node topNode = context.Find(topIndex);
                Node bottomNode = context.Find(topIndex + count - 1);

                bool updateView = false;
                bool updateAll = false;
                if (topNode != null && bottomNode != null)
                {
                    updateView = updateAll = topNode.Selected != bottomNode.Selected;
                }
                
                Grid grid = context.Grid;

                if (grid != null)
                {
                    Cell cell = grid.HitTests.CellTest(grid.PointToClient(Cursor.Position));
                    grid.impl.MouseManager.SetHotCell(cell);
                    grid.impl.MouseManager.SetCurrentCell(cell);
                }

                context.Layout.OnUpdateSwapedRows(topIndex, count, updateView, updateAll);
            }
        }

        /// <summary>
        /// Orders two children of this node by the context sort when one applies to x, otherwise by
        /// their container order; this node needs a child container.
        /// </summary>
        public int FastCompare(Node x, Node y)
        {
            PrivateContext context = PrivateContext;
            IList<SortInfo> sort = _children.Count > 0 ? context.GetSort(x) : null;
            if (sort != null)
            {
                return _children.Compare(x, y, new NodeContainer.NodeComparer(sort, context.CustomSort));
            }
            return _children.FastCompare(x, y);
        }

        /// <summary>
        /// Off the dispatcher's thread the refresh is queued or run synchronously per the grid's
        /// asynchronousUpdates flag, and without a grid nothing happens; on that thread
        /// PropertyIdChangedTask runs directly.
        /// </summary>
        public void Update(IDataField field, bool highlightRowIfFieldNull)
        {
            if (Dispatcher.SynchronizationRequired)
            {
                PrivateContext context = PrivateContext;
                if (context != null && context.Grid != null)
                {
                    if (context.Grid.impl.asynchronousUpdates)
                    {
                        Dispatcher.Dispatch(new PropertyIdChangedTask(this, field, highlightRowIfFieldNull));
                    }
                    else
                    {
                        Dispatcher.SyncDispatch(new PropertyIdChangedTask(this, field, highlightRowIfFieldNull));
                    }
                }
            }
            else
            {
                PropertyIdChangedTask.Execute(this, field, highlightRowIfFieldNull);
            }
        }

        /// <summary>
        /// Hook called after SafeUpdate with the changed field, or null for a full refresh.
        /// </summary>
        protected virtual void OnFieldUpdated(IDataField field)
        {
        }

        /// <summary>
        /// Re-establishes derived placement after data or dock changes, in order: regroup, re-sort
        /// or re-dock, refilter, restore focus, settle dock states. Does nothing for nodes not yet
        /// Initialized; without a live grid only the dock states are settled.
        /// </summary>
        public void SafeUpdate()
        {
            if ((_state & State.Initialized) == 0)
            {
                return;
            }
            PrivateContext context = PrivateContext;
            Grid grid = context != null ? context.Grid : null;
            if (grid != null && grid.IsDisposed == false)
            {
                // The focused node is captured before any move so the focus can be put back on it.
                Node nodeBeforeMove = context.Find(context.FocusedRow);

                // When regrouping moved the node, it was re-inserted through SafeAddToChildren at
                // its sorted place, so re-sorting is skipped.
                if (UpdateGroup() == false)
                {
                    IList<SortInfo> sort = context.GetSort(this);
                    if (sort != null)
                    {
                        // Row and sorted position are read before the sort snapshot is refreshed
                        // from the new values.
                        int row = RowIndex;
                        int index = _parent._children.FindIndexInSortedContainer(sort, context.CustomSort, this);
                        UpdateSortSnapshot();

                        // Transitional dock states are settled before the sorted move.
                        if (DockState == NodeDockState.DockingUp)
                        {
                            DockState = NodeDockState.DockedUp;
                        }
                        else if (DockState == NodeDockState.DockingDown)
                        {
                            DockState = NodeDockState.DockedDown;
                        }
                        else if (DockState == NodeDockState.UndockingUp || DockState == NodeDockState.UndockingDown)
                        {
                            DockState = NodeDockState.NotDocked;
                        }

                        // The container moves the node to its new sorted place; when that differs,
                        // its rows move too, with −1 for a move down and 1 for a move up.
                        int newIndex = _parent._children.MoveNodeToUpdatedPosition(sort, context.CustomSort, this, index);
                        if (index != newIndex)
                        {
                            if (_rowItem != null)
                            {
                                int updatedRowsTopIndex;
                                int updatedRowsTotalCount;
                                context.Rows.MoveRowToUpdatedPosition(row,
                                    this,
                                    context,
                                    newIndex > index ? -1 : 1,
                                    out updatedRowsTopIndex,
                                    out updatedRowsTotalCount);
                                if (Visible)
                                {
                                    if (Selected || _children != null)
                                    {
                                        grid.impl.SelectionMove(this);
                                    }
                                }

                                UpdateSwapedRows(updatedRowsTopIndex, updatedRowsTotalCount);
                            }

                            grid.impl.FireRowMoved(Row);
                        }
                    }
                    else if (DockState == NodeDockState.DockingUp || DockState == NodeDockState.DockedUp)
                    {
                        // Unsorted docking up: unless the previous sibling is docked up, the node
                        // moves to the end of the docked-up block. Example: [U0 (docked up), A, B,
                        // this] moves to index 1.
                        int index = ChildIndex;
                        if (index > 0 && _parent._children[index - 1].DockState != NodeDockState.DockedUp)
                        {
                            int newIndex = index;
                            for (int i = 0; i < index; i++)
                            {
                                if (_parent._children[i].DockState != NodeDockState.DockedUp)
                                {
                                    newIndex = i;
                                    break;
                                }
                            }

                            SafeMoveChild(newIndex, true);
                        }
                    }
                    else if (DockState == NodeDockState.DockingDown || DockState == NodeDockState.DockedDown)
                    {
                        // Unsorted docking down: unless the next sibling is docked down, the node
                        // moves just before the docked-down block. Example: [this, A, B, D (docked
                        // down)] moves to 2, giving [A, B, this, D].
                        int index = ChildIndex;
                        if (index < _parent._children.Count - 1)
                        {
                            if (_parent._children[index + 1].DockState != NodeDockState.DockedDown)
                            {
                                int newIndex = index;
                                for (int i = _parent._children.Count - 1; i > index; i--)
                                {
                                    if (_parent._children[i].DockState != NodeDockState.DockedDown)
                                    {
                                        newIndex = i;
                                        break;
                                    }
                                }

                                SafeMoveChild(newIndex, true);
                            }
                        }
                    }
                    else
                    {
                        // A row leaving a block: if docked-up rows follow it, it moves after the
                        // last of them; if docked-down rows precede it, it moves before the first.
                        // Examples: [this, U1 (docked up), A] moves to 1; [A, D0 (docked down),
                        // this] moves to 1.
                        int index = ChildIndex;

                        if (index < (_parent._children.Count - 1) &&
                            _parent._children[index + 1].DockState == NodeDockState.DockedUp)
                        {
                            int newIndex = _parent._children.Count - 1;
                            for (int i = index + 1; i < _parent._children.Count; i++)
                            {
                                if (_parent._children[i].DockState != NodeDockState.DockedUp)
                                {
                                    newIndex = i - 1;
                                    break;
                                }
                            }

                            SafeMoveChild(newIndex, true);
                        }
                        else if (index > 0 && _parent._children[index - 1].DockState == NodeDockState.DockedDown)
                        {
                            int newIndex = 0;
                            for (int i = index - 1; i >= 0; i--)
                            {
                                if (_parent._children[i].DockState != NodeDockState.DockedDown)
                                {
                                    newIndex = i + 1;
                                    break;
                                }
                            }

                            SafeMoveChild(newIndex, true);
                        }
                    }
                }

                // Visibility is re-evaluated after the move: groups by GroupFiltered, rows by the
                // current filters.
                if (IsGroup)
                {
                    if (Visible && GroupFiltered)
                    {
                        Hide();
                    }
                    else if (!Visible && !GroupFiltered)
                    {
                        Show();
                    }
                }
                else
                {
                    if (Visible && CheckIfFiltered)
                    {
                        Filtered = true;
                    }
                    else if (!Visible && !CheckIfFiltered)
                    {
                        Filtered = false;
                    }
                }
                // If the moves changed which node holds the focus, the focus is reset and placed
                // back on the node focused before.
                Node focus = context.Find(context.FocusedRow);
                if (focus != nodeBeforeMove)
                {
                    context.SetNewFocusedRow(-1, false);
                    context.FocusedRow = nodeBeforeMove.RowIndex;
                }
            }

            // Runs with or without a grid, so an initialized node never keeps a transitional dock
            // state after this call.
            if (DockState == NodeDockState.DockingUp)
            {
                DockState = NodeDockState.DockedUp;
            }
            else if (DockState == NodeDockState.DockingDown)
            {
                DockState = NodeDockState.DockedDown;
            }
            else if (DockState == NodeDockState.UndockingUp || DockState == NodeDockState.UndockingDown)
            {
                DockState = NodeDockState.NotDocked;
            }
        }

        /// <summary>
        /// Add-data rows pass unfiltered; otherwise the grid-wide filter is tried first and the
        /// header's filter only when the row passed, both using one Row wrapper.
        /// </summary>
        private bool CheckIfFiltered
        {
            get
            {
                PrivateContext context = PrivateContext;
                bool filtered = false;
                if (context != null && !IsAddDataRow)
                {
                    Row row = null;
                    if (context.Filter != null)
                    {
                        row = new Row(this, context.Layout);
                        filtered = context.Filter.IsFiltered(row);
                    }
                    if (!filtered)
                    {
                        Cysavan.Net.Ui.Header header = Header;
                        if (header != null && header.impl.Filter != null)
                        {
                            row = row ?? new Row(this, context.Layout);
                            filtered = header.impl.Filter.IsFiltered(row);
                        }
                    }
                }
                return filtered;
            }
        }

        /// <summary>
        /// Moves a shown node to a visible index in [0, parent's VisibleChildren) and fires
        /// RowMoved; hidden nodes or indexes outside that range return false.
        /// </summary>
        internal sealed class SetVisibleChildIndexTask : ITask
        {
            private readonly Node _node;
            private readonly int _index;
            private bool _success;

            public SetVisibleChildIndexTask(Node node, int index)
            {
                _node = node;
                _index = index;
            }

            public static bool Execute(Node node, int index)
            {
                if (node.Visible && index >= 0 && index < node.Parent.VisibleChildren)
                {
                    node.VisibleChildIndex = index;
                    PrivateContext context = node.PrivateContext;
                    Grid grid = context != null ? context.Grid : null;
                    if (grid != null && grid.IsDisposed == false)
                    {
                        grid.impl.FireRowMoved(node.Row);
                    }
                    return true;
                }
                return false;
            }

            public int Index
            {
                get { return _index; }
            }

            public void Execute()
            {
                _success = Execute(_node, _index);
            }

            public bool Success
            {
                get { return _success; }
            }
        }

        /// <summary>
        /// Reads Dock on the dispatcher's thread and keeps the result for the caller.
        /// </summary>
        internal sealed class GetRowDockStyleTask : ITask
        {
            private readonly Node node;
            private RowDockStyle style = RowDockStyle.None;

            public GetRowDockStyleTask(Node node)
            {
                this.node = node;
            }

            public static RowDockStyle Execute(Node node)
            {
                return node.Dock;
            }

            public RowDockStyle RowDockStyle
            {
                get { return style; }
            }

            public void Execute()
            {
                style = Execute(node);
            }
        }

        /// <summary>
        /// Sets Dock on the dispatcher's thread, which may move the row through SafeUpdate.
        /// </summary>
        internal sealed class SetRowDockStyleTask : ITask
        {
            private readonly Node node;
            private readonly RowDockStyle style;

            public SetRowDockStyleTask(Node node, RowDockStyle style)
            {
                this.node = node;
                this.style = style;
            }

            public static void Execute(Node node, RowDockStyle style)
            {
                node.Dock = style;
            }

            public void Execute()
            {
                Execute(node, style);
            }
        }

        /// <summary>
        /// Refreshes group snapshots for this node and all descendants in pre-order.
        /// </summary>
        public void UpdateGroupSnapshotsRecurcively()
        {
            UpdateGroupSnapshot();
            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    node.UpdateGroupSnapshotsRecurcively();
                }
            }
        }

        /// <summary>
        /// Flattens group layers: a non-group node re-parents itself to realParent, resets its row
        /// and counters and joins the list, while a group passes the call to its children. Example:
        /// G1 → {A, G2 → {B}} yields [A, B], both parented to realParent.
        /// </summary>
        public void AddRecurcivelyRealDirectChildren(Node realParent, IList<Node> realChildren)
        {
            if (IsGroup == false)
            {
                _parent = realParent;
                _index = -1;
                _cachedChildIndex = -1;
                _totalVisibleChildren = 0;
                _visibleChildren = 0;
                _rowItem = null;
                realChildren.Add(this);
            }
            else if (_children != null && _children.Count > 0)
            {
                foreach (Node child in _children)
                {
                    child.AddRecurcivelyRealDirectChildren(realParent, realChildren);
                }
            }
        }

        /// <summary>
        /// Detaches all children, optionally disposing them, and resets the counters and group
        /// lookup; the emptied container object is kept.
        /// </summary>
        public void ClearChildren(bool dispose)
        {
            if (_children != null)
            {
                foreach (Node child in _children)
                {
                    child._parent = null;
                    child._rowItem = null;
                    if (dispose)
                    {
                        child.Dispose();
                    }
                }
                _children.Clear();
                _totalVisibleChildren = 0;
                _visibleChildren = 0;
                _groupCollection = null;
            }
        }

        /// <summary>
        /// Rebuilds group layers after the grouping changed: the real children beneath old groups
        /// are collected, this node's children cleared without disposing, and each real child
        /// re-attached, which routes it into freshly made groups. Each group above a re-attached
        /// child is added once to groups, with dico as the seen-set; then each real child is
        /// processed the same way.
        /// </summary>
        public void UpdateGroupRecurcively(IList<Node> groups, IDictionary<Node, Node> dico)
        {
            if (_children != null && _children.Count > 0)
            {
                IList<Node> childs = new List<Node>();
                foreach (Node child in _children)
                {
                    child.AddRecurcivelyRealDirectChildren(this, childs);
                }

                this.ClearChildren(false);
                if (IsGroup == false)
                {
                    foreach (Node child in childs)
                    {
                        // The parent must be set first, because group routing starts from the
                        // child's parent chain.
                        child._parent = this;
                        this.AttachGroupToParent(child);
                        for (Node parent = child._parent; parent != null && parent.IsGroup; parent = parent._parent)
                        {
                            if (!dico.ContainsKey(parent))
                            {
                                dico.Add(parent, parent);
                                groups.Add(parent);
                            }
                        }
                    }
                }

                foreach (Node child in childs)
                {
                    child.UpdateGroupRecurcively(groups, dico);
                }
            }
        }

        /// <summary>
        /// Moves a row to the group matching its current values. Returns true when the parent
        /// changed: the row is removed, re-parented, given a new sort snapshot and appended, and
        /// group ancestors left empty are removed upward. Groups and nodes without context return
        /// false.
        /// </summary>
        private bool UpdateGroup()
        {
            PrivateContext context = PrivateContext;
            if (IsGroup == false && context != null)
            {
                UpdateGroupSnapshot();
                int level = Level;
                IList<GroupInfo> group = level >= 0 && level < context.Groups.Count ? context.Groups[level] : null;
                Node newParentGroup = FindOrCreateGroup(group, this);
                Node prevParent = _parent;
                if (prevParent != newParentGroup)
                {
                    prevParent.SafeRemoveChild(this);
                    _parent = newParentGroup;
                    UpdateSortSnapshot();
                    newParentGroup.AttachGroupToParent(this);

                    while (prevParent.IsGroup && prevParent.Parent != null && prevParent.ChildrenCount == 0)
                    {
                        Node tmp = prevParent.Parent;
                        tmp.RemoveChild(prevParent);
                        prevParent = tmp;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Caches, per GroupInfo at this node's Level, a GroupDataField wrapping the current field
        /// value; a level without grouping drops the cache, and GetGroupValue then returns null.
        /// </summary>
        public void UpdateGroupSnapshot()
        {
            PrivateContext context = PrivateContext;
            int level = Level;
            IList<GroupInfo> group = level >= 0 && level < context.Groups.Count ? context.Groups[level] : null;
            if (group != null && group.Count > 0)
            {
                if (_groupCache == null)
                {
                    _groupCache = new GroupsCache();
                }
                _groupCache.BuildCache(group, DataAccessor);
            }
            else
            {
                _groupCache = null;
            }
        }

        internal IDataField GetGroupValue(GroupInfo groupInfo)
        {
            if (_groupCache == null)
            {
                return null;
            }
            return _groupCache.GetValue(groupInfo);
        }

        /// <summary>
        /// Stores the current sort field values as ValueCache entries in sort order, by identifier
        /// when the accessor supports identifiers and by index otherwise; no sort clears the cache.
        /// Refreshed at construction, attach, regroup, accessor change and before sorted moves.
        /// </summary>
        public void UpdateSortSnapshot()
        {
            PrivateContext context = PrivateContext;
            IList<SortInfo> sortInfo = context != null ? context.GetSort(this) : null;
            if (sortInfo != null)
            {
                _sortCache = new ValueCache[sortInfo.Count];
                for (int i = 0; i < sortInfo.Count; i++)
                {
                    SortInfo info = sortInfo[i];
                    IDataField value = (_dataAccessor.SupportsIdentifiers) ? _dataAccessor[info.Id] : _dataAccessor[info.Index];
                    _sortCache[i] = new ValueCache(value != null ? value.Value : null);
                }
            }
            else
            {
                _sortCache = null;
            }
        }

        /// <summary>
        /// Reads IsGroup on the dispatcher's thread when synchronisation is required.
        /// </summary>
        public bool GetIsGroupInGuiThread()
        {
            if (Dispatcher.SynchronizationRequired)
            {
                bool isGroup = false;
                Dispatcher.SyncDispatch(new DelegateTask(() => isGroup = IsGroup));
                return isGroup;
            }
            return IsGroup;
        }

        /// <summary>
        /// Reapplies filters to the subtree in two passes: every row is tested first and listed,
        /// then changes apply, unfiltering in tree order, filtering in reverse tree order and
        /// groups from the deepest up, each group becoming filtered when all its children are. An
        /// empty group counts as filtered.
        /// </summary>
        public void UpdateFilterRecursively(IFilter filter)
        {
            IList<Node> groups = new List<Node>();
            IList<Node> toFilter = new List<Node>();
            IList<Node> toUnfilter = new List<Node>();
            Cysavan.Net.Ui.Header header = ChildrenHeader;
            UpdateFilterRecursively2(filter, header != null ? header.impl.Filter : null, groups, toFilter, toUnfilter);

            for (int i = 0; i < toUnfilter.Count; i++)
            {
                toUnfilter[i].Filtered = false;
            }
            for (int i = toFilter.Count - 1; i >= 0; i--)
            {
                toFilter[i].Filtered = true;
            }
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                Node group = groups[i];
                bool allFiltered = true;
                if (group._children != null)
                {
                    foreach (Node child in group._children)
                    {
                        if (!child.Filtered)
                        {
                            allFiltered = false;
                            break;
                        }
                    }
                }
                group.Filtered = allFiltered;
            }
        }

        /// <summary>
        /// Pre-order walk; each child is tested against its own header's filter, so nested levels
        /// can use different header filters. Add-data rows are not filtered and the root is only
        /// traversed.
        /// </summary>
        public void UpdateFilterRecursively2(IFilter filter, IFilter headerFilter, IList<Node> groups, IList<Node> toFilter, IList<Node> toUnfilter)
        {
            if (IsRoot == false)
            {
                if (IsGroup == false)
                {
                    Row row = Row;
                    bool filtered = !IsAddDataRow && filter != null && filter.IsFiltered(row);
                    if (!filtered && !IsAddDataRow && headerFilter != null)
                    {
                        filtered = headerFilter.IsFiltered(row);
                    }
                    if (Filtered && !filtered)
                    {
                        toUnfilter.Add(this);
                    }
                    if (!Filtered && filtered)
                    {
                        toFilter.Add(this);
                    }
                }
                else
                {
                    groups.Add(this);
                }
            }
            if (_children != null)
            {
                foreach (Node child in _children)
                {
                    Cysavan.Net.Ui.Header header = child.Header;
                    child.UpdateFilterRecursively2(filter, header != null ? header.impl.Filter : null, groups, toFilter, toUnfilter);
                }
            }
        }

        public void UpdateSortSnapshotRecursively()
        {
            if (IsRoot == false)
            {
                UpdateSortSnapshot();
            }
            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    node.UpdateSortSnapshotRecursively();
                }
            }
        }

        /// <summary>
        /// The sort for a container is chosen from its first child, then every child's container is
        /// sorted in turn.
        /// </summary>
        public void SortChildrenRecursively()
        {
            PrivateContext context = PrivateContext;
            if (context != null && _children != null && _children.Count > 0)
            {
                IList<SortInfo> sort = context.GetSort(_children[0]);
                if (sort != null)
                {
                    _children.Sort(sort, context.CustomSort);
                }
            }
            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    node.SortChildrenRecursively();
                }
            }
        }

        /// <summary>
        /// Appends all descendants in pre-order, this node excluded.
        /// </summary>
        private void CopyAllChildrenRecursively(ICollection<Node> list)
        {
            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    list.Add(node);
                    node.CopyAllChildrenRecursively(list);
                }
            }
        }

        /// <summary>
        /// Turns an add-data row into an ordinary row: the flag is cleared, the row undocked and
        /// then placed again by SafeUpdate.
        /// </summary>
        public void DropAddDataRowFlag()
        {
            _state &= ~State.AddDataRow & _state;
            Dock = RowDockStyle.None;
            SafeUpdate();
        }

        /// <summary>
        /// Flags the row, removes it from the referrer when a grid exists and moves it to the last
        /// child slot, which the add-data rules of SafeMoveChildWithDockingCheck keep inside the
        /// add-data block.
        /// </summary>
        public void SetAddDataRowFlag()
        {
            _state |= State.AddDataRow;
            PrivateContext context = PrivateContext;
            if (context != null && context.Grid != null)
            {
                context.RemoveNodeFromReferrer(this);
            }
            SafeMoveChildWithDockingCheck(_parent._children.Count - 1);
            SafeUpdate();
        }

        /// <summary>
        /// Add-data rows are left out of the referrer, but their children are still visited.
        /// </summary>
        public void AddToReferrerRecursively(PrivateContext referrer)
        {
            if (IsAddDataRow == false)
            {
                referrer.AddNodeToReferrer(this);
            }
            if (_children != null)
            {
                foreach (Node node in _children)
                {
                    node.AddToReferrerRecursively(referrer);
                }
            }
        }

        /// <summary>
        /// Only for a detached node: clears all cached tree state, sets the parent first so
        /// snapshots can reach the context, inserts through SafeAddToChildren and then re-attaches
        /// each former child, so every one passes through grouping, sorting and filtering again. A
        /// node that has a parent is left unchanged.
        /// </summary>
        internal void Attach(Node parent, int? index)
        {
            if (_parent == null)
            {
                NodeContainer oldChildren = _children;
                _children = null;
                _groupCache = null;
                _groupCollection = null;
                _index = -1;
                _cachedChildIndex = -1;
                _rowItem = null;
                _sortCache = null;
                _totalVisibleChildren = 0;
                _visibleChildren = 0;
                _parent = parent;
                UpdateSortSnapshot();
                UpdateGroupSnapshot();
                parent.SafeAddToChildren(this, index);
                if (oldChildren != null)
                {
                    foreach (Node child in oldChildren)
                    {
                        child._parent = null;
                        child.Attach(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Removal goes through the parent so events, rows and group bookkeeping are updated.
        /// </summary>
        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.SafeRemoveChild(this);
            }
        }

        /// <summary>
        /// Nodes are equal only when their keys match; each instance receives its own key at
        /// construction.
        /// </summary>
        public override bool Equals(object obj)
        {
            Node node = obj as Node;
            return node != null && node._key == _key;
        }

        public override int GetHashCode()
        {
            return _key.GetHashCode();
        }

        /// <summary>
        /// Example: a row N under group G under the root raises G's VisibleChildren and
        /// TotalVisibleChildren and only the root's TotalVisibleChildren.
        /// </summary>
        private void OnShowChild(Node node)
        {
            if (node._parent == this)
            {
                _visibleChildren++;
            }
            _totalVisibleChildren++;
            if (_parent != null)
            {
                _parent.OnShowChild(node);
            }
        }

        /// <summary>
        /// Mirrors OnShowChild, lowering the same counters on the same ancestors.
        /// </summary>
        private void OnHideChild(Node node)
        {
            if (node._parent == this)
            {
                _visibleChildren--;
            }
            _totalVisibleChildren--;
            if (_parent != null)
            {
                _parent.OnHideChild(node);
            }
        }

        /// <summary>
        /// Holds one GroupDataField per GroupInfo of a level, found by Id when the requested
        /// GroupInfo has one and by IndexId otherwise, with a linear scan.
        /// </summary>
        private class GroupsCache
        {
            private Cache[] _cache;

            public void BuildCache(IList<GroupInfo> groups, IDataAccessor accessor)
            {
                if (groups.Count > 0)
                {
                    _cache = new Cache[groups.Count];
                    for (int i = 0; i < groups.Count; i++)
                    {
                        GroupInfo groupInfo = groups[i];

                        IDataField field = accessor.SupportsIdentifiers ? accessor[groupInfo.Id] : accessor[groupInfo.IndexId];
                        _cache[i] = new Cache(groupInfo, new GroupDataField(field));
                    }
                }
                else
                {
                    _cache = null;
                }
            }

            public IDataField GetValue(GroupInfo groupInfo)
            {
                IDataField result = null;
                if (_cache != null)
                {
                    foreach (Cache cache in _cache)
                    {
                        if (groupInfo.Id != null)
                        {
                            if (Equals(groupInfo.Id, cache.Info.Id))
                            {
                                result = cache.Field;
                                break;
                            }
                        }
                        else if (Equals(groupInfo.IndexId, cache.Info.IndexId))
                        {
                            result = cache.Field;
                            break;
                        }
                    }
                }

                return result;
            }

            private struct Cache
            {
                private readonly GroupInfo _info;
                private readonly IDataField _field;

                public Cache(GroupInfo info, IDataField field)
                {
                    _info = info;
                    _field = field;
                }

                public GroupInfo Info
                {
                    get { return _info; }
                }

                public IDataField Field
                {
                    get { return _field; }
                }
            }
        }

        /// <summary>
        /// Maps each group's value to its group node for one parent. The key is the first field of
        /// the group's accessor; null cannot be a Dictionary key, so the null-valued group has its
        /// own slot, and adding a second group with the same non-null value throws from
        /// Dictionary.Add.
        /// </summary>
        private class GroupCollection
        {
            private Dictionary<object, Node> _groups;
            private Node _nullGroup;

            public void AddGroup(Node group)
            {
                if (_groups == null)
                {
                    _groups = new Dictionary<object, Node>();
                }

                IDataAccessor accessor = group.DataAccessor;
                IDataField field = null;
                foreach (IDataField item in accessor)
                {
                    field = item;
                    break;
                }
                object value = field != null ? field.Value : null;
                if (value != null)
                {
                    _groups.Add(value, group);
                }
                else
                {
                    _nullGroup = group;
                }
            }

            public void RemoveGroup(Node group)
            {
                if (_groups == null)
                {
                    _groups = new Dictionary<object, Node>();
                }

                IDataAccessor accessor = group.DataAccessor;
                IDataField field = null;
                foreach (IDataField item in accessor)
                {
                    field = item;
                    break;
                }
                object value = field != null ? field.Value : null;
                if (value != null)
                {
                    _groups.Remove(value);
                    if (_groups.Count == 0)
                    {
                        _groups = null;
                    }
                }
                else
                {
                    _nullGroup = null;
                }
            }

            public Node GetGroup(IDataField dataField)
            {
                object value = dataField != null ? dataField.Value : null;
                Node result;
                if (value != null && _groups != null)
                {
                    if (_groups.TryGetValue(value, out result))
                    {
                        return result;
                    }
                }
                // A null lookup value returns the null group; an unknown non-null value returns
                // null.
                return value == null ? _nullGroup : null;
            }

            public int Count
            {
                // Keyed groups plus the null group: two keyed groups and a null group count as 3.
                get { return (_groups != null ? _groups.Count : 0) + (_nullGroup == null ? 0 : 1); }
            }
        }

        /// <summary>
        /// Mirrors one IList as nodes under _parent. _children keeps one entry per list item in
        /// list order: the node made for it, or an EmptyNode placeholder when the item became a
        /// collection. ListChanged events from an IBindingList are replayed on the dispatcher's
        /// thread, and _version rises on each structural change so RowCollection enumerators can
        /// detect it.
        /// </summary>
        internal sealed class BindingListHandler : IDisposable
        {
            private readonly Node _parent;
            private readonly IList _list;
            private IList<Node> _children;
            private IDictionary<Node, int> _indexes;
            private Node _lastAddedNode;
            private IEditableObject _lastEditableObject;
            private int _version;

            public BindingListHandler(Node parent, IList list)
            {
                _parent = parent;
                _list = list;

                IBindingList bindingList = _list as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged += OnUnsafeListChanged;
                }
                CreateHierarchy();
            }

            /// <summary>
            /// Builds the node-to-index map on first use, keeping the first index when a node
            /// occurs twice; unknown or null nodes give -1. Inserts in the middle and most removals
            /// discard the map.
            /// </summary>
            public int GetNodeIndex(Node node)
            {
                if (_children != null && _indexes == null)
                {
                    _indexes = new Dictionary<Node, int>();
                    for (int i = 0; i < _children.Count; i++)
                    {
                        Node cachedNode = _children[i];
                        if (_indexes.ContainsKey(cachedNode) == false)
                        {
                            _indexes.Add(cachedNode, i);
                        }
                    }
                }

                int index;
                if (_indexes != null && node != null && _indexes.TryGetValue(node, out index))
                {
                    return index;
                }
                return -1;
            }

            public Node GetNode(int index)
            {
                // Placeholders and out-of-range indexes both come back as null.
                Node node = _children != null && index >= 0 && index < _children.Count ?
                    _children[index] : null;

                return node is EmptyNode ? null : node;
            }

            public IList<Row> BoundRows
            {
                get { return new RowCollection(this); }
            }

            public IList BoundList
            {
                get { return _list; }
            }

            public void Update()
            {
            }

            public void Dispose()
            {
                // Stops listening before removing the nodes it created.
                IBindingList bindingList = _list as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged -= OnUnsafeListChanged;
                }
                RemoveExistingHierarchy();
            }

            public Node LastAddedNode
            {
                get { return _lastAddedNode is EmptyNode ? null : _lastAddedNode; }
            }

            /// <summary>
            /// Read-only IList&lt;Row&gt; view over the handler's entries; placeholders appear as
            /// null rows and every mutating member throws NotSupportedException. It keeps the entry
            /// list it saw when created, so a later rebuild that replaces that list is not
            /// reflected.
            /// </summary>
            internal class RowCollection : IList<Row>
            {
                private readonly BindingListHandler _owner;
                private readonly IList<Node> _nodes;

                public RowCollection(BindingListHandler owner)
                {
                    _nodes = owner._children;
                    _owner = owner;
                }

                public IEnumerator<Row> GetEnumerator()
                {
                    return new Enumarator(this);
                }

                IEnumerator IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                public void Add(Row item)
                {
                    throw new NotSupportedException();
                }

                public void Clear()
                {
                    throw new NotSupportedException();
                }

                public bool Contains(Row item)
                {
                    return _nodes != null && item != null && _nodes.Contains(item.node);
                }

                /// <summary>
                /// Stops at the end of the array instead of throwing when the array is too short.
                /// </summary>
                public void CopyTo(Row[] array, int arrayIndex)
                {
                    if (_nodes != null)
                    {
                        for (int i = 0; i < _nodes.Count; i++)
                        {
                            if (arrayIndex + i >= array.Length)
                            {
                                break;
                            }
                            Node node = _nodes[i];
                            array[arrayIndex + i] = !(node is EmptyNode) ? node.Row : null;
                        }
                    }
                }

                public bool Remove(Row item)
                {
                    throw new NotSupportedException();
                }

                public int Count
                {
                    get { return _nodes != null ? _nodes.Count : 0; }
                }

                public bool IsReadOnly
                {
                    get { return true; }
                }

                public int IndexOf(Row item)
                {
                    return _nodes != null && item != null ? _nodes.IndexOf(item.node) : -1;
                }

                public void Insert(int index, Row item)
                {
                    throw new NotSupportedException();
                }

                public void RemoveAt(int index)
                {
                    throw new NotSupportedException();
                }

                public Row this[int index]
                {
                    get
                    {
                        Node node = _nodes != null && index >= 0 && index < _nodes.Count ?
                            _nodes[index] : null;

                        return node == null || node is EmptyNode ? null : node.Row;
                    }
                    set
                    {
                        throw new NotSupportedException();
                    }
                }

                /// <summary>
                /// Takes the handler's version when created; reading Current after a structural
                /// change throws a collection-changed error, while MoveNext does not check.
                /// </summary>
                private class Enumarator : IEnumerator<Row>
                {
                    private readonly RowCollection _owner;
                    private readonly int _version;
                    private readonly IEnumerator<Node> _enumerator;

                    public Enumarator(RowCollection owner)
                    {
                        _owner = owner;
                        _enumerator = owner._nodes != null ? owner._nodes.GetEnumerator() : null;
                        _version = owner._owner._version;
                    }

                    public void Dispose()
                    {
                        if (_enumerator != null)
                        {
                            _enumerator.Dispose();
                        }
                    }

                    public bool MoveNext()
                    {
                        return _enumerator != null && _enumerator.MoveNext();
                    }

                    public void Reset()
                    {
                        if (_enumerator != null)
                        {
                            _enumerator.Reset();
                        }
                    }

                    public Row Current
                    {
                        get
                        {
                            if (_version != _owner._owner._version)
                            {
                                ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
                            }
                            Node node = _enumerator != null ? _enumerator.Current : null;
                            return (node == null || node is EmptyNode) ? null : node.Row;
                        }
                    }

                    object IEnumerator.Current
                    {
                        get { return Current; }
                    }
                }
            }

            /// <summary>
            /// Walks entries last to first: nodes still directly under _parent are removed from the
            /// tree and placeholders unbind their collection; then the entries and index map are
            /// cleared.
            /// </summary>
            private void RemoveExistingHierarchy()
            {
                if (_children != null)
                {
                    _version++;
                    for (int i = _children.Count - 1; i >= 0; i--)
                    {
                        Node node = _children[i];
                        if (node.Parent == _parent)
                        {
                            _parent.SafeRemoveChild(node);
                        }
                        else if (node is EmptyNode)
                        {
                            _parent.SafeRemoveCollection((EmptyNode) node);
                        }
                    }
                    _children = null;
                }
                _indexes = null;
            }

            /// <summary>
            /// Adds one entry per list item, appended in list order.
            /// </summary>
            private void CreateHierarchy()
            {
                foreach (object value in _list)
                {
                    AddNewObject(value, _children != null ? _children.Count : 0);
                }
            }

            /// <summary>
            /// Creates the node for one item through AddChild, so RowAdding handlers may replace
            /// the item, make it a collection or skip it. The entry is inserted at index when
            /// inside the list, otherwise appended; items without an accessor or skipped by a
            /// handler get no entry. The node's tree position comes from AddChild, not from index.
            /// </summary>
            private Node AddNewObject(object value, int index)
            {
                Node result = null;
                IDataAccessor dataObjectAccessor = DataHelper.SelectAccessor(value);
                if (dataObjectAccessor != null)
                {
                    _version++;
                    Node fakeNode;
                    result = _parent.AddChild(null, dataObjectAccessor, out fakeNode);
                    result = result ?? fakeNode; 
                    if (result != null)
                    {
                        if (_children == null)
                        {
                            _children = new List<Node>();
                        }
                        // A middle insert shifts later entries, so the index map is discarded; an
                        // append just adds one mapping.
                        if (index >= 0 && index < _children.Count)
                        {
                            _children.Insert(index, result);
                            _indexes = null;
                        }
                        else
                        {
                            _children.Add(result);
                            if (_indexes != null)
                            {
                                _indexes.Add(result, _children.Count - 1);
                            }
                        }
                    }
                }
                return result;
            }

            private void OnSafeListChanged(object sender, ListChangedEventArgs e)
            {
                IBindingList updatedList = sender as IBindingList;
                if (updatedList != null)
                {
                    switch (e.ListChangedType)
                    {
                        case ListChangedType.ItemAdded:
                            _version++;
                            object addedItem = e.NewIndex >= 0 && e.NewIndex < updatedList.Count ? updatedList[e.NewIndex] : null;
                            IEditableObject editableObject = addedItem as IEditableObject;

                            // If the added item is the same IEditableObject as the previous add,
                            // the node made for that earlier add is removed first, so the item
                            // ends up with one node.
                            if (_lastEditableObject != null && _lastEditableObject == editableObject)
                            {
                                if (_lastAddedNode != null && _lastAddedNode.Parent != null)
                                {
                                    _lastAddedNode.Parent.RemoveChild(_lastAddedNode);
                                }
                                _lastAddedNode = null;
                                _lastEditableObject = null;
                            }
                            _lastEditableObject = editableObject;
                            _lastAddedNode = AddNewObject(addedItem, e.NewIndex);

                            if (_parent.IsRoot == false && _parent.Visible)
                            {
                                _parent.Row.Invalidate();
                            }
                            Grid grid = _parent != null && _parent.PrivateContext != null ? _parent.PrivateContext.Grid : null;
                            if (grid != null)
                            {
                                grid.impl.UpdateCurrent();
                            }
                            break;
                        case ListChangedType.ItemDeleted:
                            _version++;
                            // Removing the last entry keeps the map minus that node; any other
                            // removal shifts indexes and discards it.
                            if (_children != null && e.NewIndex >= 0 && e.NewIndex < _children.Count)
                            {
                                Node node = _children[e.NewIndex];
                                _children.RemoveAt(e.NewIndex);
                                if (_indexes != null)
                                {
                                    if (_children.Count == e.NewIndex && node != null)
                                    {
                                        _indexes.Remove(node);
                                    }
                                    else
                                    {
                                        _indexes = null;
                                    }
                                }
                                // Only nodes still directly under the handler's parent leave the
                                // tree; placeholders unbind their collection instead.
                                if (node != null && node.Parent == _parent)
                                {
                                    _parent.SafeRemoveChild(node);
                                }
                                else if (node is EmptyNode)
                                {
                                    _parent.SafeRemoveCollection((EmptyNode)node);
                                }
                            }
                            if (_parent.IsRoot == false && _parent.Visible)
                            {
                                _parent.Row.Invalidate();
                            }
                            grid = _parent != null && _parent.PrivateContext != null ? _parent.PrivateContext.Grid : null;
                            if (grid != null)
                            {
                                grid.impl.UpdateCurrent();
                            }
                            break;
                        case ListChangedType.ItemMoved:
                            _version++;
                            // The entry moves with its item; the nodes' order in the tree is left
                            // as it is.
                            _indexes = null;
                            if (_children != null &&
                                e.OldIndex >= 0 && e.OldIndex < _children.Count &&
                                e.NewIndex >= 0 && e.NewIndex < _children.Count &&
                                e.OldIndex != e.NewIndex)
                            {
                                Node node = _children[e.OldIndex];
                                _children.RemoveAt(e.OldIndex);
                                _children.Insert(e.NewIndex, node);
                            }
                            if (_parent.IsRoot == false && _parent.Visible)
                            {
                                _parent.Row.Invalidate();
                            }
                            grid = _parent != null && _parent.PrivateContext != null ? _parent.PrivateContext.Grid : null;
                            if (grid != null)
                            {
                                grid.impl.UpdateCurrent();
                            }
                            break;
                        case ListChangedType.ItemChanged:
                        case ListChangedType.PropertyDescriptorAdded:
                        case ListChangedType.PropertyDescriptorDeleted:
                        case ListChangedType.PropertyDescriptorChanged:
                            if (_children != null && e.NewIndex >= 0 && e.NewIndex < _children.Count)
                            {
                                Node changedNode = _children[e.NewIndex];
                                if (changedNode != null)
                                {
                                    object newValue = updatedList[e.NewIndex];
                                    // Value types and strings get a new accessor built from the
                                    // new item; other items keep theirs. Either way the node is
                                    // refreshed without highlighting.
                                    if (newValue is ValueType || newValue is string)
                                    {
                                        changedNode.DataAccessor = DataHelper.SelectAccessor(newValue);
                                    }
                                    changedNode.Update(null, false);
                                }
                            }
                            break;
                        case ListChangedType.Reset:
                            _version++;
                            // The whole mirror is rebuilt from the list's current content.
                            RemoveExistingHierarchy();
                            CreateHierarchy();

                            if (_parent.IsRoot == false && _parent.Visible)
                            {
                                _parent.Row.Invalidate();
                            }
                            grid = _parent != null && _parent.PrivateContext != null ? _parent.PrivateContext.Grid : null;
                            if (grid != null)
                            {
                                grid.impl.UpdateCurrent();
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// ListChanged may come from a thread other than the dispatcher's, so the handling is
            /// marshalled synchronously when required.
            /// </summary>
            private void OnUnsafeListChanged(object sender, ListChangedEventArgs e)
            {
                if (_parent.Dispatcher != null && _parent.Dispatcher.SynchronizationRequired)
                {
                    _parent.Dispatcher.SyncDispatch(new ListChangedTask(this, sender, e));
                }
                else
                {
                    ListChangedTask.Execute(this, sender, e);
                }
            }

            private sealed class ListChangedTask : ITask
            {
                private readonly BindingListHandler _owner;
                private readonly object _sender;
                private readonly ListChangedEventArgs _e;

                public ListChangedTask(BindingListHandler owner, object sender, ListChangedEventArgs e)
                {
                    _owner = owner;
                    _sender = sender;
                    _e = e;
                }

                public void Execute()
                {
                    Execute(_owner, _sender, _e);
                }

                public static void Execute(BindingListHandler node, object sender, ListChangedEventArgs e)
                {
                    node.OnSafeListChanged(sender, e);
                }
            }
        }

        private class GetDataSourceTask : ITask
        {
            private readonly Node _node;
            private object _dataSource;

            public GetDataSourceTask(Node node)
            {
                _node = node;
            }

            /// <summary>
            /// The data source is answered by the child container; a node without children has
            /// none.
            /// </summary>
            public static object Execute(Node node)
            {
                if (node._children == null)
                {
                    return null;
                }

                return node._children.GetDataSource(node);
            }

            public object DataSource
            {
                get { return _dataSource; }
            }

            public void Execute()
            {
                _dataSource = Execute(_node);
            }
        }

        private class SetDataSourceTask : ITask
        {
            private readonly Node _node;
            private readonly object _dataSource;
            private Exception _exception;

            public SetDataSourceTask(Node node, object dataSource)
            {
                _node = node;
                _dataSource = dataSource;
            }

            public Exception Exception
            {
                get { return _exception; }
            }

            public void Execute()
            {
                _exception = Execute(_node, _dataSource);
            }

            /// <summary>
            /// An IList is bound with the node itself as the key, the same key the null branch
            /// unbinds; a non-list value yields an ArgumentException that the caller rethrows.
            /// </summary>
            public static Exception Execute(Node node, object dataSource)
            {
                if (dataSource != null)
                {
                    IList collection = dataSource as IList;
                    if (collection != null)
                    {
                        if (node._children == null)
                        {
                            node._children = new NodeContainer();
                        }
                        node._children.AddBindingList(node, node, collection);
                    }
                    else
                    {
                        return new ArgumentException("Value should be of the IList type");
                    }
                }
                else if (node._children != null)
                {
                    node._children.RemoveBindingList(node);
                }

                return null;
            }
        }

        private sealed class AddToChildrenTask : ITask
        {
            private readonly IDataAccessor _childAccessor;
            private readonly Node _parent;
            private readonly int? _where;

            private Node _result;
            private Node _fakeNode;

            public AddToChildrenTask(Node parent, IDataAccessor childAccessor, int? where)
            {
                _parent = parent;
                _childAccessor = childAccessor;
                _where = where;
            }

            public Node Result
            {
                get { return _result; }
            }

            public Node FakeNode
            {
                get { return _fakeNode; }
            }

            public void Execute()
            {
                _result = Execute(_parent, _childAccessor, _where, out _fakeNode);
            }

            /// <summary>
            /// RowAdding handlers may change the value and insertion type. AsCollection binds the
            /// value as a list and returns no node, Skip returns nothing, and AsChild with a
            /// replaced value gets a new accessor. Hierarchical fields produce a HierarchicalNode
            /// unless the grid disables them. A rejected insert disposes the node, releasing its
            /// FieldChanged subscription; AsChildAndCollection also binds the value as a list under
            /// the new node.
            /// </summary>
            public static Node Execute(Node parent, IDataAccessor childAccessor, int? where, out Node fakeNode)
            {
                fakeNode = null;
                Node result = null;
                if (parent != null)
                {
                    Grid grid = parent.PrivateContext != null ? parent.PrivateContext.Grid : null;
                    object newNodeValue = childAccessor.DataObject;
                    InsertionType newNodeInsertionType = InsertionType.AsChild;
                    if (grid != null && newNodeValue != null)
                    {
                        grid.impl.FireRowAdding(parent.IsRoot == false ? parent.Row : null, ref newNodeValue,
                                                ref newNodeInsertionType);
                        switch (newNodeInsertionType)
                        {
                            case InsertionType.AsCollection:
                                IList data = newNodeValue as IList;
                                // A replacement value that is not a list is refused.
                                if (newNodeValue != null && data == null)
                                {
                                    return null;
                                }
                                fakeNode = parent.SafeAddCollection(data);
                                return null;
                            case InsertionType.AsChild:
                                if (newNodeValue != null && newNodeValue != childAccessor.DataObject)
                                {
                                    childAccessor = DataHelper.SelectAccessor(newNodeValue);
                                }
                                break;
                            case InsertionType.Skip:
                                return null;
                        }
                    }
                    if (grid != null && grid.Hierarchy.EnableHierarchicalFields == false)
                    {
                        result = new Node(parent, childAccessor);
                    }
                    if (result == null)
                    {
                        IList<IDataField> hierarchyFields = childAccessor.HierarchicalFields;
                        result = hierarchyFields == null || hierarchyFields.Count == 0 ? 
                            new Node(parent, childAccessor) :
                            new HierarchicalNode(parent, childAccessor, hierarchyFields);
                    }

                    if (parent.SafeAddToChildren(result, where) == false)
                    {
                        result.Dispose();
                        result = null;
                    }
                    else if (object.Equals(InsertionType.AsChildAndCollection, newNodeInsertionType))
                    {
                        IList data = newNodeValue as IList;
                        if (newNodeValue != null && data != null)
                        {
                            fakeNode = result.SafeAddCollection(data);
                        }
                    }
                }
                return result;
            }
        }

        private sealed class PropertyIdChangedTask : ITask
        {
            private readonly IDataField _field;
            private readonly Node _node;
            private readonly bool _highlightRow;

            public PropertyIdChangedTask(Node node, IDataField field, bool highlightRow)
            {
                _node = node;
                _field = field;
                _highlightRow = highlightRow;
            }

            public void Execute()
            {
                Execute(_node, _field, _highlightRow);
            }

            /// <summary>
            /// Repositions the node and calls the field hook, then with a grid either repaints, and
            /// optionally highlights, the cell for the field and fires RowUpdated with it, or, with
            /// no field, highlights every visible column when asked, fires RowUpdated with null and
            /// repaints the row.
            /// </summary>
            public static void Execute(Node node, IDataField field, bool highlightRow)
            {
                node.SafeUpdate();

                node.OnFieldUpdated(field);

                PrivateContext context = node.PrivateContext;
                Row row = context != null && context.Grid != null ? node.Row : null;
                if (field != null && row != null)
                {
                    Cell cell = field.DataAccessor.SupportsIdentifiers ? row[field.Id] : row[field.Index];
                    if (cell != null)
                    {
                        cell.Invalidate();
                        if (context.Grid.Highlighting.Enabled)
                        {
                            cell.Highlight(node.Row.Grid.Highlighting.Interval, node.Row.Grid.Highlighting.Color);
                        }
                    }
                    context.Grid.impl.FireRowUpdated(node.Row, field);
                }
                else if (row != null)
                {
                    if (highlightRow && context.Grid.Highlighting.Enabled)
                    {
                        Cysavan.Net.Ui.Header header = row.Header;
                        if (header != null)
                        {
                            foreach (Column column in header.VisibleColumns)
                            {
                                Cell cell = row[column];
                                if (cell != null)
                                {
                                    cell.Highlight(node.Row.Grid.Highlighting.Interval, node.Row.Grid.Highlighting.Color);
                                }
                            }
                        }
                    }
                    context.Grid.impl.FireRowUpdated(node.Row, null);
                    row.Invalidate();
                }
            }
        }

        private sealed class NewHeightTask : ITask
        {
            private readonly Node node;
            private readonly int newHeight;

            public NewHeightTask(Node node, int newHeight)
            {
                this.node = node;
                this.newHeight = newHeight;
            }

            public void Execute()
            {
                Execute(node, newHeight);
            }

            /// <summary>
            /// The equality test uses the requested value and clamping to RowMinimalHeight comes
            /// after. Example: with a minimum of 10, setting 5 on a 20-pixel row stores 10 and
            /// reports 20 → 10.
            /// </summary>
            public static void Execute(Node node, int newHeight)
            {
                if (node._height != newHeight)
                {
                    int oldHeight = node._height;
                    newHeight = Math.Max(newHeight, Cysavan.Net.Ui.Preferences.Grid.RowMinimalHeight);
                    node._height = newHeight;

                    PrivateContext context = node.PrivateContext;
                    if (context != null && context.Grid != null)
                    {
                        context.Grid.impl.FireRowHeightChanged(node.Row);
                        context.FireRowHeightChanged(oldHeight, newHeight, node);
                    }
                }
            }
        }

        private sealed class RemoveFromChildrenTask : ITask
        {
            private readonly Node child;
            private readonly Node parent;
            private bool success;

            public RemoveFromChildrenTask(Node parent, Node child)
            {
                this.parent = parent;
                this.child = child;
            }

            public bool Success
            {
                get { return success; }
            }

            /// <summary>
            /// Runs the removal on the dispatcher's thread and keeps its result for the caller.
            /// </summary>
            public void Execute()
            {
                success = parent.SafeRemoveChild(child);
            }
        }

        private sealed class ClearTask : ITask
        {
            private readonly Node node;

            public ClearTask(Node node)
            {
                this.node = node;
            }

            public void Execute()
            {
                node.ClearInGuiThread();
            }
        }

        private sealed class UpdateSnapshotsTask : ITask
        {
            private readonly Node node;

            public UpdateSnapshotsTask(Node node)
            {
                this.node = node;
            }

            /// <summary>
            /// Takes the sort and group snapshots on the dispatcher's thread for the constructor.
            /// </summary>
            public void Execute()
            {
                node.UpdateSortSnapshot();
                node.UpdateGroupSnapshot();
            }
        }

        private sealed class GetTagTask : ITask
        {
            private readonly Node node;
            private object tag;

            public GetTagTask(Node node)
            {
                this.node = node;
            }

            /// <summary>
            /// Reads the tag from the grid's RowTags under the node's key; null without a grid.
            /// </summary>
            public static object Execute(Node node)
            {
                object t = null;
                PrivateContext context = node.PrivateContext;
                Grid grid = context != null ? context.Grid : null;
                if (grid != null)
                {
                    grid.impl.RowTags.GetValue(node._key, out t);
                }

                return t;
            }

            public object Tag
            {
                get { return tag; }
            }

            public void Execute()
            {
                tag = Execute(node);
            }
        }

        private sealed class SetTagTask : ITask
        {
            private readonly Node node;
            private readonly object tag;

            public SetTagTask(Node node, object tag)
            {
                this.node = node;
                this.tag = tag;
            }

            public static void Execute(Node node, object tag)
            {
                PrivateContext context = node.PrivateContext;
                Grid grid = context != null ? context.Grid : null;
                if (grid != null)
                {
                    if (tag == null)
                    {
                        grid.impl.RowTags.ResetValue(node._key);
                    }
                    else
                    {
                        grid.impl.RowTags.SetValue(node._key, tag);
                    }
                }
            }

            public void Execute()
            {
                Execute(node, tag);
            }
        }

        internal sealed class GetTooltipMessageTask : ITask
        {
            private readonly Cell _cell;
            private string _tooltipMessage;

            public GetTooltipMessageTask(Cell cell)
            {
                _cell = cell;
            }

            public string TooltipMessage
            {
                get { return _tooltipMessage; }
            }

            public void Execute()
            {
                _tooltipMessage = Execute(_cell);
            }

            /// <summary>
            /// Messages are stored per node and column key in the grid's tooltip table; null when
            /// the cell lacks a row, grid or column, tooltips are not set up, or no message is
            /// stored.
            /// </summary>
            public static string Execute(Cell cell)
            {
                if (cell._row != null && cell._row.Grid != null && cell._column != null &&
                    cell._row.Grid.impl._tooltips != null)
                {
                    string result;
                    if (cell._row.Grid.Tooltips._cellMessages.GetValue(KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key), out result))
                    {
                        return result;
                    }
                    return null;
                }
                return null;
            }
        }

        internal sealed class SetTooltipMessageTask : ITask
        {
            private readonly Cell _cell;
            private readonly string _tooltipMessage;

            public SetTooltipMessageTask(Cell cell, string tooltipMessage)
            {
                _cell = cell;
                _tooltipMessage = tooltipMessage;
            }

            public void Execute()
            {
                Execute(_cell, _tooltipMessage);
            }

            /// <summary>
            /// A null or empty message removes the entry; the cell is repainted either way once it
            /// has a row, grid and column.
            /// </summary>
            public static void Execute(Cell cell, string tooltipMessage)
            {
                if (cell._row != null && cell._row.Grid != null && cell._column != null)
                {
                    if (string.IsNullOrEmpty(tooltipMessage))
                    {
                        cell._row.Grid.Tooltips._cellMessages.ResetValue(KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key));
                    }
                    else
                    {
                        cell._row.Grid.Tooltips._cellMessages.SetValue(KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key), tooltipMessage);
                    }
                    cell.Invalidate();
                }
            }
        }

        internal sealed class GetChildIndexTask : ITask
        {
            private readonly Node node;
            private int index;

            public GetChildIndexTask(Node node)
            {
                this.node = node;
            }

            /// <summary>
            /// Reads ChildIndex on the dispatcher's thread for callers elsewhere.
            /// </summary>
            public static int Execute(Node node)
            {
                return node.ChildIndex;
            }

            public int Index
            {
                get { return index; }
            }

            public void Execute()
            {
                index = Execute(node);
            }
        }

        internal sealed class GetVisibleChildIndexTask : ITask
        {
            private readonly Node node;
            private int index;

            public GetVisibleChildIndexTask(Node node)
            {
                this.node = node;
            }

            /// <summary>
            /// Reads VisibleChildIndex on the dispatcher's thread for callers elsewhere.
            /// </summary>
            public static int Execute(Node node)
            {
                return node.VisibleChildIndex;
            }

            public int Index
            {
                get { return index; }
            }

            public void Execute()
            {
                index = Execute(node);
            }
        }

        internal sealed class GetDataSourceIndexTask : ITask
        {
            private readonly Node _node;
            private int _index;

            public GetDataSourceIndexTask(Node node)
            {
                _node = node;
            }

            /// <summary>
            /// Reads DataSourceIndex on the dispatcher's thread for callers elsewhere.
            /// </summary>
            public static int Execute(Node node)
            {
                return node.DataSourceIndex;
            }

            public int Index
            {
                get { return _index; }
            }

            public void Execute()
            {
                _index = Execute(_node);
            }
        }

        public enum NodeDockState : byte
        {
            NotDocked = 0,
            DockingUp,
            DockedUp,
            UndockingUp,
            DockingDown,
            DockedDown,
            UndockingDown
        }

        /// <summary>
        /// Packed per node in one ushort; dock0–dock2 together encode a NodeDockState as decoded by
        /// DockState, and every other member is a single flag.
        /// </summary>
        [Flags]
        public enum State : ushort
        {
            Initialized = 1,
            Disposed = 2,
            Filtered = 4,
            Expanded = 8,
            Selected = 16,
            Group = 32,
            Removing = 64,
            dock0 = 256,
            dock1 = 512,
            dock2 = 1024,
            AddDataRow = 2048,
            NonAdjustable = 4096
        }

        /// <summary>
        /// Unique per instance; used for equality, hashing and as the key for row tags and cell
        /// tooltips.
        /// </summary>
        internal readonly long _key;

        private IDataAccessor _dataAccessor;
        /// <summary>
        /// Null until the first child or bound list arrives, and set back to null once both are
        /// gone.
        /// </summary>
        private NodeContainer _children;
        private GroupsCache _groupCache;
        /// <summary>
        /// Group children of this node indexed by group value; dropped when the last group is
        /// removed.
        /// </summary>
        private GroupCollection _groupCollection;
        private Node _parent;
        /// <summary>
        /// Non-null exactly while the node is shown as a row.
        /// </summary>
        private RowItem _rowItem;
        internal ValueCache[] _sortCache;
        private State _state;
        /// <summary>
        /// Visible descendants at every depth, kept by OnShowChild and OnHideChild.
        /// </summary>
        private int _totalVisibleChildren;
        private int _visibleChildren;
        /// <summary>
        /// Starts at the preferred default row height; NewHeightTask keeps it at or above the
        /// minimal row height.
        /// </summary>
        private int _height;

        /// <summary>
        /// Read by IsFirstVisibleChild on the parent as a row position; reset to -1 when a node is
        /// re-parented or attached.
        /// </summary>
        internal int _index = -1;
        internal int _cachedChildIndex = -1;

        /// <summary>
        /// Shared counter behind _key, advanced only through Interlocked.Increment.
        /// </summary>
        private static long ClassKey;
    }
}
