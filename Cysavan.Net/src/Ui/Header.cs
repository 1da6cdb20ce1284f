using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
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
  /// <summary>
  /// Represents a header in the grid control
  /// </summary>
  public sealed class Header : IEnumerable, IEnumerable<Column>, ICloneable
  {
    internal readonly Impl _impl;

    /// <summary>
    /// Creates new Header
    /// </summary>
    public Header()
    {
      _impl = new Impl(this);
    }

    #region Serialization

    /// <summary>
    /// Gets or sets storage for serialization
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public HeaderSerializationState SerializationState
    {
      get { return new HeaderSerializationState(this); }
      set
      {
        if (value != null)
        {
          Clear();
          var unsortedInfo = new List<SerializationIndexInfo>();
          var groupedInfo = new List<SerializationIndexInfo>();
          var sortInfo = new List<SerializationSortInfo>();
          var visibleInfo = new List<SerializationIndexInfo>();

          foreach (Column.ColumnSerializationState columnState in value.ColumnStates)
          {
            var column = new Column(columnState.Id, columnState.Name, columnState.Width);
            column.SerializationState = columnState;
            unsortedInfo.Add(new SerializationIndexInfo(columnState.Index, column));
            if (columnState.GroupIndex >= 0)
            {
              groupedInfo.Add(new SerializationIndexInfo(columnState.GroupIndex, column));
            }

            if (columnState.SortLevel >= 0)
            {
              sortInfo.Add(new SerializationSortInfo(columnState.SortLevel, columnState.SortDirection, column));
            }

            if (columnState.VisibleIndex >= 0)
            {
              visibleInfo.Add(new SerializationIndexInfo(columnState.VisibleIndex, column));
            }
          }

          unsortedInfo.Sort((x, y) => x.Id.CompareTo(y.Id));
          groupedInfo.Sort((x, y) => x.Id.CompareTo(y.Id));
          sortInfo.Sort((x, y) => x.Id.CompareTo(y.Id));
          visibleInfo.Sort((x, y) => x.Id.CompareTo(y.Id));

          foreach (SerializationIndexInfo columnInfo in unsortedInfo)
          {
            Add(columnInfo.Column);
          }


          foreach (SerializationIndexInfo info in visibleInfo)
          {
            info.Column.VisibleIndex = info.Id;
          }


          foreach (SerializationSortInfo info in sortInfo)
          {
            info.Column.SortDirection = info.SortDirection;
          }

          foreach (SerializationIndexInfo info in groupedInfo)
          {
            info.Column.Grouped = true;
          }
          FixedColumns.Count = value.FixedColumns;
          GroupPanelHeight = value.GroupPanelHeight;
          GroupingEnabled = value.GroupingEnabled;
          ColumnPanelHeight = value.ColumnPanelHeight;
          Visible = value.Visible;
          ScrollType = value.ScrollType;
          StretchMode = value.StretchMode;
          Appearance.ColumnPanel = !String.IsNullOrEmpty(value.ColumnPanelAppearance)
                                     ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.ColumnPanelAppearance)
                                     : null;
          Appearance.GroupPanel = !String.IsNullOrEmpty(value.GroupPanelAppearance)
                                    ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupPanelAppearance)
                                    : null;
          Appearance.EvenRows = !String.IsNullOrEmpty(value.EvenRowAppearance)
                                  ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.EvenRowAppearance)
                                  : null;
          Appearance.OddRows = !String.IsNullOrEmpty(value.OddRowAppearance)
                                 ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.OddRowAppearance)
                                 : null;
          if (!String.IsNullOrEmpty(value.GroupPanelFont))
          {
            Appearance.GroupPanelFont = (Font)TypeDescriptor.GetConverter(typeof (Font))
                                               .ConvertFromInvariantString(value.GroupPanelFont);
          }
          else
          {
            Appearance.GroupPanelFont = Preferences.Grid.GroupPanelFont;
          }
          if (!String.IsNullOrEmpty(value.ColumnPanelFont))
          {
            Appearance.ColumnCaptionFont = (Font)TypeDescriptor.GetConverter(typeof (Font))
                                                  .ConvertFromInvariantString(value.ColumnPanelFont);
          }
          else
          {
            Appearance.ColumnCaptionFont = Preferences.Grid.ColumnCaptionFont;
          }
          if (!String.IsNullOrEmpty(value.RowFont))
          {
            Appearance.RowFont = (Font)TypeDescriptor.GetConverter(typeof (Font)).ConvertFromInvariantString(value.RowFont);
          }
          else
          {
            Appearance.RowFont = null;
          }
        }
      }
    }

    #endregion


    #region Columns

    /// <summary>
    /// Gets collection of the columns
    /// </summary>
    [Editor("Cysavan.Net.Design.ColumnCollectionEditor,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680", typeof (UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Open column editor to add/remove columns or edit them.")]
    [Browsable(false)]
    public ColumnCollection Columns
    {
      get { return _impl._columnCollection; }
    }


    /// <summary>
    /// Remove all filters
    /// </summary>
    public void FilterRemove()
    {
      _impl.FilterRemove();
    }

    /// <summary>
    /// Gets whether the header has filters
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HasFilter
    {
      get { return _impl.Filter != null; }
    }

    #endregion

    #region Properties

    #region Grid

    /// <summary>
    /// Gets grid
    /// </summary>
    [Browsable(false)]
    public Grid Grid
    {
      get { return _impl.Grid; }
    }

    #endregion

    #region ScrollType

    /// <summary>
    /// Gets or sets horizontal scroll type of the header
    /// </summary>
    [DefaultValue(ColumnScrollType.Optimized)]
    [Description("Specifies horizontal scrolling type for the header")]
    public ColumnScrollType ScrollType
    {
      get { return _impl.ScrollType; }
      set { _impl.ScrollType = value; }
    }

    #endregion

    #region StretchMode

    /// <summary>
    /// Gets or sets horizontal stretch mode of the all columns
    /// </summary>
    [DefaultValue(ColumnStretchMode.None)]
    [Description("Specifies how the widths of the columns in a grid are stretched")]
    public ColumnStretchMode StretchMode
    {
      get { return _impl.StretchMode; }
      set { _impl.StretchMode = value; }
    }

    #endregion

    #region FixedColumns

    /// <summary>
    /// Gets collection of fixed columns
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public FixedColumnCollection FixedColumns
    {
      get { return new FixedColumnCollection(this); }
    }

    #endregion

    #region VisibleColumns

    /// <summary>
    /// Gets collection of visible columns
    /// </summary>
    [Browsable(false)]
    public VisibleColumnCollection VisibleColumns
    {
      get { return new VisibleColumnCollection(this); }
    }

    #endregion

    #region GroupedColumns

    /// <summary>
    /// Gets collection of grouped columns
    /// </summary>
    [Browsable(false)]
    public GroupedColumnCollection GroupedColumns
    {
      get { return new GroupedColumnCollection(this); }
    }

    #endregion

    #region SortedColumns

    /// <summary>
    /// Gets collection of sorted columns
    /// </summary>
    [Browsable(false)]
    public SortedColumnCollection SortedColumns
    {
      get { return new SortedColumnCollection(this); }
    }

    #endregion

    #region Count

    /// <summary>
    /// Gets columns count
    /// </summary>
    [Browsable(false)]
    public int Count
    {
      get { return _impl.AllColumns.Count; }
    }

    #endregion

    #region this

    /// <summary>
    /// Gets column by id
    /// </summary>
    /// <param name="id"> Id of the column </param>
    [Browsable(false)]
    public Column this[string id]
    {
      get
      {
        if (id == null)
        {
          throw (new ArgumentNullException("id"));
        }
        Column column;
        return _impl._dicoColumns.TryGetValue(id, out column) ? column : null;
      }
    }

    /// <summary>
    /// Gets column by index
    /// </summary>
    [Browsable(false)]
    public Column this[int indexId]
    {
      get { return indexId >= 0 && indexId < _impl._allColumns.Count ? _impl._allColumns[indexId] : null; }
    }

    #endregion


    #region Level

    /// <summary>
    /// Gets or sets height level of the header
    /// </summary>
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(true)]
    public int Level
    {
      get { return _impl.HeaderLevel; }
      set { _impl.HeaderLevel = value; }
    }

    #endregion

    #region Visible

    /// <summary>
    /// Gets whether the header should be visible
    /// </summary>
    [Description("Specifies whether the header is visible")]
    [DefaultValue(true)]
    public bool Visible
    {
      get { return _impl.Visible; }
      set { _impl.Visible = value; }
    }

    #endregion

    #region Height

    /// <summary>
    /// Gets height of this header
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Height
    {
      get { return Visible ? ColumnPanelHeight + (GroupingEnabled ? GroupPanelHeight : 0) : 0; }
    }

    #endregion

    #region ColumnPanelHeight

    /// <summary>
    /// Gets or sets height of the column panel
    /// </summary>
    [DefaultValue(20)]
    [Description("Specifies height of the column panel")]
    public int ColumnPanelHeight
    {
      get { return _impl.ColumnPanelHeight; }
      set { _impl.ColumnPanelHeight = value; }
    }

    #endregion


    #region GroupPanelHeight

    /// <summary>
    /// Gets or sets height of the group panel
    /// </summary>
    [DefaultValue(24)]
    [Description("Specifies height of the grouping panel")]
    public int GroupPanelHeight
    {
      get { return _impl.GroupPanelHeight; }
      set { _impl.GroupPanelHeight = value; }
    }

    #endregion

    #region AllowGrouping

    /// <summary>
    /// Gets or sets whether the user can group by one or more columns while the grid is run-time
    /// </summary>
    [Description("Specifies whether columns can be grouped")]
    [DefaultValue(false)]
    public bool GroupingEnabled
    {
      get { return _impl.GroupingEnabled; }
      set { _impl.GroupingEnabled = value; }
    }

    #endregion


    #region Spacing

    /// <summary>
    /// Gets vertical spacing
    /// </summary>
    [Description("Specifies spacing between the header and the first row after it")]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public VerticalSpacing Spacing
    {
      get { return _impl.Spacing; }
    }

    #endregion


    #region FocusedColumn

    /// <summary>
    /// Gets or set focused column
    /// </summary>
    [Browsable(false)]
    public Column FocusedColumn
    {
      get { return _impl.FocusedColumn; }
      set { _impl.FocusedColumn = value; }
    }

    #endregion

    #region Configurable

    /// <summary>
    /// Gets or sets whether the header can be configured
    /// </summary>
    [DefaultValue(true)]
    [Description("Specifies whether the end user can configure the columns")]
    public bool Configurable
    {
      get { return _impl.Configurable; }
      set { _impl.Configurable = value; }
    }

    #endregion


    #region CanResizeColumns

    /// <summary>
    /// Gets or sets whether the user can change the widths of columns at run time by dragging the borders of column headers
    /// </summary>
    [DefaultValue(true)]
    [Description("Specifies whether the end user can resize the columns")]
    public bool CanResizeColumns
    {
      get { return _impl.CanResizeColumns; }
      set { _impl.CanResizeColumns = value; }
    }

    #endregion

    #region Tag

    /// <summary>
    /// Gets or sets object that contains data about the control
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object Tag
    {
      get { return _impl.Tag; }
      set { _impl.Tag = value; }
    }

    #endregion

    #endregion


    #region Collection-d

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }


    /// <summary>
    /// Gets enumerator
    /// </summary>
    /// <returns> </returns>
    public IEnumerator<Column> GetEnumerator()
    {
      return _impl.AllColumns.GetEnumerator();
    }

    #endregion

    #region Added & Remove

    /// <summary>
    /// Add new column
    /// </summary>
    /// <param name="column"> column </param>
    public void Add(Column column)
    {
      if (column == null)
      {
        throw (new ArgumentNullException("column"));
      }
      _impl.Add(column, -1);
    }

    /// <summary>
    /// Remove column
    /// </summary>
    public bool Remove(Column column)
    {
      if (column == null)
      {
        throw (new ArgumentNullException("column"));
      }

      return _impl.Remove(column);
    }

    /// <summary>
    /// Clears added columns
    /// </summary>
    public void Clear()
    {
      _impl.ClearColumns();
    }

    #endregion

    #region Invalidate

    /// <summary>
    /// Invalidate this header
    /// </summary>
    public void Invalidate()
    {
      Grid owner = _impl.Grid;
      if (owner != null)
      {
        if (Level == 0)
        {
          var bounds = new Rectangle(0, 0, owner.ClientRectangle.Width, Height);
          if (bounds.Height > 0 && bounds.Width > 0)
          {
            owner.Invalidate(bounds, false);
          }
        }
        else
        {
          Row top = owner.Rows.TopVisibleRow;
          Row bottom = owner.Rows.BottomVisibleRow;
          if (top != null && bottom != null)
          {
            for (int i = bottom.VisibleIndex; i >= top.VisibleIndex; i--)
            {
              Row row = owner.Rows[i];
              if (row.IsFirstVisibleChild || Equals(row, top))
              {
                if (ReferenceEquals(row.Header, this))
                {
                  int indent = PaintHelper.HierarchicalIndent(owner, row.node.RealLevel - 1);
                  var bounds = new Rectangle(indent, row.Bounds.Top - Height, owner.ClientRectangle.Width - indent, Height);
                  if (bounds.Height > 0 && bounds.Width > 0)
                  {
                    owner.Invalidate(bounds, false);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Invalidates all rows associated with this header
    /// </summary>
    public void InvalidateRows()
    {
      if (_impl.Grid != null)
      {
        Row top = _impl.Grid.Rows.TopVisibleRow;
        Row bottom = _impl.Grid.Rows.BottomVisibleRow;
        if (top != null && bottom != null)
        {
          for (int i = bottom.VisibleIndex; i >= top.VisibleIndex; i--)
          {
            Row row = _impl.Grid.Rows[i];
            if (ReferenceEquals(row.Header, this))
            {
              row.Invalidate();
            }
          }
        }
      }
    }

    #endregion

    #region Generation

    /// <summary>
    /// Generate Header instance from DataTypeDescriptor object
    /// </summary>
    /// <param name="dataType"> type to generate header from </param>
    /// <returns> Header instance </returns>
    public static Header FromDataType(Type dataType)
    {
      DataObjectTypeDescriptor typeDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(dataType);
      var header = new Header();
      PopulateRecursively(header, typeDescriptor,null);
      return header;
    }

    static void PopulateRecursively(Header header, DataObjectTypeDescriptor descriptor, List<DataObjectTypeDescriptor> typeDescriptors)
    {
      if (descriptor != null)
      {
        foreach (DataObjectPropertyDescriptor propDescriptor in descriptor)
        {
          if (!propDescriptor.IsHierarchical && propDescriptor.Browsable)
          {
            if (typeDescriptors == null)
            {
              header.Add(new Column(propDescriptor.Id));
            }
            else if (header[propDescriptor.Id] == null)
            {
              header.Add(new Column(propDescriptor.Id));
            }
          }
        }

        foreach (DataObjectPropertyDescriptor propDescriptor in descriptor.CompositeFields)
        {
          DataObjectTypeDescriptor tempDescriptor = DataObjectTypeDescriptor.GetDataTypeDescriptor(propDescriptor.PropertyDescriptor.PropertyType);
          if (typeDescriptors == null)
          {
            typeDescriptors = new List<DataObjectTypeDescriptor>();
          }
          bool found = false;
          foreach (DataObjectTypeDescriptor objectTypeDescriptor in typeDescriptors)
          {
            if (Equals(objectTypeDescriptor, tempDescriptor))
            {
              found = true;
              break;
            }
          }
          typeDescriptors.Add(descriptor);
          if (!found)
          {
            PopulateRecursively(header, tempDescriptor, typeDescriptors);
          }
        }
      }
    }

    /// <summary>
    /// Generate Header instance from DataAccessor object 
    /// </summary>
    /// <param name="dataAccessor"> object to generate header from </param>
    /// <returns> Header instance </returns>
    public static Header FromDataAccessor(IDataAccessor dataAccessor)
    {
      if (dataAccessor == null)
      {
        throw (new ArgumentNullException("dataAccessor"));
      }
      var header = new Header();
      foreach (IDataField field in dataAccessor)
      {
        bool add = true;
        if (!ReferenceEquals(dataAccessor, field.DataAccessor))
        {
          if (field.Id != null && header[field.Id] != null)
          {
            add = false;
          }
        }
        if (add)
        {
          Column column;
          if (field.Id != null)
          {
            column = new Column(field.Id);
            column.Name = field.DisplayName ?? field.Id;
          }
          else
          {
            column = new Column("PROP" + header._impl._allColumns.Count);
            column.Name = field.DisplayName ?? "Prop" + header._impl._allColumns.Count;
          }
          column.Description = field.Description;
          header.Add(column);
        }
      }
      return header;
    }

    /// <summary>
    /// Generate Header instance from object. 
    /// This method internally uses DataTypeDescriptor and DataAccesor
    /// </summary>
    /// <param name="dataObject"> object to generate header from </param>
    /// <returns> Header instance </returns>
    public static Header FromDataObject(object dataObject)
    {
      if (dataObject == null)
      {
        throw (new ArgumentNullException("dataSource"));
      }
      Header header;

      if (dataObject is IDataAccessor)
      {
        header = FromDataAccessor((IDataAccessor) dataObject);
      }
      else if (dataObject is IList)
      {
        header = new Header();
        for (int i = 0; i < ((IList) dataObject).Count; i++)
        {
          var col = new Column("PROP" + header._impl._allColumns.Count);
          col.Name = "Prop" + header._impl._allColumns.Count;
          header.Add(col);
        }
      }
      else if (dataObject is IDictionary)
      {
        header = new Header();
        foreach (DictionaryEntry item in ((IDictionary) dataObject))
        {
          header.Add(new Column(item.Key.ToString()));
        }
      }
      else
      {
        header = FromDataType(dataObject.GetType());
      }
      return header;
    }

    /// <summary>
    /// Generate Header instance from PropertyDescriptorCollection
    /// </summary>
    /// <param name="propertyCollecion"> PropertyDescriptorCollection to generate headerFrom </param>
    /// <returns> Header instance </returns>
    public static Header FromPropertyDescriptorCollection(PropertyDescriptorCollection propertyCollecion)
    {
      if (propertyCollecion == null)
      {
        throw (new ArgumentNullException("dataType"));
      }
      var header = new Header();
      foreach (PropertyDescriptor descriptor in propertyCollecion)
      {
        if (!typeof (IList).IsAssignableFrom(descriptor.PropertyType) ||
            TypeDescriptor.GetConverter(typeof (Image)).CanConvertFrom(descriptor.PropertyType))
        {
          string id = descriptor.Name;
          string displayName = !String.IsNullOrEmpty(descriptor.DisplayName)
                                 ? descriptor.DisplayName
                                 : descriptor.Name;
          bool readOnly = descriptor.IsReadOnly;
          bool bindable = true;
          bool browseable = descriptor.IsBrowsable;

          foreach (Attribute attribute in descriptor.Attributes)
          {
            if (attribute is BindableAttribute)
            {
              bindable = ((BindableAttribute) attribute).Bindable;
            }
            if (attribute is BrowsableAttribute)
            {
              browseable = ((BrowsableAttribute) attribute).Browsable;
            }
            if (attribute is FieldAttribute)
            {
              id = ((FieldAttribute) attribute).Id;
            }
            if (attribute is DisplayNameAttribute)
            {
              displayName = ((DisplayNameAttribute) attribute).DisplayName;
            }
            if (attribute is ReadOnlyAttribute)
            {
              readOnly = ((ReadOnlyAttribute) attribute).IsReadOnly;
            }
          }
          if (bindable)
          {
            var column = new Column(id, displayName, Preferences.Grid.ColumnDefaultWidth, ContentAlignment.MiddleCenter,
                                    browseable, !readOnly);
            header.Add(column);
          }
        }
      }
      return header;
    }

    #endregion


    /// <summary>
    /// Adjusts all columns
    /// </summary>
    /// <param name="withCaptions">if true also caption size will be calculated;otherwise only the visible rows will be taken
    ///                       into account</param>
    /// <param name="visibleRows"> determines whether visible rows or all rows will be taken into account</param>
    public void AdjustColumns(bool withCaptions, bool visibleRows)
    {
      foreach (Column column in VisibleColumns)
      {
        column.Adjust(withCaptions, visibleRows);
      }
    }

    /// <summary>
    /// Clone this header
    /// </summary>
    /// <returns> cloned instance </returns>
    public object Clone()
    {
      var clonedHeader = new Header();
      foreach (Column column in Columns)
      {
        clonedHeader.Add((Column) column.Clone());
      }
      _impl.appearance.CopyTo(clonedHeader._impl.appearance);
      _impl.CopyTo(clonedHeader._impl);
      return clonedHeader;
    }

    private bool ShouldSerializeSpacing()
    {
      return !Equals(Spacing, new VerticalSpacing());
    }

    #region Appearance

    /// <summary>
    /// Appearance of the header
    /// </summary>
    [TypeConverter(typeof (DesignCollectionTypeConverter))]
    [Description("Specifies appearance of the header")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public HeaderAppearance Appearance
    {
      get { return _impl.appearance; }
    }

    #endregion


    private bool ShouldSerializeFocusedColumn()
    {
      return false;
    }

    private bool ShouldSerializeAppearance()
    {
      return Appearance.ShouldSerializeColumnCaptionFont() || Appearance.ShouldSerializeColumnPanel() ||
             Appearance.ShouldSerializeEvenRows() || Appearance.ShouldSerializeGroupPanel() ||
             Appearance.ShouldSerializeGroupPanelFont() || Appearance.ShouldSerializeGroupPanelTextAlignment() ||
             Appearance.ShouldSerializeOddRows() || Appearance.ShouldSerializeRowFont();
    }


    /// <summary>
    /// Gets merged columns
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public MergedColumnCollection MergedColums
    {
      get { return _impl.MergedColumns; }
    }




    #region Nested type: ColumnCollection

    /// <summary>
    /// Strongly type collection of columns
    /// </summary>
    public sealed class ColumnCollection : ICollection
    {
      /// <summary>
      /// Create new ColumnCollection
      /// </summary>
      /// <param name="header"> header that header belonged to </param>
      internal ColumnCollection(Header header)
      {
        _header = header;
      }

      readonly Header _header;

      /// <summary>
      /// Gets column by index
      /// </summary>
      public Column this[int index]
      {
        get { return _header._impl._allColumns[index]; }
      }

      /// <summary>
      /// Gets enumertor
      /// </summary>
      /// <returns> Enumerator </returns>
      public IEnumerator GetEnumerator()
      {
        return _header._impl._allColumns.GetEnumerator();
      }

      /// <summary>
      /// Copy to array
      /// </summary>
      /// <param name="array"> destination array </param>
      /// <param name="index"> start index </param>
      public void CopyTo(Array array, int index)
      {
        for (int i = 0; i < Count; i++)
        {
          array.SetValue(_header._impl._allColumns[i], index + i);
        }
      }

      /// <summary>
      /// Gets the column count
      /// </summary>
      public int Count
      {
        get { return _header._impl._allColumns.Count; }
      }

      /// <summary>
      /// Gets an object to synchronize access to the collection
      /// </summary>
      public object SyncRoot
      {
        get { return this; }
      }

      /// <summary>
      /// Gets whether access to the collection is synchronized
      /// </summary>
      public bool IsSynchronized
      {
        get { return false; }
      }

      /// <summary>
      /// Add new column
      /// </summary>
      /// <param name="column"> column to add </param>
      public void Add(Column column)
      {
        _header.Add(column);
      }

      /// <summary>
      /// Clear the collection
      /// </summary>
      public void Clear()
      {
        _header.Clear();
      }
    }

    #endregion

    #region Nested type: FixedColumnCollection

    /// <summary>
    /// Collection of fixed columns
    /// </summary>
    public sealed class FixedColumnCollection : IEnumerable<Column>
    {
      private readonly Header header;

      /// <summary>
      /// Creates new FixedColumnCollection
      /// </summary>
      /// <param name="header"> header to which collection is related </param>
      internal FixedColumnCollection(Header header)
      {
        this.header = header;
      }

      /// <summary>
      /// Gets count of visible fixed columns
      /// </summary>
      public int Count
      {
        get { return header._impl.FixedColumnCount; }
        set { header._impl.FixedColumnCount = value; }
      }

      /// <summary>
      /// Gets column by the index if index less than Count, otherwise it returns null
      /// </summary>
      /// <param name="index"> index of the column </param>
      /// <returns> Column </returns>
      public Column this[int index]
      {
        get
        {
          return index >= 0 && index < header.VisibleColumns.Count && index < header._impl.FixedColumnCount
                   ? header.VisibleColumns[index]
                   : null;
        }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// Gets strongly type enumerator
      /// </summary>
      /// <returns> enumerator </returns>
      public IEnumerator<Column> GetEnumerator()
      {
        return new ColumnEnumerator(header);
      }

      /// <summary>
      /// Clears fixed columns
      /// </summary>
      public void Clear()
      {
        header._impl.FixedColumnCount = 0;
      }

      #region Nested type : ColumnEnumerator

      private sealed class ColumnEnumerator : IEnumerator<Column>
      {
        public ColumnEnumerator(Header header)
        {
          this.header = header;
          version = header._impl.Version;
        }

        private readonly long version;
        private Column current;
        private readonly Header header;
        private int index;

        object IEnumerator.Current
        {
          get { return Current; }
        }

        /// <summary>
        /// Disposes enumerator
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Moves current columns
        /// </summary>
        /// <returns> true if moved else false </returns>
        public bool MoveNext()
        {
          if (version != header._impl.Version)
          {
            ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
          }
          if (index < header._impl.VisibleColumns.Count && index < header._impl.FixedColumnCount)
          {
            current = header._impl.VisibleColumns[index];
            index++;
            return true;
          }
          current = null;
          return false;
        }

        /// <summary>
        /// Resets enumerator 
        /// </summary>
        public void Reset()
        {
          index = 0;
          current = null;
        }

        /// <summary>
        /// Gets current column
        /// </summary>
        public Column Current
        {
          get { return current; }
        }
      }

      #endregion
    }

    #endregion

    #region Nested type: GroupedColumnCollection

    /// <summary>
    /// Collection of grouped columns
    /// </summary>
    public sealed class GroupedColumnCollection : IEnumerable<Column>
    {
      private readonly Header header;

      /// <summary>
      /// Creates new GroupedColumnCollection
      /// </summary>
      /// <param name="header"> header to which collection is related </param>
      internal GroupedColumnCollection(Header header)
      {
        this.header = header;
      }

      /// <summary>
      /// Gets count of the grouped columns
      /// </summary>
      public int Count
      {
        get { return header._impl.GroupedColumns.Count; }
      }

      /// <summary>
      /// Gets grouped column by the index
      /// </summary>
      /// <param name="index"> index to get </param>
      /// <returns> Column </returns>
      public Column this[int index]
      {
        get { return index >= 0 && index < header._impl.GroupedColumns.Count ? header._impl.GroupedColumns[index] : null; }
      }


      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// Strongly type enumerator
      /// </summary>
      /// <returns> enumerator </returns>
      public IEnumerator<Column> GetEnumerator()
      {
        return header._impl.GroupedColumns.GetEnumerator();
      }

      /// <summary>
      /// Clears all grouped columns
      /// </summary>
      public void Clear()
      {
        header._impl.ClearGroups();
      }
    }

    #endregion

    #region Nested type: HeaderAppearance

    /// <summary>
    /// Stores a set of properties used in the formatting of cells
    /// </summary>
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public sealed class HeaderAppearance
    {
      private readonly Header _header;

      private Font _columnCaptionFont = Preferences.Grid.ColumnCaptionFont;
      private readonly ProxyAppearance _columnPanel;
      private readonly ProxyAppearance _evenRows;
      private Font _groupPanelFont = Preferences.Grid.GroupPanelFont;
      private readonly ProxyAppearance _groupPanel;
      private ContentAlignment _groupPanelTextAlignment = Preferences.Grid.GroupPanelTextAlignment;
      private readonly ProxyAppearance _oddRows;
      private Font _rowFont;

      internal HeaderAppearance(Header header, Header.Impl impl)
      {
        if (header == null)
        {
          throw (new ArgumentNullException("column"));
        }
        _header = header;

        _evenRows = new ProxyAppearance(Preferences.Grid.EvenRowsAppearance,impl.FireAppearanceRowsChanged);
        _oddRows = new ProxyAppearance(Preferences.Grid.OddRowsAppearance,impl.FireAppearanceRowsChanged);
        _columnPanel = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, impl.FireAppearanceHeaderChanged);
        _groupPanel = new ProxyAppearance(Preferences.Grid.GroupPanelAppearance, impl.FireAppearanceHeaderChanged);
      }

      #region EvenRows

      /// <summary>
      /// Gets or sets appearance of the even rows of this header
      /// </summary>
      [Description("Appearance of even rows of this header")]
      public Appearance EvenRows
      {
        get { return _evenRows; }
        set { _evenRows.Update(value); }
      }

      #endregion

      #region OddRows

      /// <summary>
      /// Gets or sets appearance of the odd rows of this header
      /// </summary>
      [Description("Appearance of odd rows of this header")]
      public Appearance OddRows
      {
        get { return _oddRows; }
        set { _oddRows.Update(value); }
      }

      #endregion

      #region RowFont

      /// <summary>
      /// Gets or sets a font to paint rows of this header
      /// </summary>
      [Description("Font to paint rows of this header")]
      public Font RowFont
      {
        get { return _rowFont; }
        set { _rowFont = value; }
      }

      #endregion

      #region ColumnPanel

      /// <summary>
      /// Gets or sets appearance of the column panel
      /// </summary>
      [Description("Appearance of the column panel and column captions")]
      public Appearance ColumnPanel
      {
        get { return _columnPanel; }
        set { _columnPanel.Update(value); }
      }

      #endregion

      #region GroupPanel

      /// <summary>
      /// Gets or sets appearance of the group panel
      /// </summary>
      [Description("Appearance of the group panel")]
      public Appearance GroupPanel
      {
        get { return _groupPanel; }
        set { _groupPanel.Update(value); }
      }

      #endregion

      #region GroupPanelFont

      /// <summary>
      /// Gets or sets font of text in the group panel
      /// </summary>
      [Description("Font to draw text on the group panel")]
      public Font GroupPanelFont
      {
        get { return _groupPanelFont ?? Preferences.Grid.GroupPanelFont; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException("value");
          }
          if (!ReferenceEquals(_groupPanelFont, value))
          {
            _groupPanelFont = value;
            _header._impl.FireAppearanceHeaderChanged();
          }
        }
      }

      #endregion

      #region ColumnCaptionFont

      /// <summary>
      /// Gets or sets font of text in the column captions
      /// this font can be redefined for each column
      /// </summary>
      [Description("Font of text in column captions. This font can be redefined for each column")]
      public Font ColumnCaptionFont
      {
        get { return _columnCaptionFont ?? Preferences.Grid.ColumnCaptionFont; }
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException("value");
          }
          if (!ReferenceEquals(_columnCaptionFont, value))
          {
            _columnCaptionFont = value;
            _header._impl.FireAppearanceHeaderChanged();
          }
        }
      }

      #endregion

      #region GroupPanelTextAlignment

      /// <summary>
      /// Gets or sets alignment of text in the group panel
      /// </summary>
      [Description("Alignment of text in the group panel")]
      public ContentAlignment GroupPanelTextAlignment
      {
        get { return _groupPanelTextAlignment; }
        set
        {
          if (!Equals(_groupPanelTextAlignment, value))
          {
            _groupPanelTextAlignment = value;
            _header._impl.FireAppearanceHeaderChanged();
          }
        }
      }

      #endregion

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

      #region Util Methods

      internal bool ShouldSerializeEvenRows()
      {
        return _header.Grid != null && !Equals(_header.Grid.Appearance.EvenRows, EvenRows) ||
               _header.Grid == null && !Equals(Preferences.Grid.EvenRowsAppearance, EvenRows);
      }

      internal bool ShouldSerializeOddRows()
      {
        return _header.Grid != null && !Equals(_header.Grid.Appearance.OddRows, OddRows) ||
               _header.Grid == null && !Equals(Preferences.Grid.OddRowsAppearance, OddRows);
      }

      internal bool ShouldSerializeGroupPanel()
      {
        return _header.Grid != null && !Equals(_header.Grid.Appearance.GroupPanel, GroupPanel) ||
               _header.Grid == null && !Equals(Preferences.Grid.GroupPanelAppearance, GroupPanel);
      }

      internal bool ShouldSerializeColumnPanel()
      {
        return _header.Grid != null && !Equals(_header.Grid.Appearance.ColumnPanel, ColumnPanel) ||
               _header.Grid == null && !Equals(Preferences.Grid.ColumnPanelAppearance, ColumnPanel);
      }

      internal bool ShouldSerializeRowFont()
      {
        return _rowFont != null;
      }

      internal bool ShouldSerializeColumnCaptionFont()
      {
        return !ReferenceEquals(Preferences.Grid.ColumnCaptionFont, ColumnCaptionFont);
      }

      internal bool ShouldSerializeGroupPanelFont()
      {
        return !ReferenceEquals(Preferences.Grid.GroupPanelFont, GroupPanelFont);
      }

      internal bool ShouldSerializeGroupPanelTextAlignment()
      {
        return !Equals(Preferences.Grid.GroupPanelTextAlignment, GroupPanelTextAlignment);
      }

      internal void CopyTo(HeaderAppearance appearance)
      {
        appearance._columnCaptionFont = _columnCaptionFont;
        if (_columnPanel.SetterCalled)
        {
          appearance._columnPanel.Update(_columnPanel);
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

      #endregion
    }

    #endregion

    #region Nested type: HeaderSerializationState

    /// <summary>
    /// Storage for serialization
    /// </summary>
    [Serializable]
    [XmlRoot("header")]
    public class HeaderSerializationState : ISerializable, IXmlSerializable
    {
      private const int version=2;
      private readonly List<Column.ColumnSerializationState> _columnStates = new List<Column.ColumnSerializationState>();
      private int _columnPanelHeight = Preferences.Grid.ColumnPanelHeight;

      private string _columnPanelAppearance;
      private string _columnPanelFont;
      private static XmlSerializer ColumnSerializer;
      private bool _groupingEnabled;
      private int _groupPanelHeight = Preferences.Grid.GroupPanelHeight;
      private string _groupPanelAppearance;
      private string _groupPanelFont;

      int _level;
      private string _evenRowAppearance;
      private int _fixedColumns;
      private string _oddRowAppearance;
      private string _rowFont;
      private ColumnScrollType _scrollType;
      private ColumnStretchMode _stretchMode;
      private bool _visible = true;

      /// <summary>
      /// Creates new HeaderSerializationState
      /// </summary>
      public HeaderSerializationState()
      {
      }

      /// <summary>
      /// Creates new instance from header
      /// </summary>
      /// <param name="header">header to create storage from</param>
      internal HeaderSerializationState(Header header)
      {
        var cnvFonts = TypeDescriptor.GetConverter(typeof (Font));
        TypeConverter cnvAppearances = new AppearanceConverter();
        _level = header.Level;
        _fixedColumns = header.FixedColumns.Count;
        _columnPanelHeight = header.ColumnPanelHeight;
        _groupPanelHeight = header.GroupPanelHeight;
        _groupingEnabled = header.GroupingEnabled;
        _visible = header.Visible;
        _scrollType = header.ScrollType;
        _stretchMode = header.StretchMode;
        _columnPanelAppearance = header.Appearance.ShouldSerializeColumnPanel()
                                   ? cnvAppearances.ConvertToInvariantString(header.Appearance.ColumnPanel)
                                   : null;
        _groupPanelAppearance = header.Appearance.ShouldSerializeGroupPanel()
                                  ? cnvAppearances.ConvertToInvariantString(header.Appearance.GroupPanel)
                                  : null;
        _evenRowAppearance = header.Appearance.ShouldSerializeEvenRows()
                               ? cnvAppearances.ConvertToInvariantString(header.Appearance.EvenRows)
                               : null;
        _oddRowAppearance = header.Appearance.ShouldSerializeOddRows()
                              ? cnvAppearances.ConvertToInvariantString(header.Appearance.OddRows)
                              : null;
        _groupPanelFont = header.Appearance.ShouldSerializeGroupPanelFont()
                            ? cnvFonts.ConvertToInvariantString(header.Appearance.GroupPanelFont)
                            : null;
        _columnPanelFont = header.Appearance.ShouldSerializeColumnCaptionFont()
                             ? cnvFonts.ConvertToInvariantString(header.Appearance.ColumnCaptionFont)
                             : null;
        _rowFont = header.Appearance.ShouldSerializeRowFont()
                     ? cnvFonts.ConvertToInvariantString(header.Appearance.RowFont)
                     : null;
        foreach (Column column in header)
        {
          _columnStates.Add(column.SerializationState);
        }
      }

      /// <summary>
      /// Creates new instance from SerializationInfo
      /// </summary>
      /// <param name="info">SerializationInfo to create storage from</param>
      /// <param name="context">StreamingContext</param>
      protected HeaderSerializationState(SerializationInfo info, StreamingContext context)
      {
        int version = info.GetInt32("Version");
        _level = info.GetInt32("Level");
        _fixedColumns = info.GetInt32("FixedColumns");
        _columnPanelHeight = info.GetInt32("ColumnHeaderHeight");
        _groupPanelHeight = info.GetInt32("GroupPanelHeight");
        _groupingEnabled = info.GetBoolean("GroupingEnabled");
        _visible = info.GetBoolean("Visible");
        _columnPanelAppearance = info.GetString("ColumnHeaderAppearance");
        _groupPanelAppearance = info.GetString("GroupPanelAppearance");
        _evenRowAppearance = info.GetString("EvenRowAppearance");
        _oddRowAppearance = info.GetString("OddRowAppearance");
        _groupPanelFont = info.GetString("GroupPanelFont");
        _columnPanelFont = info.GetString("ColumnHeaderFont");
        _rowFont = info.GetString("RowFont");
        int columnCount = info.GetInt32("ColumnCount");
        _columnStates.Clear();
        for (int i = 0; i < columnCount; i++)
        {
          var state = (Column.ColumnSerializationState) info.GetValue("Column" + i, typeof (Column.ColumnSerializationState));
          _columnStates.Add(state);
        }
        if (version >= 2)
        {
          string scrollType = info.GetString("ScrollType");
          if (!String.IsNullOrEmpty(scrollType))
          {
            try
            {
              _scrollType = (ColumnScrollType)Enum.Parse(typeof(ColumnScrollType), scrollType);
            }
            catch
            {
              _scrollType = ColumnScrollType.Optimized;
            }
          }
          string stretchMode = info.GetString("StretchMode");
          if (!String.IsNullOrEmpty(stretchMode))
          {
            try
            {
              _stretchMode = (ColumnStretchMode)Enum.Parse(typeof(ColumnStretchMode), stretchMode);
            }
            catch
            {
              _stretchMode = ColumnStretchMode.None;
            }
          }
        }
      }

      /// <summary>
      /// Gets storage for the columns
      /// </summary>
      internal List<Column.ColumnSerializationState> ColumnStates
      {
        get { return _columnStates; }
      }

      /// <summary>
      /// Gets height of the column panel
      /// </summary>
      internal int ColumnPanelHeight
      {
        get { return _columnPanelHeight; }
      }

      /// <summary>
      /// Gets height of the group panel
      /// </summary>
      internal int GroupPanelHeight
      {
        get { return _groupPanelHeight; }
      }

      /// <summary>
      /// Gets whether grouping enabled
      /// </summary>
      internal bool GroupingEnabled
      {
        get { return _groupingEnabled; }
      }

      /// <summary>
      /// Gest whether the header is visible
      /// </summary>
      internal bool Visible
      {
        get { return _visible; }
      }

      /// <summary>
      /// Gets column scroll type
      /// </summary>
      internal ColumnScrollType ScrollType
      {
        get { return _scrollType; }
      }

      /// <summary>
      /// Gets column stretch mode
      /// </summary>
      internal ColumnStretchMode StretchMode
      {
        get { return _stretchMode; }
      }

      /// <summary>
      /// Gets appearance of the column panel
      /// </summary>
      internal string ColumnPanelAppearance
      {
        get { return _columnPanelAppearance; }
      }

      /// <summary>
      /// Gets appearance of the group panel
      /// </summary>
      internal string GroupPanelAppearance
      {
        get { return _groupPanelAppearance; }
      }

      /// <summary>
      /// Gets even row appearance
      /// </summary>
      internal string EvenRowAppearance
      {
        get { return _evenRowAppearance; }
      }

      /// <summary>
      /// Gets odd row appearance
      /// </summary>
      internal string OddRowAppearance
      {
        get { return _oddRowAppearance; }
      }

      /// <summary>
      /// Gets font of the group panel
      /// </summary>
      internal string GroupPanelFont
      {
        get { return _groupPanelFont; }
      }

      /// <summary>
      /// Gets column panel font
      /// </summary>
      internal string ColumnPanelFont
      {
        get { return _columnPanelFont; }
      }

      /// <summary>
      /// Gets row font
      /// </summary>
      internal string RowFont
      {
        get { return _rowFont; }
      }

      #region ISerializable Members

      /// <summary>
      /// Fills SerializationInfo with the storage data
      /// </summary>
      /// <param name="info">SerializationInfo to fill</param>
      /// <param name="context">StreamingContext</param>
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        info.AddValue("Version", version);
        info.AddValue("Level", _level);
        info.AddValue("FixedColumns", _fixedColumns);
        info.AddValue("ColumnHeaderHeight", _columnPanelHeight);
        info.AddValue("GroupPanelHeight", _groupPanelHeight);
        info.AddValue("GroupingEnabled", _groupingEnabled);
        info.AddValue("Visible", _visible);
        info.AddValue("ColumnHeaderAppearance", _columnPanelAppearance);
        info.AddValue("GroupPanelAppearance", _groupPanelAppearance);
        info.AddValue("EvenRowAppearance", _evenRowAppearance);
        info.AddValue("OddRowAppearance", _oddRowAppearance);
        info.AddValue("GroupPanelFont", _groupPanelFont);
        info.AddValue("ColumnHeaderFont", _columnPanelFont);
        info.AddValue("RowFont", _rowFont);
        info.AddValue("ColumnCount", _columnStates.Count);
        for (int i = 0; i < _columnStates.Count; i++)
        {
          info.AddValue("Column" + i, _columnStates[i]);
        }
        info.AddValue("ScrollType", _scrollType.ToString());
        info.AddValue("StretchMode", _stretchMode.ToString());
      }

      #endregion

      #region IXmlSerializable Members

      /// <summary>
      /// Gen the level of the header
      /// </summary>
      internal int Level
      {
        get { return _level; }
      }

      /// <summary>
      /// Gets fixed columns
      /// </summary>
      internal int FixedColumns
      {
        get { return _fixedColumns; }
      }

      /// <summary>
      /// Gets schema
      /// </summary>
      /// <returns></returns>
      public XmlSchema GetSchema()
      {
        return null;
      }

      /// <summary>
      /// Reads xml representation
      /// </summary>
      /// <param name="reader">XmlReader</param>
      public void ReadXml(XmlReader reader)
      {
        _level = ParseToInt(reader[XML.Header.Level],0);
        _fixedColumns = ParseToInt(reader[XML.Header.FixedColumns],0);
        _columnPanelHeight = ParseToInt(reader[XML.Header.ColumnPanelHeight],Preferences.Grid.ColumnPanelHeight);
        _groupPanelHeight = ParseToInt(reader[XML.Header.GroupPanelHeight],Preferences.Grid.GroupPanelHeight);
        _groupingEnabled =  ParseToBool(reader[XML.Header.GroupEnabled],false);
        _visible = ParseToBool(reader[XML.Header.Visible],true);
        _columnPanelAppearance = reader[XML.Header.ColumnPanelAppearance];
        _groupPanelAppearance = reader[XML.Header.GroupPanelAppearance];
        _evenRowAppearance = reader[XML.Header.EvenRowAppearance];
        _oddRowAppearance = reader[XML.Header.OddRowAppearance];
        _groupPanelFont = reader[XML.Header.GroupPanelFont];
        _columnPanelFont = reader[XML.Header.ColumnPanelFont];
        _rowFont = reader[XML.Header.RowFont];
        string scrollType = reader[XML.Header.ScrollType];
        if (!String.IsNullOrEmpty(scrollType))
        {
          try
          {
            _scrollType = (ColumnScrollType) Enum.Parse(typeof (ColumnScrollType), scrollType);
          }
          catch
          {
            _scrollType = ColumnScrollType.Optimized;
          }
        }
        string stretchMode = reader[XML.Header.StretchMode];
        if (!String.IsNullOrEmpty(stretchMode))
        {
          try
          {
            _stretchMode = (ColumnStretchMode) Enum.Parse(typeof (ColumnStretchMode), stretchMode);
          }
          catch
          {
            _stretchMode = ColumnStretchMode.None;
          }
        }

        reader.Read();
        if (reader.Name == XML.Header.Columns)
        {
          reader.ReadStartElement();
          if (ColumnSerializer == null)
          {
            ColumnSerializer = XmlSerializerPool.GetXmlSerializer(typeof (Column.ColumnSerializationState));
          }
          while (reader.NodeType != XmlNodeType.EndElement)
          {
            var state = (Column.ColumnSerializationState) ColumnSerializer.Deserialize(reader);
            if (state != null)
            {
              _columnStates.Add(state);
            }
          }
          reader.ReadEndElement();
        }
        if (reader.Name == XML.Header.This && reader.NodeType == XmlNodeType.EndElement)
        {
          reader.ReadEndElement();
        }
      }


      /// <summary>
      /// Writes xml representation
      /// </summary>
      /// <param name="writer">XmlWriter</param>
      public void WriteXml(XmlWriter writer)
      {
        writer.WriteAttributeString(XML.Header.Ver,version.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString(XML.Header.Level, _level.ToString(CultureInfo.InvariantCulture));
        if (_fixedColumns>0)
          writer.WriteAttributeString(XML.Header.FixedColumns,_fixedColumns.ToString(CultureInfo.InvariantCulture));
        if (Preferences.Grid.ColumnPanelHeight != _columnPanelHeight)
          writer.WriteAttributeString(XML.Header.ColumnPanelHeight, _columnPanelHeight.ToString(CultureInfo.InvariantCulture));
        if (Preferences.Grid.GroupPanelHeight != _groupPanelHeight)
          writer.WriteAttributeString(XML.Header.GroupPanelHeight, _groupPanelHeight.ToString(CultureInfo.InvariantCulture));
        if (_groupingEnabled)
          writer.WriteAttributeString(XML.Header.GroupEnabled, _groupingEnabled.ToString(CultureInfo.InvariantCulture));
        if (!_visible)
          writer.WriteAttributeString(XML.Header.Visible, _visible.ToString(CultureInfo.InvariantCulture));
        if (_columnPanelAppearance!=null)
          writer.WriteAttributeString(XML.Header.ColumnPanelAppearance, _columnPanelAppearance);
        if (_groupPanelAppearance != null)
          writer.WriteAttributeString(XML.Header.GroupPanelAppearance, _groupPanelAppearance);
        if (_evenRowAppearance != null)
          writer.WriteAttributeString(XML.Header.EvenRowAppearance, _evenRowAppearance);
        if (_oddRowAppearance != null)
          writer.WriteAttributeString(XML.Header.OddRowAppearance, _oddRowAppearance);
        if (_groupPanelFont != null)
          writer.WriteAttributeString(XML.Header.GroupPanelFont, _groupPanelFont);
        if (_columnPanelFont != null)
          writer.WriteAttributeString(XML.Header.ColumnPanelFont, _columnPanelFont);
        if (_rowFont != null)
          writer.WriteAttributeString(XML.Header.RowFont, _rowFont);
        if (!Equals(ColumnScrollType.Optimized, _scrollType))
          writer.WriteAttributeString(XML.Header.ScrollType, _scrollType.ToString());
        if (!Equals(ColumnStretchMode.None,_stretchMode))
          writer.WriteAttributeString(XML.Header.StretchMode,_stretchMode.ToString());

        writer.WriteStartElement(XML.Header.Columns);
        if (ColumnSerializer == null)
        {
          ColumnSerializer = XmlSerializerPool.GetXmlSerializer(typeof (Column.ColumnSerializationState));
        }
        foreach (Column.ColumnSerializationState item in _columnStates)
        {
          ColumnSerializer.Serialize(writer,item);
        }
        writer.WriteEndElement();
      }

      #endregion
      #region Util Methods

      private static int ParseToInt(string sValue, int defaultValue)
      {
        int result = defaultValue;
        if (!String.IsNullOrEmpty(sValue))
        {
          if (!Int32.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
          {
            result = defaultValue;
          }
        }
        return result;
      }
      private static bool ParseToBool(string sValue, bool defaultValue)
      {
        bool result = defaultValue;
        if (!String.IsNullOrEmpty(sValue))
        {
          result = string.Compare(false.ToString(CultureInfo.InvariantCulture), sValue, true, CultureInfo.InvariantCulture) != 0;
        }
        return result;
      }

      #endregion
    }

    #endregion

    #region Nested type: Impl

    internal sealed class Impl
    {
      internal readonly HeaderAppearance appearance;
      internal readonly IList<Column> _allColumns = new List<Column>();
      private readonly ColumnFilter filter;
      internal readonly IDictionary<String, Column> _dicoColumns = new Dictionary<String, Column>();
      private readonly Header _header;
      private readonly IList<Column> _groupedColumns = new List<Column>();
      private readonly List<HitPosition> _hitPositions = new List<HitPosition>();
      private readonly IList<Column> _sortedColumns = new List<Column>();
      private readonly Dictionary<Column, XVector> _virtualBounds = new Dictionary<Column, XVector>();
      private readonly Dictionary<Column, XVector> _visibleBounds = new Dictionary<Column, XVector>();
      private readonly IList<Column> _visibleColumns = new List<Column>();
      private readonly MergedColumnCollection _mergedColumns;
      private bool _autoGenerated;
      private bool _canResizeColumns = true;
      private int _columnPanelHeight = Preferences.Grid.ColumnPanelHeight;
      private int _groupPanelHeight = Preferences.Grid.GroupPanelHeight;
      private bool _groupingEnabled;
      private int _fixedColumnCount;
      private Column _focusedColumn;
      private Grid _grid;
      private HeaderCollection _headerCollection;
      private int _headerLevel;
      private  IScrollManager _scrollManager;
      private ColumnScrollType _scrollType;
      private bool _sortChanged;
      private IList<SortInfo> _sort = new List<SortInfo>();
      private int _sortRequest;
      private VerticalSpacing _spacing;
      private int _version;
      private bool _visible = true;
      private bool _configurable = true;
      private int _visibleWidth;
      internal ColumnCollection _columnCollection;
      private ColumnStretchMode _stretchMode;
      private bool _isRightToLeft;

      internal Impl(Header header)
      {
        _header = header;
        _columnCollection = new ColumnCollection(header);
        _mergedColumns = new MergedColumnCollection(header);
        appearance = new HeaderAppearance(header,this);
        filter = new ColumnFilter(OnHeaderFilterChanged);
      }



      public int FixedColumnCount
      {
        get { return _fixedColumnCount; }
        set
        {
          if (_fixedColumnCount != value)
          {
            _version++;
            _fixedColumnCount = value;
            RebuildXCache();
            _header.Invalidate();
            _header.InvalidateRows();
          }
        }
      }


      public HeaderCollection HeaderCollection
      {
        get { return _headerCollection; }
        set { _headerCollection = value; }
      }

      public int ColumnPanelHeight
      {
        get { return _columnPanelHeight; }
        set
        {
          if (_columnPanelHeight != value)
          {
            _columnPanelHeight = value;
            if (_grid != null)
            {
              _grid._impl.FireHeaderHeightChanged(_header);
              _header.Invalidate();
              _header.InvalidateRows();
            }
          }
        }
      }

      public int GroupPanelHeight
      {
        get { return _groupPanelHeight; }
        set
        {
          if (_groupPanelHeight != value)
          {
            _groupPanelHeight = value;
            if (_grid != null)
            {
              _grid._impl.FireHeaderHeightChanged(_header);
              _grid.Invalidate();
            }
          }
        }
      }

      public VerticalSpacing Spacing
      {
        get
        {
          if (_spacing == null)
          {
            _spacing = new VerticalSpacing();
            _spacing.SpacingChanged += (e, g) => FireAppearanceHeaderChanged();
          }
          return _spacing;
        }
      }

      public bool Visible
      {
        get { return _visible; }
        set
        {
          if (_visible != value)
          {
            _visible = value;
            if (_grid != null)
            {
              _grid._impl.FireHeaderVisibilityChanged(_header);
            }
            if(_grid!=null)
            _grid._impl.GridLayout.Update();
          }
        }
      }

      public bool GroupingEnabled
      {
        get { return _groupingEnabled; }
        set
        {
          if (_groupingEnabled != value)
          {
            _groupingEnabled = value;
            if (_grid != null)
            {
              _grid._impl.FireHeaderHeightChanged(_header);
              _grid._impl.GridLayout.Update();
            }
          }
        }
      }

      public Grid Grid
      {
        get { return _grid; }
        set
        {
          _grid = value;
          if (_grid != null && !_grid.Sort.Enabled)
          {
            BeginSort();
            foreach (var column in _allColumns)
            {
              column.SortDirection = SortDirection.Undefined;
            }
            EndSort();
          }
          appearance.Initialize(_grid);
        }
      }

      public int Version
      {
        get { return _version; }
      }

      public IList<Column> GroupedColumns
      {
        get { return _groupedColumns; }
      }

      public IList<Column> SortedColumns
      {
        get { return _sortedColumns; }
      }

      public IList<Column> AllColumns
      {
        get { return _allColumns; }
      }

      public IList<Column> VisibleColumns
      {
        get { return _visibleColumns; }
      }

      public IList<SortInfo> Sort
      {
        get { return _sort; }
      }


      public ColumnScrollType ScrollType
      {
        get { return _scrollType; }
        set
        {
          if (!Equals(_scrollType, value))
          {
            _scrollType = value;
            RebuildXCache();
            _header.Invalidate();
            _header.InvalidateRows();
          }
        }
      }

      public ColumnStretchMode StretchMode
      {
        get { return _stretchMode; }
        set
        {
          if (!Equals(_stretchMode, value))
          {
            _stretchMode = value;
            RebuildXCache();
            _header.Invalidate();
            _header.InvalidateRows();
          }
        }
      }

      public bool AutoGenerated
      {
        get { return _autoGenerated; }
        set { _autoGenerated = value; }
      }

      public int HeaderLevel
      {
        get { return _headerLevel; }
        set
        {
          if (_headerLevel != value && _headerCollection != null)
          {
            _headerCollection.impl.MoveHeader(_header, value);
          }
        }
      }

      /// <summary>
      /// Gets or sets whether the header can be configured
      /// </summary>
      internal bool Configurable
      {
        get { return _configurable; }
        set { _configurable = value; }
      }

      internal Column FocusedColumn
      {
        get { return _focusedColumn; }
        set
        {
          if (!ReferenceEquals(_focusedColumn,value))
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

      /// <summary>
      /// Gets or sets whether the columns can be resized with mouse
      /// </summary>
      internal bool CanResizeColumns
      {
        get { return _canResizeColumns; }
        set { _canResizeColumns = value; }
      }

      internal void FireRebuildScroll()
      {
        if (_headerCollection != null)
        {
          _headerCollection.impl.UpdateHorizontalScroll();
        }
      }

      internal object Tag { get; set; }

      public IScrollManager ScrollManager
      {
        get { return _scrollManager; }
        set
        {
          if (!ReferenceEquals(_scrollManager,value))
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
        get { return _visibleWidth; }
        set
        {
            bool isRtl = _grid != null && _grid._impl.IsRightToLeft;
          if (_visibleWidth != value || _isRightToLeft != isRtl)
          {
              _isRightToLeft = isRtl;
            _visibleWidth = value;
            RebuildXCache();
            _header.Invalidate();
              if (!Equals(ColumnStretchMode.None,StretchMode))
              {
                  _header.InvalidateRows();
              }
          }
        }
      }

      public void Add(Column column, int index)
      {
        if (_dicoColumns.ContainsKey(column.Id))
        {
          ExceptionManager.Throw(ErrorExceptionType.ColumnAlreadyInserted);
        }
        _version++;

        _dicoColumns.Add(column.Id, column);
        _allColumns.Add(column);
        column.impl.Header = _header;
        column.impl.Index = _allColumns.Count - 1;
        UpdateVisible(column, column.Visible, index);

        if (column.Grouped)
        {
          UpdateGrouping(column, column.Grouped, -1);
        }
        UpdateSortedColumns(column, column.SortDirection, column.SortLevel);
        RebuildXCache();
        _header.Invalidate();
        _header.InvalidateRows();
        FireRebuildScroll();
        if (column.Filter != null)
        {
          RebuildFilter();
        }

        if (_grid != null)
        {
          _grid._impl.FireColumnAdded(column);
        }
      }

      public bool Remove(Column column)
      {
        if (_dicoColumns.TryGetValue(column.Id, out column))
        {
          bool sorted = !SortDirection.Undefined.Equals(column.SortDirection);
          if (_grid != null)
          {
            _grid._impl.FireColumnRemoving(column);
          }
          _version ++;
          column.impl.Header = null;
          _dicoColumns.Remove(column.Id);
          _allColumns.Remove(column);
          foreach (Column item in _allColumns)
          {
            if (item.Index > column.impl.Index)
            {
              item.impl.Index = item.Index - 1;
            }
          }
          column.impl.Index = -1;

          if (Equals(column, _focusedColumn))
          {
            SetFocusedColumn(null);
          }

          int visibleIndex = _focusedColumn != null ? _focusedColumn.Index : -1;
          _visibleColumns.Remove(column);
          for (int i = 0; i < _visibleColumns.Count; i++)
          {
            _visibleColumns[i].impl.UpdateVisibleIndex(i);
          }

          _groupedColumns.Remove(column);
          for (int i = 0; i < _groupedColumns.Count; i++)
          {
            _groupedColumns[i].impl.UpdateGroupIndex(i);
          }


          _sortedColumns.Remove(column);
          for (int i = 0; i < _sortedColumns.Count; i++)
          {
            _sortedColumns[i].impl.UpdateSortLevel(i, _sortedColumns[i].SortDirection);
          }

          RebuildXCache();

          if (visibleIndex >= 0 && _focusedColumn.Index != visibleIndex)
          {
            NotifyFocusedColumnChanged(_focusedColumn, _focusedColumn);
          }


          if (sorted)
          {
            RebuildSort();
            NotifySortChanged();
          }

          if (_grid != null)
          {
            _grid._impl.FireColumnRemoved(column);
          }

          _header.Invalidate();
          _header.InvalidateRows();
          _header._impl.FireRebuildScroll();

          if (column.Filter != null)
          {
            RebuildFilter();
          }

          return true;
        }
        return false;
      }

      public void ClearColumns()
      {
        _version++;
        foreach (Column column in _allColumns)
        {
          column.impl.Header = null;
          column.impl.Index = -1;
        }
        _allColumns.Clear();
        _dicoColumns.Clear();
        _groupedColumns.Clear();
        _sortedColumns.Clear();
        _visibleColumns.Clear();
        SetFocusedColumn(null);
        RebuildXCache();
        _header.Invalidate();
        _header.InvalidateRows();
        _header._impl.FireRebuildScroll();

        RebuildFilter();
      }

      public void UpdateGrouping(Column column, bool grouped, int index)
      {
        _version++;
        for (int i = 0; i < _groupedColumns.Count; i++)
        {
          if (_groupedColumns[i].Equals(column))
          {
            _groupedColumns.RemoveAt(i);
            break;
          }
        }
        if (grouped)
        {
          if (index >= 0 && index <= _groupedColumns.Count)
          {
            _groupedColumns.Insert(index, column);
          }
          else
          {
            _groupedColumns.Add(column);
          }
        }
        else
        {
          column.impl.UpdateGroupIndex(-1);
        }
        for (int i = 0; i < _groupedColumns.Count; i++)
        {
          _groupedColumns[i].impl.UpdateGroupIndex(i);
        }
        if (_grid != null)
        {
          _grid._impl.FireGroupingChanged(_header);
        }

        _header.Invalidate();
        _header.InvalidateRows();
        _header._impl.FireRebuildScroll();
      }

      public void ClearGroups()
      {
        _version++;
        bool removedGrouping = _groupedColumns.Count > 0;
        _groupedColumns.Clear();
        foreach (Column column in _allColumns)
        {
          column.impl.UpdateGroupIndex(-1);
        }
        if (removedGrouping && _grid != null)
        {
          _grid._impl.FireGroupingChanged(_header);
        }

        _header.Invalidate();
        _header.InvalidateRows();
        _header._impl.FireRebuildScroll();
      }

      public void UpdateVisible(Column column, bool value, int index)
      {
        _version++;
        int visibleIndex = _focusedColumn != null ? _focusedColumn.Index : -1;
        for (int i = 0; i < _visibleColumns.Count; i++)
        {
          if (_visibleColumns[i].Equals(column))
          {
            _visibleColumns.RemoveAt(i);
            break;
          }
        }
        if (value)
        {
          if (index >= 0 && index <= _visibleColumns.Count)
          {
            _visibleColumns.Insert(index, column);
          }
          else
          {
            _visibleColumns.Add(column);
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

        if (!column.Visible && Equals(column, _focusedColumn))
        {
          SetFocusedColumn(null);
        }
        RebuildXCache();

        if (visibleIndex >= 0 && _focusedColumn != null && _focusedColumn.Index != visibleIndex)
        {
          NotifyFocusedColumnChanged(_focusedColumn, _focusedColumn);
        }

        _header.Invalidate();
        _header.InvalidateRows();
        _header._impl.FireRebuildScroll();
      }

      public void ClearVisibleColumns()
      {
        _version++;
        _visibleColumns.Clear();
        foreach (Column column in _allColumns)
        {
          column.impl.UpdateVisibleIndex(-1);
        }
        SetFocusedColumn(null);
        RebuildXCache();
        _header.Invalidate();
        _header.InvalidateRows();
        _header._impl.FireRebuildScroll();
      }

      public void UpdateSortedColumns(Column column, SortDirection direction, int level)
      {
        _version++;
        BeginSort();
        for (int i = 0; i < _sortedColumns.Count; i++)
        {
          if (_sortedColumns[i].Equals(column))
          {
            _sortedColumns.RemoveAt(i);
            break;
          }
        }
        if (!SortDirection.Undefined.Equals(direction))
        {
          if (level >= 0 && level <= _sortedColumns.Count)
          {
            _sortedColumns.Insert(level, column);
          }
          else
          {
            _sortedColumns.Add(column);
          }
          for (int i = 0; i < _sortedColumns.Count; i++)
          {
            if (Equals(_sortedColumns[i], column))
            {
              _sortedColumns[i].impl.UpdateSortLevel(i, direction);
            }
            else
            {
              _sortedColumns[i].impl.UpdateSortLevel(i, _sortedColumns[i].SortDirection);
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
        _version++;
        BeginSort();
        _sortedColumns.Clear();
        foreach (Column column in _allColumns)
        {
          column.impl.ClearSort();
        }
        RebuildSort();
        EndSort();
      }

      public void RebuildSort()
      {
        _version++;
        IList<SortInfo> newSort = new List<SortInfo>();
        foreach (Column column in _sortedColumns)
        {
          if (!SortDirection.Undefined.Equals(column.SortDirection))
          {
            newSort.Add(new SortInfo(column.Id, column.Index,
                                     SortDirection.Ascending.Equals(column.SortDirection)
                                       ? SortDirection.Ascending
                                       : SortDirection.Descending));
          }
        }
        _sort = newSort;
      }

      public void UpdateLevel(int value)
      {
        if (_headerLevel != value)
        {
          _headerLevel = value;
        }
      }

      public void NotifyFocusedColumnChanged(Column prevColumn, Column newColumn)
      {
        if (_grid != null)
        {
          _grid._impl.FireFocusedColumnChanged(prevColumn, newColumn);
        }
      }

      private void FireSortChanged()
      {
        if (_grid != null)
        {
          _grid._impl.FireSortChanged();
        }
      }

      public int FullColumnWidth
      {
        get
        {
          int result = 0;
          foreach (Column column in _visibleColumns)
          {
            result += column.Width;
          }
          return result;
        }
      }

      public int FixedColumnWidth
      {
        get
        {
          int result = 0;
          foreach (Column column in _header.FixedColumns)
          {
            result += column.Width;
          }
          return result;
        }
      }

      /// <summary>
      /// Hit tests column by position
      /// </summary>
      /// <param name="position">horizontal position</param>
      /// <returns>Column or null of cant find it</returns>
      public Column HitTest(int position)
      {
        if (position >= 0 && _hitPositions.Count > 0)
        {
          int index = _hitPositions.BinarySearch(_hitPositions[0],
                                                 new HitPositionFinder(position, _isRightToLeft));

          if (index < 0)
          {
            index = ~index;
          }

          if (index < _hitPositions.Count)
          {
            return _hitPositions[index].Column;
          }
        }
        return null;
      }

      /// <summary>
      /// Gets virtual bounds of the column
      /// </summary>
      /// <param name="column">column to get bounds</param>
      /// <returns>Virtual bounds</returns>
      public XVector GetVirtualXVector(Column column)
      {
        XVector result;
        if (_virtualBounds.TryGetValue(column, out result))
        {
          return result;
        }
        return null;
      }
      /// <summary>
      /// Gets visible bounds of the column
      /// </summary>
      /// <param name="column">column to get bounds</param>
      /// <returns>Visible bounds</returns>
      public XVector GetVisibleXVector(Column column)
      {
        XVector result;
        if (_visibleBounds.TryGetValue(column, out result))
        {
          return result;
        }
        return null;
      }

      public void RebuildXCache()
      {
        _virtualBounds.Clear();
        _visibleBounds.Clear();
        _hitPositions.Clear();
        if (Equals(ColumnStretchMode.None, _stretchMode))
        {
          int fullColumnWidth = FullColumnWidth;
          int fixedColumnWidth = FixedColumnWidth;
          if (_visibleWidth > 0)
          {
            int scrollPosition = 0;
            int visibleWidth;
            int fullWidth;
            if (_scrollManager != null)
            {
              visibleWidth = _visibleWidth - fixedColumnWidth;
              fullWidth = fullColumnWidth - fixedColumnWidth;
              if (Equals(ColumnScrollType.Optimized, _header.ScrollType))
              {
                if (fullWidth > visibleWidth)
                {
                  scrollPosition = Math.Min(_scrollManager.HorizontalPosition, fullWidth - visibleWidth);
                }
              }
              else
              {
                scrollPosition = _scrollManager.HorizontalPosition;
              }
            }
            int x = 0;
            int i;
            for (i = 0; i < _header._impl.FixedColumnCount && i < _header._impl.VisibleColumns.Count; i++)
            {
              Column column = _header._impl.VisibleColumns[i];
              _virtualBounds.Add(column, new XVector(x, column.Width));
              _visibleBounds.Add(column, new XVector(x, column.Width));
              _hitPositions.Add(new HitPosition(x, column.Width, column));
              x += column.Width;
            }

            XVector prevVector = null;
            for (int j = _header._impl.FixedColumnCount; j < _header._impl.VisibleColumns.Count; j++)
            {
              Column column = _header._impl.VisibleColumns[j];

              XVector virtualVector;
              if (prevVector != null)
              {
                virtualVector = new XVector(prevVector.X + prevVector.Width, column.Width);
              }
              else
              {
                virtualVector = new XVector(x - scrollPosition, column.Width);
              }
              _virtualBounds.Add(column, virtualVector);
              int visibleX = Math.Max(fixedColumnWidth, virtualVector.X);
              int visibleRight = virtualVector.X + virtualVector.Width;
              visibleRight = Math.Min(visibleRight, _visibleWidth);
              visibleRight = Math.Max(visibleRight, visibleX);

              XVector visibleVector = new XVector(visibleX, (visibleRight - visibleX));
              _visibleBounds.Add(column, visibleVector);

              if (visibleVector.Width > 0)
              {
                _hitPositions.Add(new HitPosition(x, visibleVector.Width, column));
              }
              x += visibleVector.Width;
              scrollPosition = x - scrollPosition < fixedColumnWidth ? scrollPosition : 0;
              prevVector = virtualVector;
            }
          }
        }
        else if (_visibleWidth > 0)
        {
          var columns = _header._impl.VisibleColumns;
          int fullWidth = 0;
          foreach (Column column in columns)
          {
            fullWidth += column.Width;
          }
          double ratioPerPixel = (double)fullWidth / (double)_visibleWidth;
          if (ratioPerPixel > 0)
          {
            int x = 0;
            int i;
            for (i = 0; i < columns.Count - 1; i++)
            {
              Column column = columns[i];
              int visibleWidth = (int)(column.Width / ratioPerPixel);
              _virtualBounds.Add(column, new XVector(x, visibleWidth));
              _visibleBounds.Add(column, new XVector(x, visibleWidth));
              _hitPositions.Add(new HitPosition(x, visibleWidth, column));
              x += visibleWidth;
            }
            Column lastColumn = columns.Count > 0 ? columns[columns.Count - 1] : null;
            if (lastColumn != null)
            {
              int visibleWidth = _visibleWidth - x;
              _virtualBounds.Add(lastColumn, new XVector(x, visibleWidth));
              _visibleBounds.Add(lastColumn, new XVector(x, visibleWidth));
              _hitPositions.Add(new HitPosition(x, visibleWidth, lastColumn));
            }
          }
        }
        if (_isRightToLeft)
        {
          foreach (var item in _virtualBounds)
          {
            item.Value.UpdateX(_visibleWidth - (item.Value.X + item.Value.Width));
          }
          foreach (var item in _visibleBounds)
          {
            item.Value.UpdateX(_visibleWidth - (item.Value.X + item.Value.Width));
          }
          for (int i = _hitPositions.Count - 1; i >= 0; i--)
          {
            HitPosition item = _hitPositions[i];
            _hitPositions[i] = new HitPosition(_visibleWidth - (item.Position + item.Width), item.Width, item.Column);
          }
        }
      }

      private void SetFocusedColumn(Column column)
      {
        if (!ReferenceEquals(_focusedColumn, column))
        {
          Column prevColumn = _header.FocusedColumn;
          _focusedColumn = column;

          if (_grid != null && Equals(FocusMode.Cell, _grid.FocusSettings.Mode))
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
          NotifyFocusedColumnChanged(prevColumn, _focusedColumn);
        }
      }

      internal void EnsureColumnVisible(Column column)
      {
        if (column.Visible && _scrollManager != null)
        {
          XVector xv = GetVisibleXVector(column);
          XVector txv = GetVirtualXVector(column);
          if (xv == null || txv == null)
          {
            return;
          }
          if (txv.X < xv.X)
          {
            _scrollManager.HorizontalPosition -= xv.X - txv.X;
          }
          else if (xv.X == txv.X && txv.X + txv.Width > _visibleWidth)
          {
            _scrollManager.HorizontalPosition += txv.X + txv.Width - _visibleWidth;
          }
        }
      }

      public void BeginSort()
      {
        _sortRequest++;
      }

      public void NotifySortChanged()
      {
        _sortChanged = true;
        if (_sortRequest == 0)
        {
          FireSortChanged();
          _sortChanged = false;
        }
      }

      public void EndSort()
      {
        _sortRequest--;
        if (_sortChanged && _sortRequest == 0)
        {
          FireSortChanged();
          _sortChanged = false;
        }
      }

      internal void CopyTo(Impl impl)
      {
        impl.Tag = Tag;
        impl._autoGenerated = _autoGenerated;
        impl._canResizeColumns = _canResizeColumns;
        impl._columnPanelHeight = _columnPanelHeight;
        impl._groupPanelHeight = _groupPanelHeight;
        impl._groupingEnabled = _groupingEnabled;
        impl._fixedColumnCount = _fixedColumnCount;
        impl._headerLevel = _headerLevel;
        if (_spacing != null)
        {
          impl.Spacing.Top = _spacing.Top;
          impl.Spacing.Bottom = _spacing.Bottom;
        }
        impl._version = _version + 1;
        impl._visible = _visible;
        impl._visibleWidth = _visibleWidth;
        impl._stretchMode = _stretchMode;
        impl._scrollType = _scrollType;
      }

      private void OnHorizontalScrollChanged(object sender, ScrollChangeEventArgs e)
      {
        RebuildXCache();
      }

      private void OnHeaderFilterChanged(object sender, EventArgs args)
      {
        if (_headerCollection != null)
        {
          _headerCollection.impl.FireRebuildFilter(_header);
          _header.Invalidate();
        }
      }

      private bool filterRemoving;

      internal void FilterRemove()
      {
        filterRemoving = true;
        for (int i = 0; i < AllColumns.Count; i++)
        {
          Column column = AllColumns[i];
          column.impl.Filter = null;
        }
        filterRemoving = false;
        RebuildFilter();
      }


      internal void RebuildFilter()
      {
        filterEditing = false;
        if (!filterRemoving)
        {
          List<IFilter> filters = new List<IFilter>();
          for (int i = 0; i < AllColumns.Count; i++)
          {
            Column column = AllColumns[i];
            IFilter curFilter;
            if (column.impl.FilterEditing)
            {
                curFilter = column.impl.FilterEditor as IFilter ?? column.impl.Filter;
              filterEditing = true;
            }
            else
            {
              curFilter = column.impl.Filter;
            }
            if (curFilter != null)
            {
              filters.Add(curFilter);
            }
          }
          filter.ColumnFilters = filters.Count > 0 ? filters : null;
        }
      }

      private bool filterEditing;

      public bool FilterEditing
      {
        get { return filterEditing; }
      }

      public IFilter Filter
      {
        get { return filter.ColumnFilters != null && filter.ColumnFilters.Count>0 ? filter : null; }
      }

      #region Nested type: ColumnFilter

      private sealed class ColumnFilter : IFilter
      {
        public ColumnFilter(EventHandler<EventArgs> eventHandler)
        {
          FilterUpdated += eventHandler;
        }

        #region IFilter Members

        private List<IFilter> columnFilters;

        public List<IFilter> ColumnFilters
        {
          get { return columnFilters; }
          set
          {
            if (columnFilters != null || value != null)
            {
              columnFilters = value;
              if (FilterUpdated != null)
              {
                FilterUpdated(this, EventArgs.Empty);
              }
            }
          }
        }

        public bool IsFiltered(Row row)
        {
          if (columnFilters != null)
          {
            for (int i = 0; i < columnFilters.Count; i++)
            {
              if (columnFilters[i].IsFiltered(row))
              {
                return true;
              }
            }
          }
          return false;
        }

        public event EventHandler<EventArgs> FilterUpdated;

        #endregion
      }

      #endregion
      internal void FireAppearanceHeaderChanged()
      {
          _header.Invalidate();
      }

      internal void FireAppearanceRowsChanged()
      {
          _header.InvalidateRows();
      }
      internal Appearance GetFinalEvenAppearance()
      {
          if (!appearance.ShouldSerializeEvenRows())
          {
              if (_grid != null)
              {
                  if (!_grid.Appearance.ShouldSerializeEvenRows())
                  {
                      if (_grid.Theme != null)
                      {
                          return _grid.Theme.Renderers.GridRenderer.Appearance.EvenRow;
                      }
                  }
                  return _grid.Appearance.EvenRows;
              }
          }
          return appearance.EvenRows;
      }

      internal Appearance GetFinalOddAppearance()
    {
        if (!appearance.ShouldSerializeOddRows())
        {
            if (_grid != null)
            {
                if (!_grid.Appearance.ShouldSerializeOddRows())
                {
                    if (_grid.Theme != null)
                    {
                        return _grid.Theme.Renderers.GridRenderer.Appearance.OddRow;
                    }
                }
                return _grid.Appearance.OddRows;
            }
        }
      return appearance.OddRows;
    }
      internal Appearance GetFinalGroupPanelAppearance()
      {
          if (!appearance.ShouldSerializeGroupPanel())
          {
              if (_grid != null)
              {
                  if (!_grid.Appearance.ShouldSerializeGroupPanel())
                  {
                      if (_grid.Theme != null)
                      {
                          return _grid.Theme.Renderers.GridRenderer.Appearance.GroupPanel;
                      }
                  }
                  return _grid.Appearance.GroupPanel;
              }
          }
          return appearance.GroupPanel;
      }


      public MergedColumnCollection MergedColumns
      {
        get { return _mergedColumns; }
      }

      #region Nested type: HitPosition

      private struct HitPosition
      {
        private readonly Column _column;
        private readonly int _position;
        private readonly int _width;


        public HitPosition(int position, int width, Column column)
        {
          _position = position;
          _width = width;
          _column = column;
        }


        public int Position
        {
          get { return _position; }
        }

        public int Width
        {
          get { return _width; }
        }

        public Column Column
        {
          get { return _column; }
        }

        /// <summary>
        /// Gets string representation
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
          return string.Format(
            "Position={0} ,Column={1}", _position, _column);
        }
      }

      #endregion

      #region Nested type: HitPositionFinder

      private struct HitPositionFinder : IComparer<HitPosition>
      {
        private readonly int _position;
        private readonly bool _isRtl;
        public HitPositionFinder(int position, bool isRtl)
        {
          _position = position;
            _isRtl = isRtl;
        }


        #region IComparer<HitPosition> Members

        public int Compare(HitPosition x, HitPosition y)
        {
            if (!_isRtl)
            {
                if (_position < x.Position)
                {
                    return 1;
                }
                if (_position >= x.Position + x.Width)
                {
                    return -1;
                }
            }
            else
            {
                if (_position > x.Position + x.Width)
                {
                    return 1;
                }
                if (_position <= x.Position)
                {
                    return -1;
                }
            }
          return 0;
        }

        #endregion
      }

      #endregion

      #region Nested type: XVector

      /// <summary>
      /// Horizontal vector - base on the column bounds
      /// </summary>
      public sealed class XVector
      {
        private readonly int _width;
        private int _x;
        public XVector(int x, int width)
        {
          _x = x;
          _width = width;
        }

        public int X
        {
          get { return _x; }
        }

        public int Width
        {
          get { return _width; }
        }

      internal void UpdateX(int newX)
      {
          _x = newX;
      }

        /// <summary>
        /// Gets string representation
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
          return string.Format(
            "X={0} ,Width={1}", _x, _width);
        }
      }

      #endregion
    }

    #endregion

    #region Nested type: MergedColumnCollection

    /// <summary>
    /// Strongle typed collection of merged columns
    /// </summary>
    public class MergedColumnCollection : IEnumerable<MergedColumn>
    {
      readonly Header _header;
      readonly List<MergedColumn> _mergedColumns = new List<MergedColumn>();

      internal MergedColumnCollection(Header header)
      {
        _header = header;
      }

      /// <summary>
      /// Creates new merged column
      /// </summary>
      /// <param name="text">text to display on merged column</param>
      /// <returns>new MergedColumm</returns>
      public MergedColumn CreateNew(string text)
      {
        var mergedColumn = new MergedColumn(_header);
        mergedColumn.Text = text;
        _mergedColumns.Add(mergedColumn);
        return mergedColumn;
      }

      #region IEnumerable<MergedColumn> Members

      /// <summary>
      /// Gets merged columns
      /// </summary>
      /// <returns>Merged Columns</returns>
      public IEnumerator<MergedColumn> GetEnumerator()
      {
        return _mergedColumns.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      #endregion

      /// <summary>
      /// Gets MergedColumn by index
      /// </summary>
      /// <param name="index"> </param>
      /// <returns></returns>
      public MergedColumn this[int index]
      {
        get { return index >= 0 && index < _mergedColumns.Count ? _mergedColumns[index] : null; }
      }

      /// <summary>
      /// Gets count
      /// </summary>
      public int Count
      {
        get { return _mergedColumns.Count; }
      }
    }

    #endregion

    #region Nested type: SerializationIndexInfo

    private class SerializationIndexInfo
    {
      private Column column;
      private int id;
      public SerializationIndexInfo(int id, Column column)
      {
        this.id = id;
        this.column = column;
      }

      public int Id
      {
        get { return id; }
      }

      public Column Column
      {
        get { return column; }
      }
    }

    #endregion

    #region Nested type: SerializationSortInfo

    private class SerializationSortInfo
    {
      private Column column;
      private int id;
      private SortDirection sortDirection;

      public SerializationSortInfo(int id, SortDirection sortDirection, Column column)
      {
        this.id = id;
        this.sortDirection = sortDirection;
        this.column = column;
      }

      public int Id
      {
        get { return id; }
      }

      public SortDirection SortDirection
      {
        get { return sortDirection; }
      }

      public Column Column
      {
        get { return column; }
      }
    }

    #endregion

    #region Nested type: SortedColumnCollection

    /// <summary>
    /// Collection of sorted columns
    /// </summary>
    public sealed class SortedColumnCollection : IEnumerable<Column>
    {
      private readonly Header header;

      /// <summary>
      /// Creates new SortedColumnCollection
      /// </summary>
      /// <param name="header"> header that collection belonged to </param>
      internal SortedColumnCollection(Header header)
      {
        this.header = header;
      }

      /// <summary>
      /// Gets count of sorted columns
      /// </summary>
      public int Count
      {
        get { return header._impl.SortedColumns.Count; }
      }

      /// <summary>
      /// Gets sorted column by the index
      /// </summary>
      /// <param name="index"> index to get </param>
      /// <returns> Column </returns>
      public Column this[int index]
      {
        get { return index >= 0 && index < header._impl.SortedColumns.Count ? header._impl.SortedColumns[index] : null; }
      }

      /// <summary>
      /// Clears sorting 
      /// </summary>
      public void Clear()
      {
        header._impl.ClearSort();
      }


      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// Gets strongly type enumerator
      /// </summary>
      /// <returns> enumerator </returns>
      public IEnumerator<Column> GetEnumerator()
      {
        return new Enumerator(header);
      }

      private struct Enumerator : IEnumerator<Column>
      {
        public Enumerator(Header header)
          : this()
        {
          enumerator = header._impl.SortedColumns.GetEnumerator();
        }

        private readonly IEnumerator<Column> enumerator;
        private Column current;

        public void Dispose()
        {
          current = null;
          enumerator.Dispose();
        }

        public bool MoveNext()
        {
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
    }

    #endregion

    #region Nested type: VisibleColumnCollection

    /// <summary>
    /// Collection of visible columns
    /// </summary>
    public sealed class VisibleColumnCollection : IEnumerable<Column>
    {
      private readonly Header header;

      /// <summary>
      /// Creates new VisibleColumnCollection
      /// </summary>
      /// <param name="header"> header to which this collection is related </param>
      internal VisibleColumnCollection(Header header)
      {
        this.header = header;
      }

      /// <summary>
      /// Gets count of the visible columns
      /// </summary>
      public int Count
      {
        get { return header._impl.VisibleColumns.Count; }
      }

      /// <summary>
      /// Gets visible column by the index
      /// </summary>
      /// <param name="index"> index to get </param>
      /// <returns> Column </returns>
      public Column this[int index]
      {
        get { return index >= 0 && index < header._impl.VisibleColumns.Count ? header._impl.VisibleColumns[index] : null; }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// Gets strongly type enumerator
      /// </summary>
      /// <returns> enumerator </returns>
      public IEnumerator<Column> GetEnumerator()
      {
        return header._impl.VisibleColumns.GetEnumerator();
      }

      /// <summary>
      /// Clears visible columns
      /// </summary>
      public void Clear()
      {
        header._impl.ClearVisibleColumns();
      }
    }

    #endregion
  }
}
