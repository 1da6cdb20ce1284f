using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Exceptions;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Threading;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Represents a row of the grid: a data row or a group row. A row is a light handle on its
    /// node; two rows of the same node are equal.
    /// </summary>
    public sealed class Row
    {
        /// <summary>
        /// The visible children of a row, in display order; read-only.
        /// </summary>
        public sealed class VisibleRowCollection
        {
            private readonly Node _owner;

            internal VisibleRowCollection(Node owner)
            {
                _owner = owner;
            }

            public int Count
            {
                get { return _owner.Visible ? _owner.VisibleChildren : 0; }
            }

            /// <summary>
            /// Null when there is no visible child at the index.
            /// </summary>
            public Row this[int index]
            {
                get
                {
                    if (index >= 0 && index < Count)
                    {
                        foreach (Node child in _owner.NodeContainer)
                        {
                            if (child.Visible && index-- == 0)
                            {
                                return child.Row;
                            }
                        }
                    }
                    return null;
                }
            }
        }

        internal readonly Node _node;

        internal Row(Node node)
        {
            _node = node;
        }

        /// <summary>
        /// The grid the row belongs to; null once the row has been removed.
        /// </summary>
        public GridControl Grid
        {
            get { return _node.PrivateContext == null ? null : _node.PrivateContext.Grid; }
        }

        /// <summary>
        /// The cell of the column with the given id; its column is null when the row's header has
        /// no such column.
        /// </summary>
        public Cell this[string id]
        {
            get
            {
                var header = Header;
                return new Cell(this, header != null ? header[id] : null);
            }
        }

        /// <summary>
        /// The cell of the column at a position of the header's columns.
        /// </summary>
        public Cell this[int index]
        {
            get
            {
                var header = Header;
                return new Cell(this, header != null ? header[index] : null);
            }
        }

        internal Cell this[Column column]
        {
            get { return new Cell(this, column); }
        }

        /// <summary>
        /// The header whose columns the row's cells follow.
        /// </summary>
        public Header Header
        {
            get { return _node.Header; }
        }

        /// <summary>
        /// The parent row; null for a top-level row.
        /// </summary>
        public Row Parent
        {
            get { return _node.Parent == null || _node.Parent.IsRoot ? null : _node.Parent.Row; }
        }

        public GridControl.NodeCollection Children
        {
            get { return new GridControl.NodeCollection(_node); }
        }

        public VisibleRowCollection VisibleChildren
        {
            get { return new VisibleRowCollection(_node); }
        }

        public int Level
        {
            get { return _node.Level; }
        }

        /// <summary>
        /// The index of the row among the visible rows of the grid; -1 when hidden.
        /// </summary>
        public int VisibleIndex
        {
            get { return _node.RowIndex; }
        }

        /// <summary>
        /// The index of the row among its parent's children. Setting it moves the row, except in
        /// a sorted grid.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                var dispatcher = _node.Dispatcher;
                if (dispatcher != null && dispatcher.SynchronizationRequired)
                {
                    var index = -1;
                    dispatcher.SyncDispatch(new DelegateTask(() => index = _node.ChildIndex));
                    return index;
                }
                return _node.ChildIndex;
            }
            set { _node.MoveChild(value); }
        }

        public bool Visible
        {
            get { return _node.Visible; }
        }

        public bool Expanded
        {
            get { return _node.Expanded; }
            set { _node.Expanded = value; }
        }

        public bool IsGroup
        {
            get { return _node.IsGroup; }
        }

        public bool Selected
        {
            get { return _node.Selected; }
            set { _node.Selected = value; }
        }

        /// <summary>
        /// Only a visible row can be focused.
        /// </summary>
        public bool Focused
        {
            get { return _node.Focused; }
            set
            {
                var context = _node.PrivateContext;
                if (!Visible)
                {
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotFocusInvisibleRow);
                }
                if (context != null)
                {
                    if (value)
                    {
                        context.FocusedRow = VisibleIndex;
                    }
                    else if (Focused)
                    {
                        context.FocusedRow = -1;
                    }
                }
            }
        }

        public object DataObject
        {
            get { return _node.DataAccessor.DataObject; }
        }

        public IDataAccessor DataAccessor
        {
            get { return _node.DataAccessor; }
        }

        /// <summary>
        /// The value a group row's rows share; null for a data row.
        /// </summary>
        public object GroupValue
        {
            get
            {
                var accessor = _node.DataAccessor as GroupDataAccessor;
                return accessor == null ? null : accessor.GroupValue;
            }
        }

        public double Height
        {
            get { return _node.Height; }
            set { _node.Height = value; }
        }

        /// <summary>
        /// Adds a child row for a data object, which may be an IDataAccessor, a list, a dictionary
        /// or any object whose properties give the fields.
        /// </summary>
        public Row Add(object dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            var child = _node.AddChild(DataHelper.SelectAccessor(dataObject));
            return child == null ? null : child.Row;
        }

        /// <summary>
        /// Removes the row with its children, and the groups it leaves empty.
        /// </summary>
        public bool Remove()
        {
            var context = _node.PrivateContext;
            return context != null && context.Remove(_node);
        }

        public void EnsureVisible()
        {
            _node.EnsureVisible();
        }

        public override bool Equals(object obj)
        {
            var row = obj as Row;
            return row != null && _node._key == row._node._key;
        }

        public override int GetHashCode()
        {
            return _node._key.GetHashCode();
        }
    }
}
