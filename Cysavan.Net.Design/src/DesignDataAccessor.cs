/*
 * Supplies design-time data fields for a grid. Each field is a new DesignDataField built from this
 * accessor, the grid and a column id. The Row set through the Row property decides which columns
 * are reachable by index. Change notification is reported as unsupported, and FieldChanged
 * handlers are discarded.
 */
using System;
using System.Collections.Generic;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    internal class DesignDataAccessor : IDataAccessor
    {
        #region data members
        private readonly Grid grid;
        /// <summary>
        /// Must be set before the index indexer or Count is used, since both read its Header.
        /// </summary>
        private Row row;
        #endregion

        public DesignDataAccessor(Grid grid)
        {
            this.grid = grid;
        }
        
        #region some props
        public Row Row
        {
            get { return this.row; }
            set { this.row = value; }
        }
        #endregion

        #region IEnumerable<IDataField> Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection. Actually not implemented!
        /// </summary>
        public IEnumerator<IDataField> GetEnumerator()
        {
            return null;
        }
        #endregion

        #region IDataAccessor Members
        /// <summary>
        /// Builds a fresh field for any id without checking that such a column exists, so two
        /// lookups of one id give two distinct objects.
        /// </summary>
        IDataField IDataAccessor.this[String id]
        {
            get { return new DesignDataField(this, this.grid, id); }
        }

        IDataField IDataAccessor.this[Int32 index]
        {
            get
            {
                Header header = this.row.Header;
                // A missing header and a null column both lead to a null result rather than a
                // field.
                Column column = null == header ? null : header[index];
                return null == column ? null : new DesignDataField(this, this.grid, column.Id);
            }
        }

        public Boolean SupportsIdentifiers
        {
            get { return true; }
        }

        public Boolean SupportsNotifications
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the number of elements in a collection.
        /// </summary>
        public Int32 Count
        {
            // Zero when the row has no header. Otherwise it is the header's column count, the
            // range the index indexer reads from.
            get { return null == this.row.Header ? 0 : this.row.Header.Count; }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public Object DataObject
        {
            get { return null; }
        }

        public IList<IDataField> HierarchicalFields
        {
            get { return null; }
        }
        #endregion

        #region Events

        public event System.EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add { }
            remove { }
        }


        #endregion
    }
}
