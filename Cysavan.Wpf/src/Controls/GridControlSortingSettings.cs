using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage sorting by clicks on the column headers.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlSortingSettings
    {
        private bool _enabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether columns can be sorted.
        /// </summary>
        [DefaultValue(true)]
        [Category("WPF Grid behaviour")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets the number of columns a header can be sorted by at the same time.
        /// </summary>
        [Browsable(false)]
        public int AvailableLevels
        {
            get { return 5; }
        }

        /// <summary>
        /// Applies a click on a sortable column. A plain click sorts by this column alone (the
        /// direction toggles, and a single sorted column goes back to unsorted after descending);
        /// Ctrl adds the column as a further level or flips its direction; Shift removes the
        /// column and every level after it.
        /// </summary>
        internal static void UpdateSort(Column column, bool shift, bool ctrl)
        {
            var h = column == null ? null : column.Header;
            if (h == null)
                return;

            h.BeginInvalidateRows();
            var sortDirection = column.SortDirection;
            if (shift)
            {
                var rem = new List<Column>();
                foreach (Column c in h.SortedColumns)
                {
                    if (rem.Count > 0)
                        rem.Add(c);
                    else if (ReferenceEquals(c, column))
                        rem.Add(c);
                }
                foreach (var r in rem)
                    r.SortDirection = SortDirection.Undefined;
            }
            else if (!ctrl)
            {
                if (Equals(SortDirection.Undefined, sortDirection))
                {
                    var initSortDir = h.SortedColumns.Count == 0 ? SortDirection.Ascending : h.SortedColumns[h.SortedColumns.Count - 1].SortDirection;
                    h.SortedColumns.Clear();
                    column.SortDirection = initSortDir;
                }
                else
                {
                    var toSet = column.SortDirection;
                    if (h.SortedColumns.Count <= 1)
                        toSet = Equals(SortDirection.Ascending, sortDirection) ? SortDirection.Descending : SortDirection.Undefined;
                    h.SortedColumns.Clear();
                    column.SortDirection = toSet;
                }
            }
            else
            {
                foreach (Column c in h.SortedColumns)
                    c.Invalidate();

                if (Equals(SortDirection.Undefined, sortDirection))
                    column.SortDirection = h.SortedColumns.Count == 0 ? SortDirection.Descending : h.SortedColumns[h.SortedColumns.Count - 1].SortDirection;
                else
                    column.SortDirection = Equals(SortDirection.Descending, sortDirection) ? SortDirection.Ascending : SortDirection.Descending;
            }

            column.Invalidate();
            h.EndInvalidateRows();
        }
    }
}
