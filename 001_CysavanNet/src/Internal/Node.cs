/*
 * Node is one entry in the grid's row tree. A root node holds the PrivateContext, and each child
 * wraps an IDataAccessor and reaches that context by walking up its parents. Show and Hide keep a
 * node's RowItem in the context's flat Rows list. They also keep the visibleChildren and
 * totalVisibleChildren counters of every ancestor in step, so a node's row and the rows of its
 * visible descendants form one block. Flags, including a three-bit dock encoding, live in one
 * NodeStates field. When the dispatcher reports SynchronizationRequired, each public mutator packs
 * its work into a nested ITask and runs it through the dispatcher; otherwise it does the work
 * directly. Adding, regrouping and re-sorting go through SafeAddToChildren, FindOrCreateGroup and
 * SafeUpdate, which use cached sort and group values taken from the accessor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// A grid row tree node. It owns its child container and any group nodes made under it, and it
    /// answers for where its own row sits in the visible Rows list.
    /// </summary>
    internal class Node : IDisposable
    {
        /// <summary>
        /// Unique per instance, taken from the shared counter at construction. Equals and
        /// GetHashCode use it, and it is the lookup key into the grid's ChildrenHeaders and RowTags
        /// stores, so those per-row values live outside the node.
        /// </summary>
        internal readonly long key;

        /// <summary>
        /// Shared counter for key; Interlocked.Increment makes concurrent constructions get
        /// distinct values, and the first node gets 1.
        /// </summary>
        private static long classKey;

        /// <summary>
        /// Read by IsFirstVisibleChild, which looks up the row at parent.Index + 1; -1 is its
        /// starting value.
        /// </summary>
        internal int Index = -1;
        internal int cachedChildIndex = -1;
        /// <summary>
        /// One ValueCache per sort entry returned by GetSort, filled by UpdateSortSnapshot from the
        /// accessor's current values; null when no sort applies to this node.
        /// </summary>
        internal ValueCache[] sortCache;

        private readonly IDataAccessor dataAccessor;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Set only by the root constructor; child nodes leave it null and resolve the context
        /// through PrivateContext, which walks to the root.
        /// </summary>
        private readonly PrivateContext privateContext;
        /// <summary>
        /// Null until the first child is inserted; SafeRemoveChild sets it back to null when the
        /// last child goes, so callers test for null rather than for an empty container.
        /// </summary>
        private NodeContainer children;
        /// <summary>
        /// Group values of this node for the groups configured at its Level, built by
        /// UpdateGroupSnapshot and read through GetGroupValue when FindOrCreateGroup places the
        /// node.
        /// </summary>
        private GroupsCache groupCache;
        /// <summary>
        /// Lookup from group value to the group child nodes created directly under this node;
        /// created on the first group and dropped when the last one is removed.
        /// </summary>
        private GroupCollection groupCollection;
        private Node parent;
        /// <summary>
        /// Non-null exactly while this node occupies a slot in the context's Rows list; Visible,
        /// RowIndex and Hide all depend on it.
        /// </summary>
        private RowItem rowItem;
        private NodeStates state;
        /// <summary>
        /// totalVisibleChildren counts every visible descendant at any depth, while visibleChildren
        /// counts only direct children; OnShowChild and OnHideChild keep both up to date.
        /// </summary>
        private int totalVisibleChildren = 0;
        private int visibleChildren = 0;
        private int height = 0;

        /// <summary>
        /// Root constructor: it throws on a null dispatcher but accepts a null privateContext, in
        /// which case PrivateContext is null for the whole tree. It takes no snapshots and
        /// subscribes to no field events, because a root has no accessor.
        /// </summary>
        public Node(PrivateContext privateContext, IDispatcher dispatcher)
        {
            // The key is drawn before the argument checks, so a construction that throws still
            // uses up one counter value.
            key = Interlocked.Increment(ref classKey);

            if (dispatcher is null)
            {
                throw new ArgumentNullException(BabelEncrypt.DecryptString("", 57889));
            }

            this.dispatcher = dispatcher;
            this.privateContext = privateContext;
            height = Preferences.Grid.RowDefaultHeight;
        }

        /// <summary>
        /// Child constructor: parent and accessor are stored first because Level and
        /// PrivateContext, which the snapshots need, are worked out through the parent. The node is
        /// not yet in the parent's children when the snapshots are taken.
        /// </summary>
        public Node(Node parent, IDataAccessor dataAccessor, IDispatcher dispatcher)
        {
            key = Interlocked.Increment(ref classKey);

            if (dataAccessor is null)
            {
                throw new ArgumentNullException(BabelEncrypt.DecryptString("", 57507));
            }

            if (dispatcher is null)
            {
                throw new ArgumentNullException(BabelEncrypt.DecryptString("", 57889));
            }

            this.dispatcher = dispatcher;
            this.parent = parent;
            this.dataAccessor = dataAccessor;
            height = Preferences.Grid.RowDefaultHeight;

            // When another thread must do the work, the sort and group snapshots are taken there
            // by a blocking UpdateSnapshotsTask; otherwise they are taken in place, in the same
            // order.
            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.SyncDispatch(new UpdateSnapshotsTask(this));
            }
            else
            {
                UpdateSortSnapshot();
                UpdateGroupSnapshot();
            }

            // The subscription is made last; Dispose removes it, which is why AddChild disposes a
            // child whose insertion failed.
            dataAccessor.FieldChanged += OnFieldChanged;
        }

        /// <summary>
        /// Runs its body at most once, guarded by the Disposed flag. It unregisters from
        /// ObjectReferrer, which AddChild registered, and unhooks FieldChanged. It does not detach
        /// the node from its parent or touch its children.
        /// </summary>
        public void Dispose()
        {
            if ((state & NodeStates.Disposed) == 0)
            {
                ObjectReferrer.Instance.RemoveObject(this);
                if (dataAccessor is not null)
                {
                    dataAccessor.FieldChanged -= OnFieldChanged;
                }
                state |= NodeStates.Disposed;
            }
        }

        /// <summary>
        /// Each field change on the accessor becomes an Update call, which queues or runs a
        /// PropertyIdChangedTask.
        /// </summary>
        private void OnFieldChanged(object sender, FieldChangedEventArgs e)
        {
            Update(e.Field);
        }

        /// <summary>
        /// A root has no accessor, so each read on it returns a new UnboundNodeAccessor over this
        /// node.
        /// </summary>
        public IDataAccessor DataAccessor
        {
            get
            {
                return dataAccessor ?? new UnboundNodeAccessor(this);
            }
        }

        /// <summary>
        /// The header that lays out this node is the one its parent picks for its children; the
        /// root has none.
        /// </summary>
        internal Header Header
        {
            get
            {
                if (parent is null)
                {
                    return null;
                }

                return parent.ChildrenHeader;
            }
        }

        public bool CanShowSubHeader
        {
            get
            {
                var header = ChildrenHeader;

                // The last test stops an inherited header from counting: ChildrenHeader can fall
                // back to an ancestor's header, and only a header whose Level is exactly one below
                // this node's may be drawn as its sub-header.
                return header is not null
                            &&
                        header.Visible
                            &&
                        header.Height > 0
                            &&
                        Visible
                            &&
                        VisibleChildren > 0
                            &&
                        header.Level == Level + 1;
            }
        }

        /// <summary>
        /// Lookup order: first a header stored for this node's key in the grid's ChildrenHeaders,
        /// then the HeaderCollection entry at Level + 1, then the parent's choice. For example, a
        /// top-level row has Level 0, so with two headers it gets HeaderCollection[1]; with one
        /// header it falls back to its parent, the root, whose Level of -1 gives index 0.
        /// </summary>
        internal Header ChildrenHeader
        {
            get
            {
                var privateContext = PrivateContext;

                if (privateContext is not null)
                {
                    var grid = privateContext.Grid;

                    if (grid is not null)
                    {
                        if (grid.impl.Rows.ChildrenHeaders.GetValue(key, out var header) && header is not null)
                        {
                            return header;
                        }
                    }

                    if (privateContext.HeaderCollection is not null)
                    {
                        var index = Level + 1;

                        if (index < privateContext.HeaderCollection.Count)
                        {
                            return privateContext.HeaderCollection[index];
                        }
                    }
                }

                // Reached also when there is no context; the root then yields null through the
                // null-conditional.
                return parent?.ChildrenHeader;
            }

            // Assigning null removes this node's stored header so the getter falls back to the
            // level-based lookup; a value is stored under key. This relies on the context having a
            // Grid.
            set
            {
                if (PrivateContext is not null)
                {
                    PrivateContext.Grid.impl.Rows.ChildrenHeaders.GetValue(key, out var header);

                    if (value is null)
                    {
                        PrivateContext.Grid.impl.Rows.ChildrenHeaders.ResetValue(key);
                    }
                    else
                    {
                        PrivateContext.Grid.impl.Rows.ChildrenHeaders.SetValue(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// -1 while hidden; otherwise the row's position is found by searching the Rows list, so
        /// the value can change whenever other rows are shown, hidden or moved.
        /// </summary>
        public int RowIndex
        {
            get
            {
                var privateContext = PrivateContext;

                return rowItem is null ? -1 : privateContext.Rows.Find(rowItem, privateContext);
            }
        }

        /// <summary>
        /// Only rows flagged FromDataSource have a data source index; any other row, or a row with
        /// no grid, gets -1.
        /// </summary>
        public int DataSourceIndex
        {
            get
            {
                var index = -1;

                if (IsFromDataSource)
                {
                    var privateContext = PrivateContext;

                    index = privateContext is null || privateContext.Grid is null
                                        ? -1 : privateContext.Grid.impl.GetDataRowIndex(this);
                }

                return index;
            }
        }

        public RowItem RowItem
        {
            get
            {
                return rowItem;
            }
        }

        public bool IsRoot
        {
            get
            {
                return parent is null;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return (state & NodeStates.Initialized) != 0;
            }
        }

        /// <summary>
        /// Group nodes add no depth for their children. The root is -1 and its data children are 0.
        /// A group node under the root is also 0, and a data row under that group is 0 + 0 = 0, so
        /// grouped and ungrouped rows share levels and therefore header lookups.
        /// </summary>
        public int Level
        {
            get
            {
                return parent is null ? -1 : parent.Level + (parent.IsGroup ? 0 : 1);
            }
        }

        /// <summary>
        /// Counts every ancestor, groups included; in the grouped example above, the data row has
        /// RealLevel 1 while its Level is 0.
        /// </summary>
        public int RealLevel
        {
            get
            {
                return parent is null ? -1 : parent.RealLevel + 1;
            }
        }

        /// <summary>
        /// Walks to the root on each call, so the cost grows with depth.
        /// </summary>
        public PrivateContext PrivateContext
        {
            get
            {
                return parent is null ? privateContext : parent.PrivateContext;
            }
        }

        public Node Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// A new Row wrapper is built on each read; it pairs this node with the context's Layout,
        /// or with null when there is no context.
        /// </summary>
        public Row Row
        {
            get
            {
                var pc = PrivateContext;
                return new Row(this, pc is null ? null : pc.Layout);
            }
        }

        /// <summary>
        /// Relies on rows being stored depth-first: the row right after this node's own row belongs
        /// to its first visible child, if that row's node has this node as its parent.
        /// </summary>
        public Node FirstVisibleChild
        {
            get
            {
                if (rowItem is null
                    || children is null
                    || visibleChildren <= 0)
                {
                    return null;
                }

                var privateContext = PrivateContext;

                if (privateContext is not null)
                {
                    var nextRowItem = privateContext.Rows.Find(RowIndex + 1);

                    if (nextRowItem is null || !ReferenceEquals(nextRowItem.Node.Parent, this))
                    {
                        return null;
                    }

                    return nextRowItem.Node;
                }

                return null;
            }
        }

        /// <summary>
        /// Requires this node to be shown and to have at least one visible direct child; the search
        /// itself is done by the Rows list.
        /// </summary>
        public Node LastVisibleChild
        {
            get
            {
                if (rowItem is null
                    || children is null
                    || visibleChildren <= 0)
                {
                    return null;
                }

                var privateContext = PrivateContext;

                return privateContext is null ? null : privateContext.Rows.FindLastVisibleChild(this);
            }
        }

        /// <summary>
        /// The root counts as visible even though it never gets a RowItem; every other node is
        /// visible only while it holds a row.
        /// </summary>
        public bool Visible
        {
            get
            {
                return parent is null || rowItem is not null;
            }
        }

        /// <summary>
        /// The root can never be filtered. Setting true hides the node together with its whole
        /// visible subtree. Setting false shows it again only when the parent is visible and
        /// expanded; otherwise the node comes back later, when the parent's Show reaches it.
        /// </summary>
        public bool Filtered
        {
            get
            {
                return parent is not null && (state & NodeStates.Filtered) != 0;
            }

            set
            {
                if (value && parent is not null)
                {
                    state |= NodeStates.Filtered;

                    if (Visible)
                    {
                        Hide();
                    }
                }
                else if (!value && parent is not null)
                {
                    state &= ~NodeStates.Filtered;

                    if (!Visible && parent.Visible && parent.Expanded)
                    {
                        Show();
                    }
                }
            }
        }

        /// <summary>
        /// Transitional states report the style they are heading to: docking states give the target
        /// side, and undocking states already report None.
        /// </summary>
        public RowDockStyle Dock
        {
            get
            {
                var dockState = DockState;

                switch (dockState)
                {
                    default:
                        return RowDockStyle.None;

                    case NodeDockState.UndockingUp:
                    case NodeDockState.UndockingDown:
                    case NodeDockState.NotDocked:
                        return RowDockStyle.None;

                    case NodeDockState.DockingUp:
                    case NodeDockState.DockedUp:
                        return RowDockStyle.Top;

                    case NodeDockState.DockingDown:
                    case NodeDockState.DockedDown:
                        return RowDockStyle.Bottom;
                }
            }

            // Changes are accepted only from the three settled states; while a node is in a
            // transitional state the assignment is ignored, as is assigning the style it already
            // has. Each step is followed by SafeUpdate, which moves the node and settles the
            // state. Switching Top to Bottom goes through UndockingUp then DockingDown, so the
            // node first leaves the top block and then joins the bottom one. On a node not yet
            // Initialized, SafeUpdate returns early and the transitional state remains.
            set
            {
                var dockState = DockState;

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
                            // The first SafeUpdate settles UndockingUp to NotDocked before
                            // DockingDown is set, so the second call starts from an undocked node.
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

        /// <summary>
        /// The three dock bits, read as a number, equal the NodeDockState value. For example, dock0
        /// | dock2 is binary 101, which is 5, DockedDown. The one unused pattern, all three bits
        /// set, falls to the default and reads as NotDocked.
        /// </summary>
        public NodeDockState DockState
        {
            get
            {
                var dockState = NodeDockState.NotDocked;

                switch (state & (NodeStates.dock0 | NodeStates.dock1 | NodeStates.dock2))
                {
                    default:

                        dockState = NodeDockState.NotDocked;

                        break;

                    case NodeStates.dock0:

                        dockState = NodeDockState.DockingUp;

                        break;

                    case NodeStates.dock1:

                        dockState = NodeDockState.DockedUp;

                        break;

                    case NodeStates.dock0 | NodeStates.dock1:

                        dockState = NodeDockState.UndockingUp;

                        break;

                    case NodeStates.dock2:

                        dockState = NodeDockState.DockingDown;

                        break;

                    case NodeStates.dock0 | NodeStates.dock2:

                        dockState = NodeDockState.DockedDown;

                        break;

                    case NodeStates.dock1 | NodeStates.dock2:

                        dockState = NodeDockState.UndockingDown;

                        break;
                }

                return dockState;
            }

            // Each case writes all three bits, so no bit of the previous state survives; the
            // pattern written is the same one the getter decodes.
            set
            {
                switch (value)
                {
                    case NodeDockState.NotDocked:

                        state &= ~(NodeStates.dock0 | NodeStates.dock1 | NodeStates.dock2);

                        break;

                    case NodeDockState.DockingUp:

                        state |= NodeStates.dock0;
                        state &= ~(NodeStates.dock1 | NodeStates.dock2);

                        break;

                    case NodeDockState.DockedUp:

                        state &= ~NodeStates.dock0;
                        state |= NodeStates.dock1;
                        state &= ~NodeStates.dock2;

                        break;

                    case NodeDockState.UndockingUp:

                        state |= NodeStates.dock0;
                        state |= NodeStates.dock1;
                        state &= ~NodeStates.dock2;

                        break;

                    case NodeDockState.DockingDown:

                        state &= ~(NodeStates.dock0 | NodeStates.dock1);
                        state |= NodeStates.dock2;

                        break;

                    case NodeDockState.DockedDown:

                        state |= NodeStates.dock0;
                        state &= ~NodeStates.dock1;
                        state |= NodeStates.dock2;

                        break;

                    case NodeDockState.UndockingDown:

                        state &= ~NodeStates.dock0;
                        state |= NodeStates.dock1;
                        state |= NodeStates.dock2;

                        break;
                }
            }
        }

        /// <summary>
        /// The root always reports expanded. Before changing the flag, the setter repaints the
        /// areas that show the change: the row itself, a one-pixel strip under a selected row, and
        /// the expander area left of the row. It then shows or hides the children and raises the
        /// expansion event.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return parent is null || ((state & NodeStates.Expanded) != 0);
            }

            set
            {
                // Repainting happens only on a real change and only when the row has a non-empty
                // on-screen rectangle in a live grid.
                if (value != Expanded)
                {
                    var grid = PrivateContext is null ? null : PrivateContext.Grid;

                    var rect = grid is not null && !grid.IsDisposed ? Row.Bounds : Rectangle.Empty;

                    if (grid is not null && rect.Width > 0 && rect.Height > 0)
                    {
                        Row.Invalidate();

                        if (Selected)
                        {
                            var selectedRect = rect;

                            // Gives a one-pixel strip along the row's last pixel line, from x 0 to
                            // the row's right edge. For example, a row at X 20, Y 40, 100 by 20
                            // becomes X 0, Width 120, Y 59, Height 1.
                            selectedRect.Width += selectedRect.X;
                            selectedRect.X = 0;
                            selectedRect.Y = selectedRect.Bottom - 1;
                            selectedRect.Height = 1;

                            grid.Invalidate(selectedRect);
                        }

                        var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                        var expanderRect = rect;

                        // Spans from the right edge of the row selector to the row's left edge,
                        // where the expander glyph sits. With a selector 15 wide and a row at X
                        // 40, this is X 15, Width 25; it is skipped when the row starts at or left
                        // of the selector.
                        expanderRect.Width = rect.X - selectorWidth;
                        expanderRect.X = selectorWidth;

                        if (expanderRect.Width > 0)
                        {
                            grid.Invalidate(expanderRect);
                        }
                    }
                }

                // Expanding. The root and collapsing are handled by the other branch or ignored.
                if (value && parent is not null)
                {
                    var privateContext = PrivateContext;

                    // Both values are taken before the flag is set, so the event fires only on a
                    // real change.
                    var fireExpandEvent = !(value == Expanded);
                    var wasCollapsed = !Expanded;

                    state |= NodeStates.Expanded;

                    // Reduces to "hidden, or just expanded". Show on a node that is already
                    // visible still walks its children, which is how they get rows; a node that
                    // was already expanded is left alone.
                    if (!Visible || (Visible
                                && wasCollapsed != false))
                    {
                        if (!Filtered && parent.Visible && parent.Expanded)
                        {
                            Show();

                            // Once the children are shown, the first child's header is repainted
                            // so the sub-header drawn above it appears.
                            var firstChild = FirstVisibleChild;

                            if (firstChild is not null)
                            {
                                firstChild.Row.InvalidateHeader();
                            }
                        }
                    }

                    if (fireExpandEvent && privateContext is not null
                                        && privateContext.RowCollection.Grid is not null)
                    {
                        privateContext.RowCollection.Grid.impl.FireRowExpansionChanged(
                                                                                    new Row(this, PrivateContext.Layout));
                    }
                }
                else if (!value && parent is not null)
                {
                    // Collapsing: the flag is cleared first so that no later Show reaches the
                    // children.
                    var privateContext = PrivateContext;

                    var fireExpandEvent = !(value == Expanded);

                    state &= ~NodeStates.Expanded;

                    // Hiding each direct child removes that child's row and its visible
                    // descendants as one block; the node's own row stays.
                    if (Visible && children is not null)
                    {
                        foreach (var child in children)
                        {
                            child.Hide();
                        }
                    }

                    if (fireExpandEvent && privateContext is not null
                                        && privateContext.RowCollection.Grid is not null)
                    {
                        privateContext.RowCollection.Grid.impl.FireRowExpansionChanged(
                                                                                    new Row(this, PrivateContext.Layout));
                    }
                }
            }
        }

        /// <summary>
        /// Selecting is refused when the grid has selection turned off, or when only single
        /// selection is allowed and any row is already selected, including this one. Deselecting
        /// has no such checks. The grid bookkeeping, repaint and event run only on a real change
        /// and only when a grid exists; otherwise just the flag changes.
        /// </summary>
        public bool Selected
        {
            get
            {
                return (state & NodeStates.Selected) != 0;
            }

            set
            {
                if (value)
                {
                    var privateContext = PrivateContext;

                    var grid = privateContext is null ? null : privateContext.Grid;

                    if (grid is not null)
                    {
                        // Without a grid there is nothing to check, so the flag is set without
                        // these limits.
                        if (!grid.Selection.Enabled)
                        {
                            return;
                        }

                        if (!grid.Selection.MultipleEnabled && grid.impl.Selection.Count >= 1)
                        {
                            return;
                        }
                    }

                    var fireChangeSelectionEvent = !(value == Selected);

                    state |= NodeStates.Selected;

                    if (fireChangeSelectionEvent
                        && privateContext is not null
                        && privateContext.RowCollection.Grid is not null)
                    {
                        UpdateSelection();
                        InvalidateSelection();

                        privateContext.RowCollection.Grid.impl.FireSelectionChanged(
                                                                                new Row(this, PrivateContext.Layout));
                    }
                }
                else
                {
                    var privateContext = PrivateContext;

                    var fireChangeSelectionEvent = !(value == Selected);

                    state &= ~NodeStates.Selected;

                    if (fireChangeSelectionEvent
                        && privateContext is not null
                        && privateContext.RowCollection.Grid is not null)
                    {
                        UpdateSelection();
                        InvalidateSelection();

                        privateContext.RowCollection.Grid.impl.FireSelectionChanged(
                                                                                new Row(this, PrivateContext.Layout));
                    }
                }
            }
        }

        /// <summary>
        /// Repaints this row and, where a neighbouring row is also selected, the band between the
        /// two rows, so a run of selected rows redraws at its new edge. For example, a previous row
        /// with its top at 40 above a current row with its top at 60 gives a band with Y 40 and
        /// Height 20, from the selector's right edge across the client area.
        /// </summary>
        private void InvalidateSelection()
        {
            var privateContext = PrivateContext;

            var grid = privateContext is null ? null : privateContext.Grid;

            if (Visible && grid is not null)
            {
                var currentRow = Row;

                currentRow.Invalidate();

                // Neighbours are found by row index in the context, so only the rows directly
                // above and below on screen are considered.
                var previousNode = privateContext.Find(RowIndex - 1);

                if (previousNode is not null && previousNode.Selected)
                {
                    var previousRow = previousNode.Row;

                    var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                    var topRect = grid.ClientRectangle;

                    topRect.Width -= selectorWidth;
                    topRect.X = selectorWidth;
                    topRect.Y = previousRow.Bounds.Top;
                    topRect.Height = currentRow.Bounds.Top - previousRow.Bounds.Top;

                    if (topRect.Height > 0
                        && topRect.Width > 0)
                    {
                        grid.Invalidate(topRect);
                    }
                }

                var nextNode = privateContext.Find(RowIndex + 1);

                if (nextNode is not null && nextNode.Selected)
                {
                    var nextRow = nextNode.Row;

                    var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                    // Mirrors the top band: it spans from this row's bottom to the next row's
                    // bottom.
                    var bottomRect = grid.ClientRectangle;

                    bottomRect.Width -= selectorWidth;
                    bottomRect.X = selectorWidth;
                    bottomRect.Y = currentRow.Bounds.Bottom;
                    bottomRect.Height = nextRow.Bounds.Bottom - currentRow.Bounds.Bottom;

                    if (bottomRect.Height > 0
                        && bottomRect.Width > 0)
                    {
                        grid.Invalidate(bottomRect);
                    }
                }
            }
        }

        /// <summary>
        /// The grid keeps its own record of selected rows; this tells it to bring that record in
        /// line with this node's flag.
        /// </summary>
        public void UpdateSelection()
        {
            var privateContext = PrivateContext;

            var grid = privateContext is null ? null : privateContext.Grid;

            if (grid is not null)
            {
                grid.impl.UpdateSelection(this);
            }
        }

        public bool IsGroup
        {
            get
            {
                return (state & NodeStates.Group) != 0;
            }
        }

        public bool IsRemoving
        {
            get
            {
                return (state & NodeStates.Removing) != 0;
            }
        }

        public bool IsFromDataSource
        {
            get
            {
                return (state & NodeStates.FromDataSource) != 0;
            }
        }

        public bool IsAddDataRow
        {
            get
            {
                return (state & NodeStates.AddDataRow) != 0;
            }
        }

        public int ChildrenCount
        {
            get
            {
                return children is null ? 0 : children.Count;
            }
        }

        public int VisibleChildren
        {
            get
            {
                return visibleChildren;
            }
        }

        public int TotalVisibleChildren
        {
            get
            {
                return totalVisibleChildren;
            }
        }

        /// <summary>
        /// Looks at the row just past parent.Index and checks whether it holds this node, using
        /// Equals, which compares keys.
        /// </summary>
        public bool IsFirstVisibleChild
        {
            get
            {
                if (rowItem is not null && parent is not null)
                {
                    var privateContext = PrivateContext;

                    if (privateContext is not null)
                    {
                        // Index is the field read here; RowIndex is not.
                        var parentNextRowItem = privateContext.Rows.Find(parent.Index + 1);

                        if (parentNextRowItem is not null && parentNextRowItem.Node.Equals(this))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Without a sort for this node, a plain search of the parent's container is used; with a
        /// sort, the container's sorted lookup is used. The root gives -1.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                var privateContext = PrivateContext;

                if (parent is not null && privateContext is not null)
                {
                    var sorts = privateContext.GetSort(this);

                    if (sorts is null)
                    {
                        return parent.children.Find(this);
                    }
                    else
                    {
                        return parent.children.FindIndexInSortedContainer(sorts, this);
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Position among the parent's unfiltered children. It counts filtered siblings that come
        /// before this node and subtracts them from this node's container index. Hidden nodes and
        /// the root give -1.
        /// </summary>
        public int VisibleChildIndex
        {
            get
            {
                var visibleChildIndex = -1;

                if (Visible)
                {
                    var parent = Parent;

                    if (parent is not null)
                    {
                        // Scanning stops at this node, or earlier through the shortcut below.
                        var filteredChildren = 0;
                        var i = 0;

                        for (; i < parent.ChildrenCount; i++)
                        {
                            if (!parent.NodeContainer[i].Filtered)
                            {
                                if (parent.NodeContainer[i] == this)
                                {
                                    break;
                                }
                                else if (!((parent.VisibleChildren + filteredChildren) != parent.ChildrenCount))
                                {
                                    // Reached once VisibleChildren plus the filtered siblings seen
                                    // so far equals ChildrenCount, meaning no filtered sibling
                                    // lies ahead. The answer is then ChildIndex minus that count.
                                    // For example, with five children, child 1 filtered and
                                    // VisibleChildren 4, the scan reaches i = 2 with one filtered
                                    // sibling seen, 4 + 1 = 5 holds, and a node at ChildIndex 3
                                    // gets 3 - 1 = 2.
                                    i = ChildIndex;

                                    break;
                                }
                            }
                            else
                            {
                                filteredChildren++;
                            }
                        }

                        // Without the shortcut, i is this node's container index and the same
                        // subtraction applies.
                        visibleChildIndex = i - filteredChildren;
                    }
                }

                return visibleChildIndex;
            }

            // The target is given as a visible position. It is turned into the container index of
            // the visible row now there, and the move is then limited by the docking rules. The
            // move's result is not returned, and a position with no row does nothing.
            set
            {
                var visibleChildren = new Row.VisibleRowCollection(Parent);

                var toRow = visibleChildren[value];

                if (toRow is not null)
                {
                    var toChildIndex = toRow.ChildIndex;

                    SafeMoveChildWithDockingCheck(toChildIndex);
                }
            }
        }

        /// <summary>
        /// The write is routed through the dispatcher like other mutators; NewHeightTask does
        /// nothing when the height is unchanged.
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }

            set
            {
                if (dispatcher.SynchronizationRequired)
                {
                    dispatcher.SyncDispatch(new NewHeightTask(this, value));
                }
                else
                {
                    NewHeightTask.Execute(this, value);
                }
            }
        }

        internal NodeContainer NodeContainer
        {
            get
            {
                return children;
            }
        }

        public IDispatcher Dispatcher
        {
            get
            {
                return dispatcher;
            }
        }

        /// <summary>
        /// The tag is kept in the grid's RowTags under key, not in the node. Without a grid, reads
        /// give null and writes are dropped.
        /// </summary>
        public object Tag
        {
            get
            {
                if (dispatcher is not null && dispatcher.SynchronizationRequired)
                {
                    var task = new GetTagTask(this);

                    dispatcher.SyncDispatch(task);

                    return task.Tag;
                }
                else
                {
                    return GetTagTask.Execute(this);
                }
            }

            set
            {
                if (dispatcher is not null && dispatcher.SynchronizationRequired)
                {
                    dispatcher.SyncDispatch(new SetTagTask(this, value));
                }
                else
                {
                    SetTagTask.Execute(this, value);
                }
            }
        }

        /// <summary>
        /// Throws on a null accessor and returns null when the insert fails. A header is generated
        /// only when AutoGenerate is on and the grid has exactly as many headers as the new row's
        /// Level. For example, the first top-level row, Level 0, in a grid with no headers gets a
        /// header built from its accessor, and its columns are auto-sized.
        /// </summary>
        public Row AddRow(IDataAccessor dataObjectAccessor)
        {
            if (dataObjectAccessor is null)
            {
                throw new ArgumentNullException(BabelEncrypt.DecryptString("", 59881));
            }

            var node = AddChild(dataObjectAccessor);

            var row = node is null ? null : node.Row;

            var privateContext = PrivateContext;

            var grid = privateContext is null ? null : privateContext.Grid;

            if (row is not null && grid is not null && grid.Headers.Count == row.Level && grid.Headers.AutoGenerate)
            {
                var header = Header.FromDataAccessor(dataObjectAccessor);

                grid.Headers.Add(header);

                header.AdjustColumns(true, true);
            }

            return row;
        }

        public Node AddChild(IDataAccessor childDataAccessor)
        {
            return AddChild(null, childDataAccessor);
        }

        /// <summary>
        /// The child is built first, which subscribes it to FieldChanged and takes its snapshots. A
        /// failed insert disposes it, so no subscription is left behind, and the method returns
        /// null. A null position means "append", though sorting, grouping and docking can still
        /// choose another index.
        /// </summary>
        public Node AddChild(int? where, IDataAccessor childDataAccessor)
        {
            var child = new Node(this, childDataAccessor, dispatcher);

            if (dispatcher.SynchronizationRequired)
            {
                var task = new AddToChildrenTask(this, child, where);

                dispatcher.SyncDispatch(task);

                // The task runs to completion before SyncDispatch returns, so its result can be
                // read straight away.
                if (!task.Success)
                {
                    child.Dispose();
                    child = null;
                }
            }
            else
            {
                if (!SafeAddToChildren(child, where))
                {
                    child.Dispose();
                    child = null;
                }
            }

            // Only inserted children are registered; Dispose undoes this registration.
            if (child is object)
            {
                ObjectReferrer.Instance.AddObject(child);
            }

            return child;
        }

        /// <summary>
        /// Inserts a node into this node's children, or into a group below it, and makes it visible
        /// when filtering allows. It then marks the node Initialized and raises RowAdded. The order
        /// of steps is: redirect to a group, check the range, take the sorted position, keep the
        /// position inside the docking blocks, insert, filter, then notify. It returns false when
        /// there is no context or the requested index is out of range.
        /// </summary>
        private bool SafeAddToChildren(Node node, int? where)
        {
            var parent = this;

            // The container is created before any check, so a failed range check tidies it away
            // again when it is still empty.
            if (parent.children is null)
            {
                parent.children = new NodeContainer();
            }

            var privateContext = PrivateContext;

            if (privateContext is null)
            {
                return false;
            }

            // The level of the incoming child, which picks the group list in Groups; because
            // groups add no Level, rows under a group look up the same entry.
            var parentLevel = Level + 1;

            var grp = parentLevel < privateContext.Groups.Count ? privateContext.Groups[parentLevel] : null;

            // When grouping is configured for this level, an ordinary node goes under the group
            // node matching its values, and any requested position is dropped, since it referred
            // to this node's list.
            if (grp is not null && grp.Count > 0 && !node.IsGroup)
            {
                // find or create group and add child to group

                parent = FindOrCreateGroup(grp, node, true);
                // Re-parenting here makes Level, PrivateContext and the later Filtered call
                // resolve through the group.
                node.parent = parent;

                where = null;
            }

            var childIndex = where.HasValue ? where.Value : parent.children is not null ? parent.children.Count : 0;

            // Accepts indexes from 0 to Count inclusive, where Count means "append"; anything else
            // is refused.
            if (childIndex < 0
                ||
                (parent.children is null && childIndex > 0)
                ||
                (parent.children is not null && childIndex > parent.children.Count))
            {
                if (parent.children.Count == 0)
                {
                    parent.children = null;
                }

                return false;
            }

            // An active sort decides the position and overrides both the requested index and the
            // append default.
            var sortings = privateContext.GetSort(node);

            if (sortings is not null)
            {
                childIndex = parent.children.FindInsertionPosition(sortings, node);
            }

            // An index just after a docked-up row is pushed past the whole docked-up run. For
            // example, with children [up, up, plain, plain] and index 1, child 1 is docked up, so
            // the index becomes 2 and the node lands after the top block.
            if (childIndex > 0
                &&
                childIndex <= parent.children.Count
                &&
                parent.children[childIndex - 1].DockState == NodeDockState.DockedUp)
            {
                for (var i = childIndex; i < parent.children.Count; i++)
                {
                    if (parent.children[i].DockState != NodeDockState.DockedUp)
                    {
                        break;
                    }

                    childIndex = i + 1;
                }
            }

            // An index just after a docked-down row or an add row is pulled back to the start of
            // that run. For example, appending to [plain, plain, down, down] gives index 4, which
            // steps back through 3 and 2, so the node lands before the bottom block.
            if (childIndex > 0
                &&
                childIndex <= parent.children.Count
                &&
                (parent.children[childIndex - 1].DockState == NodeDockState.DockedDown ||
                 parent.children[childIndex - 1].IsAddDataRow))
            {
                for (var i = childIndex - 1; i >= 0; i--)
                {
                    if (
                        parent.children[i].DockState != NodeDockState.DockedDown
                        &&
                        !parent.children[i].IsAddDataRow
                        )
                    {
                        break;
                    }

                    childIndex = i;
                }
            }

            // This tests this node's own AddDataRow flag; when it is set and the chosen slot holds
            // an add row, the index walks back to the first of the consecutive add rows before it.
            if (IsAddDataRow
                &&
                childIndex > 0
                &&
                childIndex < parent.children.Count
                &&
                parent.children[childIndex].IsAddDataRow)
            {
                for (var i = childIndex - 1; i >= 0; i--)
                {
                    if (!parent.children[i].IsAddDataRow)
                    {
                        break;
                    }

                    childIndex = i;
                }
            }

            // The last argument tells the container whether the list is kept sorted.
            parent.children.Insert(childIndex, node, sortings is object);

            // The Filtered assignment is also what first shows the node. The false branch calls
            // Show when the parent is visible and expanded; the true branch leaves it hidden.
            node.Filtered = privateContext.Filter is not null && privateContext.Filter.IsFiltered(
                                                                                    new Row(node, node.PrivateContext.Layout));

            // SafeUpdate ignores nodes without this flag, so docking and sort updates wait until
            // the node is inserted.
            node.state |= NodeStates.Initialized;

            if (privateContext.RowCollection.Grid is not null)
            {
                privateContext.RowCollection.Grid.impl.FireRowAdded(node.Row);
            }

            return true;
        }

        /// <summary>
        /// Returns the node under which an ordinary row belongs for the given group list. It steps
        /// up past group nodes to the nearest non-group ancestor, then descends one level for each
        /// GroupInfo, creating missing group nodes on the way. For example, with groups on two
        /// fields whose values are X and Y, it finds or makes X under the ancestor, then Y under X,
        /// and returns Y. With no group list it returns the ancestor itself.
        /// </summary>
        private Node FindOrCreateGroup(IList<GroupInfo> groups, Node node, bool newItem)
        {
            // A group node is placed by its creator, so it simply stays with its current parent.
            if (node.IsGroup)
            {
                return node.Parent;
            }

            var group = node.Parent;

            while (group is not null && group.IsGroup)
            {
                group = group.Parent;
            }

            var parent = group;

            if (parent is not null && groups is not null)
            {
                for (var i = 0; i < groups.Count; i++)
                {
                    var grp = groups[i];

                    var fieldGroup = node.GetGroupValue(grp);

                    var node1 = node.DataAccessor;

                    var fieldPlaceholder = node1.SupportsIdentifiers ? node1[grp.Id] : node1[grp.IndexId];

                    // Lookup uses the raw field read from the accessor, matched against the value
                    // each group node was registered under.
                    Node foundGroup = parent.groupCollection is null ? null : parent.groupCollection.GetGroup(fieldPlaceholder);

                    if (foundGroup is null)
                    {
                        // A new group node wraps the node's cached group value. Its constructor
                        // takes its own snapshots, and it gets an empty container so rows can be
                        // attached to it at once.
                        var cachedGroup = new Node(parent, new GroupDataAccessor(grp, fieldGroup), dispatcher);

                        cachedGroup.state |= NodeStates.Group;

                        cachedGroup.children = new NodeContainer();

                        if (parent.groupCollection is null)
                        {
                            parent.groupCollection = new GroupCollection();
                        }

                        // The group is registered before it is attached, so a later lookup under
                        // the same parent finds it.
                        parent.groupCollection.AddGroup(cachedGroup);

                        parent.AttachGroupToParent(cachedGroup);

                        // Expansion is applied after attaching, so the expanded group's children
                        // get rows as they arrive.
                        if (Preferences.Grid.ExpandGroups)
                        {
                            cachedGroup.Expanded = true;
                        }

                        parent = cachedGroup;
                    }
                    else
                    {
                        parent = foundGroup;
                    }
                }
            }

            return parent;
        }

        /// <summary>
        /// Appends at the end of this node's children; SafeAddToChildren may still move it for
        /// sorting and docking. This node's children container must already exist.
        /// </summary>
        private void AttachGroupToParent(Node group)
        {
            SafeAddToChildren(group, children.Count);
        }

        /// <summary>
        /// With a dispatcher, a ClearTask runs ClearInGuiThread on the dispatcher's thread, and
        /// ClearInGuiThread is then also called on the calling thread.
        /// </summary>
        public void Clear()
        {
            if (dispatcher.SynchronizationRequired)
            {
                var task = new ClearTask(this);

                dispatcher.SyncDispatch(task);
            }

            ClearInGuiThread();
        }

        /// <summary>
        /// The children are copied to a list first, because each removal changes the container and
        /// the last one sets it to null.
        /// </summary>
        public void ClearInGuiThread()
        {
            if (children is not null)
            {
                var list = new List<Node>();

                foreach (var item in children)
                {
                    list.Add(item);
                }

                foreach (var node in list)
                {
                    SafeRemoveChild(node);
                }
            }
        }

        /// <summary>
        /// Returns whether the node was found and removed; with a dispatcher, the removal runs
        /// there before this returns.
        /// </summary>
        public bool RemoveChild(Node node)
        {
            if (dispatcher.SynchronizationRequired)
            {
                var task = new RemoveFromChildrenTask(this, node);

                dispatcher.SyncDispatch(task);

                return task.Success;
            }
            else
            {
                return SafeRemoveChild(node);
            }
        }

        /// <summary>
        /// The node's own parent supplies its ChildIndex, which is then used to remove it from this
        /// node's container, so this must be called on the node's parent. Every row in the removed
        /// subtree gets the Removing flag and a RowRemoving event before anything changes, and a
        /// RowRemoved event after. The node is hidden, detached and unregistered as a group, but it
        /// is not disposed.
        /// </summary>
        private bool SafeRemoveChild(Node node)
        {
            if (node.Parent is not null)
            {
                var childIndex = node.ChildIndex;

                if (childIndex >= 0)
                {
                    var childrenList = new List<Node>();

                    var privateContext = PrivateContext;

                    childrenList.Add(node);

                    node.CopyAllChildrenRecursively(childrenList);

                    // The node comes first in the list, then its descendants depth-first, so
                    // events fire top-down.
                    foreach (var item in childrenList)
                    {
                        item.state |= NodeStates.Removing;

                        if (privateContext.RowCollection.Grid is not null)
                        {
                            privateContext.RowCollection.Grid.impl.FireRowRemoving(item.Row);
                        }
                    }

                    // Hiding before removal takes the node's row block out of Rows and lowers the
                    // ancestors' counters while the parent links still exist.
                    if (node.Visible)
                    {
                        node.Hide();
                    }

                    children.Remove(childIndex);

                    // Clearing parent makes the detached node act as a root for Level and
                    // PrivateContext from here on.
                    node.parent = null;

                    if (children.Count == 0)
                    {
                        children = null;
                    }

                    // A removed group node must also leave the lookup, or later rows with its
                    // value would be sent to a node no longer in the tree.
                    if (node.IsGroup && groupCollection is not null)
                    {
                        groupCollection.RemoveGroup(node);

                        if (groupCollection.Count == 0)
                        {
                            groupCollection = null;
                        }
                    }

                    foreach (var item in childrenList)
                    {
                        if (privateContext.RowCollection.Grid is not null)
                        {
                            privateContext.RowCollection.Grid.impl.FireRowRemoved(item.Row);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives this node a row when its parent is visible and expanded and it is not filtered,
        /// then asks each child to do the same. Returns true only when this node newly got a row.
        /// Returns false when it was already shown, when it is blocked, or when there is no
        /// context. The early exit for a root or a hidden parent returns true without doing
        /// anything.
        /// </summary>
        public bool Show()
        {
            var success = false;

            if (parent is null || !parent.Visible)
            {
                return true;
            }

            if (
                !parent.Visible
                ||
                Filtered
                ||
                !parent.Expanded)
            {
                return false;
            }

            var privateContext = PrivateContext;

            if (privateContext is null)
            {
                return false;
            }

            if (rowItem is null)
            {
                // The Rows list picks the slot, which keeps the depth-first order that
                // FirstVisibleChild and Hide rely on.
                var rowPosition = privateContext.Rows.FindInsertionPosition(privateContext, this);

                if (rowPosition >= 0)
                {
                    rowItem = new RowItem(this);

                    // The counters are raised before the row is inserted, from the direct parent
                    // up to the root.
                    parent.OnShowChild(this);

                    privateContext.Rows.Insert(rowPosition, rowItem, privateContext.HasSort);

                    // A focused row at or below the new slot moves down one; PreventChangeFocus
                    // marks this as a shift rather than a change of focus. For example, a focused
                    // row 5 with an insert at 3 becomes 6.
                    if (privateContext.FocusedRow >= 0)
                    {
                        if (privateContext.FocusedRow >= rowPosition)
                        {
                            privateContext.Grid.impl.PreventChangeFocus = true;

                            privateContext.FocusedRow++;

                            privateContext.Grid.impl.PreventChangeFocus = false;
                        }
                    }

                    success = true;
                }
            }

            // Each child checks its own filter and that this node is expanded, so a collapsed
            // node's children stay hidden.
            if (children is not null)
            {
                foreach (var child in children)
                {
                    child.Show();
                }
            }

            // A node that regains its row has its selection refreshed with the grid.
            if (Selected)
            {
                this.UpdateSelection();
            }

            return success;
        }

        /// <summary>
        /// Removes this node's row and the rows of all its visible descendants as one block, which
        /// sits directly after its own row. For example, a node at row 10 with three visible
        /// descendants removes rows 10 to 13, four in all. A node without a row, or the root,
        /// returns true at once.
        /// </summary>
        public bool Hide()
        {
            if (parent is null || rowItem is null)
            {
                return true;
            }

            var privateContext = PrivateContext;

            if (privateContext is null)
            {
                return false;
            }

            // The descendant count is read once, before the loop lowers it.
            var row = RowIndex;
            var veryLastVisibleRow = row + totalVisibleChildren;

            // Each row in the block lowers its own parent's counters, and through them every
            // ancestor's, so all the counters end up correct however deep the block goes.
            for (var i = veryLastVisibleRow; i >= row; i--)
            {
                var node = privateContext.Find(i);

                if (node.Parent is not null)
                {
                    node.Parent.OnHideChild(node);
                }

                // Focus on a removed row is dropped.
                if (privateContext.FocusedRow >= 0 && privateContext.FocusedRow == i)
                {
                    privateContext.FocusedRow = -1;
                }

                node.rowItem = null;
            }

            var count = veryLastVisibleRow - row + 1;

            privateContext.Rows.Remove(row, count);

            // A focused row below the block moves up by the block size; with the example above,
            // focus on row 15 becomes row 11.
            if (privateContext.FocusedRow >= 0)
            {
                if (privateContext.FocusedRow >= row + count)
                {
                    var grid = privateContext.Grid;

                    if (grid is not null)
                    {
                        grid.impl.PreventChangeFocus = true;
                    }

                    privateContext.FocusedRow -= count;

                    if (grid is not null)
                    {
                        grid.impl.PreventChangeFocus = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expands every collapsed ancestor below the root and then asks the layout to scroll this
        /// row into view. With a dispatcher, this is queued rather than run at once, so the call
        /// returns before scrolling happens.
        /// </summary>
        public void EnsureVisible()
        {
            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.Dispatch(new DelegateTask(() => { EnsureVisible(); }));
            }
            else
            {
                var privateContext = PrivateContext;

                if (privateContext is not null && privateContext.Layout is not null && privateContext.Layout.CanEnsureVisible())
                {
                    if (!Visible)
                    {
                        // Ancestors are expanded from the nearest one outward. An inner ancestor
                        // whose own parent is still collapsed gets no row at that point. When an
                        // outer ancestor is shown, its Show walks down through the
                        // already-expanded inner ones and shows them.
                        for (var parent = this.Parent; parent is not null && !parent.IsRoot; parent = parent.Parent)
                        {
                            parent.Expanded = true;
                        }
                    }

                    if (Visible)
                    {
                        privateContext.Layout.EnsureVisible(this);
                    }
                }
            }
        }

        /// <summary>
        /// Queued rather than run at once when a dispatcher is needed, the same as ExpandAll.
        /// </summary>
        public void CollapseAll()
        {
            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.Dispatch(new DelegateTask(() => { SafeExpandAll(false); }));
            }
            else
            {
                SafeExpandAll(false);
            }
        }

        public void ExpandAll()
        {
            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.Dispatch(new DelegateTask(() => { SafeExpandAll(true); }));
            }
            else
            {
                SafeExpandAll(true);
            }
        }

        /// <summary>
        /// Visits this node before its children, skipping the root. When expanding, each parent is
        /// open before its children, so their Show calls succeed. When collapsing, the first
        /// collapse hides the whole subtree, and the deeper calls only clear their flags.
        /// </summary>
        private void SafeExpandAll(bool expand)
        {
            if (!IsRoot)
            {
                Expanded = expand;
            }

            if (children is not null)
            {
                for (var i = 0; i < children.Count; i++)
                {
                    var child = children[i];

                    child.SafeExpandAll(expand);
                }
            }
        }

        /// <summary>
        /// Moves this node to a sibling position within the docking limits, and throws through
        /// ExceptionManager when the move is refused. With a dispatcher, the move runs there and
        /// writes its result into the captured local before SyncDispatch returns.
        /// </summary>
        public void MoveChild(int position)
        {
            bool success = false;

            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.SyncDispatch(new DelegateTask(() => { success = SafeMoveChildWithDockingCheck(position); }));
            }
            else
            {
                success = SafeMoveChildWithDockingCheck(position);
            }

            if (!success)
            {
                ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
            }
        }

        /// <summary>
        /// Limits a requested sibling position so the node stays inside its own band: docked-up
        /// rows at the top, ordinary rows, then docked-down rows and add rows at the bottom. It
        /// returns false in any transitional dock state. Only ordinary rows move without force, so
        /// an active sort can keep them in place.
        /// </summary>
        public bool SafeMoveChildWithDockingCheck(int position)
        {
            // An add row sent among other rows is placed right after the last of the rows that are
            // not add rows. For example, with [plain, plain, plain, add, add], moving the add row
            // at index 4 to 1 starts at 2, steps back from index 3, stops at plain index 2, and
            // ends at 3.
            if (IsAddDataRow)
            {
                var safePosition = position;

                if (position >= 0
                    &&
                    position < parent.children.Count
                    &&
                    !parent.children[position].IsAddDataRow)
                {
                    safePosition++;

                    for (var i = ChildIndex - 1; i > position; i--)
                    {
                        if (!parent.children[i].IsAddDataRow)
                        {
                            safePosition = i + 1;

                            break;
                        }
                    }
                }

                return SafeMoveChild(safePosition, true);
            }
            else if (DockState == NodeDockState.NotDocked)
            {
                // An ordinary row aimed into the docked-up block is moved to the first slot after
                // that block. For example, moving index 3 of [up, up, plain, plain] to 0 scans
                // from index 1, finds plain at 2, and ends at 2.
                var safePosition = position;

                if (position >= 0
                    &&
                    position < parent.children.Count
                    &&
                    parent.children[position].DockState == NodeDockState.DockedUp)
                {
                    for (var i = (position + 1); i <= ChildIndex; i++)
                    {
                        if (parent.children[i].DockState != NodeDockState.DockedUp)
                        {
                            safePosition = i;

                            break;
                        }
                    }
                }

                // An ordinary row aimed into the bottom block goes to the last slot before it. For
                // example, moving index 0 of [plain, plain, down, down] to 3 steps back through 3
                // and 2 to plain at 1, and ends at 1.
                if (position >= 0
                    &&
                    position < parent.children.Count
                    &&
                    (parent.children[position].DockState == NodeDockState.DockedDown ||
                     parent.children[position].IsAddDataRow))
                {
                    for (var i = position; i > ChildIndex; i--)
                    {
                        if (parent.children[i].DockState != NodeDockState.DockedDown
                            &&
                            !parent.children[i].IsAddDataRow)
                        {
                            safePosition = i;

                            break;
                        }

                        safePosition = i - 1;
                    }
                }

                return SafeMoveChild(safePosition, false);
            }
            else if (DockState == NodeDockState.DockedUp)
            {
                // A docked-up row aimed outside its block stops at the block's last slot. For
                // example, moving index 0 of [up, up, plain, plain] to 3 starts at 2, finds plain
                // at 2, and ends at 1.
                var safePosition = position;

                if (position >= 0
                    &&
                    position < parent.children.Count
                    &&
                    parent.children[position].DockState != NodeDockState.DockedUp)
                {
                    safePosition--;

                    for (var i = ChildIndex + 1; i < position; i++)
                    {
                        if (parent.children[i].DockState != NodeDockState.DockedUp)
                        {
                            safePosition = i - 1;

                            break;
                        }
                    }
                }

                return SafeMoveChild(safePosition, true);
            }
            else if (DockState == NodeDockState.DockedDown)
            {
                // A docked-down row aimed above its block stops at the block's first slot. For
                // example, moving index 3 of [plain, plain, down, down] to 0 starts at 1, skips
                // down at 2, finds plain at 1, and ends at 2.
                var safePosition = position;

                if (position >= 0
                    &&
                    position < parent.children.Count
                    &&
                    parent.children[position].DockState != NodeDockState.DockedDown
                    &&
                    !parent.children[position].IsAddDataRow)
                {
                    safePosition++;

                    for (var i = ChildIndex - 1; i > position; i--)
                    {
                        if (parent.children[i].DockState != NodeDockState.DockedDown
                            &&
                            !parent.children[i].IsAddDataRow)
                        {
                            safePosition = i + 1;

                            break;
                        }
                    }
                }

                return SafeMoveChild(safePosition, true);
            }

            return false;
        }

        /// <summary>
        /// Moves this node to a sibling position: its block in the Rows list first, when it has a
        /// row, and then its slot in the parent's container. Afterwards it puts focus back on the
        /// same node and tells the selection about the move. The position must be within the
        /// parent's children; an active sort without force leaves the order alone.
        /// </summary>
        public bool SafeMoveChild(int position, bool force)
        {
            if (position < 0 || position >= parent.ChildrenCount)
            {
                return false;
            }

            var privateContext = PrivateContext;

            if (privateContext is not null)
            {
                // The focused node is remembered rather than its row number, since the move shifts
                // row numbers.
                var focusedRow = privateContext.FocusedRow >= 0 ? privateContext.Rows.Find(privateContext.FocusedRow) : null;

                var focusedNode = focusedRow is null ? null : focusedRow.Node;

                var sorts = privateContext.GetSort(this);

                if (sorts is null || force)
                {
                    var fromIndex = parent.children.Find(this);
                    var fromRow = RowIndex;
                    var node = parent.children[position];

                    // Rows move only when this node is shown; otherwise only the container order
                    // changes.
                    if (fromRow >= 0)
                    {
                        var fromRowExtended = fromRow >= 0 ? 1 + TotalVisibleChildren : 0;

                        if (node is not null && !Equals(node))
                        {
                            var toRow = -1;
                            var toRowExtended = 0;

                            // When the target sibling has no row, the nearest sibling with a row
                            // between the target and this node stands in for it; if none has one,
                            // toRow stays -1 and no rows move.
                            if (node.RowItem is null)
                            {
                                var toChildIndex = parent.children.Find(node);

                                if (toChildIndex > fromIndex)
                                {
                                    for (var i = toChildIndex - 1; i > 0 && i > fromIndex; i--)
                                    {
                                        if (parent.children[i].RowItem is not null)
                                        {
                                            toRow = parent.children[i].RowIndex;
                                            toRowExtended = parent.children[i].TotalVisibleChildren;

                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (var i = toChildIndex + 1; i < parent.children.Count && i < fromIndex; i++)
                                    {
                                        if (parent.children[i].RowItem is not null)
                                        {
                                            toRow = parent.children[i].RowIndex;
                                            toRowExtended = parent.children[i].TotalVisibleChildren;

                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                toRow = node.RowIndex;
                                toRowExtended = node.TotalVisibleChildren;
                            }

                            var topIndex = -1;
                            var count = 0;

                            // Moving down: diff counts the rows between the end of this block and
                            // the end of the target's block, which move up past this block. For
                            // example, a block at rows 2 to 3 (fromRowExtended 2) and a target at
                            // row 5 with one descendant give diff = 5 - 2 - 2 + 1 + 1 = 3, so rows
                            // 4 to 6 move up. The repaint range then starts at 2 and covers 5
                            // rows.
                            if (toRow > fromRow)
                            {
                                var diff = toRow - fromRow - fromRowExtended + toRowExtended + 1;

                                privateContext.Rows.SwapItems(fromRow, fromRowExtended, diff, true);

                                topIndex = fromRow;
                                count = fromRowExtended + diff;
                            }
                            else if (toRow >= 0)
                            {
                                // Moving up: every row from the target's row down to just above
                                // this block moves below it. For example, fromRow 6 and toRow 2
                                // give diff 4, and the repaint starts at row 2.
                                var diff = fromRow - toRow;

                                privateContext.Rows.SwapItems(fromRow, fromRowExtended, diff, false);

                                topIndex = fromRow - diff;
                                count = fromRowExtended + diff;
                            }

                            UpdateSwapedRows(topIndex, count);
                        }
                    }

                    // The container swap mirrors the row swap: one node passes over the nodes
                    // between its old and new index.
                    if (fromIndex < position)
                    {
                        parent.children.SwapRows(fromIndex, 1, position - fromIndex, true);
                    }
                    else
                    {
                        parent.children.SwapRows(fromIndex, 1, fromIndex - position, false);
                    }
                }

                // Focus is put back on the remembered node at its new row, with PreventChangeFocus
                // set so this is not treated as a focus change.
                if (focusedNode is not null && privateContext.Grid is not null)
                {
                    var grid = privateContext.Grid;

                    if (grid is not null)
                    {
                        grid.impl.PreventChangeFocus = true;
                    }

                    privateContext.FocusedRow = focusedNode.RowIndex;

                    if (grid is not null)
                    {
                        grid.impl.PreventChangeFocus = false;
                    }
                }
            }

            // Selected rows and rows with children report the move to the grid's selection
            // handling.
            if (this.Visible)
            {
                if (this.Selected || this.children is not null)
                {
                    var grid = privateContext is null ? null : privateContext.Grid;
                    if (grid is not null)
                    {
                        grid.impl.SelectionMove(this);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Repaints the rows affected by a swap. It also re-reads the cell under the mouse pointer,
        /// since a different row may now lie beneath it. Rows and selector are flagged for repaint
        /// when the first and last rows of the range differ in selection, because the selection
        /// outline then changes.
        /// </summary>
        private void UpdateSwapedRows(int topIndex, int count)
        {
            var privateContext = PrivateContext;

            if (privateContext is not null && privateContext.Layout is not null && count > 0)
            {
                var from = privateContext.Find(topIndex);
                var to = privateContext.Find(topIndex + count - 1);

                var invalidateRows = false;
                var invalidateSelector = false;

                if (from is not null && to is not null)
                {
                    invalidateRows = invalidateSelector = (from.Selected != to.Selected);
                }

                var grid = privateContext.Grid;

                if (grid is not null)
                {
                    grid.impl.MouseManager.SetHotCell(grid.HitTests.CellTest(grid.PointToClient(Cursor.Position)));
                }

                privateContext.Layout.OnUpdateSwapedRows(topIndex, count, invalidateRows, invalidateSelector);
            }
        }

        /// <summary>
        /// Orders two children of this node: the sort comparer is used when x has a sort, otherwise
        /// the container's own comparison. It needs the children container to exist.
        /// </summary>
        public int FastCompare(Node x, Node y)
        {
            var privateContext = PrivateContext;

            var sortings = children.Count > 0 ? privateContext.GetSort(x) : null;

            return sortings is null ? children.FastCompare(x, y) : children.Compare(x, y, new NodeContainer.SortComparer(sortings));
        }

        /// <summary>
        /// Queued rather than run at once when a dispatcher is needed, so field changes raised on
        /// other threads reach the node in order without blocking the caller.
        /// </summary>
        public void Update(IDataField field)
        {
            if (dispatcher.SynchronizationRequired)
            {
                dispatcher.Dispatch(new PropertyIdChangedTask(this, field));
            }
            else
            {
                PropertyIdChangedTask.Execute(this, field);
            }
        }

        /// <summary>
        /// Brings this node's position in line with its current data and dock state. It first
        /// regroups if its group values changed. Otherwise it re-sorts, or, with no sort, moves it
        /// back inside its docking band. It then re-checks the filter and keeps focus on the same
        /// node. Uninitialized nodes are skipped, and with no live grid only the dock state is
        /// settled.
        /// </summary>
        public void SafeUpdate()
        {
            if ((state & NodeStates.Initialized) == 0)
            {
                return;
            }

            var privateContext = PrivateContext;

            var grid = privateContext is null ? null : privateContext.Grid;

            if (grid is not null && !grid.IsDisposed)
            {
                // The focused node is captured before anything moves, so focus can be put back on
                // it afterwards.
                var node = privateContext.Find(privateContext.FocusedRow);

                // A node that changed group has just been placed by its sort position in the new
                // group, so re-sorting it again is skipped.
                if (UpdateGroup() == false)
                {
                    // behave as childnode
                    var sorts = privateContext.GetSort(this);

                    if (sorts is not null)
                    {
                        // Both old positions are read before the snapshot is refreshed, while the
                        // sort cache still holds the values the node was placed by.
                        var oldVisualIndex = RowIndex;
                        var oldChildIndex = parent.children.FindIndexInSortedContainer(sorts, this);

                        this.UpdateSortSnapshot();

                        // The dock state is settled before repositioning, so the container sees
                        // the final state when choosing the new index.
                        if (DockState == NodeDockState.DockingUp)
                        {
                            DockState = NodeDockState.DockedUp;
                        }
                        else if (DockState == NodeDockState.DockingDown)
                        {
                            DockState = NodeDockState.DockedDown;
                        }
                        else if (DockState == NodeDockState.UndockingUp ||
                                 DockState == NodeDockState.UndockingDown)
                        {
                            DockState = NodeDockState.NotDocked;
                        }

                        // The last argument of the Rows move tells it which way the node
                        // travelled: -1 when the new index is later, +1 when earlier.
                        var newChildIndex = parent.children.MoveNodeToUpdatedPosition(sorts, this, oldChildIndex);

                        if (oldChildIndex != newChildIndex)
                        {
                            if (rowItem is not null)
                            {
                                int topRow;
                                int totalRow;

                                privateContext.Rows.MoveRowToUpdatedPosition(oldVisualIndex, this, privateContext,
                                                                             newChildIndex > oldChildIndex ? -1 : (+1),
                                                                             out topRow, out totalRow);

                                if (this.Visible)
                                {
                                    if (this.Selected || this.children is not null)
                                    {
                                        grid.impl.SelectionMove(this);
                                    }
                                }

                                this.UpdateSwapedRows(topRow, totalRow);
                            }

                            grid.impl.FireRowMoved(Row);
                        }
                    }
                    else
                    {
                        // With no sort, a docking-up or docked-up row that has a non-docked row
                        // before it moves to the first index not held by a docked-up row. For
                        // example, in [up, plain, plain, X] with X docking up at 3, the scan stops
                        // at 1, so X moves to 1, right after the existing top block.
                        if (DockState == NodeDockState.DockingUp || DockState == NodeDockState.DockedUp)
                        {
                            var index = ChildIndex;

                            if (index > 0 && parent.children[index - 1].DockState != NodeDockState.DockedUp)
                            {
                                var safeIndex = index;

                                for (var i = 0; i < index; i++)
                                {
                                    if (parent.children[i].DockState != NodeDockState.DockedUp)
                                    {
                                        safeIndex = i;

                                        break;
                                    }
                                }

                                SafeMoveChild(safeIndex, true);
                            }
                        }
                        else if (DockState == NodeDockState.DockingDown || DockState == NodeDockState.DockedDown)
                        {
                            // The mirror case for the bottom block: the node moves to the last
                            // index not held by a docked-down row.
                            var index = ChildIndex;

                            if (index < parent.children.Count - 1 && parent.children[index + 1].DockState != NodeDockState.DockedDown)
                            {
                                var safeIndex = index;

                                for (var i = parent.children.Count - 1; i > index; i--)
                                {
                                    if (parent.children[i].DockState != NodeDockState.DockedDown)
                                    {
                                        safeIndex = i;

                                        break;
                                    }
                                }

                                SafeMoveChild(safeIndex, true);
                            }
                        }
                        else
                        {
                            // An ordinary row found inside the top block moves to that block's
                            // last index, and one inside the bottom block moves to that block's
                            // first index. For example, in [up, X, up, plain], X at 1 moves to 2.
                            var index = ChildIndex;

                            if (index < parent.children.Count - 1
                                && parent.children[index + 1].DockState == NodeDockState.DockedUp)
                            {
                                var safeIndex = parent.children.Count - 1;

                                for (var i = index + 1; i < parent.children.Count; i++)
                                {
                                    if (parent.children[i].DockState != NodeDockState.DockedUp)
                                    {
                                        safeIndex = i - 1;

                                        break;
                                    }
                                }

                                SafeMoveChild(safeIndex, true);
                            }
                            else if (index > 0 && parent.children[index - 1].DockState == NodeDockState.DockedDown)
                            {
                                // Starts at 0 so that, if every earlier row is docked down, the
                                // node goes to the top of the list.
                                var safeIndex = 0;

                                for (var i = index - 1; i >= 0; i--)
                                {
                                    if (parent.children[i].DockState != NodeDockState.DockedDown)
                                    {
                                        safeIndex = i + 1;

                                        break;
                                    }
                                }

                                SafeMoveChild(safeIndex, true);
                            }
                        }
                    }
                }

                // The filter is evaluated again with the changed data: a shown row that now fails
                // is hidden, and a hidden row that now passes is offered to Show.
                if (this.Visible && privateContext.Filter is not null && privateContext.Filter.IsFiltered(this.Row))
                {
                    this.Filtered = true;
                }
                else if (!this.Visible && privateContext.Filter is not null && !privateContext.Filter.IsFiltered(this.Row))
                {
                    this.Filtered = false;
                }

                // If moving changed which node sits at the focused row, focus is reset and then
                // set to the remembered node's new row.
                var focusedNode = privateContext.Find(privateContext.FocusedRow);

                if (focusedNode != node)
                {
                    grid.impl.PreventChangeFocus = true;
                    privateContext.SetNewFocusedRow(-1, false);
                    privateContext.FocusedRow = node.RowIndex;
                    grid.impl.PreventChangeFocus = false;
                }
            }

            // Settles any transitional dock state on every path; on the re-sort path it was
            // already settled above.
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
        /// Re-places every ordinary descendant by its current group values, depth-first. Group
        /// nodes are walked through but not regrouped themselves.
        /// </summary>
        public void UpdateGroupRecurcively()
        {
            List<Node> childrenList = null;

            // The children are copied to a list first, because UpdateGroup can move a child out of
            // this container or empty it.
            if (children is not null)
            {
                childrenList = new List<Node>();

                foreach (var item in children)
                {
                    childrenList.Add(item);
                }
            }

            if (childrenList is not null)
            {
                foreach (var child in childrenList)
                {
                    if (!child.IsGroup)
                    {
                        child.UpdateGroup();
                    }

                    child.UpdateGroupRecurcively();
                }
            }
        }

        /// <summary>
        /// Returns true when the node moved to another group, and false when it stayed or is itself
        /// a group. When grouping has been removed, FindOrCreateGroup returns the nearest non-group
        /// ancestor, so the node moves out of its group. After the move, empty group ancestors are
        /// removed going upward.
        /// </summary>
        private bool UpdateGroup()
        {
            var privateContext = PrivateContext;

            if (!IsGroup && privateContext is not null)
            {
                this.UpdateGroupSnapshot();

                var nodeLevel = Level;
                // Uses Level, which ignores groups, so the lookup uses the same level
                // SafeAddToChildren used when the node was first placed.
                var grp = nodeLevel >= 0 && nodeLevel < privateContext.Groups.Count ? privateContext.Groups[nodeLevel] : null;

                var group = FindOrCreateGroup(grp, this, false);
                var currentGroup = parent;

                // Compares references: staying under the same group node needs no work.
                if (!ReferenceEquals(currentGroup, group))
                {
                    currentGroup.SafeRemoveChild(this);

                    // SafeRemoveChild has just cleared parent; it is set to the new group before
                    // the sort snapshot, because GetSort and Level now resolve through it.
                    parent = group;

                    UpdateSortSnapshot();

                    group.AttachGroupToParent(this);

                    // Empties groups upward until a group with other children, a non-group node or
                    // the top is reached.
                    while (currentGroup.IsGroup && currentGroup.Parent is not null && currentGroup.ChildrenCount == 0)
                    {
                        var groupParent = currentGroup.Parent;

                        groupParent.RemoveChild(currentGroup);

                        currentGroup = groupParent;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Caches this node's values for the groups configured at its Level, or clears the cache
        /// when that level has no grouping. It needs a context; the root's Level of -1 gives no
        /// group list.
        /// </summary>
        public void UpdateGroupSnapshot()
        {
            var privateContext = PrivateContext;

            var nodeLevel = Level;
            var grp = nodeLevel >= 0 && nodeLevel < privateContext.Groups.Count ? privateContext.Groups[nodeLevel] : null;

            if (grp is not null && grp.Count > 0)
            {
                if (groupCache is null)
                {
                    groupCache = new GroupsCache();
                }

                groupCache.BuildCache(grp, DataAccessor);
            }
            else
            {
                groupCache = null;
            }
        }

        /// <summary>
        /// Null when the node has no group cache or the group is not in it.
        /// </summary>
        internal IDataField GetGroupValue(GroupInfo groupInfo)
        {
            return groupCache is null ? null : groupCache.GetValue(groupInfo);
        }

        /// <summary>
        /// Copies the current value of each sort field into sortCache, so the node can be compared
        /// and found by the values it was sorted with. A missing field is cached as null. The
        /// accessor is read directly, so this is meant for data nodes, not the root.
        /// </summary>
        public void UpdateSortSnapshot()
        {
            var privateContext = PrivateContext;

            var sorts = privateContext is null ? null : privateContext.GetSort(this);

            if (sorts is not null)
            {
                sortCache = new ValueCache[sorts.Count];

                for (var i = 0; i < sorts.Count; i++)
                {
                    var sort = sorts[i];

                    // Fields are found by Id when the accessor supports identifiers, otherwise by
                    // index, the same rule the group cache follows.
                    var field = dataAccessor.SupportsIdentifiers ? dataAccessor[sort.Id] : dataAccessor[sort.Index];

                    // The ref local writes the new ValueCache straight into the array slot.
                    ref var info = ref sortCache[i]; 
                    info = new ValueCache(field != null ? field.Value : null);
                }
            }
            else
            {
                sortCache = null;
            }
        }

        /// <summary>
        /// Reads the flag on the dispatcher's thread and waits, so the caller gets it after any
        /// queued work on that thread.
        /// </summary>
        public bool GetIsGroupInGuiThread()
        {
            if (dispatcher.SynchronizationRequired)
            {
                var isGroup = false;

                dispatcher.SyncDispatch(new DelegateTask(() => { isGroup = IsGroup; }));

                return isGroup;
            }
            else
            {
                return IsGroup;
            }
        }

        /// <summary>
        /// Visits this node before its children. Filtering a node hides its subtree, but its
        /// descendants still get their own flags set, so they are correct when it is shown again. A
        /// null filter clears filtering everywhere. A child that passes while its parent is hidden
        /// stays without a row until the parent is shown.
        /// </summary>
        public void UpdateFilterRecursively(IFilter filter)
        {
            if (!IsRoot)
            {
                var currentFilteredState = filter is not null && filter.IsFiltered(Row);

                Filtered = currentFilteredState;
            }

            if (this.children is not null)
            {
                foreach (var child in this.children)
                {
                    child.UpdateFilterRecursively(filter);
                }
            }
        }

        /// <summary>
        /// Refreshes the whole tree's sort caches; the root is skipped because it has no accessor
        /// to read.
        /// </summary>
        public void UpdateSortSnapshotRecursively()
        {
            if (!IsRoot)
            {
                UpdateSortSnapshot();
            }

            if (children is not null)
            {
                foreach (var child in children)
                {
                    child.UpdateSortSnapshotRecursively();
                }
            }
        }

        /// <summary>
        /// Sorts each container by the sort list found for its first child, so all siblings are
        /// taken to share one sort. Only container order changes here; rows in the Rows list are
        /// not moved.
        /// </summary>
        public void SortChildrenRecursively()
        {
            var privateContext = PrivateContext;

            if (privateContext is not null && children is not null && children.Count > 0)
            {
                var sorts = privateContext.GetSort(children[0]);

                if (sorts is not null)
                {
                    children.Sort(sorts);
                }
            }

            if (children is not null)
            {
                foreach (var child in children)
                {
                    child.SortChildrenRecursively();
                }
            }
        }

        /// <summary>
        /// Depth-first, each child before its own descendants; the list does not include this node.
        /// </summary>
        private void CopyAllChildrenRecursively(ICollection<Node> list)
        {
            if (children is not null)
            {
                foreach (var child in children)
                {
                    list.Add(child);

                    child.CopyAllChildrenRecursively(list);
                }
            }
        }

        public void SetDatasourceFlag()
        {
            state |= NodeStates.FromDataSource;
        }

        /// <summary>
        /// After the flag is set, the node is sent to its parent's last slot through the add-row
        /// rule, so it ends after every row that is not an add row, and SafeUpdate then settles it.
        /// It needs a parent.
        /// </summary>
        public void SetAddDataRowFlag()
        {
            state |= NodeStates.AddDataRow;

            SafeMoveChildWithDockingCheck(parent.children.Count - 1);

            SafeUpdate();
        }

        /// <summary>
        /// Equality is by key, and keys are unique per instance, so two nodes are equal only when
        /// they are the same node.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Node someNode
                        &&
                    someNode.key == key;
        }

        public override int GetHashCode()
        {
            return key.GetHashCode();
        }

        /// <summary>
        /// Runs from the shown node's direct parent up to the root. Every ancestor's total goes up
        /// by one, but only the direct parent's visibleChildren does. For example, a row shown
        /// under a group under the root raises both counters on the group but only the total on the
        /// root.
        /// </summary>
        private void OnShowChild(Node node)
        {
            if (ReferenceEquals(node.parent, this))
            {
                visibleChildren++;
            }

            totalVisibleChildren++;

            if (parent is not null)
            {
                parent.OnShowChild(node);
            }
        }

        /// <summary>
        /// The exact mirror of OnShowChild; Hide calls it once for every row it removes.
        /// </summary>
        private void OnHideChild(Node node)
        {
            if (ReferenceEquals(node.parent, this))
            {
                visibleChildren--;
            }

            totalVisibleChildren--;

            if (parent is not null)
            {
                parent.OnHideChild(node);
            }
        }

        /// <summary>
        /// Bit flags packed into one ushort state field; bits 8 to 10 together hold the DockState
        /// value.
        /// </summary>
        [Flags]
        public enum NodeStates : ushort
        {
            Initialized = (1 << 0),
            Disposed = (1 << 1),
            Filtered = (1 << 2),
            Expanded = (1 << 3),
            Selected = (1 << 4),
            Group = (1 << 5),
            Removing = (1 << 6),
            FromDataSource = (1 << 7),
            /// <summary>
            /// The three dock bits, read together as a number, give the NodeDockState value; see
            /// the DockState getter.
            /// </summary>
            dock0 = (1 << 8),
            dock1 = (1 << 9),
            dock2 = (1 << 10),
            AddDataRow = (1 << 11),
        }

        /// <summary>
        /// Values 1 to 3 are the top-dock cycle and 4 to 6 the bottom-dock cycle. Each cycle runs
        /// docking, docked, then undocking, and SafeUpdate settles docking into docked and
        /// undocking into NotDocked.
        /// </summary>
        public enum NodeDockState : byte
        {
            NotDocked = 0,
            DockingUp = 1,
            DockedUp = 2,
            UndockingUp = 3,
            DockingDown = 4,
            DockedDown = 5,
            UndockingDown = 6,
        }

        /// <summary>
        /// Runs SafeAddToChildren on the dispatcher's thread and keeps its result for the caller to
        /// read after SyncDispatch returns.
        /// </summary>
        private sealed class AddToChildrenTask : ITask
        {
            private readonly Node child;
            private readonly Node parent;
            private readonly int? where;
            private bool success;

            public AddToChildrenTask(Node parent, Node child, int? where)
            {
                this.parent = parent;
                this.child = child;
                this.where = where;
            }

            public bool Success
            {
                get
                {
                    return success;
                }
            }

            public void Execute()
            {
                success = parent.SafeAddToChildren(child, where);
            }
        }

        /// <summary>
        /// Runs ClearInGuiThread for the wrapped node on the dispatcher's thread.
        /// </summary>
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

        /// <summary>
        /// The query tasks follow one pattern: the static Execute does the work on the current
        /// thread, and the instance Execute runs it on the dispatcher's thread and stores the
        /// answer for its property. This one reads ChildIndex.
        /// </summary>
        internal sealed class GetChildIndexTask : ITask
        {
            private readonly Node node;
            private int index;

            public GetChildIndexTask(Node node)
            {
                this.node = node;
            }

            public static int Execute(Node node)
            {
                return node.ChildIndex;
            }

            public int Index
            {
                get
                {
                    return index;
                }
            }

            public void Execute()
            {
                index = Execute(node);
            }
        }

        /// <summary>
        /// Same pattern, reading DataSourceIndex, which is -1 for rows not from the data source.
        /// </summary>
        internal sealed class GetDataSourceIndexTask : ITask
        {
            private readonly Node node;
            private int index;

            public GetDataSourceIndexTask(Node node)
            {
                this.node = node;
            }

            public static int Execute(Node node)
            {
                return node.DataSourceIndex;
            }

            public int Index
            {
                get
                {
                    return index;
                }
            }

            public void Execute()
            {
                index = Execute(node);
            }
        }

        internal sealed class GetDataSourceTask : ITask
        {
            private readonly Node node;
            private object dataSource;

            public GetDataSourceTask(Node node)
            {
                this.node = node;
            }

            public void Execute()
            {
                dataSource = Execute(node);
            }

            public object DataSource
            {
                get
                {
                    return dataSource;
                }
            }

            public static object Execute(Node node)
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern, reading Dock; transitional dock states report their target style.
        /// </summary>
        internal sealed class GetRowDockStyleTask : ITask
        {
            private readonly Node node;
            private RowDockStyle style;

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
                get
                {
                    return style;
                }
            }

            public void Execute()
            {
                style = Execute(node);
            }
        }

        /// <summary>
        /// Reads the tag from the grid's RowTags under the node's key; with no grid, the result is
        /// null.
        /// </summary>
        private sealed class GetTagTask : ITask
        {
            private readonly Node node;
            private object tag;

            public GetTagTask(Node node)
            {
                this.node = node;
            }

            public static object Execute(Node node)
            {
                object tag = null;

                var privateContext = node.PrivateContext;

                var grid = privateContext is null ? null : privateContext.Grid;

                if (grid is not null)
                {
                    grid.impl.RowTags.GetValue(node.key, out tag);
                }

                return tag;
            }

            public object Tag
            {
                get
                {
                    return tag;
                }
            }

            public void Execute()
            {
                tag = Execute(node);
            }
        }

        /// <summary>
        /// Same pattern, reading VisibleChildIndex, which is -1 for hidden rows.
        /// </summary>
        internal sealed class GetVisibleChildIndexTask : ITask
        {
            private readonly Node node;
            private int index;

            public GetVisibleChildIndexTask(Node node)
            {
                this.node = node;
            }

            public static int Execute(Node node)
            {
                return node.VisibleChildIndex;
            }

            public int Index
            {
                get
                {
                    return index;
                }
            }

            public void Execute()
            {
                index = Execute(node);
            }
        }

        /// <summary>
        /// The group lookup of one parent node: each group node is keyed by the value of the first
        /// field in its accessor. Dictionary keys cannot be null, so the group for a null value is
        /// kept in its own slot, and Count includes it.
        /// </summary>
        private class GroupCollection
        {
            /// <summary>
            /// Created on the first non-null group and dropped when it empties.
            /// </summary>
            Dictionary<object, Node> groups;
            Node nullGroup;

            public GroupCollection()
            {
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException if a group with an equal value is already
            /// stored, and a second null-valued group replaces the first in the null slot.
            /// </summary>
            public void AddGroup(Node group)
            {
                if (groups == null)
                    groups = new Dictionary<object, Node>();

                IDataAccessor groupDataAccessor = group.DataAccessor;

                IDataField f = null;
                // Only the first field is read; the loop exits after one step, and an accessor
                // with no fields gives a null value.
                foreach (IDataField i in groupDataAccessor)
                {
                    f = i;

                    break;
                }

                object fieldValue = f is null ? null : f.Value;

                if (fieldValue != null)
                {
                    groups.Add(fieldValue, group);
                }
                else
                {
                    nullGroup = group;
                }
            }

            /// <summary>
            /// The value is found the same way as in AddGroup, so the same group node is removed.
            /// </summary>
            public void RemoveGroup(Node group)
            {
                if (groups is null)
                {
                    groups = new Dictionary<object, Node>();
                }

                var groupDataAccessor = group.DataAccessor;

                IDataField f = null;

                foreach (IDataField i in groupDataAccessor)
                {
                    f = i;

                    break;
                }

                var fieldValue = f is null ? null : f.Value;

                if (fieldValue is not null)
                {
                    groups.Remove(fieldValue);

                    if (groups.Count == 0)
                    {
                        groups = null;
                    }
                }
                else
                {
                    nullGroup = null;
                }
            }

            /// <summary>
            /// A null field, or a field with a null value, maps to the null slot; a value with no
            /// match returns null.
            /// </summary>
            public Node GetGroup(IDataField dataField)
            {
                var fieldValue = dataField is null ? null : dataField.Value;

                if (fieldValue is not null && groups is not null && groups.TryGetValue(fieldValue, out var result))
                {
                    return result;
                }
                else if (fieldValue is null)
                {
                    return nullGroup;
                }

                return null;
            }

            public int Count
            {
                get
                {
                    return (groups is null ? 0 : groups.Count) + (nullGroup is null ? 0 : 1);
                }
            }
        }

        /// <summary>
        /// Group values of one node, each stored with the GroupInfo it came from and wrapped in a
        /// GroupDataField.
        /// </summary>
        private class GroupsCache
        {
            private struct Cache
            {
                private readonly GroupInfo info;
                private readonly IDataField field;

                public Cache(GroupInfo info, IDataField field)
                {
                    this.info = info;
                    this.field = field;
                }

                public GroupInfo Info
                {
                    get
                    {
                        return info;
                    }
                }

                public IDataField Field
                {
                    get
                    {
                        return field;
                    }
                }
            }

            private Cache[] cache;

            public GroupsCache()
            {
            }

            /// <summary>
            /// One entry per GroupInfo, in list order; an empty list clears the cache.
            /// </summary>
            public void BuildCache(IList<GroupInfo> groups, IDataAccessor accessor)
            {
                if (groups.Count > 0)
                {
                    cache = new Cache[groups.Count];

                    for (var i = 0; i < groups.Count; i++)
                    {
                        var groupInfo = groups[i];

                        // Fields are found by Id when the accessor supports identifiers, otherwise
                        // by IndexId.
                        var field = accessor.SupportsIdentifiers ? accessor[groupInfo.Id] : accessor[groupInfo.IndexId];

                        ref var info = ref cache[i]; 
                        info = new Cache(groupInfo, new GroupDataField(field));
                    }
                }
                else
                {
                    cache = null;
                }
            }

            /// <summary>
            /// Linear search through the cached entries. A GroupInfo with an Id is matched by Id,
            /// otherwise by IndexId; the first match wins, and null means not cached.
            /// </summary>
            public IDataField GetValue(GroupInfo groupInfo)
            {
                IDataField field = null;

                if (cache != null)
                {
                    foreach (var item in cache)
                    {
                        if (groupInfo.Id is not null)
                        {
                            if (object.Equals(groupInfo.Id, item.Info.Id))
                            {
                                field = item.Field;

                                break;
                            }
                        }
                        else if (object.Equals(groupInfo.IndexId, item.Info.IndexId))
                        {
                            field = item.Field;

                            break;
                        }
                    }
                }

                return field;
            }
        }

        /// <summary>
        /// Same pattern as the query tasks, answering whether the node has any unfiltered child.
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
                get
                {
                    return result;
                }
            }

            public void Execute()
            {
                result = SafeHasNonFilteredChildren(node);
            }

            /// <summary>
            /// Any visible child answers yes. A collapsed node has no visible children, so its
            /// direct children are checked for the filter flag instead. An expanded node with no
            /// visible child answers no.
            /// </summary>
            public static bool SafeHasNonFilteredChildren(Node parent)
            {
                if (parent.VisibleChildren > 0)
                {
                    return true;
                }
                else if (!parent.Expanded && parent.NodeContainer != null)
                {
                    foreach (var item in parent.NodeContainer)
                    {
                        if (!item.Filtered)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        private sealed class NewHeightTask : ITask
        {
            readonly Node node;
            readonly int newHeight;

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
            /// Does nothing when the height is unchanged. Otherwise it stores the new height and,
            /// when a grid exists, raises the grid's event and passes old and new height to the
            /// context, so both can adjust.
            /// </summary>
            public static void Execute(Node node, int newHeight)
            {
                if (node.height != newHeight)
                {
                    var oldHeight = node.height;

                    node.height = newHeight;

                    var privateContext = node.PrivateContext;

                    if (privateContext is not null && privateContext.Grid is not null)
                    {
                        privateContext.Grid.impl.FireRowHeightChanged(node.Row);

                        privateContext.FireRowHeightChanged(oldHeight, newHeight, node);
                    }
                }
            }
        }

        private sealed class PropertyIdChangedTask : ITask
        {
            private readonly IDataField field;
            private readonly Node node;

            public PropertyIdChangedTask(Node node, IDataField field)
            {
                this.node = node;
                this.field = field;
            }

            public void Execute()
            {
                Execute(node, field);
            }

            /// <summary>
            /// SafeUpdate runs first, so the node is re-sorted, regrouped and re-filtered before
            /// its cell is flashed. With a field and a grid, the changed cell is repainted and
            /// highlighted using the grid's interval and color, and RowUpdated is raised. A null
            /// field only repositions the node.
            /// </summary>
            public static void Execute(Node node, IDataField field)
            {
                node.SafeUpdate();

                if (field is not null)
                {
                    var privateContext = node.PrivateContext;

                    if (privateContext is not null && privateContext.Grid is not null)
                    {
                        // The cell is looked up by Id or by index, depending on whether the
                        // field's own accessor supports identifiers.
                        var fieldValue = field.DataAccessor.SupportsIdentifiers? node.Row[field.Id] : node.Row[field.Index];

                        if (fieldValue is not null)
                        {
                            fieldValue.Invalidate();
                            fieldValue.Highlight(node.Row.Grid.Highlighting.Interval, node.Row.Grid.Highlighting.Color);
                        }

                        privateContext.Grid.impl.FireRowUpdated(node.Row, field);
                    }
                }
            }
        }

        /// <summary>
        /// Runs SafeRemoveChild on the dispatcher's thread and keeps its result for the caller.
        /// </summary>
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
                get
                {
                    return success;
                }
            }

            public void Execute()
            {
                success = parent.SafeRemoveChild(child);
            }
        }

        internal sealed class SetDataSourceTask : ITask
        {
            private readonly Node node;
            private readonly object dataSource;

            public SetDataSourceTask(Node node, object dataSource)
            {
                this.node = node;
                this.dataSource = dataSource;
            }

            public void Execute()
            {
                Execute(node, dataSource);
            }

            public static void Execute(Node node, object dataSource)
            {
            }
        }

        /// <summary>
        /// Assigns Dock on the dispatcher's thread, where its SafeUpdate calls take place.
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
        /// Writes the tag into the grid's RowTags under the node's key; a null tag removes the
        /// entry, and with no grid nothing is stored.
        /// </summary>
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
                var privateContext = node.PrivateContext;

                var grid = privateContext is null ? null : privateContext.Grid;

                if (grid is not null)
                {
                    if (tag is null)
                    {
                        grid.impl.RowTags.ResetValue(node.key);
                    }
                    else
                    {
                        grid.impl.RowTags.SetValue(node.key, tag);
                    }
                }
            }

            public void Execute()
            {
                Execute(node, tag);
            }
        }

        internal sealed class SetVisibleChildIndexTask : ITask
        {
            private readonly Node node;
            private readonly int index;
            private bool success;

            public SetVisibleChildIndexTask(Node node, int index)
            {
                this.node = node;
                this.index = index;
            }

            /// <summary>
            /// The index must fall within the parent's visible children and the node must be shown;
            /// then the move is made and RowMoved is raised on a live grid. Otherwise it returns
            /// false and nothing changes.
            /// </summary>
            public static bool Execute(Node node, int index)
            {
                if (node.Visible && index >= 0 && index < node.Parent.VisibleChildren)
                {
                    node.VisibleChildIndex = index;

                    var privateContext = node.PrivateContext;

                    var grid = privateContext is null ? null : privateContext.Grid;

                    if (grid is not null && !grid.IsDisposed)
                    {
                        grid.impl.FireRowMoved(node.Row);
                    }

                    return true;
                }

                return false;
            }

            public int Index
            {
                get
                {
                    return index;
                }
            }

            public void Execute()
            {
                success = Execute(node, index);
            }

            public bool Success
            {
                get
                {
                    return success;
                }
            }
        }

        /// <summary>
        /// Takes the sort snapshot and then the group snapshot on the dispatcher's thread; the
        /// child constructor uses it when another thread must do the work.
        /// </summary>
        private sealed class UpdateSnapshotsTask : ITask
        {
            private readonly Node node;

            public UpdateSnapshotsTask(Node node)
            {
                this.node = node;
            }

            public void Execute()
            {
                node.UpdateSortSnapshot();
                node.UpdateGroupSnapshot();
            }
        }
    }
}
