/*
 * Exposes an owner node's children as Rows and reads through the owner's NodeContainer on each
 * access, so a missing container looks like an empty collection. The enumerator records the
 * container's version and count when it is created. MoveNext throws through ExceptionManager when
 * the version has changed. Enumeration ends at the first slot the container maps to null, which
 * happens past the end. Two collections are equal when their owners are equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    public sealed class NodeCollection : IEnumerable<Row>
    {
        #region IEnumerable<Node> Members

        internal NodeCollection(Node owner)
        {
            _owner = owner;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return new Enumerator(_owner.NodeContainer);
        }

        #endregion

        /// <summary>
        /// Gets the quantity of child nodes.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _owner.NodeContainer == null ? 0 : _owner.NodeContainer.Count;
            }
        }

        /// <summary>
        /// Gets the <see cref="Row"/> at the specified index.
        /// </summary>
        public Row this[int index]
        {
            get
            {
                // An index past the end gives null from the container, which is passed on as a
                // null Row instead of an exception.
                var res = _owner.NodeContainer != null ? _owner.NodeContainer[index] : null;
                return res == null ? null : res.Row;
            }
        }

        private struct Enumerator : IEnumerator<Row>
        {
            private readonly NodeContainer container;
            private readonly int count;
            private readonly int version;
            private Row current;
            private int index;

            public Enumerator(NodeContainer container)
            {
                this.container = container;
                // Without a container the version is never checked, so -1 serves only to fill the
                // field.
                this.version = container != null ? container.Version : -1;
                this.count = container != null ? container.Count : 0;
                this.current = null;
                this.index = 0;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                if (container != null)
                {
                    // The index advances before the version check. Once it passes the last child,
                    // the container returns null and MoveNext returns false.
                    var item = container[index++];
                    current = item == null ? null : item.Row;

                    if (version != container.Version)
                    {
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
                    }

                    return current != null;
                }

                return false;
            }

            /// <summary>
            /// Rewinds only if the container is unchanged since the enumerator was created;
            /// otherwise it throws.
            /// </summary>
            public void Reset()
            {
                if (container != null)
                {
                    if (version != container.Version)
                    {
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
                    }

                    index = 0;
                    current = null;
                }
            }

            /// <summary>
            /// Gets element at the current position of the enumerator.
            /// </summary>
            public Row Current
            {
                get { return current; }
            }

            object IEnumerator.Current
            {
                get
                {
                    // The non-generic Current throws before the first MoveNext (index 0) and right
                    // after the MoveNext that ran past the end. For example, with 3 children that
                    // is index 4. The generic Current returns null in those cases instead.
                    if (index == 0 || index == count + 1)
                    {
                        throw new InvalidOperationException();
                    }

                    return Current;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(NodeCollection)) return false;
            // Equality compares the owning nodes with Equals, so two wrappers around one owner are
            // equal, and GetHashCode agrees.
            return Equals(((NodeCollection)obj)._owner, _owner);
        }

        public override int GetHashCode()
        {
            return (_owner == null ? 0 : _owner.GetHashCode());
        }

        internal readonly Node _owner;
    }
}
