/*
 * Exposes one grid column, found by its id in the header of the accessor's current row, as an
 * IDataField. Index and Readonly look the column up again on every read, so they follow whichever
 * row the accessor holds. Value is a text pair made from the row's visible index and that column
 * index. The metadata members return fixed results, and the Value setter and NotifyUpdate do
 * nothing.
 */
using System;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;
using System.Drawing.Design;
using Cysavan.Net.Ui;
using Cysavan.Net.Events;

namespace Cysavan.Net.Design
{
	internal class DesignDataField : IDataField
	{
        private readonly Grid grid;
		private readonly string id;
        private readonly DesignDataAccessor accessor;

        #region DesignDataField

        public DesignDataField(DesignDataAccessor accessor, Grid grid, string id)
		{
            this.accessor = accessor;
			this.grid = grid;
            this.id = id;
		}

		#endregion

		#region IDataField members

		public string Id
		{
			get { return id; }
		}

		public int Index
		{
			get 
			{
				// The column is resolved on each read; a null header or an id with no matching
				// column gives -1.
				Header header = accessor.Row.Header;
				Column column = header == null ? null : header[id];
				if(column == null) return -1; return column.Index;
			}
		}
		
		public string DisplayName
		{
			get { return string.Empty; }
		}

		public string Description
		{
			get { return string.Empty; }
		}

		public IFormat Format
		{
			get { return null; }
		}

		public bool Browsable
		{
			get { return true; }
		}

		public bool Bindable
		{
			get { return true; }
		}

		public bool Readonly
		{
			get 
			{
				// A missing column counts as read-only, the same as a column whose Editable is
				// false.
				Header header = accessor.Row.Header;
				Column column = header == null ? null : header[id];
				return column == null || column.Editable == false;
			}
		}

		public UITypeEditor Editor
		{
			get { return null; }
		}

		public Type FieldType
		{
			get { return typeof(object); }
		}

        public IDataAccessor DataAccessor
        {
            get { return accessor; }  
        }

		public object Value
		{
			get 
			{
                // For visible row 3 and column index 2 this yields "3,2"; a missing column yields
                // "3,-1".
                return string.Format("{0},{1}", accessor.Row.VisibleIndex, Index);
			}
			set
			{
			}
		}

		public bool IsComposite
		{
			get { return false; }			
		}

		public bool IsHierarchical
		{
			get { return false; }			
		}

		public void NotifyUpdate()
		{
		}

		#endregion

	}
}
