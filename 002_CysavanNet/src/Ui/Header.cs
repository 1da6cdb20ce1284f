/*
 * Keeps the column set of one grid header and everything derived from it. That covers lookup by id
 * and by position, the visible, grouped, sorted and fixed subsets, the horizontal pixel layout
 * used for painting and hit testing, appearance overrides and a combined row filter. Header is a
 * thin public face: most members forward to the nested Impl, which owns the lists, bumps a version
 * counter on structural changes, rebuilds the layout cache through RebuildXCache and then repaints
 * through Invalidate and InvalidateRows. Static factories build headers from data types, data
 * accessors, lists, dictionaries or property descriptors. HeaderSerializationState snapshots a
 * header to binary or XML form, and the SerializationState setter applies it back by clearing the
 * header and rebuilding it in a fixed order. The small collection classes are live views over
 * Impl's lists, most of them created anew on each property read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Data;
using Cysavan.Net.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
	#region Header

	/// <summary>
	/// This class represents a DataGrid header, contains columns.
	/// </summary>
	public sealed class Header : IEnumerable<Column>, ICloneable
	{
		/// <summary>
		/// The single implementation object, created in the constructor and kept for the life of
		/// the header; the nested collection and appearance classes reach the header's state
		/// through it.
		/// </summary>
		internal readonly Impl impl;

		#region private static readonly System.Comparison x_info_x

		/// <summary>
		/// represents a delegate
		/// </summary>
		private static System.Comparison<SerializationIndexInfo> sortIndexInfoByIndex = delegate(SerializationIndexInfo x, SerializationIndexInfo y)
		{
			// Orders by Id, which holds the column's stored Index when the SerializationState
			// setter uses it. Ids 2, 0, 1 sort to 0, 1, 2. Equal Ids compare as 0, and List.Sort
			// is not stable, so such entries may land in either order.
			if (x.Id < y.Id)
			{
				return -1;
			}
            if (x.Id > y.Id)
			{
				return 1;
			}
            return 0;
		};

		/// <summary>
		/// represents a delegate
		/// </summary>
		private static System.Comparison<SerializationIndexInfo> sortIndexInfoByGroupIndex = delegate(SerializationIndexInfo x, SerializationIndexInfo y)
		{
            // Same Id comparison; here Id holds the stored GroupIndex, so grouped columns are
            // processed in ascending group position.
            if (x.Id < y.Id)
			{
				return -1;
			}
            if (x.Id > y.Id)
			{
				return 1;
			}
            return 0;
		};

		/// <summary>
		/// represents a delegate
		/// </summary>
		private static System.Comparison<SerializationSortInfo> sortInfoBySortLevel = delegate(SerializationSortInfo x, SerializationSortInfo y)
		{
            // Id holds the stored SortLevel here, so sorting puts level 0 first and the deepest
            // sort level last.
            if (x.Id < y.Id)
			{
				return -1;
			}
            if (x.Id > y.Id)
			{
				return 1;
			}
            return 0;
		};

		/// <summary>
		/// represents a delegate
		/// </summary>
		private static System.Comparison<SerializationIndexInfo> sortIndexInfoByIndexVisible = delegate(SerializationIndexInfo x, SerializationIndexInfo y)
		{
            // Id holds the stored VisibleIndex, so visible positions are reassigned from left to
            // right.
            if (x.Id < y.Id)
			{
				return -1;
			}
            if (x.Id > y.Id)
			{
				return 1;
			}
            return 0;
		};

        #endregion private static readonly System.Comparison x_info_x

        #region public readonly HeaderSerializationState

        /// <summary>
        /// Specifies that state of the <see cref="Header"/>
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Header.HeaderSerializationState SerializationState
		{
			// Each read builds a new HeaderSerializationState from the header's current settings
			// and each column's SerializationState.
			get
			{
				return new HeaderSerializationState(this);
			}
			set
			{
				// A null state is ignored and the header is left as it is; any other state
				// replaces every column.
				if (value != null)
				{
					// Clearing first removes the existing columns, so ids from the state can be
					// added again without hitting the duplicate id check in Impl.Add.
					this.Clear();

					// Stored positions are gathered into these lists first and applied only after
					// every column has been added to the header.
					List<SerializationIndexInfo> columnIndexes = new List<SerializationIndexInfo>();
					List<SerializationIndexInfo> groupIndexes = new List<SerializationIndexInfo>();
					List<SerializationSortInfo> sortIndexes = new List<SerializationSortInfo>();
					List<SerializationIndexInfo> visibleIndexes = new List<SerializationIndexInfo>();
					foreach (var columnState in value.ColumnStates)
					{
						// Each column is rebuilt from its id, name and width and then given the
						// rest of its stored state.
						Column column = new Column(columnState.Id, columnState.Name, columnState.Width);
						column.SerializationState = columnState;

						columnIndexes.Add(new SerializationIndexInfo(columnState.Index, column));

						// A negative GroupIndex, SortLevel or VisibleIndex means not grouped, not
						// sorted or hidden, so the column is left out of the matching list.
						if (columnState.GroupIndex >= 0)
						{
							groupIndexes.Add(new SerializationIndexInfo(columnState.GroupIndex, column));
						}

						if (columnState.SortLevel >= 0)
						{
							sortIndexes.Add(new SerializationSortInfo(columnState.SortLevel, columnState.SortDirection, column));
						}

						if (columnState.VisibleIndex >= 0)
						{
							visibleIndexes.Add(new SerializationIndexInfo(columnState.VisibleIndex, column));
						}
					}

					// Sorting by the stored numbers lets each later loop apply positions in
					// ascending order; for instance visible indexes 2, 0, 1 are applied as 0, 1,
					// 2.
					columnIndexes.Sort(sortIndexInfoByIndex);
					groupIndexes.Sort(sortIndexInfoByGroupIndex);
                    sortIndexes.Sort(sortInfoBySortLevel);
					visibleIndexes.Sort(sortIndexInfoByIndexVisible);

					// copy columns
					foreach (SerializationIndexInfo columnInfo in columnIndexes)
					{
						// Columns are added in stored Index order, and Impl.Add numbers them 0, 1,
						// 2 and so on, so gaps in the stored numbers are closed up.
						this.Add(columnInfo.Column);
					}

					// restore visible index
					foreach (SerializationIndexInfo visibleInfo in visibleIndexes)
					{
						// Visible positions are assigned only after all columns are present,
						// lowest stored VisibleIndex first.
						visibleInfo.Column.VisibleIndex = visibleInfo.Id;
					}

					// restore sort state
					foreach (SerializationSortInfo sortInfo in sortIndexes)
					{
						// Directions are applied in ascending SortLevel order; the stored level
						// itself only decides this order.
						sortInfo.Column.SortDirection = sortInfo.SortDirection;
					}

					// restore groups state
					foreach (SerializationIndexInfo groupInfo in groupIndexes)
					{
						// Grouping is switched on in ascending GroupIndex order; as in the sort
						// pass, the stored number only decides the order.
						groupInfo.Column.Grouped = true;
					}

					// set deferred properties
					this.FixedColumns.Count = value.FixedColumns;
					// Panel heights, grouping, visibility and scrolling are applied after the
					// columns. The fixed column count set just above is counted against the
					// visible columns that were already restored.
					this.GroupPanelHeight = value.GroupPanelHeight;
					this.GroupingEnabled = value.GroupingEnabled;
					this.ColumnPanelHeight = value.ColumnPanelHeight;
					this.Visible = value.Visible;
					this.ScrollType = value.ScrollType;
					this.StretchMode = value.StretchMode;

					// set header apperance properties
					this.Appearance.ColumnPanel = !String.IsNullOrEmpty(value.ColumnPanelAppearance) ?
						(Appearance)new AppearanceConverter().ConvertFromInvariantString(value.ColumnPanelAppearance)
						: null;
					// Each appearance string is parsed with AppearanceConverter in the invariant
					// culture. A null or empty string passes null to the appearance setter instead
					// of keeping the current appearance; the ColumnPanel assignment above follows
					// the same rule.
					this.Appearance.GroupPanel = !String.IsNullOrEmpty(value.GroupPanelAppearance) ?
						(Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupPanelAppearance)
						: null;
					this.Appearance.EvenRows = !String.IsNullOrEmpty(value.EvenRowAppearance) ?
						(Appearance)new AppearanceConverter().ConvertFromInvariantString(value.EvenRowAppearance)
						: null;
					this.Appearance.OddRows = !String.IsNullOrEmpty(value.OddRowAppearance) ?
						(Appearance)new AppearanceConverter().ConvertFromInvariantString(value.OddRowAppearance)
						: null;
					// Fonts are parsed with the Font type converter in the invariant culture. When
					// a font string is empty, the two panel fonts fall back to the Preferences
					// defaults, while the row font becomes null.
					if (!String.IsNullOrEmpty(value.GroupPanelFont))
					{
						this.Appearance.GroupPanelFont = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.GroupPanelFont);
					}
					else
					{
						this.Appearance.GroupPanelFont = Preferences.Grid.GroupPanelFont;
					}
					if (!String.IsNullOrEmpty(value.ColumnPanelFont))
					{
						this.Appearance.ColumnCaptionFont = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.ColumnPanelFont);
					}
					else
					{
						this.Appearance.ColumnCaptionFont = Preferences.Grid.ColumnCaptionFont;
					}
					if (!String.IsNullOrEmpty(value.RowFont))
					{
						this.Appearance.RowFont = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.RowFont);
					}
					else
					{
						this.Appearance.RowFont = null;
					}
				}
			}
		}

        #endregion public readonly HeaderSerializationState

        #region public HeaderEvenRows

        /// <summary>
        /// Represents the appearance of a <see cref="Header"/>
        /// </summary>
        [TypeConverter(typeof(DesignCollectionTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specifies appearance of the header")]
        public HeaderAppearance Appearance
		{
			get
			{
				// Returns the one HeaderAppearance created together with Impl; it is never
				// replaced, so references held by callers stay valid.
				return impl.appearance;
			}
		}

		#region property

		/// <summary>
		/// Determines whether persist the property value.
		/// Intended to use by design time components only.
		/// </summary>
		/// <returns>returns always false</returns>
		private bool ShouldSerializeFocusedColumn()
		{
			// Found by the designer through the ShouldSerialize naming convention; the focused
			// column is never written into generated code.
			return false;
		}

		/// <summary>
		/// Determines whether persist the property value.
		/// Intended to use by design time components only.
		/// </summary>
		/// <returns>true if any of properties of the inner class is changed</returns>
		private bool ShouldSerializeAppearance()
		{
			// Appearance is written by the designer when any single part of it counts as changed
			// by the HeaderAppearance ShouldSerialize methods.
			return Appearance.ShouldSerializeColumnCaptionFont()
				|| Appearance.ShouldSerializeColumnPanel()
				|| Appearance.ShouldSerializeEvenRows()
				|| Appearance.ShouldSerializeGroupPanel()
				|| Appearance.ShouldSerializeGroupPanelFont()
				|| Appearance.ShouldSerializeGroupPanelTextAlignment()
				|| Appearance.ShouldSerializeOddRows()
				|| Appearance.ShouldSerializeRowFont();
		}

        #endregion property

        #endregion public HeaderEvenRows

        #region FilterRemoved

        /// <summary>
        /// Remove applied filter
        /// </summary>
        public void FilterRemove()
		{
			// Clears every column filter and then raises FilterRemoved; Impl.FilterRemove sets the
			// exact order.
			this.impl.FilterRemove();
		}

		/// <summary>
		/// Verify that a filter is applied in this header
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasFilter
		{
			get
			{
				// Impl.Filter is non-null only while at least one column contributes a filter, so
				// this is false with no column filters and right after FilterRemove.
				return (this.impl.Filter != null);
			}
		}

		/// <summary>
		/// Creates a new instance of the header class
		/// </summary>
		public Header()
		{
			// Impl builds the column collection, the appearance and the combined filter before any
			// other member can touch the header.
			impl = new Impl(this);
		}

		/// <summary>
		/// This event occurs when one or all filters in this header was removed
		/// </summary>
		public event EventHandler<EventArgs> FilterRemoved;

		#endregion FilterRemoved

		#region public Grid Grid

		/// <summary>
		/// Gets a grid this header made for, null otherwise
		/// </summary>
		[Browsable(false)]
		public Grid Grid
		{
			get
			{
				// Null until Impl.Grid is assigned; many methods in this class skip grid
				// notifications and repaints while it is null.
				return impl.Grid;
			}
		}

		#endregion public Grid Grid

		#region public ColumnScrollType ScrollType

		/// <summary>
		/// Gets or sets the horizontal scrolling type for this header.
		/// Not used if <see cref="StretchMode"/> is not <see cref="ColumnStretchMode.None"/>
		/// </summary>
		[Description("Specifies horizontal scrolling type for the header")]
		[DefaultValue(ColumnScrollType.Optimized)]
		public ColumnScrollType ScrollType
		{
			// The setter in Impl rebuilds the layout cache and repaints only when the value
			// actually changes.
			get { return impl.ScrollType; }
			set { impl.ScrollType = value; }
		}

		#endregion public ColumnScrollType ScrollType

		#region public ColumnStretchMode StretchMode

		/// <summary>
		/// Gets or sets a value indicating how the widths of the columns in the DataGrid are stretched.
		/// Stretch types other than <see cref="ColumnStretchMode.None"/> break horizontal and vertical spacing.
		/// Also, all the columns stop to support "auto fit" during columns resizing.
		/// </summary>
		[Description("Specifies how the widths of the columns in a grid are stretched")]
		[DefaultValue(ColumnStretchMode.None)]
		public ColumnStretchMode StretchMode
		{
			// Changing the mode switches RebuildXCache between the scrolling layout and the
			// proportional stretched layout.
			get { return impl.StretchMode; }
			set { impl.StretchMode = value; }
		}

		#endregion public ColumnStretchMode StretchMode

		#region public FixedColumnCollection FixedColumns

		/// <summary>
		/// Gets an object, representing a collection
		/// of fixed columns
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public FixedColumnCollection FixedColumns
		{
			get
			{
				// A new view object on each read; it holds only the header, and its Count reads
				// and writes Impl.FixedColumnCount.
				return new FixedColumnCollection(this);
			}
		}

		#endregion public FixedColumnCollection FixedColumns

		#region public VisibleColumnCollection VisibleColumns

		/// <summary>
		/// Gets an object, representing a collection
		/// of visible columns
		/// </summary>
		[Browsable(false)]
		public VisibleColumnCollection VisibleColumns
		{
			get
			{
				// A new view on each read over Impl's visible list, in visible order.
				return new VisibleColumnCollection(this);
			}
		}

		#endregion public VisibleColumnCollection VisibleColumns

		#region public GroupedColumnCollection GroupedColumns

		/// <summary>
		/// Gets an object, representing a collection
		/// of grouped columns
		/// </summary>
		[Browsable(false)]
		public GroupedColumnCollection GroupedColumns
		{
			get
			{
				// A new view on each read over Impl's grouped list, in grouping order.
				return new GroupedColumnCollection(this);
			}
		}

		#endregion public GroupedColumnCollection GroupedColumns

		#region public SortedColumnCollection SortedColumns

		/// <summary>
		/// Gets an object, representing a collection
		/// of sorted columns
		/// </summary>
		[Browsable(false)]
		public SortedColumnCollection SortedColumns
		{
			get
			{
				// A new view on each read over Impl's sorted list, in sort level order.
				return new SortedColumnCollection(this);
			}
		}

		#endregion public SortedColumnCollection SortedColumns

		#region public ColumnCollection Columns

		/// <summary>
		/// Gets an object, representing a collection
		/// of all the columns
		/// </summary>
		[Description("Open column editor to add/remove columns or edit them.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Editor("Cysavan.Net.Design.ColumnCollectionEditor,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680", typeof(System.Drawing.Design.UITypeEditor))]
		public ColumnCollection Columns
		{
			get
			{
				// Unlike the views above, this returns the same ColumnCollection instance each
				// time; it is created in the Impl constructor.
				return impl.columnCollection;
			}
		}

		#endregion public ColumnCollection Columns

		#region public int Count

		/// <summary>
		/// Gets the count of <see cref="Column"/> instances this header keeps at the momment
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get
			{
				// Counts every column, visible or hidden.
				return impl.AllColumns.Count;
			}
		}

		#endregion public int Count

		#region public Column this[string id]

		/// <summary>
		/// Gets a column with a given id, null if such column is not found
		/// </summary>
		[Browsable(false)]
		public Column this[string id]
		{
			get
			{
				// A null id throws instead of returning null, because the dictionary lookup below
				// cannot take a null key.
				if (id == null)
				{
					throw new ArgumentNullException("id");
				}

				Column column;
				// The lookup uses Impl's id dictionary with its default comparer, so ids match
				// exactly and case-sensitively.
				if (!impl.dicoColumns.TryGetValue(id, out column))
				{
					return null;
				}
				return column;
			}
		}

        #endregion public Column this[string id]

        #region public Column this[int indexId]

        /// <summary>
        /// Gets a column with a given column index, null if such column is not found.
        /// </summary>
        [Browsable(false)]
		public Column this[int indexId]
		{
			get
			{
				// The position here is Column.Index, the order in which columns were added.
				// Out-of-range values give null, whereas ColumnCollection's indexer lets the list
				// throw.
				if (indexId < 0 || indexId >= impl.allColumns.Count)
				{
					return null;
				}
				return impl.allColumns[indexId];
			}
		}

        #endregion public Column this[int indexId]

        #region public int Level

        /// <summary>
        /// Gets or sets an arbitrary level of the header
        /// </summary>
        [ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
		public int Level
		{
			get
			{
				// Reads the level kept by Impl; Impl.HeaderLevel describes what an assignment
				// does.
				return impl.HeaderLevel;
			}
			set
			{
				// Moving to another level goes through the owning header collection, so a header
				// outside any collection keeps its level.
				impl.HeaderLevel = value;
			}
		}

        #endregion public int Level

        #region public bool Visible

        /// <summary>
        /// Gets or sets a value indicating whether this header is visible
        /// </summary>
        [DefaultValue(true)]
		[Description("Specifies whether the header is visible")]
        public bool Visible
		{
			get
			{
				return impl.Visible;
			}
			set
			{
				// A real change notifies the attached grid and makes it update its layout.
				impl.Visible = value;
			}
		}

        #endregion public bool Visible

        #region public int Height

        /// <summary>
        /// Gets the combined height of column panel and group panel
        /// </summary>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Height
		{
			get
			{
				// An invisible header takes no vertical space at all, whatever its panel heights
				// are.
				if (!Visible)
				{
					return 0;
				}
				// Group panel height counts only while grouping is enabled. With panel heights of
				// 20 and 24 this gives 44 with grouping on and 20 with it off, plus the 10 pixels
				// ColumnPanelHeight adds while a column has a summary.
				return ColumnPanelHeight + (GroupingEnabled ? GroupPanelHeight : 0);
			}
		}

        #endregion public int Height

        #region public int ColumnPanelHeight

        /// <summary>
        /// Gets or sets the height of the column panel. Default value is 20 pixels.
        /// </summary>
        [DefaultValue(20)]
		[Description("Specifies height of the column panel")]
		public int ColumnPanelHeight
		{
			get
			{
				// While any column has a Summary, 10 pixels are added to the stored height, but
				// the setter stores the value as given. With a summary present, reading 30 and
				// writing it back stores 30, which then reads as 40.
				return impl.ColumnPanelHeight + (HasSummary ? 10 : 0);
			}
			set
			{
				impl.ColumnPanelHeight = value;
			}
		}
        #endregion public int ColumnPanelHeight

        #region public int GroupPanelHeight

        /// <summary>
        /// Gets or sets the height of the grouping panel. Default value is 24 pixels.
        /// It is not used if <see cref="GroupingEnabled"/> is false or there are no grouped columns.
        /// </summary>
        [DefaultValue(24)]
		[Description("Specifies height of the grouping panel")]
		public int GroupPanelHeight
		{
			get
			{
				return impl.GroupPanelHeight;
			}
			set
			{
				// Stored even while grouping is off; it only enters Height once GroupingEnabled is
				// true.
				impl.GroupPanelHeight = value;
			}
		}

        #endregion public int GroupPanelHeight

        #region public bool GroupingEnabled

        /// <summary>
        /// Gets or sets a value indicating whether columns can be grouped
        /// </summary>
        [Description("Specifies whether columns can be grouped")]
		[DefaultValue(false)]
		public bool GroupingEnabled
		{
			get
			{
				return impl.GroupingEnabled;
			}
			set
			{
				// Turning grouping on or off changes Height, so Impl tells the grid the header
				// height changed and makes it re-lay out.
				impl.GroupingEnabled = value;
			}
		}

        #endregion public bool GroupingEnabled

        #region public VerticalSpacing Spacing

        /// <summary>
        /// Gets an object that specifies spacing between this and the next header
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(false)]
		[Description("Specifies spacing between the header and the first row after it")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VerticalSpacing Spacing
		{
			get
			{
				// Impl creates the spacing object on first access and repaints the header whenever
				// it reports SpacingChanged.
				return impl.Spacing;
			}
		}

		#region property

		/// <summary>
		/// Determines whether persist the property value.
		/// Intended to use by design time components only.
		/// </summary>
		/// <returns>true if vertical or horizonatal spacing are changed</returns>
		private bool ShouldSerializeSpacing()
		{
			// Compares with a freshly created VerticalSpacing, so spacing is written by the
			// designer only when VerticalSpacing.Equals finds a difference. Reading Spacing here
			// also creates the object if it did not exist yet.
			return !Spacing.Equals(new VerticalSpacing());
		}

        #endregion property

        #endregion public VerticalSpacing Spacing

        #region public Column FocusedColumn

        /// <summary>
        /// Gets or sets a column that has input focus
        /// </summary>
        [Browsable(false)]
		public Column FocusedColumn
		{
			get
			{
				return impl.FocusedColumn;
			}
			set
			{
				// Impl accepts only a visible column; assigning an invisible one, or null, clears
				// focus instead.
				impl.FocusedColumn = value;
			}
		}

        #endregion public Column FocusedColumn

        #region public bool Configurable

        /// <summary>
        /// Gets or sets a value indicating whether the end user user can configure the columns
        /// </summary>
        [Description("Specifies whether the end user can configure the columns")]
		[DefaultValue(true)]
		public bool Configurable
		{
			get
			{
				return impl.Configurable;
			}
			set
			{
				// Stored only; nothing in Impl repaints or re-lays out when it changes.
				impl.Configurable = value;
			}
		}

        #endregion public bool Configurable

        #region public bool CanResizeColumns

        /// <summary>
        /// Gets or sets a value indicating whether the end user can resize the columns
        /// </summary>
        [DefaultValue(true)]
		[Description("Specifies whether the end user can resize the columns")]
		public bool CanResizeColumns
		{
			get
			{
				return impl.CanResizeColumns;
			}
			set
			{
				// Stored only; no repaint or layout follows the change.
				impl.CanResizeColumns = value;
			}
		}

        #endregion public bool CanResizeColumns

        #region IEnumerable Members

        /// <summary>
        /// Non-generic enumeration forwards to the generic one over all columns.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			// for interface
			return GetEnumerator();
		}

        #endregion IEnumerable Members

        #region IEnumerable<XColumn> Members

        /// <summary>
        /// Gets an enumerator, to use in foreach
        /// </summary>
        public IEnumerator<Column> GetEnumerator()
		{
			// Enumerates all columns in Index order straight from Impl's list. Adding or removing
			// columns during the loop makes the List enumerator throw.
			return impl.AllColumns.GetEnumerator();
		}

        #endregion IEnumerable<XColumn> Members

        #region public void Add(Column column)

        /// <summary>
        /// Adds given <see cref="Column"/> to header. Throws <see cref="ArgumentNullException"/> if column is null
        /// </summary>
        /// <param name="column">a column to be added</param>
        public void Add(Column column)
		{
			// Null is rejected here; a duplicate id is rejected later by Impl.Add through
			// ExceptionManager.
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			// An index of -1 appends the column at the end of the visible order when the column is
			// visible.
			impl.Add(column, -1);
		}

        #endregion public void Add(Column column)

        #region public bool Remove(Column column)

        /// <summary>
        /// Removes given <see cref="Column"/> from header. Returns true if column is removed
        /// </summary>
        /// <param name="column">a column to be removed</param>
        public bool Remove(Column column)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

            // Impl.Remove matches by Id, so a different Column object with the same Id removes the
            // stored column; the result is false only when no column has that Id.
            return impl.Remove(column);
		}

        #endregion public bool Remove(Column column)

        #region public void Clear()

        /// <summary>
        /// Clears all the columns in this <see cref="Header"/>
        /// </summary>
        public void Clear()
		{
			// Detaches every column, empties all lists and clears focus, then rebuilds the
			// combined filter from an empty column set.
			impl.ClearColumns();
		}

        #endregion public void Clear()

        #region Invalidate

        /// <summary>
        /// Invalidates the whole header including its columns
        /// </summary>
        public void Invalidate()
		{
			// Repaints only the screen area this header occupies; a header not attached to a grid
			// does nothing.
			Grid grid = impl.Grid;
			if (grid != null)
			{
				// A level 0 header sits at the top of the grid's client area, so its area is a
				// band from y 0, Height pixels tall, across the full client width.
				if (Level == 0)
				{
					Rectangle area = new Rectangle(0, 0, grid.ClientRectangle.Width, Height);
					// Bands with no height or width are skipped, for instance a hidden header,
					// whose Height is 0.
					if (area.Height > 0 && area.Width > 0)
					{
						grid.Invalidate(area, false);
					}
					// With a footer, a strip starting one pixel above the bottom of the scrollable
					// layout is also repainted. It is FooterHeight plus one pixel tall, so a 20
					// pixel footer gives a 21 pixel strip.
					if (grid.FooterEnabled)
					{
						Rectangle r = grid.impl.GridLayout.ScrollableLayout.Bounds;
						grid.Invalidate(new Rectangle(r.X, r.Bottom - 1, r.Width, grid.FooterHeight + 1), false);
					}
				}
				else
				{
					// Deeper headers are drawn above rows, so the visible rows are walked from top
					// to bottom by visible index to find where this header appears.
					Row top = grid.Rows.TopVisibleRow;
					Row bottom = grid.Rows.BottomVisibleRow;
					if (top != null && bottom != null)
					{
						int maxIndex = bottom.VisibleIndex;
						for (int i = top.VisibleIndex; i <= maxIndex; i++)
						{
							Row row = grid.Rows[i];
							// Only the first visible child of a parent and the top visible row are
							// considered; other rows are skipped.
							if (row.IsFirstVisibleChild || Equals(row, top))
							{
								if (Equals(row.Header, this))
								{
									// The band starts at the hierarchical indent for the row's
									// level minus one and runs to the client's right edge. It lies
									// Height pixels directly above the row's top.
									int indent = PaintHelper.HierarchicalIndent(grid, row.node.RealLevel - 1);
									Rectangle rRow = new Rectangle(indent,
										row.Bounds.Top - this.Height,
										grid.ClientRectangle.Width - indent,
										this.Height);
									if (rRow.Height > 0 && rRow.Width > 0)
									{
										grid.Invalidate(rRow, false);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Invalidates visible rows including visible columns of this header.
		/// </summary>
		public void InvalidateRows()
		{
			// Repaints every visible row whose Header is this one, from TopVisibleRow to
			// BottomVisibleRow by visible index; with no grid or no visible rows nothing happens.
			if (impl.Grid != null)
			{
				Row topVisibleRow = impl.Grid.Rows.TopVisibleRow;
				Row bottomVisibleRow = impl.Grid.Rows.BottomVisibleRow;
				if (topVisibleRow != null && bottomVisibleRow != null)
				{
					int maxIndex = bottomVisibleRow.VisibleIndex;
					for (int i = topVisibleRow.VisibleIndex; i <= maxIndex; i++)
					{
						Row row = impl.Grid.Rows[i];
						if (Equals(row.Header, this))
						{
							row.Invalidate();
						}
					}
				}
			}
		}

        #endregion Invalidate

        #region FromDataType

        /// <summary>
        /// Creates new instance of header using data discovery of a given type
        /// </summary>
        /// <param name="dataType">The type to use for header creation</param>
        public static Header FromDataType(Type dataType)
		{
			// Gets the descriptor for the type and walks it, composite fields included, adding one
			// column per plain field.
			DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataType);
			Header header = new Header();
			PopulateRecursively(header, typeDescriptor, null);
			return header;
		}

		/// <summary>
		/// typeDescriptors is null only at the top call. It then becomes a list of descriptors
		/// already walked, shared by this call and every nested call.
		/// </summary>
		private static void PopulateRecursively(Header header, DataObjectTypeDescriptor descriptor, List<DataObjectTypeDescriptor> typeDescriptors)
		{
			if (descriptor != null)
			{
				foreach (DataObjectPropertyDescriptor simpleDataFieldInfo in descriptor)
				{
					// Hierarchical fields get no column.
					if (!simpleDataFieldInfo.IsHierarchical)
					{
						// At the top level every plain field is added directly, so a repeated id
						// there reaches Impl.Add's duplicate check. In nested calls, a field whose
						// id already has a column is skipped.
						if (typeDescriptors == null)
						{
							header.Add(new Column(simpleDataFieldInfo.Id));
						}
						else if (header[simpleDataFieldInfo.Id] == null)
						{
							header.Add(new Column(simpleDataFieldInfo.Id));
						}
					}
				}
				// Each composite field's type is walked recursively for more columns, and the list
				// stops the same type from being walked again and again.
				foreach (DataObjectPropertyDescriptor compositeDataFieldInfo in descriptor.CompositeFields)
				{
					DataObjectTypeDescriptor newDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(compositeDataFieldInfo.PropertyDescriptor.PropertyType);
					if (typeDescriptors == null)
					{
						typeDescriptors = new List<DataObjectTypeDescriptor>();
					}

					// The current descriptor is appended after the search. With a type A holding a
					// B that holds an A, A walks into B with [A]; inside B the search finds A, so
					// the walk stops there.
					bool found = false;
					foreach (DataObjectTypeDescriptor d in typeDescriptors)
					{
						if (Equals(d, newDescriptor))
						{
							found = true;
							break;
						}
					}
					typeDescriptors.Add(descriptor);

					if (!found)
					{
						PopulateRecursively(header, newDescriptor, typeDescriptors);
					}
				}
			}
		}

        #endregion FromDataType

        #region FromDataAccessor

        /// <summary>
        /// Creates new instance of header using column info in an instance implementing <see cref="IDataAccessor"/>
        /// </summary>
        /// <param name="dataAccessor">This provider gets column information.</param>
        /// <returns>New instance of the hader class.</returns>
        public static Header FromDataAccessor(IDataAccessor dataAccessor)
		{
			if (dataAccessor == null)
			{
				throw new ArgumentNullException("dataAccessor");
			}

			Header h = new Header();
			foreach (IDataField df in dataAccessor)
			{
				// flag turns false only when the field comes from a different accessor than the
				// one passed in and a column with its id already exists. Fields of the passed
				// accessor itself are never skipped, so duplicate ids among them reach Impl.Add.
				bool flag = true;

				if (!ReferenceEquals(dataAccessor, df.DataAccessor) &&
					df.Id != null &&
					h[df.Id] != null)
				{
					flag = false;
				}

				if (flag)
				{
					Column col;
					// Fields without an id get one built from the current column count. A null-id
					// field arriving when two columns exist becomes id Column2 with caption Column
					// 2, unless it has a DisplayName.
					if (df.Id != null)
					{
						col = new Column(df.Id);
						col.Name = df.DisplayName ?? df.Id;
					}
					else
					{
						col = new Column("Column" + h.impl.allColumns.Count);
						col.Name = df.DisplayName ?? ("Column " + h.impl.allColumns.Count);
					}
					col.Description = df.Description;
					h.Add(col);
				}
			}
			return h;
		}

        #endregion FromDataAccessor

        #region public static Header FromDataObject(object dataObject)

        /// <summary>
        /// Creates new instance of header using column info of an object.
        /// </summary>
        /// <param name="dataObject">An object to use to create a header.</param>
        /// <returns>New instance of the hader class.</returns>
		public static Header FromDataObject(object dataObject)
		{
			if (dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			Header h;
			// The kinds are tried in a fixed order: IDataAccessor first, then IList, then
			// IDictionary, and only then reflection over the runtime type.
			IDataAccessor provider = dataObject as IDataAccessor;
			if (provider != null)
			{
				h = FromDataAccessor(provider);
			}
            else
            {
                // A list gets one generic column per element, not per property. A list of three
                // items gives ids Column0, Column1 and Column2 with captions Column 0, Column 1
                // and Column 2.
                IList l = dataObject as IList;
                if (null != l)
                {
                    h = new Header();
                    int c = l.Count;
                    for (int i = 0; i < c; ++i)
                    {
                        Column col = new Column("Column" + h.impl.allColumns.Count);
                        col.Name = "Column " + h.impl.allColumns.Count;
                        h.Add(col);
                    }
                }
                else
                {
                    IDictionary d = dataObject as IDictionary;
                    if (null != d)
                    {
                        h = new Header();
                        // A dictionary gives one column per key, using the key's ToString as the
                        // id, so two keys with the same string form reach Impl.Add's duplicate
                        // check.
                        foreach (DictionaryEntry e in d)
                        {
                            h.Add(new Column(e.Key.ToString()));
                        }
                    }
                    else
                    {
                        // Any other object is described by its runtime type, not by its current
                        // values.
                        h = FromDataType(dataObject.GetType());
                    }
                }
            }
			return h;
		}

        #endregion public static Header FromDataObject(object dataObject)

        #region PropertyDescriptors

        /// <summary>
        /// Creates new instance of header using property information in a collection
        /// </summary>
        public static Header FromPropertyDescriptorCollection(PropertyDescriptorCollection propertyCollecion)
		{
			if (propertyCollecion == null)
			{
				throw new ArgumentNullException("propertyCollecion");
			}

			Header header = new Header();
			foreach (PropertyDescriptor p in propertyCollecion)
			{
				// List-typed properties are skipped unless the Image converter can convert from
				// their type. Byte arrays implement IList, but ImageConverter accepts them, so
				// image data held as byte[] still gets a column.
				if (!typeof(IList).IsAssignableFrom(p.PropertyType) ||
					TypeDescriptor.GetConverter(typeof(Image)).CanConvertFrom(p.PropertyType))
				{
					// Id and caption start from the descriptor; the attribute loop below may
					// replace them.
					string id = p.Name;
					string caption = !String.IsNullOrEmpty(p.DisplayName) ? p.DisplayName : p.Name;
					bool readOnly = p.IsReadOnly;
					bool bindable = true;
					bool browsable = p.IsBrowsable;
					// Attributes are read in order, so if the same kind appears twice the last one
					// wins. A FieldAttribute replaces the id and a DisplayNameAttribute replaces
					// the caption.
					foreach (Attribute attr in p.Attributes)
					{
						BindableAttribute bind = attr as BindableAttribute;
						if (bind != null)
						{
							bindable = bind.Bindable;
						}

						BrowsableAttribute browse = attr as BrowsableAttribute;
						if (browse != null)
						{
							browsable = browse.Browsable;
						}

						FieldAttribute fieldId = attr as FieldAttribute;
						if (fieldId != null)
						{
							id = fieldId.Id;
						}

						DisplayNameAttribute displayName = attr as DisplayNameAttribute;
						if (displayName != null)
						{
							caption = displayName.DisplayName;
						}

						ReadOnlyAttribute readOnlyAttr = attr as ReadOnlyAttribute;
						if (readOnlyAttr != null)
						{
							readOnly = readOnlyAttr.IsReadOnly;
						}
					}

					// A property marked Bindable(false) gets no column. The column receives the
					// default width, centered alignment, the browsable flag and the inverse of the
					// read-only flag.
					if (bindable)
					{
						Column col = new Column(id, caption, Preferences.Grid.ColumnDefaultWidth,
							ContentAlignment.MiddleCenter, browsable, !readOnly);
						header.Add(col);
					}
				}
			}

			return header;
		}

        #endregion PropertyDescriptors

        #region AdjustColumns

        /// <summary>
        /// Adjusts all the visible columns in the header
        /// </summary>
        public void AdjustColumns(bool withCaptions, bool visibleRows)
		{
			// Only visible columns are adjusted, in visible order, and both flags are passed
			// through unchanged.
			foreach (Column column in VisibleColumns)
			{
				column.Adjust(withCaptions, visibleRows);
			}
		}

        #endregion AdjustColumns

        #region OnFilterRemoved

        /// <summary>
        /// Notifies all the subscribers that filter is removed
        /// </summary>
        private void RaiseFilterRemoved()
		{
			// Raised synchronously on the calling thread with empty arguments; with no subscribers
			// nothing happens.
			if (FilterRemoved != null)
			{
				FilterRemoved(this, EventArgs.Empty);
			}
		}

        #endregion OnFilterRemoved

        #region HasSummary

        /// <summary>
        /// Gets a value indicating whether this header has at least one column with summary members associated
        /// </summary>
        private bool HasSummary
		{
			get
			{
				// Scans every column, visible or hidden, and stops at the first one with a
				// Summary. This runs on every ColumnPanelHeight read, and so on every Height read.
				foreach (Column col in this.Columns)
				{
					if (col.Summary != null)
					{
						return true;
					}
				}

				return false;
			}
		}

        #endregion HasSummary

        #region Clone

        /// <summary>
        /// Makes a copy of this <see cref="Header"/> including all the columns.
        /// </summary>
        /// <returns>Returns a clone of this <see cref="Header"/></returns>
        public object Clone()
		{
			// Columns are cloned first and added through Add, so the copy gets fresh indexes and
			// derived lists. Appearance and the remaining settings are copied over after that.
			Header newHeader = new Header();
			foreach (Column column in Columns)
			{
				newHeader.Add((Column)column.Clone());
			}

			// Only appearance proxies whose setter was called are copied; HeaderAppearance.CopyTo
			// sets the rule.
			impl.appearance.CopyTo(newHeader.impl.appearance);

			// Settings are written straight into the new Impl's fields, bypassing the setters, so
			// no layout rebuild or repaint happens; the clone is not attached to any grid.
			impl.CopyTo(newHeader.impl);

			return newHeader;
		}

		#endregion Clone

		#region class HeaderSerializationState

		/// <summary>
		/// The class that serializes and deserializes a header structure
		/// </summary>
		[Serializable]
		[XmlRoot("header")]
		public class HeaderSerializationState : ISerializable, IXmlSerializable
		{
			#region private constants

			/// <summary>
			/// Written as ver into binary data; the binary reader looks for scrollType and
			/// stretchMode only when the stored ver is 2 or more.
			/// </summary>
			private const int version = 2;

            #endregion private constants

            #region private static XmlSerializer ColumnSerializer

			/// <summary>
			/// Created on the first XML read or write and shared by every instance after that.
			/// </summary>
			private static XmlSerializer ColumnSerializer;

            #endregion private static XmlSerializer ColumnSerializer

            #region #region private fields

            /// <summary>
            /// Field defaults match the defaults ReadXml uses when an attribute is missing, and
            /// WriteXml leaves out the attributes whose values equal them.
            /// </summary>
            private int _level = 0;
			private int _fixedColumns = 0;
			private int _columnPanelHeight = Preferences.Grid.ColumnPanelHeight;
			private int _groupPanelHeight = Preferences.Grid.GroupPanelHeight;
			private bool _groupingEnabled = false;
			private bool _visible = true;
			/// <summary>
			/// When built from a header, holds one state per column in Index order; being readonly,
			/// the list is only filled or cleared, never replaced.
			/// </summary>
			private readonly List<Column.ColumnSerializationState> _columnStates = new List<Column.ColumnSerializationState>();
			private string _columnPanelAppearance = null;
			private string _groupPanelAppearance = null;
			private string _evenRowAppearance = null;
			private string _oddRowAppearance = null;
			private string _groupPanelFont = null;
			private string _columnPanelFont = null;
			private string _rowFont = null;
			private ColumnScrollType _scrollType = ColumnScrollType.Optimized;
			private ColumnStretchMode _stretchMode = ColumnStretchMode.None;

			#endregion #region private fields

			#region internal ctro

			/// <summary>
			/// creates new instance of the class
			/// </summary>
			public HeaderSerializationState()
			{
			}

			/// <summary>
			/// creates new instance of the class by a given header
			/// </summary>
			/// <param name="header"></param>
			internal HeaderSerializationState(Header header)
			{
				// Appearances and fonts are stored as invariant-culture strings, and only those
				// that count as changed; the others stay null and are left out of the XML.
				TypeConverter fc = TypeDescriptor.GetConverter(typeof(Font));
				TypeConverter ac = new AppearanceConverter();
				_level = header.Level;
				_fixedColumns = header.FixedColumns.Count;
				// Takes the raw stored panel height from Impl rather than
				// Header.ColumnPanelHeight, so the 10 pixels added for summaries are not saved.
				_columnPanelHeight = header.impl.ColumnPanelHeight;
				_groupPanelHeight = header.GroupPanelHeight;
				_groupingEnabled = header.GroupingEnabled;
				_visible = header.Visible;
				_scrollType = header.ScrollType;
				_stretchMode = header.StretchMode;
				_columnPanelAppearance = header.Appearance.ShouldSerializeColumnPanel() ? ac.ConvertToInvariantString(header.Appearance.ColumnPanel) : null;
				_groupPanelAppearance = header.Appearance.ShouldSerializeGroupPanel() ? ac.ConvertToInvariantString(header.Appearance.GroupPanel) : null;
				_evenRowAppearance = header.Appearance.ShouldSerializeEvenRows() ? ac.ConvertToInvariantString(header.Appearance.EvenRows) : null;
				_oddRowAppearance = header.Appearance.ShouldSerializeOddRows() ? ac.ConvertToInvariantString(header.Appearance.OddRows) : null;
				_groupPanelFont = header.Appearance.ShouldSerializeGroupPanelFont() ? fc.ConvertToInvariantString(header.Appearance.GroupPanelFont) : null;
				_columnPanelFont = header.Appearance.ShouldSerializeColumnCaptionFont() ? fc.ConvertToInvariantString(header.Appearance.ColumnCaptionFont) : null;
				_rowFont = header.Appearance.ShouldSerializeRowFont() ? fc.ConvertToInvariantString(header.Appearance.RowFont) : null;

				// Columns are captured in Index order.
				foreach (Column column in header)
				{
					_columnStates.Add(column.SerializationState);
				}
			}

            #endregion #region internal ctro

            #region internal List<Column.ColumnSerializationState> ColumnStates

            /// <summary>
            /// Read by the SerializationState setter; this is the live list held by the state, not
            /// a copy.
            /// </summary>
            internal List<Column.ColumnSerializationState> ColumnStates
			{
				get
				{
					return _columnStates;
				}
			}

            #endregion internal List<Column.ColumnSerializationState> ColumnStates

            #region internal int ColumnPanelHeight

            internal int ColumnPanelHeight
			{
				get
				{
					return _columnPanelHeight;
				}
			}

            #endregion internal int ColumnPanelHeight

            #region internal int GroupPanelHeight

            internal int GroupPanelHeight
			{
				get
				{
					return _groupPanelHeight;
				}
			}

            #endregion internal int GroupPanelHeight

            #region internal bool GroupingEnabled

            internal bool GroupingEnabled
			{
				get
				{
					return _groupingEnabled;
				}
			}

            #endregion internal bool GroupingEnabled

            #region internal bool Visible

            internal bool Visible
			{
				get
				{
					return _visible;
				}
			}

            #endregion internal bool Visible

            #region internal ColumnScrollType ScrollType

            internal ColumnScrollType ScrollType
			{
				get
				{
					return _scrollType;
				}
			}

            #endregion internal ColumnScrollType ScrollType

            #region internal ColumnStretchMode StretchMode

            internal ColumnStretchMode StretchMode
			{
				get
				{
					return _stretchMode;
				}
			}

            #endregion internal ColumnStretchMode StretchMode

            #region internal string ColumnPanelAppearance

            internal string ColumnPanelAppearance
			{
				get
				{
					return _columnPanelAppearance;
				}
			}

            #endregion internal string ColumnPanelAppearance

            #region internal string GroupPanelAppearance

            internal string GroupPanelAppearance
			{
				get
				{
					return _groupPanelAppearance;
				}
			}

            #endregion internal string GroupPanelAppearance

            #region internal string EvenRowAppearance

            internal string EvenRowAppearance
			{
				get
				{
					return _evenRowAppearance;
				}
			}

            #endregion internal string EvenRowAppearance

            #region internal string OddRowAppearance

            internal string OddRowAppearance
			{
				get
				{
					return _oddRowAppearance;
				}
			}

            #endregion internal string OddRowAppearance

            #region internal string GroupPanelFont

            internal string GroupPanelFont
			{
				get
				{
					return _groupPanelFont;
				}
			}

            #endregion internal string GroupPanelFont

            #region internal string ColumnPanelFont

            internal string ColumnPanelFont
			{
				get
				{
					return _columnPanelFont;
				}
			}

            #endregion internal string ColumnPanelFont

            #region internal string RowFont

            internal string RowFont
			{
				get
				{
					return _rowFont;
				}
			}

			#endregion internal string RowFont

			#region protected ctro

			/// <summary>
			/// Creates a new instance of the class from <see cref="ISerializable"/> interface
			/// </summary>
			/// <param name="info">a serialization info</param>
			/// <param name="context">a streaming context</param>
			protected HeaderSerializationState(SerializationInfo info, StreamingContext context)
			{
				// ver is read first and decides below whether the version 2 entries exist; older
				// data keeps the field defaults for scroll type and stretch mode.
				int ver = info.GetInt32("ver");
				_level = info.GetInt32("level");
				_fixedColumns = info.GetInt32("fixedColumns");
				_columnPanelHeight = info.GetInt32("columnPanelHeight");
				_groupPanelHeight = info.GetInt32("groupPanelHeight");
				_groupingEnabled = info.GetBoolean("groupingEnabled");
				_visible = info.GetBoolean("visible");
				_columnPanelAppearance = info.GetString("columnPanelAppearance");
				_groupPanelAppearance = info.GetString("groupPanelAppearance");
				_evenRowAppearance = info.GetString("evenRowAppearance");
				_oddRowAppearance = info.GetString("oddRowAppearance");
				_groupPanelFont = info.GetString("groupPanelFont");
				_columnPanelFont = info.GetString("columnPanelFont");
				_rowFont = info.GetString("rowFont");

				// Columns were written as columnCount followed by entries column0, column1 and so
				// on, and they are read back in that order.
				int columnCount = info.GetInt32("columnCount");
				_columnStates.Clear();
				for (int i = 0; i < columnCount; i++)
				{
					Column.ColumnSerializationState state = (Column.ColumnSerializationState)info.GetValue("column" + i,
						typeof(Column.ColumnSerializationState));
					_columnStates.Add(state);
				}

				// Names that Enum.Parse rejects fall back to the defaults instead of failing the
				// whole read; Enum.Parse also accepts numeric text, which is taken as given.
				if (ver >= 2)
				{
					string strScroll = info.GetString("scrollType");
					if (!String.IsNullOrEmpty(strScroll))
					{
						try
						{
							_scrollType = (ColumnScrollType)Enum.Parse(typeof(ColumnScrollType), strScroll);
						}
						catch
						{
							_scrollType = ColumnScrollType.Optimized;
						}
					}

					string strStretch = info.GetString("stretchMode");
					if (!String.IsNullOrEmpty(strStretch))
					{
						try
						{
							_stretchMode = (ColumnStretchMode)Enum.Parse(typeof(ColumnStretchMode), strStretch);
						}
						catch
						{
							_stretchMode = ColumnStretchMode.None;
						}
					}
				}
			}

            #endregion #region protected ctro

            #region ISerializable Members

            /// <summary>
            /// Implements <see cref="ISerializable.GetObjectData"/>
            /// </summary>
            /// <param name="info"></param>
            /// <param name="context"></param>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Always writes version 2. Every field is written, nulls included, and the two
				// enums go in as their names.
				info.AddValue("ver", version);
				info.AddValue("level", _level);
				info.AddValue("fixedColumns", _fixedColumns);
				info.AddValue("columnPanelHeight", _columnPanelHeight);
				info.AddValue("groupPanelHeight", _groupPanelHeight);
				info.AddValue("groupingEnabled", _groupingEnabled);
				info.AddValue("visible", _visible);
				info.AddValue("columnPanelAppearance", _columnPanelAppearance);
				info.AddValue("groupPanelAppearance", _groupPanelAppearance);
				info.AddValue("evenRowAppearance", _evenRowAppearance);
				info.AddValue("oddRowAppearance", _oddRowAppearance);
				info.AddValue("groupPanelFont", _groupPanelFont);
				info.AddValue("columnPanelFont", _columnPanelFont);
				info.AddValue("rowFont", _rowFont);

				// columnCount tells the reader how many columnN entries to fetch.
				info.AddValue("columnCount", _columnStates.Count);
				for (int i = 0; i < _columnStates.Count; i++)
				{
					info.AddValue("column" + i, _columnStates[i]);
				}
				info.AddValue("scrollType", _scrollType.ToString());
				info.AddValue("stretchMode", _stretchMode.ToString());
			}

            #endregion ISerializable Members

            #region ctro to support XmlSerializer

            /// <summary>
            /// Gets level of the header
            /// </summary>
            internal int Level
			{
				get
				{
					return _level;
				}
			}

			/// <summary>
			/// Gets used to restore checked columns count
			/// </summary>
			internal int FixedColumns
			{
				get
				{
					return _fixedColumns;
				}
			}

            #endregion ctro to support XmlSerializer

            #region IXmlSerializable interface

            /// <summary>
            /// Under the IXmlSerializable convention, null means no schema is supplied.
            /// </summary>
            public XmlSchema GetSchema()
            {
                return null;
            }

			/// <summary>
			/// Implements <see cref="IXmlSerializable.ReadXml"/>
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				// Settings come from attributes of the current header element; a missing or
				// unparsable attribute gives the default passed in each call.
				_level = ParseToInt(reader["level"], 0);
				_fixedColumns = ParseToInt(reader["fixedColumns"], 0);
				_columnPanelHeight = ParseToInt(reader["columnPanelHeight"], Preferences.Grid.ColumnPanelHeight);
				_groupPanelHeight = ParseToInt(reader["groupPanelHeight"], Preferences.Grid.GroupPanelHeight);
				_groupingEnabled = ParseToBool(reader["groupingEnabled"], false);
				_visible = ParseToBool(reader["visible"], true);
				_columnPanelAppearance = reader["columnPanelAppearance"];
				_groupPanelAppearance = reader["groupPanelAppearance"];
				_evenRowAppearance = reader["evenRowAppearance"];
				_oddRowAppearance = reader["oddRowAppearance"];
				_groupPanelFont = reader["groupPanelFont"];
				_columnPanelFont = reader["columnPanelFont"];
				_rowFont = reader["rowFont"];

				// Unknown names fall back to the defaults, and a missing attribute leaves the
				// current field value as it is.
				string swStretchType = reader["scrollType"];
				if (!String.IsNullOrEmpty(swStretchType))
				{
					try
					{
						_scrollType = (ColumnScrollType)Enum.Parse(typeof(ColumnScrollType), swStretchType);
					}
					catch
					{
						_scrollType = ColumnScrollType.Optimized;
					}
				}

				string strStretchMode = reader["stretchMode"];
				if (!String.IsNullOrEmpty(strStretchMode))
				{
					try
					{
						_stretchMode = (ColumnStretchMode)Enum.Parse(typeof(ColumnStretchMode), strStretchMode);
					}
					catch
					{
						_stretchMode = ColumnStretchMode.None;
					}
				}

				// Moves past the header start tag to the columns element and enters it;
				// ReadStartElement requires a columns element at this point.
				reader.Read();
				reader.ReadStartElement("columns");
				// The serializer is built lazily here or in WriteXml and reused by every later
				// read and write.
				if (ColumnSerializer == null)
				{
					ColumnSerializer = new XmlSerializer(typeof(Column.ColumnSerializationState));
				}

				// Loops until the columns end tag; each Deserialize call consumes one column
				// element and leaves the reader after it.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					Column.ColumnSerializationState state = (Column.ColumnSerializationState)ColumnSerializer.Deserialize(reader);
					// A null result is dropped instead of being stored.
					if (state != null)
					{
						_columnStates.Add(state);
					}
				}
				if (!reader.IsEmptyElement)
				{
					reader.ReadEndElement();
				}
				// The header's own end tag follows the columns end tag.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "header")
				{
					reader.ReadEndElement();
				}
			}

			/// <summary>
			/// Implements <see cref="IXmlSerializable.WriteXml"/>
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				// Attributes equal to their defaults are left out, so a header with default
				// settings writes little more than ver, level and the columns element.
				writer.WriteAttributeString("ver", version.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("level", _level.ToString(CultureInfo.InvariantCulture));
				if (_fixedColumns > 0)
				{
					writer.WriteAttributeString("fixedColumns", _fixedColumns.ToString(CultureInfo.InvariantCulture));
				}
				// Panel heights are compared with the Preferences values at the time of writing; a
				// height is written only when it differs from them.
				if (Preferences.Grid.ColumnPanelHeight != _columnPanelHeight)
				{
					writer.WriteAttributeString("columnPanelHeight", _columnPanelHeight.ToString(CultureInfo.InvariantCulture));
				}
				if (Preferences.Grid.GroupPanelHeight != _groupPanelHeight)
				{
					writer.WriteAttributeString("groupPanelHeight", _groupPanelHeight.ToString(CultureInfo.InvariantCulture));
				}
				if (_groupingEnabled)
				{
					writer.WriteAttributeString("groupingEnabled", _groupingEnabled.ToString(CultureInfo.InvariantCulture));
				}
				if (!_visible)
				{
					writer.WriteAttributeString("visible", _visible.ToString(CultureInfo.InvariantCulture));
				}
				if (_columnPanelAppearance != null)
				{
					writer.WriteAttributeString("columnPanelAppearance", _columnPanelAppearance);
				}
				if (_groupPanelAppearance != null)
				{
					writer.WriteAttributeString("groupPanelAppearance", _groupPanelAppearance);
				}
				if (_evenRowAppearance != null)
				{
					writer.WriteAttributeString("evenRowAppearance", _evenRowAppearance);
				}
				if (_oddRowAppearance != null)
				{
					writer.WriteAttributeString("oddRowAppearance", _oddRowAppearance);
				}
				if (_groupPanelFont != null)
				{
					writer.WriteAttributeString("groupPanelFont", _groupPanelFont);
				}
				if (_columnPanelFont != null)
				{
					writer.WriteAttributeString("columnPanelFont", _columnPanelFont);
				}
				if (_rowFont != null)
				{
					writer.WriteAttributeString("rowFont", _rowFont);
				}
				// Enums are written by name; ReadXml parses them back with Enum.Parse.
				if (!ColumnScrollType.Optimized.Equals(_scrollType))
				{
					writer.WriteAttributeString("scrollType", _scrollType.ToString());
				}
				if (!ColumnStretchMode.None.Equals(_stretchMode))
				{
					writer.WriteAttributeString("stretchMode", _stretchMode.ToString());
				}

				// Every column state is written inside one columns element, in list order, using
				// the shared column serializer.
				writer.WriteStartElement("columns");
				if (ColumnSerializer == null)
				{
					ColumnSerializer = new XmlSerializer(typeof(Column.ColumnSerializationState));
				}
				foreach (Column.ColumnSerializationState state in _columnStates)
				{
					ColumnSerializer.Serialize(writer, state, null);
				}
				writer.WriteEndElement();
			}

			/// <summary>
			/// Parses with NumberStyles.Number in the invariant culture, so thousands separators
			/// are accepted and 1,024 gives 1024. Null, empty or text like 12px gives defaultValue.
			/// </summary>
			private static int ParseToInt(string sValue, int defaultValue)
			{
				int intValue = defaultValue;
				if (!string.IsNullOrEmpty(sValue))
				{
					if (!int.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out intValue))
					{
						intValue = defaultValue;
					}
				}

				return intValue;
			}

			/// <summary>
			/// Only a case-insensitive match of False gives false. Any other non-empty text,
			/// including 0 or no, gives true, and null or empty gives defaultValue.
			/// </summary>
			private static bool ParseToBool(string sValue, bool defaultValue)
			{
				bool boolValue = defaultValue;
				if (!string.IsNullOrEmpty(sValue))
				{
					boolValue = !(string.Compare(false.ToString(CultureInfo.InvariantCulture), sValue, true, CultureInfo.InvariantCulture) == 0);
				}

				return boolValue;
			}

            #endregion IXmlSerializable interface
        }

        #endregion class HeaderSerializationState

        #region SerializationIndexInfo

        /// <summary>
        /// Pairs a stored position with the column rebuilt for it, so the setter can sort by
        /// position and then apply it to that column.
        /// </summary>
        private class SerializationIndexInfo
        {
			private readonly Column column;
			private readonly int id;

            #region ctro

            public SerializationIndexInfo(int id, Column column)
            {
                this.id = id;
                this.column = column;
            }

            #endregion ctro

            #region public props

            public int Id
            {
                get
                {
                    return id;
                }
            }

            public Column Column
            {
                get
                {
                    return column;
                }
            }

            #endregion public props
        }

        #endregion SerializationIndexInfo

        #region SerializationSortInfo

        /// <summary>
        /// Like SerializationIndexInfo, but it also carries the stored sort direction to reapply.
        /// </summary>
        private class SerializationSortInfo
        {
			private readonly Column column;
			private readonly int id;
			private readonly SortDirection sortDirection;

            #region ctro

            public SerializationSortInfo(int id, SortDirection sortDirection, Column column)
            {
                this.id = id;
                this.sortDirection = sortDirection;
                this.column = column;
            }

            #endregion ctro

            #region public props

            public int Id
            {
                get
                {
                    return id;
                }
            }

            public SortDirection SortDirection
            {
                get
                {
                    return sortDirection;
                }
            }

            public Column Column
            {
                get
                {
                    return column;
                }
            }

            #endregion public props
        }

        #endregion SerializationSortInfo

        #region class HeaderAppearance

        /// <summary>
        /// Represents the appearance of the <see cref="Header"/>
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public sealed class HeaderAppearance
		{
            #region private fields

            /// <summary>
            /// Back reference used to repaint the header band when a panel font or the alignment
            /// changes.
            /// </summary>
            private readonly Header _header;
			/// <summary>
			/// No row font by default; null is also what the SerializationState setter assigns when
			/// no row font was stored.
			/// </summary>
			private Font _rowFont = null;
			private System.Drawing.Font _columnCaptionFont = Preferences.Grid.ColumnCaptionFont;
			private System.Drawing.Font _groupPanelFont = Preferences.Grid.GroupPanelFont;
			private System.Drawing.ContentAlignment _groupPanelTextAlignment = Preferences.Grid.GroupPanelTextAlignment;
			/// <summary>
			/// Each proxy wraps a base appearance and a repaint callback supplied by Impl.
			/// </summary>
			private readonly ProxyAppearance _columnPanel;
			private readonly ProxyAppearance _groupPanel;
			private readonly ProxyAppearance _evenRows;
			private readonly ProxyAppearance _oddRows;

            #endregion private fields

            #region internal ctro

            /// <summary>
            /// Creates a new instance of the class and takes header as a parameter
            /// </summary>
            /// <param name="header">a header this class serves</param>
            internal HeaderAppearance(Header header, Impl impl)
			{
				// header must not be null; impl supplies the two repaint callbacks the proxies
				// call on change.
				if (header == null)
				{
					throw new ArgumentNullException("header");
				}

				_header = header;

				// Row appearances repaint the rows that use this header, while panel appearances
				// repaint the header band. The base appearances start from Preferences, and
				// Initialize swaps them for the grid's own.
				_evenRows = new ProxyAppearance(Preferences.Grid.EvenRowsAppearance, impl.FireAppearanceRowsChanged);
				_oddRows = new ProxyAppearance(Preferences.Grid.OddRowsAppearance, impl.FireAppearanceRowsChanged);
				_columnPanel = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, impl.FireAppearanceHeaderChanged);
				_groupPanel = new ProxyAppearance(Preferences.Grid.GroupPanelAppearance, impl.FireAppearanceHeaderChanged);
			}

            #endregion internal ctro

            #region public props

            /// <summary>
            /// Gets or sets even rows appearance
            /// </summary>
            [Description("Appearance of even rows of this header")]
            public Appearance EvenRows
			{
				get
				{
					return _evenRows;
				}
				set
				{
					// The proxy itself is kept and the assigned value is passed to Update, so the
					// getter keeps returning the same object.
					_evenRows.Update(value);
				}
			}

            /// <summary>
            /// Gets or sets odd rows appearance
            /// </summary>
            [Description("Appearance of odd rows of this header")]
            public Appearance OddRows
			{
				get
				{
					return _oddRows;
				}
				set
				{
					_oddRows.Update(value);
				}
			}

            /// <summary>
            /// Gets or sets row font
            /// </summary>
            [Description("Font to paint rows of this header")]
            public Font RowFont
			{
				get
				{
					return _rowFont;
				}
				set
				{
					// Stored without a repaint, unlike the panel fonts below.
					_rowFont = value;
				}
			}

            /// <summary>
            /// Gets or sets column panel appearance
            /// </summary>
            [Description("Appearance of the column panel and column captions")]
            public Appearance ColumnPanel
			{
				get
				{
					return _columnPanel;
				}
				set
				{
					_columnPanel.Update(value);
				}
			}

            /// <summary>
            /// Gets or sets group panel appearance
            /// </summary>
            [Description("Appearance of the group panel")]
            public Appearance GroupPanel
			{
				get
				{
					return _groupPanel;
				}
				set
				{
					_groupPanel.Update(value);
				}
			}

			/// <summary>
			/// Gets or sets a font to draw text on the group panel
			/// </summary>
			[Description("Font to draw text on the group panel")]
			public Font GroupPanelFont
			{
				get
				{
					// Falls back to the Preferences font when the field is null. The setter never
					// allows null, but the initial value or CopyTo can leave one.
					return _groupPanelFont ?? Preferences.Grid.GroupPanelFont;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					// Repaints only when a different Font instance is given; assigning the current
					// instance again does nothing.
					if (!ReferenceEquals(_groupPanelFont, value))
					{
						_groupPanelFont = value;
						_header.impl.FireAppearanceHeaderChanged();
					}
				}
			}

			/// <summary>
			/// Gets or sets the default font of the column captions
			/// </summary>
			[Description("Font of text in column captions. This font can be redefined for each column")]
			public Font ColumnCaptionFont
			{
				get
				{
					return _columnCaptionFont ?? Preferences.Grid.ColumnCaptionFont;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					// Same rule as GroupPanelFont: null throws, a new instance repaints the header
					// band, and the current instance is ignored.
					if (!ReferenceEquals(_columnCaptionFont, value))
					{
						_columnCaptionFont = value;
						_header.impl.FireAppearanceHeaderChanged();
					}
				}
			}

			/// <summary>
			/// Gets or sets alignment of text on the group panel
			/// </summary>
			[Description("Alignment of text in the group panel")]
			public ContentAlignment GroupPanelTextAlignment
			{
				get
				{
					return _groupPanelTextAlignment;
				}
				set
				{
					// Alignment is a value, so equality rather than identity decides whether to
					// repaint.
					if (!Equals(_groupPanelTextAlignment, value))
					{
						_groupPanelTextAlignment = value;
						_header.impl.FireAppearanceHeaderChanged();
					}
				}
			}

            #endregion public props

            #region internal

            /// <summary>
            /// Called from Impl.Grid's setter. An attached header inherits from the grid's
            /// appearances and a detached one from the Preferences defaults.
            /// </summary>
            internal void Initialize(Grid grid)
			{
				if (grid != null)
				{
					_evenRows.BaseAppearance = grid.Appearance.EvenRows;
					_oddRows.BaseAppearance = grid.Appearance.OddRows;
					_groupPanel.BaseAppearance = grid.Appearance.GroupPanel;
					_columnPanel.BaseAppearance = grid.Appearance.ColumnPanel;
				}
				else
				{
					_evenRows.BaseAppearance = Preferences.Grid.EvenRowsAppearance;
					_oddRows.BaseAppearance = Preferences.Grid.OddRowsAppearance;
					_columnPanel.BaseAppearance = Preferences.Grid.ColumnPanelAppearance;
					_groupPanel.BaseAppearance = Preferences.Grid.GroupPanelAppearance;
				}
			}

			#region property

			/// <summary>
			/// Compared with the grid's appearance when attached and with Preferences otherwise, so
			/// the same settings may count as customized in one case and not in the other.
			/// </summary>
			internal bool ShouldSerializeEvenRows()
			{
				return (_header.Grid != null && !Equals(_header.Grid.Appearance.EvenRows, EvenRows)) ||
					(_header.Grid == null && !Equals(Preferences.Grid.EvenRowsAppearance, EvenRows));
			}

			internal bool ShouldSerializeOddRows()
			{
				return (_header.Grid != null && !Equals(_header.Grid.Appearance.OddRows, OddRows)) ||
					(_header.Grid == null && !Equals(Preferences.Grid.OddRowsAppearance, OddRows));
			}

			internal bool ShouldSerializeGroupPanel()
			{
				return (_header.Grid != null && !Equals(_header.Grid.Appearance.GroupPanel, GroupPanel)) ||
					(_header.Grid == null && !Equals(Preferences.Grid.GroupPanelAppearance, GroupPanel));
			}

			internal bool ShouldSerializeColumnPanel()
			{
				return (_header.Grid != null && !Equals(_header.Grid.Appearance.ColumnPanel, ColumnPanel)) ||
					(_header.Grid == null && !Equals(Preferences.Grid.ColumnPanelAppearance, ColumnPanel));
			}
			
			/// <summary>
			/// Any row font at all counts as set, because the default is null.
			/// </summary>
			internal bool ShouldSerializeRowFont()
			{
				return _rowFont != null;
			}

			/// <summary>
			/// Checks identity, not equality, so an equal but separately created Font still counts
			/// as changed and is written out.
			/// </summary>
			internal bool ShouldSerializeColumnCaptionFont()
			{
				return !ReferenceEquals(Preferences.Grid.ColumnCaptionFont, this.ColumnCaptionFont);
			}

			internal bool ShouldSerializeGroupPanelFont()
			{
				return !ReferenceEquals(Preferences.Grid.GroupPanelFont, this.GroupPanelFont);
			}

			/// <summary>
			/// Alignment is compared by value.
			/// </summary>
			internal bool ShouldSerializeGroupPanelTextAlignment()
			{
				return !Equals(Preferences.Grid.GroupPanelTextAlignment, this.GroupPanelTextAlignment);
			}

            #endregion property

            #region methods

            /// <summary>
            /// Caption font, row font, group panel font and alignment are copied as field values
            /// without a repaint. The four proxies are copied through Update only when their
            /// SetterCalled flag is true.
            /// </summary>
            internal void CopyTo(HeaderAppearance appearance)
			{
				appearance._columnCaptionFont = _columnCaptionFont;
				if (_columnPanel.SetterCalled)
				{
					appearance._columnPanel.Update(this._columnPanel);
				}
				if (_groupPanel.SetterCalled)
				{
					appearance._groupPanel.Update(_groupPanel);
				}
				if (_evenRows.SetterCalled)
				{
					appearance._evenRows.Update(_evenRows);
				}
				if (_oddRows.SetterCalled)
				{
					appearance._oddRows.Update(_oddRows);
				}
				appearance._rowFont = _rowFont;
				appearance._groupPanelFont = _groupPanelFont;
				appearance._groupPanelTextAlignment = _groupPanelTextAlignment;
			}

            #endregion methods

            #endregion internal

        }

        #endregion class HeaderAppearance

        #region class Impl

		/// <summary>
		/// Holds all header state and does the real work for Header: the columns, the derived
		/// lists, the layout cache, sort batching and filters. Each structural change bumps
		/// _version, which FixedColumnCollection's enumerator checks.
		/// </summary>
		internal sealed class Impl
		{
			internal readonly HeaderAppearance appearance;

			#region private fields

			readonly Header header;
			private bool _autoGenerated = false;

			private bool _canResizeColumns = true;

			private int _columnPanelHeight = Preferences.Grid.ColumnPanelHeight;

			private bool _groupingEnabled = false;

			private int _fixedColumnCount = 0;

			// the currently focused column
			private Column _focusedColumn = null;

			private Grid _grid = null;
			private int _groupPanelHeight = Preferences.Grid.GroupPanelHeight;

			private HeaderCollection _headerCollection = null;

			private int _headerLevel = 0;

			private IScrollManager _scrollManager;
			private ColumnScrollType _scrollType = ColumnScrollType.Optimized;
			/// <summary>
			/// _sortRequest counts open BeginSort calls, and _sortChanged remembers a change
			/// reported while any of them is open.
			/// </summary>
			private bool _sortChanged = false;
			private int _sortRequest = 0;

			/// <summary>
			/// Built from sortedColumns by RebuildSort and replaced by a new list each time.
			/// </summary>
			private IList<Cysavan.Net.Internal.SortInfo> _sort = new List<Cysavan.Net.Internal.SortInfo>();

			private VerticalSpacing _spacing = null;

			/// <summary>
			/// Bumped on each structural change; enumerators compare it to detect changes made
			/// during a loop.
			/// </summary>
			private int _version = 0;
			internal ColumnCollection columnCollection;
			private bool _visible = true;
			private bool _configurable = true;
			/// <summary>
			/// Width in pixels available to the columns, set from outside; while it is zero no
			/// layout is computed.
			/// </summary>
			private int _visibleWidth = 0;
			private ColumnStretchMode _stretchMode = ColumnStretchMode.None;
            
			/// <summary>
			/// Callback for panel appearance and spacing changes; repaints the header band.
			/// </summary>
			internal void FireAppearanceHeaderChanged()
			{
				header.Invalidate();
			}

			/// <summary>
			/// Callback for row appearance changes; repaints the rows that use this header.
			/// </summary>
			internal void FireAppearanceRowsChanged()
			{
				header.InvalidateRows();
			}

			internal Appearance GetFinalEvenAppearance()
			{
				// The theme's appearance wins only when the header is attached to a themed grid
				// and its own setting is not customized, so a header with its own setting keeps it
				// even under a theme. The odd row and group panel variants below follow the same
				// rule.
				if (_grid == null ||
					_grid.Theme == null ||
					appearance.ShouldSerializeEvenRows())
				{
					return appearance.EvenRows;
				}
				return _grid.Theme.Renderer.GridRenderer.Appearance.EvenRow;
			}

			internal Appearance GetFinalOddAppearance()
			{
				if (_grid == null ||
					_grid.Theme == null ||
					appearance.ShouldSerializeOddRows())
				{
					return appearance.OddRows;
				}
				return _grid.Theme.Renderer.GridRenderer.Appearance.OddRow;
			}

			internal Appearance GetFinalGroupPanelAppearance()
			{
				if (_grid == null ||
					_grid.Theme == null ||
					appearance.ShouldSerializeGroupPanel())
				{
					return appearance.GroupPanel;
				}
				return _grid.Theme.Renderer.GridRenderer.Appearance.GroupPanel;
			}

            #endregion private fields

            #region readonly fields

            /// <summary>
            /// All columns in the order they were added; Add and Remove keep each Column.Index
            /// equal to its position in this list.
            /// </summary>
            internal readonly IList<Column> allColumns = new List<Column>();
			/// <summary>
			/// Maps ids to columns, kept in step with allColumns; Add uses it to keep ids unique.
			/// </summary>
			internal readonly IDictionary<string, Column> dicoColumns = new Dictionary<string, Column>();
			private readonly IList<Column> groupedColumns = new List<Column>();

			/// <summary>
			/// Horizontal hit spans in ascending position order, rebuilt by RebuildXCache and
			/// searched by HitTest.
			/// </summary>
			private readonly List<HitPosition> hitPositions = new List<HitPosition>();

			// sorted columns
			private readonly IList<Column> sortedColumns = new List<Column>();
			/// <summary>
			/// virtualBounds1 holds each column's unclipped x and width after scrolling.
			/// visibleBounds1 holds the part actually on screen, clipped to the fixed area and the
			/// visible width.
			/// </summary>
			private readonly Dictionary<Column, XVector> virtualBounds1 = new Dictionary<Column, XVector>();
			private readonly Dictionary<Column, XVector> visibleBounds1 = new Dictionary<Column, XVector>();

			/// <summary>
			/// Visible columns in left-to-right order; the first FixedColumnCount of them are the
			/// fixed columns.
			/// </summary>
			private readonly IList<Column> _visibleColumns = new List<Column>();

            #endregion readonly fields

            #region private structs

            /// <summary>
            /// One span of the hit strip: the column covers Width pixels starting at Position.
            /// </summary>
            private struct HitPosition
			{
                private readonly Column column;
				private readonly int position;
				private readonly int width;

				#region ctro

				public HitPosition(int position, int width, Column column)
				{
					this.position = position;
					this.width = width;
					this.column = column;
				}

				#endregion ctro

				#region public props

				public int Position
				{
					get
					{
						return position;
					}
				}

				public int Width
				{
					get
					{
						return width;
					}
				}

				public Column Column
				{
					get
					{
						return column;
					}
				}

				#endregion public props

				#region debug purposes only

				public override string ToString()
				{
					return string.Format("X={0}, Column {1}", position, column);
				}

				#endregion debug purposes only
			}

			/// <summary>
			/// Comparer for List.BinarySearch that ignores its second argument and checks the span
			/// in the first against its own position. A span wholly to the right returns 1, one
			/// wholly to the left returns -1, and a containing span returns 0.
			/// </summary>
			private struct HitPositionFinder : IComparer<HitPosition>
			{
				private readonly int position;

				public HitPositionFinder(int position)
				{
					this.position = position;
				}

				#region IComparer<HitPosition> Members

				public int Compare(HitPosition x, HitPosition y)
				{
					if (position < x.Position)
					{
						return 1;
					}
					// A span covers Position up to but not including Position plus Width, so for a
					// span at 50 with width 30, position 80 already falls in the next span.
					if (position >= x.Position + x.Width)
					{
						return -1;
					}
					return 0;
				}

                #endregion IComparer<HitPosition> Members
            }

            #endregion private structs

            #region internal ctro

            /// <summary>
            /// The column collection and the appearance take the owning header; the combined filter
            /// reports its updates to OnHeaderFilterChanged.
            /// </summary>
            internal Impl(Header header)
			{
				this.header = header;

				this.columnCollection = new ColumnCollection(header);

				this.appearance = new HeaderAppearance(header, this);

				this.filter = new ColumnFilter(this.OnHeaderFilterChanged);
			}

			#endregion internal ctro

			#region public props

			public int FixedColumnCount
			{
				get
				{
					return _fixedColumnCount;
				}
				set
				{
					// A change bumps the version, re-lays out and repaints. Values above the
					// number of visible columns are stored as given, and the layout loops and
					// fixed column views stop at the visible count.
					if (_fixedColumnCount != value)
					{
						_version++;
						_fixedColumnCount = value;
						RebuildXCache();
						header.Invalidate();
						header.InvalidateRows();
					}
				}
			}

			public HeaderCollection HeaderCollection
			{
				get
				{
					return _headerCollection;
				}
				set
				{
					_headerCollection = value;
				}
			}

			public int ColumnPanelHeight
			{
				get
				{
					return _columnPanelHeight;
				}
				set
				{
					// The grid is notified and the header repainted only on a real change and only
					// while attached.
					if (_columnPanelHeight != value)
					{
						_columnPanelHeight = value;
						if (_grid != null)
						{
							_grid.impl.FireHeaderHeightChanged(header);
							header.Invalidate();
							header.InvalidateRows();
						}
					}
				}
			}

			public int GroupPanelHeight
			{
				get
				{
					return _groupPanelHeight;
				}
				set
				{
					if (_groupPanelHeight != value)
					{
						_groupPanelHeight = value;
						// The whole grid is repainted here, not only the header band.
						if (_grid != null)
						{
							_grid.impl.FireHeaderHeightChanged(header);
							_grid.Invalidate();
						}
					}
				}
			}

			public VerticalSpacing Spacing
			{
				get
				{
					// Created lazily, and the subscription made here lasts as long as the spacing
					// object.
					if (null == _spacing)
					{
						_spacing = new VerticalSpacing();
						_spacing.SpacingChanged += (sender, args) => this.FireAppearanceHeaderChanged();
					}
					return _spacing;
				}
			}

			public bool Visible
			{
				get
				{
					return _visible;
				}
				set
				{
					// The attached grid is told twice: first that visibility changed, then to
					// update its layout.
					if (_visible != value)
					{
						_visible = value;
						if (_grid != null)
						{
							_grid.impl.FireHeaderVisibilityChanged(header);
						}
						if (_grid != null)
						{
							_grid.impl.GridLayout.Update();
						}
					}
				}
			}

			public bool GroupingEnabled
			{
				get
				{
					return _groupingEnabled;
				}
				set
				{
					if (_groupingEnabled != value)
					{
						_groupingEnabled = value;
						if (_grid != null)
						{
							_grid.impl.FireHeaderHeightChanged(header);
							_grid.impl.GridLayout.Update();
						}
					}
				}
			}

			public Grid Grid
			{
				get
				{
					return _grid;
				}
				set
				{
					_grid = value;
					// When the new grid has sorting disabled, every column's direction is reset
					// inside one BeginSort/EndSort pair, so sort changes reported meanwhile are
					// delivered at most once. A null grid skips the reset, but Initialize still
					// moves the appearance bases back to Preferences.
					if (_grid != null && !_grid.Sort.Enabled)
					{
						// reset sorting
						this.BeginSort();

						foreach (Column column in allColumns)
						{
							column.SortDirection = SortDirection.Undefined;
						}

						this.EndSort();
					}
					appearance.Initialize(_grid);
				}
			}

			public int Version
			{
				get
				{
					return _version;
				}
			}

			public IList<Column> GroupedColumns
			{
				get
				{
					return groupedColumns;
				}
			}

			public IList<Column> SortedColumns
			{
				get
				{
					return sortedColumns;
				}
			}

			public IList<Column> AllColumns
			{
				get
				{
					return allColumns;
				}
			}

			public IList<Column> VisibleColumns
			{
				get
				{
					return _visibleColumns;
				}
			}

			public IList<Cysavan.Net.Internal.SortInfo> Sort
			{
				get
				{
					return _sort;
				}
			}

			public ColumnScrollType ScrollType
			{
				get { return _scrollType; }
				set
				{
					if (!_scrollType.Equals(value))
					{
						_scrollType = value;
						RebuildXCache();
						header.Invalidate();
						header.InvalidateRows();
					}
				}
			}

			public ColumnStretchMode StretchMode
			{
				get { return _stretchMode; }
				set
				{
					if (!_stretchMode.Equals(value))
					{
						_stretchMode = value;
						RebuildXCache();
						header.Invalidate();
						header.InvalidateRows();
					}
				}
			}

			public bool AutoGenerated
			{
				get
				{
					return _autoGenerated;
				}
				set
				{
					_autoGenerated = value;
				}
			}

			public int HeaderLevel
			{
				get
				{
					return _headerLevel;
				}
				set
				{
					// The level field is not written here; the collection's MoveHeader handles the
					// move, and without a collection the assignment has no effect. UpdateLevel is
					// what writes the field.
					if (_headerLevel != value && _headerCollection != null)
					{
						_headerCollection.impl.MoveHeader(header, value);
					}
				}
			}

			internal bool Configurable
			{
				get
				{
					return _configurable;
				}
				set
				{
					_configurable = value;
				}
			}

			internal Column FocusedColumn
			{
				get
				{
					return _focusedColumn;
				}
				set
				{
					// A hidden column can't take focus: a non-visible value clears focus instead,
					// and either way SetFocusedColumn repaints the affected cells.
					if (!ReferenceEquals(_focusedColumn, value))
					{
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
					return _canResizeColumns;
				}
				set
				{
					_canResizeColumns = value;
				}
			}

			#endregion public props

			/// <summary>
			/// Asks the owning header collection to recompute the horizontal scroll range; a
			/// standalone header does nothing.
			/// </summary>
			internal void FireRebuildScroll()
			{
				if (_headerCollection != null)
				{
					_headerCollection.impl.UpdateHorizontalScroll();
				}
			}

			public IScrollManager ScrollManager
			{
				get
				{
					return _scrollManager;
				}
				set
				{
					// The handler moves from the old scroll manager to the new one, so only the
					// current manager's scroll events rebuild the layout.
					if (!ReferenceEquals(_scrollManager, value))
					{
						if (_scrollManager != null)
						{
							_scrollManager.HorizontalScrollChanged -= OnHorizontalScrollChanged;
						}
						_scrollManager = value;
						if (_scrollManager != null)
						{
							_scrollManager.HorizontalScrollChanged += OnHorizontalScrollChanged;
						}
						RebuildXCache();
					}
				}
			}

			public int VisibleWidth
			{
				get
				{
					return _visibleWidth;
				}
				set
				{
					// Rows are repainted only in stretch mode, where column widths depend on the
					// visible width; in None mode only the header band is repainted.
					if (_visibleWidth != value)
					{
						_visibleWidth = value;
						RebuildXCache();
						header.Invalidate();
						if (!ColumnStretchMode.None.Equals(StretchMode))
						{
							header.InvalidateRows();
						}
					}
				}
			}

			/// <summary>
			/// index is the wanted visible position, with -1 meaning append; it is ignored for a
			/// hidden column.
			/// </summary>
			public void Add(Column column, int index)
			{
				// The duplicate check runs before the version or any list is touched.
				if (dicoColumns.ContainsKey(column.Id))
				{
					ExceptionManager.Throw(ErrorExceptionType.ColumnAlreadyInserted);
				}

				_version++;
				dicoColumns.Add(column.Id, column);
				allColumns.Add(column);
				// The column learns its header and its Index, equal to its position in allColumns,
				// before the derived lists are updated.
				column.impl.Header = header;
				column.impl.Index = allColumns.Count - 1;
				UpdateVisible(column, column.Visible, index);
				// A grouped column goes to the end of the group order. Sort state is always passed
				// on, and an Undefined direction just sets the column's sort level to -1.
				if (column.Grouped)
				{
					UpdateGrouping(column, column.Grouped, -1);
				}
				UpdateSortedColumns(column, column.SortDirection, column.SortLevel);

				// Layout is rebuilt after the lists are final; then the header and rows are
				// repainted and the scroll range is updated.
				RebuildXCache();
				
				header.Invalidate();
				header.InvalidateRows();
				FireRebuildScroll();

				// The combined filter is rebuilt only when the new column brings its own filter.
				if (column.Filter != null)
				{
					RebuildFilter();
				}

				if (_grid != null)
				{
					_grid.impl.FireColumnAdded(column);
				}
			}

			public bool Remove(Column column)
			{
				// The lookup replaces column with the instance stored under that Id, so everything
				// below works on the header's own column even when the caller passed another
				// object with the same Id.
				if (!dicoColumns.TryGetValue(column.Id, out column))
				{
					return false;
				}

				// Remembers whether the column took part in sorting, so that after removal the
				// sort list is rebuilt and the sort change reported.
				bool _suppressSortNotification = !SortDirection.Undefined.Equals(column.SortDirection);

				if (_grid != null)
				{
					// Removing is reported before any state changes, and Removed only after the
					// lists and layout are updated.
					_grid.impl.FireColumnRemoving(column);
				}
				_version++;
				column.impl.Header = null;
				dicoColumns.Remove(column.Id);
				allColumns.Remove(column);
				// Later columns move down by one to close the gap; with columns at 0, 1, 2, 3 and
				// column 1 removed, the old 2 and 3 become 1 and 2.
				foreach (Column v in allColumns)
				{
					if (v.Index > column.impl.Index)
					{
						v.impl.Index = v.Index - 1;
					}
				}
				column.impl.Index = -1;

				// Focus on the removed column is cleared first, through SetFocusedColumn, so its
				// cell is repainted.
				if (Equals(column, _focusedColumn))
				{
					this.SetFocusedColumn(null);
				}

				int tempFocus = _focusedColumn != null ? _focusedColumn.Index : -1;
				_visibleColumns.Remove(column);
				// Each derived list is compacted and renumbered from 0, so visible, group and sort
				// positions stay contiguous.
				for (int j = 0; j < _visibleColumns.Count; j++)
				{
					_visibleColumns[j].impl.UpdateVisibleIndex(j);
				}
				groupedColumns.Remove(column);
				for (int j = 0; j < groupedColumns.Count; j++)
				{
					groupedColumns[j].impl.UpdateGroupIndex(j);
				}
				sortedColumns.Remove(column);
				for (int j = 0; j < sortedColumns.Count; j++)
				{
					sortedColumns[j].impl.UpdateSortLevel(j, sortedColumns[j].SortDirection);
				}


				this.RebuildXCache();

				if (tempFocus >= 0 && _focusedColumn.Index != tempFocus)
				{
					NotifyFocusedColumnChanged();
				}
				if (_suppressSortNotification)
				{
					RebuildSort();
					NotifySortChanged();
				}
				if (_grid != null)
				{
					_grid.impl.FireColumnRemoved(column);
				}

				header.Invalidate();
				header.InvalidateRows();
				header.impl.FireRebuildScroll();
				if (column.Filter != null)
				{
					RebuildFilter();
				}
				return true;
			}

			/// <summary>
			/// Every column is detached and its Index set to -1 before the lists are emptied.
			/// </summary>
			public void ClearColumns()
            {
				_version++;

                foreach (Column column in allColumns)
                {
                    column.impl.Header = null;
                    column.impl.Index = -1;
                }

                this.allColumns.Clear();
                this.dicoColumns.Clear();
                this.groupedColumns.Clear();
                this.sortedColumns.Clear();
                this._visibleColumns.Clear();
                this.SetFocusedColumn(null);
                this.RebuildXCache();
                this.header.Invalidate();
                this.header.InvalidateRows();
                this.header.impl.FireRebuildScroll();
                // With no columns left, RebuildFilter sets the combined filter to null, which
                // raises FilterUpdated only if a filter was set before.
                RebuildFilter();
            }

            /// <summary>
            /// Moves a column within, into or out of the group order. index is the target position,
            /// and out-of-range values, -1 included, append.
            /// </summary>
            public void UpdateGrouping(Column column, bool grouped, int index)
            {
                this._version++;

                // Any existing entry is removed first, so a column never appears twice; grouped A,
                // B, C with C moved to 0 gives C, A, B with group indexes 0, 1, 2.
                for (int i = 0; i < this.groupedColumns.Count; i++)
                {
                    if (this.groupedColumns[i].Equals(column))
                    {
                        this.groupedColumns.RemoveAt(i);
                        break;
                    }
                }

                if (grouped)
                {
                    if (index >= 0 && index <= groupedColumns.Count)
                    {
                        this.groupedColumns.Insert(index, column);
                    }
                    else
					{
						this.groupedColumns.Add(column);
					}
                }
                else
                {
                    // An ungrouped column gets group index -1, and the remaining ones are
                    // renumbered below.
                    column.impl.UpdateGroupIndex(-1);
                }
                for (int i = 0; i < groupedColumns.Count; i++)
                {
                    groupedColumns[i].impl.UpdateGroupIndex(i);
                }
                if (_grid != null)
                {
                    _grid.impl.FireGroupingChanged(header);
                }
                this.header.Invalidate();
                this.header.InvalidateRows();
                this.header.impl.FireRebuildScroll();
            }

            public void ClearGroups()
            {
                this._version++;

                // The grid hears of the change only when something was grouped, but the header is
                // repainted either way.
                bool mustUpdate = this.groupedColumns.Count > 0;

                this.groupedColumns.Clear();
                foreach (Column column in allColumns)
                {
                    column.impl.UpdateGroupIndex(-1);
                }
                if (mustUpdate && _grid != null)
                {
                    _grid.impl.FireGroupingChanged(header);
                }
                this.header.Invalidate();
                this.header.InvalidateRows();
                this.header.impl.FireRebuildScroll();
            }

            /// <summary>
            /// Follows the UpdateGrouping pattern for the visible order and also keeps focus in
            /// order. index is the target visible position, out-of-range values append, and hiding
            /// sets the visible index to -1.
            /// </summary>
            public void UpdateVisible(Column column, bool value, int index)
            {
                this._version++;

				// The focused column's Index is remembered so a change can be reported at the end.
				int tempFocus = _focusedColumn != null ? _focusedColumn.Index : -1;
                for (int i = 0; i < this._visibleColumns.Count; i++)
                {
                    if (this._visibleColumns[i].Equals(column))
                    {
                        this._visibleColumns.RemoveAt(i);
                        break;
                    }
                }
                if (value)
                {
                    if (index >= 0 && index <= _visibleColumns.Count)
                    {
                        this._visibleColumns.Insert(index, column);
                    }
                    else
                    {
                        this._visibleColumns.Add(column);
                    }

                    for (int i = 0; i < _visibleColumns.Count; i++)
                    {
                        _visibleColumns[i].impl.UpdateVisibleIndex(i);
                    }

                }
                else
                {
                    column.impl.UpdateVisibleIndex(-1);
                }
                for (int i = 0; i < _visibleColumns.Count; i++)
                {
                    _visibleColumns[i].impl.UpdateVisibleIndex(i);
                }
                // A column that is now hidden loses focus.
                if (!column.Visible && column.Equals(_focusedColumn))
                {
                    SetFocusedColumn(null);
                }
                RebuildXCache();

				if (tempFocus >= 0 && _focusedColumn != null && _focusedColumn.Index != tempFocus)
				{
					NotifyFocusedColumnChanged();
				}

				header.Invalidate();
                header.InvalidateRows();
                header.impl.FireRebuildScroll();
            }

            /// <summary>
            /// Hides every column at once and clears focus.
            /// </summary>
            public void ClearVisibleColumns()
            {
                this._version++;
                this._visibleColumns.Clear();
                foreach (Column col in this.allColumns)
                {
                    col.impl.UpdateVisibleIndex(-1);
                }

                this.SetFocusedColumn(null);
                this.RebuildXCache();
                this.header.Invalidate();
                this.header.InvalidateRows();
                this.header.impl.FireRebuildScroll();
            }

            /// <summary>
            /// Puts a column at the given sort level with the given direction; out-of-range levels,
            /// -1 included, append, and Undefined removes it. The work runs inside
            /// BeginSort/EndSort, so any sort change reported meanwhile is delivered once at the
            /// end.
            /// </summary>
            public void UpdateSortedColumns(Column column, SortDirection direction, int level)
            {
                this._version++;
                this.BeginSort();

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

                    // Only the moved column takes the new direction; the others are renumbered
                    // with their current directions.
                    for (int i = 0; i < sortedColumns.Count; i++)
                    {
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
                this.EndSort();
            }

            /// <summary>
            /// Clears the sort state of every column, including columns not in the sorted list, in
            /// one batch.
            /// </summary>
            public void ClearSort()
            {
                this._version++;

                this.BeginSort();

                sortedColumns.Clear();
                foreach (Column column in allColumns)
                {
                    column.impl.ClearSort();
                }
                this.RebuildSort();

                this.EndSort();
            }

            /// <summary>
            /// Builds a fresh SortInfo list holding id, Index and direction for each sorted column
            /// in level order, skipping Undefined. Any direction other than Ascending is recorded
            /// as Descending.
            /// </summary>
            public void RebuildSort()
            {
                this._version++;
                IList<Cysavan.Net.Internal.SortInfo> sort = new List<Cysavan.Net.Internal.SortInfo>();
                foreach (Column col in sortedColumns)
                {
                    if (!SortDirection.Undefined.Equals(col.SortDirection))
                    {
                        sort.Add(new Cysavan.Net.Internal.SortInfo(col.Id, col.Index, SortDirection.Ascending.Equals(col.SortDirection) ? SortDirection.Ascending : SortDirection.Descending));
                    }
                }
                // A new list replaces the old one, so a list obtained earlier from Sort is left
                // unchanged.
                this._sort = sort;
            }

            /// <summary>
            /// Writes the level field directly without moving the header; the HeaderLevel setter is
            /// the path that goes through the collection.
            /// </summary>
            public void UpdateLevel(int value)
			{
				if (_headerLevel != value)
				{
					_headerLevel = value;
				}
			}

			public void NotifyFocusedColumnChanged()
			{
			}



			/// <summary>
			/// Sort changes reach the grid only while the header is attached.
			/// </summary>
			private void FireSortChanged()
			{
				if (_grid != null)
				{
					_grid.impl.FireSortChanged();
				}
			}

			#region Bounds

			/// <summary>
			/// Sum of the widths of all visible columns, fixed ones included; widths 100, 150, 150
			/// and 150 give 550.
			/// </summary>
			public int FullColumnWidth
			{
				get
				{
					int width = 0;
					foreach (Column col in _visibleColumns)
					{
						width += col.Width;
					}
					return width;
				}
			}


			/// <summary>
			/// Sum of the fixed column widths, read through FixedColumnCollection, so a fixed count
			/// above the visible count just sums every visible column.
			/// </summary>
			public int FixedColumnWidth
			{
				get
				{
					int width = 0;
					foreach (Column col in header.FixedColumns)
					{
						width += col.Width;
					}
					return width;
				}
			}


			/// <summary>
			/// position is measured in the strip built by RebuildXCache, where scrollable columns
			/// follow the fixed ones with only their visible widths. Negative positions and an
			/// empty strip give null.
			/// </summary>
			public Column HitTest(int position)
			{
				if (position >= 0 && hitPositions.Count > 0)
				{
					// The first element is passed only to fill the signature; HitPositionFinder
					// compares against its own position.
					int where = hitPositions.BinarySearch(this.hitPositions[0],
						new HitPositionFinder(position));

					// With no containing span, the complement gives the next span to the right, so
					// a position past the last span gives null.
					if (where < 0)
					{
						where = ~where;
					}

					if (where < hitPositions.Count)
					{
						return hitPositions[where].Column;
					}
				}

				return null;
			}


			public XVector GetVirtualXVector(Column column)
			{
				XVector vector;
				// PERFORMANCE
				if (virtualBounds1.TryGetValue(column, out vector))
				{
					return vector;
				}
				return null;
			}


			public XVector GetVisibleXVector(Column column)
			{
				XVector vector;
				// PERFORMANCE
				if (visibleBounds1.TryGetValue(column, out vector))
				{
					return vector;
				}
				return null;
			}


			/// <summary>
			/// Recomputes all three caches from scratch. GetVirtualXVector, GetVisibleXVector and
			/// HitTest only read these caches, which is why Impl calls this after changes to the
			/// visible order, fixed count, scroll position, visible width or stretch mode.
			/// </summary>
			public void RebuildXCache()
			{
				virtualBounds1.Clear();
				visibleBounds1.Clear();
				hitPositions.Clear();

				// Without stretching, columns keep their own widths and the scrollable part is
				// shifted left by the scroll offset x.
				if (Equals(ColumnStretchMode.None, _stretchMode))
				{
					// if columns are stretched then calculations are different
					int fullWidth = FullColumnWidth;
					int fixedWidth = FixedColumnWidth;
					// A zero visible width leaves the caches empty, so every lookup returns null
					// until a width is set.
					if (_visibleWidth > 0)
					{
						int x = 0;
						if (_scrollManager != null)
						{
							// currentWidth is the scrollable viewport and columnWidth the
							// scrollable content; with visible width 300, fixed columns 100 wide
							// and scrollable columns 150, 150, 150, they are 200 and 450.
							int currentWidth = _visibleWidth - fixedWidth;
							int columnWidth = fullWidth - fixedWidth;
							if (ColumnScrollType.Optimized.Equals(header.ScrollType))
							{
								// Optimized scrolling clamps the offset so the last column's right
								// edge stops at the viewport edge; a position of 400 becomes 450 -
								// 200 = 250, and content narrower than the viewport is not shifted
								// at all.
								if (columnWidth > currentWidth)
								{
									x = Math.Min(_scrollManager.HorizontalPosition, columnWidth - currentWidth);
								}
							}
							else
							{
								// Other scroll types use the scroll position without clamping.
								x = _scrollManager.HorizontalPosition;
							}
						}

						int totalOffset = 0;
						// create data for fixed columns
						for (int i = 0; i < header.impl.FixedColumnCount && i < header.impl.VisibleColumns.Count; ++i)
						{
							// Fixed columns start at x 0 and don't scroll, so their virtual and
							// visible vectors are the same object and each gets a hit span.
							Column col = header.impl.VisibleColumns[i];
							XVector vector = new XVector(totalOffset, col.Width);
							this.virtualBounds1.Add(col, vector);
							this.visibleBounds1.Add(col, vector);
							this.hitPositions.Add(new HitPosition(totalOffset, col.Width, col));
							totalOffset += col.Width;
						}

						// create data for scrollable columns
						XVector prevVector = null;
						// Scrollable columns start after the fixed ones; only the first is placed
						// from the offset, and the rest chain from the previous unclipped vector.
						for (int i = header.impl.FixedColumnCount; i < header.impl.VisibleColumns.Count; ++i)
						{
							Column col = header.impl.VisibleColumns[i];
							XVector xv;
							if (prevVector != null)
							{
								xv = new XVector(prevVector.X + prevVector.Width, col.Width);
							}
							else
							{
								// With totalOffset 100 and x 250, the first scrollable column of
								// width 150 starts at -150, entirely under the fixed area.
								xv = new XVector(totalOffset - x, col.Width);
							}
							this.virtualBounds1.Add(col, xv);

							// The visible part is clipped on the left to the fixed area and on the
							// right to the visible width, and its width is never negative. The
							// column at -150 gets (100, 0), the next at 0 gets (100, 50), and the
							// one at 150 gets (150, 150).
							int visibleX = Math.Max(fixedWidth, xv.X);
							int visibleRight = xv.X + xv.Width;
							visibleRight = Math.Min(visibleRight, _visibleWidth);
							visibleRight = Math.Max(visibleRight, visibleX);
							XVector visibleVector = new XVector(visibleX, visibleRight - visibleX);
							this.visibleBounds1.Add(col, visibleVector);
							// Fully hidden columns get no hit span, and totalOffset grows by
							// visible widths only, so the spans in the strip are contiguous.
							if (visibleVector.Width > 0)
							{
								hitPositions.Add(new HitPosition(totalOffset, visibleVector.Width, col));
							}
							totalOffset += visibleVector.Width;
							x = totalOffset - x < fixedWidth ? x : 0;
							prevVector = xv;
						}
					}
				}
				else if (_visibleWidth > 0)
				{
					// Stretch mode scales all visible columns to fill the visible width exactly
					// with no scrolling, so virtual and visible vectors are the same.
					IList<Column> columns = header.impl.VisibleColumns;
					int originalWidth = 0;
					foreach (Column column in columns)
					{
						originalWidth += column.Width;
					}
					// ratio is content width over visible width; it is zero with no columns or
					// only zero-width ones, and then the caches stay empty.
					double ratio = (double)originalWidth / (double)_visibleWidth;
					if (ratio > 0)
					{
						int totalOffset = 0;
						for (int i = 0; i < columns.Count - 1; ++i)
						{
							Column col = columns[i];
							// Each column but the last is scaled and truncated; widths 100, 100,
							// 100 in 400 pixels give ratio 0.75 and widths 133 and 133.
							int visibleWidth = (int)(col.Width / ratio);
							XVector visibleVector = new XVector(totalOffset, visibleWidth);
							this.visibleBounds1.Add(col, visibleVector);
							this.virtualBounds1.Add(col, visibleVector);
							this.hitPositions.Add(new HitPosition(totalOffset, visibleWidth, col));
							totalOffset += visibleWidth;
						}
						Column last = columns.Count > 0 ? columns[columns.Count - 1] : null;
						if (last != null)
						{
							// The last column takes what is left, 400 - 266 = 134 here, so
							// truncation never leaves a gap at the right edge.
							int width = _visibleWidth - totalOffset;
							XVector visibleVector = new XVector(totalOffset, width);
							this.visibleBounds1.Add(last, visibleVector);
							this.virtualBounds1.Add(last, visibleVector);
							this.hitPositions.Add(new HitPosition(totalOffset, width, last));
						}
					}
				}
			}

            #endregion Bounds

            #region Focus

            /// <summary>
            /// Switches focus and, in cell focus mode with a focused row, repaints both the old and
            /// the new focused cell.
            /// </summary>
            private void SetFocusedColumn(Column column)
            {
                if (!ReferenceEquals(_focusedColumn, column))
                {
                    // header.FocusedColumn reads _focusedColumn, so this is the column that had
                    // focus before the change.
                    Column prevColumn = header.FocusedColumn;
                    _focusedColumn = column;
                    if (_grid != null && FocusMode.Cell.Equals(_grid.FocusSettings.Mode))
                    {
                        Row row = _grid.FocusedRow;
                        if (row != null)
                        {
                            if (prevColumn != null)
                            {
                                row[prevColumn].Invalidate();
                            }

                            if (_focusedColumn != null)
                            {
                                row[_focusedColumn].Invalidate();
                            }
                        }
                    }
                    NotifyFocusedColumnChanged();
                }
            }

            /// <summary>
            /// Scrolls horizontally just far enough to bring a visible column fully into view;
            /// hidden columns and a header without a scroll manager are left alone.
            /// </summary>
            internal void EnsureColumnVisible(Column column)
            {
                if (column.Visible && _scrollManager != null)
                {
                    XVector visibleVector = GetVisibleXVector(column);
                    XVector virtualVector = GetVirtualXVector(column);
                    // No cached vectors means no layout has been computed, for example while the
                    // visible width is zero.
                    if (visibleVector == null || virtualVector == null)
                    {
                        return;
                    }
                    // The column starts left of where it is shown, hidden under the fixed area or
                    // past the left edge, so the view scrolls back by the hidden amount; virtual x
                    // 0 against visible x 100 scrolls back 100 pixels.
                    if (virtualVector.X < visibleVector.X)
                    {
                        _scrollManager.HorizontalPosition -= visibleVector.X - virtualVector.X;
                    }
                    else
					{
						// The column is not clipped on the left but runs past the right edge, so
						// the view scrolls forward by the overflow; virtual x 250 with width 150
						// in a 300 pixel view scrolls forward 100.
						if (visibleVector.X == virtualVector.X && virtualVector.X + virtualVector.Width > _visibleWidth)
						{
							_scrollManager.HorizontalPosition += virtualVector.X + virtualVector.Width - _visibleWidth;
						}
					}
                }
            }

            #endregion Focus

            #region Sorting

            /// <summary>
            /// Opens a sort batch; calls nest, and each must be matched by EndSort.
            /// </summary>
            public void BeginSort()
            {
                _sortRequest++;
            }

            /// <summary>
            /// Reports a sort change at once when no batch is open; otherwise flags it for the
            /// closing EndSort.
            /// </summary>
            public void NotifySortChanged()
            {
                _sortChanged = true;
                if (_sortRequest == 0)
                {
                    FireSortChanged();
                    _sortChanged = false;
                }
            }

            /// <summary>
            /// Closing the outermost batch fires a single change if one was flagged; inner EndSort
            /// calls only decrement the count.
            /// </summary>
            public void EndSort()
            {
                _sortRequest--;
                if (_sortChanged && _sortRequest == 0)
                {
                    FireSortChanged();
                    _sortChanged = false;
                }
            }

            #endregion Sorting

            #region HeaderColumnCopy

            /// <summary>
            /// This copies settings only, not columns, filters, sort or focus. The spacing values
            /// go into the copy's own spacing object. The copy's version is one higher than
            /// the source's.
            /// </summary>
            internal void CopyTo(Header.Impl impl)
            {
                impl._autoGenerated = this._autoGenerated;
                impl._canResizeColumns = this._canResizeColumns;
                impl._columnPanelHeight = this._columnPanelHeight;
                impl._groupPanelHeight = this._groupPanelHeight;
                impl._groupingEnabled = this._groupingEnabled;
                impl._fixedColumnCount = this._fixedColumnCount;
                impl._headerLevel = this._headerLevel;
                // Spacing is copied only if the source created one; reading impl.Spacing creates
                // the target's spacing object with its repaint subscription.
                if (this._spacing != null)
                {
                    impl.Spacing.Top = this._spacing.Top;
                    impl.Spacing.Bottom = this._spacing.Bottom;
                }
                impl._version = this._version + 1;
                impl._visible = this._visible;
                impl._visibleWidth = this._visibleWidth;
                impl._stretchMode = this._stretchMode;
                impl._scrollType = this._scrollType;
			}

            #endregion  HeaderColumnCopy

            #region Filter


            /// <summary>
            /// Any horizontal scroll rebuilds the layout cache, so the column positions follow the
            /// scroll offset.
            /// </summary>
            private void OnHorizontalScrollChanged(object sender, ScrollChangeEventArgs e)
            {
                RebuildXCache();
            }

			/// <summary>
			/// Passes filters to rows
			/// </summary>
			private readonly ColumnFilter filter;
			/// <summary>
			/// filterRemoving blocks RebuildFilter while FilterRemove clears the columns;
			/// filterEditing records whether the last rebuild met a column being edited.
			/// </summary>
			private bool filterRemoving = false;
			private bool filterEditing = false;

			/// <summary>
			/// Passes filter updates to the owning header collection and repaints the header band;
			/// a header outside a collection ignores them.
			/// </summary>
			private void OnHeaderFilterChanged(object sender, EventArgs args)
			{
				if (_headerCollection != null)
				{
					_headerCollection.impl.FireRebuildFilter(header);

					// needed when a simple filter is set
					this.header.Invalidate();
				}
			}


			/// <summary>
			/// Resets and removes each column filter with rebuilding suspended, then repaints and
			/// rebuilds the now empty combined filter once. FilterRemoved is raised last, so
			/// subscribers already see HasFilter as false.
			/// </summary>
			internal void FilterRemove()
			{
				this.filterRemoving = true;
				for (int i = 0; i < this.AllColumns.Count; i++)
				{
					Column col = this.AllColumns[i];
					if (col.impl.Filter != null)
					{
						col.impl.Filter.ResetFilter();
						col.impl.Filter = null;
					}
				}
				this.filterRemoving = false;
				// needed when a simple filter is set
				this.header.Invalidate();
				this.RebuildFilter();

				this.header.RaiseFilterRemoved();
			}

			/// <summary>
			/// Collects one filter per column. A column being edited contributes its editor when
			/// the editor is an IFilter, else its committed filter. The list becomes the combined
			/// filter, or null when it is empty.
			/// </summary>
			internal void RebuildFilter()
			{
				this.filterEditing = false;
				if (!this.filterRemoving)
				{
					List<IFilter> filters = new List<IFilter>();
					for (int i = 0; i < this.AllColumns.Count; i++)
					{
						Column col = this.AllColumns[i];
						IFilter flt;
						if (col.impl.FilterEditing)
						{
							flt = col.impl.FilterEditor as IFilter;
							flt = flt ?? col.impl.Filter;
							this.filterEditing = true;
						}
						else
						{
							flt = col.impl.Filter;
						}
						if (flt != null)
						{
							filters.Add(flt);
						}
					}
					this.filter.ColumnFilters = filters.Count > 0 ? filters : null;
				}
			}

			public bool FilterEditing
			{
				get
				{
					return this.filterEditing;
				}
			}

			public IFilter Filter
			{
				get
				{
					// The combined filter object is exposed only while it wraps at least one
					// column filter; otherwise this is null.
					return this.filter.ColumnFilters != null && this.filter.ColumnFilters.Count > 0 ? this.filter : null;
				}
			}

			#region class ColumnFilter

			/// <summary>
			/// Combines column filters with OR: a row is filtered out as soon as any one column
			/// filter says so, and with no filters no row is filtered.
			/// </summary>
			private sealed class ColumnFilter : IFilter
			{
				private List<IFilter> columnFilters;

				public ColumnFilter(EventHandler<EventArgs> eventHandler)
				{
					this.FilterUpdated += eventHandler;
				}

				public List<IFilter> ColumnFilters
				{
					get
					{
						return this.columnFilters;
					}
					set
					{
						// Setting null over null raises nothing; any other assignment, even of the
						// same list, raises FilterUpdated.
						if (this.columnFilters != null || value != null)
						{
							this.columnFilters = value;
							if (this.FilterUpdated != null)
							{
								this.FilterUpdated(this, EventArgs.Empty);
							}
						}
					}
				}

				#region IFilter

				public bool IsFiltered(Row row)
				{
					if (this.columnFilters == null)
					{
						return false;
					}

					for (int i = 0; i < this.columnFilters.Count; i++)
					{
						if (this.columnFilters[i].IsFiltered(row))
						{
							return true;
						}
					}
					return false;
				}

				public event EventHandler<EventArgs> FilterUpdated;

				public void ResetFilter()
				{
				}

				#endregion
			}
			#endregion

			#endregion Filter

			#region XVector

			/// <summary>
			/// Immutable horizontal span with start x and width in pixels, in the coordinates
			/// RebuildXCache uses, where 0 is the left edge of the first fixed column.
			/// </summary>
			public sealed class XVector
			{
				private readonly int width;
				private readonly int x;


				public XVector(int x, int width)
				{
					this.x = x;
					this.width = width;
				}


				public int X
				{
					get
					{
						return x;
					}
				}


				public int Width
				{
					get
					{
						return width;
					}
				}

				#region debug purposes only

				public override string ToString()
				{
					return string.Format("X={0}, Width={1}", x, width);
				}

				#endregion debug purposes only
			}

			#endregion XVector
		}

        #endregion class Impl

        /// <summary>
        /// This class represents a collection of fixed columns
        /// </summary>
        public sealed class FixedColumnCollection : System.Collections.Generic.IEnumerable<Column>
        {
			private readonly Header header;
			
			internal FixedColumnCollection(Header header)
            {
                this.header = header;
            }

            #region IEnumerable Members

            /// <summary>
            /// Gets a number of fixed columns in the <see cref="Header"/>
            /// </summary>
            public int Count
            {
                get
                {
					// This is the configured fixed count, which may exceed the number of visible
					// columns; enumeration and the indexer stop at the smaller of the two.
					return header.impl.FixedColumnCount;
				}
				set
				{
					// Setting goes through Impl, which re-lays out and repaints on a change.
					header.impl.FixedColumnCount = value;
				}
			}

            /// <summary>
            /// Gets a fixed column by a given index
            /// </summary>
			public Column this[int index]
            {
                get
                {
					// Fixed columns are the first FixedColumnCount visible columns, so with a
					// fixed count of 2, index 2 gives null.
					if (index < 0 || index >= header.VisibleColumns.Count || index >= header.impl.FixedColumnCount)
                    {
                        return null;
                    }
                    return header.VisibleColumns[index];
                }
            }

            #endregion IEnumerable Members

            #region IEnumerable<Column> Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                //for interface only
                return GetEnumerator();
            }

            /// <summary>
            /// Returns an enumerator that iterates through a collection of <see cref="Column"/> instances.
            /// </summary>
            /// <returns>An enumerator object</returns>
            public System.Collections.Generic.IEnumerator<Column> GetEnumerator()
            {
                // Unlike the other views, this enumerator checks Impl's version and throws if the
                // header changed during the loop.
                return new ColumnEnumerator(header);
            }

			/// <summary>
			/// Removes all the fixed columns in the header.
			/// </summary>
			public void Clear()
			{
				header.impl.FixedColumnCount = 0;
			}

            #endregion IEnumerable<Column> Members

            #region class ColumnEnumerator

            private sealed class ColumnEnumerator : IEnumerator<Column>
            {
                #region private fields

                private readonly Header header;
                /// <summary>
                /// The version at creation; any structural change after that makes MoveNext throw
                /// through ExceptionManager.
                /// </summary>
                private readonly long version;
                private int index;
				private Column current;

                #endregion private fields


                public ColumnEnumerator(Header header)
                {
                    this.header = header;
                    version = header.impl.Version;
                }

                #region IEnumerator<CompositeColumn> Members

                public void Dispose()
                {
                }

                public bool MoveNext()
                {
                    if (version != header.impl.Version)
                    {
                        ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
                    }

                    // Walks visible columns from 0 while the position is below both the visible
                    // count and the fixed count.
                    if ((index < header.impl.VisibleColumns.Count) && (index < header.impl.FixedColumnCount))
                    {
                        current = header.impl.VisibleColumns[index];
                        index++;
                        return true;
                    }

                    current = null;
                    return false;
                }

                public void Reset()
                {
                    index = 0;
                    current = null;
                }

                public Column Current
                {
                    get
                    {
                        return current;
                    }
                }

                #endregion IEnumerator<CompositeColumn> Members

                object System.Collections.IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }
            }

            #endregion class ColumnEnumerator
        }

        /// <summary>
        /// This class represents a collection of grouped columns
        /// </summary>
        public sealed class GroupedColumnCollection : System.Collections.Generic.IEnumerable<Column>
        {
			private readonly Header header;
			
			internal GroupedColumnCollection(Header header)
            {
                this.header = header;
            }

            #region IEnumerable Members

            /// <summary>
            /// Gets a number of grouped columns in the <see cref="Header"/>
            /// </summary>
            public int Count
            {
                get
                {
					return header.impl.GroupedColumns.Count;
				}
			}

            /// <summary>
            /// Gets a grouped column by a given index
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

            #endregion IEnumerable Members

            #region IEnumerable<Column> Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                //for interface only
                return GetEnumerator();
            }

            public System.Collections.Generic.IEnumerator<Column> GetEnumerator()
			{
				// Enumerates Impl's list directly, so changing the grouping during the loop makes
				// the List enumerator throw.
				return header.impl.GroupedColumns.GetEnumerator();
			}

			/// <summary>
			/// Removes all the grouped columns in the header.
			/// </summary>
			public void Clear()
			{
				// Ungroups every column in one step; the grid hears of it only if something was
				// grouped.
				header.impl.ClearGroups();
			}

            #endregion IEnumerable<Column> Members
        }

        /// <summary>
        /// This class represents a collection of sorted columns
        /// </summary>
        public sealed class SortedColumnCollection : System.Collections.Generic.IEnumerable<Column>
        {
			private readonly Header header;
			
			internal SortedColumnCollection(Header header)
            {
                this.header = header;
            }

            #region IEnumerable Members

            /// <summary>
            /// Gets a number of sorted columns in the <see cref="Header"/>
            /// </summary>
            public int Count
            {
                get
                {
					return header.impl.SortedColumns.Count;
				}
            }

            /// <summary>
            /// Gets a sorted column by a given index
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
			/// Removes all the sorted columns in the header.
			/// </summary>
			public void Clear()
			{
				// Clears every column's sort inside one sort batch.
				header.impl.ClearSort();
			}
			
			#endregion IEnumerable Members

			#region IEnumerable<Column> Members

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                //for interface only
                return GetEnumerator();
            }

            public System.Collections.Generic.IEnumerator<Column> GetEnumerator()
			{
				// Wraps the list enumerator in the struct below, which reads Current lazily.
				return new Enumerator(header);
			}

            #endregion IEnumerable<Column> Members

            #region Enumerator

            private struct Enumerator : IEnumerator<Column>
            {
				private readonly System.Collections.Generic.IEnumerator<Column> enumerator;
				private Column current;

				public Enumerator(Header header)
				{
					// Assigning a default instance first sets every field, as C# requires of a
					// struct constructor, before the inner enumerator is stored.
					this = new Enumerator();
					enumerator = header.impl.SortedColumns.GetEnumerator();
				}

				#region IEnumerator<SortedColumn> Members

				public void Dispose()
				{
					current = null;
					enumerator.Dispose();
				}

				public bool MoveNext()
				{
					// current is cleared and read again from the inner enumerator on the next
					// Current access.
					current = null;
					return enumerator.MoveNext();
				}

				public void Reset()
				{
					current = null;
					enumerator.Reset();
				}

				public Column Current
				{
					get
					{
						// Reads the inner enumerator once per position and caches the result until
						// the next move.
						if (current == null)
						{
							current = enumerator.Current;
						}
						return current;
					}
                }

                #endregion IEnumerator<SortedColumn> Members

                object System.Collections.IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }
            }

            #endregion Enumerator
        }

        /// <summary>
        /// This class represents a collection of visible columns
        /// </summary>
        public sealed class VisibleColumnCollection : System.Collections.Generic.IEnumerable<Column>
        {
			private readonly Header header;
			
			internal VisibleColumnCollection(Header header)
            {
                this.header = header;
            }

            #region IEnumerable Members

            /// <summary>
            /// Gets a number of visible columns in the <see cref="Header"/>
            /// </summary>
            public int Count
            {
                get
                {
					return header.impl.VisibleColumns.Count;
				}
			}

            /// <summary>
            /// Gets a visible column by a given index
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

            #endregion IEnumerable Members

            #region IEnumerable<Column> Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                //for interface only
                return GetEnumerator();
            }

            public System.Collections.Generic.IEnumerator<Column> GetEnumerator()
			{
				// Enumerates Impl's list directly, so a visibility change during the loop makes
				// the List enumerator throw.
				return header.impl.VisibleColumns.GetEnumerator();
			}

			/// <summary>
			/// Removes all the visible columns in the header.
			/// </summary>
			public void Clear()
			{
				// Hides every column and clears focus.
				header.impl.ClearVisibleColumns();
			}

            #endregion IEnumerable<Column> Members
        }

        #region class ColumnCollection

        /// <summary>
        /// This class represents a collection of columns
        /// </summary>
        public sealed class ColumnCollection : System.Collections.ICollection
        {
			private readonly Header header;
			
			internal ColumnCollection(Header header)
            {
                this.header = header;
            }

            #region IEnumerable Members

            /// <summary>
            /// Gets a number of all the columns in the <see cref="Header"/>
            /// </summary>
            public int Count
            {
                get
                {
					return header.impl.allColumns.Count;
				}
			}

            /// <summary>
            /// Gets a column by a given index
            /// </summary>
            public Column this[int index]
			{
				get
				{
					// No range check here: an index outside 0 to Count - 1 makes the list throw
					// ArgumentOutOfRangeException, unlike Header's int indexer, which returns
					// null.
					return header.impl.allColumns[index];
				}
			}

            #endregion IEnumerable Members

            #region IEnumerable<Column> Members

            /// <summary>
            /// Returns an enumerator that iterates through a collection of <see cref="Column"/> instances.
            /// </summary>
            /// <returns>An enumerator object</returns>
            public IEnumerator GetEnumerator()
            {
				// Non-generic enumeration over all columns in Index order.
				return header.impl.allColumns.GetEnumerator();
			}

			/// <summary>
			/// Copies all the columns in this collection to a Array,
			/// starting at a particular Array index.
			/// </summary>
			public void CopyTo(Array array, int index)
			{
				// Columns are written one by one with SetValue starting at index, so the array
				// must accept Column and have Count free slots from index on.
				for (int i = 0; i < Count; i++)
				{
					array.SetValue(header.impl.allColumns[i], index + i);
				}
			}

			/// <summary>
			/// Gets an object that could be used to synchronize threads
			/// </summary>
			public object SyncRoot
			{
				get
				{
					// Returns this collection, which is the single instance the header hands out
					// from Columns.
					return this;
				}
			}

			/// <summary>
			/// Gets a value indicating whether this collection is synchronized, always returns false
			/// </summary>
			public bool IsSynchronized
			{
				get
				{
					return false;
				}
			}

			#endregion IEnumerable<Column> Members

			#region properties

			/// <summary>
			/// Adds given <see cref="Column"/>
			/// </summary>
			/// <param name="column">a column to be added</param>
			public void Add(Column column)
			{
				// Forwards to Header.Add, so null and duplicate ids are rejected the same way.
				header.Add(column);
			}


			/// <summary>
			/// Clears all the columns
			/// </summary>
			public void Clear()
			{
				header.Clear();
			}

            #endregion #region properties
        }
        #endregion class ColumnCollection
    }
}
#endregion
