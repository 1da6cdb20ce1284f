using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Designer
{
	/// <summary>
	/// The data of a sample row shown in the designer: every column gets a field whose value is
	/// "visible row index,column index".
	/// </summary>
	internal sealed class DesignDataAccessor : IDataAccessor
	{
		private Row _row;

		public DesignDataAccessor(GridControl grid)
		{
		}

		/// <summary>
		/// The row made for this accessor; set right after the row is added.
		/// </summary>
		public Row Row
		{
			get { return _row; }
			set { _row = value; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			var header = _row == null ? null : _row.Header;
			if (header != null)
			{
				foreach (var column in header.Columns)
				{
					yield return new DesignDataField(this, column.Id);
				}
			}
		}

		public IDataField this[string id]
		{
			get { return new DesignDataField(this, id); }
		}

		public IDataField this[int index]
		{
			get
			{
				var header = _row == null ? null : _row.Header;
				return header == null || index < 0 || index >= header.Count ? null : new DesignDataField(this, header.Columns[index].Id);
			}
		}

		public bool SupportsIdentifiers
		{
			get { return true; }
		}

		public bool SupportsNotifications
		{
			get { return false; }
		}

		public int Count
		{
			get { return _row == null || _row.Header == null ? 0 : _row.Header.Count; }
		}

		public object DataObject
		{
			get { return null; }
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}

		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add { }
			remove { }
		}

		private sealed class DesignDataField : IDataField
		{
			private readonly DesignDataAccessor _accessor;
			private readonly string _id;

			public DesignDataField(DesignDataAccessor accessor, string id)
			{
				_accessor = accessor;
				_id = id;
			}

			private Column Column
			{
				get
				{
					var header = _accessor._row == null ? null : _accessor._row.Header;
					return header == null ? null : header[_id];
				}
			}

			public string Id { get { return _id; } }

			/// <summary>
			/// -1 when no column has this id.
			/// </summary>
			public int Index { get { return Column == null ? -1 : Column.Index; } }

			public string DisplayName { get { return string.Empty; } }

			public string Description { get { return string.Empty; } }

			public IValueConverter ValueConverter { get { return null; } }

			public bool Browsable { get { return true; } }

			public bool Bindable { get { return true; } }

			/// <summary>
			/// Read-only unless an editable column has this id.
			/// </summary>
			public bool Readonly { get { return Column == null || !Column.Editable; } }

			public Type FieldType { get { return typeof(object); } }

			public IDataAccessor DataAccessor { get { return _accessor; } }

			public bool IsComposite { get { return false; } }

			public bool IsHierarchical { get { return false; } }

			/// <summary>
			/// For example "2,5" for visible row 2 and column index 5; writes are ignored.
			/// </summary>
			public object Value
			{
				get { return string.Format("{0},{1}", _accessor._row == null ? -1 : _accessor._row.VisibleIndex, Index); }
				set { }
			}

			public void NotifyUpdate()
			{
			}
		}
	}
}
