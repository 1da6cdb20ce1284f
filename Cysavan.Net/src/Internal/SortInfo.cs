using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// Information about ordering
    /// </summary>
    internal sealed class SortInfo
    {
        private readonly string _id;
        /// <summary>
        /// Set only by the integer constructor. It takes no part in equality, and that constructor
        /// also sets the string identifier from it.
        /// </summary>
        private readonly int? _indexId;
        private readonly int _index;
        private readonly SortDirection _sortDirection;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortInfo"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="index">The index.</param>
        /// <param name="sortDirection">The sort direction.</param>
        public SortInfo(string id, int index, SortDirection sortDirection)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            _id = id;
            _index = index;
            _sortDirection = sortDirection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortInfo"/> class.
        /// </summary>
        /// <param name="indexId">The identifier of the index.</param>
        /// <param name="index">The index.</param>
        /// <param name="sortDirection">The sort direction.</param>
        public SortInfo(int indexId, int index, SortDirection sortDirection)
        {
            _indexId = indexId;
            _id = indexId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            _index = index;
            _sortDirection = sortDirection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortInfo"/> class.
        /// </summary>
        public SortInfo(SortInfo sortInto)
        {
            _id = sortInto._id;
            _index = sortInto._index;
            _sortDirection = sortInto._sortDirection;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id => _id;

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index => _index;

        /// <summary>
        /// Gets the sort direction.
        /// </summary>
        /// <value>The sort direction.</value>
        public SortDirection SortDirection => _sortDirection;

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var otherSortInfo = obj as SortInfo;
            // Equality compares only the identifier and the direction; the index is ignored, so
            // two entries for the same field and direction are equal at any position.
            return otherSortInfo != null && string.Equals(_id, otherSortInfo._id) && _sortDirection.Equals(otherSortInfo._sortDirection);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same members that Equals compares, so equal entries always give equal
                // hash codes. A null identifier adds 0, and the multiplication is allowed to
                // overflow.
                return ((_id != null ? _id.GetHashCode() : 0) * 397) ^ _sortDirection.GetHashCode();
            }
        }
    }
}
