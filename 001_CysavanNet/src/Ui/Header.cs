/*
 * Maintains the columns of one grid header and turns them into on-screen geometry. The public
 * Header class forwards almost everything to its nested Impl, which owns the master column list
 * and an Id lookup, plus the derived visible, grouped and sorted lists, a version counter and
 * cached horizontal positions. Every column mutation goes through Impl, which bumps the version,
 * updates the derived lists and the column indices, rebuilds the position cache, invalidates the
 * painted areas and notifies the grid. The collection classes are stateless views created on each
 * property access, so they always read Impl's current lists. Static factory methods build headers
 * from a data type, a data accessor, a data object or a property descriptor collection.
 * HeaderAppearance wraps proxy appearances whose change callbacks repaint either the header strip
 * or its rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Drawing.Design;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Refactoring;
using Cysavan.Net.Data;
using Cysavan.Net.Design;
using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents the header of the <see cref="Grid"/>.
	/// </summary>
	public sealed class Header : IEnumerable<Column>, ICloneable
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Header"/> class.
		/// </summary>
		public Header()
		{
			// Impl's constructor builds the column collection view and the appearance, and both
			// keep a reference back to this header, so every public member below can read state
			// through impl.
			impl = new Impl(this);
		}
		#endregion
		#region Attributes
		/// <summary>
		/// Holds all mutable state of the header; the nested collection views and the appearance
		/// reach it through header.impl rather than keeping copies.
		/// </summary>
		internal readonly Impl impl;
		#endregion
		#region Properties

		/// <summary>
		/// Gets the instance, which specifies visual appearance of the header.
		/// </summary>
		[Description("Specifies the appearance of the header")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public HeaderAppearance Appearance
		{
			get { return impl.appearance; }
		}

		/// <summary>
		/// By the component model's ShouldSerialize naming convention, returning false keeps
		/// FocusedColumn out of designer-generated code, because focus is a runtime state.
		/// </summary>
		private bool ShouldSerializeFocusedColumn()
		{
			return false;
		}

		/// <summary>
		/// Gets the collection of the columns, which belong to this header.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Open column editor to add/remove columns or edit them.")]
		[Editor("Cysavan.Net.Design.ColumnCollectionEditor,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b", typeof(UITypeEditor))]
		public ColumnCollection Columns
		{
			get { return impl.columnCollection; }
		}

		/// <summary>
		/// Gets an instance of hosting grid.
		/// </summary>
		[Browsable(false)]
		public Grid Grid
		{
			get { return impl.Grid; }
		}

		/// <summary>
		/// Gets or sets modes of scrolling for header.
		/// </summary>
		[Description("Specifies the horizontal scrolling type for the header")]
		[DefaultValue(ColumnScrollType.Optimized)]
		public ColumnScrollType ScrollType
		{
			get { return impl.ScrollType; }
			set { impl.ScrollType = value; }
		}

		/// <summary>
		/// Gets the collection of columns, which always visible.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FixedColumnCollection FixedColumns
		{
			// Each access creates a new wrapper that holds only this header, so the wrapper always
			// reflects the current fixed count and visible columns and needs no invalidation.
			get { return new FixedColumnCollection(this); }
		}

		/// <summary>
		/// Gets the collection of all visible columns.
		/// </summary>
		[Browsable(false)]
		public VisibleColumnCollection VisibleColumns
		{
			get { return new VisibleColumnCollection(this); }
		}

		/// <summary>
		/// Gets the collection of grouped columns.
		/// </summary>
		[Browsable(false)]
		internal GroupedColumnCollection GroupedColumns
		{
			get { return new GroupedColumnCollection(this); }
		}

		/// <summary>
		/// Gets the collection of columns, which have sort state.
		/// </summary>
		[Browsable(false)]
		public SortedColumnCollection SortedColumns
		{
			get { return new SortedColumnCollection(this); }
		}

		/// <summary>
		/// Gets the number of all columns, inserted into this instance.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			// Counts every inserted column, hidden ones included; VisibleColumns.Count gives only
			// the displayed ones.
			get { return impl.AllColumns.Count; }
		}

		/// <summary>
		/// Gets the <see cref="Column"/> with specified <paramref name="id"/> or <c>null</c> if
		/// it was not found.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="id"/> is null.</exception>
		[Browsable(false)]
		public Column this[string id]
		{
			get
			{
				if (id == null)
				{
					throw new ArgumentNullException(RefSymbols.ArgumentNames.Id);
				}

				Column column;
				// The lookup goes through dicoColumns, keyed by column Id, which Impl.Add and
				// Impl.Remove keep in step with allColumns.
				if (!impl.dicoColumns.TryGetValue(id, out column))
				{
					return null;
				}

				return column;
			}
		}

		/// <summary>
		/// Gets the <see cref="Column"/> with specified <paramref name="indexId"/> or <c>null</c> if
		/// it was not found.
		/// </summary>
		[Browsable(false)]
		public Column this[int indexId]
		{
			get
			{
				// An out-of-range index returns null instead of throwing, unlike the
				// ColumnCollection indexer, which passes the index straight to the list.
				if (indexId < 0 || indexId >= impl.allColumns.Count)
				{
					return null;
				}

				return impl.allColumns[indexId];
			}
		}

		/// <summary>
		/// Gets or sets the position of this header within the stack of headers.
		/// For the first header, this property is always <c>0</c>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int Level
		{
			get { return impl.HeaderLevel; }
			set { impl.HeaderLevel = value; }
		}

		/// <summary>
		/// Indicates, whether the header is visible.
		/// </summary>
		[Description("Indicates, whether the header is visible")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return impl.Visible; }
			set { impl.Visible = value; }
		}

		/// <summary>
		/// Gets the height in pixels for column and grouping panels combined.
		/// If the <see cref="Visible"/> property has value <c>false</c>,
		/// the value of this proeprty will be zero.
		/// </summary>
		/// <seealso cref="ColumnPanelHeight"/>
		[Browsable(false)]
		public int Height
		{
			get
			{
				if (!Visible)
				{
					return 0;
				}

				// With the header visible, a column panel of 20 and a group panel of 16, the
				// result is 36 when grouping is enabled and 20 when it is not; a hidden header
				// always reports 0.
				return ColumnPanelHeight + (GroupingEnabled ? GroupPanelHeight : 0);
			}
		}

		/// <summary>
		/// Gets or sets the height in pixels for the column panel.
		/// </summary>
		[DefaultValue(20)]
		[Description("Specifies the height of column panel")]
		public int ColumnPanelHeight
		{
			get { return impl.ColumnPanelHeight; }
			set { impl.ColumnPanelHeight = value; }
		}

		/// <summary>
		/// Gets or sets the height in pixels for the group panel.
		/// </summary>
		[DefaultValue(16)]
		[Description("Specifies the height of grouping panel")]
		internal int GroupPanelHeight
		{
			get { return impl.GroupPanelHeight; }
			set { impl.GroupPanelHeight = value; }
		}

		/// <summary>
		/// Gets or sets, whether grouping is enabled.
		/// </summary>
		[DefaultValue(false)]
		[Description("Indicates whether the columns can be grouped")]
		internal bool GroupingEnabled
		{
			get { return impl.GroupingEnabled; }
			set { impl.GroupingEnabled = value; }
		}

		/// <summary>
		/// Gets the instance, which contains spacing of the header.
		/// </summary>
		/// <see cref="VerticalSpacing"/>
		[Description("Specifies the spacing between the header and the first followed row")]
		[Browsable(false)]
		public VerticalSpacing Spacing
		{
			get { return impl.Spacing; }
		}

		/// <summary>
		/// Gets or sets the instance of <see cref="Column"/> which belongs to this header,
		/// and has focus. 
		/// </summary>
		/// <remarks>
		/// This property is matter if <see cref="GridLayout.FocusSettings"/>
		/// has value <see cref="FocusMode.Cell"/> or <see cref="FocusMode.Column"/>
		/// in other cases it will never get a value and will be alweys <c>null</c>.
		/// </remarks>
		[Browsable(false)]
		public Column FocusedColumn
		{
			get { return impl.FocusedColumn; }
			set { impl.FocusedColumn = value; }
		}

		/// <summary>
		/// Indicates whether the end user can resize the columns.
		/// </summary>
		/// <remarks>
		/// Default value is <c>true</c>.
		/// </remarks>
		/// <seealso cref="Column.CanResize"/>
		[Description("Indicates whether the end user can resize the columns")]
		[DefaultValue(true)]
		public bool CanResizeColumns
		{
			get { return impl.CanResizeColumns; }
			set { impl.CanResizeColumns = value; }
		}
		#endregion
		#region Methods

		/// <inheritdoc/>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <inheritdoc/>
		public IEnumerator<Column> GetEnumerator()
		{
			return impl.AllColumns.GetEnumerator();
		}

		/// <summary>
		/// Inserts specified <paramref name="column"/> to this header.
		/// </summary>
		public void Add(Column column)
		{
			if (column == null)
			{
				throw new ArgumentNullException(RefSymbols.ArgumentNames.Column);
			}

			// The index -1 asks Impl to append the column at the end of the visible list, because
			// UpdateVisible appends any index outside 0..Count.
			impl.Add(column, -1);
		}

		/// <summary>
		/// Removes specified <paramref name="column"/> from this header.
		/// </summary>
		public bool Remove(Column column)
		{
			if (column == null)
			{
				throw new ArgumentNullException(RefSymbols.ArgumentNames.Column);
			}

			// Returns false, and changes nothing, when no column with this column's Id belongs to
			// the header.
			return impl.Remove(column);
		}

		/// <summary>
		/// Removes all columns from this header.
		/// </summary>
		public void Clear()
		{
			impl.ClearColumns();
		}

		/// <summary>
		/// Invalidates this header.
		/// </summary>
		public void Invalidate()
		{
			Grid grid = impl.Grid;
			if (grid == null)
			{
				return;
			}

			// The level-0 header is painted as a strip at the top of the grid's client area.
			// Headers at deeper levels are painted just above the first visible child row of every
			// group that uses them.
			if (Level == 0)
			{
				Rectangle rect = new Rectangle(0, 0, grid.ClientRectangle.Width, Height);
				if (rect.Height > 0 && rect.Width > 0)
				{
					grid.Invalidate(rect, false);
				}
			}
			else
			{
				Row topRow = grid.Rows.TopVisibleRow;
				Row bottomRow = grid.Rows.BottomVisibleRow;
				if (topRow == null || bottomRow == null)
				{
					return;
				}
				// Walks visible rows from the top visible index up to the bottom one inclusive; i
				// only holds the upper bound.
				for (int i = bottomRow.VisibleIndex, j = topRow.VisibleIndex; j <= i; j++)
				{
					Row row = grid.Rows[j];
					// A header strip for a nested level sits only above rows that are the first
					// visible child and whose Header is this exact instance.
					if (!row.IsFirstVisibleChild || ReferenceEquals(row.Header, this) == false)
					{
						continue;
					}
					// The strip starts at the row's hierarchical indent and ends at the grid's
					// right edge, Height pixels above the row. For example, an indent of 20, a row
					// top of 100 and a Height of 20 give the rectangle (20, 80, clientWidth - 20,
					// 20).
					int indent = PaintHelper.HierarchicalIndent(grid, row.Level);
					Rectangle rect = new Rectangle(indent, (row.Bounds.Top - Height),
						grid.ClientRectangle.Width - indent, Height);
					// An empty rectangle is skipped, as happens when the header is hidden and
					// Height is 0.
					if (rect.Height > 0 && rect.Width > 0)
					{
						grid.Invalidate(rect, false);
					}
				}
			}
		}
		/// <summary>
		/// Invalidates all rows belongs to current header.
		/// </summary>
		public void InvalidateRows()
		{
			if (impl.Grid != null)
			{
				Row topRow = impl.Grid.Rows.TopVisibleRow;
				Row bottomRow = impl.Grid.Rows.BottomVisibleRow;
				if (topRow == null || bottomRow == null)
				{
					return;
				}

				// Only visible rows bound to this header are repainted; rows of other headers in
				// the same range are left alone.
				for (int i = bottomRow.VisibleIndex, j = topRow.VisibleIndex; j <= i; j++)
				{
					Row row = impl.Grid.Rows[j];
					if (ReferenceEquals(row.Header, this))
					{
						row.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="Header"/> that constructed from given
		/// data type. Data type should be an instance of <see cref="DataObjectTypeDescriptor"/>.
		/// </summary>
		/// <param name="dataType">
		/// Data type with attribute <see cref="DataObjectAttribute"/>.
		/// </param>
		/// <returns>
		/// New instance of header.
		/// </returns>
		public static Header FromDataType(Type dataType)
		{
			// A null descriptor produces an empty header. Otherwise each described property
			// becomes one column whose Id is the property Id.
			DataObjectTypeDescriptor descriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataType);
			Header header = new Header();
			if (descriptor != null)
			{
				foreach (DataObjectPropertyDescriptor property in descriptor)
				{
					header.Add(new Column(property.Id));
				}
			}
			return header;
		}

		/// <summary>
		/// Creates new instance of <see cref="Header"/> based on the specified
		/// <paramref name="dataAccessor"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="dataAccessor"/> is null.</exception>
		public static Header FromDataAccessor(IDataAccessor dataAccessor)
		{
			if (dataAccessor == null)
			{
				throw new ArgumentNullException(RefSymbols.ArgumentNames.DataAccessor);
			}

			Header header = new Header();

			// Columns are added in the accessor's field order. A repeated field Id makes Add
			// reject the column with ColumnAlreadyInserted.
			foreach (IDataField info in dataAccessor)
			{
				Column column;
				if (info.Id != null)
				{
					// The display name falls back to the Id when the field has none.
					column = new Column(info.Id) {Name = info.DisplayName ?? info.Id};
				}
				else
				{
					// A field without an Id gets a synthetic Id made of the FieldN symbol plus the
					// number of columns added so far, so the third field (two columns already
					// present) gets suffix 2. The default name uses the Field symbol with the same
					// number.
					column = new Column(RefSymbols.Strings.FieldN + header.impl.allColumns.Count)
							 {Name = info.DisplayName ?? (RefSymbols.Strings.Field + header.impl.allColumns.Count)};
				}
				// The description is copied whether or not the field had an Id.
				column.Description = info.Description;
				header.Add(column);
			}

			return header;
		}

		/// <summary>
		/// Creates new instance of <see cref="Header"/> based on the specified
		/// <paramref name="dataObject"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="dataObject"/> is null.</exception>
		public static Header FromDataObject(object dataObject)
		{
			if (dataObject == null)
			{
				throw new ArgumentNullException(RefSymbols.ArgumentNames.DataObject);
			}

			Header header;
			// For a list, one placeholder column is created per element and named by position; the
			// element values themselves are never inspected.
			if (dataObject is IList)
			{
				// create fake columns
				header = new Header();
				for (int i = 0; i < ((IList)dataObject).Count; i++)
				{
					Column column = new Column(RefSymbols.Strings.FieldN + header.impl.allColumns.Count) {
						Name = RefSymbols.Strings.Field + header.impl.allColumns.Count
					};
					header.Add(column);
				}
			}
            else if (dataObject is IDictionary)
			{
				header = new Header();
				// Each dictionary key becomes a column Id through ToString; two keys with the same
				// string form make the second Add fail as a duplicate.
				foreach (DictionaryEntry entry in ((IDictionary)dataObject))
				{
					header.Add(new Column(entry.Key.ToString()));
				}
			}
			else
			{
				// Any other object is described by its runtime type, so the result matches
				// FromDataType for that type.
				header = FromDataType(dataObject.GetType());
			}

			return header;
		}

		/// <summary>
		/// Initialize current instance with given collection of properties.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="propertyCollecion"/> is null.</exception>
		public static Header FromPropertyDescriptorCollection(PropertyDescriptorCollection propertyCollecion)
		{
			if (propertyCollecion == null)
			{
				throw new ArgumentNullException(RefSymbols.ArgumentNames.PropertyCollecion);
			}

			Header header = new Header();
			foreach (PropertyDescriptor item in propertyCollecion)
			{
				// List-typed properties are skipped unless the Image type converter can convert
				// from that type. A byte[] property, for example, implements IList, but
				// ImageConverter accepts byte arrays, so it still becomes a column.
				if (typeof(IList).IsAssignableFrom(item.PropertyType) && 
				    TypeDescriptor.GetConverter(typeof(Image)).CanConvertFrom(item.PropertyType) == false)
				{
					continue;
				}

				string id = item.Name;
				// The initial name is the descriptor's DisplayName, or the property Name when
				// DisplayName is null or empty; a DisplayNameAttribute below can still replace it.
				string name = !string.IsNullOrEmpty(item.DisplayName) ? item.DisplayName : item.Name;
				bool readOnly = item.IsReadOnly;
				bool bindable = true;
				bool browsable = item.IsBrowsable;
				// Attributes are applied in collection order, so when several of the same kind
				// appear the last one wins. FieldAttribute replaces the Id, and
				// DisplayNameAttribute replaces the name even with an empty string.
				foreach (Attribute attribute in item.Attributes)
				{
					BindableAttribute bindableAttribute = attribute as BindableAttribute;
					if (bindableAttribute != null)
					{
						bindable = bindableAttribute.Bindable;
					}

					BrowsableAttribute browsableAttribute = attribute as BrowsableAttribute;
					if (browsableAttribute != null)
					{
						browsable = browsableAttribute.Browsable;
					}

					FieldAttribute fieldAttribute = attribute as FieldAttribute;
					if (fieldAttribute != null)
					{
						id = fieldAttribute.Id;
					}

					DisplayNameAttribute displayAttribute = attribute as DisplayNameAttribute;
					if (displayAttribute != null)
					{
						name = displayAttribute.DisplayName;
					}

					ReadOnlyAttribute readOnlyAttribute = attribute as ReadOnlyAttribute;
					if (readOnlyAttribute != null)
					{
						readOnly = readOnlyAttribute.IsReadOnly;
					}
				}

				// Only a BindableAttribute explicitly marking the property as not bindable drops
				// it; properties without that attribute are kept.
				if (!bindable)
				{
					continue;
				}

				// The column gets the preference default width, centered alignment, the browsable
				// flag and the negation of the read-only flag, in that order.
				Column column = new Column(id, name, Preferences.Grid.ColumnDefaultWidth,
					ContentAlignment.MiddleCenter, browsable, !readOnly);
				header.Add(column);
			}
			return header;
		}

		/// <summary>
		/// Adjusts the width of all visible columns.
		/// </summary>
		/// <param name="withCaptions">
		/// Specifies whether the captions should be taken into account.
		/// </param>
		/// <param name="visibleRows">
		/// Specifies whether the visible rows only, should be taked into account.
		/// </param>
		/// <see cref="Column.Adjust(bool, bool)"/>
		public void AdjustColumns(bool withCaptions, bool visibleRows)
		{
			// Iterates the live visible list, so only columns displayed at call time are adjusted,
			// each by its own Column.Adjust call.
			foreach (Column col in VisibleColumns)
			{
				col.Adjust(withCaptions, visibleRows);
			}
		}

		/// <inheritdoc/>
		public object Clone()
		{
			// Columns are cloned and added through Add first, so the clone rebuilds its own Id map
			// and its visible, grouped and sorted lists. The appearance and scalar settings are
			// copied afterwards. Impl.CopyTo does not copy the grid, header collection, scroll
			// manager or focus, so the clone starts detached.
			Header clone = new Header();
			foreach (Column c in Columns)
			{
				clone.Add((Column)c.Clone());
			}
			impl.appearance.CopyTo(clone.impl.appearance);
			impl.CopyTo(clone.impl);
			return clone;
		}

		#endregion
		#region Nested types

		/// <summary>
		/// A designer-facing view over allColumns. Add and Clear route through Header, so they get
		/// the same null check, duplicate-Id check and notifications as direct calls; the indexer
		/// passes the index straight to the list and so throws when it is out of range.
		/// </summary>
		public sealed class ColumnCollection : ICollection, IEnumerable
		{
			internal ColumnCollection(Header header)
			{
				this.header = header;
			}
			#region Attributes
			private readonly Header header;
			#endregion

			public Column this[int index]
			{
				get { return header.impl.allColumns[index]; }
			}

			public IEnumerator GetEnumerator()
			{
				return header.impl.allColumns.GetEnumerator();
			}

			public void CopyTo(Array array, int index)
			{
				// Writes Count elements starting at index; the target array must have room from
				// index onward or SetValue throws.
				for (int i = 0; i < Count; i++)
				{
					array.SetValue(header.impl.allColumns[i], index + i);
				}
			}

			public int Count
			{
				get { return header.impl.allColumns.Count; }
			}

			public object SyncRoot
			{
				// Returns the wrapper itself. Impl creates exactly one ColumnCollection per
				// header, so the same lock object is returned on every call.
				get { return this; }
			}

			public bool IsSynchronized
			{
				get { return false; }
			}

			public void Add(Column column)
			{
				header.Add(column);
			}

			public void Clear()
			{
				header.Clear();
			}			
		}


		/// <summary>
		/// Represents the collection of fixed columns in the scope of collection of visible columns.
		/// </summary>
		public sealed class FixedColumnCollection : IEnumerable<Column>
		{
			#region Constructors
			internal FixedColumnCollection(Header header)
			{
				this.header = header;
			}
			#endregion
			#region Attributes
			private readonly Header header;
			#endregion
			#region Properties

			/// <summary>
			/// Gets or sets the number of fixed columned in the scope of visible columns.
			/// </summary>
			public int Count
			{
				// The setter goes through Impl.FixedColumnCount, which bumps the version, rebuilds
				// position caches and repaints the header and its rows when the value changes.
				get { return header.impl.FixedColumnCount; }
				set { header.impl.FixedColumnCount = value; }
			}

			public Column this[int index]
			{
				get
				{
					// Fixed columns are the first FixedColumnCount visible columns, so an index
					// must be below both counts. With a fixed count of 3 and only 2 visible
					// columns, index 2 returns null.
					if (index < 0 || index >= header.VisibleColumns.Count ||
						index >= header.impl.FixedColumnCount)
					{
						return null;
					}

					return header.VisibleColumns[index];
				}
			}
			#endregion
			#region Methods

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<Column> GetEnumerator()
			{
				// The enumerator records the header version now, so later changes made through
				// Impl are detected on the next MoveNext.
				return new ColumnEnumerator(header);
			}

			/// <summary>
			/// Removes all fixed columns.
			/// </summary>
			public void Clear()
			{
				header.impl.FixedColumnCount = 0;
			}

			#endregion
			#region Nested types

			private sealed class ColumnEnumerator : IEnumerator<Column>
			{
				public ColumnEnumerator(Header header)
				{
					this.header = header;
					version = header.impl.Version;
				}

				#region Attributes
				private readonly Header header;
				private readonly long version;
				private Column current;
				private int index;
				#endregion

				object IEnumerator.Current
				{
					get { return Current; }
				}

				// nothing to do
				public void Dispose()
				{
				}

				public bool MoveNext()
				{
					// Any mutation through Impl, including a sort rebuild, increments the version;
					// on a mismatch a CollectionChanged error is passed to ExceptionManager.
					if (version != header.impl.Version)
					{
						ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
					}

					// Enumeration stops at whichever is smaller, the visible count or the fixed
					// count, matching the indexer's bounds.
					if (index < header.impl.VisibleColumns.Count)
					{
						if (index < header.impl.FixedColumnCount)
						{
							current = header.impl.VisibleColumns[index];
							index++;
							return true;
						}
					}

					current = null;
					return false;
				}

				public void Reset()
				{
					// Reset rewinds the index but keeps the version taken at construction, so a
					// change made before Reset is still reported.
					index = 0;
					current = null;
				}

				public Column Current
				{
					get { return current; }
				}
			}
			#endregion
		}

		/// <summary>
		/// Represents the collection of grouped columns.
		/// </summary>
		public sealed class GroupedColumnCollection : IEnumerable<Column>
		{
			#region Constructors
			internal GroupedColumnCollection(Header header)
			{
				this.header = header;
			}
			#endregion
			#region Attributes
			private readonly Header header;
			#endregion
			#region Properties
			/// <summary>
			/// Gets the number of current columns.
			/// </summary>
			public int Count
			{
				// Reads Impl's grouped list live; its order is the grouping order that
				// UpdateGrouping keeps and renumbers.
				get { return header.impl.GroupedColumns.Count; }
			}

			/// <summary>
			/// Gets the column at specified index or null if index was out of range.
			/// </summary>
			public Column this[int index]
			{
				get
				{
					if (index < 0 || index >= header.impl.GroupedColumns.Count)
					{
						return null;
					}

					return header.impl.GroupedColumns[index];
				}
			}
			#endregion
			#region Methods

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<Column> GetEnumerator()
			{
				return header.impl.GroupedColumns.GetEnumerator();
			}

			/// <summary>
			/// Clears grouping.
			/// </summary>
			public void Clear()
			{
				// Goes through Impl.ClearGroups, which resets every column's group index and
				// notifies the grid only when something was grouped.
				header.impl.ClearGroups();
			}
			#endregion
		}

		/// <summary>
		/// Represents contents of a particular header.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public sealed class HeaderAppearance
		{
			#region Constructors
			/// <summary>
			/// Initializes a new instance of <see cref="HeaderAppearance"/> class.
			/// </summary>
			/// <param name="header">
			/// Hosting header.
			/// </param>
			/// <param name="impl">
			/// Implementation of <paramref name="header"/>.
			/// </param>
			/// <exception cref="ArgumentNullException"><paramref name="header"/> is null.</exception>
			internal HeaderAppearance(Header header, Impl impl)
			{
				// The impl parameter is needed because this constructor runs inside Impl's
				// constructor, before Header.impl has been assigned, so header.impl would still be
				// null here.
				if (header == null)
				{
					throw new ArgumentNullException(RefSymbols.ArgumentNames.Header);
				}
				this.header = header;
				// Each proxy starts from the preference defaults. Row appearances call back to
				// repaint the rows of this header, while panel appearances repaint only the header
				// strip.
				evenRows = new ProxyAppearance(Preferences.Grid.EvenRowsAppearance,
					impl.FireAppearanceRowsChanged);

				oddRows = new ProxyAppearance(Preferences.Grid.OddRowsAppearance,
					impl.FireAppearanceRowsChanged);

				columnPanel = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance,
					impl.FireAppearanceHeaderChanged);

				groupPanel = new ProxyAppearance(Preferences.Grid.GroupPanelAppearance,
					impl.FireAppearanceHeaderChanged);
			}
			#endregion
			#region Attributes
			private readonly Header header;
			private Font columnCaptionFont;
			private Font rowFont;
			private readonly ProxyAppearance columnPanel;
			/// <summary>
			/// The group panel font and alignment start from the preferences, whereas
			/// columnCaptionFont and rowFont start null; the caption font falls back to the
			/// preference value in its getter.
			/// </summary>
			private Font groupPanelFont = Preferences.Grid.GroupPanelFont;
			private readonly ProxyAppearance groupPanel;
			private ContentAlignment groupPanelTextAlignment = Preferences.Grid.GroupPanelTextAlignment;
			private readonly ProxyAppearance evenRows;
			private readonly ProxyAppearance oddRows;
			#endregion
			#region Properties

			/// <summary>
			/// Gets or sets the appearance of the rows, which have even index.
			/// </summary>
			/// <exception cref="ArgumentNullException">
			/// attempted to set a null <see cref="Appearance"/> reference.
			/// </exception>
			/// <seealso cref="Appearance"/>
			[Description("Appearance of even rows, belonging to this header")]
			public Appearance EvenRows
			{
				get
				{
					return evenRows;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}
					// The fields are readonly, so assigning updates the existing proxy in place;
					// the instance, and the change callback it was built with, stay the same.
					evenRows.Update(value);
				}
			}

			/// <summary>
			/// Gets or sets the appearance of the rows, which have ofd index.
			/// </summary>
			/// <exception cref="T:System.ArgumentNullException">
			/// attempted to set a null <see cref="Appearance"/> reference.
			/// </exception>
			/// <seealso cref="Appearance"/>
			[Description("Appearance of odd rows, belonging to this header")]
			public Appearance OddRows
			{
				get
				{
					return oddRows;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}
					oddRows.Update(value);
				}
			}

			/// <summary>
			/// Gets or sets the font, used to draw rows, belonging to a parent header.
			/// </summary>
			/// <seealso cref="Font"/>
			[Description("Font to paint rows, belonging to this header")]
			public Font RowFont
			{
				get
				{
					return rowFont;
				}
				set
				{
					// Unlike the other font setters, this one accepts null and fires no repaint.
					// Null means no row font is set, which also keeps the property out of
					// serialization.
					rowFont = value;
				}
			}

			/// <summary>
			/// Gets the appearance of the column panel and captions.
			/// </summary>
			/// <exception cref="T:System.ArgumentNullException">
			/// attempted to set a null <see cref="Appearance"/> reference. 
			/// </exception>
			[Description("Appearance of the column panel and column captions")]
			public Appearance ColumnPanel
			{
				get
				{
					return columnPanel;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}
					columnPanel.Update(value);
				}
			}

			/// <summary>
			/// Gets the appearance of the group panel.
			/// </summary>
			/// <exception cref="T:System.ArgumentNullException">
			/// attempted to set a null <see cref="Appearance"/> reference. 
			/// </exception>
			[Description("Appearance of the group panel")]
			public Appearance GroupPanel
			{
				get
				{
					return groupPanel;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}
					groupPanel.Update(value);
				}
			}

			/// <summary>
			/// Gets or sets the font, used to draw text in group panel.
			/// </summary>
			[Description("Font to draw text on the group panel")]
			public Font GroupPanelFont
			{
				get { return groupPanelFont ?? Preferences.Grid.GroupPanelFont; }
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}

					// Compares by reference, so an equal but distinct Font instance still counts
					// as a change and repaints the header.
					if (!ReferenceEquals(groupPanelFont, value))
					{
						groupPanelFont = value;
						header.impl.FireAppearanceHeaderChanged();
					}
				}
			}

			/// <summary>
			/// Gets the font, used to draw captions of columns belonging to
			/// a parent header.
			/// </summary>
			/// <exception cref="ArgumentNullException">
			/// attempted to set a <c>null</c> reference.
			/// </exception>
			[Description("Font to draw text on the column captions. This font can be redefined in each column")]
			public Font ColumnCaptionFont
			{
				get { return columnCaptionFont ?? Preferences.Grid.ColumnCaptionFont; }
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException(RefSymbols.ArgumentNames.Value);
					}

					if (!ReferenceEquals(columnCaptionFont, value))
					{
						columnCaptionFont = value;
						header.impl.FireAppearanceHeaderChanged();
					}
				}
			}

			/// <summary>
			/// Gets or sets text alignment in a group panel.
			/// </summary>
			[Description("Alignment of the text in the group panel")]
			public ContentAlignment GroupPanelTextAlignment
			{
				get { return groupPanelTextAlignment; }
				set
				{
					// Repaints only when the alignment actually changes.
					if (!groupPanelTextAlignment.Equals(value))
					{
						groupPanelTextAlignment = value;
						header.impl.FireAppearanceHeaderChanged();
					}
				}
			}
			#endregion
			#region Methods
			/// <summary>
			/// Initializes the appearance with base values from grid.
			/// </summary>
			internal void Initialize(Grid grid)
			{
				// Called from Impl's Grid setter on every assignment. An attached header inherits
				// the grid's appearances; a detached one (grid null) falls back to the preference
				// defaults.
				if (grid != null)
				{
					evenRows.SetBaseAppearance(grid.Appearance.EvenRows);
					oddRows.SetBaseAppearance(grid.Appearance.OddRows);
					groupPanel.SetBaseAppearance(grid.Appearance.GroupPanel);
					columnPanel.SetBaseAppearance(grid.Appearance.ColumnPanel);
				}
				else
				{
					evenRows.SetBaseAppearance(Preferences.Grid.EvenRowsAppearance);
					oddRows.SetBaseAppearance(Preferences.Grid.OddRowsAppearance);
					columnPanel.SetBaseAppearance(Preferences.Grid.ColumnPanelAppearance);
					groupPanel.SetBaseAppearance(Preferences.Grid.GroupPanelAppearance);
				}
			}
			#endregion
			#region Sertialization
			private bool ShouldSerializeEvenRows()
			{
				// A detached header always serializes this appearance. An attached one serializes
				// it only when it differs by Equals from the grid's matching appearance; the three
				// methods below follow the same rule.
				return header.Grid == null ||
					!Equals(header.Grid.Appearance.EvenRows, EvenRows);
			}

			private bool ShouldSerializeOddRows()
			{
				return header.Grid == null ||
					!Equals(header.Grid.Appearance.OddRows, OddRows);
			}

			private bool ShouldSerializeGroupPanel()
			{
				return header.Grid == null ||
					!Equals(header.Grid.Appearance.GroupPanel, GroupPanel);
			}

			private bool ShouldSerializeColumnPanel()
			{
				return header.Grid == null ||
					!Equals(header.Grid.Appearance.ColumnPanel, ColumnPanel);
			}

			private bool ShouldSerializeRowFont()
			{
				// A row font is serialized only when one has been assigned.
				return !(rowFont == null);
			}

			private bool ShouldSerializeColumnCaptionFont()
			{
				// The getter returns the preference font while none is set, so an unset caption
				// font compares equal by reference and is not serialized; the group panel font
				// below works the same way.
				return !ReferenceEquals(Preferences.Grid.ColumnCaptionFont, ColumnCaptionFont);
			}

			private bool ShouldSerializeGroupPanelFont()
			{
				return !ReferenceEquals(Preferences.Grid.GroupPanelFont, GroupPanelFont);
			}

			private bool ShouldSerializeGroupPanelTextAlignment()
			{
				return !Equals(Preferences.Grid.GroupPanelTextAlignment, GroupPanelTextAlignment);
			}

			/// <summary>
			/// Initializes specified instance of <see cref="HeaderAppearance"/> from current
			/// actived instance of <see cref="HeaderAppearance"/>.
			/// </summary>
			internal void CopyTo(HeaderAppearance appearance)
			{
				// Fonts are copied as references and the alignment by value, straight into the
				// fields, so no repaint callbacks fire on the target.
				appearance.columnCaptionFont = columnCaptionFont;

				// A proxy is copied only when its SetterCalled flag is set; otherwise the target
				// keeps the base appearance it inherited from its own grid or the preferences.
				if (columnPanel.SetterCalled)
				{
					appearance.columnPanel.Update(columnPanel);
				}
				if (groupPanel.SetterCalled)
				{
					appearance.groupPanel.Update(groupPanel);
				}
				if (evenRows.SetterCalled)
				{
					appearance.evenRows.Update(evenRows);
				}
				if (oddRows.SetterCalled)
				{
					appearance.oddRows.Update(oddRows);
				}

				appearance.rowFont = rowFont;
				appearance.groupPanelFont = groupPanelFont;
				appearance.groupPanelTextAlignment = groupPanelTextAlignment;
			}

			#endregion
		}

		/// <summary>
		/// Owns all state of one header. It keeps allColumns in insertion order, with each column's
		/// Index equal to its position in that list, and dicoColumns mapping each Id to the same
		/// instances. The visible, grouped and sorted lists are ordered subsets whose positions are
		/// pushed back into the columns as visible index, group index and sort level.
		/// </summary>
		internal sealed class Impl
		{
			#region Constructors
			/// <summary>
			/// Initializes a new instance of <see cref="Header.Impl"/> class.
			/// </summary>
			/// <param name="header">
			/// The hosting header.
			/// </param>
			internal Impl(Header header)
			{
				this.header = header;
				columnCollection = new ColumnCollection(header);
				appearance = new HeaderAppearance(header, this);
			}
			#endregion
			#region Attributes
			internal readonly HeaderAppearance appearance;
			/// <summary>
			/// Insertion order defines Column.Index; Remove shifts the indices of the columns that
			/// followed the removed one.
			/// </summary>
			internal readonly IList<Column> allColumns = new List<Column>();
			/// <summary>
			/// Id-to-column map used for duplicate checks and for lookup by Id; Add, Remove and
			/// ClearColumns change it together with allColumns.
			/// </summary>
			internal readonly IDictionary<string, Column> dicoColumns = new Dictionary<string, Column>();
			private readonly Header header;
			private readonly IList<Column> groupedColumns = new List<Column>();
			/// <summary>
			/// Screen-order hit ranges rebuilt by RebuildXCache; HitTest binary-searches them,
			/// which relies on their ascending positions.
			/// </summary>
			private readonly List<HitPosition> hitPositions = new List<HitPosition>();
			private readonly IList<Column> sortedColumns = new List<Column>();
			/// <summary>
			/// Unclipped horizontal position of every visible column; after scrolling this can be
			/// negative or extend past the visible width.
			/// </summary>
			private readonly Dictionary<Column, XVector> virtualBounds1 = new Dictionary<Column, XVector>();
			/// <summary>
			/// The same positions clipped to the area between the fixed columns (or 0 for fixed
			/// ones) and visibleWidth; the clipped width can be 0.
			/// </summary>
			private readonly Dictionary<Column, XVector> visibleBounds1 = new Dictionary<Column, XVector>();
			private readonly IList<Column> visibleColumns = new List<Column>();
			private bool autoGenerated;
			private bool canResizeColumns = true;
			private int columnPanelHeight = Preferences.Grid.ColumnPanelHeight;
			private bool groupingEnabled;
			private int fixedColumnCount;
			private int groupPanelHeight = Preferences.Grid.GroupPanelHeight;
			private int headerLevel;
			private IScrollManager scrollManager;
			private ColumnScrollType scrollType;
			/// <summary>
			/// Set when a sort change is reported while sortRequest is above 0, so EndSort knows it
			/// must fire the deferred event.
			/// </summary>
			private bool sortChanged;
			/// <summary>
			/// Nesting depth of BeginSort/EndSort; sort-changed events fire only when it is 0.
			/// </summary>
			private int sortRequest;
			private VerticalSpacing spacing;
			private IList<SortInfo> sort = new List<SortInfo>();
			/// <summary>
			/// Incremented by every mutation and by RebuildSort; the fixed-column enumerator
			/// compares it to detect changes.
			/// </summary>
			private int version;
			/// <summary>
			/// Width in pixels available for columns; while it is 0 or less, RebuildXCache leaves
			/// all position caches empty.
			/// </summary>
			private int visibleWidth;
			private bool visible = true;
			private Column focusedColumn;
			private Grid grid;
			private HeaderCollection headerCollection;
			internal ColumnCollection columnCollection;
			#endregion
			#region Properties
			internal void FireAppearanceHeaderChanged()
			{
				// Header-level appearance changes repaint only the header strip.
				header.Invalidate();
			}

			internal void FireAppearanceRowsChanged()
			{
				// Row appearance changes repaint only the visible rows bound to this header.
				header.InvalidateRows();
			}

			public int FixedColumnCount
			{
				get { return fixedColumnCount; }
				set
				{
					if (fixedColumnCount != value)
					{
						// The value is stored without clamping to the visible count; the
						// fixed-column view and RebuildXCache check both bounds instead.
						version++;
						fixedColumnCount = value;
						RebuildXCache();
						header.Invalidate();
						header.InvalidateRows();
					}
				}
			}

			public HeaderCollection HeaderCollection
			{
				get { return headerCollection; }
				set { headerCollection = value; }
			}

			public int ColumnPanelHeight
			{
				get { return columnPanelHeight; }
				set
				{
					if (columnPanelHeight != value)
					{
						columnPanelHeight = value;
						// Without a grid only the field changes; with one, the grid is told about
						// the new height before the header and rows are repainted.
						if (grid != null)
						{
							grid.impl.FireHeaderHeightChanged(header);
							header.Invalidate();
							header.InvalidateRows();
						}
					}
				}
			}

			public int GroupPanelHeight
			{
				get { return groupPanelHeight; }
				set
				{
					// Unlike ColumnPanelHeight, this setter only reports the height change to the
					// grid and repaints nothing itself.
					if (groupPanelHeight != value)
					{
						groupPanelHeight = value;
						if (grid != null)
						{
							grid.impl.FireHeaderHeightChanged(header);
						}
					}
				}
			}

			public VerticalSpacing Spacing
			{
				get
				{
					// Created on first access with a handler that repaints the header. CopyTo goes
					// through this property, so a cloned header's spacing gets the handler too.
					if (spacing == null)
					{
						spacing = new VerticalSpacing();
						spacing.SpacingChanged += (a, e) => FireAppearanceHeaderChanged();
					}
					return spacing;
				}
			}

			public bool Visible
			{
				get { return visible; }
				set
				{
					if (visible != value)
					{
						visible = value;
						// The grid is notified first, then its layout is updated, both only when
						// the header is attached.
						if (grid != null)
						{
							grid.impl.FireHeaderVisibilityChanged(header);
						}

						// schedule to update layout
						if (grid != null)
						{
							grid.impl.GridLayout.Update();
						}
					}
				}
			}

			public bool GroupingEnabled
			{
				get { return groupingEnabled; }
				set
				{
					if (groupingEnabled != value)
					{
						// Grouping changes Header.Height by the group panel height, so the grid is
						// told about a height change rather than a visibility change.
						groupingEnabled = value;
						if (grid != null)
						{
							grid.impl.FireHeaderHeightChanged(header);
						}
					}
				}
			}

			public Grid Grid
			{
				get { return grid; }
				set
				{
					grid = value;
					// Attaching to a grid whose sorting is disabled resets every column's sort
					// direction. Bracketing the loop with BeginSort/EndSort means any sort change
					// reported inside only sets the pending flag, and EndSort fires one event at
					// most.
					if (grid != null && !grid.Sort.Enabled)
					{
						BeginSort();
						foreach (Column c in allColumns)
						{
							c.SortDirection = SortDirection.Undefined;
						}
						EndSort();
					}
					// Runs on every assignment, including null, so the appearance bases follow the
					// current grid or fall back to the preferences.
					appearance.Initialize(grid);
				}
			}

			public int Version
			{
				get { return version; }
			}

			public IList<Column> GroupedColumns
			{
				get { return groupedColumns; }
			}

			public IList<Column> SortedColumns
			{
				get { return sortedColumns; }
			}

			public IList<Column> AllColumns
			{
				get { return allColumns; }
			}

			public IList<Column> VisibleColumns
			{
				get { return visibleColumns; }
			}

			public IList<SortInfo> Sort
			{
				get { return sort; }
			}

			public ColumnScrollType ScrollType
			{
				get { return scrollType; }
				set
				{
					if (!scrollType.Equals(value))
					{
						scrollType = value;
						// The scroll type decides whether the scroll offset is clamped in
						// RebuildXCache, so positions are recomputed and everything repainted.
						RebuildXCache();
						header.Invalidate();
						header.InvalidateRows();
					}
				}
			}

			public bool AutoGenerated
			{
				get { return autoGenerated; }
				set { autoGenerated = value; }
			}

			public int HeaderLevel
			{
				get { return headerLevel; }
				set
				{
					// The new level is not stored here; the owning header collection is asked to
					// move the header. A header outside any collection ignores the assignment, and
					// UpdateLevel is the direct store.
					if (headerLevel != value &&
						headerCollection != null)
					{
						headerCollection.impl.MoveHeader(header, value);
					}
				}
			}

			internal Column FocusedColumn
			{
				get
				{
					return focusedColumn;
				}
				set
				{
					if (!ReferenceEquals(focusedColumn, value))
					{
						// Assigning a hidden column, like assigning null, clears focus instead.
						if (value != null && value.Visible)
						{
							SetFocusedColumn(value);
						}
						else
						{
							SetFocusedColumn(null);
						}
					}
				}
			}

			internal bool CanResizeColumns
			{
				get
				{
					return canResizeColumns;
				}
				set
				{
					// Stored without a repaint or event.
					canResizeColumns = value;
				}
			}
			#endregion
			#region Methods

			private void OnHorizontalScrollChanged(object sender, ScrollChangeEventArgs e)
			{
				// The positions of non-fixed columns depend on the horizontal scroll position, so
				// every scroll change rebuilds them.
				RebuildXCache();
			}

			internal void FireRebuildScroll()
			{
				// Asks the owning header collection to recompute the horizontal scrollbar after
				// the column width total may have changed; it does nothing for a header outside a
				// collection.
				if (headerCollection != null)
				{
					headerCollection.impl.UpdateHorizontalScroll();
				}
			}

			public IScrollManager ScrollManager
			{
				get { return scrollManager; }
				set
				{
					// Swapping managers moves the scroll-changed subscription from the old one to
					// the new one, so only one handler is attached at a time, then positions are
					// rebuilt against the new offset.
					if (!ReferenceEquals(scrollManager, value))
					{
						if (scrollManager != null)
						{
							scrollManager.HorizontalScrollChanged -=
								OnHorizontalScrollChanged;
						}
						scrollManager = value;
						if (scrollManager != null)
						{
							scrollManager.HorizontalScrollChanged +=
								OnHorizontalScrollChanged;
						}
						RebuildXCache();
					}
				}
			}

			public int VisibleWidth
			{
				get { return visibleWidth; }
				set
				{
					if (visibleWidth != value)
					{
						// Rebuilds positions and repaints the header; rows are not repainted here.
						visibleWidth = value;
						RebuildXCache();
						header.Invalidate();
					}
				}
			}

			public void Add(Column column, int index)
			{
				// The duplicate check runs before any state changes, so a rejected column leaves
				// the header untouched.
				if (dicoColumns.ContainsKey(column.Id))
				{
					ExceptionManager.Throw(ErrorExceptionType.ColumnAlreadyInserted);
				}
				version++;
				dicoColumns.Add(column.Id, column);
				allColumns.Add(column);
				column.impl.Header = header;
				// The new column takes the last position, so adding to a header of 3 columns gives
				// it Index 3.
				column.impl.Index = allColumns.Count - 1;
				// The index is only a requested visible position; the column's own Visible flag
				// decides whether it joins the visible list at all.
				UpdateVisible(column, column.Visible, index);
				if (column.Grouped)
				{
					UpdateGrouping(column, column.Grouped, -1);
				}
				// Called even for unsorted columns, which then get level -1; the call also
				// rebuilds the sort list inside a BeginSort/EndSort pair.
				UpdateSortedColumns(column, column.SortDirection, column.SortLevel);
				RebuildXCache();
				header.Invalidate();
				header.InvalidateRows();
				FireRebuildScroll();
				
                // The grid hears about the column only after all lists, caches and scroll updates
                // are in place.
                if (grid != null)
				{
					grid.impl.FireColumnAdded(column);
				}
			}

			public bool Remove(Column column)
			{
				// Looks up by Id and replaces the argument with the stored instance, so a
				// different object with the same Id removes the column that is actually stored.
				if (!dicoColumns.TryGetValue(column.Id, out column))
				{
					return false;
				}

				// Whether the column was sorted is recorded before it is detached; this decides
				// below whether the sort list is rebuilt and a sort change reported.
				bool sortChanged = !SortDirection.Undefined.Equals(column.SortDirection);
				if (grid != null)
				{
					grid.impl.FireColumnRemoving(column);
				}
				version++;
				column.impl.Header = null;
				dicoColumns.Remove(column.Id);
				allColumns.Remove(column);
				// Compacts indices while the removed column still holds its old Index. Removing
				// Index 1 from indices 0..3 turns 2 and 3 into 1 and 2, after which the removed
				// column gets -1.
				foreach (Column col in allColumns)
				{
					if (col.Index > column.impl.Index)
					{
						col.impl.Index = col.Index - 1;
					}
				}
				column.impl.Index = -1;

				if (Equals(column, focusedColumn))
				{
					SetFocusedColumn(null);
				}

				int previousFocusedColumn = focusedColumn != null ? focusedColumn.Index : -1;
				visibleColumns.Remove(column);
				// Visible indices, group indices and sort levels are renumbered so they stay equal
				// to positions in their lists after the removal.
				for (int i = 0; i < visibleColumns.Count; i++)
				{
					visibleColumns[i].impl.UpdateVisibleIndex(i);
				}
				groupedColumns.Remove(column);
				for (int i = 0; i < groupedColumns.Count; i++)
				{
					groupedColumns[i].impl.UpdateGroupIndex(i);
				}
				sortedColumns.Remove(column);
				for (int i = 0; i < sortedColumns.Count; i++)
				{
					sortedColumns[i].impl.UpdateSortLevel(i, sortedColumns[i].SortDirection);
				}

				RebuildXCache();
				if (previousFocusedColumn >= 0 && focusedColumn.Index != previousFocusedColumn)
				{
					NotifyFocusedColumnChanged();
				}
				if (sortChanged)
				{
					// The sort list is rebuilt before the change is reported, so listeners see the
					// new order; the event fires at once unless a BeginSort is open.
					RebuildSort();
					NotifySortChanged();
				}

				// FireColumnRemoving ran before any detaching and FireColumnRemoved runs after all
				// lists and caches are updated.
				if (grid != null)
				{
					grid.impl.FireColumnRemoved(column);
				}
				
				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
				return true;
			}

			public void ClearColumns()
			{
				version++;
				// Every column is detached and gets Index -1; no per-column grid events are
				// raised, only a repaint and a scroll update.
				foreach (Column column in allColumns)
				{
					column.impl.Header = null;
					column.impl.Index = -1;
				}
				allColumns.Clear();
				dicoColumns.Clear();
				groupedColumns.Clear();
				sortedColumns.Clear();
				visibleColumns.Clear();
				SetFocusedColumn(null);
				RebuildXCache();
				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
			}

			public void UpdateGrouping(Column column, bool grouped, int index)
			{
				version++;
				// Any existing entry is removed first, so a column appears at most once. Grouped
				// [A, B, C] with C moved to index 0 becomes [A, B], then [C, A, B], with group
				// indices 0, 1, 2.
				for (int i = 0; i < groupedColumns.Count; i++)
				{
					if (groupedColumns[i].Equals(column))
					{
						groupedColumns.RemoveAt(i);
						break;
					}
				}
				if (grouped)
				{
					// An index outside 0..Count, such as -1 from Add, appends the column instead.
					if (index >= 0 && index <= groupedColumns.Count)
					{
						groupedColumns.Insert(index, column);
					}
					else
					{
						groupedColumns.Add(column);
					}
					for (int i = 0; i < groupedColumns.Count; i++)
					{
						groupedColumns[i].impl.UpdateGroupIndex(i);
					}
				}
				else
				{
					column.impl.UpdateGroupIndex(-1);
				}
				if (grid != null)
				{
					grid.impl.FireGroupingChanged(header);
				}

				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
			}

			public void ClearGroups()
			{
				version++;
				// The grid is notified only if something was grouped, but all columns are reset
				// and the header is repainted regardless.
				bool raiseEvent = groupedColumns.Count > 0;
				groupedColumns.Clear();

				foreach (Column column in allColumns)
				{
					column.impl.UpdateGroupIndex(-1);
				}

				if (raiseEvent && grid != null)
				{
					grid.impl.FireGroupingChanged(header);
				}

				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
			}

			public void UpdateVisible(Column column, bool value, int index)
			{
				version++;
				// The focused column's Index is captured before the change so a later difference
				// can be reported.
				int previousFocusedColumn = focusedColumn != null ? focusedColumn.Index : -1;

				for (int i = 0; i < visibleColumns.Count; i++)
				{
					// Removes the column's current entry first, so toggling visibility or moving a
					// column never leaves duplicates.
					if (visibleColumns[i].Equals(column))
					{
						visibleColumns.RemoveAt(i);
						break;
					}
				}
				if (value)
				{
					if (index >= 0 && index <= visibleColumns.Count)
					{
						visibleColumns.Insert(index, column);
					}
					else
					{
						visibleColumns.Add(column);
					}
					for (int i = 0; i < visibleColumns.Count; i++)
					{
						visibleColumns[i].impl.UpdateVisibleIndex(i);
					}
				}
				else
				{
					column.impl.UpdateVisibleIndex(-1);
				}
				for (int i = 0; i < visibleColumns.Count; i++)
				{
					visibleColumns[i].impl.UpdateVisibleIndex(i);
				}

				// Uses the column's own Visible flag rather than the value argument to decide
				// whether focus must be dropped.
				if (!column.Visible && Equals(column, focusedColumn))
				{
					SetFocusedColumn(null);
				}

				RebuildXCache();
				if (previousFocusedColumn >= 0 && focusedColumn != null &&
					focusedColumn.Index != previousFocusedColumn)
				{
					NotifyFocusedColumnChanged();
				}

				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
			}

			public void ClearVisibleColumns()
			{
				version++;
				// Empties only the visible list; allColumns and the Id map stay as they are, and
				// every column gets visible index -1.
				visibleColumns.Clear();

				foreach (Column column in allColumns)
				{
					column.impl.UpdateVisibleIndex(-1);
				}

				SetFocusedColumn(null);
				RebuildXCache();
				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
			}

			public void UpdateSortedColumns(Column column, SortDirection direction, int level)
			{
				version++;
				BeginSort();

				// The same remove-then-insert pattern as grouping. Sorted [A, B] with C requested
				// at level 0 becomes [C, A, B], and levels are renumbered 0, 1, 2.
				for (int i = 0; i < sortedColumns.Count; i++)
				{
					if (sortedColumns[i].Equals(column))
					{
						sortedColumns.RemoveAt(i);
						break;
					}
				}
				if (!SortDirection.Undefined.Equals(direction))
				{
					if (level >= 0 && level <= sortedColumns.Count)
					{
						sortedColumns.Insert(level, column);
					}
					else
					{
						sortedColumns.Add(column);
					}
					for (int i = 0; i < sortedColumns.Count; i++)
					{
						// The column being changed gets the requested direction, while the others
						// keep their current direction with their new level.
						if (Equals(sortedColumns[i], column))
						{
							sortedColumns[i].impl.UpdateSortLevel(i, direction);
						}
						else
						{
							sortedColumns[i].impl.UpdateSortLevel(i, sortedColumns[i].SortDirection);
						}
					}
				}
				else
				{
					column.impl.UpdateSortLevel(-1, SortDirection.Undefined);
				}
				RebuildSort();
				EndSort();
			}

			public void ClearSort()
			{
				version++;
				BeginSort();
				sortedColumns.Clear();
				foreach (Column column in allColumns)
				{
					// Each column clears its own sort state; the change is bracketed so any sort
					// event fires once at EndSort.
					column.impl.ClearSort();
				}
				RebuildSort();
				EndSort();
			}

			public void RebuildSort()
			{
				version++;
				// Builds a new list and swaps the reference, so a list returned earlier by Sort
				// keeps its old contents. Every defined direction other than Ascending is recorded
				// as Descending.
				IList<SortInfo> sort = new List<SortInfo>();
				foreach (Column column in sortedColumns)
				{
					if (!SortDirection.Undefined.Equals(column.SortDirection))
					{
						sort.Add(new SortInfo(column.Id, column.Index,
							SortDirection.Ascending.Equals(column.SortDirection)
								? SortDirection.Ascending
								: SortDirection.Descending));
					}
				}
				this.sort = sort;
			}

			public void UpdateLevel(int value)
			{
				// Stores the level directly, without asking the header collection to move the
				// header as the HeaderLevel setter does.
				if (headerLevel != value)
				{
					headerLevel = value;
				}
			}

			public void NotifyFocusedColumnChanged()
			{
			}

			private void FireSortChanged()
			{
				if (grid != null)
				{
					grid.impl.FireSortChanged();
				}
			}

			public int FullColumnWidth
			{
				get
				{
					int width = 0;
					// Sums only visible columns, so hidden columns take no horizontal space.
					foreach (Column column in visibleColumns)
					{
						width += column.Width;
					}
					return width;
				}
			}

			public int FixedColumnWidth
			{
				get
				{
					int width = 0;
					// Uses the fixed-column enumerator, so it sums the first min(fixed count,
					// visible count) visible columns.
					foreach (Column column in header.FixedColumns)
					{
						width += column.Width;
					}
					return width;
				}
			}

			public Column HitTest(int position)
			{
				if (position >= 0 && hitPositions.Count > 0)
				{
					// The comparer ignores its second argument and tests the target position
					// against each entry's range [Position, Position + Width). With ranges [0,50)
					// and [50,80), position 60 finds the second entry, while position 85 yields
					// complement 2, equal to Count, so null is returned.
					int index = hitPositions.BinarySearch(hitPositions[0], new HitPositionFinder(position));
					if (index < 0)
					{
						index = ~index;
					}
					if (index < hitPositions.Count)
					{
						return hitPositions[index].Column;
					}
				}
				return null;
			}

			public XVector GetVirtualXVector(Column column)
			{
				XVector xvector;
				if (virtualBounds1.TryGetValue(column, out xvector))
				{
					return xvector;
				}

				return null;
			}

			public XVector GetVisibleXVector(Column column)
			{
				XVector xvector;
				if (visibleBounds1.TryGetValue(column, out xvector))
				{
					return xvector;
				}

				return null;
			}

			/// <summary>
			/// Releoads the internal caches.
			/// </summary>
			public void RebuildXCache()
			{
				// All three caches are cleared first, so with no visible width they stay empty and
				// the lookups return null.
				virtualBounds1.Clear();
				visibleBounds1.Clear();
				hitPositions.Clear();
				int fullColWidth = FullColumnWidth;
				int fixedColWidth = FixedColumnWidth;
				if (visibleWidth > 0)
				{
					int pos = 0;
					if (scrollManager != null)
					{
						int scrollWidth = visibleWidth - fixedColWidth;
						int allColsWidth = fullColWidth - fixedColWidth;

						// Optimized scrolling clamps the offset so the last column ends at the
						// right edge. With visibleWidth 300, fixed width 100 and total width 600,
						// the scroll area is 200 and the scrollable content 500, so a position of
						// 400 becomes 300; content that fits does not scroll at all.
						if (ColumnScrollType.Optimized.Equals(header.ScrollType))
						{
							if (allColsWidth > scrollWidth)
							{
								pos = Math.Min(scrollManager.HorizontalPosition, allColsWidth - scrollWidth);
							}
						}
						else
						{
							pos = scrollManager.HorizontalPosition;
						}
					}
					int x = 0;
					// Fixed columns are laid out from 0 without scroll offset, so their virtual
					// and visible bounds are identical.
					for (int i = 0; i < header.impl.FixedColumnCount && i < header.impl.VisibleColumns.Count; i++)
					{
						Column col = header.impl.VisibleColumns[i];
						virtualBounds1.Add(col, new XVector(x, col.Width));
						visibleBounds1.Add(col, new XVector(x, col.Width));
						hitPositions.Add(new HitPosition(x, col.Width, col));
						x += col.Width;
					}
					XVector prevColumnPosition = null;
					for (int i = header.impl.FixedColumnCount; i < header.impl.VisibleColumns.Count; i++)
					{
						Column col = header.impl.VisibleColumns[i];
						XVector columnPosition;
						// Only the first non-fixed column applies the scroll offset; each later
						// one starts where the previous unclipped column ended.
						if (prevColumnPosition != null)
						{
							columnPosition = new XVector(prevColumnPosition.X + prevColumnPosition.Width, col.Width);
						}
						else
						{
							columnPosition = new XVector(x - pos, col.Width);
						}
						virtualBounds1.Add(col, columnPosition);

						// Clipping: with one 100-pixel fixed column, widths 150, 150 and 200,
						// visibleWidth 300 and offset 120, the virtual starts are -20, 130 and
						// 280. Visible ranges become 100..130, 130..280 and 280..300, so the
						// visible widths are 30, 150 and 20.
						int visibleStartX = Math.Max(fixedColWidth, columnPosition.X);
						int visibleEndX = columnPosition.X + columnPosition.Width;
						visibleEndX = Math.Min(visibleEndX, visibleWidth);
						visibleEndX = Math.Max(visibleEndX, visibleStartX);

						XVector visibleColumnPosition = new XVector(visibleStartX, visibleEndX - visibleStartX);
						visibleBounds1.Add(col, visibleColumnPosition);
						// Hit ranges follow the clipped widths in screen order and leave no gaps,
						// which keeps the binary search in HitTest valid; fully hidden columns get
						// no range.
						if (visibleColumnPosition.Width > 0)
						{
							hitPositions.Add(new HitPosition(x, visibleColumnPosition.Width, col));
						}
						x += visibleColumnPosition.Width;
						pos = x - pos < fixedColWidth ? pos : 0;
						prevColumnPosition = columnPosition;
					}
				}
			}

			private void SetFocusedColumn(Column column)
			{
				if (!ReferenceEquals(focusedColumn, column))
				{
					// The old value is read before the field changes so both cells can be
					// repainted.
					Column oldFocusedColumn = header.FocusedColumn;
					focusedColumn = column;
					// Only cell focus paints a per-cell highlight, so in that mode the old and new
					// cells of the focused row are invalidated.
					if (grid != null && FocusMode.Cell.Equals(grid.FocusSettings.Mode))
					{
						Row row = grid.FocusedRow;
						if (row != null)
						{
							if (oldFocusedColumn != null)
							{
								row[oldFocusedColumn].Invalidate();
							}
							if (focusedColumn != null)
							{
								row[focusedColumn].Invalidate();
							}
						}
					}
					NotifyFocusedColumnChanged();
				}
			}

			internal void EnsureColumnVisible(Column column)
			{
				if (column.Visible && scrollManager != null)
				{
					XVector visibleBounds = GetVisibleXVector(column);
					XVector virtualBounds = GetVirtualXVector(column);
					if (visibleBounds == null || virtualBounds == null)
					{
						return;
					}
					// A column cut off on the left, under the fixed columns or scrolled past, is
					// revealed by reducing the scroll position by the hidden part. In the
					// RebuildXCache example, the first scrolled column has virtual start -20 and
					// visible start 100, so the position drops by 120.
					if (virtualBounds.X < visibleBounds.X)
					{
						scrollManager.HorizontalPosition -= (visibleBounds.X - virtualBounds.X);
						return;
					}
					// A column starting fully in view but ending past visibleWidth scrolls right
					// by the overflow; a column at 280 with width 200 in 300 pixels moves the
					// position up by 180.
					if (visibleBounds.X == virtualBounds.X &&
						virtualBounds.X + virtualBounds.Width > visibleWidth)
					{
						scrollManager.HorizontalPosition += (virtualBounds.X + virtualBounds.Width) - visibleWidth;
					}
				}
			}

			public void BeginSort()
			{
				// Must be paired with EndSort; nested pairs fire one event at most, when the
				// outermost EndSort brings the depth back to 0.
				sortRequest++;
			}

			public void NotifySortChanged()
			{
				// Outside any BeginSort the event fires at once; inside one it is deferred by
				// leaving the flag set.
				sortChanged = true;
				if (sortRequest == 0)
				{
					FireSortChanged();
					sortChanged = false;
				}
			}

			public void EndSort()
			{
				sortRequest--;
				if (sortChanged && sortRequest == 0)
				{
					FireSortChanged();
					sortChanged = false;
				}
			}

			#region Cloning

			/// <summary>
			/// Initializes specified instance of <see cref="Impl"/> from
			/// current instance.
			/// </summary>
			internal void CopyTo(Impl impl)
			{
				// Fields are written directly, bypassing the setters, so no repaints, grid events
				// or cache rebuilds occur on the target.
				impl.autoGenerated = autoGenerated;
				impl.canResizeColumns = canResizeColumns;
				impl.columnPanelHeight = columnPanelHeight;
				impl.groupPanelHeight = groupPanelHeight;
				impl.groupingEnabled = groupingEnabled;
				impl.fixedColumnCount = fixedColumnCount;
				impl.headerLevel = headerLevel;
				if (spacing != null)
				{
					impl.Spacing.Top = spacing.Top;
					impl.Spacing.Bottom = spacing.Bottom;
				}
				// The version is moved past the source's, so enumerators from before the copy see
				// a changed version.
				impl.version = version + 1;
				impl.visible = visible;
				impl.visibleWidth = visibleWidth;
			}
			#endregion
			#region Nested objects
			/// <summary>
			/// One hit range in screen coordinates: the start x and the clipped visible width of a
			/// column.
			/// </summary>
			private struct HitPosition
			{
				public HitPosition(int position, int width, Column column)
				{
					this.position = position;
					this.width = width;
					this.column = column;
				}

				#region Attributes
				private readonly Column column;
				private readonly int position;
				private readonly int width;
				#endregion
				#region Properties

				public int Position
				{
					get { return position; }
				}

				public int Width
				{
					get { return width; }
				}

				public Column Column
				{
					get { return column; }
				}
				#endregion
				#region Methods

				public override string ToString()
				{
					return String.Format(RefSymbols.Strings.P1D1S2ToStringFormat,
						position, column);
				}
				#endregion
			}

			private struct HitPositionFinder : IComparer<HitPosition>
			{
				public HitPositionFinder(int position)
				{
					this.position = position;
				}

				#region Attributes
				private readonly int position;
				#endregion
				#region Methods

				/// <summary>
				/// Compares the target position with element x. It returns 1 when the position lies
				/// before x's range, -1 when at or past its end, and 0 inside, which is the
				/// ordering BinarySearch expects for an element compared with the sought value.
				/// </summary>
				public int Compare(HitPosition x, HitPosition y)
				{
					if (position < x.Position)
					{
						return 1;
					}
					if (position >= (x.Position + x.Width))
					{
						return -1;
					}
					return 0;
				}
				#endregion
			}

			/// <summary>
			/// Immutable horizontal start and width pair, used for both the virtual and the visible
			/// column bounds.
			/// </summary>
			public sealed class XVector
			{
				public XVector(int x, int width)
				{
					this.x = x;
					this.width = width;
				}
				#region Attributes
				private readonly int width;
				private readonly int x;

				#endregion

				#region Properties
				public int X
				{
					get { return x; }
				}

				public int Width
				{
					get { return width; }
				}
				#endregion

				#region Methods
				public override string ToString()
				{
					return String.Format(RefSymbols.Strings.P1D1ToStringFormat,
						x, width);
				}

				#endregion
			}

			#endregion
			#endregion
		}

		public sealed class SortedColumnCollection : IEnumerable<Column>
		{
			internal SortedColumnCollection(Header header)
			{
				this.header = header;
			}

			private readonly Header header;

			/// <summary>
			/// Gets the number of sorted columns.
			/// </summary>
			public int Count
			{
				get { return header.impl.SortedColumns.Count; }
			}

			/// <summary>
			/// Gets the column at specified index.
			/// </summary>
			public Column this[int index]
			{
				get
				{
					if (index < 0 || index >= header.impl.SortedColumns.Count)
					{
						return null;
					}

					return header.impl.SortedColumns[index];
				}
			}

			/// <summary>
			/// Removes all sort information per columns.
			/// </summary>
			public void Clear()
			{
				header.impl.ClearSort();
			}

			#region Enumerator<Column>

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<Column> GetEnumerator()
			{
				return new Enumerator(header);
			}

			private struct Enumerator : IEnumerator<Column>
			{
				private readonly IEnumerator<Column> enumerator;
				private Column current;

				public Enumerator(Header header)
				{
					// Assigning a default value to this sets every field of the struct before the
					// enumerator field is assigned.
					this = new Enumerator();
					// Wraps the live list enumerator, so changing the sorted list during
					// enumeration makes the underlying List enumerator throw
					// InvalidOperationException on the next MoveNext.
					enumerator = header.impl.SortedColumns.GetEnumerator();
				}

				public void Dispose()
				{
					current = null;
					enumerator.Dispose();
				}

				public bool MoveNext()
				{
					// MoveNext clears the cached value, so the first read of Current after each
					// step fetches from the inner enumerator and later reads reuse it.
					current = null;
					return enumerator.MoveNext();
				}

				public void Reset()
				{
					current = null;
					enumerator.Reset();
				}

				object IEnumerator.Current
				{
					get { return Current; }
				}

				public Column Current
				{
					get
					{
						if (current == null)
						{
							current = enumerator.Current;
						}

						return current;
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Represents the collection of visible columns.
		/// </summary>
		public sealed class VisibleColumnCollection : IEnumerable<Column>
		{
			#region Constructors
			/// <summary>
			/// Initializes a new instance of <see cref="VisibleColumnCollection"/> class.
			/// </summary>
			internal VisibleColumnCollection(Header header)
			{
				this.header = header;
			}
			#endregion
			#region Attributes
			private readonly Header header;
			#endregion
			#region Properties
			/// <summary>
			/// Gets the number of visible columns in the collection.
			/// </summary>
			public int Count
			{
				get { return header.impl.VisibleColumns.Count; }
			}

			/// <summary>
			/// Gets the column at specified index or null if index was out of range.
			/// </summary>
			public Column this[int index]
			{
				get
				{
					if (index < 0 || index >= header.impl.VisibleColumns.Count)
					{
						return null;
					}

					return header.impl.VisibleColumns[index];
				}
			}
			#endregion
			#region Methods

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<Column> GetEnumerator()
			{
				// Returns the live list enumerator, so changing visibility during enumeration
				// makes List's enumerator throw on the next MoveNext.
				return header.impl.VisibleColumns.GetEnumerator();
			}

			public void Clear()
			{
				// Empties the visible list through Impl, which resets visible indices, drops
				// focus, rebuilds positions and repaints.
				header.impl.ClearVisibleColumns();
			}
			#endregion
		}
		#endregion
	}
}
