using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Exceptions;
using Cysavan.Wpf.Threading;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// A node of the grid's row tree: the root of a context, a data row or a group row. A node is
	/// visible when it has a row item in the context's row container; its parent keeps the counts
	/// of visible children and descendants.
	/// </summary>
	internal class Node : IDisposable
	{
		[Flags]
		private enum StateFlags : ushort
		{
			Initialized = 0x1,
			Disposed = 0x2,
			Filtered = 0x4,
			Expanded = 0x8,
			Selected = 0x10,
			Group = 0x20,
			Removing = 0x40,
			AddDataRow = 0x80,
		}

		private const double RowDefaultHeight = 16;
		private const double GroupRowDefaultHeight = 20;

		private static long ClassKey;

		private readonly IDataAccessor _dataAccessor;
		internal readonly long _key;
		private readonly PrivateContext _context;
		private NodeContainer _children;
		private GroupCollection _groupCollection;
		private Node _parent;
		private RowItem _rowItem;
		internal ValueCache[] _sortCache;
		private StateFlags _state;
		private int _totalVisibleChildren;
		private int _visibleChildren;
		private double _height = RowDefaultHeight;
		internal int _index = -1;

		/// <summary>
		/// Creates the root node of a context.
		/// </summary>
		internal Node(PrivateContext context)
		{
			_key = Interlocked.Increment(ref ClassKey);
			_context = context;
		}

		public Node(Node parent, IDataAccessor dataAccessor)
		{
			_key = Interlocked.Increment(ref ClassKey);

			if (dataAccessor == null)
			{
				throw new ArgumentNullException("dataAccessor");
			}

			_parent = parent;
			_dataAccessor = dataAccessor;

			UpdateSortSnapshot();

			dataAccessor.FieldChanged += OnFieldChanged;
		}

		public void Dispose()
		{
			if ((_state & StateFlags.Disposed) == 0)
			{
				_dataAccessor.FieldChanged -= OnFieldChanged;
				_state |= StateFlags.Disposed;
			}
		}

		private void OnFieldChanged(object sender, FieldChangedEventArgs e)
		{
			Update(e.Field, false);
		}

		public IDataAccessor DataAccessor
		{
			get { return _dataAccessor; }
		}

		/// <summary>
		/// The header whose columns this node's cells use.
		/// </summary>
		internal Header Header
		{
			get { return _parent == null ? null : _parent.ChildrenHeader; }
		}

		/// <summary>
		/// The header of the next level down; a group passes on its parent's. Deeper levels than
		/// there are headers reuse the last one.
		/// </summary>
		private Header ChildrenHeader
		{
			get
			{
				if (IsGroup && _parent != null)
				{
					return _parent.ChildrenHeader;
				}

				var context = PrivateContext;
				if (context != null && context.HeaderCollection != null)
				{
					var nextLevel = Level + 1;
					if (nextLevel < context.HeaderCollection.Count)
					{
						return context.HeaderCollection[nextLevel];
					}
				}

				return _parent == null ? null : _parent.ChildrenHeader;
			}
		}

		public int RowIndex
		{
			get
			{
				var context = PrivateContext;
				return _rowItem == null || context == null ? -1 : context.Rows.Find(_rowItem);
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
		/// -1 for the root. Groups take the level of the rows they group, so grouping does not
		/// change a row's level.
		/// </summary>
		public int Level
		{
			get { return _parent == null ? -1 : _parent.Level + (_parent.IsGroup ? 0 : 1); }
		}

		public PrivateContext PrivateContext
		{
			get { return _parent == null ? _context : _parent.PrivateContext; }
		}

		private GridControl Grid
		{
			get
			{
				var context = PrivateContext;
				return context == null ? null : context.Grid;
			}
		}

		public Node Parent
		{
			get { return _parent; }
		}

		public Row Row
		{
			get { return new Row(this); }
		}

		public bool Visible
		{
			get { return _parent == null || _rowItem != null; }
		}

		/// <summary>
		/// A group counts as filtered when none of its children is shown by the filters.
		/// </summary>
		private bool GroupFiltered
		{
			get
			{
				if (_children != null)
				{
					foreach (Node child in _children)
					{
						if (child.IsGroup ? !child.GroupFiltered : !child.Filtered)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		public bool Filtered
		{
			get { return _parent != null && (_state & StateFlags.Filtered) != 0; }
			set
			{
				if (value && _parent != null)
				{
					_state |= StateFlags.Filtered;

					if (Visible)
					{
						Hide();

						// A group left without shown rows is hidden too.
						_parent.HideToTopGroupParent();
					}
				}
				else if (!value && _parent != null)
				{
					_state &= ~StateFlags.Filtered;

					if (!Visible && _parent.Visible && _parent.Expanded)
					{
						Show();

						if ((_state & StateFlags.Initialized) != 0)
						{
							ShowFromTopGroupParent();
						}
					}
				}
			}
		}

		public bool Expanded
		{
			get { return _parent == null || (_state & StateFlags.Expanded) != 0; }
			set
			{
				var grid = Grid;
				if (_parent == null || (grid != null && grid.Internal.FireRowExpansionChanging(Row, value)))
				{
					return;
				}

				var changed = value != Expanded;
				if (value)
				{
					_state |= StateFlags.Expanded;

					if ((!Visible || changed) && !Filtered && _parent.Visible && _parent.Expanded)
					{
						Show();
					}
				}
				else
				{
					_state &= ~StateFlags.Expanded;

					if (Visible && _children != null)
					{
						foreach (Node child in _children)
						{
							child.Hide();
						}
					}
				}

				if (changed && grid != null)
				{
					grid.Internal.InvalidateRow(this);
					grid.Internal.FireRowExpansionChanged(Row);
				}
			}
		}

		/// <summary>
		/// The grid may change the requested state through its selection-changing event. A row
		/// is not selected while selection is disabled, nor a second row while multiple selection
		/// is disabled.
		/// </summary>
		public bool Selected
		{
			get { return (_state & StateFlags.Selected) != 0; }
			set
			{
				var grid = Grid;
				if (grid != null)
				{
					value = grid.Internal.FireSelectionChanging(Row, value);
				}

				var changed = value != Selected;
				if (value)
				{
					if (grid != null)
					{
						if (!grid.SettingsSelection.Enabled)
						{
							return;
						}

						if (!grid.SettingsSelection.MultipleEnabled && grid.Internal.SelectionCount >= 1)
						{
							return;
						}
					}

					_state |= StateFlags.Selected;
				}
				else
				{
					_state &= ~StateFlags.Selected;
				}

				if (changed && grid != null)
				{
					UpdateSelection();
					grid.Internal.InvalidateRow(this);
					grid.Internal.FireSelectionChanged(Row);
				}
			}
		}

		public void UpdateSelection()
		{
			var grid = Grid;
			if (grid != null)
			{
				grid.Internal.UpdateSelection(this);
			}
		}

		public bool Focused
		{
			get
			{
				var context = PrivateContext;
				return _rowItem != null && context != null && context.FocusedRow == RowIndex;
			}
		}

		public bool IsGroup
		{
			get { return (_state & StateFlags.Group) != 0; }
		}

		public bool IsDisposed
		{
			get { return (_state & StateFlags.Disposed) != 0; }
		}

		public bool IsAddDataRow
		{
			get { return (_state & StateFlags.AddDataRow) != 0; }
		}

		public bool IsAddDataRowIndirectly
		{
			get { return IsAddDataRow || (_parent != null && _parent.IsAddDataRowIndirectly); }
		}

		public int ChildrenCount
		{
			get { return _children == null ? 0 : _children.Count; }
		}

		public int VisibleChildren
		{
			get { return _visibleChildren; }
		}

		public int TotalVisibleChildren
		{
			get { return _totalVisibleChildren; }
		}

		/// <summary>
		/// True when this node's row comes right after its parent's row.
		/// </summary>
		public bool IsFirstVisibleChild
		{
			get { return _rowItem != null && _parent != null && RowIndex == _parent.RowIndex + 1; }
		}

		public int ChildIndex
		{
			get { return _parent == null ? -1 : _parent._children.Find(this); }
		}

		public double Height
		{
			get { return _height; }
			set
			{
				if (_height != value)
				{
					_height = value;

					var grid = Grid;
					if (grid != null)
					{
						grid.Internal.FireRowHeightChanged(Row);
						grid.Internal.InvalidateRows();
					}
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
				var context = PrivateContext;
				return context != null ? context.Dispatcher : DispatcherProvider.Dispatcher;
			}
		}

		private bool SynchronizationRequired
		{
			get
			{
				var dispatcher = Dispatcher;
				return dispatcher != null && dispatcher.SynchronizationRequired;
			}
		}

		public Node AddChild(IDataAccessor childDataAccessor)
		{
			return AddChild(null, childDataAccessor);
		}

		/// <summary>
		/// Adds a child for the accessor on the dispatcher thread. A hierarchical data object
		/// becomes a node that builds its own children. Returns null when the node could not be
		/// added, for example under a node no longer in a grid.
		/// </summary>
		public Node AddChild(int? where, IDataAccessor childDataAccessor)
		{
			Node node = null;
			DelegateTask.CallBack add = () =>
			{
				var grid = Grid;
				var hierarchicalFields = childDataAccessor.HierarchicalFields;
				node = (grid != null && !grid.DataSettingsDeclarativeHierarchy) || hierarchicalFields == null || hierarchicalFields.Count == 0
					? new Node(this, childDataAccessor)
					: new HierarchicalNode(this, childDataAccessor, hierarchicalFields);

				if (!SafeAddToChildren(node, where))
				{
					node.Dispose();
					node = null;
				}
			};

			if (SynchronizationRequired)
				Dispatcher.SyncDispatch(new DelegateTask(add));
			else
				add();

			return node;
		}

		protected virtual void OnAddedToParent()
		{
		}

		private bool SafeAddToChildren(Node node, int? where)
		{
			// The first row of a level that has no header brings one with a column per field; the
			// designer's sample rows show the headers written there instead.
			var grid = Grid;
			if (grid != null && grid.Headers.Count == node.Level && !DesignerProperties.GetIsInDesignMode(grid))
			{
				grid.Headers.Add(Header.FromDataAccessor(node.DataAccessor));
			}

			if (!PlaceChild(node, where))
			{
				return false;
			}

			node._state |= StateFlags.Initialized;

			var context = PrivateContext;
			if (!context.AttachingRow)
			{
				if (context.Grid != null)
				{
					context.Grid.Internal.FireRowAdded(node.Row);
				}

				node.ShowFromTopGroupParent();
			}

			node.OnAddedToParent();
			return true;
		}

		/// <summary>
		/// Puts a node among the children: under the group its values select when the child level
		/// is grouped, at its sorted position when sorted, else at the given position or the end
		/// (but before the add-new row). Then the filters decide whether it shows.
		/// </summary>
		private bool PlaceChild(Node node, int? where)
		{
			var context = PrivateContext;
			if (context == null)
			{
				return false;
			}

			var parent = this;
			if (!IsGroup && !node.IsGroup)
			{
				var groups = Level + 1 < context.Groups.Count ? context.Groups[Level + 1] : null;
				if (groups != null && groups.Count > 0)
				{
					parent = FindOrCreateGroup(groups, node);
					node._parent = parent;
					where = null;
				}
			}

			if (parent._children == null)
			{
				parent._children = new NodeContainer();
			}

			var children = parent._children;
			var index = Math.Max(0, Math.Min(where ?? children.Count, children.Count));
			var sort = context.GetSort(node);
			if (sort != null)
			{
				index = children.FindInsertionPosition(sort, context.CustomSort, node);
			}
			else
			{
				while (!node.IsAddDataRow && index > 0 && children[index - 1].IsAddDataRow)
				{
					index--;
				}
			}

			children.Insert(index, node);

			if (!context.AttachingRow)
			{
				node.Filtered = node.IsGroup ? node.GroupFiltered : node.CheckIfFiltered;
			}
			return true;
		}

		/// <summary>
		/// Shows the hidden groups above this node once one of their rows is shown.
		/// </summary>
		private void ShowFromTopGroupParent()
		{
			Node topParent = null;

			for (var parent = _parent; parent != null && parent.IsGroup && !parent.Visible && !parent.GroupFiltered; parent = parent._parent)
			{
				topParent = parent;
			}

			if (topParent != null)
			{
				topParent.Show();

				if (Visible)
				{
					for (var parent = _parent; parent != null && parent.IsGroup && parent.Visible && parent.Filtered; parent = parent._parent)
					{
						parent._state &= ~StateFlags.Filtered;
					}
				}
			}
		}

		/// <summary>
		/// Hides this group, and the groups above it, once none of their rows is shown.
		/// </summary>
		private void HideToTopGroupParent()
		{
			Node topParent = null;

			for (var parent = this; parent != null && parent.IsGroup && parent.Visible && parent.GroupFiltered; parent = parent._parent)
			{
				topParent = parent;
			}

			if (topParent != null)
			{
				topParent.Hide();
			}
		}

		/// <summary>
		/// Finds, or creates, the innermost group for the node's values under its real
		/// (non-group) parent. The add-new row is never grouped.
		/// </summary>
		private Node FindOrCreateGroup(IList<GroupInfo> groups, Node node)
		{
			var parent = node._parent;
			while (parent != null && parent.IsGroup)
			{
				parent = parent._parent;
			}

			if (node.IsAddDataRow || parent == null)
			{
				return parent;
			}

			var accessor = node.DataAccessor;
			foreach (var info in groups)
			{
				var field = accessor.SupportsIdentifiers ? accessor[info.Id] : accessor[info.IndexId];
				var value = field == null ? null : field.Value;
				var next = parent._groupCollection == null ? null : parent._groupCollection.GetGroup(value);

				if (next == null)
				{
					next = new Node(parent, new GroupDataAccessor(info, field));
					next._height = GroupRowDefaultHeight;
					next._state |= StateFlags.Group | StateFlags.Expanded;
					next._children = new NodeContainer();

					if (parent._groupCollection == null)
					{
						parent._groupCollection = new GroupCollection();
					}
					parent._groupCollection.AddGroup(value, next);
					parent.SafeAddToChildren(next, null);
				}

				parent = next;
			}

			return parent;
		}

		public bool RemoveChild(Node node)
		{
			var removed = false;
			DelegateTask.CallBack remove = () => removed = SafeRemoveChild(node);

			if (SynchronizationRequired)
				Dispatcher.SyncDispatch(new DelegateTask(remove));
			else
				remove();

			return removed;
		}

		/// <summary>
		/// Removes a child with its descendants: RowRemoving is raised for each while they are
		/// still in place, then they are hidden and taken out, RowRemoved is raised and they are
		/// disposed.
		/// </summary>
		protected bool SafeRemoveChild(Node node)
		{
			var context = PrivateContext;
			if (node._parent != this || context == null)
			{
				return false;
			}

			var grid = context.Grid;
			var list = new List<Node> { node };
			node.CopyAllChildrenRecursively(list);

			foreach (var child in list)
			{
				child._state |= StateFlags.Removing;
				if (grid != null)
				{
					grid.Internal.FireRowRemoving(child.Row);
				}
			}

			TakeOutChild(node);

			foreach (var child in list)
			{
				if (grid != null)
				{
					grid.Internal.RemoveSelection(child);
					grid.Internal.FireRowRemoved(child.Row);
				}
			}

			HideToTopGroupParent();

			foreach (var child in list)
			{
				child.Dispose();
			}

			return true;
		}

		private void TakeOutChild(Node node)
		{
			if (node.Visible)
			{
				node.Hide();
			}

			_children.Remove(_children.Find(node));
			node._parent = null;

			if (_children.Count == 0 && !IsGroup)
			{
				_children = null;
			}

			if (node.IsGroup && _groupCollection != null)
			{
				_groupCollection.RemoveGroup(node);
			}
		}

		/// <summary>
		/// Drops all children without events, for example when the grid is cleared; the row
		/// container is emptied separately.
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
		/// Makes the node visible, with its shown descendants, when its parent is visible and
		/// expanded and the filters let it show.
		/// </summary>
		public bool Show()
		{
			if (_parent == null || !_parent.Visible)
			{
				return true;
			}

			if (!_parent.Expanded || (Filtered && (!IsGroup || GroupFiltered)))
			{
				return false;
			}

			var context = PrivateContext;
			if (context == null)
			{
				return false;
			}

			var result = false;
			if (_rowItem == null)
			{
				var index = context.Rows.FindInsertionPosition(this);
				_rowItem = new RowItem(this);
				_parent.OnShowChild(this);
				context.Rows.Insert(index, _rowItem);
				context.OnRowsInserted(index, 1);

				if (context.Grid != null)
				{
					context.Grid.Internal.InvalidateRows();
					if ((_state & StateFlags.Initialized) != 0)
					{
						context.Grid.Internal.FireRowVisibilityChanged(Row);
					}
				}

				result = true;
			}

			if (_children != null)
			{
				foreach (Node child in _children)
				{
					child.Show();
				}
			}

			if (Selected)
			{
				UpdateSelection();
			}

			return result;
		}

		/// <summary>
		/// Takes the node's row and the rows of its descendants out of the row container.
		/// </summary>
		public bool Hide()
		{
			if (_parent == null || _rowItem == null)
			{
				return true;
			}

			var context = PrivateContext;
			if (context == null)
			{
				return false;
			}

			var rowIndex = RowIndex;
			var count = _totalVisibleChildren + 1;
			var hidden = new List<Node>(count);

			for (var i = rowIndex + count - 1; i >= rowIndex; i--)
			{
				var node = context.GetVisibleNodeAt(i);
				node._parent.OnHideChild(node);

				if (context.FocusedRow == i)
				{
					context.FocusedRow = -1;
				}

				hidden.Add(node);
			}

			context.Rows.Remove(rowIndex, count);
			context.OnRowsRemoved(rowIndex, count);

			foreach (var node in hidden)
			{
				node._rowItem = null;
				if (node.Selected)
				{
					node.UpdateSelection();
				}
			}

			var grid = context.Grid;
			if (grid != null)
			{
				grid.Internal.InvalidateRows();
				foreach (var node in hidden)
				{
					if ((node._state & StateFlags.Removing) == 0)
					{
						grid.Internal.FireRowVisibilityChanged(node.Row);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Expands the parents of a hidden node and scrolls its row into view.
		/// </summary>
		public void EnsureVisible()
		{
			if (SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(EnsureVisible));
				return;
			}

			if (!Visible)
			{
				for (var parent = _parent; parent != null && !parent.IsRoot; parent = parent._parent)
				{
					parent.Expanded = true;
				}
			}

			var grid = Grid;
			if (Visible && grid != null)
			{
				grid.Internal.EnsureVisible(this);
			}
		}

		public void CollapseAll()
		{
			if (SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(false)));
				return;
			}

			SafeExpandAll(false);
		}

		public void ExpandAll()
		{
			if (SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(true)));
				return;
			}

			SafeExpandAll(true);
		}

		private void SafeExpandAll(bool expand)
		{
			if (!IsRoot)
			{
				Expanded = expand;
			}

			if (_children != null)
			{
				for (var i = 0; i < _children.Count; i++)
				{
					_children[i].SafeExpandAll(expand);
				}
			}
		}

		/// <summary>
		/// Moves the node to another position among its siblings. Sorted children keep their
		/// sorted order, so the move is ignored there.
		/// </summary>
		public void MoveChild(int position)
		{
			DelegateTask.CallBack move = () =>
			{
				if (position < 0 || position >= _parent.ChildrenCount)
				{
					ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
				}

				var context = PrivateContext;
				if (context == null || context.GetSort(this) != null)
				{
					return;
				}

				var focusedNode = context.GetVisibleNodeAt(context.FocusedRow);
				var visible = Visible;
				if (visible)
				{
					Hide();
				}

				_parent._children.Remove(_parent._children.Find(this));
				_parent._children.Insert(position, this);

				if (visible)
				{
					Show();
				}

				if (focusedNode != null)
				{
					context.FocusedRow = focusedNode.RowIndex;
				}
			};

			if (SynchronizationRequired)
				Dispatcher.SyncDispatch(new DelegateTask(move));
			else
				move();
		}

		/// <summary>
		/// Reacts to a change of a field, or of the whole data object when field is null, on the
		/// dispatcher thread: regroups, resorts and refilters the node, then refreshes its cells
		/// and raises RowUpdated.
		/// </summary>
		public void Update(IDataField field, bool highlightRowIfFieldNull)
		{
			DelegateTask.CallBack update = () => SafeUpdate(field, highlightRowIfFieldNull);

			if (SynchronizationRequired)
				Dispatcher.SyncDispatch(new DelegateTask(update));
			else
				update();
		}

		private void SafeUpdate(IDataField field, bool highlightRowIfFieldNull)
		{
			SafeUpdate();
			OnFieldUpdated(field);

			var grid = Grid;
			if (grid == null)
			{
				return;
			}

			var row = Row;
			var header = Header;
			var column = field == null || header == null
				? null
				: field.DataAccessor.SupportsIdentifiers ? header[field.Id] : header.Columns.Count > field.Index && field.Index >= 0 ? header.Columns[field.Index] : null;

			if (column != null)
			{
				var cell = row[column];
				if (column.Visible)
				{
					cell.Invalidate();
					if (grid.SettingsBlinking.Enabled)
					{
						cell.Blink(grid.SettingsBlinking.Duration, grid.AppearanceCellBlinkBackground);
					}
				}
			}
			else
			{
				// With no field, every visible cell blinks when asked to highlight the row.
				if (field == null && highlightRowIfFieldNull && header != null && grid.SettingsBlinking.Enabled)
				{
					foreach (var visibleColumn in header.VisibleColumns)
					{
						row[visibleColumn].Blink(grid.SettingsBlinking.Duration, grid.AppearanceCellBlinkBackground);
					}
				}

				grid.Internal.InvalidateRow(this);
			}

			grid.Internal.FireRowUpdated(row, field);
		}

		protected virtual void OnFieldUpdated(IDataField field)
		{
		}

		/// <summary>
		/// Brings the node in line with its current values: moves it to another group, or to its
		/// new sorted position, and shows or hides it as the filters now decide. The focused row
		/// keeps its focus through the move.
		/// </summary>
		public void SafeUpdate()
		{
			var context = PrivateContext;
			if ((_state & StateFlags.Initialized) == 0 || context == null || context.Grid == null)
			{
				return;
			}

			var focusedNode = context.GetVisibleNodeAt(context.FocusedRow);

			if (!UpdateGroup())
			{
				var sort = context.GetSort(this);
				if (sort != null)
				{
					UpdateSortSnapshot();

					var oldPosition = _parent._children.Find(this);
					var newPosition = _parent._children.MoveNodeToUpdatedPosition(sort, context.CustomSort, this, oldPosition);
					if (newPosition != oldPosition && Visible)
					{
						Hide();
						Show();
					}
				}
			}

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
				var filtered = CheckIfFiltered;
				if (filtered != Filtered)
				{
					Filtered = filtered;

					if (!filtered && _parent.IsGroup && !_parent.Visible)
					{
						ShowFromTopGroupParent();
					}
				}
			}

			if (focusedNode != null && context.GetVisibleNodeAt(context.FocusedRow) != focusedNode)
			{
				context.FocusedRow = focusedNode.RowIndex;
			}
		}

		/// <summary>
		/// Whether the grid's filter or the header's column filters hide this row; the add-new row
		/// is never filtered.
		/// </summary>
		private bool CheckIfFiltered
		{
			get
			{
				var context = PrivateContext;
				if (context == null || IsAddDataRow)
				{
					return false;
				}

				var row = Row;
				if (context.Filter != null && context.Filter.IsFiltered(row))
				{
					return true;
				}

				var header = Header;
				return header != null && header.Internal.Filter != null && header.Internal.Filter.IsFiltered(row);
			}
		}

		/// <summary>
		/// Moves a data row to the group its values now select. Groups left empty are removed.
		/// </summary>
		private bool UpdateGroup()
		{
			var context = PrivateContext;
			if (IsGroup || context == null)
			{
				return false;
			}

			var level = Level;
			var groups = level >= 0 && level < context.Groups.Count ? context.Groups[level] : null;
			if ((groups == null || groups.Count == 0) && !_parent.IsGroup)
			{
				return false;
			}

			var newGroup = FindOrCreateGroup(groups ?? new List<GroupInfo>(), this);
			var oldGroup = _parent;
			if (newGroup == oldGroup)
			{
				return false;
			}

			oldGroup.TakeOutChild(this);
			_parent = newGroup;
			UpdateSortSnapshot();
			newGroup.PlaceChild(this, null);
			ShowFromTopGroupParent();

			oldGroup.HideToTopGroupParent();
			for (var group = oldGroup; group.IsGroup && group._parent != null && group.ChildrenCount == 0;)
			{
				var empty = group;
				group = group._parent;
				group.SafeRemoveChild(empty);
			}

			return true;
		}

		public void ShowChildren()
		{
			if (_children != null)
			{
				foreach (Node child in _children)
				{
					child.Show();
				}
			}
		}

		/// <summary>
		/// Takes the data rows out of the groups below this node and groups them again by the
		/// current grouped columns; recurses into the data rows. Called while the context attaches
		/// rows, so nothing is shown; the caller shows the rows afterwards.
		/// </summary>
		public void UpdateGroupRecursively()
		{
			if (_children == null || _children.Count == 0)
			{
				return;
			}

			var realChildren = new List<Node>();
			foreach (Node child in _children)
			{
				child.AddRecursivelyRealDirectChildren(this, realChildren);
			}

			ClearChildren(false);

			foreach (var child in realChildren)
			{
				child._parent = this;
				PlaceChild(child, null);
			}

			foreach (var child in realChildren)
			{
				child.UpdateGroupRecursively();
			}
		}

		private void AddRecursivelyRealDirectChildren(Node realParent, IList<Node> realChildren)
		{
			if (!IsGroup)
			{
				_parent = realParent;
				_index = -1;
				_totalVisibleChildren = 0;
				_visibleChildren = 0;
				_rowItem = null;
				realChildren.Add(this);
			}
			else if (_children != null)
			{
				foreach (Node child in _children)
				{
					child.AddRecursivelyRealDirectChildren(realParent, realChildren);
				}
			}
		}

		/// <summary>
		/// Caches the values of the sorted fields, so comparisons do not read the data object.
		/// </summary>
		public void UpdateSortSnapshot()
		{
			var context = PrivateContext;
			var sort = context == null ? null : context.GetSort(this);

			if (sort != null)
			{
				_sortCache = new ValueCache[sort.Count];

				for (var i = 0; i < sort.Count; i++)
				{
					var field = _dataAccessor.SupportsIdentifiers ? _dataAccessor[sort[i].Id] : _dataAccessor[sort[i].Index];
					_sortCache[i] = new ValueCache(field == null ? null : field.Value);
				}
			}
			else
			{
				_sortCache = null;
			}
		}

		public void UpdateSortSnapshotRecursively()
		{
			if (!IsRoot)
			{
				UpdateSortSnapshot();
			}

			if (_children != null)
			{
				foreach (Node child in _children)
				{
					child.UpdateSortSnapshotRecursively();
				}
			}
		}

		public void SortChildrenRecursively()
		{
			var context = PrivateContext;
			if (context != null && _children != null && _children.Count > 0)
			{
				var sort = context.GetSort(_children[0]);
				if (sort != null)
				{
					_children.Sort(sort, context.CustomSort);
				}

				foreach (Node child in _children)
				{
					child.SortChildrenRecursively();
				}
			}
		}

		/// <summary>
		/// Applies the grid's filter and each level's column filters to the whole tree: rows are
		/// shown first, then hidden, then each group is hidden when none of its rows shows.
		/// </summary>
		public void UpdateFilterRecursively(IFilter filter)
		{
			var groups = new List<Node>();
			var toFilter = new List<Node>();
			var toUnfilter = new List<Node>();

			CollectFilterChanges(filter, groups, toFilter, toUnfilter);

			foreach (var node in toUnfilter)
			{
				node.Filtered = false;
			}

			for (var i = toFilter.Count - 1; i >= 0; i--)
			{
				toFilter[i].Filtered = true;
			}

			for (var i = groups.Count - 1; i >= 0; i--)
			{
				groups[i].Filtered = groups[i].GroupFiltered;
			}
		}

		private void CollectFilterChanges(IFilter filter, IList<Node> groups, IList<Node> toFilter, IList<Node> toUnfilter)
		{
			if (IsGroup)
			{
				groups.Add(this);
			}
			else if (!IsRoot)
			{
				var row = Row;
				var headerFilter = Header == null ? null : Header.Internal.Filter;
				var filtered = !IsAddDataRow && ((filter != null && filter.IsFiltered(row)) || (headerFilter != null && headerFilter.IsFiltered(row)));

				if (Filtered && !filtered)
				{
					toUnfilter.Add(this);
				}
				else if (!Filtered && filtered)
				{
					toFilter.Add(this);
				}
			}

			if (_children != null)
			{
				foreach (Node child in _children)
				{
					child.CollectFilterChanges(filter, groups, toFilter, toUnfilter);
				}
			}
		}

		private void CopyAllChildrenRecursively(ICollection<Node> list)
		{
			if (_children != null)
			{
				foreach (Node child in _children)
				{
					list.Add(child);
					child.CopyAllChildrenRecursively(list);
				}
			}
		}

		/// <summary>
		/// Marks the node as the add-new row, which sorts after all other rows, and moves it last
		/// among its siblings.
		/// </summary>
		public void SetAddDataRowFlag()
		{
			_state |= StateFlags.AddDataRow;
			MoveToUpdatedPosition();
		}

		public void DropAddDataRowFlag()
		{
			_state &= ~StateFlags.AddDataRow;
			MoveToUpdatedPosition();
		}

		private void MoveToUpdatedPosition()
		{
			var context = PrivateContext;
			if (context == null)
			{
				return;
			}

			if (context.GetSort(this) == null)
			{
				var children = _parent._children;
				var position = children.Count - 1;
				while (!IsAddDataRow && position > 0 && children[position].IsAddDataRow && children[position] != this)
				{
					position--;
				}
				MoveChild(position);
			}

			SafeUpdate();
		}

		public override bool Equals(object obj)
		{
			var other = obj as Node;
			return other != null && other._key == _key;
		}

		public override int GetHashCode()
		{
			return _key.GetHashCode();
		}

		private void OnShowChild(Node node)
		{
			if (ReferenceEquals(node._parent, this))
			{
				_visibleChildren++;
			}
			_totalVisibleChildren++;

			if (_parent != null)
			{
				_parent.OnShowChild(node);
			}
		}

		private void OnHideChild(Node node)
		{
			if (ReferenceEquals(node._parent, this))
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
		/// The groups directly under a node, by group value; null values share one group.
		/// </summary>
		private sealed class GroupCollection
		{
			private readonly Dictionary<object, Node> _groups = new Dictionary<object, Node>();
			private Node _nullGroup;

			public void AddGroup(object value, Node group)
			{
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
				var value = ((GroupDataAccessor)group.DataAccessor).GroupValue;
				if (value != null)
				{
					_groups.Remove(value);
				}
				else
				{
					_nullGroup = null;
				}
			}

			public Node GetGroup(object value)
			{
				Node node;
				if (value == null)
				{
					return _nullGroup;
				}
				return _groups.TryGetValue(value, out node) ? node : null;
			}
		}

		/// <summary>
		/// Keeps the children of a node in step with a list: items added to, removed from, moved
		/// in or changed in the list are mirrored as child rows. Lists that raise IBindingList or
		/// INotifyCollectionChanged notifications are followed; the changes are handled on the
		/// dispatcher thread.
		/// </summary>
		internal sealed class BindingListHandler : IDisposable
		{
			private readonly IList _list;
			private readonly Node _parent;
			private readonly List<Node> _children = new List<Node>();
			private Node _lastAddedNode;

			public BindingListHandler(Node parent, IList list)
			{
				_parent = parent;
				_list = list;

				var binding = _list as IBindingList;
				var observable = _list as INotifyCollectionChanged;
				if (binding != null)
				{
					binding.ListChanged += OnListChanged;
				}
				else if (observable != null)
				{
					observable.CollectionChanged += OnCollectionChanged;
				}

				CreateHierarchy();
			}

			public IList BoundList
			{
				get { return _list; }
			}

			/// <summary>
			/// The node of the item the list added last.
			/// </summary>
			public Node LastAddedNode
			{
				get { return _lastAddedNode; }
			}

			public Node GetNode(int index)
			{
				return index >= 0 && index < _children.Count ? _children[index] : null;
			}

			public void Update()
			{
			}

			public void Dispose()
			{
				var binding = _list as IBindingList;
				var observable = _list as INotifyCollectionChanged;
				if (binding != null)
				{
					binding.ListChanged -= OnListChanged;
				}
				else if (observable != null)
				{
					observable.CollectionChanged -= OnCollectionChanged;
				}

				RemoveExistingHierarchy();
			}

			private void RemoveExistingHierarchy()
			{
				for (var i = _children.Count - 1; i >= 0; i--)
				{
					RemoveNode(_children[i]);
				}

				_children.Clear();
			}

			private void CreateHierarchy()
			{
				foreach (var dataObject in _list)
				{
					AddNewObject(dataObject, _children.Count);
				}
			}

			/// <summary>
			/// A null item keeps its place in the list with no row.
			/// </summary>
			private Node AddNewObject(object value, int index)
			{
				var node = value == null ? null : _parent.AddChild(index, DataHelper.SelectAccessor(value));
				_children.Insert(Math.Min(index, _children.Count), node);
				return node;
			}

			/// <summary>
			/// Removes the node from whatever group it sits in under the handler's parent.
			/// </summary>
			private void RemoveNode(Node node)
			{
				if (node != null && node._parent != null)
				{
					PrivateContext.RemoveInGUIThread(node);
				}
			}

			private void RemoveAt(int index)
			{
				if (index >= 0 && index < _children.Count)
				{
					var node = _children[index];
					_children.RemoveAt(index);
					RemoveNode(node);
				}
			}

			private void Move(int oldIndex, int newIndex)
			{
				if (oldIndex >= 0 && oldIndex < _children.Count && newIndex >= 0 && newIndex < _children.Count && oldIndex != newIndex)
				{
					var node = _children[oldIndex];
					_children.RemoveAt(oldIndex);
					_children.Insert(newIndex, node);
				}
			}

			private void Reset()
			{
				RemoveExistingHierarchy();
				CreateHierarchy();
			}

			/// <summary>
			/// Handles a list change on the dispatcher thread; then the focus follows the current
			/// item again.
			/// </summary>
			private void Dispatch(DelegateTask.CallBack callBack)
			{
				DelegateTask.CallBack handle = () =>
				{
					callBack();

					var grid = _parent.Grid;
					if (grid != null)
					{
						grid.Internal.UpdateCurrent();
					}
				};

				if (_parent.SynchronizationRequired)
					_parent.Dispatcher.SyncDispatch(new DelegateTask(handle));
				else
					handle();
			}

			private void OnListChanged(object sender, ListChangedEventArgs e)
			{
				Dispatch(() =>
				{
					switch (e.ListChangedType)
					{
						case ListChangedType.ItemAdded:
							_lastAddedNode = AddNewObject(e.NewIndex >= 0 && e.NewIndex < _list.Count ? _list[e.NewIndex] : null, e.NewIndex);
							break;

						case ListChangedType.ItemDeleted:
							RemoveAt(e.NewIndex);
							break;

						case ListChangedType.ItemMoved:
							Move(e.OldIndex, e.NewIndex);
							break;

						case ListChangedType.ItemChanged:
							var node = GetNode(e.NewIndex);
							if (node != null)
							{
								var accessor = node.DataAccessor;
								node.Update(e.PropertyDescriptor != null && accessor.SupportsIdentifiers ? accessor[e.PropertyDescriptor.Name] : null, false);
							}
							break;

						case ListChangedType.Reset:
							Reset();
							break;
					}
				});
			}

			private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				Dispatch(() =>
				{
					switch (e.Action)
					{
						case NotifyCollectionChangedAction.Add:
							for (var i = 0; i < e.NewItems.Count; i++)
							{
								_lastAddedNode = AddNewObject(e.NewItems[i], e.NewStartingIndex < 0 ? _children.Count : e.NewStartingIndex + i);
							}
							break;

						case NotifyCollectionChangedAction.Remove:
							for (var i = e.OldItems.Count - 1; i >= 0; i--)
							{
								RemoveAt(e.OldStartingIndex + i);
							}
							break;

						case NotifyCollectionChangedAction.Replace:
							for (var i = 0; i < e.NewItems.Count; i++)
							{
								RemoveAt(e.NewStartingIndex + i);
								AddNewObject(e.NewItems[i], e.NewStartingIndex + i);
							}
							break;

						case NotifyCollectionChangedAction.Move:
							Move(e.OldStartingIndex, e.NewStartingIndex);
							break;

						case NotifyCollectionChangedAction.Reset:
							Reset();
							break;
					}
				});
			}
		}
	}
}
