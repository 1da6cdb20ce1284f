/*
 * Describes one grid column: its title and cell presentation, width, visibility, sort and group
 * position, focus and filter, and reports each change through INotifyPropertyChanged. Public
 * Column properties compare the new value with the current one, store it in the nested Impl, raise
 * PropertyChanged and ask the owning header or grid to redraw. Impl holds the state. While the
 * column has a Header, Impl hands position changes (sort, group, visibility, order) to the
 * header's column collection instead of writing its own fields. Its Update* methods write those
 * fields directly and keep the previous positions, so a column that is hidden, ungrouped or
 * unsorted can later return to where it was.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cysavan.Wpf.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cysavan.Wpf.Exceptions;
using Cysavan.Wpf.Filters;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Represents a Grid Column.
    /// </summary>
    public class Column : INotifyPropertyChanged
    {
        #region Private Variables

        /// <summary>
        /// Backing store and position logic for one Column. Internal fields are read and written
        /// straight from the outer class. Position properties check whether _header is set: with a
        /// header they hand the change to the header's column collection, and without one they
        /// write the field themselves.
        /// </summary>
        internal sealed class Impl
        {
            /// <summary>
            /// Back reference to the owning column, used to read Groupable and Focused, to call
            /// Invalidate and to pass the column to header and grid methods.
            /// </summary>
            private readonly Column _column;
            /// <summary>
            /// Numeric key derived from the id through KeyBuilder, or 0 when the id is null or
            /// empty; kept in step with _id by the Id setter when no header is attached.
            /// </summary>
            internal long _key;
            /// <summary>
            /// Position in the columns collection, -1 until assigned through Index.
            /// </summary>
            private int _index = -1;
            /// <summary>
            /// Current group position; -1 means not grouped, and GroupIndex also reports -1
            /// whenever _grouped is false.
            /// </summary>
            private int _groupIndex = -1;
            /// <summary>
            /// Group position held before the latest regroup, passed to UpdateGrouping when Grouped
            /// is set back to true so the column can return to that slot.
            /// </summary>
            private int _groupLastIndex = -1;
            private bool _grouped;
            /// <summary>
            /// Owning header, or null while the column is detached; nearly every setter checks this
            /// to choose between forwarding the change and storing it locally.
            /// </summary>
            private Header _header;
            private string _id;
            private bool _visible = true;
            /// <summary>
            /// Current position among visible columns; VisibleIndex reports -1 instead whenever
            /// _visible is false.
            /// </summary>
            private int _visibleIndex = -1;
            /// <summary>
            /// Visible position saved at the moment the column is hidden, handed to UpdateVisible
            /// when Visible turns true again.
            /// </summary>
            private int _visibleLastIndex = -1;
            /// <summary>
            /// Starts at 100, the same value as the DefaultValue on the public Width, so a new
            /// column reads 100 before any clamping.
            /// </summary>
            private double _width = 100;

            /// <summary>
            /// Sort level and direction the column had before its latest sort change; SortDirection
            /// and SortLevel pass them on so a re-sorted column can reclaim its previous level or
            /// direction.
            /// </summary>
            private int _sortLastLevel = -1;
            private int _sortLevel = -1;
            private SortDirection _sortDirection;
            private SortDirection _sortLastDirection;
            /// <summary>
            /// Plain backing fields for the outer Column's presentation and behaviour properties;
            /// the outer setters hold the change checks and the notifications.
            /// </summary>
            internal DataTemplate _filterTemplate;
            internal IFilter _filter;
            internal FilterAlignment _filterAlignment = FilterAlignment.Stretch;
            internal DataTemplate _cellEditingTemplate;
            internal DataTemplateSelector _cellEditingTemplateSelector;
            internal HorizontalAlignment _cellHorizontalAlignment;
            internal Thickness _cellMargin;
            internal DataTemplate _cellTemplate;
            internal DataTemplateSelector _cellTemplateSelector;
            internal VerticalAlignment _cellVerticalAlignment;
            internal DataTemplate _columnTemplate;
            internal string _description;
            internal bool _editable;
            internal bool _movable = true;
            internal bool _resizable = true;
            internal bool _sortable = true;
            internal string _title;
            internal FontFamily _titleFontFamily;
            internal double? _titleFontSize;
            internal FontStretch? _titleFontStretch;
            internal FontStyle? _titleFontStyle;
            internal FontWeight? _titleFontWeight;
            internal HorizontalAlignment _titleHorizontalAlignment;
            internal BitmapImage _titleImage;
            /// <summary>
            /// Default matches the DefaultValue attribute on the outer TitleTextImageRelation
            /// property.
            /// </summary>
            internal TextImageRelation _titleTextImageRelation = TextImageRelation.ImageBeforeText;
            internal VerticalAlignment _titleVerticalAlignment;
            internal IValueConverter _valueConverter;
            internal bool _groupable = true;
            internal object _tag;
            
            /// <summary> 
            /// Creates new instance of the <see cref="Impl"/> class.
            /// </summary>
            public Impl(Column column)
            {
                _column = column;
            }

            #region Change Args

            /// <summary>
            /// One shared args instance per property, so raising a change allocates nothing; each
            /// name string must equal the outer property's name or WPF bindings will not refresh.
            /// </summary>
            internal static readonly PropertyChangedEventArgs TitleChangedEventArgs = new PropertyChangedEventArgs("Title");
            internal static readonly PropertyChangedEventArgs DescriptionChangedEventArgs = new PropertyChangedEventArgs("Description");
            internal static readonly PropertyChangedEventArgs VisibleIndexChangedEventArgs = new PropertyChangedEventArgs("VisibleIndex");
            internal static readonly PropertyChangedEventArgs FocusedChangedEventArgs = new PropertyChangedEventArgs("Focused");
            internal static readonly PropertyChangedEventArgs IdChangedEventArgs = new PropertyChangedEventArgs("Id");
            internal static readonly PropertyChangedEventArgs ValueConverterChangedEventArgs = new PropertyChangedEventArgs("ValueConverter");
            internal static readonly PropertyChangedEventArgs WidthChangedEventArgs = new PropertyChangedEventArgs("Width");
            internal static readonly PropertyChangedEventArgs ResizableChangedEventArgs = new PropertyChangedEventArgs("Resizable");
            internal static readonly PropertyChangedEventArgs VisibleChangedEventArgs = new PropertyChangedEventArgs("Visible");
            internal static readonly PropertyChangedEventArgs SortableChangedEventArgs = new PropertyChangedEventArgs("Sortable");
            internal static readonly PropertyChangedEventArgs MovableChangedEventArgs = new PropertyChangedEventArgs("Movable");
            internal static readonly PropertyChangedEventArgs EditableChangedEventArgs = new PropertyChangedEventArgs("Editable");
            internal static readonly PropertyChangedEventArgs SortDirectionChangedEventArgs = new PropertyChangedEventArgs("SortDirection");
            internal static readonly PropertyChangedEventArgs GroupedChangedEventArgs = new PropertyChangedEventArgs("Grouped");
            internal static readonly PropertyChangedEventArgs GroupableChangedEventArgs = new PropertyChangedEventArgs("Groupable");
            internal static readonly PropertyChangedEventArgs GroupIndexChangedEventArgs = new PropertyChangedEventArgs("GroupIndex");

            internal static readonly PropertyChangedEventArgs ColumnTemplateChangedEventArgs = new PropertyChangedEventArgs("ColumnTemplate");
            internal static readonly PropertyChangedEventArgs TitleImageChangedEventArgs = new PropertyChangedEventArgs("TitleImage");
            internal static readonly PropertyChangedEventArgs TitleHorizontalAlignmentChangedEventArgs = new PropertyChangedEventArgs("TitleHorizontalAlignment");
            internal static readonly PropertyChangedEventArgs TitleVerticalAlignmentChangedEventArgs = new PropertyChangedEventArgs("TitleVerticalAlignment");
            internal static readonly PropertyChangedEventArgs TitleTextImageRelationChangedEventArgs = new PropertyChangedEventArgs("TitleTextImageRelation");
            internal static readonly PropertyChangedEventArgs TitleFontWeightChangedEventArgs = new PropertyChangedEventArgs("TitleFontWeight");
            internal static readonly PropertyChangedEventArgs TitleFontFamilyChangedEventArgs = new PropertyChangedEventArgs("TitleFontFamily");
            internal static readonly PropertyChangedEventArgs TitleFontSizeChangedEventArgs = new PropertyChangedEventArgs("TitleFontSize");
            internal static readonly PropertyChangedEventArgs TitleFontStretchChangedEventArgs = new PropertyChangedEventArgs("TitleFontStretch");
            internal static readonly PropertyChangedEventArgs TitleFontStyleChangedEventArgs = new PropertyChangedEventArgs("TitleFontStyle");

            internal static readonly PropertyChangedEventArgs CellTemplateChangedEventArgs = new PropertyChangedEventArgs("CellTemplate");
            internal static readonly PropertyChangedEventArgs CellTemplateSelectorChangedEventArgs = new PropertyChangedEventArgs("CellTemplateSelector");
            internal static readonly PropertyChangedEventArgs CellEditingTemplateChangedEventArgs = new PropertyChangedEventArgs("CellEditingTemplate");
            internal static readonly PropertyChangedEventArgs CellEditingTemplateSelectorChangedEventArgs = new PropertyChangedEventArgs("CellEditingTemplateSelector");
            /// <summary>
            /// The field names carry a Column prefix, but the strings are the public property names
            /// FilterTemplate, Filter and FilterAlignment, which is what listeners receive.
            /// </summary>
            internal static readonly PropertyChangedEventArgs ColumnFilterTemplateChangedEventArgs = new PropertyChangedEventArgs("FilterTemplate");
            internal static readonly PropertyChangedEventArgs ColumnFilterChangedEventArgs = new PropertyChangedEventArgs("Filter");
            internal static readonly PropertyChangedEventArgs ColumnFilterAlignmentChangedEventArgs = new PropertyChangedEventArgs("FilterAlignment");
            internal static readonly PropertyChangedEventArgs CellHorizontalAlignmentChangedEventArgs = new PropertyChangedEventArgs("CellHorizontalAlignment");
            internal static readonly PropertyChangedEventArgs CellVerticalAlignmentChangedEventArgs = new PropertyChangedEventArgs("CellVerticalAlignment");
            internal static readonly PropertyChangedEventArgs CellMarginChangedEventArgs = new PropertyChangedEventArgs("CellMargin");

            #endregion

            #region Properties

            public string Id
            {
                get { return _id; }
                // With a header attached, the header's collection takes over the rename (for
                // example to keep its id lookup current), and neither _id nor _key is written
                // here. A detached column stores both at once.
                set
                {
                    if (_header != null)
                    {
                        _header.Columns.Internal.ChangeColumnId(_column, value);
                        return;
                    }

                    // An empty or null id maps to key 0 instead of a KeyBuilder entry, so such
                    // columns share no generated key.
                    _key = !string.IsNullOrEmpty(value) ? KeyBuilder.GetOrCreateColumnKeyById(value) : 0;
                    _id = value;
                }
            }

            public SortDirection SortDirection
            {
                get { return _sortDirection; }
                // Sorting counts as enabled when the column has no header or grid, or when the
                // grid's SettingsSorting allows it. A column that is not sorted yet is also
                // refused once the sorted columns already fill AvailableLevels.
                set
                {
                    var enabled = _header == null || _header.Internal.Grid == null || _header.Internal.Grid.SettingsSorting.Enabled;

                    // Example: AvailableLevels is 2 and two columns are sorted. An unsorted third
                    // column asking for Ascending gets enabled = false, so its SortLevel is set to
                    // -1 and no sorted-columns update happens.
                    if (_header != null &&
                        Equals(SortDirection.Undefined, _sortDirection) &&
                        _header.Internal.Grid != null &&
                        _header.SortedColumns.Count >= _header.Internal.Grid.SettingsSorting.AvailableLevels)
                    {
                        enabled = false;
                    }

                    if (enabled)
                    {
                        if (_sortDirection != value)
                        {
                            _column.Invalidate();

                            if (_header != null)
                            {
                                // Passes _sortLastLevel so the collection can put the column back
                                // at the level it held before it was unsorted.
                                _header.Internal.Columns.Internal.UpdateSortedColumns(_column, value, _sortLastLevel);
                            }
                        }
                    }
                    else
                    {
                        SortLevel = -1;
                    }

                    // Runs on every path, the disabled one included, so the stored direction
                    // always ends up equal to the requested value.
                    _sortDirection = value;
                }
            }

            public int SortLevel
            {
                get { return _sortLevel; }
                // When sorting is disabled, any request becomes -1, which unsorts the column.
                set
                {
                    var enabled = _header == null || _header.Internal.Grid == null || _header.Internal.Grid.SettingsSorting.Enabled;

                    var newValue = enabled ? value : -1;
                    if (_sortLevel == newValue)
                    {
                        return;
                    }

                    // Without a header there is no sorted list to keep consistent, so the value is
                    // stored as is.
                    if (_header == null)
                    {
                        _sortLevel = newValue;
                        return;
                    }

                    // A column that is already sorted can move within the current levels, and an
                    // unsorted one may also take one past the end. Example: three sorted columns;
                    // an unsorted column accepts -1 through 4, a sorted one -1 through 3.
                    var maxLevel = _header.Internal.Columns.Internal.SortedColumns.Count + (SortLevel >= 0 ? 0 : 1);

                    // Out-of-range requests are dropped without an exception, unlike GroupIndex
                    // and VisibleIndex.
                    if (newValue < -1 || newValue > maxLevel)
                    {
                        return;
                    }

                    // _sortLevel is not written here; the collection receives the new level
                    // together with the remembered direction.
                    _header.Internal.Columns.Internal.UpdateSortedColumns(_column, _sortLastDirection, newValue);

                    _column.Invalidate();
                }
            }

            public int Index
            {
                get { return _index; }
                // No range check and no notification; this only records the position the
                // collection assigns.
                set { _index = value; }
            }

            public double Width
            {
                get { return _width; }
                set
                {
                    // The minimum width comes from the grid's SettingsDefaults when attached,
                    // otherwise from the shared GridControlDefaults instance.
                    var grid = (_header != null) ? _header.Grid : null;

                    var defaults = (grid != null) ? grid.SettingsDefaults : GridControlDefaults.Instance;

                    // Clamped from below only. If MinColumnWidth were 20, a request of 5 stores 20
                    // and a request of 300 stores 300.
                    var newWidth = System.Math.Max(defaults.MinColumnWidth, value);
                    if (_width != newWidth)
                    {
                        _width = newWidth;

                        // The header re-lays out columns only when the clamped width really
                        // changed.
                        Arrange();
                    }
                }
            }

            public bool Grouped
            {
                get { return _grouped; }
                set
                {
                    // A non-groupable column can only be ungrouped; any true request turns into
                    // false.
                    var val = _column.Groupable ? value : false;
                    if (_grouped != val)
                    {
                        if (_header != null)
                        {
                            // Passes _groupLastIndex so regrouping restores the previous group
                            // slot; _grouped itself is left for the collection to update.
                            _header.Internal.Columns.Internal.UpdateGrouping(_column, val, _groupLastIndex);
                        }
                        else
                        {
                            _grouped = val;
                        }
                    }
                }
            }

            public int GroupIndex
            {
                // Hides a stale index: after ungrouping, -1 is reported even if _groupIndex still
                // holds a number.
                get { return Grouped ? _groupIndex : -1; }
                set
                {
                    // Compared with the raw field rather than the getter, so a stale index on an
                    // ungrouped column still counts as different.
                    var val = _column.Groupable ? value : -1;
                    var oldValue = _groupIndex;

                    if (oldValue != val)
                    {
                        if (_header != null)
                        {
                            // Allowed range is -1 up to the group count, plus one extra slot if
                            // the column is not yet grouped. Example: two grouped columns; an
                            // ungrouped column accepts -1 through 3, a grouped one -1 through 2.
                            var maxLevel = _header.Internal.Columns.Internal.GroupedColumns.Count + (_grouped ? 0 : 1);

                            if (val < -1 || val > maxLevel)
                            {
                                // Unlike SortLevel, an out-of-range group index raises an error
                                // through ExceptionManager.
                                ExceptionManager.Throw(ErrorExceptionType.ColumnGroupIndexOutOfRange);
                            }

                            // -1 ungroups the column and any value from 0 up groups it at that
                            // slot, in one call.
                            _header.Internal.Columns.Internal.UpdateGrouping(_column, val >= 0, val);
                        }
                        else
                        {
                            _groupIndex = val;
                        }
                    }
                }
            }

            public bool Visible
            {
                get { return _visible; }
                set
                {
                    var oldVisible = _visible;
                    var newVisible = value;

                    if (oldVisible != newVisible)
                    {
                        if (_header != null)
                        {
                            // The visibility change and row invalidation sit inside the header's
                            // Begin/EndInvalidateRows pair, and the grid's visibility event fires
                            // before EndInvalidateRows is called.
                            _header.BeginInvalidateRows();
                            // _visibleLastIndex tells the collection where to reinsert a column
                            // that is being shown again.
                            _header.Internal.Columns.Internal.UpdateVisible(_column, value, _visibleLastIndex);
                            _header.InvalidateRows();

                            if (_header.Grid != null)
                            {
                                _header.Grid.Internal.FireColumnVisibilityChanged(_column);
                            }

                            _header.EndInvalidateRows();
                        }
                        else
                        {
                            // Detached column: only the flag changes.
                            _visible = value;

                            Arrange();
                        }
                    }
                }
            }

            #endregion

            #region Internal

            /// <exclude/>
            internal Header Header
            {
                get { return _header; }
                // Arrange runs on the old header before detaching and on the new one after
                // attaching, so both lay out their columns again.
                set
                {
                    if (_header != value)
                    {
                        if (_header != null)
                        {
                            Arrange();
                        }

                        _header = value;

                        if (_header != null)
                        {
                            Arrange();
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the id without recomputing _key and without going through the header, unlike
            /// the Id setter.
            /// </summary>
            internal void SetNewId(string newId)
            {
                _id = newId;
            }

            private void Arrange()
            {
                if (_header != null)
                {
                    _header.Internal.Arrange();
                }
            }

            /// <summary>
            /// Unlike UpdateSortLevel, this also wipes the remembered level and direction, so a
            /// later sort starts fresh instead of restoring the previous position.
            /// </summary>
            internal void ClearSort()
            {
                // Captured before the reset so that redrawing and sort invalidation happen only
                // when the column was actually sorted.
                var changed = _sortLevel >= 0 || !Equals(SortDirection.Undefined, _sortDirection);

                _sortLevel = -1;
                _sortLastLevel = -1;
                _sortDirection = SortDirection.Undefined;
                _sortLastDirection = SortDirection.Undefined;

                if (changed)
                {
                    if (_header != null)
                    {
                        _header.Columns.Internal.InvalidateSort();
                    }

                    _column.Invalidate();
                }
            }

            #endregion

            #region External

            public bool Focused
            {
                // Focus lives on the header as FocusedColumn; a detached column is never focused
                // and ignores writes.
                get { return _header != null && _column.Equals(_header.FocusedColumn); }
                set
                {
                    if (_header != null)
                    {
                        if (value)
                        {
                            _header.FocusedColumn = _column;
                        }
                        else
                        {
                            // Clearing focus only when this column holds it keeps a false
                            // assignment from removing another column's focus.
                            if (_column.Focused)
                            {
                                _header.FocusedColumn = null;
                            }
                        }
                    }
                }
            }

            #endregion

            #region Others

            public int VisibleIndex
            {
                get
                {
                    // A hidden column always reports -1, whatever _visibleIndex holds.
                    if (_visible == false)
                    {
                        return -1;
                    }

                    return _visibleIndex;
                }
                set
                {
                    var oldValue = _visibleIndex;
                    var newValue = value;

                    if (oldValue != newValue)
                    {
                        if (_header != null)
                        {
                            // Same range rule as GroupIndex: -1 up to the visible count, plus one
                            // slot for a column that is currently hidden; anything outside throws.
                            var maxLevel = _header.Internal.Columns.Internal.VisibleColumns.Count + (_visible ? 0 : 1);

                            if (value < -1 || value > maxLevel)
                            {
                                ExceptionManager.Throw(ErrorExceptionType.ColumnVisibleIndexOutOfRange);
                            }

                            if (_header.Grid != null)
                            {
                                // ColumnMoving and ColumnMoved bracket the collection update, so
                                // grid handlers see the state before and after the move.
                                _header.Grid.Internal.FireColumnMoving(_column);
                            }

                            // -1 hides the column and any value from 0 up shows it at that
                            // position.
                            _header.Internal.Columns.Internal.UpdateVisible(_column, value >= 0, value);

                            if (_header.Grid != null)
                            {
                                _header.Grid.Internal.FireColumnMoved(_column);
                            }
                        }
                        else
                        {
                            _visibleIndex = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the visible position directly; a negative value also hides the column.
            /// </summary>
            public void UpdateVisibleIndex(int value)
            {
                // Saves the old index only while the column is visible. Example: visible at 3,
                // then -1 gives last 3 and hidden; a second -1 keeps last 3 instead of overwriting
                // it with -1.
                _visibleLastIndex = _visible ? _visibleIndex : _visibleLastIndex;

                _visibleIndex = value;

                _visible = value >= 0;
            }

            /// <summary>
            /// Writes the group position directly; a negative value also ungroups the column.
            /// </summary>
            public void UpdateGroupIndex(int value)
            {
                var val = value;

                // Ungrouping clears the saved slot to -1, moving a grouped column saves its old
                // slot, and grouping an ungrouped column keeps the earlier saved slot. Example:
                // grouped at 1, value 2 gives last 1 and index 2; then -1 gives last -1.
                _groupLastIndex = val < 0 ? -1 : _grouped ? _groupIndex : _groupLastIndex;

                _groupIndex = value;

                _grouped = value >= 0;
            }

            #region Sort

            internal void UpdateSortLevel(int level, SortDirection direction)
            {
                // Checked before any field is overwritten, so the comparison uses the old level
                // and direction.
                var changed = !Equals(_sortDirection, direction) || !Equals(_sortLevel, level);

                // Only a column that is sorted now saves its direction as the last direction.
                _sortLastDirection = _sortLevel >= 0 ? _sortDirection : _sortLastDirection;
                // Only a column with a defined direction saves its level. Example: level 0
                // Ascending, then (-1, Undefined) saves last level 0 and last direction Ascending.
                _sortLastLevel = Equals(SortDirection.Undefined, _sortDirection) ? _sortLastLevel : _sortLevel;
                _sortDirection = direction;
                _sortLevel = level;

                // An unchanged call leaves layout and sort state alone.
                if (changed)
                {
                    Arrange();

                    if (_header != null)
                    {
                        _header.Columns.Internal.InvalidateSort();
                    }
                }
            }

            #endregion
            #endregion
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Exposes the backing Impl to the header and collection code.
        /// </summary>
        internal Impl Internal { get { return _impl; } }

        [DefaultValue(null)]
        [Category("WPF Grid column")]
        public DataTemplate ColumnTemplate
        {
            get { return _impl._columnTemplate; }
            set
            {
                // Pattern shared by the template and title-appearance setters: the value changes,
                // PropertyChanged fires, then the column is redrawn through the grid.
                if (!object.Equals(_impl._columnTemplate, value))
                {
                    _impl._columnTemplate = value;

                    RaisePropertyChangedEvent(Impl.ColumnTemplateChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public BitmapImage TitleImage
        {
            get { return _impl._titleImage; }
            set
            {
                if (!Equals(_impl._titleImage, value))
                {
                    _impl._titleImage = value;

                    RaisePropertyChangedEvent(Impl.TitleImageChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(HorizontalAlignment.Center)]
        public HorizontalAlignment TitleHorizontalAlignment
        {
            get { return _impl._titleHorizontalAlignment; }
            set
            {
                if (!object.Equals(_impl._titleHorizontalAlignment, value))
                {
                    _impl._titleHorizontalAlignment = value;

                    RaisePropertyChangedEvent(Impl.TitleHorizontalAlignmentChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(VerticalAlignment.Center)]
        public VerticalAlignment TitleVerticalAlignment
        {
            get { return _impl._titleVerticalAlignment; }
            set
            {
                if (!object.Equals(_impl._titleVerticalAlignment, value))
                {
                    _impl._titleVerticalAlignment = value;

                    RaisePropertyChangedEvent(Impl.TitleVerticalAlignmentChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [DefaultValue(TextImageRelation.ImageBeforeText)]
        [Category("WPF Grid column")]
        public TextImageRelation TitleTextImageRelation
        {
            get { return _impl._titleTextImageRelation; }
            set
            {
                if (!object.Equals(_impl._titleTextImageRelation, value))
                {
                    _impl._titleTextImageRelation = value;

                    RaisePropertyChangedEvent(Impl.TitleTextImageRelationChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        public FontWeight? TitleFontWeight
        {
            get { return _impl._titleFontWeight; }
            set
            {
                if (!object.Equals(_impl._titleFontWeight, value))
                {
                    _impl._titleFontWeight = value;

                    RaisePropertyChangedEvent(Impl.TitleFontWeightChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public FontFamily TitleFontFamily
        {
            get { return _impl._titleFontFamily; }
            set
            {
                if (!object.Equals(_impl._titleFontFamily, value))
                {
                    _impl._titleFontFamily = value;

                    RaisePropertyChangedEvent(Impl.TitleFontFamilyChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        public double? TitleFontSize
        {
            get { return _impl._titleFontSize; }
            set
            {
                if (!object.Equals(_impl._titleFontSize, value))
                {
                    _impl._titleFontSize = value;

                    RaisePropertyChangedEvent(Impl.TitleFontSizeChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public FontStretch? TitleFontStretch
        {
            get { return _impl._titleFontStretch; }
            set
            {
                if (!object.Equals(_impl._titleFontStretch, value))
                {
                    _impl._titleFontStretch = value;

                    RaisePropertyChangedEvent(Impl.TitleFontStretchChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        public FontStyle? TitleFontStyle
        {
            get { return _impl._titleFontStyle; }
            set
            {
                if (!object.Equals(_impl._titleFontStyle, value))
                {
                    _impl._titleFontStyle = value;

                    RaisePropertyChangedEvent(Impl.TitleFontStyleChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public DataTemplate CellTemplate
        {
            get { return _impl._cellTemplate; }
            set
            {
                // Cell template setters only notify; they do not invalidate the column or its
                // cells.
                if (!object.Equals(_impl._cellTemplate, value))
                {
                    _impl._cellTemplate = value;

                    RaisePropertyChangedEvent(Impl.CellTemplateChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public DataTemplateSelector CellTemplateSelector
        {
            get { return _impl._cellTemplateSelector; }
            set
            {
                if (!object.Equals(_impl._cellTemplateSelector, value))
                {
                    _impl._cellTemplateSelector = value;

                    RaisePropertyChangedEvent(Impl.CellTemplateSelectorChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        internal DataTemplate CellEditingTemplate
        {
            get { return _impl._cellEditingTemplate; }
            set
            {
                if (!object.Equals(_impl._cellEditingTemplate, value))
                {
                    _impl._cellEditingTemplate = value;

                    RaisePropertyChangedEvent(Impl.CellEditingTemplateChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        internal DataTemplateSelector CellEditingTemplateSelector
        {
            get { return _impl._cellEditingTemplateSelector; }
            set
            {
                if (!object.Equals(_impl._cellEditingTemplateSelector, value))
                {
                    _impl._cellEditingTemplateSelector = value;

                    RaisePropertyChangedEvent(Impl.CellEditingTemplateSelectorChangedEventArgs);
                }
            }
        }

        [DefaultValue(null)]
        [Category("WPF Grid column")]
        public DataTemplate FilterTemplate
        {
            get { return _impl._filterTemplate; }
            set
            {
                if (!object.Equals(_impl._filterTemplate, value))
                {
                    _impl._filterTemplate = value;

                    RaisePropertyChangedEvent(Impl.ColumnFilterTemplateChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IFilter Filter
        {
            get { return _impl._filter; }
            set
            {
                // After storing, the header rebuilds its filter so rows are filtered again by the
                // new value, then the column is redrawn.
                if (!Equals(_impl._filter, value))
                {
                    _impl._filter = value;
                    RaisePropertyChangedEvent(Impl.ColumnFilterChangedEventArgs);

                    if (_impl.Header != null)
                    {
                        _impl.Header.Internal.RebuildFilter();
                    }

                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(FilterAlignment.Stretch)]
        public FilterAlignment FilterAlignment
        {
            get { return _impl._filterAlignment; }
            set
            {
                // Only raises PropertyChanged; no redraw is requested.
                if (!object.Equals(_impl._filterAlignment, value))
                {
                    _impl._filterAlignment = value;

                    RaisePropertyChangedEvent(Impl.ColumnFilterAlignmentChangedEventArgs);
                }
            }
        }

        public object Tag
        {
            get { return _impl._tag; }
            // Holds any caller object; it raises no change event and causes no redraw.
            set { _impl._tag = value; }
        }
        
        [Category("WPF Grid column")]
        [DefaultValue(HorizontalAlignment.Center)]
        public HorizontalAlignment CellHorizontalAlignment
        {
            get { return _impl._cellHorizontalAlignment; }
            set
            {
                // Cells are redrawn before listeners are told, the same order as ValueConverter
                // and CellMargin.
                if (!object.Equals(_impl._cellHorizontalAlignment, value))
                {
                    _impl._cellHorizontalAlignment = value;
                    InvalidateCells();

                    RaisePropertyChangedEvent(Impl.CellHorizontalAlignmentChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(VerticalAlignment.Center)]
        public VerticalAlignment CellVerticalAlignment
        {
            get { return _impl._cellVerticalAlignment; }
            set
            {
                if (!object.Equals(_impl._cellVerticalAlignment, value))
                {
                    _impl._cellVerticalAlignment = value;
                    InvalidateCells();

                    RaisePropertyChangedEvent(Impl.CellVerticalAlignmentChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(typeof(Thickness), "0")]
        public Thickness CellMargin
        {
            get { return _impl._cellMargin; }
            set
            {
                if (!object.Equals(_impl._cellMargin, value))
                {
                    _impl._cellMargin = value;
                    InvalidateCells();

                    RaisePropertyChangedEvent(Impl.CellMarginChangedEventArgs);
                }
            }
        }

        #endregion

        #region Public Members

        /// <summary> 
        /// Gets a parent header. Returns null when column is not a member of header.
        /// </summary> 
        public Header Header
        {
            // Read-only; the header is attached through Impl.Header.
            get { return _impl.Header; }
        }

        [Category("WPF Grid column")]
        public string Title
        {
            get { return _impl._title; }
            set
            {
                // Unlike the template setters, redraws first and notifies afterwards.
                if (!Equals(Title, value))
                {
                    _impl._title = value;

                    Invalidate();

                    RaisePropertyChangedEvent(Impl.TitleChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        public string Description
        {
            get { return _impl._description; }
            set
            {
                if (!Equals(Description, value))
                {
                    _impl._description = value;

                    Invalidate();

                    RaisePropertyChangedEvent(Impl.DescriptionChangedEventArgs);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            // Read-only to callers; the collection keeps it current.
            get { return _impl.Index; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleIndex
        {
            get { return _impl.VisibleIndex; }
            set
            {
                // Compares with the getter, so setting -1 on an already hidden column does
                // nothing.
                if (!Equals(VisibleIndex, value))
                {
                    _impl.VisibleIndex = value;

                    RaisePropertyChangedEvent(Impl.VisibleIndexChangedEventArgs);

                    // After the move, header and rows are redrawn to show the new column order.
                    if (_impl.Header != null)
                    {
                        Header.Invalidate();
                        Header.InvalidateRows();
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Focused
        {
            get { return _impl.Focused; }
            set
            {
                // Setting false on a column that is not focused is a no-op and raises nothing.
                if (!Equals(Focused, value))
                {
                    _impl.Focused = value;

                    RaisePropertyChangedEvent(Impl.FocusedChangedEventArgs);

                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        public string Id
        {
            get { return _impl.Id; }
            set
            {
                if (!Equals(Id, value))
                {
                    // With a header, Impl forwards the rename to the collection; PropertyChanged
                    // is raised either way.
                    _impl.Id = value;
                    RaisePropertyChangedEvent(Impl.IdChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(null)]
        public IValueConverter ValueConverter
        {
            get { return _impl._valueConverter; }
            set
            {
                if (!Equals(ValueConverter, value))
                {
                    _impl._valueConverter = value;

                    // A new converter changes the displayed values, so the column's cells are
                    // redrawn.
                    InvalidateCells();

                    RaisePropertyChangedEvent(Impl.ValueConverterChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(100.0)]
        public double Width
        {
            get { return _impl.Width; }
            set
            {
                // Changes smaller than 0.000001 are ignored. The stored width can still end up
                // unchanged after clamping, yet the header invalidation and Width notification
                // below run anyway.
                if (Math.Abs(_impl.Width - value) > 0.000001)
                {
                    _impl.Width = value;

                    if (_impl.Header != null)
                    {
                        // Visible or ungrouped columns redraw header and rows; a hidden grouped
                        // column redraws header and column only.
                        if (Visible || !Grouped)
                        {
                            _impl.Header.Invalidate();
                            _impl.Header.InvalidateRows();
                        }
                        else
                        {
                            _impl.Header.Invalidate();
                            Invalidate();
                        }
                    }

                    RaisePropertyChangedEvent(Impl.WidthChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(true)]
        public bool Resizable
        {
            get { return _impl._resizable; }
            set
            {
                if (!Equals(Resizable, value))
                {
                    _impl._resizable = value;

                    RaisePropertyChangedEvent(Impl.ResizableChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _impl.Visible; }
            set
            {
                // Impl updates state and the row layout, then the header is invalidated so the
                // change shows.
                if (!Equals(Visible, value))
                {
                    _impl.Visible = value;

                    RaisePropertyChangedEvent(Impl.VisibleChangedEventArgs);

                    if (_impl.Header != null)
                    {
                        Header.Invalidate();
                        Header.InvalidateRows();
                    }
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(true)]
        public bool Sortable
        {
            get { return _impl._sortable; }
            set
            {
                if (!Equals(Sortable, value))
                {
                    _impl._sortable = value;

                    RaisePropertyChangedEvent(Impl.SortableChangedEventArgs);

                    Invalidate();
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(true)]
        public bool Movable
        {
            get { return _impl._movable; }
            set
            {
                if (!Equals(Movable, value))
                {
                    _impl._movable = value;
                    RaisePropertyChangedEvent(Impl.MovableChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(false)]
        public bool Editable
        {
            get { return _impl._editable; }
            set
            {
                if (!Equals(Editable, value))
                {
                    _impl._editable = value;
                    RaisePropertyChangedEvent(Impl.EditableChangedEventArgs);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortDirection SortDirection
        {
            get { return _impl.SortDirection; }
            set
            {
                // Whether Impl accepts the value depends on sorting settings and free levels, but
                // the header redraw and notification run once the requested value differs from the
                // previous one.
                if (!Equals(_impl.SortDirection, value))
                {
                    _impl.SortDirection = value;

                    if (_impl.Header != null)
                    {
                        _impl.Header.Invalidate();
                    }

                    RaisePropertyChangedEvent(Impl.SortDirectionChangedEventArgs);
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SortLevel
        {
            // Read-only here; the level changes through the header's sorting.
            get { return _impl.SortLevel; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Grouped
        {
            get { return _impl.Grouped; }
            set
            {
                if (!Equals(Grouped, value))
                {
                    // Impl ignores true on a non-groupable column, but PropertyChanged is still
                    // raised.
                    _impl.Grouped = value;
                    RaisePropertyChangedEvent(Impl.GroupedChangedEventArgs);
                }
            }
        }

        [Category("WPF Grid column")]
        [DefaultValue(true)]
        public bool Groupable
        {
            get { return _impl._groupable; }
            set
            {
                if (!Equals(Groupable, value))
                {
                    _impl._groupable = value;

                    // _groupable is already false here, so the Grouped assignment ungroups the
                    // column and raises Grouped before Groupable.
                    if (_impl._groupable == false)
                    {
                        Grouped = false;
                    }

                    RaisePropertyChangedEvent(Impl.GroupableChangedEventArgs);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GroupIndex
        {
            get { return _impl.GroupIndex; }
            set
            {
                if (!Equals(GroupIndex, value))
                {
                    // Impl range-checks against the header's grouped columns and may throw before
                    // any notification.
                    _impl.GroupIndex = value;

                    RaisePropertyChangedEvent(Impl.GroupIndexChangedEventArgs);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary> 
        /// Creates new instance of the <see cref="Column"/> class.
        /// </summary>
        public Column() : this("") { }

        /// <summary> 
        /// Creates new instance of the <see cref="Column"/> class with specified unique identifier.
        /// </summary>
        /// <param name="id">Unique column identifier.</param> 
        public Column(string id) : this(id, id == "" ? "Column" : id) { }

        /// <summary> 
        /// Creates new instance of the <see cref="Column"/> class with specified unique identifier
        ///  and title.
        /// </summary>
        /// <param name="id">Unique column identifier.</param>
        /// <param name="title">The title of a column.</param> 
        public Column(string id, string title) : this(id, title, 100) { }

        /// <summary> 
        /// Creates new instance of the <see cref="Column"/> class with specified unique identifier
        ///  title and width.
        /// </summary>
        /// <param name="id">Unique column identifier.</param>
        /// <param name="title">The title of a column.</param>
        /// <param name="width">Initial column width.</param>
        public Column(string id, string title, double width)
        {
            // Every constructor chain ends here: Column() gives id "" and title "Column",
            // Column(id) reuses the id as title unless it is empty, and width defaults to 100.
            // Impl must exist before any property setter runs.
            _impl = new Impl(this);

            // Set on Impl directly; no header exists yet, so this only stores the id and its key.
            _impl.Id = id;
            Title = title;
            // Goes through the public setter, so the width is clamped to
            // GridControlDefaults.Instance's minimum; 100 matches the initial value and changes
            // nothing.
            Width = width;
            // Enum fields default to Left and Top, so centring is set explicitly to match the
            // DefaultValue attributes.
            TitleHorizontalAlignment = HorizontalAlignment.Center;
            TitleVerticalAlignment = VerticalAlignment.Center;
            CellHorizontalAlignment = HorizontalAlignment.Center;
            CellVerticalAlignment = VerticalAlignment.Center;
            CellMargin = new Thickness(0);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ensures that column is visible.
        /// </summary>
        public void EnsureVisible()
        {
            // A detached column is left untouched, not even made visible.
            if (Header != null)
            {
                // Shows the column first, so the header can then bring an already visible column
                // into view.
                Visible = true;

                Header.Internal.EnsureColumnVisible(this);
            }
        }

        #endregion

        #region Private Variables

        private readonly Impl _impl;
        #endregion

        #region INotifyPropertyChanged

        /// <summary> 
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Internal

        internal void Adjust(bool withCaption, bool visibleRows)
        {
        }

        /// <summary>
        /// Invalidates the column.
        /// </summary>
        public void Invalidate()
        {
            // Does nothing unless the column belongs to a header that is attached to a grid.
            if (_impl.Header != null)
            {
                if (_impl.Header.Internal.Grid != null)
                {
                    _impl.Header.Internal.Grid.Internal.InvalidateColumn(this);
                }
            }
        }

        /// <summary>
        /// Invalidates a cells of a column.
        /// </summary>
        public void InvalidateCells()
        {
            if (_impl.Header != null)
            {
                if (_impl.Header.Internal.Grid != null)
                {
                    // Same guard as Invalidate, but the grid redraws only this column's cells.
                    _impl.Header.Internal.Grid.Internal.InvalidateCells(this);
                }
            }
        }

        /// <summary>
        /// Closes a column filter popup.
        /// </summary>
        public void CloseFilter()
        {
            // The filter popup belongs to the grid's MouseManager; without a grid there is nothing
            // to close.
            var grid = _impl.Header != null ? _impl.Header.Internal.Grid : null;
            if (grid != null)
            {
                grid.Internal.MouseManager.CloseFilter();
            }
        }
        
        /// <exclude/>
        private void RaisePropertyChangedEvent(PropertyChangedEventArgs e)
        {
            // Without subscribers the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// These ShouldSerialize methods follow the naming pattern used by designer serialization:
        /// Title and Id are always written, Description only when it is not empty.
        /// </summary>
        internal bool ShouldSerializeTitle()
        {
            return true;
        }

        internal bool ShouldSerializeDescription()
        {
            return !string.IsNullOrEmpty(this.Description);
        }

        internal bool ShouldSerializeId()
        {
            return true;
        }

        /// <summary>
        /// Writes the font size only when one is set and it is not effectively zero (within
        /// 0.000001).
        /// </summary>
        private bool ShouldSerializeTitleFontSize()
        {
            if (this.TitleFontSize != null)
            {
                return !(Math.Abs(this.TitleFontSize.Value) < 0.000001);
            }
            return false;
        }

        /// <summary>
        /// Style and weight are written only when set to something other than Normal; a null value
        /// or Normal is left out.
        /// </summary>
        private bool ShouldSerializeTitleFontStyle()
        {
            if (this.TitleFontStyle != null)
            {
                return this.TitleFontStyle.Value != FontStyles.Normal;
            }
            return false;
        }

        private bool ShouldSerializeTitleFontWeight()
        {
            if (this.TitleFontWeight != null)
            {
                return this.TitleFontWeight.Value != FontWeights.Normal;
            }
            return false;
        }

        #endregion
    }
}
