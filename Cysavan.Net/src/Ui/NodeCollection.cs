/*
 * Exposes the child rows of a node as a read-only enumerable view, and adds rows through the node
 * it wraps. No rows are stored here: Count, the indexer and the enumerator all read the owner's
 * NodeContainer at call time, and a missing container counts as empty. Insert wraps the data
 * object in an IDataAccessor and asks the owner to add a child. Two collections are equal when
 * they wrap the same owner. The enumerator takes a snapshot of the container's version and throws
 * if the container changes while it is being used.
 */
namespace Cysavan.Net.Ui
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Cysavan.Net.Data;
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Internal;
    using Cysavan.Net.Ui;

    // ReSharper disable InconsistentNaming

    /// <summary>
    /// Represents a collection of rows.
    /// </summary>
    public sealed class NodeCollection : IEnumerable<Row>
    {
        #region Fields

        internal readonly Node _owner;

        #endregion Fields

        #region Constructors

        internal NodeCollection(Node owner)
        {
            _owner = owner;
        }

        #endregion Constructors

        #region Count and Indexers

        /// <summary>
        /// Gets the number of child nodes in the collection.
        /// </summary>
        /// <value>The number of child nodes in the collection.</value>
        public int Count
        {
            get
            {
                // A node without a container has no children, so the count is 0 rather than an
                // error.
                if (_owner.NodeContainer == null)
                    return 0;

                return _owner.NodeContainer.Count;
            }
        }

        /// <summary>
        /// Gets a <see cref="Row"/> at the specified index.
        /// </summary>
        public Row this[int index]
        {
            get
            {
                // The result is null when there is no container or no node at that index.
                var node = _owner.NodeContainer != null ? _owner.NodeContainer[index] : null;
                return node == null ? null : node.Row;
            }
        }
        #endregion  


        #region Iteration

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection of rows.
        /// </summary>
        /// <returns>An enumerator that iterates through the collection of rows.</returns>
        public IEnumerator<Row> GetEnumerator()
        {
            return new Enumerator(_owner.NodeContainer);
        }

        #endregion Iteration

        #region Modification

        /// <summary>
        /// Inserts a new row at the specified index and returns it.
        /// </summary>
        /// <param name="index">Specified index.</param>
        /// <param name="dataObject">Data object for the row. Use <c>null</c> to create empty row.</param>
        /// <returns>A new row.</returns>
        public Row Insert(int index, object dataObject)
        {
            // An object that already implements IDataAccessor is used directly. Anything else,
            // including null, is passed to DataHelper.SelectAccessor to choose an accessor.
            var accessor = dataObject is IDataAccessor ? (IDataAccessor)dataObject : DataHelper.SelectAccessor(dataObject);

            Node parent;
            var child = _owner.AddChild(index, accessor, out parent);

            // The result is null when the owner creates no child.
            var result = child == null ? null : child.Row;
            return result;
        }
        #endregion Modification

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type is checked, and equality then depends only on which owner node is
            // wrapped.
            if (obj.GetType() != typeof (NodeCollection)) return false;
            return Equals(((NodeCollection) obj)._owner, _owner);
        }

        public override int GetHashCode()
        {
            if (_owner == null)
                return 0;

            return _owner.GetHashCode();
        }

        #region Enumerator

        private struct Enumerator : IEnumerator<Row>, IEnumerator, IDisposable
        {
            private readonly NodeContainer container;

            private readonly int version;
            private readonly int count;

            private Row current;
            private int index;

            public Enumerator(NodeContainer container)
            {
                this.container = container;
                // A version of -1 and a count of 0 mark a collection with no container. Every
                // method then does nothing and MoveNext returns false.
                version = container != null ? container.Version : -1;
                count = container != null ? container.Count : 0;
                current = null;
                index = 0;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                if (container != null)
                {
                    // The index is advanced before the version check, so a stale enumerator throws
                    // only after it has already read one more node.
                    var node = container[index++];
                    current = node == null ? null : node.Row;

                    if (version != container.Version)
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);

                    // Enumeration ends when the node at the next index, or its row, is null. That
                    // is how the end of the children is detected.
                    return current != null;
                }

                return false;
            }

            public void Reset()
            {
                if (container != null)
                {
                    // Reset also refuses to continue once the container has changed, instead of
                    // starting over on different contents.
                    if (version != container.Version)
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);

                    index = 0;
                    current = null;
                }
            }

            public Row Current
            {
                get { return current; }
            }

            object IEnumerator.Current
            {
                get
                {
                    // The non-generic Current throws before the first MoveNext (index 0) and after
                    // the final one. With 3 rows, the fourth MoveNext leaves index at 4 = count +
                    // 1. The generic Current does not check and just returns the stored row.
                    if (index == 0 || index == count + 1)
                    {
                        throw new InvalidOperationException();
                    }
                    return Current;
                }
            }
        }

        #endregion Enumerator
    }
    // ReSharper restore InconsistentNaming
}
