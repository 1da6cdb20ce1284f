using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Represents private part of Context.
	/// </summary>
	internal sealed class PrivateContext : IDisposable
	{
		/// <summary>
		/// Static class unique key.
		/// </summary>
		private static long ClassKey;

		/// <summary>
		/// Gets unique class key.
		/// </summary>
		internal readonly long _key;

		/// <summary>
		/// Current focused row.
		/// </summary>
		private int _focusedRow = -1;

		/// <summary>
		/// Indicates if sort is disabled.
		/// </summary>
		private bool _sortDisabled;

		/// <summary>
		/// Indicates if rows are being attached.
		/// </summary>
		private bool _attachingRow;

		/// <summary>
		/// <b>true</b> if something not empty setted to Sort collection.
		/// </summary>
		private bool _hasSort;

		/// <summary>
		/// Context bounds.
		/// </summary>
		private Rectangle bounds;
		
		/// <summary>
		/// Groups collections per header.
		/// </summary>
		private IList<IList<GroupInfo>> _groupCollection = new List<IList<GroupInfo>>();

		/// <summary>
		/// Sort collections per header.
		/// </summary>
		private IList<IList<SortInfo>> _sortCollection  = new List<IList<SortInfo>>();

		/// <summary>
		/// Empty list.
		/// </summary>
		private static readonly IList<Row> EmptyList = new System.Collections.ObjectModel.ReadOnlyCollection<Row>(new List<Row>());

		/// <summary>
		/// Indicates to start usage of the object referrer.
		/// </summary>
		private bool _useObjectReferrer;

		/// <summary>
		/// Object referrer. It makes fast search of object nodes.
		/// </summary>
		private Dictionary<object, object> _referrer;	//Object referrer

		/// <summary>
		/// Cell appearance for even rows.
		/// </summary>
		private readonly Appearance _cellEvenAppearance;

		/// <summary>
		/// Cell appearance for odd rows.
		/// </summary>
		private readonly Appearance _cellOddAppearance;

		/// <summary>
		/// Gets the current layout
		/// </summary>
		/// <value>
		/// Current layout.
		/// </value>
		private IContextLayout _layout;

		/// <summary>
		/// Total height of the visible rows.
		/// </summary>
		private int _height;

		/// <summary>
		/// Filter instance.
		/// </summary>
		private IFilter _filter;

		/// <summary>
		/// Gets Rows container.
		/// </summary>
		/// <value>Container.</value>
		private readonly RowContainer _rows;

		/// <summary>
		/// Gets the dispatcher for this context.
		/// </summary>
		/// <value>Dispatcher.</value>
		private readonly IDispatcher _dispatcher;

		/// <summary>
		/// Gets custom sort object.
		/// </summary>
		/// <value>Custom sort instance.</value>
		private ICustomSort _customSort;

		/// <summary>
		/// Gets the grid that current context instance supports.
		/// </summary>
		/// <remarks>
		/// For popup window,for example, there will be null.
		/// </remarks>
		private readonly Grid _grid;

		/// <summary>
		/// Header collection. Returns current header where row(s)/cell(s) is/are visualized.
		/// </summary>
		private readonly Ui.HeaderCollection _headerCollection;

		/// <summary>
		/// Context root node.
		/// </summary>
		private readonly Node _root;

		/// <summary>
		/// Gets the Node collection for this context.
		/// </summary>
		private readonly Ui.NodeCollection _nodes;

		/// <summary>
		/// RowCollection reference.
		/// </summary>
		private readonly Ui.RowCollection _rowCollection;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PrivateContext"/> class.
		/// </summary>
		/// <param name="dispatcher">The dispatcher.</param>
		public PrivateContext(IDispatcher dispatcher)
		{
			// Atomic increment, so contexts built on different threads still get distinct keys.
			_key = Interlocked.Increment(ref ClassKey);

			_rowCollection = new RowCollection(this);

			_dispatcher = dispatcher;
			_rows = new RowContainer();
			_root = new RootNode(this, dispatcher);
			_nodes = new NodeCollection(_root);
			
			// The root is expanded from the start so its children's rows can become visible
			// without an explicit expand.
			_root.Expanded = true;	//Expand itself by default.

			// Visible height and layout notifications are kept up to date only through these two
			// handlers; Dispose unsubscribes them.
			_rows.RowsAdded += new EventHandler<AddRowEventArgs>(OnRowsAdded);
			_rows.RowsRemoved += new EventHandler<RemoveRowEventArgs>(OnRowsRemoved);

			// Even and odd rows share a -1 key into their own PropertyAppearance, with the grid
			// preferences behind it; a change repaints the grid.
			_cellEvenAppearance = new VirtualAppearance(-1L, new PropertyAppearance(), Preferences.Grid.EvenRowsAppearance, () => { if (_grid != null) _grid.Invalidate(); });
			_cellOddAppearance = new VirtualAppearance(-1L, new PropertyAppearance(), Preferences.Grid.OddRowsAppearance, () => { if (_grid != null) _grid.Invalidate(); });
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrivateContext"/> class.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="headerCollection">The header collection.</param>
		/// <param name="dispatcher">The dispatcher.</param>
		public PrivateContext(Grid grid, Ui.HeaderCollection headerCollection, IDispatcher dispatcher) : this(dispatcher)
		{
			_grid = grid;
			_key = Interlocked.Increment(ref ClassKey);

			_rowCollection = new RowCollection(this);

			_headerCollection = headerCollection;
			
			// Both collections are built from the header collection, so this must run after it is
			// assigned.
			SafeRebuildSortCollection();
			UpdateGroupsCollection();
		}

		/// <summary>
		/// Gets the height of this context.
		/// </summary>
		/// <value>The hight of this context.</value>
		public int Height
		{
			get
			{
				return _height;
			}
		}

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		/// <value>The bounds.</value>
		public Rectangle Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		/// <summary>
		/// Safes the sets the bounds.
		/// </summary>
		/// <param name="newBounds">The new bounds.</param>
		/// <remarks>
		/// <para>This method doesn't validate cross-thread operations, so it must be used carefully.</para>
		/// </remarks>
		public void SafeSetBounds(Rectangle newBounds)
		{
			// The event fires only on a real change, so setting the same rectangle twice raises
			// nothing.
			if (!this.bounds.Equals(newBounds))
			{
				this.bounds = newBounds;
				FireBoundsChanged(newBounds);
			}
		}

		/// <summary>
		/// Safes the sets layout.
		/// </summary>
		/// <param name="newLayout">The new layout.</param>
		/// <remarks>
		/// <para>This method doesn't validate cross-thread operations, so it must be used carefully.</para>
		/// </remarks>
		public void SafeSetLayout(IContextLayout newLayout)
		{
			_layout = newLayout;
		}

		/// <summary>
		/// Finds the first row with the specified data object.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <returns>A row if founded; otherwice null.</returns>
		internal Row FindFirstRow(object dataObject)
		{
			// The first lookup builds the referrer from the whole node tree; later lookups reuse
			// it.
			InitializeObjectReferrer();

			object reference;

			// A null data object is never a key, so it always yields null here.
			if (_referrer != null && dataObject != null && _referrer.TryGetValue(dataObject, out reference))
			{
				// A referrer value is either a single Node or, once two or more nodes share the
				// object, an IList<Node>.
				IList<Node> list = reference as IList<Node>;
				if (list == null)
				{
					return ((Node)reference).Row;
				}
				else if (list.Count > 0)
				{
					return list[0].Row;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears the referrers.
		/// </summary>
		/// <remarks>
		/// <para>This method will not initialize referrer.</para>
		/// </remarks>
		internal void ClearRefferers()
		{
			if (_referrer != null)
			{
				_referrer.Clear();
			}
		}

		/// <summary>
		/// Finds all rows with the specified dataobject.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <returns>A list of rows.</returns>
		internal IList<Row> Find(object dataObject)
		{
			// Same lazy set-up as FindFirstRow; every path returns a read-only list, and misses
			// share the static EmptyList.
			InitializeObjectReferrer();

			object reference;

			if (_referrer != null && dataObject != null && _referrer.TryGetValue(dataObject, out reference))
			{
				IList<Node> list = reference as IList<Node>;

				List<Row> rows = null;

				if (list == null)
				{
					rows = new List<Row>();
					rows.Add(((Node)reference).Row);
				}
				else if (list.Count > 0)
				{
					rows = new List<Row>();

					for (int i = 0; i < list.Count; i++)
					{
						rows.Add(list[i].Row);
					}
				}

				if (rows == null)
				{
					return EmptyList;
				}
				else
				{
					return new System.Collections.ObjectModel.ReadOnlyCollection<Row>(rows);
				}
			}

			return EmptyList;
		}

		/// <summary>
		/// Initializes the object referrer.
		/// </summary>
		private void InitializeObjectReferrer()
		{
			// The recursive walk runs once per context; after that, nodes are added and removed
			// one at a time through the methods below.
			if (!_useObjectReferrer)
			{
				if (_referrer == null)
				{
					_referrer = new Dictionary<object, object>();
				}

				_root.AddToReferrerRecursively(this);

				_useObjectReferrer = true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance use object referrer instance or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if to use referrer; otherwice, <c>false</c>.
		/// </value>
		public bool UseObjectReferrer
		{
			get
			{
				return _useObjectReferrer;
			}
		}

		/// <summary>
		/// Adds the node to referrer.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void AddNodeToReferrer(Node node)
		{
			// Nodes with a negative level carry no data object, so they are never registered.
			object obj = node.Level >= 0 ? node.DataAccessor.DataObject : null;

			// Value-type objects are skipped, so rows bound to them are never found by Find or
			// FindFirstRow.
			if (_referrer != null && obj != null && !(obj is ValueType))
			{
				object reference;

				if (_referrer.TryGetValue(obj, out reference))
				{
					IList<Node> list = reference as IList<Node>;

					// A second node for the same object turns the single entry into a list. For
					// example, object A maps to node1; adding node2 changes the entry to [node1,
					// node2].
					if (list == null)
					{
						list = new List<Node>();
						list.Add((Node)reference);
						_referrer[obj] = list;
					}

					list.Add(node);
				}
				else
				{
					_referrer.Add(obj, node);
				}
			}
		}

		/// <summary>
		/// Removes the node from referrer.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void RemoveNodeFromReferrer(Node node)
		{
			object obj = node.DataAccessor.DataObject;

			object reference;

			if (_referrer != null && obj != null && !(obj is ValueType) && _referrer.TryGetValue(obj, out reference))
			{
				IList<Node> list = reference as IList<Node>;

				if (list != null)
				{
					list.Remove(node);

					// Once one node is left, the list is replaced by that node, so the single-node
					// form comes back.
					if (list.Count == 1)
					{
						_referrer[obj] = list[0];
					}
				}
				else
				{
					// A single entry is removed under its data-object key.
					_referrer.Remove(obj);
				}
			}
		}

		/// <summary>
		/// Occurs when visible rows height has been changed.
		/// </summary>
		internal event EventHandler<EventArgs> VisibleRowsHeightChanged;

		/// <summary>
		/// Occurs when context bounds has been changed.
		/// </summary>
		internal event EventHandler<ContextBoundsChangedEventArgs> BoundsChanged;

		/// <summary>
		/// Sets the new focused row and notifies.
		/// </summary>
		/// <param name="newRow">The new row index.</param>
		/// <param name="notify">if set to <c>true</c> the grid will be notified with new value.</param>
		public void SetNewFocusedRow(int newRow, bool notify)
		{
			if (_focusedRow != newRow)
			{
				// Valid values run from -1, meaning no focus, to Count - 1; anything else throws
				// through ExceptionManager.
				if (newRow < -1 || newRow >= _rowCollection.Count)
				{
					ExceptionManager.Throw(OutOfRangeExceptionType.FocusOutOfRange);
				}

				int oldRow = _focusedRow;

				_focusedRow = newRow;

				// Both the old and new rows are invalidated, so the focus mark is redrawn on each.
				if (oldRow >= 0 && oldRow < _rowCollection.Count)
				{
					_rowCollection[oldRow].Invalidate();
				}

				if (_focusedRow >= 0 && _focusedRow < _rowCollection.Count)
				{
					_rowCollection[_focusedRow].Invalidate();
				}

				// The grid is told of the change only when notify is set, but its current node is
				// updated whenever a grid exists.
				if (notify && _grid != null)
				{
					_grid._impl.FireFocusedRowChanged(
						(oldRow >= 0 && oldRow < _rowCollection.Count) ? _rowCollection[oldRow] : null,
						(_focusedRow >= 0 && _focusedRow < _rowCollection.Count) ? _rowCollection[_focusedRow] : null
					);
				}

				if (_grid != null)
				{
					Row row = (_focusedRow >= 0 && _focusedRow < _rowCollection.Count) ? _rowCollection[_focusedRow] : null;

					// With no focused row, the current node becomes null.
					_grid._impl.ChangeCurrent(row != null ? row.node : null);
				}
			}
		}

		/// <summary>
		/// Gets the rows container.
		/// </summary>
		public RowContainer Rows
		{
			get
			{
				return _rows;
			}
		}

		/// <summary>
		/// Gets the context root node.
		/// </summary>
		public Node Root
		{
			get {return _root;}
		}

		/// <summary>
		/// Gets the nodes collection.
		/// </summary>
		public NodeCollection Nodes
		{
			get {return _nodes;}
		}
	
		/// <summary>
		/// Gets the header collection.
		/// </summary>
		public Ui.HeaderCollection HeaderCollection
		{
			get { return _headerCollection; }
		}

		/// <summary>
		/// Gets the dispatcher.
		/// </summary>
		/// <value>The dispatcher.</value>
		public IDispatcher Dispatcher
		{
			get
			{
				return this._dispatcher;
			}
		}

		/// <summary>
		/// Gets the whole grid instance.
		/// </summary>
		/// <value>The grid instance.</value>
		public Grid Grid
		{
			get
			{
				return this._grid;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [attaching row].
		/// </summary>
		/// <value>
		///   <c>true</c> if [attaching row]; otherwise, <c>false</c>.
		/// </value>
		public bool AttachingRow
		{
			get
			{
				return _attachingRow;
			}

			set
			{
				this._attachingRow = value;
			}
		}

		/// <summary>
		/// Gets or sets the filter.
		/// </summary>
		public IFilter Filter
		{
			get
			{
				return _filter;
			}

			set
			{
				// Assigning the same filter again does nothing; a new filter moves the
				// subscription and is applied at once.
				if (_filter != value)
				{
					if (_filter != null)
					{
						_filter.FilterUpdated -= new EventHandler<EventArgs>(OnFilterUpdated);
					}

					_filter = value;

					if (_filter != null)
					{
						_filter.FilterUpdated += new EventHandler<EventArgs>(OnFilterUpdated);
					}

					// The filter runs on the calling thread right away.
					FilterUpdateTask.Execute(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the custom sort.
		/// </summary>
		/// <value>The custom sort.</value>
		public ICustomSort CustomSort
		{
			get
			{
				return this._customSort;
			}

			set
			{
				this._customSort = value;

				SafeUpdateSort();
			}
		}

		/// <summary>
		/// Gets the RowCollection.
		/// </summary>
		/// <value>Row collection.</value>
		public Ui.RowCollection RowCollection
		{
			get { return _rowCollection; }
		}

		/// <summary>
		/// Gets the groups.
		/// </summary>
		/// <value>The groups.</value>
		internal IList<IList<GroupInfo>> Groups
		{
			get
			{
				return _groupCollection;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has sort applied.
		/// </summary>
		public bool HasSort
		{
			get
			{
				return this._hasSort;
			}
		}

		/// <summary>
		/// Gets the layout.
		/// </summary>
		public IContextLayout Layout
		{
			get
			{
				return _layout;
			}
		}

		/// <summary>
		/// Gets the cell even appearance.
		/// </summary>
		public Appearance CellEvenAppearance
		{
			get
			{
				return _cellEvenAppearance;
			}
		}

		/// <summary>
		/// Gets the cell odd appearance.
		/// </summary>
		public Appearance CellOddAppearance
		{
			get
			{
				return _cellOddAppearance;
			}
		}

		/// <summary>
		/// Gets or sets the index of the focused row.
		/// </summary>
		/// <value>Current index of row that has a focus.</value>
		/// <exception cref="OutOfRangeException">Value must be between -1 and Context.Rows.Count.</exception>
		/// <remarks>
		/// <para>Set value to -1 means no focus.</para>
		/// </remarks>
		public int FocusedRow
		{
			get
			{
				return _focusedRow;
			}

			set
			{
				SetNewFocusedRow(value, true);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether sort is disabled.
		/// </summary>
		public bool SortDisabled
		{
			get
			{
				return _sortDisabled;
			}

			set
			{
				_sortDisabled = value;
			}
		}

		/// <summary>
		/// Gets the sort.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Collection of columns with sort method.</returns>
		public IList<SortInfo> GetSort(Node item)
		{
			// With sort disabled, every node gets null, the same as having no sort.
			if (_sortDisabled)
			{
				return null;
			}

			int level = item.Level;

			// The sort list is chosen by node level; deeper levels reuse the last header's list.
			// For example, with two headers, levels 0 and 1 use their own lists and level 3 uses
			// index 1.
			if (level >= 0 && level < _sortCollection.Count)
			{
				return _sortCollection[level];
			}

			if (_sortCollection.Count > 0)
			{
				return _sortCollection[_sortCollection.Count - 1];
			}

			return null;
		}

		/// <summary>
		/// Removes the specified <paramref name="node"/> from its parent.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Returns <c>true</c> if the specified node is successfully removed; otherwise, <c>false</c>.</returns>
		public bool Remove(Node node)
		{
			// Off the GUI thread, the removal runs there synchronously, so its result can be
			// returned.
			if (_dispatcher.SynchronizationRequired)
			{
				bool retValue = false;

				_dispatcher.SyncDispatch(new DelegateTask(delegate()
					{
						retValue = RemoveInGUIThread(node);
					})
				);

				return retValue;
			}
			{
				return RemoveInGUIThread(node);
			}
		}

		/// <summary>
		/// Removes the node in GUI thread.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Returns <c>true</c> if the specified node is successfully removed; otherwise, <c>false</c>.</returns>
		public static bool RemoveInGUIThread(Node node)
		{
			Node parent = node.Parent;
			
			if (parent != null)
			{
				if (parent.RemoveChild(node))
				{
					// Group parents left empty are removed too, walking up until a non-group node,
					// a node with children, or a node with no parent.
					while (parent.IsGroup && parent.Parent != null && parent.ChildrenCount == 0)
					{
						Node parent2 = parent.Parent;
						parent2.RemoveChild(parent);
						parent = parent2;
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Finds a row by specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>A row.</returns>
		public Node Find(int index)
		{
			RowItem item = _rows.Find(index);
			if (item == null)
			{
				return null;
			}

			return item.Node;
		}

		/// <summary>
		/// Fires a row height changed.
		/// </summary>
		/// <param name="oldHeight">The old height.</param>
		/// <param name="newHeight">The new height.</param>
		/// <param name="node">The node.</param>
		internal void FireRowHeightChanged(int oldHeight, int newHeight, Node node)
		{
			// The total changes by the difference. For example, a total of 100 with a row going
			// from 20 to 25 gives 105.
			this._height -= oldHeight;
			this._height += newHeight;

			if (_layout != null)
			{
				_layout.OnRowHeightChanged(node,
					oldHeight,
					newHeight);
			}

			FireHeightChanged();

			if (this._grid != null)
			{
				this._grid._impl.FireRowHeightChanged(node.Row);
			}
		}

		/// <summary>
		/// Initializes the specified grid layout class.
		/// </summary>
		/// <param name="gridLayout">The layout class.</param>
		internal void Initialize(IContextLayout gridLayout)
		{
			SafeSetLayout(gridLayout);
		}

		/// <summary>
		/// Fires a height changed event.
		/// </summary>
		internal void FireHeightChanged()
		{
			if (VisibleRowsHeightChanged != null)
			{
				VisibleRowsHeightChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fires a bounds changed event.
		/// </summary>
		/// <param name="newBounds">The new bounds.</param>
		internal void FireBoundsChanged(Rectangle newBounds)
		{
			if (BoundsChanged != null)
			{
				BoundsChanged(this, new ContextBoundsChangedEventArgs(_rowCollection, newBounds));
			}
		}

		/// <summary>
		/// Disposes all resources.
		/// </summary>
		public void Dispose()
		{
			// UseObjectReferrer goes back to false, so the flag never points at a cleared
			// referrer.
			if (_referrer != null)
			{
				_referrer.Clear();
				_referrer = null;

				_useObjectReferrer = false;
			}

			_rows.RowsAdded -= new EventHandler<AddRowEventArgs>(OnRowsAdded);
			_rows.RowsRemoved -= new EventHandler<RemoveRowEventArgs>(OnRowsRemoved);

			// Only the current filter is still subscribed; filters set earlier were unsubscribed
			// in the setter.
			if (_filter != null)
			{
				_filter.FilterUpdated -= new EventHandler<EventArgs>(OnFilterUpdated);
			}

			_root.Dispose();
		}

		/// <summary>
		/// Called when filter updated.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnFilterUpdated(object sender, EventArgs e)
		{
			// Off the GUI thread the filter update is queued for the dispatcher rather than run in
			// place.
			if (_dispatcher.SynchronizationRequired)
			{
				FilterUpdateTask task = new FilterUpdateTask(this);

				_dispatcher.Dispatch(task);
			}
			else
			{
				FilterUpdateTask.Execute(this);
			}
		}

		/// <summary>
		/// Called when rows added.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="AddRowEventArgs"/> instance containing the event data.</param>
		private void OnRowsAdded(object sender, AddRowEventArgs e)
		{
			if (_layout != null)
			{
				_layout.OnShowRow(e.RowItem.Node, e.RowItem.Index);
			}

			// Rows of zero height leave the total as it is and raise no event.
			int count = this._height + e.RowItem.Node.Row.Height;
			if (count != this._height)
			{
				this._height = count;
				FireHeightChanged();
			}

			if (_rowCollection.Grid != null)
			{
				// Visibility is reported only for initialized nodes.
				if (e.RowItem.Node.IsInitialized)
				{
					_rowCollection.Grid._impl.FireRowVisibilityChanged(e.RowItem.Node.Row);
				}
			}
		}

		/// <summary>
		/// Called when rows removed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RemoveRowEventArgs"/> instance containing the event data.</param>
		private void OnRowsRemoved(object sender, RemoveRowEventArgs e)
		{
			if (_layout != null)
			{
				_layout.OnHideNodes(e.Index, e.Count);
			}

			// The event carries either a single node or a list of nodes; the height of each is
			// subtracted.
			int count = this._height;

			if (e.Node != null)
			{
				count -= e.Node.Row.Height;
			}
			else if (e.Nodes != null)
			{
				foreach (Node node in e.Nodes)
				{
					count -= node.Row.Height;
				}
			}

			if (count != this._height)
			{
				this._height = count;
				FireHeightChanged();
			}

			if (_rowCollection.Grid != null)
			{
				// Nodes that are being removed get no visibility event.
				if (e.Node != null && !e.Node.IsRemoving)
				{
					_rowCollection.Grid._impl.FireRowVisibilityChanged(e.Node.Row);
				}
				else if (e.Nodes != null)
				{
					foreach (Node node in e.Nodes)
					{
						if (!node.IsRemoving)
						{
							_rowCollection.Grid._impl.FireRowVisibilityChanged(node.Row);
						}
					}
				}
			}
		}

		/// <summary>
		/// Safes the update sort.
		/// </summary>
		private void SafeUpdateSort()
		{
			// The focused node is captured before resorting, so focus follows that node rather
			// than staying at the old index.
			Node node = null;
			if (_focusedRow >= 0 && _focusedRow < _rows.Count)
			{
				RowItem item = _rows.Find(_focusedRow);
				node = (item != null) ? item.Node : null;
			}

			// The order matters. Sort lists are rebuilt, then each node's snapshot, then children
			// are sorted, rows rebuilt, focus restored, and finally indexes refreshed.
			SafeRebuildSortCollection();
			_root.UpdateSortSnapshotRecursively();
			_root.SortChildrenRecursively();
			_rows.RebuildRows(_root);
			
			if (node != null)
			{
				// Going through FocusedRow validates the index and notifies the grid.
				this.FocusedRow = node.RowIndex;
			}

			_rows.ReindexAll();
		}

		/// <summary>
		/// Safes the rebuild sort collection.
		/// </summary>
		private void SafeRebuildSortCollection()
		{
			List<IList<SortInfo>> collection = new List<IList<SortInfo>>();

			// Starts as false and is set again only if some header has sort columns.
			_hasSort = false;

			if (_headerCollection != null)
			{
				foreach (Ui.Header header in _headerCollection)
				{
					// One entry per header, indexed by level. Each holds a copy of the header's
					// sort list, or null when that header has none.
					IList<SortInfo> sort = (header._impl.Sort.Count > 0) ? new List<SortInfo>(header._impl.Sort) : null;
					collection.Add(sort);

					if (sort != null)
					{
						_hasSort = true;
					}
				}
			}

			_sortCollection = collection;
		}

		/// <summary>
		/// Sorts the changed.
		/// </summary>
		public void SortChanged()
		{
			// Off the GUI thread the update is queued without waiting, so the sort may not be
			// applied yet when this returns.
			if (_dispatcher.SynchronizationRequired)
			{
				_dispatcher.Dispatch(new DelegateTask(delegate()
					{
						SafeUpdateSort();
					})
				);
			}
			else
			{
				SafeUpdateSort();
			}
		}

		/// <summary>
		/// Updates the groups collection.
		/// </summary>
		public void UpdateGroupsCollection()
		{
			List<IList<GroupInfo>> collection = new List<IList<GroupInfo>>();

			// One list per header, indexed by level; a header with no grouped columns gets an
			// empty list, not null.
			foreach (Ui.Header header in _headerCollection)
			{
				List<GroupInfo> list = new List<GroupInfo>();

				foreach (Ui.Column column in header.GroupedColumns)
				{
					// Each entry records the column's Id and its Index.
					list.Add(new GroupInfo(column.Id, column.Index));
				}

				collection.Add(list);
			}

			_groupCollection = collection;
		}

		/// <summary>
		/// Represents a task to find bottom fully visible row in grid collection.
		/// </summary>
		internal sealed class BottomFullyVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly Ui.RowCollection rowCollection;
			private Ui.Row row;

			/// <summary>
			/// Initializes a new instance of the <see cref="BottomFullyVisibleRowTask"/> class.
			/// </summary>
			/// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			public BottomFullyVisibleRowTask(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <value>The row.</value>
			public Ui.Row Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			/// <returns>Row.</returns>
			public static Ui.Row GetRow(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				// With no layout, -1 is passed to the row collection indexer.
				int index = (layout != null) ? layout.BottomFullyVisibleIndex : -1;

				return rowCollection[index];
			}
		}

		/// <summary>
		/// Represents a task to find bottom visible row in grid collection.
		/// </summary>
		internal sealed class BottomVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly Ui.RowCollection rowCollection;
			private Ui.Row row;

			/// <summary>
			/// Initializes a new instance of the <see cref="BottomVisibleRowTask"/> class.
			/// </summary>
			/// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			public BottomVisibleRowTask(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <value>The row.</value>
			public Ui.Row Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			/// <returns>Row.</returns>
			public static Ui.Row GetRow(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				int index = (layout != null) ? layout.BottomVisibleIndex : -1;

				return rowCollection[index];
			}
		}

		/// <summary>
		/// Represents a task to update filter.
		/// </summary>
		internal sealed class FilterUpdateTask : ITask
		{
			private readonly PrivateContext context;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="FilterUpdateTask"/> class.
			/// </summary>
			/// <param name="context">The context.</param>
			public FilterUpdateTask(PrivateContext context)
			{
				this.context = context;
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				Execute(context);
			}

			/// <summary>
			/// Executes the specified context.
			/// </summary>
			/// <param name="context">The context.</param>
			public static void Execute(PrivateContext context)
			{
				// Reapplies the current filter, which may be null, across the whole tree.
				context._root.UpdateFilterRecursively(context._filter);
			}
		}

		/// <summary>
		/// Represents a task to find child row.
		/// </summary>
		internal sealed class FindChildTask : ITask
		{
			private readonly RowContainer container;
			private readonly int index;
			private Ui.Row row;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="FindChildTask"/> class.
			/// </summary>
			/// <param name="container">The container.</param>
			/// <param name="index">The index.</param>
			public FindChildTask(RowContainer container, int index)
			{
				this.container = container;
				this.index = index;
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <value>The row.</value>
			public Ui.Row Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				// A missing index yields a null row rather than an exception.
				RowItem item = container.Find(index);
				row = (item != null) ? item.Node.Row : null;
			}
		}

		/// <summary>
		/// Represents a task to get the number of rows.
		/// </summary>
		internal sealed class GetCountTask : ITask
		{
			private readonly RowContainer container;
			private int count;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="GetCountTask"/> class.
			/// </summary>
			/// <param name="container">The container.</param>
			public GetCountTask(RowContainer container)
			{
				this.container = container;
			}

			/// <summary>
			/// Gets the number of rows.
			/// </summary>
			/// <value>The number of rows.</value>
			public int Count
			{
				get
				{
					return count;
				}
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				count = container.Count;
			}
		}

		/// <summary>
		/// Represents a task to get the top visible row from grid.
		/// </summary>
		internal sealed class TopVisibleRowTask : ITask
		{
			private readonly IContextLayout layout;
			private readonly Ui.RowCollection rowCollection;
			private Ui.Row row;

			/// <summary>
			/// Initializes a new instance of the <see cref="TopVisibleRowTask"/> class.
			/// </summary>
            /// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			public TopVisibleRowTask(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <value>The row.</value>
			public Ui.Row Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Executes this task.
			/// </summary>
			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			/// <summary>
			/// Gets the row.
			/// </summary>
			/// <param name="rowCollection">The row collection.</param>
			/// <param name="layout">The layout.</param>
			/// <returns>Row.</returns>
			public static Ui.Row GetRow(Ui.RowCollection rowCollection, IContextLayout layout)
			{
				int index = (layout != null) ? layout.FirstVisibleIndex : -1;

				return rowCollection[index];
			}
		}
	}
}
