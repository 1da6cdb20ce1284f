/*
 * Ties together one tree of rows: a root Node and its NodeCollection, the RowContainer of shown
 * rows, and the RowCollection over them. Those objects do the work; this class keeps the shared
 * state. It sums the height of shown rows from the container's RowsAdded and RowsRemoved events,
 * and keeps the current filter and focused row. It holds one sort list and one group list per
 * header level. Work that must run on the dispatcher's thread goes through dispatcher.Dispatch or
 * SyncDispatch, and the nested ITask classes wrap lookups so a caller can run them there and read
 * Row or Count afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using Cysavan.Net.Exceptions;
using System.Drawing;

namespace Cysavan.Net.Internal
{
	#region -- Layout --

	#region -- PrivateContext --

	// класс Context никогда не выделяет рессурсов, только
	// управляет другими аггрегируемыми классами такими как
	// класс RowContainer, который отвечает за нумерацию элементных Row
	// класс Node - реперезентирует собой ноду дерева
	// и подобных.
	internal sealed class PrivateContext : IDisposable
	{
		#region class BottomFullyVisibleRowTask

		internal sealed class BottomFullyVisibleRowTask : ITask
		{
			#region -- Атрибуты --

			private readonly RowCollection rowCollection;
			private readonly IContextLayout layout;
			private Row row;

			#endregion

			#region -- Конструктор --

			public BottomFullyVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			#endregion

			#region -- Свойства --

			public Row Row
			{
				get { return row; }
			}

			#endregion

			#region ITask Members

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			#endregion

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				// Without a layout, index -1 is passed to the row collection.
				int index = layout != null ? layout.BottomFullyVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		#endregion

		#region class BottomVisibleRowTask

		internal sealed class BottomVisibleRowTask : ITask
		{
			#region -- Атрибуты --

			private readonly RowCollection rowCollection;
			private readonly IContextLayout layout;
			private Row row;

			#endregion

			#region -- Конструктор --

			public BottomVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			#endregion

			#region -- Свойства --

			public Row Row
			{
				get { return row; }
			}

			#endregion

			#region ITask Members

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			#endregion

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				// Without a layout, index -1 is passed to the row collection.
				int index = layout != null ? layout.BottomVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		#endregion

		#region class FilterUpdateTask

		internal sealed class FilterUpdateTask : ITask
		{
			#region -- Атрибуты --

			private readonly PrivateContext context;

			#endregion

			#region -- Конструктор --

			public FilterUpdateTask(PrivateContext context)
			{
				this.context = context;
			}

			#endregion

			#region ITask Members

			public void Execute()
			{
				Execute(context);
			}

			#endregion

			public static void Execute(PrivateContext context)
			{
				// Applies the filter to the whole tree from the root down.
				context.root.UpdateFilterRecursively(context.filter);
			}
		}

		#endregion

		#region class FindChildTask

		internal sealed class FindChildTask : ITask
		{
			#region -- Атрибуты --

			private readonly RowContainer container;
			private readonly int index;
			private Row row;

			#endregion

			#region -- Конструктор --

			public FindChildTask(RowContainer container, int index)
			{
				this.container = container;
				this.index = index;
			}

			#endregion

			#region -- Свойства --

			public Row Row
			{
				get
				{
					return row;
				}
			}
			
			#endregion
			
			#region ITask Members

			public void Execute()
			{
				RowItem item = container.Find(this.index);
				// A null result means the container has no row at that index.
				row = item != null ? item.Node.Row : null;
			}
			
			#endregion
		}

		#endregion

		#region class GetCountTask

		internal sealed class GetCountTask : ITask
		{
			#region -- Атрибуты --

			private readonly RowContainer container;
			private int count;

			#endregion

			#region -- Конструктор --

			public GetCountTask(RowContainer container)
			{
				this.container = container;
			}

			#endregion

			#region -- Свойства --

			public int Count
			{
				get { return count; }
			}

			#endregion

			#region ITask Members

			public void Execute()
			{
				count = container.Count;
			}

			#endregion
		}

		#endregion

		#region class TopVisibleRowTask

		internal sealed class TopVisibleRowTask : ITask
		{
			#region -- Атрибуты --

			private readonly RowCollection rowCollection;
			private readonly IContextLayout layout;
			private Row row;

			#endregion

			#region -- Конструктор --

			public TopVisibleRowTask(RowCollection rowCollection, IContextLayout layout)
			{
				this.rowCollection = rowCollection;
				this.layout = layout;
			}

			#endregion

			#region -- Свойства --

			public Row Row
			{
				get { return row; }
			}

			#endregion

			#region ITask Members

			public void Execute()
			{
				row = GetRow(rowCollection, layout);
			}

			#endregion

			public static Row GetRow(RowCollection rowCollection, IContextLayout layout)
			{
				int index = layout != null ? layout.FirstVisibleIndex : -1;
				return rowCollection[index];
			}
		}

		#endregion

		#region -- Атрибуты --

		private System.Drawing.Rectangle bounds;
		/// <summary>
		/// A counter shared by all contexts; each constructor call takes the next value with
		/// Interlocked.Increment for key.
		/// </summary>
		private static long classKey;
		private readonly Appearance cellEvenAppearance;
		private readonly Appearance cellOddAppearance;
		private readonly IDispatcher dispatcher;
		private readonly Grid grid;
		private readonly HeaderCollection headerCollection;
		internal readonly long key;
		private readonly Node root;
		private readonly NodeCollection nodes;
		private readonly RowCollection rowCollection;
		private readonly RowContainer rows;
		private IFilter filter;
		private bool hasSort;
		/// <summary>
		/// -1 means no row is focused.
		/// </summary>
		private int focusedRow = -1;
		/// <summary>
		/// Running total of the heights of the rows currently shown.
		/// </summary>
		private int height;
		private IContextLayout layout;
		/// <summary>
		/// One entry per header level; each list is rebuilt as a new list and swapped in with one
		/// assignment rather than edited in place.
		/// </summary>
		private IList<IList<GroupInfo>> groupCollection = new List<IList<GroupInfo>>();
		private IList<IList<SortInfo>> sortCollection = new List<IList<SortInfo>>();

		#endregion

		#region -- Конструктор --

		public PrivateContext(IDispatcher dispatcher)
		{
			key = Interlocked.Increment(ref classKey);
			this.rowCollection = new RowCollection(this);

			this.dispatcher = dispatcher;

			rows = new RowContainer();
			root = new Node(this, dispatcher);
			nodes = new NodeCollection(root);
			root.Expanded = true;
			// Subscribing here, before any node is shown, keeps height in step with the container
			// from its first row.
			rows.RowsAdded += OnRowsAdded;
			rows.RowsRemoved += OnRowsRemoved;
			cellEvenAppearance = new VirtualAppearance(-1, new PropertyAppearance(), Preferences.Grid.EvenRowsAppearance, () => grid.Invalidate());
			cellOddAppearance = new VirtualAppearance(-1, new PropertyAppearance(), Preferences.Grid.OddRowsAppearance, () => grid.Invalidate());
		}

		public PrivateContext(Grid grid, HeaderCollection headerCollection, IDispatcher dispatcher) : this(dispatcher)
		{
			this.grid = grid;
			// This draws a second value from classKey and replaces the RowCollection made by the
			// chained constructor.
			key = Interlocked.Increment(ref classKey);
			this.rowCollection = new RowCollection(this);
			this.headerCollection = headerCollection;

			// headerCollection must already be assigned, because both rebuilds read it.
			SafeRebuildSortCollection();
			UpdateGroupsCollection();
		}
		#endregion

		#region -- Свойства --

		public int Height
		{
			get { return height; }
		}

		public Rectangle Bounds
		{
			get { return bounds; }
		}

		#endregion

		#region -- Изменения с твоим классом --

		#region -- Safe Setters --

		public void SafeSetBounds(Rectangle newBounds)
		{
			// BoundsChanged fires only when the rectangle actually changes.
			if (!bounds.Equals(newBounds) )
			{
				bounds = newBounds;
				FireBoundsChanged(newBounds);
			}
		}

		public void SafeSetLayout(IContextLayout newLayout)
		{
			layout = newLayout;
		}

		#endregion

		#region -- Events --

		internal event EventHandler<EventArgs> VisibleRowsHeightChanged;
		
		internal event EventHandler<ContextBoundsChangedEventArgs> BoundsChanged;

		#endregion

		#region -- Public Methods --

		public RowContainer Rows
		{
			get { return rows; }
		}

		public Node Root
		{
			get { return root; }
		}

		public NodeCollection Nodes
		{
			get { return nodes; }
		}

		public HeaderCollection HeaderCollection
		{
			get { return headerCollection; }
		}

		public IDispatcher Dispatcher
		{
			get { return dispatcher; }
		}

		public Grid Grid
		{
			get { return grid; }
		}

		public IFilter Filter
		{
			get { return filter; }
			set
			{
				// Assigning the same filter again does nothing. Otherwise the handler moves from
				// the old filter to the new one, and the tree is refiltered at once on the calling
				// thread.
				if (!ReferenceEquals(filter, value))
				{
					if (filter != null) filter.FilterUpdated -= OnFilterUpdated;
					filter = value;
					if (filter != null) filter.FilterUpdated += OnFilterUpdated;

					FilterUpdateTask.Execute(this);
				}
			}
		}

		public RowCollection RowCollection
		{
			get { return rowCollection; }
		}

		internal IList<IList<GroupInfo>> Groups
		{
			get { return groupCollection; }
		}

		public bool HasSort
		{
			get { return hasSort; }
		}

		public IContextLayout Layout
		{
			get { return layout; }
		}

		public Appearance CellEvenAppearance
		{
			get { return cellEvenAppearance; }
		}

		public Appearance CellOddAppearance
		{
			get { return cellOddAppearance; }
		}

		public int FocusedRow
		{
			get { return focusedRow; }
			set { SetNewFocusedRow(value, true); }
		}

		public void SetNewFocusedRow(int newRow, bool notify)
		{
			if(focusedRow != newRow)
			{
				// Valid values are -1 for no focus up to Count - 1; anything else goes to
				// ExceptionManager.
				if (newRow < -1 || newRow >= this.rowCollection.Count)
					ExceptionManager.Throw(OutOfRangeExceptionType.FocusOutOfRange);

				int prevFocus = focusedRow;
				focusedRow = newRow;

				// Both the old and the new focused rows are invalidated so they repaint.
				if(prevFocus >= 0 && prevFocus < rowCollection.Count)
				{
					rowCollection[prevFocus].Invalidate();
				}

				if(focusedRow >= 0 && focusedRow < rowCollection.Count)
				{
					this.rowCollection[focusedRow].Invalidate();
				}

				if (notify && grid != null)
				{
					// Row indexes outside the collection are reported as null rows.
					grid.impl.FireFocusedRowChanged(prevFocus >= 0 && prevFocus < rowCollection.Count ? rowCollection[prevFocus] : null,
					                                focusedRow >= 0 && focusedRow < rowCollection.Count ? rowCollection[focusedRow] : null);
				}

				// This fires whenever the grid has a focused row, whether or not notify is set.
				if(grid != null && grid.FocusedRow != null)
					grid.impl.FireCurrentDataIndexChanged();
			}
		}

		public IList<SortInfo> GetSort(Node item)
		{
			// Uses the sort for the node's level. Levels beyond the list fall back to the last
			// entry; for example, with 2 entries, level 3 gets entry 1. Returns null when there
			// are no entries, and an entry itself is null for a header without sort.
			int level = item.Level;
			
				if (level >= 0 && level < sortCollection.Count) return sortCollection[level];
				if (sortCollection.Count > 0) return sortCollection[sortCollection.Count - 1];

			return null;
		}

		public bool Remove(Node node)
		{
			if (dispatcher.SynchronizationRequired)
			{
				bool result = false;
				// SyncDispatch runs the removal on the dispatcher; its outcome is passed back
				// through the captured result.
				dispatcher.SyncDispatch(new DelegateTask(delegate
				                                         {
				                                         	result = RemoveInGUIThread(node);

				                                         }));
				return result;
			}

			return RemoveInGUIThread(node);
		}
		#endregion
		
		/// <summary>
		/// Физически удаляет ноду из дерева
		/// </summary>
		/// <param name="node">нода</param>
		/// <returns>true - была удалена; false - заблокирована для удаления и не была удалена</returns>
		public static bool RemoveInGUIThread(Node node)
		{
			Node parent = node.Parent;
			if(parent != null)
			{
				if (parent.RemoveChild(node))
				{
					Node root;
					// Climbs the tree, removing each group left with no children. For example,
					// removing the only node in group A, whose group B holds only A, removes A and
					// then B. The climb stops at a node without a parent.
					while (parent.IsGroup && parent.Parent != null && parent.ChildrenCount == 0)
					{
						root = parent.Parent;
						root.RemoveChild(parent);
						parent = root;
					}
					
					return true;
				}
			}
			// Returns false when the node has no parent or RemoveChild refuses it.
			return false;
		}
		
		#region -- Поиск --

		public Node Find(int index)
		{
			// Maps an index of a shown row to its node, or null when none exists.
			RowItem item = rows.Find(index);
			return (item == null) ? null : item.Node;
		}

		#endregion

		internal void FireRowHeightChanged(int oldHeight, int newHeight, Node node)
		{
			// Applies only the difference, so the total stays the sum of the current shown
			// heights.
			height -= oldHeight;
			height += newHeight;
			if (layout != null) layout.OnRowHeightChanged(node, oldHeight, newHeight);
			FireHeightChanged();
			
			if(grid != null) grid.impl.FireRowHeightChanged(node.Row);
		}

		internal void Initialize(IContextLayout gridLayout)
		{
			SafeSetLayout(gridLayout);
		}

		#region -- Private members --

		internal void FireHeightChanged()
		{
			if (VisibleRowsHeightChanged != null)
			{
				VisibleRowsHeightChanged(this, EventArgs.Empty);
			}
		}

		internal void FireBoundsChanged(Rectangle newBounds)
		{
			if (BoundsChanged != null)
			{
				BoundsChanged(this, new ContextBoundsChangedEventArgs(rowCollection, newBounds));
			}
		}

		public void Dispose()
		{
			// Detaches every handler this context attached before disposing the tree.
			rows.RowsAdded -= OnRowsAdded;
			rows.RowsRemoved -= OnRowsRemoved;
			if (filter != null) filter.FilterUpdated -= OnFilterUpdated;
			root.Dispose();
		}
		
		/// <summary>
		/// Пересчитывает отфильтрованное дерево при обновлении фильтра
		/// </summary>
		/// <param name="sender">фильтр</param>
		/// <param name="e">NULL</param>
		private void OnFilterUpdated(object sender, EventArgs e)
		{
			// The filter may signal from another thread, so refiltering is handed to the
			// dispatcher when synchronization is required.
			if (dispatcher.SynchronizationRequired)
			{
				FilterUpdateTask task = new FilterUpdateTask(this);
				dispatcher.Dispatch(task);
			}
			else
			{
				FilterUpdateTask.Execute(this);
			}
		}

		#region ContainerWatcher Members

		private void OnRowsAdded(object sender, AddRowEventArgs e)
		{
			// Порядок вызова важен, так как Layout использует кэшируемые внутри Container значения.
			// Например, при вызове Layout.OnShow возвращает количество видимых строк.
			if (layout != null) layout.OnShowRow(e.RowItem.Node, e.RowItem.Index);
			// HeightChanged is raised only if the added row changes the total; a zero-height row
			// raises nothing.
			int newHeight = height + e.RowItem.Node.Row.Height;
			if (newHeight != height)
			{
				height = newHeight;
				FireHeightChanged();
			}
			
			// Visibility is reported only for initialized nodes.
			if(this.rowCollection.Grid != null && e.RowItem.Node.IsInitialized)
			{
				rowCollection.Grid.impl.FireRowVisibilityChanged(e.RowItem.Node.Row);
			}
		}

		private void OnRowsRemoved(object sender, RemoveRowEventArgs e)
		{
			// Порядок вызова важен, так как Layout использует кэшируемые внутри Container значения.
			// Например, при вызове Layout.OnShow возвращает количество видимых строк.
			if (layout != null) layout.OnHideNodes(e.Index, e.Count);
			int newHeight = height;
			// A removal carries either a single Node or a list in Nodes, and the height of each is
			// subtracted.
			if (e.Node != null)
			{
				newHeight -= e.Node.Row.Height;
			}
			else if(e.Nodes != null)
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
			
			if(this.rowCollection.Grid != null)
			{
				// Nodes that are being removed get no visibility notification.
				if(e.Node != null && !e.Node.IsRemoving)
				{
					rowCollection.Grid.impl.FireRowVisibilityChanged(e.Node.Row);
				}
				else if(e.Nodes != null)
				{
					foreach (Node node in e.Nodes)
					{
						if(!node.IsRemoving) rowCollection.Grid.impl.FireRowVisibilityChanged(node.Row);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Обновление отсортированных данных
		/// </summary>
		private void SafeUpdateSort()
		{
			// The focused node is captured before sorting, because its row index changes once rows
			// are rebuilt.
			Node lastFocus = null;
			if (focusedRow >= 0 && focusedRow < rows.Count)
			{
				RowItem item = rows.Find(focusedRow);
				lastFocus = item != null ? item.Node : null;
			}

			SafeRebuildSortCollection();

			//пересоздает все снимки сортировок для ВСЕХ нод
			root.UpdateSortSnapshotRecursively();

			root.SortChildrenRecursively();

			//перестраивает индексы
			rows.RebuildRows(root);

			//восстанавливаем фокус на предыдущей ноде (при этом ставится dataIndex предыдущего фокуса)
			if(lastFocus != null)
			{
				// PreventChangeFocus is set only while the focus is moved back to the same node at
				// its new RowIndex.
				grid.impl.PreventChangeFocus = true;
				FocusedRow = lastFocus.RowIndex;
				grid.impl.PreventChangeFocus = false;
			}
		}
		
		private void SafeRebuildSortCollection()
		{
			IList<IList<SortInfo>> newSortCollection = new List<IList<SortInfo>>();
			hasSort = false;
			if (headerCollection != null)
			{
				foreach (var header in headerCollection)
				{
					// Each header's sort is copied; a header without sort gets a null entry, and
					// hasSort becomes true if any header has one.
					IList<SortInfo> sortList = header.impl.Sort.Count > 0 ? new List<SortInfo>(header.impl.Sort) : null;
					newSortCollection.Add(sortList);
					if (sortList != null) hasSort = true;
				}
			}

			sortCollection = newSortCollection;
		}
		
		public void SortChanged()
		{
			if (dispatcher.SynchronizationRequired)
			{
				// Resorting runs through the dispatcher when synchronization is required,
				// otherwise directly.
				dispatcher.Dispatch(new DelegateTask(delegate { SafeUpdateSort(); }));
			}
			else
			{
				SafeUpdateSort();
			}
		}
		
		/// <summary>
		/// нужно вызывать если поменялся порядок колонок, чтобы этот контекст
		/// не плодил свою собственную коллекцию.
		/// иначе в гринде можно будет запросить таски хидеркоплекции из разных потоков диспатчеров
		/// когда одновременно будут ставится группировки на нескольких контекстах в одной гриде.
		/// </summary>
		public void UpdateGroupsCollection()
		{
			IList<IList<GroupInfo>> newGroupCollection = new List<IList<GroupInfo>>();
			foreach (Header header in headerCollection)
			{
				// Each header gets a list of GroupInfo built from its grouped column ids. Unlike
				// the sort lists, a header without grouping gets an empty list, not null.
				List<GroupInfo> groupList = new List<GroupInfo>();
				foreach (Column column in header.GroupedColumns)
				{
					groupList.Add(new GroupInfo(column.Id));
				}
				newGroupCollection.Add(groupList);
			}
			groupCollection = newGroupCollection;
		}

		#endregion

		#endregion
	}

	#endregion

	#endregion
}
