/*
 * Exposes the grid's rows as an enumerable collection that supports counting, indexing,
 * visible-row queries, adding, removing and clearing, all backed by one shared PrivateContext.
 * Each read first asks the context's dispatcher whether synchronization is required. If it is, the
 * work is wrapped in a task, run through SyncDispatch, and the result is read from the task
 * afterwards; otherwise the same work runs directly on the row container. Adds are forwarded to
 * the root row, and enumeration uses a version stamp to detect changes made while iterating.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
{
	[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
	public sealed class RowCollection : IEnumerable<Row>
	{
		private readonly PrivateContext context;

		internal RowCollection(PrivateContext context)
		{
			this.context = context;
		}

		[Browsable(false)]
		public Grid Grid
		{
			get { return context.Grid; }
		}

		[Browsable(false)]
		public int Count
		{
			get
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					// The task is built and dispatched before its Count is read, so the value
					// comes from work done inside SyncDispatch.
					var task = new PrivateContext.GetCountTask(context.Rows);
					context.Dispatcher.SyncDispatch(task);
					return task.Count;
				}
				return context.Rows.Count;
			}
		}

		public Row this[int index]
		{
			get
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.FindChildTask(context.Rows, index);
					context.Dispatcher.SyncDispatch(task);
					return task.Row;
				}
				// When Find returns no item for the index, the indexer returns null.
				var item = context.Rows.Find(index);
				return item == null ? null : item.Node.Row;
			}
		}

		[Browsable(false)]
		public Row TopVisibleRow
		{
			get
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.TopVisibleRowTask(this, context.Layout);
					context.Dispatcher.SyncDispatch(task);
					return task.Row;
				}
				// Without synchronization the task's static GetRow is called directly, so both
				// paths share one lookup.
				return PrivateContext.TopVisibleRowTask.GetRow(this, context.Layout);
			}
		}

		[Browsable(false)]
		public Row BottomFullyVisibleRow
		{
			get
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.BottomFullyVisibleRowTask(this, context.Layout);
					context.Dispatcher.SyncDispatch(task);
					return task.Row;
				}
				return PrivateContext.BottomFullyVisibleRowTask.GetRow(this, context.Layout);
			}
		}

		[Browsable(false)]
		public Row BottomVisibleRow
		{
			get
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.BottomVisibleRowTask(this, context.Layout);
					context.Dispatcher.SyncDispatch(task);
					return task.Row;
				}
				return PrivateContext.BottomVisibleRowTask.GetRow(this, context.Layout);
			}
		}

		#region IEnumerable<Row> and IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<Row> GetEnumerator()
		{
			// Each enumerator takes its own snapshot of the count and version at this call.
			return new Enumerator(context.Rows, context.Dispatcher);
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Walks the container by position from index 0 and stops when Find returns null. A version
		/// that differs from the one captured at construction raises CollectionChanged.
		/// </summary>
		private sealed class Enumerator : IEnumerator<Row>, IEnumerator
		{
			private readonly RowContainer container;
			private readonly int count;
			private readonly IDispatcher dispatcher;
			private readonly int version;
			private Row current;
			private int index;


			public Enumerator(RowContainer container, IDispatcher dispatcher)
			{
				this.container = container;
				this.dispatcher = dispatcher;
				version = container.Version;
				if (dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.GetCountTask(container);
					dispatcher.SyncDispatch(task);
					count = task.Count;
				}
				else
				{
					count = container.Count;
				}
			}

			#region IEnumerator<Row> Members

			public void Dispose()
			{
				System.GC.SuppressFinalize(this);
			}

			public bool MoveNext()
			{
				if (dispatcher.SynchronizationRequired)
				{
					var task = new MoveNextTask(this);
					dispatcher.SyncDispatch(task);
					if (task.CollectionChanged)
					{
						ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
					}
					return task.Result;
				}
				// The row is fetched and the index advanced before the version check, so a change
				// is reported on the step that saw it.
				var item = container.Find(index++);
				current = item == null ? null : item.Node.Row;
				if (version != container.Version)
				{
					ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
				}
				return current != null;
			}

			public void Reset()
			{
				if (version != container.Version)
				{
					ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
				}
				index = 0;
				current = null;
			}

			public Row Current
			{
				get { return current; }
			}

			#endregion

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get
				{
					// index is 0 before the first MoveNext. Once a container of count rows is
					// exhausted, the last MoveNext leaves it at count + 1; for 3 rows, the fourth
					// call leaves index 4. The non-generic Current throws at both positions, while
					// the generic Current returns null there instead.
					if (index == 0 || index == count + 1)
					{
						throw new System.InvalidOperationException();
					}
					return Current;
				}
			}

			#endregion

			#region Nested types

			/// <summary>
			/// Runs the same step as the direct MoveNext path but only records a change. MoveNext
			/// then throws after SyncDispatch returns, not inside the dispatched task.
			/// </summary>
			internal sealed class MoveNextTask : ITask
			{
				private readonly Enumerator enumerator;
				private bool collectionChanged;
				private bool result;

				public MoveNextTask(Enumerator enumerator)
				{
					this.enumerator = enumerator;
				}

				public bool Result
				{
					get { return result; }
				}

				public bool CollectionChanged
				{
					get { return collectionChanged; }
				}

				#region ITask Members

				public void Execute()
				{
					var item = enumerator.container.Find(enumerator.index++);
					enumerator.current = item == null ? null : item.Node.Row;
					if (enumerator.version != enumerator.container.Version)
					{
						collectionChanged = true;
					}
					result = enumerator.current != null;
				}

				#endregion
			}

			#endregion
		}

		#endregion

		internal PrivateContext PrivateContext
		{
			get { return context; }
		}

		public Row Add(object dataObject)
		{
			return context.Root.Row.Add(dataObject);
		}


		/// <summary>
		/// Lists and dictionaries are wrapped in data accessors before they are added under the
		/// root row.
		/// </summary>
		public Row Add(IList collection)
		{
			return context.Root.Row.Add(new ListDataAccessor(collection));
		}

		public Row Add(IDictionary collection)
		{
			return context.Root.Row.Add(new DictionaryDataAccessor(collection));
		}

		public Row Add(IDataAccessor dataAccessor)
		{
			return context.Root.Row.Add(dataAccessor);
		}

		public bool Remove(Row item)
		{
			if (item == null)
			{
				throw new System.ArgumentNullException("item");
			}
			return context.Remove(item.node);
		}

		public bool RemoveAt(int index)
		{
			// The range check runs first and short-circuits, so an out-of-range index returns
			// false without reaching the indexer. Count and the indexer may each dispatch
			// separately.
			return index >= 0 && index < Count && context.Remove(this[index].node);
		}

		public void Clear()
		{
			if (context.Dispatcher.SynchronizationRequired)
			{
				// Clear re-enters itself through the dispatcher, so the clearing steps below run
				// inside SyncDispatch.
				context.Dispatcher.SyncDispatch(new DelegateTask(() => Clear()));
            } else {
				// Focus is reset to no row before the row container and the root's children are
				// emptied. The editing cell is dropped and the grid repainted only when a grid is
				// attached.
				context.SetNewFocusedRow(-1, false);
				context.Rows.Clear();
				context.Root.ClearChildren(true);
				if (context.Grid != null)
				{
					context.Grid.impl.editingCell = null;
					context.Grid.Invalidate(false);
				}
			}
		}

		public void ExpandAll()
		{
			context.Root.ExpandAll();
		}

		public void CollapseAll()
		{
			context.Root.CollapseAll();
		}

		/// <summary>
		/// Invalidates grid control display area.
		/// </summary>
		public void Invalidate()
		{
			Grid grid = Grid;
			Rectangle bounds = Bounds;
			// Nothing is invalidated when there is no grid, the grid is disposed, or the rows area
			// has zero width or height.
			if (grid != null && !grid.IsDisposed && bounds.Width > 0 && bounds.Height > 0)
			{
				grid.Invalidate(bounds, false);
			}
		}

		/// <summary>
		/// Gets grid display area where sets of rows are displayed.
		/// </summary>
		[Browsable(false)]
		public Rectangle Bounds
		{
			get { return context.Bounds; }
		}

		/// <summary>
		/// Gets total height of display rows sets in pixels.
		/// </summary>
		[Browsable(false)]
		public int VisibleRowsHeight
		{
			get { return context.Height; }
		}
	}
}
