/*
 * Holds the per-grid state behind a tree of nodes: the root, the flat container of visible rows,
 * per-header sort and group settings, the filter, the focus, the total height of visible rows and
 * the bounds. Row container events keep that height total and the layout in step and raise height
 * and visibility notifications. Sort, filter and removal requests from another thread are routed
 * through the dispatcher before they touch the tree. A dictionary, built lazily, maps data objects
 * to the nodes showing them so rows can be found by data object. Dispose detaches the handlers and
 * the filter and disposes the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	internal sealed class PrivateContext : IDisposable
	{
		/// <summary>
		/// Index of the focused row in RowCollection, or -1 when no row has focus.
		/// </summary>
		private int focusedRow = -1;
		private IList<IList<GroupInfo>> groupCollection = new List<IList<GroupInfo>>();
		/// <summary>
		/// Shared counter that gives each instance a distinct key through Interlocked.Increment, so
		/// concurrent construction cannot hand out the same value.
		/// </summary>
		private static long classKey;
		internal readonly long key;
		/// <summary>
		/// One entry per header, indexed by node level; an entry is null when that header has no
		/// sort. SafeRebuildSortCollection replaces it as a whole.
		/// </summary>
		private IList<IList<SortInfo>> sortCollection = new List<IList<SortInfo>>();
		private readonly Appearance cellEvenAppearance;
		private readonly Appearance cellOddAppearance;
		private readonly IDispatcher dispatcher;
		private readonly Grid grid;
		private readonly HeaderCollection headerCollection;
		private readonly Node root;
		private readonly NodeCollection nodes;
		private readonly RowCollection rowCollection;
		private readonly RowContainer rows;
		private IFilter _filter;
		private ICustomSort _customSort;
		private bool hasSort;
		/// <summary>
		/// Sum of the heights of the rows now in the row container, kept current by the add, remove
		/// and height-change handlers.
		/// </summary>
		private int height;
		private IContextLayout layout;
		private bool attachingRow;
		internal event EventHandler<EventArgs> VisibleRowsHeightChanged;
		/// <summary>
		/// Handlers are added and removed without a lock: each pass combines against a snapshot and
		/// retries if CompareExchange finds that another thread changed the field meanwhile.
		/// </summary>
		internal event EventHandler<ContextBoundsChangedEventArgs> BoundsChanged
		{
			add
			{
				EventHandler<ContextBoundsChangedEventArgs> evt = boundsChanged;
				for (;;)
				{
					EventHandler<ContextBoundsChangedEventArgs> localEvt = evt;
					EventHandler<ContextBoundsChangedEventArgs> newEvt = (EventHandler<ContextBoundsChangedEventArgs>)Delegate.Combine(localEvt, value);
					evt = Interlocked.CompareExchange(ref boundsChanged, newEvt, localEvt);
					if ((object)evt == (object)localEvt)
						break;
				}
			}
			remove
			{
				EventHandler<ContextBoundsChangedEventArgs> evt = boundsChanged;
				for (;;)
				{
					EventHandler<ContextBoundsChangedEventArgs> localEvt = evt;
					EventHandler<ContextBoundsChangedEventArgs> newEvt = (EventHandler<ContextBoundsChangedEventArgs>)Delegate.Remove(localEvt, value);
					evt = Interlocked.CompareExchange(ref boundsChanged, newEvt, localEvt);
					if ((object)evt == (object)localEvt)
						break;
				}
			}
		}

		public PrivateContext(IDispatcher dispatcher)
		{
			key = Interlocked.Increment(ref classKey);
			rowCollection = new RowCollection(this);
			this.dispatcher = dispatcher;
			rows = new RowContainer();
			root = new RootNode(this, dispatcher);
			nodes = new NodeCollection(root);
			root.Expanded = true;
			// These handlers are removed again in Dispose.
			rows.RowsAdded += OnRowsAdded;
			rows.RowsRemoved += OnRowsRemoved;
			// The callbacks read the grid field when they run, not when they are created, so once
			// the grid constructor assigns grid, an appearance change invalidates that grid; in a
			// context without a grid they do nothing.
			cellEvenAppearance = new VirtualAppearance(-1, new PropertyAppearance(), Preferences.Grid.EvenRowsAppearance, delegate
																																{ if (grid != null) grid.Invalidate(); });
			cellOddAppearance = new VirtualAppearance(-1, new PropertyAppearance(), Preferences.Grid.OddRowsAppearance, delegate
																																{ if (grid != null) grid.Invalidate(); });
		}

		public PrivateContext(Grid grid, HeaderCollection headerCollection, IDispatcher dispatcher)
			: this(dispatcher)
		{
			this.grid = grid;
			key = Interlocked.Increment(ref classKey);
			rowCollection = new RowCollection(this);
			this.headerCollection = headerCollection;
			// Sort and group settings are read from the headers only after both grid and
			// headerCollection have been assigned.
			SafeRebuildSortCollection();
			UpdateGroupsCollection();
		}

		public RowContainer Rows
		{
			get
			{ return rows; }
		}

		public Node Root
		{
			get
			{ return root; }
		}

		public NodeCollection Nodes
		{
			get
			{ return nodes; }
		}

		public HeaderCollection HeaderCollection
		{
			get
			{ return headerCollection; }
		}

		public IDispatcher Dispatcher
		{
			get
			{ return dispatcher; }
		}

		public Grid Grid
		{
			get
			{ return grid; }
		}

		public bool AttachingRow
		{
			get
			{ return attachingRow; }
			set
			{ attachingRow = value; }
		}

		public IFilter Filter
		{
			get
			{ return _filter; }
			set
			{
				// Only a different instance triggers work: the handler moves from the old filter
				// to the new one, and the filter is applied to the whole tree at once on the
				// calling thread.
				if (!ReferenceEquals(_filter, value))
				{
					if (_filter != null)
					{
						_filter.FilterUpdated -= OnFilterUpdated;
					}
					_filter = value;
					if (_filter != null)
					{
						_filter.FilterUpdated += OnFilterUpdated;
					}
					FilterUpdateTask.Execute(this);
				}
			}
		}

		public ICustomSort CustomSort
		{
			get
			{ return _customSort; }
			set
			{
				// Every assignment, even of the same sort, sorts the tree again and rebuilds the
				// rows.
				_customSort = value;
				SafeUpdateSort();
			}
		}

		public RowCollection RowCollection
		{
			get
			{ return rowCollection; }
		}

		internal IList<IList<GroupInfo>> Groups
		{
			get
			{ return groupCollection; }
		}

		public bool HasSort
		{
			get
			{ return hasSort; }
		}

		public IContextLayout Layout
		{
			get
			{ return layout; }
		}

		public Appearance CellEvenAppearance
		{
			get
			{ return cellEvenAppearance; }
		}

		public Appearance CellOddAppearance
		{
			get
			{ return cellOddAppearance; }
		}

		/// <summary>
		/// Shared read-only empty result for Find(object), so callers cannot add to it.
		/// </summary>
		private static readonly IList<Row> emptyList = new ReadOnlyCollection<Row>(new List<Row>());

		public int FocusedRow
		{
			get
			{ return focusedRow; }
			set
			{ SetNewFocusedRow(value, true); }
		}

		public void SetNewFocusedRow(int newRow, bool notify)
		{
			if (focusedRow != newRow)
			{
				// Valid values run from -1 (no focus) to Count - 1; e.g. with 5 rows, 5 is
				// rejected through ExceptionManager before any state changes.
				if (newRow < -1 || newRow >= rowCollection.Count)
				{
					ExceptionManager.Throw(OutOfRangeExceptionType.FocusOutOfRange);
				}
				int oldRow = focusedRow;
				focusedRow = newRow;
				// Both the old and the new row are repainted; the range checks skip -1 and indexes
				// past the end.
				if (oldRow >= 0 && oldRow < rowCollection.Count)
				{
					rowCollection[oldRow].Invalidate();
				}
				if (focusedRow >= 0 && focusedRow < rowCollection.Count)
				{
					rowCollection[focusedRow].Invalidate();
				}
				// notify controls only the FocusedRowChanged event; the grid's current node is
				// updated either way and set to null when focus is cleared.
				if (notify && grid != null)
				{
					grid.impl.FireFocusedRowChanged(oldRow >= 0 && oldRow < rowCollection.Count ? rowCollection[oldRow] : null, focusedRow >= 0 && focusedRow < rowCollection.Count ? rowCollection[focusedRow] : null);
				}
				if (grid != null)
				{
					Row nr = focusedRow >= 0 && focusedRow < rowCollection.Count ? rowCollection[focusedRow] : null;
					grid.impl.ChangeCurrent(nr != null ? nr.node : null);
				}
			}
		}

		public IList<SortInfo> GetSort(Node item)
		{
			// Sort settings are looked up by node level, and levels past the last entry reuse it;
			// e.g. with two entries a level-3 node gets entry 1. With no entries the result is
			// null.
			int index = item.Level;
			if (index >= 0 && index < sortCollection.Count)
			{
				return sortCollection[index];
			}
			else
			{
				return sortCollection.Count > 0 ? sortCollection[sortCollection.Count - 1] : null;
			}
		}

		public bool Remove(Node node)
		{
			// Off the GUI thread the removal runs through SyncDispatch, and the method returns
			// whatever the delegate has written to result once that call returns.
			if (dispatcher.SynchronizationRequired)
			{
				bool result = false;
				dispatcher.SyncDispatch(new DelegateTask(delegate
				{ result = RemoveInGUIThread(node); }));
				return result;
			}
			return RemoveInGUIThread(node);
		}

		public static bool RemoveInGUIThread(Node node)
		{
			Node parent = node.Parent;
			if (parent != null)
			{
				if (parent.RemoveChild(node))
				{
					// Group nodes left without children are removed upward, stopping at a
					// non-group node or at a node with no parent. E.g. removing the last row of
					// group B, where B is the only child of group A, removes B and then A. The
					// result is true as soon as the node itself was removed.
					while (parent.IsGroup && parent.Parent != null && parent.ChildrenCount == 0)
					{
						Node grandParent = parent.Parent;
						grandParent.RemoveChild(parent);
						parent = grandParent;
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		public Node Find(int index)
		{
			RowItem item = rows.Find(index);
			if (item == null)
			{
				return null;
			}
			else
			{
				return item.Node;
			}
		}

		internal void FireRowHeightChanged(int oldHeight, int newHeight, Node node)
		{
			// Adjusts the running total by the difference, e.g. 100 with a row going from 20 to 30
			// becomes 110. The layout is told first, then height listeners, then the grid.
			height -= oldHeight;
			height += newHeight;
			if (layout != null)
			{
				layout.OnRowHeightChanged(node, oldHeight, newHeight);
			}
			FireHeightChanged();
			if (grid != null)
			{
				grid.impl.FireRowHeightChanged(node.Row);
			}
		}

		internal void Initialize(IContextLayout gridLayout)
		{
			SafeSetLayout(gridLayout);
		}

		/// <summary>
		/// Wraps the row lookup as a task so the dispatcher can run it; the result is read from Row
		/// after Execute, and callers can also invoke GetRow directly.
		/// </summary>
		internal sealed class BottomFullyVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly RowCollection rowCollection;
			private Row row;

			public BottomFullyVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			public Row Row
			{
				get
				{ return row; }
			}

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				// Without a layout, -1 is passed to the row collection indexer.
				int index = layout != null ? layout.BottomFullyVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		internal sealed class BottomVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly RowCollection rowCollection;
			private Row row;

			public BottomVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			public Row Row
			{
				get
				{ return row; }
			}

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				int index = layout != null ? layout.BottomVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		internal sealed class FindChildTask : ITask
		{
			private readonly RowContainer container;
			private readonly int index;
			private Row row;

			public FindChildTask(RowContainer container, int index)
			{
				this.container = container;
				this.index = index;
			}

			public Row Row
			{
				get
				{ return row; }
			}

			public void Execute()
			{
				RowItem rowItem = container.Find(index);
				// Row is null when the container has no item at the index.
				row = rowItem != null ? rowItem.Node.Row : null;
			}
		}

		internal sealed class GetCountTask : ITask
		{
			private readonly RowContainer container;
			private int count;

			public GetCountTask(RowContainer container)
			{
				this.container = container;
			}

			public int Count
			{
				get
				{ return count; }
			}

			public void Execute()
			{
				count = container.Count;
			}
		}

		internal sealed class TopVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly RowCollection rowCollection;
			private Row row;

			public TopVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			public Row Row
			{
				get
				{ return row; }
			}

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				int index = layout != null ? layout.FirstVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		/// <summary>
		/// Applies the current filter to the whole tree from the root. The static overload runs it
		/// at once; the instance form lets the dispatcher run it later.
		/// </summary>
		internal sealed class FilterUpdateTask : ITask
		{
			private readonly PrivateContext context;

			public FilterUpdateTask(PrivateContext context)
			{
				this.context = context;
			}

			public void Execute()
			{
				Execute(context);
			}

			public static void Execute(PrivateContext context)
			{
				context.root.UpdateFilterRecursively(context._filter);
			}
		}

		internal void FireHeightChanged()
		{
			if (VisibleRowsHeightChanged != null)
			{
				VisibleRowsHeightChanged(this, EventArgs.Empty);
			}
		}

		internal void FireBoundsChanged(Rectangle newBounds)
		{
			if (boundsChanged != null)
			{
				boundsChanged(this, new ContextBoundsChangedEventArgs(rowCollection, newBounds));
			}
		}

		public void Dispose()
		{
			// Clears the data object index and resets the flag, so a later lookup would build the
			// index again.
			if (referrer != null)
			{
				referrer.Clear();
				referrer = null;
				useObjectReferrer = false;
			}
			rows.RowsAdded -= OnRowsAdded;
			rows.RowsRemoved -= OnRowsRemoved;
			if (_filter != null)
			{
				_filter.FilterUpdated -= OnFilterUpdated;
			}
			root.Dispose();
		}

		private void OnFilterUpdated(object sender, EventArgs e)
		{
			// Filter changes can arrive on any thread; off the GUI thread the update is queued
			// with Dispatch instead of running in place.
			if (dispatcher.SynchronizationRequired)
			{
				FilterUpdateTask updateTask = new FilterUpdateTask(this);
				dispatcher.Dispatch(updateTask);
			}
			else
			{
				FilterUpdateTask.Execute(this);
			}
		}

		private void OnRowsAdded(object sender, AddRowEventArgs e)
		{
			if (layout != null)
			{
				layout.OnShowRow(e.RowItem.Node, e.RowItem.Index);
			}
			// Height listeners are notified only when the total actually changes, so adding a row
			// of height 0 raises nothing.
			int newHeight = height + e.RowItem.Node.Row.Height;
			if (newHeight != height)
			{
				height = newHeight;
				FireHeightChanged();
			}
			// Visibility is reported only for nodes that are already initialized.
			if (rowCollection.Grid != null && e.RowItem.Node.IsInitialized)
			{
				rowCollection.Grid.impl.FireRowVisibilityChanged(e.RowItem.Node.Row);
			}
		}

		private void OnRowsRemoved(object sender, RemoveRowEventArgs e)
		{
			if (layout != null)
			{
				layout.OnHideNodes(e.Index, e.Count);
			}
			int newHeight = height;
			// A removal reports either one node or a list of nodes, and the heights of all of them
			// are subtracted.
			if (e.Node != null)
			{
				newHeight -= e.Node.Row.Height;
			}
			else
				if (e.Nodes != null)
				{
					foreach (Node node in e.Nodes)
					{
						newHeight -= node.Row.Height;
					}
				}
			if (newHeight != height)
			{
				height = newHeight;
				FireHeightChanged();
			}
			if (rowCollection.Grid != null)
			{
				// Nodes flagged IsRemoving get no visibility event.
				if (e.Node != null && !e.Node.IsRemoving)
				{
					rowCollection.Grid.impl.FireRowVisibilityChanged(e.Node.Row);
				}
				else
					if (e.Nodes != null)
					{
						foreach (Node node in e.Nodes)
						{
							if (!node.IsRemoving)
							{
								rowCollection.Grid.impl.FireRowVisibilityChanged(node.Row);
							}
						}
					}
			}
		}

		private void SafeUpdateSort()
		{
			// The focused node is captured before the rows are rebuilt, so focus follows that node
			// to its new index after sorting.
			Node focusedNode = null;
			if (focusedRow >= 0 && focusedRow < rows.Count)
			{
				RowItem riFocused = rows.Find(focusedRow);
				focusedNode = riFocused != null ? riFocused.Node : null;
			}
			// Order matters: settings are copied from the headers first, then each node snapshots
			// them, children are sorted, and only then is the flat row list rebuilt from the tree.
			SafeRebuildSortCollection();
			root.UpdateSortSnapshotRecursively();
			root.SortChildrenRecursively();
			rows.RebuildRows(root);
			if (focusedNode != null)
			{
				FocusedRow = focusedNode.RowIndex;
			}
		}

		private void SafeRebuildSortCollection()
		{
			List<IList<SortInfo>> newSortCollection = new List<IList<SortInfo>>();
			hasSort = false;
			if (headerCollection != null)
			{
				foreach (Header header in headerCollection)
				{
					// Each header's sort list is copied, so later edits to a header take effect
					// only on the next rebuild; headers with no sort add null to keep indexes
					// aligned with levels.
					IList<SortInfo> newSort = header.impl.Sort.Count > 0 ? new List<SortInfo>(header.impl.Sort) : null;
					newSortCollection.Add(newSort);
					if (newSort != null)
					{
						hasSort = true;
					}
				}
			}
			sortCollection = newSortCollection;
		}

        public void SortChanged()
		{
			// Off the GUI thread the re-sort is queued with Dispatch, and this method may return
			// before it has run.
			if (dispatcher.SynchronizationRequired)
			{
				dispatcher.Dispatch(new DelegateTask(delegate
				{ SafeUpdateSort(); }));
			}
			else
			{
				SafeUpdateSort();
			}
		}

        public void UpdateGroupsCollection()
		{
			// Builds one list per header, in header order, holding the id and index of each
			// grouped column, then swaps the whole collection in.
			IList<IList<GroupInfo>> newGroupCollection = new List<IList<GroupInfo>>();
			foreach (Header header in headerCollection)
			{
				List<GroupInfo> info = new List<GroupInfo>();
				foreach (Column col in header.GroupedColumns)
				{
					info.Add(new GroupInfo(col.Id, col.Index));
				}
				newGroupCollection.Add(info);
			}
			groupCollection = newGroupCollection;
		}

		public int Height
		{
			get
			{ return height; }
		}

		public Rectangle Bounds
		{
			get
			{ return bounds; }
		}

		public void SafeSetBounds(Rectangle newBounds)
		{
			// Listeners get BoundsChanged only when the rectangle actually differs.
			if (!bounds.Equals(newBounds))
			{
				bounds = newBounds;
				FireBoundsChanged(newBounds);
			}
		}

		public void SafeSetLayout(IContextLayout newLayout)
		{
			layout = newLayout;
		}

		private Rectangle bounds;
		private EventHandler<ContextBoundsChangedEventArgs> boundsChanged;

		internal Row FindFirstRow(object dataObject)
		{
			// The index is filled on first use by asking the root to register its nodes, so only
			// the first lookup pays that cost.
			InitializeObjectReferrer();
			if (referrer != null && dataObject != null)
			{
				object data;
				if (referrer.TryGetValue(dataObject, out data))
				{
					IList<Node> list = data as IList<Node>;
					// An entry holds either one Node or, when several nodes share the data object,
					// a list of them; here the first node's row is returned.
					if (list == null)
					{
						return ((Node) data).Row;
					}
					else
						if (list.Count > 0)
						{
							return list[0].Row;
						}
				}
			}
			return null;
		}

		internal IList<Row> Find(object dataObject)
		{
			InitializeObjectReferrer();
			if (referrer != null && dataObject != null)
			{
				object data;
				if (referrer.TryGetValue(dataObject, out data))
				{
					IList<Node> list = data as IList<Node>;
					List<Row> rows = null;
					if (list == null)
					{
						rows = new List<Row>();
						rows.Add(((Node) data).Row);
					}
					else
						if (list.Count > 0)
						{
							rows = new List<Row>();
							for (int i = 0; i < list.Count; i++)
							{
								rows.Add(list[i].Row);
							}
						}
					// rows stays null only for an empty node list, which yields the shared empty
					// result.
					if (rows == null)
					{
						return emptyList;
					}
					else
					{
						return new ReadOnlyCollection<Row>(rows);
					}
				}
			}
			return emptyList;
		}

		private void InitializeObjectReferrer()
		{
			if (!useObjectReferrer)
			{
				if (referrer == null)
				{
					referrer = new Dictionary<object, object>();
				}
				root.AddToReferrerRecursively(this);
				useObjectReferrer = true;
			}
		}

		public bool UseObjectReferrer
		{
			get
			{ return useObjectReferrer; }
		}

		private bool useObjectReferrer;
		/// <summary>
		/// Maps a data object to its Node, or to an IList&lt;Node&gt; once a second node shows the
		/// same object.
		/// </summary>
		private Dictionary<object, object> referrer;

		internal void AddNodeToReferrer(Node node)
		{
			// Nodes with a negative level give no data object, and boxed value types are never
			// indexed, so only reference-typed data objects can be found.
			object dataObject = node.Level >= 0 ? node.DataAccessor.DataObject : null;
			if (referrer != null && dataObject != null && !(dataObject is ValueType))
			{
				object data;
				if (referrer.TryGetValue(dataObject, out data))
				{
					IList<Node> list = data as IList<Node>;
					// The second node for an object turns the single entry into a list that holds
					// both.
					if (list == null)
					{
						list = new List<Node>();
						list.Add((Node) data);
						referrer[dataObject] = list;
					}
					list.Add(node);
				}
				else
				{
					referrer.Add(dataObject, node);
				}
			}
		}

		internal void RemoveNodeFromReferrer(Node node)
		{
			object dataObject = node.DataAccessor.DataObject;
			if (referrer != null && dataObject != null && !(dataObject is ValueType))
			{
				object data;
				if (referrer.TryGetValue(dataObject, out data))
				{
					IList<Node> list = data as IList<Node>;
					if (list != null)
					{
						list.Remove(node);
						// When one node is left, the list collapses back to the single-node form.
						if (list.Count == 1)
						{
							referrer[dataObject] = list[0];
						}
					}
					else
					{
						// A single-node entry is dropped for that data object.
						referrer.Remove(dataObject);
					}
				}
			}
		}
	}
}
