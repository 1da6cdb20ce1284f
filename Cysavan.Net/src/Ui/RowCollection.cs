using System;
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
	/// <summary>
	/// Represents a collection of rows in the grid control.
	/// </summary>
	[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]	
	public sealed class RowCollection : IEnumerable<Row>
	{
		readonly PrivateContext context;		
		internal RowCollection(PrivateContext context)
		{
			this.context = context;			
		}

		#region Properties
		
		/// <summary>
		/// Gets display rectangle of the rows.
		/// </summary>
		[Browsable(false)]
		public Rectangle Bounds 
		{
			get { return context.Bounds; }
		}
		
		/// <summary>
		/// Gets height of visible rows.
		/// </summary>
		[Browsable(false)]
		public int VisibleRowsHeight 
		{
			get { return context.Height; }
		}				
		
		/// <summary>
		/// Gets grid control associated with the collection.
		/// </summary>
		[Browsable(false)]
		public Grid Grid 
		{
			get { return context.Grid; }
		}		
		
		internal PrivateContext PrivateContext
		{
			get { return context; }
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Adds an object to the collection.
		/// </summary>
		/// <param name="dataObject">Data object.</param>
		/// <returns>New row associated with the data object.</returns>		
		public Row Add(object dataObject)
		{
			return context.Root.Row.Add(dataObject);
		}		
		
		/// <summary>
		/// Adds a one-dimensional array to the collection.
		/// </summary>
		/// <param name="collection">Data collection.</param>
		/// <returns>New row associated with the collection.</returns>		
		public Row Add(IList collection)
		{
			return context.Root.Row.Add(new ListDataAccessor(collection));
		}			
		
		/// <summary>
		/// Adds a dictionary to the collection.
		/// </summary>
		/// <param name="collection">Data collection.</param>
		/// <returns>New row associated with the collection.</returns>		
		public Row Add(IDictionary collection)
		{
			return context.Root.Row.Add(new DictionaryDataAccessor(collection));
		}		
		
		/// <summary>
		/// Associates new data accessor with a row.
		/// </summary>
		/// <param name="dataAccessor">Data accessor.</param>
		/// <returns>New row associated with the data accessor.</returns>
		public Row Add(IDataAccessor dataAccessor)
		{
			return context.Root.Row.Add(dataAccessor);	
		}		
		
		/// <summary>
		/// Removes a row from the collection.
		/// </summary>
		/// <param name="item">Row to be removed.</param>
		/// <returns>If method removes the row, it returns true.</returns>
		public bool Remove(Row item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			
			return context.Remove(item.node);
		}
		
		/// <summary>
		/// Removes a row at the specified position.
		/// </summary>
		/// <param name="index">Specify the position of the row to get.</param>
		/// <returns>If method removes a row at the specified position, it returns true.</returns>
		public bool RemoveAt(int index)
		{
			return index >= 0 && index < Count ? context.Remove(this[index].node) : false;			
		}		
		
		/// <summary>
		/// Clears the collection in the control.
		/// </summary>
		public void Clear()
		{
			if (context.Dispatcher.SynchronizationRequired)
			{
				this.context.Dispatcher.SyncDispatch(new DelegateTask(delegate { this.Clear(); }));
				return;
			}
			
			context.SetNewFocusedRow(-1, false);
			
			if (context.Grid != null)
				context.Grid.Selection.Clear();			
			
			context.Rows.Clear();
			context.Root.ClearChildren(true);					
			context.ClearRefferers();
			
			if (context.Grid != null)
			{
				context.Grid._impl._editingCell = null;
				context.Grid.Invalidate(false);
			}
		}					
		
		/// <summary>
		/// Expands all rows.
		/// </summary>
		public void ExpandAll()
		{
			context.Root.ExpandAll();
		}

		/// <summary>
		/// Collapses all rows.
		/// </summary>
		public void CollapseAll()
		{
			context.Root.CollapseAll();
		}				
		
		/// <summary>
		/// Forces reevaluation of the rows and repainting.
		/// </summary>
		public void Invalidate()
		{
			Grid grid = this.Grid;
			Rectangle bounds = this.Bounds;
			
			if (grid == null || grid.IsDisposed || bounds.Width <= 0 || bounds.Height <= 0)
				return;

			grid.Invalidate(bounds, false);
		}				

		#endregion
		
		#region Enumeators
		
		private sealed class Enumerator : IEnumerator<Row>
		{
			readonly RowContainer container;
			readonly int count;
			readonly IDispatcher dispatcher;
			readonly int version;			
			Row current;
			int index;
			
			public Enumerator(RowContainer container, IDispatcher dispatcher)
			{				
				this.container = container;
				this.dispatcher = dispatcher;
				this.version = container.Version;
				
				if (dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.GetCountTask(container);
					dispatcher.SyncDispatch(task);
					this.count = task.Count;
				}
				else
				{
					this.count = container.Count;
				}
			}
			
			public void Dispose()
			{		
				GC.SuppressFinalize(this);
			}

			public bool MoveNext()
			{
				if (dispatcher.SynchronizationRequired)
				{
					var task = new MoveNextTask(this);
					dispatcher.SyncDispatch(task);
					
					if (task.CollectionChanged)
						ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
					
					return task.Result;
				}
								
				RowItem item = container.Find(index++);
				current = item != null ? item.Node.Row : null;
				
				if (version != container.Version)
					ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
				
			    return current != null;
			}

		    public void Reset()
			{
				if (version != container.Version)
					ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
				
				index = 0;
		        current = null;
			}
			
			public Row Current
			{
		    	get { return this.current; }
			}

			object IEnumerator.Current {
				get 
				{
					if (index == 0 || index == count + 1)
						throw new InvalidOperationException();
					
					return this.Current; 
				}
			}
			
			internal sealed class MoveNextTask : ITask
			{
				readonly Enumerator enumerator;
				bool collectionChanged;
				bool result;
				
				public MoveNextTask(Enumerator enumerator)
				{
					this.enumerator = enumerator;
				}
				
				public bool Result {
					get { return result; }
				}
				
				public bool CollectionChanged {
					get { return collectionChanged; }
				}
				
				public void Execute()
				{
					RowItem item = enumerator.container.Find(enumerator.index++);
					enumerator.current = item != null ? item.Node.Row : null;
					
					if (enumerator.version != enumerator.container.Version)
						collectionChanged = true;
				
					result = enumerator.current != null;
				}
			}
		}
		
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Gets the row at the specified position.
		/// </summary>
		/// <param name="index">Position of the row.</param>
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

				RowItem item = context.Rows.Find(index);					
				return item == null ? null : item.Node.Row;
			}
		}
		
		/// <summary>
		/// Gets number of rows in the control.
		/// </summary>
		[Browsable(false)]
		public int Count 
		{
			get 
			{
				if (context.Dispatcher.SynchronizationRequired)
				{
					var task = new PrivateContext.GetCountTask(context.Rows);
					context.Dispatcher.SyncDispatch(task);
					return task.Count;
				}
				
				return context.Rows.Count; 
			}
		}

		/// <summary>
		/// Gets the topmost visible row.
		/// </summary>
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
				
				return PrivateContext.TopVisibleRowTask.GetRow(this, context.Layout);
			}
		}

		/// <summary>
		/// Gets the last fully visible row.
		/// </summary>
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
		
		/// <summary>
		/// Gets the last visible row.
		/// </summary>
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
		
		#endregion				
		
		#region IEnumerable<Row> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
		public IEnumerator<Row> GetEnumerator()
		{
			return new Enumerator(context.Rows, context.Dispatcher);
		}

		#endregion
	}
}
