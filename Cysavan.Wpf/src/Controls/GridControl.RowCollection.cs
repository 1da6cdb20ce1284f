/*
 * Exposes the rows of a GridControl as an enumerable collection, and hands each read or change to
 * the grid's dispatcher when the dispatcher reports that synchronization is required.
 * RowCollection holds a PrivateContext and reads its Rows container, root node, grid and
 * dispatcher. Each dispatched member wraps its work in a task, runs it with SyncDispatch and reads
 * the result back from the task once the call returns. Additions go through the root node's row,
 * while removals and clearing go through the context. Both enumerators snapshot the container's
 * Version when created and throw a collection-changed error when it later differs.
 */
namespace Cysavan.Wpf.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Cysavan.Wpf;
    using Cysavan.Wpf.Data;
    using Cysavan.Wpf.Exceptions;
    using Cysavan.Wpf.Internal;
    using Cysavan.Wpf.Threading;

    public partial class GridControl : global::System.Windows.Controls.Control
    {
        public sealed partial class NodeCollection : global::System.Collections.Generic.IEnumerable<Row>
        {
            private partial struct Enumerator : global::System.Collections.Generic.IEnumerator<Row>
            {
                /// <summary>
                /// With no container the enumeration is empty. Otherwise the node at the current
                /// index is read and the index advanced before the version check, so a changed
                /// collection still throws after the read. A null node ends the enumeration by
                /// leaving Current null and returning false.
                /// </summary>
                public bool MoveNext()
                {
                    if( _container == null )
                        return false;

                    Node node = _container[_index++];
                    _current = node != null ? node.Row : null;

                    if( _version != _container.Version )
                        ExceptionManager.Throw( InvalidOperationType.CollectionChanged );

                    return _current != null;
                }

                /// <summary>
                /// Rewinds only when a container is set; with none there is nothing to rewind. If
                /// the container's version moved since the snapshot, it throws instead of
                /// restarting over changed contents.
                /// </summary>
                public void Reset()
                {
                    if( _container != null )
                    {
                        if( _version != _container.Version )
                            ExceptionManager.Throw( InvalidOperationType.CollectionChanged );

                        _index = 0;
                        _current = null;
                    }
                }

                public Row Current
                {
                    get
                    {
                        return _current;
                    }
                }

                /// <summary>
                /// The non-generic Current rejects the position before the first MoveNext (index 0)
                /// and one past the end (index count plus one). The generic Current just returns
                /// the last value, which is null in those positions.
                /// </summary>
                object global::System.Collections.IEnumerator.Current
                {
                    get
                    {
                        if( _index == 0 || _index == _count + 1 )
                            throw new InvalidOperationException();

                        return Current;
                    }
                }
            }
        }

        public sealed class RowCollection : global::System.Collections.Generic.IEnumerable<Row>
        {
            /// <summary>
            /// The context supplies all the state this collection uses; the collection keeps no
            /// rows of its own.
            /// </summary>
            internal RowCollection( PrivateContext context )
            {
                _context = context;
            }

            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Each call builds a new enumerator that snapshots the container's version and count
            /// at this moment.
            /// </summary>
            public IEnumerator<Row> GetEnumerator()
            {
                return new Enumerator( _context.Rows, _context.Dispatcher );
            }

            [Browsable( false )]
            public global::System.Int32 Count
            {
                get
                {
                    // When synchronization is required, the count is read by a task run through
                    // SyncDispatch and copied out of the task afterwards; otherwise Rows is read
                    // directly.
                    if( _context.Dispatcher.SynchronizationRequired )
                    {
                        PrivateContext.GetCountTask task = new PrivateContext.GetCountTask( _context.Rows );
                        _context.Dispatcher.SyncDispatch( task );
                        return task.Count;
                    }

                    return _context.Rows.Count;
                }
            }

            public Row this[global::System.Int32 index]
            {
                get
                {
                    // The index is looked up among visible nodes, and each hit wraps its node in a
                    // new Row object, so two reads of the same index give separate Row instances.
                    // An index with no visible node returns null instead of throwing.
                    Node node = _context.GetVisibleNodeAt( index );
                    if( node != null )
                        return new Row( node );

                    return null;
                }
            }

            [Browsable( false )]
            public Row TopVisibleRow
            {
                get
                {
                    // Follows the same pattern as Count. The task and the direct path both end in
                    // the static GetRow, so they compute the row the same way.
                    if( _context.Dispatcher.SynchronizationRequired )
                    {
                        PrivateContext.TopVisibleRowTask task = new PrivateContext.TopVisibleRowTask( this, _context.Grid );
                        _context.Dispatcher.SyncDispatch( task );
                        return task.Row;
                    }

                    return PrivateContext.TopVisibleRowTask.GetRow( this, _context.Grid );
                }
            }

            [Browsable( false )]
            public Row BottomFullyVisibleRow
            {
                get
                {
                    if( _context.Dispatcher.SynchronizationRequired )
                    {
                        PrivateContext.BottomFullyVisibleRowTask task = new PrivateContext.BottomFullyVisibleRowTask( this, _context.Grid );
                        _context.Dispatcher.SyncDispatch( task );
                        return task.Row;
                    }

                    return PrivateContext.BottomFullyVisibleRowTask.GetRow( this, _context.Grid );
                }
            }

            [Browsable( false )]
            public Row BottomVisibleRow
            {
                get
                {
                    if( _context.Dispatcher.SynchronizationRequired )
                    {
                        PrivateContext.BottomVisibleRowTask task = new PrivateContext.BottomVisibleRowTask( this, _context.Grid );
                        _context.Dispatcher.SyncDispatch( task );
                        return task.Row;
                    }

                    return PrivateContext.BottomVisibleRowTask.GetRow( this, _context.Grid );
                }
            }

            [Browsable( false )]
            public GridControl Grid
            {
                get
                {
                    return _context.Grid;
                }
            }

            internal PrivateContext PrivateContext
            {
                get
                {
                    return _context;
                }
            }

            public global::Cysavan.Wpf.Controls.Row Add(global::System.Object dataObject)
            {
                // Rows added here become children of the root node. An argument whose static type
                // is object binds to this overload even when it is a list or dictionary at run
                // time, because C# picks the overload at compile time.
                return _context.Root.Row.Add( dataObject );
            }

            public global::Cysavan.Wpf.Controls.Row Add(global::System.Collections.IList collection)
            {
                // The list is wrapped in a ListDataAccessor, so the new row reads its values
                // through the accessor interface.
                return _context.Root.Row.Add( new ListDataAccessor( collection ) );
            }

            public global::Cysavan.Wpf.Controls.Row Add(global::System.Collections.IDictionary collection)
            {
                // The dictionary is wrapped in a DictionaryDataAccessor before being added under
                // the root.
                return _context.Root.Row.Add( new DictionaryDataAccessor( collection ) );
            }

            public global::Cysavan.Wpf.Controls.Row Add(global::Cysavan.Wpf.Data.IDataAccessor dataAccessor)
            {
                return _context.Root.Row.Add( dataAccessor );
            }

            public global::System.Boolean Remove(global::Cysavan.Wpf.Controls.Row item)
            {
                // A null row is rejected up front. Otherwise removal goes through the context
                // using the row's node, and the context's Boolean result is returned.
                if( item == null )
                    throw new ArgumentNullException( "item" );

                return _context.Remove( item._node );
            }

            [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "index cannot be negative" )]
            public global::System.Boolean RemoveAt(global::System.Int32 index)
            {
                // An out-of-range index, either negative or not below Count, returns false rather
                // than throwing. For an index in range, the row is fetched through the indexer and
                // its node removed.
                if( index >= 0 && index < Count )
                    return _context.Remove( this[index]._node );

                return false;
            }

            [SuppressMessage( "Microsoft.Design", "CA1033:ImplementExplicitly", Justification = "not required" )]
            public void Clear()
            {
                // When synchronization is required, Clear submits itself as a DelegateTask through
                // SyncDispatch and returns without doing the work on the calling thread.
                if( _context.Dispatcher.SynchronizationRequired )
                {
                    _context.Dispatcher.SyncDispatch( new DelegateTask( () => Clear() ) );
                    return;
                }

                // Rows to be removed are collected only when a RowRemoving or RowRemoved handler
                // is attached, so without listeners the tree is not walked.
                IList<Row> removingRows = null;
                if( _context.Grid != null )
                {
                    if( _context.Grid.RowRemoving != null || _context.Grid.RowRemoved != null )
                    {
                        removingRows = new List<Row>();
                        AddRemovingRowsRecursively( removingRows, _context.Root );
                    }
                }

                // RowRemoving fires for each collected row while the rows still exist, before
                // focus, selection and the row container are reset.
                if( removingRows != null && _context.Grid.RowRemoving != null )
                {
                    foreach( Row removingRow in removingRows )
                        _context.Grid.Internal.FireRowRemoving( removingRow );
                }

                // Focus is set to index -1 and the selection emptied before the container is
                // cleared.
                _context.SetNewFocusedRow( -1, false );
                _context.Grid.Selection.Clear();
                _context.Rows.Clear();

                // RowRemoved fires after the container is cleared but before the root's children
                // are removed, using the same list collected earlier.
                if( removingRows != null && _context.Grid.RowRemoved != null )
                {
                    foreach( Row removedRow in removingRows )
                        _context.Grid.Internal.FireRowRemoved( removedRow );
                }

                // The root's children are dropped last, and then the grid is asked to refresh its
                // rows.
                _context.Root.ClearChildren( true );
                Invalidate();
            }

            public void ExpandAll()
            {
                _context.Root.ExpandAll();
            }

            public void CollapseAll()
            {
                _context.Root.CollapseAll();
            }

            /// <summary>
            /// Does nothing when the context has no grid.
            /// </summary>
            public void Invalidate()
            {
                GridControl grid = Grid;
                if( grid != null )
                    grid.Internal.InvalidateRows();
            }

            /// <summary>
            /// Walks the tree depth first, taking children from last to first and adding each node
            /// after its descendants, while skipping the root and group nodes. For a root with
            /// children A (holding A1 and A2) and B, the list becomes B, A2, A1, A.
            /// </summary>
            private static void AddRemovingRowsRecursively(IList<Row> collection, Node node)
            {
                NodeContainer container = node.NodeContainer;
                if( container != null )
                {
                    for( int i = container.Count - 1; i >= 0; i-- )
                        AddRemovingRowsRecursively( collection, container[i] );
                }

                if( !node.IsRoot && !node.IsGroup )
                    collection.Add( node.Row );
            }

            private readonly PrivateContext _context;

            private sealed class Enumerator : global::System.Collections.Generic.IEnumerator<Row>
            {
                /// <summary>
                /// The version is captured so later calls can detect changes. The count is read
                /// directly or through a dispatched GetCountTask, and only the non-generic Current
                /// uses it, to recognise the past-the-end position.
                /// </summary>
                public Enumerator( RowContainer container, IDispatcher dispatcher )
                {
                    _container = container;
                    _dispatcher = dispatcher;
                    _version = container.Version;
                    if( !dispatcher.SynchronizationRequired )
                        _count = container.Count;

                    else
                    {
                        PrivateContext.GetCountTask task = new PrivateContext.GetCountTask( container );
                        dispatcher.SyncDispatch( task );
                        _count = task.Count;
                    }
                }

                public void Dispose()
                {
                    GC.SuppressFinalize( this );
                }

                /// <summary>
                /// On the direct path the item at the current index is found and the index
                /// advanced; a missing item sets Current to null and ends the loop. The version is
                /// compared after the read, so a change throws on the call that notices it.
                /// </summary>
                public Boolean MoveNext()
                {
                    if( !_dispatcher.SynchronizationRequired )
                    {
                        RowItem item = _container.Find( _index++ );
                        _current = item != null ? item.Node.Row : null;

                        if( _version != _container.Version )
                            ExceptionManager.Throw( InvalidOperationType.CollectionChanged );

                        return _current != null;
                    }

                    // When synchronization is required, the same step runs inside MoveNextTask on
                    // the dispatcher. The task only records a version change, and the exception is
                    // raised here after SyncDispatch returns, on the calling thread.
                    MoveNextTask task = new MoveNextTask( this );
                    _dispatcher.SyncDispatch( task );

                    if( task.CollectionChanged )
                        ExceptionManager.Throw( InvalidOperationType.CollectionChanged );

                    return task.Result;
                }

                Object IEnumerator.Current
                {
                    get
                    {
                        // With a count of 3, three MoveNext calls return true and leave the index
                        // at 3. The fourth call finds nothing and leaves the index at 4, equal to
                        // count plus one, so reading Current then throws, just as it does at index
                        // 0 before the first MoveNext.
                        if( _index == 0 || _index == _count + 1 )
                            throw new InvalidOperationException();

                        return Current;
                    }
                }

                /// <summary>
                /// Unlike MoveNext, the version check and rewind are not dispatched; they read the
                /// container on the calling thread.
                /// </summary>
                public void Reset()
                {
                    if( _version != _container.Version )
                        ExceptionManager.Throw( InvalidOperationType.CollectionChanged );

                    _index = 0;
                    _current = null;
                }

                public Row Current
                {
                    get
                    {
                        return _current;
                    }
                }

                /// <summary>
                /// _count and _version are fixed at construction. _index and _current are the only
                /// state that changes, through MoveNext, Reset or MoveNextTask.
                /// </summary>
                private readonly RowContainer _container;
                private readonly int _count;
                private readonly IDispatcher _dispatcher;
                private readonly int _version;
                private Row _current;
                private int _index;

                /// <summary>
                /// As a nested class it writes the enumerator's private index and current row
                /// directly, and exposes its result and change flag for the caller to read once the
                /// dispatch completes.
                /// </summary>
                private sealed class MoveNextTask : ITask
                {
                    public MoveNextTask( Enumerator enumerator )
                    {
                        _enumerator = enumerator;
                    }

                    public Boolean Result
                    {
                        get
                        {
                            return _result;
                        }
                    }

                    public Boolean CollectionChanged
                    {
                        get
                        {
                            return _collectionChanged;
                        }
                    }

                    public void Execute()
                    {
                        RowItem item = _enumerator._container.Find( _enumerator._index++ );

                        _enumerator._current = item != null ? item.Node.Row : null;

                        if( _enumerator._version != _enumerator._container.Version )
                            _collectionChanged = true;

                        _result = _enumerator._current != null;
                    }

                    private readonly Enumerator _enumerator;
                    private Boolean _collectionChanged;
                    private Boolean _result;
                }
            }
        }
    }
}
