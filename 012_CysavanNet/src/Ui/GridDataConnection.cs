/*
 * Exposes a grid's data-source settings and row lookup by forwarding each member to the grid's
 * impl object, and keeps no state of its own beyond the grid reference. The AllowEdit, AllowNew
 * and AllowRemove setters and FindRow check whether the caller needs synchronization and, if so,
 * run their work through the dispatcher as a DelegateTask. The other accessors reach impl directly
 * on the calling thread.
 */
using System.ComponentModel;
using System.Diagnostics.Contracts;
using Cysavan.Net.ComponentModel;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
    {
    /// <summary>
    /// The converter is named by an assembly-qualified string, so this assembly needs no
    /// compile-time reference to the design assembly.
    /// </summary>
    [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.3.2.30412,Culture=neutral,PublicKeyToken=4427dced42249680")]
    public sealed class GridDataConnection
        {
        private readonly Grid _grid;
        /// <summary>
        /// Internal, so instances come only from code in this assembly that already owns the grid.
        /// </summary>
        internal GridDataConnection(Grid grid)
            {
            _grid = grid;
            }
        /// <summary>
        /// Gets or sets whether the grid should handle BindingManagerBase.CurrentChanged event that causes selection changing and ensures the current row visible
        /// </summary>
        [Description("Specifies whether the grid should handle BindingManagerBase.CurrentChanged event that causes selection changing and ensures the current row visible")]
        [DefaultValue(false)]
        public bool HandleCurrentChangedEvent
            {
            // Reads and writes the impl field directly, with no dispatcher check, unlike AllowEdit
            // below.
            get { return _grid.impl._handleCurrentChangedEvent; }
            set { _grid.impl._handleCurrentChangedEvent = value; }
            }

        /// <summary>
        /// Gets or sets whether you can update items in the datasource
        /// </summary>
        [DefaultValue(true)]
        [Description("Specifies whether you can update items in the datasource")]
        public bool AllowEdit
            {
            get { return _grid.impl._allowEdit; }
            set
                {
                // Off the dispatcher's thread, the assignment is handed to the dispatcher; the
                // return keeps it from also running on the calling thread.
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                    {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() => _grid.impl._allowEdit = value));
                    return;
                    }
                _grid.impl._allowEdit = value;
                }
            }

        [DefaultValue(true)]
        [Description("Specifies whether a new row should always be added to the end of the grid regardless of value in the ListChangedEventArgs")]
        public bool AddNewRowToEnd
            {
            // Goes through an impl property, not a field, and is not dispatched.
            get { return _grid.impl.AddNewRowToEnd; }
            set { _grid.impl.AddNewRowToEnd = value; }
            }

        /// <summary>
        /// Gets or sets whether you can add items to the datasource
        /// </summary>
        [Description("Specifies whether you can add items to the datasource")]
        [DefaultValue(false)]
        public bool AllowNew
            {
            get { return _grid.impl._allowNew; }
            set
                {
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                    {
                    // Unlike AllowEdit and AllowRemove, this sets the impl property rather than
                    // its backing field, so any logic in that setter runs too.
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() => _grid.impl.AllowNew = value));
                    return;
                    }
                _grid.impl.AllowNew = value;
                }
            }

        /// <summary>
        /// Gets or sets whether you can remove items from the datasource
        /// </summary>
        [Description("Specifies whether you can remove items from the datasource")]
        [DefaultValue(false)]
        public bool AllowRemove
            {
            get { return _grid.impl._allowRemove; }
            set
                {
                if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                    {
                    DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() => _grid.impl._allowRemove = value));
                    return;
                    }
                _grid.impl._allowRemove = value;
                }
            }

        /// <summary>
        /// Marked pure for contract tools: the lookup is declared to change no observable state.
        /// </summary>
        [Pure]
        public Row FindRow(int indexInDataSource)
            {
            // Starts as null; the lambda assigns this captured local, which is how the dispatched
            // lookup's result reaches the return.
            Row row = null;
            if (DispatcherProvider.Dispatcher.SynchronizationRequired)
                {
                DispatcherProvider.Dispatcher.SyncDispatch(new DelegateTask(() => row = _grid.impl.FindRow(indexInDataSource)));
                }
            else
                {
                row = _grid.impl.FindRow(indexInDataSource);
                }
            return row;
            }
        }
    }
