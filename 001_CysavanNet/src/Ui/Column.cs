/*
 * Describes one grid column. The public Column forwards every property to the nested Impl, which
 * holds the state. When the column is attached to a Header, Impl hands sorting, visibility and
 * grouping changes to header.impl and does not write its own fields. The header's results come
 * back through the internal Update* and ClearSort methods. ColumnAppearance stores caption and
 * cell styling and falls back to the header or to Preferences when a value is unset. A caption
 * change repaints the caption strip and a cell change repaints the visible cells, while the
 * Measure and Adjust methods derive widths from row content and caption text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	public sealed class Column: ICloneable
	{
		/// <summary>
		/// Holds all of the column's state. Every public property here only forwards to it.
		/// </summary>
		internal readonly Impl impl;

		/// <summary>
		/// With no id the key is 0, and Id must be assigned once before the column gets a header,
		/// because Impl.Header throws ColumnIdNotSet otherwise. impl is created first because
		/// Appearance reads impl.columnAppearance.
		/// </summary>
		public Column()
		{
			impl = new Impl(this, null);
			Appearance.CaptionTextAlignment = ContentAlignment.MiddleCenter;
			impl.Width = Preferences.Grid.ColumnDefaultWidth;
			impl.Visible = true;
			impl.Editable = false;			
		}

		/// <summary>
		/// The id doubles as the caption text.
		/// </summary>
		public Column(string id): this(id, id)
		{
		}

		public Column(string id, string label):
			this(id, label, Preferences.Grid.ColumnDefaultWidth)
		{
		}

		public Column(string id, string label, int width):
			this(id, label, width, null)
		{
		}

		public Column(string id, string label, int width, ContentAlignment? alignment):
			this(id, label, width, alignment, true)
		{			
		}

		public Column(string id, string label, int width, ContentAlignment? alignment, bool visible):
			this(id, label, width, alignment, visible, false)
		{
		}

		/// <summary>
		/// A null alignment gives a MiddleCenter caption but leaves the cell alignment null,
		/// meaning unspecified. Width passes through Impl.Width, so it is raised to
		/// ColumnMinimalWidth; no header exists yet, so nothing repaints.
		/// </summary>
		public Column(string id, string label, int width, ContentAlignment? alignment, bool visible, bool editable)
		{
			if (id == null)
				throw new ArgumentNullException("id");
			if(label == null)
				throw new ArgumentNullException("label");
			impl = new Impl(this, id);
			impl.Name = label;
			Appearance.CaptionTextAlignment = alignment ?? ContentAlignment.MiddleCenter;
			Appearance.CellTextAlignment = alignment;
			impl.Width = width;
			impl.Visible = visible;
			impl.Editable = editable;
		}

		public string Id
		{
			get { return impl.id; }
			// The id can be assigned only while it is null or empty. A second assignment throws
			// ColumnIdReinitialization, and SetNewId also recomputes the key.
			set
			{
				if (string.IsNullOrEmpty(impl.id))
					impl.SetNewId(value);
				else
					ExceptionManager.Throw(ErrorExceptionType.ColumnIdReinitialization);
			}
		}

		[Browsable(false)]
		public Header Header
		{
			get { return impl.Header; }
		}

		/// <summary>
		/// Values below Preferences.Grid.ColumnMinimalWidth are raised to it in Impl.Width.
		/// </summary>
		[RefreshProperties(RefreshProperties.All), Description("Width of the column")]
		public int Width
		{
			get { return impl.Width; }
			set { impl.Width = value; }
		}

		[RefreshProperties(RefreshProperties.All), Description("Text, displayed on the column caption")]
		public string Name
		{
			get { return impl.Name; }
			set { impl.Name = value; }
		}

		[Browsable(false)]
		public string Description
		{
			get { return impl.Description; }
			set { impl.Description = value; }
		}

		[Browsable(false)]
		public Image CaptionImage
		{
			get { return impl.CaptionImage; }
			set { impl.CaptionImage = value; }
		}
		
		[Browsable(false)]
		public Image CellImage
		{
			get { return impl.CellImage; }
			set { impl.CellImage = value; }
		}

		[Browsable(false)]
		public bool Focused
		{
			get { return impl.Focused; }
			set { impl.Focused = value; }
		}

		[Browsable(false)]
		public int Index
		{
			get { return impl.Index; }
		}	

		[DefaultValue(true), Description("Indicates, whether the column is visible")]
		public bool Visible
		{
			get { return impl.Visible; }
			set { impl.Visible = value; }
		}

		/// <summary>
		/// Reads -1 while the column is hidden.
		/// </summary>
		[Browsable(false)]
		public int VisibleIndex
		{
			get { return impl.VisibleIndex; }
			set { impl.VisibleIndex = value; }
		}

		[Browsable(false)] 
		public bool Grouped
		{
			get { return impl.Grouped; }
			set { impl.Grouped = value; }
		}

		[Browsable(false)]
		public int GroupIndex
		{
			get { return impl.GroupIndex; }
			set { impl.GroupIndex = value; }
		}

		[Browsable(false)]
		public SortDirection SortDirection
		{
			get { return impl.SortDirection; }
			set { impl.SortDirection = value; }
		}

		public IFormat Format
		{
			get { return impl.Format; }
			set { impl.Format = value; }
		}

		/// <summary>
		/// Reads -1 whenever SortDirection is Undefined, whatever level was stored.
		/// </summary>
		[Browsable(false)]
		public int SortLevel
		{
			get { return impl.SortLevel; }
		}

		[Browsable(false)]
		public UITypeEditor Editor
		{
			get { return impl.Editor; }
			set { impl.Editor = value; }
		}
		
		[Browsable(false)]
		public bool Editable
		{
			get { return impl.Editable; }
			set { impl.Editable = value; }
		}
		
		[Browsable(false)]
		public bool Sortable
		{
			get { return impl.Sortable; }
			set { impl.Sortable = value; }
		}

		[Browsable(false)]
		public bool Rezisable
		{
			get { return impl.Rezisable; }
			set { impl.Rezisable = value; }
		}

		[Browsable(false)]
		public bool Movable
		{
			get { return impl.Movable; }
			set { impl.Movable = value; }
		}

		/// <summary>
		/// Returns the widest OptimalWidth among this column's cells, scanning rows by VisibleIndex
		/// from the last to the first. Only rows whose Header is this column's header count, so
		/// rows of other hierarchy levels are skipped. The result is 0 with no header, no grid, no
		/// rows, or a missing bounding row.
		/// </summary>
		public int MeasureOptimalCellWidth(bool visibleRows)
		{
			int width = 0;
			var grid = impl.Header == null ? null : impl.Header.Grid;
			if (grid != null && grid.Rows.Count > 0)
			{
				// visibleRows limits the scan to rows on screen; otherwise it runs from the first
				// row to the last.
				Row begin = visibleRows ? grid.Rows.TopVisibleRow : grid.Rows[0];
				Row end = visibleRows ? grid.Rows.BottomVisibleRow : grid.Rows[grid.Rows.Count - 1];
				if (begin != null && end != null)
					for (var i = end.VisibleIndex; i >= begin.VisibleIndex; --i)
					{
						var row = grid.Rows[i];
						if(row.Header == Header)
						{
							var rowWidth = row[this].OptimalWidth;
							// first column in caption or in list has its width extended by hierarchy indent
							if(VisibleIndex == 0)
							{
								// get hierarchy differences between column and measured row
								var rowLevelIndent 		= PaintHelper.HierarchicalIndent(row.Grid, row.Level);
								var columnLevelIndent 	= PaintHelper.HierarchicalIndent(row.Grid, Header.Level);
								// if row is deeper - wider cell size by difference
								if (columnLevelIndent < rowLevelIndent)
									rowWidth += rowLevelIndent - columnLevelIndent;
							}
							// get max
							if(rowWidth > width) width = rowWidth;
						}
							
					}
			}
			return width;
		}

		/// <summary>
		/// Sums the caption image width and its horizontal padding, the text width of Name in the
		/// caption font, and the text padding. It returns 0 when no grid is reachable. The Graphics
		/// object is disposed after measuring.
		/// </summary>
		public int MeasureOptimalCaptionWidth()
		{
			int width = 0;
			var grid = impl.Header == null ? null : impl.Header.Grid;
			if(grid != null)
			{
				var icon = CaptionImage;
				if (icon != null)
					width += icon.Width + Appearance.CaptionImageSettings.Padding.Horizontal;
				using (var g = grid.CreateGraphics())
				{
					var font = Appearance.CaptionFont;
					// Falls back to the renderer's default font when no caption font resolves.
					font = font ?? grid.Render.DefaultFont;
					width += grid.Render.TextMetrics(Name, font, g).Width;
					width += Appearance.CaptionTextSettings.Padding.Horizontal;
				}
			}
			return width;
		}

		/// <summary>
		/// Does nothing on a detached column. Otherwise it shows the column before asking the
		/// header to bring it into view.
		/// </summary>
		public void EnsureVisible()
		{
			if(Header != null )
			{
				Visible = true;
				Header.impl.EnsureColumnVisible(this);
			}
		}

		/// <summary>
		/// Repaints the caption area of this column. A top-level header has one caption strip below
		/// the group panel. A nested header repeats its caption strip above the first child row of
		/// every visible group, so each of those strips is repainted. Empty rectangles are skipped.
		/// </summary>
		public void Invalidate()
		{
			var grid = impl.Header == null ? null : impl.Header.Grid;
			if (grid != null)
			{
				// A null box means the header gives the column no horizontal span, so there is
				// nothing to repaint.
				var box = impl.Header.impl.GetVisibleXVector(this);
				if (box != null)
				{
					if (impl.Header.Level == 0)
					{
						var dirty = new Rectangle(
											box.X + PaintHelper.HierarchicalIndent(grid, 0),
											Header.GroupingEnabled ? Header.GroupPanelHeight : 0,
											box.Width,
											Header.ColumnPanelHeight
										);
						if(dirty.Height > 0 && dirty.Width > 0)
							grid.Invalidate(dirty);
					}
					else
					{
						var begin = grid.Rows.TopVisibleRow;
						var end = grid.Rows.BottomVisibleRow;
						if (begin != null && end != null)
						{
							for (int i = end.VisibleIndex; i >= begin.VisibleIndex; --i)
							{
								var row = grid.Rows[i];
								if(row.ChildIndex == 0 && row.Header == Header)
								{
									var indent = PaintHelper.HierarchicalIndent(grid, row.Level);
									// The strip sits ColumnPanelHeight above the row's top edge,
									// shifted right by the row level's indent.
									var dirty = new Rectangle(
										box.X + indent,
										row.Bounds.Top - Header.ColumnPanelHeight,
										box.Width,
										Header.ColumnPanelHeight
									);
									if (dirty.Height > 0 && dirty.Width > 0)
										grid.Invalidate(dirty);
								}
							}
						}
					}
					
					
				}
			}
		}

		/// <summary>
		/// Only rows currently on screen that belong to this column's header are repainted.
		/// </summary>
		public void InvalidateCells()
		{
			var grid = impl.Header == null ? null : impl.Header.Grid;
			if(grid != null)
			{
				var begin = grid.Rows.TopVisibleRow;
				var end = grid.Rows.BottomVisibleRow;
				if(begin != null && end != null)
				{
					for(int i = end.VisibleIndex; i >= begin.VisibleIndex; --i)
					{
						var row = grid.Rows[i];
						if(row.Header == Header)
							row[this].Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Example: cells need 70 and the caption needs 95, so withCaption gives 95 and otherwise
		/// 70. A width below ColumnMinimalWidth, such as 0 when no rows exist, leaves Width
		/// unchanged.
		/// </summary>
		public void Adjust(bool withCaption, bool visibleRows)
		{
			int width = MeasureOptimalCellWidth(visibleRows);
			if(withCaption)
			{
				int ownCaptionOptimalWidth = MeasureOptimalCaptionWidth();
				width = width < ownCaptionOptimalWidth ? ownCaptionOptimalWidth : width;
			}
			if (width != Width && width >= Preferences.Grid.ColumnMinimalWidth)
				Width = width;
			
			// autosize only 2nd hierarchy level (1st level columns are assumed to be masters already adjusted)
			if(Header != null)
			{
				if (Header.Level > 0)
				{
					// Records the requested kind of adjustment for nested-level columns.
					impl.adjustType = withCaption ?
						Impl.AdjustType.CellsAndCaptions : Impl.AdjustType.CellsOnly;
				}
			}
		}

		// String Representation
		public override string ToString()
		{
			return string.Format("[Column: Name={0}]", impl.Name ?? string.Empty);
		}

		#region ICloneable Members
		/// <summary>
		/// Builds a detached copy through Column(Id), so a null Id throws there. Appearance is
		/// copied first. Images and the editor are shared by reference, while Format is cloned.
		/// Index, VisibleIndex, GroupIndex and SortLevel are not copied. Sortable is copied after
		/// SortDirection, so the direction is stored while the copy is still sortable by default.
		/// </summary>
		public object Clone()
		{
			var col = new Column(Id);
			impl.columnAppearance.CopyTo(col);

			col.CaptionImage = CaptionImage;
			col.CellImage = CellImage;
			col.Description = Description;
			col.Editable = Editable;
			col.Editor = Editor;
			col.Focused = Focused;
			col.Format = (IFormat) (Format == null ? null : Format.Clone());
			col.Grouped = Grouped;
			col.Name = Name;
			col.SortDirection = SortDirection;
			col.Visible = Visible;
			col.Width = Width;

			col.Movable = Movable;
			col.Sortable = Sortable;
			col.Rezisable = Rezisable;
			return col;
		}
		#endregion

		#region Serialization Support
		/// <summary>
		/// The designer calls ShouldSerialize methods by name to decide which properties to
		/// persist. Images, editor, format, focus, grouping and visible index are never written.
		/// The flags are written only when they differ from their defaults: Editable false;
		/// Movable, Sortable and Rezisable true.
		/// </summary>
		private bool ShouldSerializeCaptionImage()
		{
			return false;
		}
		private bool ShouldSerializeCellImage()
		{
			return false;
		}

		private bool ShouldSerializeDescription()
		{
			return ! string.IsNullOrEmpty(Description);
		}

		private bool ShouldSerializeEditable()
		{
			return Editable;
		}

		private bool ShouldSerializeEditor()
		{
			return false;
		}

		private bool ShouldSerializeFocused()
		{
			return false;
		}

		private bool ShouldSerializeFormat()
		{
			return false;
		}

		private bool ShouldSerializeGrouped()
		{
			return false;
		}

		private bool ShouldSerializeGroupIndex()
		{
			return false;
		}

		private bool ShouldSerializeMovable()
		{
			return ! Movable;
		}

		private bool ShouldSerializeRezisable()
		{
			return ! Rezisable;
		}

		private bool ShouldSerializeSortable()
		{
			return ! Sortable;
		}

		private bool ShouldSerializeSortDirection()
		{
			return ! Equals(SortDirection, SortDirection.Undefined);
		}

		private bool ShouldSerializeVisibleIndex()
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Content visibility makes the designer persist the nested appearance values rather than
		/// replace the object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ColumnAppearance Appearance
		{
			get { return impl.columnAppearance; }
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		public sealed class ColumnAppearance
		{
			private readonly Column column;

			private readonly ProxyAppearance caption;
			private readonly ProxyTextSettings captionTextSettings;
			private readonly ProxyImageSettings captionImageSettings;
			private ContentAlignment captionTextAlignment;
			private Font captionFont;

			private readonly ProxyImageSettings cellImageSettings;
			private readonly ProxyTextSettings cellTextSettings;
			private ContentAlignment? cellTextAlignment;
			private Font cellFont;

			internal ColumnAppearance(Column column, Impl impl)
			{
				this.column = column;
				// The caption colors start on the global column-panel appearance until Initialize
				// rebases them on a header.
				caption = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, impl.FireAppearanceChanged);
				captionTextSettings = new ProxyTextSettings(new TextSettings(), impl.FireAppearanceChanged);
				captionImageSettings = new ProxyImageSettings(new ImageSettings(), impl.FireAppearanceChanged);

				cellImageSettings = new ProxyImageSettings(new ImageSettings(), impl.FireAppearanceCellChanged);
				cellTextSettings = new ProxyTextSettings(new TextSettings(), impl.FireAppearanceCellChanged);
			}

			/// <summary>
			/// Called whenever Impl.Header is assigned. Caption colors inherit from the header's
			/// ColumnPanel, or from Preferences when detached.
			/// </summary>
			internal void Initialize(Header header)
			{
				if(header != null)
					caption.SetBaseAppearance(header.Appearance.ColumnPanel);
				else
					caption.SetBaseAppearance(Preferences.Grid.ColumnPanelAppearance);
			}

			/// <summary>
			/// Writes straight into the target's fields, bypassing the property setters, so no
			/// change event fires for them. A null font is also copied as null, which CaptionFont's
			/// setter would reject. Caption colors are copied only if the source's own setter was
			/// used, so an untouched copy keeps inheriting.
			/// </summary>
			internal void CopyTo(Column newColumn)
			{
				// ReSharper disable RedundantCheckBeforeAssignment
				if (caption.SetterCalled)
					newColumn.Appearance.caption.Update(caption);
				if (newColumn.Appearance.captionFont != captionFont)
					newColumn.Appearance.captionFont = captionFont;
				newColumn.Appearance.captionTextSettings.Update(captionTextSettings);
				newColumn.Appearance.captionImageSettings.Update(captionImageSettings);
				if(newColumn.Appearance.captionTextAlignment != captionTextAlignment)
					newColumn.Appearance.captionTextAlignment = captionTextAlignment;

				newColumn.Appearance.cellImageSettings.Update(cellImageSettings);
				newColumn.Appearance.cellTextSettings.Update(cellTextSettings);
				if (newColumn.Appearance.cellTextAlignment != cellTextAlignment)
					newColumn.Appearance.cellTextAlignment = cellTextAlignment;
				if(newColumn.Appearance.cellFont != cellFont)
					newColumn.Appearance.cellFont = cellFont;
				// ReSharper restore RedundantCheckBeforeAssignment
			}

			public Appearance CaptionColor
			{
				get { return caption; }
			}

			public Font CaptionFont
			{
				// Resolution order: own font, then the header's ColumnCaptionFont, then
				// Preferences when detached.
				get
				{
					var ret = captionFont;
					if (ret == null)
					{
						if (column.impl.Header == null)
							return Preferences.Grid.ColumnCaptionFont;
						ret = column.impl.Header.Appearance.ColumnCaptionFont;
					}
					return ret;
				}
				set
				{
					// Null is rejected, so once set, the caption font cannot revert to inheriting
					// through this setter.
					if (value == null)
						throw new ArgumentNullException("value");
					if (captionFont != value)
					{
						captionFont = value; 
						column.impl.FireAppearanceChanged();
					}
				}
			}

			public TextSettings CaptionTextSettings
			{
				get { return captionTextSettings; }
			}

			public ImageSettings CaptionImageSettings
			{
				get { return captionImageSettings; }
			}

			public ContentAlignment CaptionTextAlignment
			{
				get { return captionTextAlignment; }
				set
				{
					if (!Equals(captionTextAlignment, value))
					{
						captionTextAlignment = value; 
						column.impl.FireAppearanceChanged();
					}
				}
			}

			public ImageSettings CellImageSettings
			{
				get { return cellImageSettings; }
			}

			public Font CellFont
			{
				// Resolution order: own font, then the header's RowFont; null when detached and
				// unset.
				get
				{
					var result = cellFont;
					if (result == null)
					{
						if (column.Header == null)
							return null;
						result = column.Header.Appearance.RowFont;
					}
					return result;
				}
				set
				{
					// Null is accepted and makes the font inherit again.
					if (cellFont != value)
					{
						cellFont = value; 
						column.impl.FireAppearanceCellChanged();
					}
				}
			}

			public TextSettings CellTextSettings
			{
				get { return cellTextSettings; }
			}

			public ContentAlignment? CellTextAlignment
			{
				get { return cellTextAlignment; }
				// Fires a cell repaint on every assignment, even when the value does not change.
				set
				{
					cellTextAlignment = value; 
					column.impl.FireAppearanceCellChanged();
				}
			}

			#region Serialization Support
			/// <summary>
			/// Fonts are written only when set explicitly. The alignments are written only when
			/// they differ from MiddleCenter, which the cell alignment must also have a value for.
			/// </summary>
			private bool ShouldSerializeCaptionFont()
			{
				return captionFont != null;
			}

			private bool ShouldSerializeCaptionTextAlignment()
			{
				return captionTextAlignment != ContentAlignment.MiddleCenter;
			}

			private bool ShouldSerializeCellFont()
			{
				return cellFont != null;
			}

			private bool ShouldSerializeCellTextAlignment()
			{
				return CellTextAlignment.HasValue &&
						CellTextAlignment.GetValueOrDefault() != ContentAlignment.MiddleCenter;
			}
			#endregion
		}

		/// <summary>
		/// Fields named Last keep a column's previous slot. Updating one of these later can then
		/// put the column back at its old position.
		/// </summary>
		internal class Impl
		{
			private readonly Column column;
			private IFormat format;

			/// <summary>
			/// key is 0 without an id; otherwise KeyBuilder supplies it, so equal ids get the same
			/// key.
			/// </summary>
			internal string id;
			internal long key;
			internal AdjustType adjustType;

			private Image captionImage;
			private Image cellImage;
			private string description;
			private UITypeEditor editor;
			private bool editable;
			private bool grouped;
			/// <summary>
			/// -1 marks "no position" for index, group, sort and visible order.
			/// </summary>
			private int groupIndex = -1;
			private int groupLastIndex = -1;
			private int index = -1;
			private Header header;
			private SortDirection sortDirection = SortDirection.Undefined;
			private SortDirection sortLastDirection = SortDirection.Undefined;
			private int sortLastLevel = -1;
			private int sortLevel = -1;
			private bool sortable = true;
			private bool rezisable = true;
			private bool movable = true;
			private string name;
			internal ColumnAppearance columnAppearance;
			private bool visible = true;
			private int visibleIndex = -1;
			private int visibleLastIndex = -1;
			private int width = Preferences.Grid.ColumnDefaultWidth;

			#region Constructors
			private Impl(Column column)
			{
				this.column = column;
				columnAppearance = new ColumnAppearance(column, this);
			}

			public Impl(Column column, string id): this(column)
			{
				// 0		- id		is null or empty
				//			- key		is undefined
				// x != 0	- id		is non empty
				//			- key		is unique x
				key = string.IsNullOrEmpty(id) ? 0 : KeyBuilder.GetOrCreateColumnKeyById(id);
				this.id = id;
			}
			#endregion

			public int Index
			{
				get { return index; }
				set { index = value; }
			}

			public int Width
			{
				get { return width; }
				set
				{
					// Example: if the minimal width were 20, assigning 5 stores 20. The header's X
					// cache is rebuilt before the scroll update and repaint so they use the new
					// offsets.
					int newWidth = Math.Max(Preferences.Grid.ColumnMinimalWidth, value);
					if (width != newWidth)
					{
						width = newWidth;
						if (header != null)
							header.impl.RebuildXCache();
						if (header != null)
						{
							header.impl.FireRebuildScroll();
							header.Invalidate();
							header.InvalidateRows();
						}
						if (header != null && header.Grid != null)
							header.Grid.impl.FireColumnWidthChanged(column);
					}
				}
			}

			public IFormat Format
			{
				get { return format; }
				set
				{
					// Format and images are compared by reference, so a different but equal object
					// still counts as a change.
					if (!ReferenceEquals(format, value))
					{
						format = value; 
						FireAppearanceCellChanged();
					}
				}
			}
			public Image CaptionImage
			{
				get { return captionImage; }
				set
				{
					if (!ReferenceEquals(captionImage, value))
					{
						captionImage = value; 
						FireAppearanceChanged();
					}
				}
			}
			public Image CellImage
			{
				get { return cellImage; }
				set
				{
					if (!ReferenceEquals(cellImage, value))
					{
						cellImage = value; 
						FireAppearanceCellChanged();
					}
				}
			}
			public string Name
			{
				get { return name; }
				set
				{
					// A name change repaints only the caption.
					if (!Equals(name, value))
					{
						name = value;
						column.Invalidate();
					}
				}
			}
			public string Description
			{
				get { return description; }
				set
				{
					// No repaint or event is raised for description changes.
					if (!Equals(description, value))
					{
						description = value;
					}
				}
			}
			public Header Header
			{
				get { return header; }
				set
				{
					// Throws even when the header is being cleared if no id was ever set. A header
					// whose grid has sorting disabled drops any stored direction.
					if (string.IsNullOrEmpty(id)) ExceptionManager.Throw(ErrorExceptionType.ColumnIdNotSet);
					header = value;
					if (header != null)
					{
						if (header.Grid != null)
							sortDirection = header.Grid.Sort.Enabled ? sortDirection : SortDirection.Undefined;
					}
					columnAppearance.Initialize(header);
				}
			}
			public SortDirection SortDirection
			{
				get { return sortDirection; }
				set
				{
					// Sorting is allowed only for a sortable column whose grid, if any, has
					// sorting enabled.
					var enabled = sortable && (header != null && header.Grid != null ? header.Grid.Sort.Enabled : true);
					if (header != null)
					{
						// Example: with SortLevels 3 and three columns already sorted, a currently
						// unsorted column is refused and falls to the SortLevel = -1 branch.
						enabled = Equals(SortDirection.Undefined, SortDirection) &&
									header.SortedColumns.Count >= Preferences.Grid.SortLevels ? false : enabled;
					}
					if (enabled)
					{
						if (!sortDirection.Equals(value))
						{
							column.Invalidate();
							// оповестить о сортировке заголовок, если он определен, иначе - сортировать 
							// по уровню сортировки колонки ( = -1 если колонка не отсортирована, >= 0 если отсортирована )
							if (header != null)
								header.impl.UpdateSortedColumns(column, value, sortLastLevel);
							else
								sortDirection = value;
						}
					}
					else
						SortLevel = -1;
				}
			}
			public int SortLevel
			{
				get { return Equals(SortDirection.Undefined, sortDirection) ? -1 : sortLevel; }
				set
				{
					// A non-sortable column, or one whose grid disables sorting, is forced to -1.
					var sortableResult = !sortable || !(header != null && header.Grid != null ? header.Grid.Sort.Enabled : true) ? -1 : value;
					if (sortLevel != sortableResult)
					{
						if (header != null)
						{
							// Counts this column in when it is not yet sorted. With two sorted
							// columns and this one unsorted, the values -1 to 3 pass the check.
							var sortedCount = header.impl.SortedColumns.Count + (SortLevel >= 0 ? 0 : 1);
							if (sortableResult < -1 || sortableResult > sortedCount)
								ExceptionManager.Throw(ErrorExceptionType.ColumnSortIndexOutOfRange);
							// The last direction is passed so that re-adding the column restores
							// how it was sorted.
							header.impl.UpdateSortedColumns(column, sortLastDirection, sortableResult);
							column.Invalidate();
						}
						else
							sortLevel = sortableResult;
					}
				}
			}
			public bool Visible
			{
				get { return visible; }
				set
				{
					if (visible != value)
					{
						if (header != null)
						{
							// Passing the last visible index lets the header put a re-shown column
							// back at its previous position.
							header.impl.UpdateVisible(column, value, visibleLastIndex);
							if (header.Grid != null)
								header.Grid.impl.FireColumnVisibilityChanged(column);
						}
						else
							visible = value;
					}
				}
			}
			public int VisibleIndex
			{
				get { return !visible ? -1 : visibleIndex; }
				set
				{
					if (visibleIndex != value)
					{
						if (header != null)
						{
							// This column is counted in when hidden. Any value of -1 or less hides
							// it, and the grid raises moving and moved events around the change.
							var visibleCount = header.impl.VisibleColumns.Count + (visible ? 0 : 1);
							if (value < -1 || value > visibleCount)
								ExceptionManager.Throw(ErrorExceptionType.ColumnVisibleIndexOutOfRange);
							if (header.Grid != null)
								header.Grid.impl.FireColumnMoving(column);
							header.impl.UpdateVisible(column, value >= 0, value);
							if (header.Grid != null)
								header.Grid.impl.FireColumnMoved(column);
						}
						else
							visibleIndex = value;
					}
				}
			}
			public bool Grouped
			{
				get { return grouped;}
				set
				{
					if (grouped != value)
					{
						// Passing the last group index lets the header put a re-grouped column
						// back at its former position.
						if (header != null)
							header.impl.UpdateGrouping(column, value, groupLastIndex);
						else
							grouped = value;
					}
				}
			}
			public int GroupIndex
			{
				get { return !grouped ? -1 : groupIndex; }
				set
				{
					if (groupIndex != value)
					{
						if (header != null)
						{
							// Mirrors VisibleIndex: a hidden column counts itself, and -1 removes
							// the column from grouping.
							var groupedCount = header.impl.GroupedColumns.Count + (grouped ? 0 : 1);
							if (value < -1 || value > groupedCount)
								ExceptionManager.Throw(ErrorExceptionType.ColumnGroupIndexOutOfRange);
							header.impl.UpdateGrouping(column, value >= 0, value);
						}
						else
							groupIndex = value;
					}
				}
			}
			public bool Focused
			{
				// Derived from the header. Assigning false clears focus only if this column holds
				// it, and a detached column ignores assignment.
				get { return header != null && Equals(column, header.FocusedColumn); }
				set
				{
					if (header != null)
					{
						if (value)
							header.impl.FocusedColumn = column;
						else if (column.Focused)
							header.impl.FocusedColumn = null;
					}
				}
			}
			public UITypeEditor Editor
			{
				get { return editor; }
				set
				{
					if (!ReferenceEquals(editor, value))
					{
						editor = value;
						// Cells are repainted because they may show a different editor.
						column.InvalidateCells();
					}
				}
			}
			public bool Editable
			{
				get { return editable; }
				set { editable = value; }
			}

			public bool Sortable
			{
				get { return sortable; }
				set { sortable = value; }
			}

			public bool Rezisable
			{
				get { return rezisable; }
				set { rezisable = value; }
			}

			public bool Movable
			{
				get { return movable; }
				set { movable = value; }
			}

			internal void SetNewId(string value)
			{
				id = value;
				key = KeyBuilder.GetOrCreateColumnKeyById(id);
			}

			/// <summary>
			/// Applies a group index. The previous index is kept only while the column is grouped.
			/// Example: grouped at 2, Update(-1) leaves last = 2; a second Update(-1) keeps 2.
			/// </summary>
			internal void UpdateGroupIndex(int value)
			{
				groupLastIndex = grouped ? groupIndex : groupLastIndex;
				groupIndex = value;
				grouped = value >= 0;
			}

			internal void UpdateVisibleIndex(int value)
			{
				// Same scheme as groups: the last index survives repeated hides.
				visibleLastIndex = visible ? visibleIndex : visibleLastIndex;
				visibleIndex = value;
				visible = value >= 0;
			}

			internal void UpdateSortLevel(int level, SortDirection direction)
			{
				// The change test and the Last fields must read the old values, so they run before
				// direction and level are overwritten.
				var invalidate = !Equals(sortDirection, direction) || !Equals(sortLevel, level);
				sortLastLevel = !SortDirection.Undefined.Equals(sortDirection) ? sortLevel : sortLastLevel;
				sortLastDirection = sortLevel >= 0 ? sortDirection : sortLastDirection;
				sortDirection = direction;
				sortLevel = level;
				if (invalidate)
				{
					column.Invalidate();
					if (header != null)
					{
						header.impl.NotifySortChanged();
						header.Invalidate();
					}
				}
			}

			internal void ClearSort()
			{
				// Also resets the Last values, so a later sort does not restore the old level or
				// direction.
				var clear = sortLevel >= 0 || !Equals(SortDirection.Undefined, sortDirection);
				sortLevel = -1;
				sortLastLevel = -1;
				sortDirection = SortDirection.Undefined;
				sortLastDirection = SortDirection.Undefined;
				if (clear)
				{
					column.Invalidate();
					if (header != null)
					{
						header.impl.NotifySortChanged();
						header.Invalidate();
					}
				}
			}


			internal void FireColumnAppearanceChanged()
			{
				// Repaints the caption without raising any grid event.
				column.Invalidate();
			}

			internal void FireAppearanceChanged()
			{
				if (header != null && header.Grid != null)
					header.Grid.impl.FireColumnAppearanceChanged(column);
				column.Invalidate();
			}

			/// <summary>
			/// Raises the same grid event as a caption change but repaints cells instead.
			/// </summary>
			internal void FireAppearanceCellChanged()
			{
				if (header != null && header.Grid != null)
					header.Grid.impl.FireColumnAppearanceChanged(column);
				column.InvalidateCells();
			}
			
			/// <summary>
			/// определяет необходимость подстройки ширины ячеек или подстройки
			/// ширины ячеек и названия
			/// </summary>			
			internal enum AdjustType
			{
				None = 0,
				CellsOnly = 1,
				CellsAndCaptions = 2
			}
		}
	}
}
