namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// One sort level: the column id, its index for accessors without identifiers, and the
    /// direction.
    /// </summary>
    internal sealed class SortInfo
    {
        private readonly string _id;
        private readonly int _index;
        private readonly SortDirection _sortDirection;

        public SortInfo(string id, int index, SortDirection sortDirection)
        {
            _id = id;
            _index = index;
            _sortDirection = sortDirection;
        }

        public string Id
        {
            get { return _id; }
        }

        public int Index
        {
            get { return _index; }
        }

        public SortDirection SortDirection
        {
            get { return _sortDirection; }
        }
    }
}
