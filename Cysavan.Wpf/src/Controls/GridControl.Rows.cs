using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl : Control
    {
        /// <summary>
        /// The visible rows, in display order.
        /// </summary>
        [Browsable(false)]
        public RowCollection Rows
        {
            get { return _impl.ScrollableContext.RowCollection; }
        }

        /// <summary>
        /// The top-level rows, visible or not.
        /// </summary>
        [Browsable(false)]
        public NodeCollection Nodes
        {
            get { return new NodeCollection(_impl.ScrollableContext.Root); }
        }

        /// <summary>
        /// The selected rows that are visible.
        /// </summary>
        [Browsable(false)]
        public GridSelection Selection
        {
            get { return _impl.Selection; }
        }

        public event EventHandler<GridControlRowEventArgs> RowAdded;

        /// <summary>
        /// Raised after a row's data changed and the row was sorted, grouped and filtered anew.
        /// </summary>
        public event EventHandler<GridControlRowUpdateEventArgs> RowUpdated;

        /// <summary>
        /// Raised for a row and each of its descendants while they are still in the grid.
        /// </summary>
        public event EventHandler<GridControlRowEventArgs> RowRemoving;

        public event EventHandler<GridControlRowEventArgs> RowRemoved;

        public event EventHandler<GridControlHeaderEventArgs> HeaderAdded;

        public event EventHandler<GridControlHeaderEventArgs> HeaderRemoved;

        /// <summary>
        /// Raised when the left button goes down on a cell.
        /// </summary>
        public event EventHandler<GridControlCellEventArgs> CellClicking;

        /// <summary>
        /// Raised when the left button goes up on the cell it went down on.
        /// </summary>
        public event EventHandler<GridControlCellEventArgs> CellClicked;

        /// <summary>
        /// The selected visible rows, in the order they were selected, or in display order when
        /// the selection settings ask for a sorted selection.
        /// </summary>
        public sealed class GridSelection : IEnumerable<Row>
        {
            private readonly Impl _impl;

            internal GridSelection(Impl impl)
            {
                _impl = impl;
            }

            public int Count
            {
                get { return _impl.SelectedNodes.Count; }
            }

            public Row this[int index]
            {
                get { return _impl.SelectedNodes[index].Row; }
            }

            /// <summary>
            /// Deselects every row, hidden selected rows included.
            /// </summary>
            public void Clear()
            {
                _impl.SelectionClear();
            }

            public IEnumerator<Row> GetEnumerator()
            {
                foreach (var node in _impl.SelectedNodes)
                {
                    yield return node.Row;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
