/*
 * Holds the mutable state behind a Column: its id and key, width, name, images, format, editors,
 * filter, and its visible, sort, group and merge positions. It keeps the owning header and grid in
 * step when that state changes. Without a header, most setters just store the value. Once
 * attached, position setters hand the request to the header through UpdateVisible,
 * UpdateSortedColumns or UpdateGrouping instead of writing the fields. The internal
 * UpdateVisibleIndex(int), UpdateSortLevel and UpdateGroupIndex write those fields. Changes end in
 * repainting the caption, the cells or the header, and in grid events for appearance, width,
 * visibility and moves. The last-index fields remember a former position so turning visibility or
 * grouping back on can restore it.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	public partial class Column
	{
		internal class Impl
		{
            #region Constructors
            /// <summary>
            /// Creates the appearance before Column.impl is assigned, which is why ColumnAppearance
            /// receives this Impl directly instead of going through the column.
            /// </summary>
            private Impl(Column column)
			{
				_column = column;
                _columnAppearance = new ColumnAppearance(column, this);
			}
			public Impl(Column column, string id ) : this ( column )
			{
				// A null or empty id gets key 0 without a KeyBuilder lookup; the Id setter later
				// calls SetNewId to register one.
				_key = !String.IsNullOrEmpty(id) ? KeyBuilder.GetOrCreateColumnKeyById(id) : 0;
				_id = id;
			}
            #endregion

            #region MergedControl
            MergedColumn _mergedColumn;
            /// <summary>
            /// Joining a merge first turns grouping off, since Grouped and GroupIndex refuse to
            /// group a merged column. A real change then calls UpdateVisibleIndex so the column
            /// sits next to its merge partners.
            /// </summary>
            public MergedColumn MergedColumn
            {
                get { return _mergedColumn; }
                set
                {
                    if (null != value && Grouped)
                        Grouped = false;
                    if (_mergedColumn != value)
                    {
                        _mergedColumn = value;
                        UpdateVisibleIndex();
                    }
                }
            }

            /// <summary>
            /// Keeps each merge's columns next to each other among the visible columns. A merged
            /// column scans left for the nearest visible member of its merge and moves just after
            /// it. Only if none is found does it scan right and move just before the first one
            /// found. For example, with visible A B C D where A and D share a merge, D finds A at 0
            /// and moves to 1. An unmerged column placed right after a merged one moves past the
            /// rest of that merge's run so it does not split it.
            /// </summary>
            private void UpdateVisibleIndex()
            {
                if (_mergedColumn != null && Visible && _header != null)
                {
                    int index = -1;
                    // This loop only confirms the column belongs to the merge; index becomes the
                    // column's own VisibleIndex, not the loop counter.
                    for (int i = _mergedColumn.Count - 1; i >= 0; i--)
                    {
                        var col = _mergedColumn[i];
                        if (ReferenceEquals(col, _column))
                        {
                            index = _column.VisibleIndex;
                            break;
                        }
                    }
                    if (index >= 0)
                    {
                        bool locator = false;
                        // locator stops each scan at its first match, and the right-hand scan runs
                        // only when the left-hand one found nothing.
                        for (int i = index - 1;
                            !locator &&
                            i >= 0;
                            i--)
                        {
                            Column col = _header.VisibleColumns[i];
                            if (ReferenceEquals(col.impl.MergedColumn, MergedColumn) && col.Visible)
                            {
                                locator = true;
                                if (col.VisibleIndex + 1 != VisibleIndex)
                                {
                                    VisibleIndex = col.VisibleIndex + 1;
                                }
                            }
                        }
                        for (int i = index + 1;
                            !locator &&
                            i < _header.VisibleColumns.Count;
                            i++)
                        {
                            Column col = _header.VisibleColumns[i];
                            if (ReferenceEquals(col.impl.MergedColumn, MergedColumn) && col.Visible)
                            {
                                locator = true;
                                if (col.VisibleIndex - 1 != VisibleIndex)
                                {
                                    VisibleIndex = col.VisibleIndex - 1;
                                }
                            }
                        }
                    }
                }
                else if (_mergedColumn == null && Visible && _header != null)
                {
                    // Visible is true here, so VisibleIndex is not -1, and a previous column is
                    // read only when the index is above 0.
                    Column prevCol = VisibleIndex > 0 ? _header.VisibleColumns[VisibleIndex - 1] : null;
                    MergedColumn prevMerged = prevCol != null ? prevCol.impl.MergedColumn : null;

                    if (prevMerged != null)
                    {
                        int index = VisibleIndex;
                        // The run ends at the first column with no merge or a different merge. For
                        // example, with visible M1 X M2, where M1 and M2 share a merge, X at 1
                        // ends with index 2 and moves after M2.
                        for (int i = VisibleIndex + 1; i < _header.VisibleColumns.Count; i++)
                        {
                            Column nextCol = _header.VisibleColumns[i];
                            MergedColumn nextMerged = nextCol.impl.MergedColumn;
                            if (nextMerged == null || !ReferenceEquals(nextMerged, prevMerged))
                            {
                                break;
                            }
                            index = i;
                        }
                        VisibleIndex = index;
                    }
                }
            }
            #endregion

            #region Filter
            /// <summary>
            /// Two filter references. _filter is the active IFilter, and assigning it makes the
            /// header rebuild its filter. _filterEditor is the editor exposed as Column.Filter.
            /// When that editor is itself an IFilter, its FilterUpdated event also triggers a
            /// rebuild.
            /// </summary>
            IFilter _filter;
			UITypeEditor _filterEditor;
			bool _filterEditing;
			public bool FilterEditing
			{
				get
				{
					return _filterEditing;
				}
				set 
				{
					_filterEditing = value;
				}
			}
			public IFilter Filter
			{
				get
				{
					return _filter ;
				}
				set
				{
					_filter = value;
					if (_header != null)
					{
						_header._impl.RebuildFilter();
					}
				}
			}
			public UITypeEditor FilterEditor
			{
				get
				{
					return _filterEditor;
				}
				set 
				{
					// The old editor is unsubscribed before being replaced, so it stops triggering
					// rebuilds. The reference check keeps reassigning the same editor from
					// subscribing twice.
					if (!ReferenceEquals(_filterEditor, value))
					{
					    if (_filterEditor is IFilter)
					    {
					        ((IFilter) _filterEditor).FilterUpdated -= OnFilterUpdated;
					    }
                        _filterEditor = value;
                        if (_filterEditor is IFilter)
                        {
                            ((IFilter) _filterEditor).FilterUpdated += OnFilterUpdated;
                        }
                    }
				}
			}

            void OnFilterUpdated(object sender, EventArgs e)
            {
                if (_header != null)
                {
                    _header._impl.RebuildFilter();
                }
            }
            #endregion

            #region Appearance
            internal ColumnAppearance _columnAppearance;
            /// <summary>
            /// Caption-level change: raises the grid's column-appearance event if attached, then
            /// repaints the caption area. FireAppearanceCellChanged below raises the same event but
            /// repaints the visible cells instead.
            /// </summary>
            internal void FireAppearanceChanged()
			{
                if (_header != null && _header.Grid != null)
                {
                    _header.Grid._impl.FireColumnAppearanceChanged(_column);
                }
                _column.Invalidate();
			}
			internal void FireAppearanceCellChanged()
			{
                if (_header != null && _header.Grid != null)
                {
                    _header.Grid._impl.FireColumnAppearanceChanged(_column);
                }
                _column.InvalidateCells();
			}
            #endregion

            #region Public Properties
            readonly Column _column;
            IFormat _format ;
            /// <summary>
            /// Position in the full column list. It starts at -1 and is stored as given, with no
            /// range check.
            /// </summary>
            public int Index
			{
				get
				{
					return _index;
				}
                set
                {
                    _index = value;
                }
			}

			public int Width
			{
				get
				{
					return _width;
				}
				set
				{
					// Requests below Preferences.Grid.ColumnMinimalWidth are raised to it. If that
					// minimum were 20, a request of 5 would store 20, and repeating 5 would then
					// change nothing. The header's X cache is rebuilt first, before the scroll
					// rebuild and repaints that follow.
					int width = Math.Max(Preferences.Grid.ColumnMinimalWidth, value);
					if (_width != width)
					{
					    _width = width;

					    if (_header != null)
					    {
					        _header._impl.RebuildXCache();
					    }
					    if (_header != null)
					    {
					        _header._impl.FireRebuildScroll();
					        _header.Invalidate();
					        _header.InvalidateRows();
					    }
					    if (_header != null && _header.Grid != null)
					    {
					        // The whole grid is repainted only when vertical lines are enabled;
					        // the width-changed event fires in either case.
					        if (_header.Grid.Appearance.VerticalLines)
					        {
					            _header.Grid.Invalidate(false);
					        }
					        _header.Grid._impl.FireColumnWidthChanged(_column);
					    }
					}
				}
			}

			public IFormat Format
			{
				get 
				{
					return _format ;
				}
				set 
				{
					if (!ReferenceEquals(_format, value))
					{
						_format = value;
						FireAppearanceCellChanged();
					}
				}
			}

            /// <summary>
            /// _id and its KeyBuilder key are kept in step; SetNewId updates both together.
            /// </summary>
            internal string _id;
			internal long _key;

		    /// <summary>
		    /// Set by Column.Adjust for headers with Level above 0, recording whether the last
		    /// adjustment included captions.
		    /// </summary>
		    internal AdjustType _adjustType;
			internal enum AdjustType
			{
				None = 0,
				CellsOnly = 1,
				CellsAndCaptions = 2
			}

			public Image CaptionImage
			{
				get 
				{
					return _captionImage;
				}
				set 
				{
					if (!ReferenceEquals(_captionImage, value))
					{
						_captionImage = value;
						FireAppearanceChanged();
					}
				}
			}

			public Image CellImage
			{
				get 
				{
					return _cellImage;
				}
				set 
				{
					if (!ReferenceEquals( _cellImage, value))
					{
						_cellImage = value;
						FireAppearanceCellChanged();
					}
				}
			}

			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					if (!Equals(_name, value))
					{
						_name = value;
						_column.Invalidate();
					}
				}
			}

			public string Description
			{
				get { return _description;}
				set
				{
                    if (!Equals(_description, value))
                    {
                        _description = value;
                    }
				}
			}

			public Header Header
			{
				get
				{
					return _header;
				}
				set
				{
					// An id is required before any header assignment, including null; the check
					// runs before anything is stored. Attaching to a grid with sorting disabled
					// clears the remembered direction, and Initialize then rebinds the caption
					// appearance base.
					if( string.IsNullOrEmpty(_id) )
					{
						ExceptionManager.Throw( ErrorExceptionType.ColumnIdNotSet );
					}
					_header = value;
					if (_header != null && _header.Grid != null )
					{
						_sortDirection = _header.Grid.Sort.Enabled ? _sortDirection : SortDirection.Undefined;
					}
					_columnAppearance.Initialize(_header); // reinit columns
				}
			}

			

			public SortDirection SortDirection
			{
				get 
				{
					return _sortDirection;
				}
				set 
				{
					// Sorting is allowed when detached and otherwise follows Grid.Sort.Enabled. An
					// attached column that is currently unsorted is refused once SortedColumns
					// holds SortLevels entries. For example, with SortLevels 3 and three sorted
					// columns, a fourth cannot be sorted. A refused request instead runs SortLevel
					// = -1. Attached changes go to UpdateSortedColumns with the last sort level;
					// only detached columns store the direction directly.
					bool enabled = _header != null && _header.Grid != null ? _header.Grid.Sort.Enabled : true;
				    if (_header != null)
				    {
				        enabled = 
                            Equals(SortDirection.Undefined, SortDirection) &&
                            _header.SortedColumns.Count >= Preferences.Grid.SortLevels ? 
                            false : enabled;
				    }
					if (enabled)
					{
					    if (!_sortDirection.Equals(value))
					    {
					        _column.Invalidate();
					        if (_header != null)
					        {
					            _header._impl.UpdateSortedColumns(_column, value, _sortLastLevel);
					        }
					        else
					        {
					            _sortDirection = value;
					        }
					    }
					}
					else
					{
						SortLevel = -1;
					}
				}
			}

			public int SortLevel
			{
				get
				{
					// Reports -1 whenever the direction is Undefined, whatever level is stored.
					if (SortDirection.Undefined.Equals(_sortDirection))
					{
						return -1;
					}
                    return _sortLevel;
				}
				set
				{
					// Grid sorting disabled forces -1. Attached levels must lie in
					// -1..SortedColumns.Count, plus one more slot when the column is not sorted
					// yet. For example, with 2 sorted columns an unsorted column may take -1 to 3.
					int level = (_header != null && _header.Grid != null) ? 
                        _header.Grid.Sort.Enabled ? value : -1 : 
                        value;
					if (_sortLevel != level)
					{
					    if (_header != null)
					    {
					        int levels = _header._impl.SortedColumns.Count + (SortLevel < 0 ? 1 : 0);
					        if (level < -1 || level > levels)
					        {
					            ExceptionManager.Throw(ErrorExceptionType.ColumnSortIndexOutOfRange);
					        }
					        _header._impl.UpdateSortedColumns(this._column, _sortLastDirection, level);
					        _column.Invalidate();
					    }
					    else
					    {
					        _sortLevel = level;
					    }
					}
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
					// Attached columns are re-shown through the header at _visibleLastIndex.
					// UpdateVisibleIndex then moves the column beside its merge partners, and the
					// visibility event fires after both.
					if (_visible != value)
					{
				        if (_header != null)
				        {
				            _header._impl.UpdateVisible(_column, value, _visibleLastIndex);
				            UpdateVisibleIndex();
				            if (_header.Grid != null)
				            {
				                _header.Grid._impl.FireColumnVisibilityChanged(this._column);
				            }
				        }
				        else
				        {
				            _visible = value;
				        }
					}
				}
			}

			public int VisibleIndex
			{
				get
				{
					// Hidden columns report -1 whatever index is stored.
					if (!_visible)
					{
						return -1;
					}
                    return _visibleIndex;
				}
				set
				{
					if (_visibleIndex != value)
					{
					    if (_header != null)
					    {
					        // Allowed range is -1..VisibleColumns.Count, plus one when the column
					        // is hidden; -1 hides the column. The moving and moved events wrap the
					        // header update.
					        int visibleCount = _header._impl.VisibleColumns.Count + (_visible ? 0 : 1);
					        if (value < -1 || value > visibleCount)
					        {
					            ExceptionManager.Throw(ErrorExceptionType.ColumnVisibleIndexOutOfRange);
					        }
					        if (_header.Grid != null)
					        {
					            _header.Grid._impl.FireColumnMoving(_column);
					        }
					        _header._impl.UpdateVisible(_column, value >= 0, value);
					        if (_header.Grid != null)
					        {
					            _header.Grid._impl.FireColumnMoved(_column);
					        }
					    }
					    else
					    {
					        _visibleIndex = value;
					    }
					}
				}
			}

			public bool Adjustable
			{
				get
				{
					return _adjustable;
				}
				set
				{
					_adjustable = value;
				}
			}

			public bool Configurable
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

			public bool Groupable
			{
				get
				{
					// A merged column reports false whatever _groupable holds. Setting false also
					// removes the column from grouping.
					return _groupable && _mergedColumn == null;
				}
				set
				{
					_groupable = value;
					if (!_groupable)
					{
						Grouped = false;
					}
				}
			}

			public bool Grouped
			{
				get
				{
					return _grouped;
				}
				set
				{
					// Grouping is refused for a non-groupable or merged column, and such a request
					// ungroups it instead. Attached columns re-enter grouping at _groupLastIndex.
					bool update = _groupable ? value : false;
					if (_mergedColumn != null)
					    update = false;
					if (_grouped != update)
					{
					    if (_header != null)
					    {
					        _header._impl.UpdateGrouping(this._column, update, _groupLastIndex);
					    }
					    else
					    {
					        _grouped = update;
					    }
					}
				}
			}

			public int GroupIndex
			{
				get
				{
					if (!_grouped)
					{
						return -1;
					}
					return _groupIndex;
				}
				set
				{
					// Same refusal rules as Grouped. Attached indexes must lie in
					// -1..GroupedColumns.Count, plus one when the column is not yet grouped; -1
					// ungroups.
					int sets = _groupable ? value : -1;
					if (_mergedColumn != null)
						sets = -1;
					if (_groupIndex != sets)
					{
						if (_header != null)
						{
							int max = _header._impl.GroupedColumns.Count + (_grouped ? 0 : 1);
							if (sets < -1 || sets > max)
							{
								ExceptionManager.Throw( ErrorExceptionType.ColumnGroupIndexOutOfRange );
							}
							_header._impl.UpdateGrouping(this._column, sets >= 0, sets);
						}
						else
						{
							_groupIndex = sets;
						}
					}
				}
			}			

			public bool Focused
			{
				get
				{
					return _header != null && Equals(_column, _header.FocusedColumn);
				}
				set
				{
					if (_header != null)
					{
					    // Setting false clears the header's focus only when this column holds it,
					    // so unfocusing another column leaves focus alone.
					    if (value)
					    {
					        _header._impl.FocusedColumn = _column;
					    }
					    else if (_column.Focused)
					    {
					        _header._impl.FocusedColumn = null;
					    }
					}
				}
			}

            public bool Editable
			{
				get
				{
                    return _editable;
				}
				set
				{
                   _editable = value;
				}
			}
		    public bool Sortable
			{
				get
				{
					return _sortable;
				}
				set
				{
					_sortable = value;
				}
			}

            public bool Resizable
			{
				get
				{
					return _resizable;
				}
				set
				{
					_resizable = value;
				}
			}
            public bool Movable
			{
				get
				{
					return _movable;
				}
				set
				{
					_movable = value;
				}
			}

            public UITypeEditor Editor
			{
				get
				{
					return _editor;
				}
				set
				{
					if (!ReferenceEquals(_editor, value))
					{
						_editor = value;
						_column.InvalidateCells();
					}
				}
			}

			public bool Selected
			{
				get
				{
					return _selected;
				}
				set 
				{				
					// Only when visible and attached, the previous and next visible columns are
					// repainted, caption and cells, together with this one.
					if (_selected != value)
					{
						_selected = value;						

						// Update the current and the neighbouring columns
						if (Visible && _header != null)
						{
							// previous
							int prevIndex = VisibleIndex - 1;
							Column prev = prevIndex >= 0 ? _header.VisibleColumns[prevIndex] : null;
							if (prev != null)
							{
								prev.Invalidate();
								prev.InvalidateCells();
							}
							
							// current
							_column.Invalidate();
							_column.InvalidateCells();

							// next
							int nextIndex = VisibleIndex + 1;
							Column next = nextIndex < _header.VisibleColumns.Count ? _header.VisibleColumns[nextIndex] : null;
							if (next != null)
							{
								next.Invalidate();
								next.InvalidateCells();
							}
						}					
					}
				}
			}		     
           
			public object Tag
			{
				get
				{
					return _tag;
				}
				set
				{
					_tag = value;
				}
			}
			#endregion
			#region Internal Methods
            internal void SetNewId(string value)
            {
                // Unlike the constructor, this passes the value to KeyBuilder even when it is
                // empty.
                _id = value;
                _key = KeyBuilder.GetOrCreateColumnKeyById(_id);
            }
            internal void UpdateGroupIndex(int value)
			{
				// Remembers the old index when the column was grouped; ungrouping (value < 0)
				// resets the remembered index to -1. For example, grouped at 2 and moved to 0
				// gives _groupLastIndex 2.
				_groupLastIndex = value < 0 ? -1 : _grouped ? _groupIndex : _groupLastIndex;
				_groupIndex = value;
				_grouped = value >= 0;
			}

			internal void UpdateVisibleIndex(int value)
			{
				// Remembers the old index while the column is visible, so hiding keeps the
				// position for Visible = true to reuse. For example, visible at 4 and then given
				// -1: _visibleLastIndex 4, _visibleIndex -1.
				_visibleLastIndex = _visible ? _visibleIndex : _visibleLastIndex;
				_visibleIndex = value;
				_visible = value >= 0;
			}

			internal void UpdateSortLevel(int level, SortDirection direction)
			{
				// The last level and direction are saved from the old values before they are
				// overwritten. Repaint and sort notification happen only when level or direction
				// actually change.
				bool notify = !Equals(_sortDirection, direction) ||
					!Equals(_sortLevel, level);
				_sortLastLevel = !SortDirection.Undefined.Equals(_sortDirection) ? _sortLevel : _sortLastLevel;
				_sortLastDirection = _sortLevel >= 0 ? _sortDirection : _sortLastDirection;
				_sortDirection = direction;
				_sortLevel = level;
				if (notify)
				{
					_column.Invalidate();
					if (_header != null)
					{
						_header._impl.NotifySortChanged();
						_header.Invalidate();
					}
				}
			}

			internal void ClearSort()
			{
				// Unlike UpdateSortLevel, this also wipes the remembered level and direction, so
				// nothing from the previous sort is reused.
				bool notify = _sortLevel >= 0 || !Equals(SortDirection.Undefined, _sortDirection);
				_sortLevel =
					_sortLastLevel = -1;
				_sortDirection = 
					_sortLastDirection = SortDirection.Undefined;
				if (notify)
				{
					_column.Invalidate();
					if (_header != null)
					{
						_header._impl.NotifySortChanged();
						_header.Invalidate();
					}
				}
			}
            #endregion
            #region Fields

            internal void FireColumnAppearanceChanged()
            {
                _column.Invalidate();
            }
            
            string _description;			
            UITypeEditor _editor;

            /// <summary>
            /// Every flag defaults to true except _editable, _grouped and _selected.
            /// </summary>
            bool
            _adjustable = true,
			_configurable = true,
            _editable ,            
			_grouped,
			_groupable = true,
			_movable = true,
			_resizable = true, 
			_selected,
            _sortable = true,            
            _visible = true;

			/// <summary>
			/// -1 marks "no position" for each index field; width starts at ColumnDefaultWidth.
			/// </summary>
			int 
            _index = -1,			
			_groupIndex = -1,
			_groupLastIndex = -1,            
			_sortLastLevel = -1,
			_sortLevel = -1,
			_visibleIndex = -1,
			_visibleLastIndex = -1,
            _width = Preferences.Grid.ColumnDefaultWidth;

            string _name;
            Image _captionImage;
            Image _cellImage;            
            SortDirection _sortDirection, _sortLastDirection;            
            Header _header;            
            object _tag;

            #endregion
        }
	}
}
