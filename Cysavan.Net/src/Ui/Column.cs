using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Design;
using Cysavan.Net.Editors;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// <para>Represents a column object that holds properties associated with a single column of a Grid</para>
    /// Key features:
    /// <list type="bullet">
    /// <item>A cell contained in Column object created automatically</item>
    /// <item>Stores the column id.</item>
    /// <item>Stores an individual column width.</item>
    /// <item>Store an individual column alignment, column heading, column appearance such as a background color,
    /// font type, font size, etc.</item>
    /// <item>Show or hide a column.</item>
    /// <item>Force word wrap for a specified column on a Set the column width by the longest row text.</item>
    /// </list>
    /// </summary>
    public sealed partial class Column : ICloneable
    {
        #region Fields
        internal bool _allowIdChangies;
        bool _needActivateFilter;
        internal readonly Impl impl;
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column" /> class.</summary>
        public Column()
        {
            impl = new Impl(this, null);

            Appearance.CaptionTextAlignment = ContentAlignment.MiddleCenter;
            impl.Width = Preferences.Grid.ColumnDefaultWidth;
            impl.Visible = true;
            impl.Editable = false;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// The text displayed on the table header is taken from the <paramref name="id"/> parameter.
        /// </summary>
        /// <param name="id">column id,name</param>
        public Column(string id)
            : this(id, id)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// </summary>
        /// <param name="id">the identifier of the column (used when saving / loading configuration)</param>
        /// <param name="label">the name is displayed in the table header</param>
        public Column(string id, string label)
            : this(id, label, Preferences.Grid.ColumnDefaultWidth)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// </summary>
        /// <param name="id">column id,name</param>
        /// <param name="label">column name</param>
        /// <param name="width">column width</param>
        public Column(string id, string label, int width)
            : this(id, label, width, null)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// </summary>
        /// <param name="id">column id,name</param>
        /// <param name="label">column name</param>
        /// <param name="width">column width</param>
        /// <param name="alignment">column alignment</param>
        public Column(string id, string label, int width, ContentAlignment? alignment)
            : this(id, label, width, alignment, true)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// </summary>
        /// <param name="id">column id,name</param>
        /// <param name="label">column name</param>
        /// <param name="width">column width</param>
        /// <param name="alignment">column alignment</param>
        /// <param name="visible">visibility of the column</param>
        public Column(string id, string label, int width, ContentAlignment? alignment, bool visible)
            : this(id, label, width, alignment, visible, false)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Cysavan.Net.Ui.Column"/> class.
        /// </summary>
        /// <param name="id">column id,name</param>
        /// <param name="label">column name</param>
        /// <param name="width">column width</param>
        /// <param name="alignment">column alignment</param>
        /// <param name="visible">visibility of the column</param>
        /// <param name="editable">whether the cell values can be editable</param>
        public Column(string id, string label, int width, ContentAlignment? alignment, bool visible, bool editable)
        {
            if (id == null) { throw new ArgumentNullException(nameof(id)); }
            if (label == null) { throw new ArgumentNullException(nameof(label)); }

            impl = new Impl(this, id);
            impl.Name = label;

            Appearance.CaptionTextAlignment = alignment ?? ContentAlignment.MiddleCenter;
            Appearance.CellTextAlignment = alignment;

            impl.Width = width;
            impl.Visible = visible;
            impl.Editable = editable;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the merged column object if the column is merged. Otherwise it returns null.
        /// </summary>
        public MergedColumn MergedColumn
        {
            get { return impl.MergedColumn; }
        }

        /// <summary>
        /// Returns or sets the <see cref="UITypeEditor" /> editor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeEditor Filter
        {
            get { return impl.FilterEditor; }
            set { impl.FilterEditor = value; }
        }
        /// <summary>
        /// Removes the column filter.
        /// </summary>
        public void FilterRemove()
        {
            impl.Filter = null;
        }
        /// <summary>Returns True if has a filter. Otherwise returns False.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasFilter
        {
            get { return (impl.Filter != null) ; }
        }

        /// <summary>
        /// Determines the appearance of the column.
        /// </summary>
        [TypeConverter(typeof(DesignCollectionTypeConverter))]
        [Description("Specifies appearance of the column")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ColumnAppearance Appearance
        {
            get { return impl._columnAppearance; }
        }
        bool ShouldSerializeAppearance()
        {
            return impl._columnAppearance != null &&
                   (impl._columnAppearance.ShouldSerializeCaptionFont() ||
                    impl._columnAppearance.ShouldSerializeCaptionImageSettings() ||
                    impl._columnAppearance.ShouldSerializeCaptionTextAlignment() ||
                    impl._columnAppearance.ShouldSerializeCaptionTextSettings() ||
                    impl._columnAppearance.ShouldSerializeCaptionColor() ||
                    impl._columnAppearance.ShouldSerializeCellFont() ||
                    impl._columnAppearance.ShouldSerializeCellImageSettings() ||
                    impl._columnAppearance.ShouldSerializeCellTextAlignment() ||
                    impl._columnAppearance.ShouldSerializeCellTextSettings() ||
                    impl._columnAppearance.ShouldSerializeCellForeColor() ||
                    impl._columnAppearance.ShouldSerializeCellBackColor());
        }

        /// <summary>
        /// Column identifier
        /// </summary>
        [Description("Column identifier")]
        public string Id
        {
            get { return impl._id; }
            set
            {
                if (_allowIdChangies || String.IsNullOrEmpty(impl._id))
                    impl.SetNewId(value);
                else
                    ExceptionManager.Throw(ErrorExceptionType.ColumnIdReinitialization);
            }
        }

        /// <summary>
        /// A table header object that belongs that contains current column.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Header Header
        {
            get { return impl.Header; }
        }

        /// <summary>
        /// Column width.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("Column width")]
        public int Width
        {
            get { return impl.Width; }
            set { impl.Width = value; }
        }

        /// <summary>
        /// Text in column caption.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("Text in column caption")]
        public string Name
        {
            get { return impl.Name; }
            set { impl.Name = value; }
        }

        /// <summary>
        /// Description of the column binded to DataSource. Will be shown as tooltip over column caption.
        /// </summary>
        [Description("Specifies description of the column that is displayed as a tooltip over the column capiton")]
        public string Description
        {
            get { return impl.Description; }
            set { impl.Description = value; }
        }
        /// <summary>
        /// Returns or sets a image displayed on Caption.
        /// </summary>
        [Description("Specifies an image displayed on the column caption")]
        public Image CaptionImage
        {
            get { return impl.CaptionImage; }
            set { impl.CaptionImage = value; }
        }

        /// <summary>
        /// Returns or sets a image displayed on Cell.
        /// </summary>
        [Description("Specifies an image displayed in cells related to this column")]
        [DefaultValue(typeof(Image), null)]
        public Image CellImage
        {
            get { return impl.CellImage; }
            set { impl.CellImage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the column has input focus.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Focused
        {
            get { return impl.Focused; }
            set { impl.Focused = value; }
        }

        /// <summary>
        /// Indicates the index of a column relative to all grid columns. 
        /// The columns order in the Header.Columns indicates the column relative to all columns. 
        /// The Column.Index property sets a column's position in the df Header.Columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]        
        public int Index
        {
            get { return impl.Index; }
        }

        bool ShouldSerializeFocused() { return false; }

        /// <summary>
        /// Gets or sets a value indicating whether the column is visible.
        /// </summary>
        [Description("Specifies whether the column is visible")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return impl.Visible; }
            set { impl.Visible = value; }
        }

        /// <summary>
        /// Indicates the index of a column relative to all visible grid VisibleColumns.
        /// The VisibleColumns order in the Header.Columns indicates the column relative to all visible columns. 
        /// Invisible columns have a VisibleIndex property values - is -1.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleIndex
        {
            get { return impl.VisibleIndex; }
            set { impl.VisibleIndex = value; }
        }

        /// <summary>
        /// Used to determine whether a column is part of the grid group.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Grouped
        {
            get { return impl.Grouped; }
            set { impl.Grouped = value; }
        }
        /// <summary>
        /// Determines whether the grid rows can be grouped by this Column.
        /// </summary>
        [DefaultValue(true)]
        [Description("Specifies whether Rows can be grouped by this Column")]
        public bool Groupable
        {
            get { return impl.Groupable; }
            set { impl.Groupable = value; }
        }
        /// <summary>
        /// Gets or sets the index of a column in the Grid.GroupedColumns collection.
        /// </summary>
        [Browsable(false)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GroupIndex
        {
            get { return impl.GroupIndex; }
            set { impl.GroupIndex = value; }
        }
        /// <summary>
        /// Indicates sorting order for a column.
        /// </summary>
        [Browsable(false)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortDirection SortDirection
        {
            get { return impl.SortDirection; }
            set { impl.SortDirection = value; }
        }
        /// <summary>
        /// Returns or sets an <see cref="IFormat"/> object used to format and parse text displayed in cells.
        /// </summary>
        [Editor(typeof(FormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColumnFormatTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Specifies a IFormat object to format and parse text displayed in cells")]
        public IFormat Format
        {
            get { return impl.Format; }
            set { impl.Format = value; }
        }
        /// <summary>
        /// Gets or sets a column sort level.
        /// </summary>
        [Browsable(false)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SortLevel
        {
            get { return impl.SortLevel; }
        }
        /// <summary>
        /// <para>Returns or sets a UITypeEditor to be used to edit this column values.</para>
        /// <para>The following built-in UITypeEditor classes can be used:</para>
        /// <list type="bullet">
        /// <item><see cref="TextBoxEditor"/></item>
        /// <item><see cref="SpinEditor"/></item>
        /// <item><see cref="ColorEditor"/></item>
        /// <item><see cref="DateUpDownEditor"/></item>
        /// <item><see cref="MultilineTextEditor"/></item>
        /// </list>
        /// <para>
        /// Do not use UITypeEditor directly if <see cref="SpinEditor"/> or other descendants are used.
        /// E.g. the Editor = SpinEditor line will result in a runtime exception.
        /// Instead, use Editor = SpinEditor.Instance.
        /// </para>
        /// </summary>
        [TypeConverter ( typeof (ColumnEditorTypeConverter ) ) ]
        [Editor ( typeof ( EditorPicker ), typeof(UITypeEditor ) ) ]
        [Description("Specifies UITypeEditor to edit cell")]
        public UITypeEditor Editor
        {
            get { return impl.Editor; }
            set { impl.Editor = value; }
        }

        /// <summary>
        /// Determines whether cell values can be editable.
        /// </summary>
        [Description("Indicates whether cells, belonging to this column can be editable")]
        public bool Editable
        {
            get { return impl.Editable; }
            set { impl.Editable = value; }
        }

        /// <summary>
        /// Can be used to determine whether the user can sort by this column.
        /// </summary>
        [Description("Indicates whether the user can sort by this column")]
        public bool Sortable
        {
            get { return impl.Sortable; }
            set { impl.Sortable = value; }
        }

        /// <summary>
        /// Determines whether the user can resize this column.
        /// </summary>
        [Description("Indicates whether the user can resize this column")]
        public bool Resizable
        {
            get { return impl.Resizable; }
            set { impl.Resizable = value; }
        }
        /// <summary>
        /// Determines whether the user can move this column to another position.
        /// </summary>
        [Description("Indicates whether the user can move this column")]
        public bool Movable
        {
            get { return impl.Movable; }
            set { impl.Movable = value; }
        }


        #endregion
        #region Public Methods
        /// <summary>
        /// Measure and returns the maximum column width needed to display all the text from the cells related to this column.
        /// </summary>
        /// <param name="visibleRows">If True, measure will be performed only for visible rows, 
        /// otherwise measurement will be done for all rows (even hidden by scrolling).</param>
        /// <returns>measured width of the maximum text width related to the rows</returns>
        public int MeasureOptimalCellWidth(bool visibleRows)
        {
            
            int width = 0;
            Grid grid = impl.Header != null ? impl.Header.Grid : null;
            if (grid != null && grid.Rows.Count > 0)
            {
                Row topRow = visibleRows ? grid.Rows.TopVisibleRow : grid.Rows[0];
                Row bottomRow = visibleRows ? grid.Rows.BottomVisibleRow : grid.Rows[grid.Rows.Count - 1];
                if (topRow != null && bottomRow != null)
                {
                    int bottomIndex = bottomRow.VisibleIndex;
                    int topIndex = topRow.VisibleIndex;
                    for (int i = topIndex; i <= bottomIndex; i++)
                    {
                        Row currentRow = grid.Rows[i];
                        if (currentRow.Header == Header) // it's very important!
                        {
                            int maximum = currentRow[this].OptimalWidth;
                            // indent
                            if (VisibleIndex == 0)
                            {
                                // first column, first row:  every time has an indent
                                int rowIndent = PaintHelper.HierarchicalIndent(currentRow.Grid, currentRow.node.RealLevel);
                                int indent = PaintHelper.HierarchicalIndent(currentRow.Grid, Header.Level);
                                if (indent < rowIndent)
                                    maximum += rowIndent - indent;
                            }
                            // /indent
                            if (maximum > width)
                                width = maximum;
                        }
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// Measure and returns the width of the text in the column header.
        /// </summary>
        /// <returns></returns>
        public int MeasureOptimalCaptionWidth()
        {
            int width = 0;
            Grid grid = impl.Header != null ? impl.Header.Grid : null;
            if (grid != null)
            {
                Image image = CaptionImage;
                // Image Start
                if (image != null)
                {
                    width += image.Width + Appearance.CaptionImageSettings.Padding.Horizontal;
                }
                // /Image End
                using (Graphics g = grid.CreateGraphics())
                {
                    Font font = Appearance.CaptionFont;
                    font = font ?? grid.Render.DefaultFont;
                    width += grid.Render.TextMetrics(Name, font, g).Width;
                    // TextPadding
                    width += Appearance.CaptionTextSettings.Padding.Horizontal;
                    // /TextPadding                    
                }
                // Filter
                if (Filter != null)
                {
                    width += Resources.icon_filter.Width + 2;
                }
                // /Filter
                // Sort Icon
                if (SortDirection != SortDirection.Undefined)
                {
                    width += GDIPlusRender.Instance.SortIconMetrics().Width;
                }
                // /Sort Icon
            }
            return width;        
        }
        /// <summary>
        /// Performs the necessary auto-scroll column to the visible area.
        /// To do this, you can change the column visibility property (see <see cref="Column.Visible"/>).
        /// After that, scroll the column horizontally into the currently visible area, if necessary.
        /// </summary>
        public void EnsureVisible()
        {
            if (this.Header != null)
            {
                this.Visible = true;
                Header._impl.EnsureColumnVisible(this);
            }
        }
        /// <summary>
        /// Update a column header and cells related to the column.
        /// </summary>
        public void Invalidate()
        {
            Grid grid = impl.Header != null ? impl.Header.Grid : null;
            if (grid != null)
            {
                
                Header.Impl.XVector vector = impl.Header._impl.GetVisibleXVector(this);
                if (vector != null)
                {
                    if (impl.Header.Level == 0) // invalidate column panel
                    {
                        int indent = PaintHelper.HierarchicalIndent(grid, 0);
                        Rectangle rect = new Rectangle(vector.X + indent, 
                            Header.GroupingEnabled ? Header.GroupPanelHeight : 0,
                            vector.Width, Header.ColumnPanelHeight);
                        if (rect.Height > 0 && rect.Width > 0)
                            grid.Invalidate(rect, false);
                        // invalidate group panel
                        if (Grouped && impl.Header.GroupingEnabled && impl.Header.GroupPanelHeight > 0)
                        {
                            // if grouping panel enabled then invalidate grouping panel
                            Rectangle groupRect = Cysavan.Net.Internal.Helper.GetGroupedColumnBounds(grid, this, null, grid.ClientRectangle);
                            if (groupRect.Height > 0 && groupRect.Width > 0)
                                grid.Invalidate(groupRect, false);
                        }
                    }
                    else // hierarchy row column panel
                    {
                        Row topRow = grid.Rows.TopVisibleRow;
                        Row bottomRow = grid.Rows.BottomVisibleRow;
                        if (topRow != null && bottomRow != null)
                        {
                            int bottomIndex = bottomRow.VisibleIndex;
                            int topIndex = topRow.VisibleIndex;
                            for (int i = topIndex; i <= bottomIndex; i++)
                            {
                                Row currentRow = grid.Rows[i];
                                if (currentRow.ChildIndex == 0) // if row is fist in the group
                                {
                                    if (currentRow.Header == Header)
                                    {
                                        int indent = PaintHelper.HierarchicalIndent(grid, currentRow.node.RealLevel);
                                        Rectangle rect = new Rectangle(vector.X + indent, currentRow.Bounds.Top - Header.ColumnPanelHeight,
                                            vector.Width, Header.ColumnPanelHeight);
                                        if (rect.Height > 0 && rect.Width > 0)
                                            grid.Invalidate(rect, false);
                                        // invalidate group panel
                                        if (Grouped && impl.Header.GroupingEnabled && impl.Header.GroupPanelHeight > 0)
                                        {
                                            // if grouping panel enabled then invalidate grouping panel
                                            Rectangle groupRect = Cysavan.Net.Internal.Helper.GetGroupedColumnBounds(grid, this, currentRow.Parent, grid.ClientRectangle);
                                            if (groupRect.Height > 0 && groupRect.Width > 0)
                                                grid.Invalidate(groupRect, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } 
                else // try invalidate grouping panel
                {
                    // invalidate group panel
                    if (Grouped && impl.Header.GroupingEnabled && impl.Header.GroupPanelHeight > 0)
                    {
                        // if grouping panel enabled then invalidate grouping panel
                        Rectangle groupRect = Cysavan.Net.Internal.Helper.GetGroupedColumnBounds(grid, this, null, grid.ClientRectangle);
                        if (groupRect.Height > 0 && groupRect.Width > 0)
                            grid.Invalidate(groupRect, false);
                    }
                }
            }
        }
        /// <summary>Update column cells.</summary>
        public void InvalidateCells()
        {
            Grid grid = impl.Header != null ? impl.Header.Grid : null;
            if (grid != null)
            {
                Row topRow = grid.Rows.TopVisibleRow;
                Row bottomRow = grid.Rows.BottomVisibleRow;
                if (topRow != null && bottomRow != null)
                {
                    int bottomIndex = bottomRow.VisibleIndex;
                    int topIndex = topRow.VisibleIndex;
                    for (int i = topIndex; i <= bottomIndex; i++)
                    {
                        Row currentRow = grid.Rows[i];
                        if (currentRow.Header == Header)
                        {
                            currentRow[this].Invalidate();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Indicates whether this column can be adjusted by the end user to any width.         
        /// </summary>
        /// <seealso cref="Column"/>
        [DefaultValue(true)]
        [Description("Specifies whether the column can be adjusted by the end user")]
        public bool Adjustable
        {
            get { return impl.Adjustable; }
            set { impl.Adjustable = value; }
        }
        /// <summary>
        /// Determines whether this column can be displayed in the column configurator, 
        /// which is invoked by right-clicking on the header.
        /// </summary>
        [Description("Indicates whether this column can be displayed in the column configurator when the user right-clicks on the header")]
        [DefaultValue(true)]
        public bool Configurable
        {
            get { return impl.Configurable; }
            set { impl.Configurable = value; }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the column. 
        /// </summary>
        [Browsable(false)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Tag
        {
            get { return impl.Tag; }
            set { impl.Tag = value; }
        }
        /// <summary>
        /// Adjust column width according to the longest cell value.
        /// </summary>
        /// <param name="withCaption">Adjust with caption</param>
        /// <param name="visibleRows">Adjust using visible rows only.</param>
        public void Adjust(bool withCaption, bool visibleRows)
        {
            if (Visible && Adjustable) // если колонка видимая, то можем корректировать её ширину.
            {
                // ширина колонки с учетом колонок
                int columnWidth = MeasureOptimalCellWidth(visibleRows);
                if (withCaption)
                {
                    int captionWidth = MeasureOptimalCaptionWidth();
                    columnWidth = Math.Max(captionWidth, columnWidth);
                }
                if (columnWidth != Width &&
                    columnWidth >= Preferences.Grid.ColumnMinimalWidth) // если ширину колонки надо изменить
                {
                    Width = columnWidth;
                }
                Header header = Header;
                if (header != null && header.Level > 0)
                {
                    impl._adjustType = withCaption ? Impl.AdjustType.CellsAndCaptions : Impl.AdjustType.CellsOnly;
                }
            }
        }
        #endregion
        /// <summary>Used to get the string representation of the column .</summary>
        public override string ToString()
        {
            return $"Column: {(impl.Name ?? string.Empty)}";
        }
        /// <summary>
        /// Creates a new column with a copy of the appearance and configuration of the current.
        /// </summary>
        /// <returns>New column with the same appearance and all configuration settings.</returns>
        public object Clone()
        {
            Column newColumn = new Column(Id);
            impl._columnAppearance.CopyTo(newColumn);
            newColumn.CaptionImage = CaptionImage;
            newColumn.CellImage = CellImage;
            newColumn.Description = Description;
            newColumn.Editable = Editable;
            newColumn.Editor = Editor;
            newColumn.Focused = Focused;
            newColumn.Groupable = Groupable;
            newColumn.Configurable = Configurable;
            newColumn.Tag = Tag;
            newColumn.Format = ColumnSerializationState.ParseValue(ColumnSerializationState.FormatValue(newColumn.Format)) as IFormat ?? Format;
            newColumn.Grouped = Grouped;
            
            newColumn.Name = Name;
            newColumn.SortDirection = SortDirection;
            newColumn.Visible = Visible;
            newColumn.Width = Width;
            newColumn.Movable = Movable;
            newColumn.Sortable= Sortable;
            newColumn.Resizable = Resizable;
            newColumn.impl.Selected = impl.Selected;
            return newColumn;
        }

        bool ShouldSerializeCaptionImage() { return false; }
        bool ShouldSerializeCellImage() { return false; }
        bool ShouldSerializeDescription() { return !String.IsNullOrEmpty(Description); }
        bool ShouldSerializeEditable() { return Editable; }
        bool ShouldSerializeEditor() { return Editor != null; }
        bool ShouldSerializeFormat() { return Format != null; }
        bool ShouldSerializeFilter() { return false; }

        bool ShouldSerializeGrouped() { return false; }
        bool ShouldSerializeGroupIndex() { return false; }
        bool ShouldSerializeMovable() { return !Movable; }
        bool ShouldSerializeResizable() { return !Resizable; }
        bool ShouldSerializeSortable() { return !Sortable; }
        bool ShouldSerializeSortDirection() { return false; }
        bool ShouldSerializeVisibleIndex() { return false; }

        /// <summary>
        /// Gets or sets the serializable state of the column.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ColumnSerializationState SerializationState
        {
            get { return new ColumnSerializationState(this); }
            set
            {
                if (value != null)
                {
                    Visible = value.VisibleIndex >= 0;
                    Description = value.Description;
                    Width = value.Width;
                    Editable = value.Editable;
                    Groupable = value.Groupable;
                    Configurable = value.Configurable;
                    Sortable = value.Sortable;
                    Resizable = value.Resizable;
                    Movable = value.Movable;
                    Adjustable = value.Adjustable;

                    Appearance.CaptionFont = !string.IsNullOrEmpty(value.CaptionFont)
                        ? (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.CaptionFont)
                        : null;
                    Appearance.CellFont = !string.IsNullOrEmpty(value.CellFont)
                        ? (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.CellFont)
                        : null;
                    Appearance.CaptionColor = !string.IsNullOrEmpty(value.CaptionAppearance)
                        ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.CaptionAppearance)
                        : null;
                    Appearance.CaptionTextSettings = !string.IsNullOrEmpty(value.CaptionTextSettings)
                        ? (TextSettings)new TextSettingsConverter().ConvertFromInvariantString(value.CaptionTextSettings)
                        : null;
                    Appearance.CaptionImageSettings = !string.IsNullOrEmpty(value.CaptionImageSettings)
                        ? (ImageSettings)new ImageSettingsConverter().ConvertFromInvariantString(value.CaptionImageSettings)
                        : null;
                    Appearance.CaptionTextAlignment = !string.IsNullOrEmpty(value.CaptionTextAlignment)
                        ? (ContentAlignment)TypeDescriptor.GetConverter(typeof(ContentAlignment)).ConvertFromInvariantString(value.CaptionTextAlignment)
                        : ContentAlignment.MiddleCenter;

                    if (value.CaptionImage != null && value.CaptionImage.Length > 0)
                    {
                        // Image.FromStream needs its stream open for the life of the image.
                        CaptionImage = Image.FromStream(new MemoryStream(value.CaptionImage));
                    }
                    else
                    {
                        CaptionImage = null;
                    }
                    if (value.CellImage != null && value.CellImage.Length > 0)
                    {
                        CellImage = Image.FromStream(new MemoryStream(value.CellImage));
                    }
                    else
                    {
                        CellImage = null;
                    }

                    if (!string.IsNullOrEmpty(value.CellBackColor))
                    {
                        Appearance.CellBackColor = (Color)ColumnSerializationState.ColorConverter.ConvertFromInvariantString(value.CellBackColor);
                    }
                    if (!string.IsNullOrEmpty(value.CellForeColor))
                    {
                        Appearance.CellForeColor = (Color)ColumnSerializationState.ColorConverter.ConvertFromInvariantString(value.CellForeColor);
                    }

                    Appearance.CellImageSettings = !string.IsNullOrEmpty(value.CellImageSettings)
                        ? (ImageSettings)new ImageSettingsConverter().ConvertFromInvariantString(value.CellImageSettings)
                        : null;
                    Appearance.CellTextSettings = !string.IsNullOrEmpty(value.CellTextSettings)
                        ? (TextSettings)new TextSettingsConverter().ConvertFromInvariantString(value.CellTextSettings)
                        : null;
                    Appearance.CellTextAlignment = string.IsNullOrEmpty(value.CellTextAlignment)
                        ? (ContentAlignment?)null
                        : (ContentAlignment)TypeDescriptor.GetConverter(typeof(ContentAlignment)).ConvertFromInvariantString(value.CellTextAlignment);

                    Editor = !string.IsNullOrEmpty(value.Editor) ? (UITypeEditor)ColumnSerializationState.ParseValue(value.Editor) : null;
                    Format = !string.IsNullOrEmpty(value.Format) ? (IFormat)ColumnSerializationState.ParseValue(value.Format) : null;

                    Filter = value.DeserializedFilter;
                    _needActivateFilter = value.HasFilter;
                    if (Filter == null)
                    {
                        Filter = !string.IsNullOrEmpty(value.Filter) ? (UITypeEditor)ColumnSerializationState.ParseValue(value.Filter) : null;
                    }
                }
            }
        }

        /// <summary>
        /// Activates the filter restored from the serialized state.
        /// </summary>
        internal void ActivateDeserializedFilter()
        {
            if (_needActivateFilter)
            {
                DummyServiceProvider provider = new DummyServiceProvider();
                IFilter filter = Filter.EditValue(provider, this) as IFilter;
                if (filter != null)
                {
                    impl.Filter = filter;
                }
                _needActivateFilter = false;
            }
        }

        #region Serialization
        /// <summary>
        /// Used to serialize the state of the columns.
        /// </summary>
        [Serializable]
        [XmlRoot("column")]
        public class ColumnSerializationState : ISerializable, IXmlSerializable
        {
            #region Serialization
            private const int version = 4;
            string _id;
            string _name;
            string _description;
            bool _sortable = true;
            bool _resizable = true;
            bool _groupable = true;
            bool _configurable = true;
            bool _movable = true;
            bool _adjustable = true;
            int _index;
            int _visibleIndex;
            int _groupIndex;
            int _width;
            int _sortLevel;
            SortDirection _sortDirection;
            bool _editable;
            string _captionFont;
            string _cellFont;
            string _captionAppearance;
            string _captionTextSettings;
            string _captionImageSettings;
            string _captionTextAlignment;
            string _cellImageSettings;
            string _cellTextSettings;
            string _cellTextAlignment;
            byte[] _captionImage;
            byte[] _cellImage;
            string _editor;
            string _format;
            string _filter;
            bool _hasFilter;
            UITypeEditor _deserializedFilter;
            UITypeEditor _filterObject;
            string _cellBackColor;
            string _cellForeColor;
            static readonly TypeConverter _defaultConverter = new TypeConverter();
            static readonly TypeConverter _fontConverter = TypeDescriptor.GetConverter(typeof(Font));
            static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
            static readonly TypeConverter _textSettingsConverter = new TextSettingsConverter();
            static readonly TypeConverter _imageSettingsConverter = new ImageSettingsConverter();
            static readonly TypeConverter _contentAlignmentConverter = TypeDescriptor.GetConverter(typeof(ContentAlignment));
            internal static readonly TypeConverter ColorConverter = TypeDescriptor.GetConverter( typeof(Color)); 
            static readonly TextSettings _defaultTextSettings = new TextSettings();
            static readonly ImageSettings _defaultImageSettings = new ImageSettings();

            internal string Id => _id;
            internal string Name => _name;
            internal string Description => _description;
            internal int Index => _index;
            internal int VisibleIndex => _visibleIndex;
            internal int GroupIndex => _groupIndex;
            internal int Width => _width;
            internal int SortLevel => _sortLevel;
            internal SortDirection SortDirection => _sortDirection;
            internal bool Editable => _editable;
            internal bool Sortable => _sortable;
            internal bool Resizable => _resizable;
            internal bool Groupable => _groupable;
            internal bool Configurable => _configurable;
            internal bool Movable => _movable;
            internal bool Adjustable => _adjustable;
            internal string CaptionFont => _captionFont;
            internal string CellFont => _cellFont;
            internal string CaptionAppearance => _captionAppearance;
            internal string CaptionTextSettings => _captionTextSettings;
            internal string CaptionImageSettings => _captionImageSettings;
            internal string CaptionTextAlignment => _captionTextAlignment;
            internal string CellImageSettings => _cellImageSettings;
            internal string CellTextSettings => _cellTextSettings;
            internal string CellTextAlignment => _cellTextAlignment;
            internal string Editor => _editor;
            internal string Format => _format;
            internal string Filter => _filter;
            internal bool HasFilter => _hasFilter;
            internal UITypeEditor DeserializedFilter => _deserializedFilter;
            internal byte[] CaptionImage => _captionImage;
            internal byte[] CellImage => _cellImage;
            internal string CellBackColor => _cellBackColor;
            internal string CellForeColor => _cellForeColor;
            /// <summary>Serializable.</summary>
            /// <param name="info"><see cref="SerializationInfo" />.</param>
            /// <param name="context"><see cref="StreamingContext" />.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("v", version);
                info.AddValue("id", _id);
                info.AddValue("n", _name);
                info.AddValue("d", _description);
                info.AddValue("i", _index);
                info.AddValue("vi", _visibleIndex);
                info.AddValue("gi", _groupIndex);
                info.AddValue("w", _width);
                info.AddValue("sl", _sortLevel);
                info.AddValue("sd", _sortDirection);
                info.AddValue("e", _editable);
                info.AddValue("s", _sortable);
                info.AddValue("res", _resizable);
                info.AddValue("m", _movable);
                info.AddValue("adj", _adjustable);
                info.AddValue("cf", _captionFont);
                info.AddValue("clf", _cellFont);
                info.AddValue("ca", _captionAppearance);
                info.AddValue("cts", _captionTextSettings);
                info.AddValue("cis", _captionImageSettings);
                info.AddValue("cta", _captionTextAlignment);
                info.AddValue("cls", _cellImageSettings);
                info.AddValue("ctls", _cellTextSettings);
                info.AddValue("ctla", _cellTextAlignment);
                info.AddValue("ci", _captionImage != null && _captionImage.Length > 0 ? Convert.ToBase64String(_captionImage) : null);
                info.AddValue("cli", _cellImage != null && _cellImage.Length > 0 ? Convert.ToBase64String(_cellImage) : null);
                info.AddValue("edt", _editor);
                info.AddValue("frt", _format);
                info.AddValue("flt", _filter);
                info.AddValue("gp", _groupable);
                info.AddValue("cfg", _configurable);
                info.AddValue("cbc", _cellBackColor);
                info.AddValue("cfc", _cellForeColor);
            }

            /// <summary>
            /// Constructor for serialization.
            /// </summary>
            public ColumnSerializationState() { }

            internal ColumnSerializationState(Column column)
            {
                _id = column.Id;
                _name = column.Name;
                _description = column.Description;
                _index = column.Index;
                _visibleIndex = column.VisibleIndex;
                _groupIndex = column.GroupIndex;
                _width = column.Width;
                _sortLevel = column.SortLevel;
                _sortDirection = column.SortDirection;
                _hasFilter = column.HasFilter;
                _captionFont = column.Appearance.ShouldSerializeCaptionFont() ? _fontConverter.ConvertToInvariantString(column.Appearance.CaptionFont) : null;
                _cellFont = column.Appearance.ShouldSerializeCellFont() ? _fontConverter.ConvertToInvariantString(column.Appearance.CellFont) : null;
                _captionAppearance = !Equals(column.Appearance.CaptionColor, Preferences.Grid.ColumnPanelAppearance) ? _appearanceConverter.ConvertToInvariantString(column.Appearance.CaptionColor) : null;
                _captionTextSettings = !Equals(column.Appearance.CaptionTextSettings, _defaultTextSettings) ? _textSettingsConverter.ConvertToInvariantString(column.Appearance.CaptionTextSettings) : null;
                _captionImageSettings = !Equals(column.Appearance.CaptionImageSettings, _defaultImageSettings) ? _imageSettingsConverter.ConvertToInvariantString(column.Appearance.CaptionImageSettings) : null;
                _captionTextAlignment = column.Appearance.ShouldSerializeCaptionTextAlignment() && column.Appearance.CaptionTextAlignment != 0 ? _contentAlignmentConverter.ConvertToInvariantString(column.Appearance.CaptionTextAlignment) : null;
                _cellImageSettings = !Equals(column.Appearance.CellImageSettings, _defaultImageSettings) ? _imageSettingsConverter.ConvertToInvariantString(column.Appearance.CellImageSettings) : null;
                _cellTextSettings = !Equals(column.Appearance.CellTextSettings, _defaultTextSettings) ? _textSettingsConverter.ConvertToInvariantString(column.Appearance.CellTextSettings) : null;
                _cellTextAlignment = column.Appearance.ShouldSerializeCellTextAlignment() && column.Appearance.CellTextAlignment != null && column.Appearance.CellTextAlignment.Value != 0 ? _contentAlignmentConverter.ConvertToInvariantString(column.Appearance.CellTextAlignment) : null;
                
                if (column.CaptionImage != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // An in-memory bitmap has no encoder and is saved as PNG.
                        column.CaptionImage.Save(ms, System.Drawing.Imaging.ImageFormat.MemoryBmp.Equals(column.CaptionImage.RawFormat) ? System.Drawing.Imaging.ImageFormat.Png : column.CaptionImage.RawFormat);
                        _captionImage = ms.ToArray();
                    }
                }
                if (column.CellImage != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        column.CellImage.Save(ms, System.Drawing.Imaging.ImageFormat.MemoryBmp.Equals(column.CellImage.RawFormat) ? System.Drawing.Imaging.ImageFormat.Png : column.CellImage.RawFormat);
                        _cellImage = ms.ToArray();
                    }
                }
                
                _editor = FormatValue(column.Editor);
                _format = FormatValue(column.Format);
                _filter = FormatValue(column.Filter);
                _filterObject = column.Filter;
                
                _editable = column.Editable;
                
                _sortable = column.Sortable;
                _resizable = column.Resizable;
                _groupable = column.Groupable;
                _configurable = column.Configurable;
                _movable = column.Movable;
                _adjustable = column.Adjustable;
                
                _cellBackColor = column.Appearance.ShouldSerializeCellBackColor() ? 
                    ColorConverter.ConvertToInvariantString(column.Appearance.CellBackColor) : string.Empty;
                _cellForeColor = column.Appearance.ShouldSerializeCellForeColor() ?
                    ColorConverter.ConvertToInvariantString(column.Appearance.CellForeColor) : string.Empty;
            }

            /// <summary>
            /// Constructor for serialization.
            /// </summary>
            /// <param name="info"></param>
            /// <param name="context"></param>
            protected ColumnSerializationState(SerializationInfo info, StreamingContext context)
            {
                int ver = info.GetInt32("v");
                _id = info.GetString("id"); 
                _name = info.GetString("n");
                _description = info.GetString("d");
                _index = info.GetInt32("i");
                _visibleIndex = info.GetInt32("vi");
                _groupIndex = info.GetInt32("gi");
                _width = info.GetInt32("w");
                _sortLevel = info.GetInt32("sl");

                _sortDirection = (SortDirection)info.GetValue("sd", typeof(SortDirection));

                _editable = info.GetBoolean("e");
                
                _sortable = info.GetBoolean("s");
                _resizable = info.GetBoolean("res");
                _movable = info.GetBoolean("m");            
                _adjustable = info.GetBoolean("adj");
                
                _captionFont = info.GetString("cf");
                _cellFont = info.GetString("clf");
                _captionAppearance = info.GetString("ca");
                _captionTextSettings = info.GetString("cts");
                _captionImageSettings = info.GetString("cis");
                _captionTextAlignment = info.GetString("cta");
                _cellImageSettings = info.GetString("cls");
                _cellTextSettings = info.GetString("ctls");
                _cellTextAlignment = info.GetString("ctla");
                string ci = info.GetString("ci");
                string cli = info.GetString("cli");
                _captionImage = !string.IsNullOrEmpty(ci) ? Convert.FromBase64String(ci) : null;
                _cellImage = !string.IsNullOrEmpty(cli) ? Convert.FromBase64String(cli) : null;
                _editor = info.GetString("edt");
                _format = info.GetString("frt");
                _filter = info.GetString("flt");
                // v2
                if (ver >= 2)
                {
                    _groupable = info.GetBoolean("gp");
                    _configurable = info.GetBoolean("cfg");
                }

                if (ver >= 3)
                {
                    _cellBackColor = info.GetString("cbc");
                    _cellForeColor = info.GetString("cfc");
                }
            }
            #region IXmlSerializable
            /// <summary>Get the shcema.</summary>
            /// <returns>XmlSchema.</returns>
            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>Read xml</summary>
            /// <param name="reader"><see cref="XmlReader" />.</param>
            public void ReadXml(XmlReader reader)
            {
                _id = reader["id"];
                _name = reader["n"];
                _description = reader["d"];
                _index = ParseToInt(reader["i"], -1);
                _visibleIndex = ParseToInt(reader["vi"], -1);
                _groupIndex = ParseToInt(reader["gi"], -1);
                _width = ParseToInt(reader["w"], Preferences.Grid.ColumnMinimalWidth);
                _sortLevel = ParseToInt(reader["sl"], -1);
                _sortDirection = (SortDirection)Enum.ToObject(typeof(SortDirection), ParseToInt(reader["sd"], 0));
                _editable = ParseToBool(reader["e"], false);
                _sortable = ParseToBool(reader["s"], true);
                _resizable = ParseToBool(reader["res"], true);
                _groupable = ParseToBool(reader["gp"], true);
                _configurable = ParseToBool(reader["cfg"], true);
                _movable = ParseToBool(reader["m"], true);
                _adjustable = ParseToBool(reader["adj"], true);
                _hasFilter = ParseToBool(reader["hf"], false);
                _editor= reader["edt"];
                _format = reader["frt"];
                _filter = reader["flt"];                
                _captionFont = reader["cf"];
                _cellFont = reader["clf"];
                _captionAppearance = reader["ca"];
                _captionTextSettings = reader["cts"];
                _captionImageSettings = reader["cis"];
                _captionTextAlignment = reader["cta"];
                _cellImageSettings = reader["cls"];
                _cellTextSettings = reader["ctls"];
                _cellTextAlignment = reader["ctla"];
                _cellBackColor = reader["cbc"];
                _cellForeColor = reader["cfc"];
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.Name == "ci")
                        {                            
                            _captionImage = Convert.FromBase64String(reader.ReadElementContentAsString());
                        }
                        else if (reader.Name == "cli")
                        {
                            _cellImage = Convert.FromBase64String(reader.ReadElementContentAsString());
                        }
                        else if (reader.Name == "flt")
                        {
                            bool isFilterEmpty = reader.IsEmptyElement;
                            reader.ReadStartElement();
                            if (!isFilterEmpty)
                            {
                                object filter = ParseValue(_filter);
                                if (filter != null && filter is IXmlSerializable)
                                {
                                    XmlSerializer ser = XmlSerializerPool.GetXmlSerializer(filter.GetType());
                                    _deserializedFilter = ser.Deserialize(reader) as UITypeEditor;
                                }
                                reader.ReadEndElement();
                            }
                        }
                        else
                            reader.Read();
                    }
                    reader.ReadEndElement();
                }                
            }

            /// <summary>Write xml</summary>
            /// <param name="writer"><see cref="XmlWriter" />.</param>
            public void WriteXml(XmlWriter writer)
            {
                writer.WriteAttributeString("v", version.ToString(CultureInfo.InvariantCulture));
                if (_id != null)
                    writer.WriteAttributeString("id", _id);
                if (_name != null)
                    writer.WriteAttributeString("n", _name);
                if (_description != null)
                    writer.WriteAttributeString("d", _description);
                writer.WriteAttributeString("i", _index.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("vi", _visibleIndex.ToString(CultureInfo.InvariantCulture));
                if (_groupIndex >= 0)
                    writer.WriteAttributeString("gi", _groupIndex.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("w", _width.ToString(CultureInfo.InvariantCulture));
                if (_sortLevel >= 0)
                {
                    writer.WriteAttributeString("sl", _sortLevel.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("sd", ((int)_sortDirection).ToString());
                }
                if (_editable)
                    writer.WriteAttributeString("e", _editable.ToString(CultureInfo.InvariantCulture));
                if (!_sortable)
                    writer.WriteAttributeString("s", _sortable.ToString(CultureInfo.InvariantCulture));
                if (!_resizable)
                    writer.WriteAttributeString("res", _resizable.ToString(CultureInfo.InvariantCulture));
                if (!_groupable)
                    writer.WriteAttributeString("gp", _groupable.ToString(CultureInfo.InvariantCulture));
                if (!_configurable)
                    writer.WriteAttributeString("cfg", _configurable.ToString(CultureInfo.InvariantCulture));
                if (!_movable)
                    writer.WriteAttributeString("m", _movable.ToString(CultureInfo.InvariantCulture));                
                if (!_adjustable)
                    writer.WriteAttributeString("adj", _adjustable.ToString(CultureInfo.InvariantCulture));
                if (_hasFilter)
                    writer.WriteAttributeString("hf", _hasFilter.ToString(CultureInfo.InvariantCulture));
                if (_editor != null)
                    writer.WriteAttributeString("edt", _editor);
                if (_format != null)
                    writer.WriteAttributeString("frt", _format);
                if (_filter != null)
                    writer.WriteAttributeString("flt", _filter);
                if (_captionFont != null)
                {
                    writer.WriteAttributeString("cf", _captionFont);
                }
                if (_cellFont != null)
                {
                    writer.WriteAttributeString("clf", _cellFont);
                }
                if (_captionAppearance != null)
                {
                    writer.WriteAttributeString("ca", _captionAppearance);
                }
                if (_captionTextSettings != null)
                {
                    writer.WriteAttributeString("cts", _captionTextSettings);
                }
                if (_captionImageSettings != null)
                {
                    writer.WriteAttributeString("cis", _captionImageSettings);
                }
                if (_captionTextAlignment != null)
                {
                    writer.WriteAttributeString("cta", _captionTextAlignment);
                }
                if (_cellImageSettings != null)
                {
                    writer.WriteAttributeString("cls", _cellImageSettings);
                }
                if (_cellTextSettings != null)
                {
                    writer.WriteAttributeString("ctls", _cellTextSettings);
                }
                if (_cellTextAlignment != null)
                {
                    writer.WriteAttributeString("ctla", _cellTextAlignment);
                }
                if (!string.IsNullOrEmpty(_cellBackColor))
                {
                    writer.WriteAttributeString("cbc", _cellBackColor);
                }
                if (!string.IsNullOrEmpty(_cellForeColor))
                {
                    writer.WriteAttributeString("cfc", _cellForeColor);
                }
                {
                    int n = (_captionImage == null ? 0 : 0x00000001) | 
                        (_cellImage == null ? 0 : 0x00000002) |
                        ((_filterObject != null && _filterObject is IXmlSerializable) ? 0x00000004 : 0);

                    writer.WriteAttributeString("nf", n.ToString());
                    if (_captionImage != null)
                    {
                        writer.WriteStartElement("ci");
                        writer.WriteBase64(_captionImage, 0, _captionImage.Length);
                        writer.WriteEndElement();
                    }
                    if (_cellImage != null)
                    {
                        writer.WriteStartElement("cli");
                        writer.WriteBase64(_cellImage, 0, _cellImage.Length);
                        writer.WriteEndElement();
                    }
                    if (_filterObject != null && _filterObject is IXmlSerializable)
                    {
                        XmlSerializer ser = XmlSerializerPool.GetXmlSerializer(_filterObject.GetType());
                        writer.WriteStartElement("flt");
                        ser.Serialize(writer, _filterObject, null);
                        writer.WriteEndElement();
                    }
                }
            }

            /// <summary>Parse string to int.</summary>
            /// <param name="sValue">String value.</param>
            /// <param name="defaultValue">Default value.</param>
            /// <returns>int.</returns>
            static int ParseToInt(string sValue, int defaultValue)
            {
                int result = defaultValue;
                if (!String.IsNullOrEmpty(sValue))
                {
                    if (!Int32.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                        result = defaultValue;
                }
                return result;
            }

            /// <summary>Parse string to long.</summary>
            /// <param name="sValue">String value.</param>
            /// <param name="defaultValue">Default value.</param>
            /// <returns>int.</returns>
            static long ParseToLong(string sValue, long defaultValue)
            {
                long result = defaultValue;
                if (!String.IsNullOrEmpty(sValue))
                {
                    if (!long.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                        result = defaultValue;
                }
                return result;
            }

            /// <summary>Parse string to bool.</summary>
            /// <param name="sValue">string value.</param>
            /// <param name="defaultValue">default.</param>
            /// <returns>bool.</returns>
            static bool ParseToBool(string sValue, bool defaultValue)
            {
                bool result = defaultValue;
                if (!String.IsNullOrEmpty(sValue))
                {
                    result = String.Compare(Convert.ToBoolean(false).ToString(CultureInfo.InvariantCulture), sValue, true, CultureInfo.InvariantCulture) != 0;
                }
                return result;
            }

            internal static string FormatValue(object o)
            {
                TypeConverter tcOwner = o != null ? TypeDescriptor.GetConverter(o) : null;
                if (tcOwner != null)
                {
                    if(Equals(tcOwner.GetType(), typeof(TypeConverter)) || !tcOwner.CanConvertFrom(typeof(string)))
                    {
                        return $"{o.GetType().FullName};";
                    }
                    return $"{_defaultConverter.ConvertToInvariantString(tcOwner)};{tcOwner.ConvertToInvariantString(o)}";
                }
                return null;
            }

            internal static object ParseValue(string s)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    int spliterPos = s.IndexOf(';');
                    string typeName = spliterPos < 0 ? s.Trim() : s.Substring(0, spliterPos).Trim(); 
                    string objectValue = spliterPos < 0 ? null : s.Substring(spliterPos + 1).Trim();
                    Type type = Type.GetType(typeName);
                    if(type == null)
                    {
                        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            type = assembly.GetType(typeName);
                            if (type != null)
                                break;
                        }
                    }
                    if (string.IsNullOrEmpty(objectValue))
                    {
                        return type == null || !IsColumnValueType(type) ? null : Activator.CreateInstance(type, true);
                    }
                    if (type != null && typeof(TypeConverter).IsAssignableFrom(type))
                    {
                        var converter = Activator.CreateInstance(type) as TypeConverter;
                        if (converter != null && converter.CanConvertFrom(typeof(string)))
                        {
                            object result = converter.ConvertFromInvariantString(objectValue);
                            return result != null && IsColumnValueType(result.GetType()) ? result : null;
                        }
                    }
                }
                return null;
            }

            static bool IsColumnValueType(Type type)
            {
                return typeof(UITypeEditor).IsAssignableFrom(type) || typeof(IFormat).IsAssignableFrom(type);
            }
            #endregion
            #endregion
        }
        #endregion

        /// <summary>
        /// Fake service provider, that can be used to initialize filter editors out of grid context.
        /// </summary>
        class DummyServiceProvider : IServiceProvider, IWindowsFormsEditorService
        {
            public DummyServiceProvider()
            {
            }

            /// <summary>Gets the service object of the specified type.</summary>
            /// <param name="serviceType">An object that specifies the type of service object to get. </param>
            /// <returns>A service object of type <paramref name="serviceType">serviceType</paramref>.-or- null if there is no service object of type <paramref name="serviceType">serviceType</paramref>.</returns>
            public object GetService(Type serviceType)
            {
                return this;
            }

            /// <summary>Closes any previously opened drop down control area.</summary>
            public void CloseDropDown()
            {
            }

            /// <summary>Displays the specified control in a drop-down area below a value field.</summary>
            /// <param name="control">The <see cref="T:System.Windows.Forms.Control" /> to display in the drop-down area.</param>
            public void DropDownControl(Control control)
            {
            }

            /// <summary>Shows the specified dialog as a modal dialog box.</summary>
            /// <param name="dialog">The dialog box to show.</param>
            /// <returns>The value of the <see cref="P:System.Windows.Forms.Form.DialogResult" /> property on the dialog box.</returns>
            public DialogResult ShowDialog(Form dialog)
            {
                return DialogResult.OK;
            }
        }
    }
}
