using System.Collections.Generic;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Exceptions;
using Cysavan.Wpf.Threading;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// The row tree of a grid with its visible rows, focus, sort, grouping and filter.
	/// </summary>
	internal sealed class PrivateContext
	{
		private readonly GridControl _grid;
		private readonly HeaderCollection _headerCollection;
		private readonly IDispatcher _dispatcher;
		private readonly RowContainer _rows = new RowContainer();
		private readonly Node _root;
		private readonly GridControl.RowCollection _rowCollection;
		private int _focusedRow = -1;
		private bool _sortDisabled;
		private bool _attachingRow;
		private IFilter _filter;
		private ICustomSort _customSort;
		private IList<IList<GroupInfo>> _groupCollection = new List<IList<GroupInfo>>();
		private IList<IList<SortInfo>> _sortCollection = new List<IList<SortInfo>>();

		public PrivateContext(GridControl grid, HeaderCollection headerCollection, IDispatcher dispatcher)
		{
			_grid = grid;
			_headerCollection = headerCollection;
			_dispatcher = dispatcher;
			_root = new Node(this);
			_rowCollection = new GridControl.RowCollection(this);
		}

		public GridControl Grid
		{
			get { return _grid; }
		}

		public Node Root
		{
			get { return _root; }
		}

		public RowContainer Rows
		{
			get { return _rows; }
		}

		public GridControl.RowCollection RowCollection
		{
			get { return _rowCollection; }
		}

		public HeaderCollection HeaderCollection
		{
			get { return _headerCollection; }
		}

		public IDispatcher Dispatcher
		{
			get { return _dispatcher; }
		}

		/// <summary>
		/// Set while rows are grouped again: nodes are then placed without being shown or
		/// reported as added.
		/// </summary>
		public bool AttachingRow
		{
			get { return _attachingRow; }
		}

		/// <summary>
		/// A new filter is applied to the whole tree at once.
		/// </summary>
		public IFilter Filter
		{
			get { return _filter; }
			set
			{
				if (_filter != value)
				{
					_filter = value;
					UpdateFilter();
				}
			}
		}

		public ICustomSort CustomSort
		{
			get { return _customSort; }
			set
			{
				_customSort = value;
				SafeUpdateSort();
			}
		}

		/// <summary>
		/// Suspends sorting, for example while a data source fills the grid.
		/// </summary>
		public bool SortDisabled
		{
			set { _sortDisabled = value; }
		}

		/// <summary>
		/// The grouped columns per header level.
		/// </summary>
		public IList<IList<GroupInfo>> Groups
		{
			get { return _groupCollection; }
		}

		/// <summary>
		/// -1 when no row is focused.
		/// </summary>
		public int FocusedRow
		{
			get { return _focusedRow; }
			set { SetNewFocusedRow(value, true); }
		}

		/// <summary>
		/// Moves the focus to the row at a visible index. The rows losing and getting the focus
		/// are redrawn; with notify, the data source's current item follows.
		/// </summary>
		public void SetNewFocusedRow(int newRow, bool notify)
		{
			if (_focusedRow == newRow)
			{
				return;
			}

			if (newRow < -1 || newRow >= _rows.Count)
			{
				ExceptionManager.Throw(OutOfRangeExceptionType.FocusOutOfRange);
			}

			var oldNode = GetVisibleNodeAt(_focusedRow);
			_focusedRow = newRow;
			var newNode = GetVisibleNodeAt(newRow);

			if (oldNode != null)
			{
				_grid.Internal.InvalidateRow(oldNode);
			}

			if (newNode != null)
			{
				_grid.Internal.InvalidateRow(newNode);
			}

			if (notify)
			{
				_grid.Internal.ChangeCurrent(newNode);
			}
		}

		/// <summary>
		/// Keeps the focus on its row when rows are inserted above it.
		/// </summary>
		public void OnRowsInserted(int index, int count)
		{
			if (_focusedRow >= index)
			{
				_focusedRow += count;
			}
		}

		/// <summary>
		/// Keeps the focus on its row when rows are removed above it.
		/// </summary>
		public void OnRowsRemoved(int index, int count)
		{
			if (_focusedRow >= index + count)
			{
				_focusedRow -= count;
			}
		}

		/// <summary>
		/// The node of the visible row at an index, or null.
		/// </summary>
		public Node GetVisibleNodeAt(int index)
		{
			var item = _rows.Find(index);
			return item == null ? null : item.Node;
		}

		/// <summary>
		/// The sort of a node's level; levels deeper than the headers use the last header's.
		/// Null when that header sorts nothing or sorting is suspended.
		/// </summary>
		public IList<SortInfo> GetSort(Node item)
		{
			if (_sortDisabled)
			{
				return null;
			}

			var level = item.Level;
			if (level >= 0 && level < _sortCollection.Count)
			{
				return _sortCollection[level];
			}

			return _sortCollection.Count > 0 ? _sortCollection[_sortCollection.Count - 1] : null;
		}

		public bool Remove(Node node)
		{
			if (_dispatcher.SynchronizationRequired)
			{
				var removed = false;
				_dispatcher.SyncDispatch(new DelegateTask(() => removed = RemoveInGUIThread(node)));
				return removed;
			}

			return RemoveInGUIThread(node);
		}

		/// <summary>
		/// Removes a node and the groups it leaves empty.
		/// </summary>
		public static bool RemoveInGUIThread(Node node)
		{
			var parent = node.Parent;
			if (parent == null || !parent.RemoveChild(node))
			{
				return false;
			}

			while (parent.IsGroup && parent.Parent != null && parent.ChildrenCount == 0)
			{
				var group = parent;
				parent = parent.Parent;
				parent.RemoveChild(group);
			}

			return true;
		}

		public void UpdateFilter()
		{
			_root.UpdateFilterRecursively(_filter);
		}

		/// <summary>
		/// Sorts the tree again after the sorted columns changed, on the dispatcher thread.
		/// </summary>
		public void SortChanged()
		{
			if (_dispatcher.SynchronizationRequired)
			{
				_dispatcher.Dispatch(new DelegateTask(SafeUpdateSort));
			}
			else
			{
				SafeUpdateSort();
			}
		}

		/// <summary>
		/// Sorts every level anew and rebuilds the visible rows; the focused node keeps the focus.
		/// </summary>
		private void SafeUpdateSort()
		{
			var focusedNode = GetVisibleNodeAt(_focusedRow);

			RebuildSortCollection();
			_root.UpdateSortSnapshotRecursively();
			_root.SortChildrenRecursively();
			_rows.RebuildRows(_root);

			_focusedRow = focusedNode == null ? -1 : focusedNode.RowIndex;
			_grid.Internal.InvalidateRows();
			_grid.Internal.FireSortChanged();
		}

		/// <summary>
		/// One sort list per header level, a copy of the header's, or null when it sorts nothing.
		/// </summary>
		private void RebuildSortCollection()
		{
			var collection = new List<IList<SortInfo>>();

			foreach (var header in _headerCollection)
			{
				var sort = header.Columns.Internal.Sort;
				collection.Add(sort != null && sort.Count > 0 ? new List<SortInfo>(sort) : null);
			}

			_sortCollection = collection;
		}

		/// <summary>
		/// Groups all rows again by the grouped columns of each header level. The focus is
		/// dropped, the rows are rebuilt and the filters applied anew.
		/// </summary>
		public void UpdateGroups()
		{
			var collection = new List<IList<GroupInfo>>();
			foreach (var header in _headerCollection)
			{
				var list = new List<GroupInfo>();
				foreach (var column in header.GroupedColumns)
				{
					list.Add(new GroupInfo(column.Id, column.Index));
				}
				collection.Add(list);
			}
			_groupCollection = collection;

			FocusedRow = -1;
			_attachingRow = true;
			_rows.Clear();
			_root.UpdateGroupRecursively();
			_attachingRow = false;
			_root.ShowChildren();
			UpdateFilter();
			_grid.Internal.InvalidateRows();
		}

		/// <summary>
		/// Finds the top visible row on the dispatcher thread for a caller on another thread.
		/// </summary>
		internal sealed class TopVisibleRowTask : ITask
		{
			private readonly GridControl.RowCollection _rows;
			private readonly GridControl _grid;
			private Row _row;

			public TopVisibleRowTask(GridControl.RowCollection rows, GridControl grid)
			{
				_rows = rows;
				_grid = grid;
			}

			public Row Row
			{
				get { return _row; }
			}

			public void Execute()
			{
				_row = GetRow(_rows, _grid);
			}

			/// <summary>
			/// The row at the vertical scroll offset, which counts rows; null without rows.
			/// </summary>
			public static Row GetRow(GridControl.RowCollection rows, GridControl grid)
			{
				return rows[(int)grid.Internal.ScrollControl.VerticalOffset];
			}
		}

		/// <summary>
		/// Finds the last row shown, even in part, on the dispatcher thread.
		/// </summary>
		internal sealed class BottomVisibleRowTask : ITask
		{
			private readonly GridControl.RowCollection _rows;
			private readonly GridControl _grid;
			private Row _row;

			public BottomVisibleRowTask(GridControl.RowCollection rows, GridControl grid)
			{
				_rows = rows;
				_grid = grid;
			}

			public Row Row
			{
				get { return _row; }
			}

			public void Execute()
			{
				_row = GetRow(_rows, _grid);
			}

			public static Row GetRow(GridControl.RowCollection rows, GridControl grid)
			{
				var node = grid.Internal.ScrollControl.BottomVisibleNode;
				return node == null ? null : rows[node.RowIndex];
			}
		}

		/// <summary>
		/// Finds the last row shown in full on the dispatcher thread.
		/// </summary>
		internal sealed class BottomFullyVisibleRowTask : ITask
		{
			private readonly GridControl.RowCollection _rows;
			private readonly GridControl _grid;
			private Row _row;

			public BottomFullyVisibleRowTask(GridControl.RowCollection rows, GridControl grid)
			{
				_rows = rows;
				_grid = grid;
			}

			public Row Row
			{
				get { return _row; }
			}

			public void Execute()
			{
				_row = GetRow(_rows, _grid);
			}

			public static Row GetRow(GridControl.RowCollection rows, GridControl grid)
			{
				var node = grid.Internal.ScrollControl.BottomFullyVisibleNode;
				return node == null ? null : rows[node.RowIndex];
			}
		}

		/// <summary>
		/// Reads the row count on the dispatcher thread.
		/// </summary>
		internal sealed class GetCountTask : ITask
		{
			private readonly RowContainer _container;
			private int _count;

			public GetCountTask(RowContainer container)
			{
				_container = container;
			}

			public int Count
			{
				get { return _count; }
			}

			public void Execute()
			{
				_count = _container.Count;
			}
		}
	}
}
