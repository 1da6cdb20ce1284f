/*
 * Models one grid column as a thin public object whose properties forward to a nested Impl, which
 * stores the state and, once the column is attached to a Header, hands changes to visibility,
 * sorting and grouping to the header's impl so the header-wide lists stay consistent. A detached
 * column just stores the values. ColumnAppearance holds caption and cell fonts, alignments and
 * proxy settings objects whose change callbacks call back into Impl to raise events and repaint
 * either the caption or the cells. ColumnSerializationState takes a snapshot of a column as
 * strings, integers and image bytes, writes it through binary SerializationInfo or XML attributes,
 * and restores it when assigned to Column.SerializationState. The measurement methods feed Adjust,
 * which resizes the column. Invalidate and InvalidateCells repaint the caption strips and the
 * visible cells of this column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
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
	/// The class has two fields: impl, which holds all column state, and the id-change switch.
	/// Clone and SerializationState copy a column by reading and writing the public properties, so
	/// setter side effects such as clamping and repainting happen during those copies.
	/// </summary>
	public sealed class Column : ICloneable
	{
		/// <summary>
		/// Created once in each constructor. ColumnAppearance holds delegates to this object's Fire
		/// methods, so replacing it would disconnect appearance change notifications.
		/// </summary>
		internal readonly Impl impl;
		/// <summary>
		/// When true, the Id setter may replace an id that is already set. When false, an id can
		/// only be assigned while it is still null or empty.
		/// </summary>
		internal bool _allowIdChangies;

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public ColumnSerializationState SerializationState
		{
			// A new snapshot is built on each read, so changing the returned object does not
			// affect the column.
			get { return new ColumnSerializationState(this); }
			set
			{
				// A null state is ignored. Only user-settable options are applied here: Id, Name,
				// Index, GroupIndex, SortLevel and SortDirection from the snapshot are not written
				// back by this setter.
				if (value != null)
				{
					// Only the sign of the stored visible index is used: a snapshot taken at index
					// 3 makes the column visible, and -1 hides it. The position itself is not
					// restored here.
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
					// A null or empty string sets the font back to null, so the CaptionFont getter
					// again falls back to the header's font or the preferences font. The string
					// was produced by the same Font converter in the invariant culture, so it
					// parses back to the saved font.
					Appearance.CaptionFont = !string.IsNullOrEmpty(value.CaptionFont) ? (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.CaptionFont) : null;
					Appearance.CellFont = !string.IsNullOrEmpty(value.CellFont) ? (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(value.CellFont) : null;
					Appearance.CaptionColor = !string.IsNullOrEmpty(value.CaptionAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.CaptionAppearance) : null;
					Appearance.CaptionTextSettings = !string.IsNullOrEmpty(value.CaptionTextSettings) ? (TextSettings)new TextSettingsConverter().ConvertFromInvariantString(value.CaptionTextSettings) : null;
					Appearance.CaptionImageSettings = !string.IsNullOrEmpty(value.CaptionImageSettings) ? (ImageSettings)new ImageSettingsConverter().ConvertFromInvariantString(value.CaptionImageSettings) : null;
					// When no alignment was stored, the caption goes back to MiddleCenter. This
					// matches the snapshot, which stores null for MiddleCenter because
					// ShouldSerializeCaptionTextAlignment treats that value as the default.
					Appearance.CaptionTextAlignment = !string.IsNullOrEmpty(value.CaptionTextAlignment) ? (ContentAlignment)TypeDescriptor.GetConverter(typeof(ContentAlignment)).ConvertFromInvariantString(value.CaptionTextAlignment) : ContentAlignment.MiddleCenter;
					if (value.CaptionImage != null && value.CaptionImage.Length > 0)
					{
						// Image.FromStream expects its stream to stay open for the life of the
						// image. Here the stream is left open and kept alive by the image.
						CaptionImage = Image.FromStream(new MemoryStream(value.CaptionImage));
					}
					else
						CaptionImage = null;
					// As with the caption image, a null or zero-length array means no image.
					if (value.CellImage != null && value.CellImage.Length > 0)
					{
						CellImage = Image.FromStream(new MemoryStream(value.CellImage));
					}
					else
						CellImage = null;
					Appearance.CellImageSettings = !string.IsNullOrEmpty(value.CellImageSettings) ? (ImageSettings)new ImageSettingsConverter().ConvertFromInvariantString(value.CellImageSettings) : null;
					Appearance.CellTextSettings = !string.IsNullOrEmpty(value.CellTextSettings) ? (TextSettings)new TextSettingsConverter().ConvertFromInvariantString(value.CellTextSettings) : null;
					// Cell alignment is nullable, and null means the column sets no cell alignment
					// of its own.
					Appearance.CellTextAlignment = !string.IsNullOrEmpty(value.CellTextAlignment) ? (ContentAlignment?)TypeDescriptor.GetConverter(typeof(ContentAlignment)).ConvertFromInvariantString(value.CellTextAlignment) : null;
					// These strings come from FormatValue, either a bare type name or
					// "converter;value". ParseValue returns null when the type cannot be resolved
					// or is neither a UITypeEditor nor an IFormat. The cast then throws if the
					// object is of the other kind.
					Editor = !string.IsNullOrEmpty(value.Editor) ? (UITypeEditor)ColumnSerializationState.ParseValue(value.Editor) : null;
					Format = !string.IsNullOrEmpty(value.Format) ? (IFormat)ColumnSerializationState.ParseValue(value.Format) : null;
					// Assigning Filter goes through Impl.FilterEditor, which moves the
					// FilterUpdated subscription from the old editor to the new one.
					Filter = !string.IsNullOrEmpty(value.Filter) ? (UITypeEditor)ColumnSerializationState.ParseValue(value.Filter) : null;
				}
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public UITypeEditor Filter
		{
			// This is the editor used to build a filter. It is separate from impl.Filter, the
			// active filter that HasFilter tests and FilterRemove clears.
			get { return impl.FilterEditor; }
			set { impl.FilterEditor = value; }
		}

		public void FilterRemove()
		{
			// Clears only the active filter, and the header rebuilds its filtering if the column
			// is attached. The filter editor stays assigned.
			impl.Filter = null;
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool HasFilter
		{
			get { return impl.Filter != null; }
		}

		/// <summary>
		/// Designer-style constructor: the id stays null and the key 0, so Id must be set before
		/// the column is attached, because the Impl.Header setter throws ColumnIdNotSet. Width
		/// passes through Impl.Width, which clamps it to the minimal width.
		/// </summary>
		public Column() { impl = new Impl(this, null); Appearance.CaptionTextAlignment = ContentAlignment.MiddleCenter; impl.Width = Preferences.Grid.ColumnDefaultWidth; impl.Visible = true; impl.Editable = false; }
		/// <summary>
		/// The caption text defaults to the id.
		/// </summary>
		public Column(String id) : this(id, id) { }
		public Column(String id, String label) : this(id, label, Preferences.Grid.ColumnDefaultWidth) { }
		public Column(String id, String label, Int32 width) : this(id, label, width, null) { }
		public Column(String id, String label, Int32 width, ContentAlignment? alignment) : this(id, label, width, alignment, true) { }
		public Column(String id, String label, Int32 width, ContentAlignment? alignment, Boolean visible) : this(id, label, width, alignment, visible, false) { }
		/// <summary>
		/// One alignment drives both caption and cells. For example, MiddleRight aligns both to the
		/// right, while null centres the caption and leaves the cell alignment unset.
		/// </summary>
		public Column(String id, String label, Int32 width, ContentAlignment? alignment, Boolean visible, Boolean editable)
		{
			// Null is rejected, but an empty id is accepted. It gives key 0 and leaves the column
			// needing an Id before it can be attached.
			if( id == null ) throw new ArgumentNullException( "id" );
			if( label == null ) throw new ArgumentNullException( "label" );
			impl = new Impl(this, id);
			impl.Name = label;
			// Appearance can be used here because the Impl constructor creates the
			// ColumnAppearance before anything else.
			Appearance.CaptionTextAlignment = alignment.HasValue ? alignment.Value : ContentAlignment.MiddleCenter;
			Appearance.CellTextAlignment = alignment;
			impl.Width = width;
			impl.Visible = visible;
			impl.Editable = editable;
		}

		[Description( "Column identifier" )]
		public String Id
		{
			get { return impl._id; }
			// The id can be set once while it is empty. After that, changes raise
			// ColumnIdReinitialization unless _allowIdChangies is set. SetNewId also recomputes
			// the key from KeyBuilder.
			set { if( _allowIdChangies || string.IsNullOrEmpty( impl._id ) ) impl.SetNewId( value ); else ExceptionManager.Throw( ErrorExceptionType.ColumnIdReinitialization ); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Header Header
		{
			// Null until the column is attached to a header. Most layout and repaint methods then
			// do nothing.
			get { return impl.Header; }
		}

		[Description( "Column width" )]
		[RefreshProperties( RefreshProperties.All )]
		public Int32 Width
		{
			get { return impl.Width; }
			// The value is clamped to the minimal width inside Impl.Width, so reading Width back
			// can return more than was assigned.
			set { impl.Width = value; }
		}

		[RefreshProperties( RefreshProperties.All )]
		[Description( "Text in column caption" )]
		public String Name
		{
			get { return impl.Name; }
			// Only an actual change repaints the caption.
			set { impl.Name = value; }
		}

		[Description( "Specifies description of the column that is displayed as a tooltip over the column capiton" )]
		public String Description
		{
			get { return impl.Description; }
			set { impl.Description = value; }
		}

		[Description("Specifies an image displayed on the column caption")]
		public Image CaptionImage
		{
			get { return impl.CaptionImage; }
			// The comparison is by reference, so assigning the same Image object again raises no
			// appearance event.
			set { impl.CaptionImage = value; }
		}

		[Description( "Specifies an image displayed in cells related to this column" )]
		[DefaultValue( typeof(Image), null )]
		public Image CellImage
		{
			get { return impl.CellImage; }
			set { impl.CellImage = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Boolean Focused
		{
			// On a detached column the getter returns false and the setter has no effect.
			get { return impl.Focused; }
			set { impl.Focused = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Int32 Index { get { return impl.Index; } }

		[Description( "Specifies whether the column is visible" )]
		[DefaultValue( true )]
		public Boolean Visible
		{
			get { return impl.Visible; }
			set { impl.Visible = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Int32 VisibleIndex
		{
			// Returns -1 while the column is hidden, whatever position is stored.
			get { return impl.VisibleIndex; }
			set { impl.VisibleIndex = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Boolean Grouped
		{
			// Requests to group are turned into false when Groupable is off. See Impl.Grouped.
			get { return impl.Grouped; }
			set { impl.Grouped = value; }
		}

		[Description( "Specifies whether Rows can be grouped by this Column" )]
		[DefaultValue( true )]
		public Boolean Groupable
		{
			get { return impl.Groupable; }
			set { impl.Groupable = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Int32 GroupIndex
		{
			get { return impl.GroupIndex; }
			set { impl.GroupIndex = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public SortDirection SortDirection
		{
			get { return impl.SortDirection; }
			// Impl may refuse the change, for example when sorting is disabled or the sort-level
			// limit is reached. In that case it only resets the sort level.
			set { impl.SortDirection = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		[Editor( typeof(FormatEditor), typeof(UITypeEditor) )]
		[TypeConverter( typeof(ColumnFormatTypeConverter) )]
		[Description( "Specifies a IFormat object to format and parse text displayed in cells" )]
		public IFormat Format
		{
			get { return impl.Format; }
			set { impl.Format = value; }
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Int32 SortLevel { get { return impl.SortLevel; } }

		[Description( "Specifies UITypeEditor to edit cell" )]
		[Editor( typeof(EditorPicker), typeof(UITypeEditor) )]
		[TypeConverter( typeof(ColumnEditorTypeConverter) )]
		public UITypeEditor Editor
		{
			get { return impl.Editor; }
			set { impl.Editor = value; }
		}

		[Description( "Indicates whether cells, belonging to this column can be editable" )]
		public Boolean Editable
		{
			get { return impl.Editable; }
			set { impl.Editable = value; }
		}

		[Description( "Indicates whether the user can sort by this column" )]
		public Boolean Sortable
		{
			get { return impl.Sortable; }
			set { impl.Sortable = value; }
		}

		[Description( "Indicates whether the user can resize this column" )]
		public Boolean Resizable
		{
			get { return impl.Resizable; }
			set { impl.Resizable = value; }
		}

		[Description( "Indicates whether the user can move this column" )]
		public Boolean Movable
		{
			get { return impl.Movable; }
			set { impl.Movable = value; }
		}

		/// <summary>
		/// Takes the widest OptimalWidth among this column's cells in a row range: the visible
		/// window when visibleRows is true, otherwise all rows. Rows belonging to a different
		/// header are skipped. Returns 0 when the column is detached, the grid has no rows, or an
		/// end row is null.
		/// </summary>
		public Int32 MeasureOptimalCellWidth( Boolean visibleRows )
		{
			Int32 width = 0;
			Grid grid = impl.Header != null ? impl.Header.Grid : null;
			if( grid != null && grid.Rows.Count > 0 )
			{
				// The loop walks from the first row's VisibleIndex to the last row's VisibleIndex
				// and uses i as an index into grid.Rows.
				Row first = visibleRows ? grid.Rows.TopVisibleRow : grid.Rows[0];
				Row last = visibleRows ? grid.Rows.BottomVisibleRow : grid.Rows[grid.Rows.Count - 1];
				if( first != null && last != null )
				{
					Int32 lastIndex = last.VisibleIndex;
					for( Int32 i = first.VisibleIndex; i <= lastIndex; i++ )
					{
						Row row = grid.Rows[i];
						if( ReferenceEquals( row.Header, Header ) )
						{
							Int32 cellWidth = row[this].OptimalWidth;
							// The first visible column also absorbs extra hierarchy indentation.
							// For example, if a row's level indents by 40 and the header's level
							// by 20, a cell width of 80 becomes 100. If the header is indented at
							// least as deeply, nothing is added.
							if( VisibleIndex == 0 )
							{
								Int32 rowIndent = PaintHelper.HierarchicalIndent( row.Grid, row.node.RealLevel );
								Int32 headerIndent = PaintHelper.HierarchicalIndent( row.Grid, Header.Level );
								if( headerIndent < rowIndent ) cellWidth += rowIndent - headerIndent;
							}
							if( cellWidth > width ) width = cellWidth;
						}
					}
				}
			}
			return width;
		}

		/// <summary>
		/// Adds up the caption parts: image width plus image padding, text width in the caption
		/// font plus text padding, the filter icon plus 2 when a filter editor is set, and the sort
		/// icon when a direction is set. Returns 0 when the column is not on a grid.
		/// </summary>
		public Int32 MeasureOptimalCaptionWidth()
		{
			Int32 width = 0;
			Grid grid = impl.Header != null ? impl.Header.Grid : null;
			if( grid != null )
			{
				Image image = CaptionImage;
				if( image != null ) width += image.Width + Appearance.CaptionImageSettings.Padding.Horizontal;
				// A Graphics object is created only to measure the text and is disposed by the
				// using block.
				using( Graphics graphics = grid.CreateGraphics() )
				{
					Font font = Appearance.CaptionFont ?? grid.Render.DefaultFont;
					width += grid.Render.TextMetrics( Name, font, graphics ).Width;
					width += Appearance.CaptionTextSettings.Padding.Horizontal;
				}
				// Space for the icon is reserved when a filter editor is assigned, whether or not
				// a filter is active.
				if( Filter != null ) width += Resources.icon_filter.Width + 2;
				if( SortDirection != SortDirection.Undefined ) width += GDIPlusRender.Instance.SortIconMetrics().Width;
			}
			return width;
		}

		/// <summary>
		/// Does nothing on a detached column. Otherwise it first makes the column visible so the
		/// header can bring it into view.
		/// </summary>
		public void EnsureVisible()
		{
			if( Header != null )
			{
				Visible = true;
				Header.impl.EnsureColumnVisible( this );
			}
		}

		/// <summary>
		/// Repaints this column's caption areas. A level-0 header has one caption strip at the top.
		/// Nested headers repeat their caption strip above each group of child rows, so every
		/// visible first child of this header gets its own rectangle.
		/// </summary>
		public void Invalidate()
		{
			Grid grid = impl.Header != null ? impl.Header.Grid : null;
			if( grid != null )
			{
				Header.Impl.XVector vector = impl.Header.impl.GetVisibleXVector( this );
				// No rectangle is computed when the header returns no horizontal span for this
				// column.
				if( vector != null )
				{
					if( impl.Header.Level == 0 )
					{
						// The caption sits below the group panel when grouping is enabled. For
						// example, with X 100, a level-0 indent of 0, a group panel 30 high and a
						// column panel 24 high, the rectangle is (100, 30, width, 24).
						Rectangle bounds = new Rectangle( vector.X + PaintHelper.HierarchicalIndent( grid, 0 ), Header.GroupingEnabled ? Header.GroupPanelHeight : 0, vector.Width, Header.ColumnPanelHeight );
						// Empty rectangles are skipped. The false argument repaints the grid
						// without invalidating child controls.
						if( bounds.Height > 0 && bounds.Width > 0 ) grid.Invalidate( bounds, false );
						// A grouped column is also drawn as a box in the group panel, so that box
						// is repainted too.
						if( Grouped && impl.Header.GroupingEnabled && impl.Header.GroupPanelHeight > 0 )
						{
							Rectangle groupBounds = Helper.GetGroupedColumnBounds( grid, this, null );
							if( groupBounds.Height > 0 && groupBounds.Width > 0 ) grid.Invalidate( groupBounds, false );
						}
					}
					else
					{
						Row top = grid.Rows.TopVisibleRow;
						Row bottom = grid.Rows.BottomVisibleRow;
						if( top != null && bottom != null )
						{
							Int32 lastIndex = bottom.VisibleIndex;
							for( Int32 i = top.VisibleIndex; i <= lastIndex; i++ )
							{
								Row row = grid.Rows[i];
								if( row.ChildIndex == 0 && ReferenceEquals( row.Header, Header ) )
								{
									Int32 indent = PaintHelper.HierarchicalIndent( grid, row.node.RealLevel );
									// The strip lies directly above the first child row. For
									// example, a row whose top is at 200 with a panel height of 24
									// gives a strip starting at y 176.
									Rectangle bounds = new Rectangle( vector.X + indent, row.Bounds.Top - Header.ColumnPanelHeight, vector.Width, Header.ColumnPanelHeight );
									if( bounds.Height > 0 && bounds.Width > 0 ) grid.Invalidate( bounds, false );
									if( Grouped && impl.Header.GroupingEnabled && impl.Header.GroupPanelHeight > 0 )
									{
										// For nested headers the group-panel box is located
										// relative to the parent row of this child group.
										Rectangle groupBounds = Helper.GetGroupedColumnBounds( grid, this, row.Parent );
										if( groupBounds.Height > 0 && groupBounds.Width > 0 ) grid.Invalidate( groupBounds, false );
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Repaints this column's cell in each visible row owned by the same header. Rows of other
		/// headers in a hierarchical grid are skipped.
		/// </summary>
		public void InvalidateCells()
		{
			Grid grid = impl.Header != null ? impl.Header.Grid : null;
			if( grid != null )
			{
				Row top = grid.Rows.TopVisibleRow;
				Row bottom = grid.Rows.BottomVisibleRow;
				if( top != null && bottom != null )
				{
					Int32 lastIndex = bottom.VisibleIndex;
					for( Int32 i = top.VisibleIndex; i <= lastIndex; i++ )
					{
						Row row = grid.Rows[i];
						if( ReferenceEquals( row.Header, Header ) ) row[this].Invalidate();
					}
				}
			}
		}

		[Description( "Specifies whether the column can be adjusted by the end user" )]
		[DefaultValue( true )]
		public Boolean Adjustable
		{
			get { return impl.Adjustable; }
			set { impl.Adjustable = value; }
		}

		[DefaultValue( true )]
		[Description( "Indicates whether this column can be displayed in the column configurator when the user right-clicks on the header" )]
		public Boolean Configurable
		{
			get { return impl.Configurable; }
			set { impl.Configurable = value; }
		}

		/// <summary>
		/// Resizes the column to the widest of its cells, its caption and its footer text. It only
		/// runs when the column is visible and adjustable. For example, cells 60, caption 85 and
		/// footer 70 give 85.
		/// </summary>
		public void Adjust( Boolean withCaption, Boolean visibleRows )
		{
			if( Visible && Adjustable )
			{
				Int32 width = MeasureOptimalCellWidth( visibleRows );
				if( withCaption )
				{
					width = Math.Max( MeasureOptimalCaptionWidth(), width );
					if( Header != null && Header.Grid != null && Header.Grid.FooterEnabled )
					{
						Int32 footerWidth;
						using( Graphics graphics = Header.Grid.CreateGraphics() )
							footerWidth = Header.Grid.Render.TextMetrics( FooterText, new Font( Appearance.CaptionFont, FontStyle.Bold ), graphics ).Width + 6;
						width = Math.Max( footerWidth, width );
					}
				}
				// Results below the minimal width are dropped rather than clamped. For example, 0
				// from a detached column leaves Width unchanged.
				if( width != Width && width >= Preferences.Grid.ColumnMinimalWidth ) Width = width;
				Header header = Header;
				// For nested headers, records whether captions were included in the adjustment.
				// Level-0 headers do not record it.
				if( header != null && header.Level > 0 ) impl._adjustType = withCaption ? Impl.AdjustType.CellsAndCaptions : Impl.AdjustType.CellsOnly;
			}
		}

		[DefaultValue( null )]
		public String Summary
		{
			get { return impl.Summary; }
			set { impl.Summary = value; }
		}

		public Color SummaryColor
		{
			get { return impl.SummaryColor; }
			set { impl.SummaryColor = value; }
		}

		[DefaultValue( null )]
		public String FooterText
		{
			get { return impl.FooterText; }
			set { impl.FooterText = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color FooterColor
		{
			get { return impl.FooterColor; }
			set { impl.FooterColor = value; }
		}

		/// <summary>
		/// Returns the caption text, or an empty string when no name is set.
		/// </summary>
		public override string ToString() { return string.Format( "{0}", impl.Name ?? string.Empty ); }

		/// <summary>
		/// The copy is built detached from any header, so the setters only store values and fire no
		/// header updates. The constructor throws ArgumentNullException when this column's Id is
		/// null.
		/// </summary>
		public object Clone()
		{
			var res = new Column(Id);
			// Appearance is copied first by writing the ColumnAppearance fields directly.
			impl._columnAppearance.CopyTo(res);
			res.CaptionImage = CaptionImage;
			res.CellImage = CellImage;
			res.Description = Description;
			res.Editable = Editable;
			res.Editor = Editor;
			res.Focused = Focused;
			// Groupable is copied before Grouped because Impl.Grouped forces false while grouping
			// is disallowed.
			res.Groupable = Groupable;
			res.Configurable = Configurable;
			res.Format = ColumnSerializationState.ParseValue( ColumnSerializationState.FormatValue(res.Format) ) as IFormat ?? Format;
			res.Grouped = Grouped;
			res.Name = Name;
			// On the detached copy the sort check depends only on _sortable, which is still true
			// here because Sortable is copied later.
			res.SortDirection = SortDirection;
			res.Visible = Visible;
			res.Width = Width;
			res.Movable = Movable;
			res.Sortable = Sortable;
			res.Resizable = Resizable;
			return res;
		}

		/// <summary>
		/// The designer's ShouldSerialize pattern decides what gets written. Images, focus, filter,
		/// grouping, sort state and visible index are not written. Movable, Resizable and Sortable
		/// are written only when false, since true is their default. Editable is written only when
		/// true.
		/// </summary>
		private Boolean ShouldSerializeCaptionImage() { return false; }
		private Boolean ShouldSerializeCellImage() { return false; }
		private Boolean ShouldSerializeDescription() { return !string.IsNullOrEmpty( Description ); }
		private Boolean ShouldSerializeEditable() { return Editable; }
		private Boolean ShouldSerializeEditor() { return Editor != null; }
		private Boolean ShouldSerializeFocused() { return false; }
		private Boolean ShouldSerializeFormat() { return Format != null; }
		private Boolean ShouldSerializeFilter() { return false; }
		private Boolean ShouldSerializeGrouped() { return false; }
		private Boolean ShouldSerializeGroupIndex() { return false; }
		private Boolean ShouldSerializeMovable() { return !Movable; }
		private Boolean ShouldSerializeResizable() { return !Resizable; }
		private Boolean ShouldSerializeSortable() { return !Sortable; }
		private Boolean ShouldSerializeSortDirection() { return false; }
		private Boolean ShouldSerializeVisibleIndex() { return false; }

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof(DesignCollectionTypeConverter) )]
		[Description( "Specifies appearance of the column" )]
		public ColumnAppearance Appearance { get { return impl._columnAppearance; } }
		/// <summary>
		/// Appearance is written only when at least one of its parts differs from its default.
		/// </summary>
		private Boolean ShouldSerializeAppearance() { return impl._columnAppearance != null && (impl._columnAppearance.ShouldSerializeCaptionFont() || impl._columnAppearance.ShouldSerializeCaptionImageSettings() || impl._columnAppearance.ShouldSerializeCaptionTextAlignment() || impl._columnAppearance.ShouldSerializeCaptionTextSettings() || impl._columnAppearance.ShouldSerializeCaptionColor() || impl._columnAppearance.ShouldSerializeCellFont() || impl._columnAppearance.ShouldSerializeCellImageSettings() || impl._columnAppearance.ShouldSerializeCellTextAlignment() || impl._columnAppearance.ShouldSerializeCellTextSettings()); }

		/// <summary>
		/// Holds all column state. Setters for visibility, grouping and sorting on an attached
		/// column do not write those fields themselves. They pass the request, with the remembered
		/// last position, to the header's impl, while the internal Update and Clear methods below
		/// write the fields directly.
		/// </summary>
		internal class Impl
		{
			private Header _header;
			private readonly Column _column;
			private Boolean _sortable = true;
			private Boolean _resizable = true;
			private Boolean _movable = true;
			private Boolean _configurable = true;
			private String _summary;
			/// <summary>
			/// Empty here, but the constructor replaces it with the caption's foreground color.
			/// </summary>
			private Color _summaryColor = Color.Empty;
			private Color _footerColor = Color.Empty;
			private String _footer;
			private Boolean _adjustable = true;

			private IFormat _format;
			internal String _id;
			/// <summary>
			/// Key from KeyBuilder for the id, or 0 when the column was built without an id.
			/// </summary>
			internal Int64 _key;
			/// <summary>
			/// Written by Column.Adjust for nested headers.
			/// </summary>
			internal AdjustType _adjustType;

			/// <summary>
			/// ColumnAppearance is created first because the color fields below read from it.
			/// Summary and footer colors start as the caption's foreground color.
			/// </summary>
			private Impl( Column column )
			{
				_column = column;
				_columnAppearance = new ColumnAppearance(column, this);
				_summaryColor = _columnAppearance.CaptionColor.ForeColor;
				_footerColor = _columnAppearance.CaptionColor.ForeColor;
			}
			public Impl( Column column, string id ) : this( column )
			{
				_key = !string.IsNullOrEmpty( id ) ? KeyBuilder.GetOrCreateColumnKeyById( id ) : 0;
				_id = id;
			}

			public Int32 Index
			{
				get { return _index; }
				set { _index = value; }
			}

			public Int32 Width
			{
				get { return _width; }
				set
				{
					// The width is clamped before the comparison. For example, if the minimal
					// width were 20, setting 5 stores 20, and setting 20 again changes nothing.
					Int32 newWidth = Math.Max( Preferences.Grid.ColumnMinimalWidth, value );
					if( _width != newWidth )
					{
						_width = newWidth;
						// On a real change the header's position cache is rebuilt first. After
						// that the scroll range is updated, then the header and rows are
						// repainted, then the width-changed event is raised.
						if( _header != null ) _header.impl.RebuildXCache();
						if (_header != null) _header.impl.FireRebuildScroll();
						if( _header != null ) _header.Invalidate();
						if (_header != null) _header.InvalidateRows();
						if ( _header != null && _header.Grid != null )
						{
							// With vertical grid lines the whole grid is repainted, not just the
							// header and rows.
							if (_header.Grid.Appearance.VerticalLines)
								_header.Grid.Invalidate(false);
							_header.Grid.impl.FireColumnWidthChanged(_column);
						}
					}
				}
			}

			private SortDirection _sortDirection;
			private SortDirection _sortLastDirection;

			public IFormat Format
			{
				get { return _format; }
				set
				{
					// The comparison is by reference. A change raises the column appearance event
					// and repaints only the cells.
					if( !ReferenceEquals( _format, value ) )
					{
						_format = value;
						FireAppearanceCellChanged();
					}
				}
			}

			private Image _captionImage;
			public Image CaptionImage
			{
				get { return _captionImage; }
				set
				{
					if( !ReferenceEquals( _captionImage, value ) )
					{
						_captionImage = value;
						// A caption image affects only the caption, so the caption path is used
						// instead of the cell path.
						FireAppearanceChanged();
					}
				}
			}

			private Image _cellImage;
			public Image CellImage
			{
				get { return _cellImage; }
				set
				{
					if( !ReferenceEquals( _cellImage, value ) )
					{
						_cellImage = value;
						FireAppearanceCellChanged();
					}
				}
			}

			private String _name;
			public String Name
			{
				get { return _name; }
				set
				{
					// Static Equals handles null on either side. Only a real change repaints the
					// caption.
					if( !Equals( _name, value ) )
					{
						_name = value;
						_column.Invalidate();
					}
				}
			}

			private String _description;

			public String Description
			{
				get { return _description; }
				// The description is stored without any repaint.
				set { if( !Equals( _description, value ) ) _description = value; }
			}

			public Header Header
			{
				get{ return _header; }
				set
				{
					// The id check runs before the header is stored, so attaching, and even
					// detaching with null, throws when the id is empty.
					if(string.IsNullOrEmpty(_id)) ExceptionManager.Throw(ErrorExceptionType.ColumnIdNotSet);
					_header = value;
					// If the grid has sorting disabled, the direction is reset to Undefined. The
					// sort level field is left as it is.
					if( _header != null && _header.Grid != null ) _sortDirection = _header.Grid.Sort.Enabled ? _sortDirection : SortDirection.Undefined; //column cannot be sorted
					// The caption appearance is re-based on the new header's column panel
					// appearance, or on the preferences default when detaching.
					_columnAppearance.Initialize(_header);
				}
			}

			public SortDirection SortDirection
			{
				get { return _sortDirection; }
				set
				{
					// Sorting needs Sortable and, when a grid is present, grid sorting enabled.
					// Without a grid, sorting is treated as enabled.
					Boolean sortable = _sortable && (_header != null && _header.Grid != null ? _header.Grid.Sort.Enabled : true);
					// A column that is not yet sorted is refused once the header already has
					// SortLevels sorted columns. For example, with a limit of 3 and three sorted
					// columns, a fourth column cannot start sorting.
					if( _header != null ) sortable = SortDirection.Undefined.Equals(SortDirection) && _header.SortedColumns.Count >= Preferences.Grid.SortLevels ? false : sortable;
					if( sortable)
					{
						if (!_sortDirection.Equals(value))
						{
							_column.Invalidate();
							// An attached column lets the header reorder its sorted list. It
							// passes the level this column last held while sorted. A detached
							// column just stores the direction.
							if (_header != null) _header.impl.UpdateSortedColumns(_column, value, _sortLastLevel);
							else _sortDirection = value;
						}
					}
					else
						SortLevel = -1;
				}
			}

			private Int32 _sortLevel = -1;
			private Int32 _sortLastLevel = -1;
			public Int32 SortLevel
			{
				get { return SortDirection.Undefined.Equals(_sortDirection) ? -1 : _sortLevel; }
				set
				{
					Int32 level = value;
					// The column must be sortable and grid sorting enabled. Otherwise any
					// requested level becomes -1.
					if( !_sortable || !(_header != null && _header.Grid != null ? _header.Grid.Sort.Enabled : true) ) level = -1;
					if( _sortLevel != level )
					{
						if( _header != null )
						{
							// The allowed range is -1 to maxCount. For example, with two sorted
							// columns and this one unsorted, maxCount is 3. If this column is
							// already sorted, it is 2.
							Int32 maxCount = _header.impl.SortedColumns.Count + (SortLevel >= 0 ? 0 : 1);
							if( level < -1 || level > maxCount ) ExceptionManager.Throw( ErrorExceptionType.ColumnSortIndexOutOfRange );
							// Re-applies the direction the column last had while it held a sort
							// level.
							_header.impl.UpdateSortedColumns(_column, _sortLastDirection, level);
							_column.Invalidate();
						}
						else
							_sortLevel = level;
					}
				}
			}

			/// <summary>
			/// Attached columns pass the index they last had while visible, so the header can put
			/// them back there. The visibility event fires after the header update.
			/// </summary>
			public Boolean Visible
			{
				get { return _visible; }
				set
				{
					if (_visible != value)
					{
						if (_header != null)
						{
							_header.impl.UpdateVisible(_column, value, _visibleLastIndex);
							if (_header.Grid != null) _header.Grid.impl.FireColumnVisibilityChanged(_column);
						}
						else
							_visible = value;
					}
				}
			}

			public Int32 VisibleIndex
			{
				// Hidden columns report -1 even though the index last used is remembered.
				get { return !_visible ? -1 : _visibleIndex; }
				set
				{
					if (_visibleIndex != value)
					{
						if (_header != null)
						{
							// Allowed values run from -1 to maxCount. For example, with 4 visible
							// columns and this one hidden, up to 5 is accepted. A negative value
							// hides the column.
							int maxCount = _header.impl.VisibleColumns.Count + (_visible ? 0 : 1);
							if (value < -1 || value > maxCount) ExceptionManager.Throw(ErrorExceptionType.ColumnVisibleIndexOutOfRange);
							// ColumnMoving fires before the header reorders and ColumnMoved after.
							if ( _header.Grid != null )
								_header.Grid.impl.FireColumnMoving(_column);
							_header.impl.UpdateVisible(_column, value >= 0, value);
							if (_header.Grid != null) _header.Grid.impl.FireColumnMoved(_column);
						}
						else
							_visibleIndex = value;
					}
				}
			}

			public Boolean Adjustable
			{
				get { return _adjustable; }
				set { _adjustable = value; }
			}

			public Boolean Configurable
			{
				get { return _configurable; }
				set { _configurable = value; }
			}

			public Boolean Groupable
			{
				get { return _groupable; }
				set
				{
					// Disallowing grouping also ungroups the column.
					_groupable = value;
					if( !_groupable ) Grouped = false;
				}
			}

			public Boolean Grouped
			{
				get { return _grouped; }
				set
				{
					Boolean grouped = _groupable ? value : false;
					if( _grouped != grouped )
					{
						// Attached columns pass the group index they last had so the header can
						// regroup at that position.
						if( _header != null ) _header.impl.UpdateGrouping(_column, grouped, _groupLastIndex);
						else _grouped = grouped;
					}
				}
			}

			private Int32 _groupIndex = -1;
			private Int32 _groupLastIndex = -1;
			public Int32 GroupIndex
			{
				get { return !_grouped ? -1 : _groupIndex; }
				set
				{
					// A non-groupable column turns every requested index into -1.
					Int32 level = _groupable ? value : -1;
					if( _groupIndex != level )
					{
						if( _header != null )
						{
							// The range rule is the same as for VisibleIndex, counted against the
							// header's grouped columns.
							Int32 maxCount = _header.impl.GroupedColumns.Count + (_grouped ? 0 : 1);
							if( level < -1 || level > maxCount ) ExceptionManager.Throw( ErrorExceptionType.ColumnGroupIndexOutOfRange );
							_header.impl.UpdateGrouping(_column, level >= 0, level);
						}
						else
							_groupIndex = level;
					}
				}
			}

			public Boolean Focused
			{
				get { return _header != null && Equals(_column, _header.FocusedColumn); }
				set
				{
					if( _header != null )
					{
						// Clearing focus only takes effect when this column is the one that holds
						// it.
						if( value )
							_header.impl.FocusedColumn = _column;
						else
							if( _column.Focused )
								_header.impl.FocusedColumn = null;
					}
				}
			}

			private Boolean _editable;
			public Boolean Editable
			{
				get { return _editable; }
				set { _editable = value; }
			}

			private UITypeEditor _editor;
			public UITypeEditor Editor
			{
				get { return _editor; }
				// Replacing the editor repaints this column's cells.
				set { if( !ReferenceEquals( _editor, value ) ) { _editor = value; _column.InvalidateCells(); } }
			}

			public Boolean Sortable
			{
				get { return _sortable; }
				set { _sortable = value; }
			}

			public Boolean Resizable
			{
				get { return _resizable; }
				set { _resizable = value; }
			}

			public Boolean Movable
			{
				get { return _movable; }
				set { _movable = value; }
			}

			private Boolean _grouped;
			private Boolean _groupable = true;
			private Int32 _index = -1;
			private Int32 _visibleIndex = -1;
			private Int32 _visibleLastIndex = -1;
			private Int32 _width = Preferences.Grid.ColumnDefaultWidth;
			private Boolean _visible = true;

			/// <summary>
			/// Unlike the constructor, this asks KeyBuilder for a key even when the value is empty.
			/// </summary>
			internal void SetNewId(string value)
			{
				_id = value;
				_key = KeyBuilder.GetOrCreateColumnKeyById(_id);
			}
			/// <summary>
			/// While the column is grouped, moving to a new non-negative index remembers the old
			/// one. For example, going from 1 to 2 sets the last index to 1. Ungrouping with a
			/// negative value clears that memory to -1.
			/// </summary>
			internal void UpdateGroupIndex(Int32 value)
			{
				if (value < 0) _groupLastIndex = -1;
				else _groupLastIndex = _grouped ? _groupIndex : _groupLastIndex;
				_groupIndex = value;
				_grouped = value >= 0;
			}
			internal void UpdateVisibleIndex(Int32 value)
			{
				// The index is remembered only while the column is visible. For example, visible
				// at 3 and then hidden gives a last index of 3, and later moves while hidden keep
				// it at 3.
				_visibleLastIndex = _visible ? _visibleIndex : _visibleLastIndex;
				_visibleIndex = value;
				_visible = value >= 0;
			}
			internal void UpdateSortLevel(Int32 level, SortDirection direction)
			{
				// The change check runs before any field is overwritten.
				Boolean changed = !_sortDirection.Equals(direction) || !Equals(_sortLevel, level);
				// The previous level and direction are saved as "last" values only if the column
				// was sorted before. Otherwise the older saved values are kept.
				_sortLastLevel = !SortDirection.Undefined.Equals(_sortDirection) ? _sortLevel : _sortLastLevel;
				_sortLastDirection = _sortLevel >= 0 ? _sortDirection : _sortLastDirection;
				_sortDirection = direction;
				_sortLevel = level;
				// Repainting and the header sort notification happen only when the direction or
				// the level actually changed.
				if (changed)
				{
					_column.Invalidate();
					if (_header != null) _header.impl.NotifySortChanged();
					if (_header != null) _header.Invalidate();
				}
			}
			/// <summary>
			/// Resets both the current and the remembered sort values. It notifies only if the
			/// column was sorted before.
			/// </summary>
			internal void ClearSort()
			{
				Boolean changed = _sortLevel >= 0 || !SortDirection.Undefined.Equals(_sortDirection);
				_sortLevel = -1;
				_sortLastLevel = -1;
				_sortDirection = SortDirection.Undefined;
				_sortLastDirection = SortDirection.Undefined;
				if (changed)
				{
					_column.Invalidate();
					if (_header != null) _header.impl.NotifySortChanged();
					if (_header != null) _header.Invalidate();
				}
			}
			internal void FireColumnAppearanceChanged()
			{
				_column.Invalidate();
			}

			public String Summary
			{
				get { return _summary; }
				set
				{
					_summary = value;
					// Any caption alignment outside the top row is moved to TopCenter.
					// ContentAlignment values greater than TopRight are the middle and bottom
					// rows. For example, MiddleRight becomes TopCenter, while TopLeft is kept.
					if (value != null && _columnAppearance.CaptionTextAlignment > ContentAlignment.TopRight)
						_columnAppearance.CaptionTextAlignment = ContentAlignment.TopCenter;
					// The header height event is raised before the header and its rows are
					// repainted.
					if (Header != null && Header.Grid != null) Header.Grid.impl.FireHeaderHeightChanged( Header );
					if( Header != null ) Header.Invalidate();
					if( Header != null ) Header.InvalidateRows();
				}
			}

			public Color SummaryColor
			{
				get { return _summaryColor; }
				set { _summaryColor = value; }
			}

			public string FooterText
			{
				get { return _footer; }
				set
				{
					_footer = value;
					// Setting non-null footer text runs Adjust including captions over the visible
					// rows, which can widen the column to fit the footer. Null only stores the
					// value.
					if( _footer != null )
						_column.Adjust(true, true);
				}
			}

			public Color FooterColor
			{
				get { return _footerColor; }
				set { _footerColor = value; }
			}

			private Boolean _filterEditing;
			public bool FilterEditing { get { return _filterEditing; } set { _filterEditing = value; } }

			private IFilter _filter;
			/// <summary>
			/// The active filter. Any assignment, including the same value or null, makes an
			/// attached header rebuild its filtering.
			/// </summary>
			public IFilter Filter
			{
				get { return _filter; }
				set
				{
					_filter = value;
					if (Header != null) Header.impl.RebuildFilter();
				}
			}

			private UITypeEditor _filterEditor;

			public UITypeEditor FilterEditor
			{
				get { return _filterEditor; }
				set
				{
					// The old editor is unsubscribed before the new one is subscribed. Without
					// that, a replaced editor would keep triggering rebuilds.
					if (_filterEditor != value)
					{
						if (_filterEditor is IFilter) ((IFilter)_filterEditor).FilterUpdated -= OnFilterUpdated;
						_filterEditor = value;
						if (_filterEditor is IFilter) ((IFilter)_filterEditor).FilterUpdated += OnFilterUpdated;
					}
				}
			}

			/// <summary>
			/// Any update from the filter editor makes an attached header rebuild its filtering.
			/// </summary>
			private void OnFilterUpdated(object sender, EventArgs e)
			{
				if (_header != null) _header.impl.RebuildFilter();
			}

			/// <summary>
			/// Caption-level change: raises the grid's column appearance event, then repaints the
			/// caption.
			/// </summary>
			internal void FireAppearanceChanged()
			{
				if (_header != null && _header.Grid != null) _header.Grid.impl.FireColumnAppearanceChanged(_column);
				_column.Invalidate();
			}

			/// <summary>
			/// Cell-level change: raises the same event, then repaints only this column's visible
			/// cells.
			/// </summary>
			internal void FireAppearanceCellChanged()
			{
				if (_header != null && _header.Grid != null) _header.Grid.impl.FireColumnAppearanceChanged(_column);
				_column.InvalidateCells();
			}

			internal ColumnAppearance _columnAppearance;
			internal enum AdjustType { None, CellsOnly, CellsAndCaptions }
		}

		/// <summary>
		/// Marked Serializable and ISerializable for binary formatters, and IXmlSerializable for
		/// XML under the element "column". Fonts, appearance settings, editor and format are held
		/// as strings, and images as encoded bytes.
		/// </summary>
		[System.Serializable]
		[XmlRoot( "column" )]
		public class ColumnSerializationState : ISerializable, IXmlSerializable
		{
			/// <summary>
			/// Written as "ver". The binary constructor reads groupable and configurable only from
			/// version 2 onward.
			/// </summary>
			private const Int32 version = 2;
			/// <summary>
			/// FormatValue uses this to turn a converter instance into its type name text.
			/// </summary>
			private static readonly TypeConverter _defaultConverter = new TypeConverter();
			private static readonly TypeConverter _fontConverter = TypeDescriptor.GetConverter( typeof(Font) );
			private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
			private static readonly TypeConverter _textSettingsConverter = new TextSettingsConverter();
			private static readonly TypeConverter _imageSettingsConverter = new ImageSettingsConverter();
			private static readonly TypeConverter _contentAlignmentConverter = TypeDescriptor.GetConverter( typeof(ContentAlignment) );
			/// <summary>
			/// Default settings objects used to decide whether a column's settings are worth
			/// storing.
			/// </summary>
			private static readonly TextSettings _defaultTextSettings = new TextSettings();
			private static readonly ImageSettings _defaultImageSettings = new ImageSettings();

			private String _id;
			private String _name;
			private String _description;
			private Int32 _index;
			private Int32 _visibleIndex;
			private Int32 _groupIndex;
			private Int32 _width;
			private Int32 _sortLevel;
			private SortDirection _sortDirection;
			private Boolean _editable;
			private String _captionFont;
			private String _cellFont;
			private String _captionAppearance;
			private String _captionTextSettings;
			private String _captionImageSettings;
			private String _captionTextAlignment;
			private String _cellImageSettings;
			private String _cellTextSettings;
			private String _cellTextAlignment;
			private Byte[] _captionImage;
			private Byte[] _cellImage;
			private String _editor;
			private String _format;
			private String _filter;
			/// <summary>
			/// These flags default to true, as on Column, so input that omits them restores true.
			/// </summary>
			private Boolean _sortable = true;
			private Boolean _resizable = true;
			private Boolean _groupable = true;
			private Boolean _configurable = true;
			private Boolean _movable = true;
			private Boolean _adjustable = true;

			/// <summary>
			/// Parameterless constructor for XML deserialization, which fills the fields in
			/// ReadXml.
			/// </summary>
			public ColumnSerializationState()
			{ }
			/// <summary>
			/// This takes a snapshot of the column's current state, including its description.
			/// </summary>
			internal ColumnSerializationState( Column column )
			{
				_id = column.Id;
				_name = column.Name;
				_description = column.Description;
				_index = column.Index;
				// Indexes are copied as reported: -1 for hidden, ungrouped or unsorted columns.
				_visibleIndex = column.VisibleIndex;
				_groupIndex = column.GroupIndex;
				_width = column.Width;
				_sortLevel = column.SortLevel;
				_sortDirection = column.SortDirection;
				// Fonts are stored only when set explicitly, so inherited fonts are not pinned
				// into the snapshot.
				_captionFont = column.Appearance.ShouldSerializeCaptionFont() ? _fontConverter.ConvertToInvariantString( column.Appearance.CaptionFont ) : null;
				_cellFont = column.Appearance.ShouldSerializeCellFont() ? _fontConverter.ConvertToInvariantString( column.Appearance.CellFont ) : null;
				// The caption appearance is compared with the preferences default, not with the
				// header's appearance.
				_captionAppearance = !Equals( column.Appearance.CaptionColor, Preferences.Grid.ColumnPanelAppearance ) ? _appearanceConverter.ConvertToInvariantString( column.Appearance.CaptionColor ) : null;
				_captionTextSettings = !Equals( column.Appearance.CaptionTextSettings, _defaultTextSettings ) ? _textSettingsConverter.ConvertToInvariantString( column.Appearance.CaptionTextSettings ) : null;
				_captionImageSettings = !Equals( column.Appearance.CaptionImageSettings, _defaultImageSettings ) ? _imageSettingsConverter.ConvertToInvariantString( column.Appearance.CaptionImageSettings ) : null;
				// MiddleCenter and the zero value are stored as null.
				_captionTextAlignment = column.Appearance.ShouldSerializeCaptionTextAlignment() && (ContentAlignment)0 != column.Appearance.CaptionTextAlignment ? _contentAlignmentConverter.ConvertToInvariantString( column.Appearance.CaptionTextAlignment ) : null;
				_cellImageSettings = !Equals( column.Appearance.CellImageSettings, _defaultImageSettings ) ? _imageSettingsConverter.ConvertToInvariantString( column.Appearance.CellImageSettings ) : null;
				_cellTextSettings = !Equals( column.Appearance.CellTextSettings, _defaultTextSettings ) ? _textSettingsConverter.ConvertToInvariantString( column.Appearance.CellTextSettings ) : null;
				// Stored only when a non-zero cell alignment is set.
				_cellTextAlignment = column.Appearance.ShouldSerializeCellTextAlignment() && null != column.Appearance.CellTextAlignment && (ContentAlignment)0 != column.Appearance.CellTextAlignment ? _contentAlignmentConverter.ConvertToInvariantString( column.Appearance.CellTextAlignment ) : null;
				// The image is saved in its own RawFormat, so the bytes keep the original encoding
				// rather than being converted. An in-memory bitmap has no encoder and is saved as PNG.
				if( column.CaptionImage != null ) using( var ms = new MemoryStream() ) { column.CaptionImage.Save(ms, System.Drawing.Imaging.ImageFormat.MemoryBmp.Equals(column.CaptionImage.RawFormat) ? System.Drawing.Imaging.ImageFormat.Png : column.CaptionImage.RawFormat); _captionImage = ms.ToArray(); }
				if( column.CellImage != null ) using( var ms = new MemoryStream() ) { column.CellImage.Save(ms, System.Drawing.Imaging.ImageFormat.MemoryBmp.Equals(column.CellImage.RawFormat) ? System.Drawing.Imaging.ImageFormat.Png : column.CellImage.RawFormat); _cellImage = ms.ToArray(); }
				// FormatValue returns null for an unset editor, format or filter.
				_editor = FormatValue( column.Editor );
				_format = FormatValue( column.Format );
				_filter = FormatValue( column.Filter );
				_editable = column.Editable;
				_sortable = column.Sortable;
				_resizable = column.Resizable;
				_groupable = column.Groupable;
				_configurable = column.Configurable;
				_movable = column.Movable;
				_adjustable = column.Adjustable;
			}

			/// <summary>
			/// Read-only accessors used by the Column.SerializationState setter.
			/// </summary>
			internal String Id { get { return _id; } }
			internal String Name { get { return _name; } }
			internal String Description { get { return _description; } }
			internal Int32 Index { get { return _index; } }
			internal Int32 VisibleIndex { get { return _visibleIndex; } }
			internal Int32 GroupIndex { get { return _groupIndex; } }
			internal Int32 Width { get { return _width; } }
			internal Int32 SortLevel { get { return _sortLevel; } }
			internal SortDirection SortDirection { get { return _sortDirection; } }
			internal Boolean Editable { get { return _editable; } }
			internal Boolean Sortable { get { return _sortable; } }
			internal Boolean Resizable { get { return _resizable; } }
			internal Boolean Groupable { get { return _groupable; } }
			internal Boolean Configurable { get { return _configurable; } }
			internal Boolean Movable { get { return _movable; } }
			internal Boolean Adjustable { get { return _adjustable; } }
			
			internal String CaptionFont { get { return _captionFont; } }
			internal String CellFont { get { return _cellFont; } }
			internal String CaptionAppearance { get { return _captionAppearance; } }
			internal String CaptionTextSettings { get { return _captionTextSettings; } }
			internal String CaptionImageSettings { get { return _captionImageSettings; } }
			internal String CaptionTextAlignment { get { return _captionTextAlignment; } }
			internal String CellImageSettings { get { return _cellImageSettings; } }
			internal String CellTextSettings { get { return _cellTextSettings; } }
			internal String CellTextAlignment { get { return _cellTextAlignment; } }
			internal String Editor { get { return _editor; } }
			internal String Format { get { return _format; } }
			internal String Filter { get { return _filter; } }

			internal Byte[] CaptionImage { get { return _captionImage; } }
			internal Byte[] CellImage { get { return _cellImage; } }

			// де-сериализатор
			protected ColumnSerializationState( SerializationInfo info, StreamingContext context )
			{
				// Every key read here must match a key written by GetObjectData. Images arrive as
				// base64 strings, and null or empty strings become null arrays.
				Int32 readedVersion = info.GetInt32("ver");
				_id = info.GetString("id");
				_name = info.GetString("name");
				_description = info.GetString( "description" );
				_index = info.GetInt32("index");
				_visibleIndex = info.GetInt32("visibleIndex");
				_groupIndex = info.GetInt32("groupIndex");
				_width = info.GetInt32("width");
				_sortLevel = info.GetInt32("sortLevel");
				_sortDirection = (SortDirection)info.GetValue( "sortDirection", typeof(SortDirection) );
				_editable = info.GetBoolean( "editable" );
				_sortable = info.GetBoolean( "sortable" );
				_resizable = info.GetBoolean( "resizable" );
				_movable = info.GetBoolean( "movable" );
				_adjustable = info.GetBoolean( "adjustable" );
				_captionFont = info.GetString( "captionFont" );
				_cellFont = info.GetString( "cellFont" );
				_captionAppearance = info.GetString( "captionAppearance" );
				_captionTextSettings = info.GetString( "captionTextSettings" );
				_captionImageSettings = info.GetString( "captionImageSettings" );
				_captionTextAlignment = info.GetString( "captionTextAlignment" );
				_cellImageSettings = info.GetString( "cellImageSettings" );
				_cellTextSettings = info.GetString( "cellTextSettings" );
				_cellTextAlignment = info.GetString( "cellTextAlignment" );
				String captionImageBase64String = info.GetString( "captionImage" );
				String cellImageBase64String = info.GetString( "cellImage" );
				_captionImage = !string.IsNullOrEmpty( captionImageBase64String ) ? Convert.FromBase64String(captionImageBase64String) : null;
				_cellImage = !string.IsNullOrEmpty( cellImageBase64String ) ? Convert.FromBase64String(cellImageBase64String) : null;
				_editor = info.GetString( "editor" );
				_format = info.GetString( "format" );
				_filter = info.GetString( "filter" );
				// Streams older than version 2 lack these keys, so the fields keep their default
				// of true.
				if( readedVersion >= 2 )
				{
					_groupable = info.GetBoolean("groupable");
					_configurable = info.GetBoolean("configurable");
				}
			}
			/// <summary>
			/// Writes every field under fixed keys, null values included, with version 2.
			/// </summary>
			public void GetObjectData( SerializationInfo info, StreamingContext context )
			{
				info.AddValue( "ver", version );
				info.AddValue( "id", _id );
				info.AddValue( "name", _name );
				info.AddValue( "description", _description );
				info.AddValue( "index", _index );
				info.AddValue( "visibleIndex", _visibleIndex );
				info.AddValue( "groupIndex", _groupIndex );
				info.AddValue( "width", _width );
				info.AddValue( "sortLevel", _sortLevel );
				info.AddValue( "sortDirection", _sortDirection );
				info.AddValue( "editable", _editable );
				info.AddValue( "sortable", _sortable );
				info.AddValue( "resizable", _resizable );
				info.AddValue( "movable", _movable );
				info.AddValue( "adjustable", _adjustable );
				info.AddValue( "captionFont", _captionFont );
				info.AddValue( "cellFont", _cellFont );
				info.AddValue( "captionAppearance", _captionAppearance );
				info.AddValue( "captionTextSettings", _captionTextSettings );
				info.AddValue( "captionImageSettings", _captionImageSettings );
				info.AddValue( "captionTextAlignment", _captionTextAlignment );
				info.AddValue( "cellImageSettings", _cellImageSettings );
				info.AddValue( "cellTextSettings", _cellTextSettings );
				info.AddValue( "cellTextAlignment", _cellTextAlignment );
				// A zero-length image array is written as null, the same as no image.
				info.AddValue( "captionImage", _captionImage != null && _captionImage.Length > 0 ? Convert.ToBase64String( _captionImage ) : null );
				info.AddValue( "cellImage", _cellImage != null && _cellImage.Length > 0 ? Convert.ToBase64String( _cellImage ) : null );
				info.AddValue( "editor", _editor );
				info.AddValue( "format", _format );
				info.AddValue( "filter", _filter );
				info.AddValue( "groupable", _groupable );
				info.AddValue( "configurable", _configurable );
			}

			// методы IXmlSerializable
			public XmlSchema GetSchema() { return null; }
			/// <summary>
			/// Attributes are read through the indexer, which gives null when an attribute is
			/// absent. The defaults here match what WriteXml leaves out: -1 for indexes, false for
			/// editable, true for the other flags.
			/// </summary>
			public void ReadXml( XmlReader reader )
			{
				_id = reader["id"];
				_name = reader["name"];
				_description = reader["descr"];
				_index = ParseToInt( reader["index"], -1 );
				_visibleIndex = ParseToInt( reader["visIndex"], -1 );
				_groupIndex = ParseToInt( reader["groupIndex"], -1 );
				// A missing or invalid width falls back to the minimal width.
				_width = ParseToInt( reader["width"], Preferences.Grid.ColumnMinimalWidth );
				_sortLevel = ParseToInt( reader["sortLevel"], -1 );
				// Direction 0 is used when the attribute is absent, which WriteXml does for
				// unsorted columns. Enum.ToObject accepts any integer without checking it.
				_sortDirection = (SortDirection)Enum.ToObject(typeof(SortDirection), ParseToInt( reader["sortDirection"], 0 ));
				_editable = ParseToBool( reader["editable"], false );
				_sortable = ParseToBool( reader["sortable"], true );
				_resizable = ParseToBool( reader["resizable"], true );
				_groupable = ParseToBool( reader["groupable"], true );
				_configurable = ParseToBool( reader["configurable"], true );
				_movable = ParseToBool( reader["movable"], true );
				_adjustable = ParseToBool( reader["adjustable"], true );
				_editor = reader["editor"];
				_format = reader["format"];
				_filter = reader["filter"];
				_captionFont = reader["captionFont"];
				_cellFont = reader["cellFont"];
				_captionAppearance = reader["captionAppearance"];
				_captionTextSettings = reader["captionTextSettings"];
				_captionImageSettings = reader["captionImageSettings"];
				_captionTextAlignment = reader["captionTextAlignment"];
				_cellImageSettings = reader["cellImageSettings"];
				_cellTextSettings = reader["cellTextSettings"];
				_cellTextAlignment = reader["cellTextAlignment"];
				// Bit 1 marks a caption image child element and bit 2 a cell image child element.
				// For example, 3 means both, caption first.
				Int32 flag = ParseToInt(reader["flag"], 0);
				// This moves the reader off the column element's attributes onto its first child,
				// or onto the end tag when there is none. An empty element is simply passed.
				Boolean isEmpty = reader.IsEmptyElement;
				if (reader.Read() && !isEmpty)
				{
					if (flag != 0)
					{
						// ReadElementContentAsString consumes the whole child element, so the cell
						// image element is next. The order must match WriteXml.
						if ((flag & 1) != 0 /*captionImage*/)
							_captionImage = Convert.FromBase64String(reader.ReadElementContentAsString());
						if ((flag & 2) != 0 /*cellImage*/)
							_cellImage = Convert.FromBase64String(reader.ReadElementContentAsString());
					}
					// Consumes the column's end tag so the caller's reader is positioned after
					// this element.
					if (!reader.IsEmptyElement) reader.ReadEndElement();
				}
			}
			/// <summary>
			/// Attributes equal to ReadXml's defaults are left out. For example, groupIndex is
			/// written only when grouped, and the flags only when they differ from their defaults.
			/// </summary>
			public void WriteXml( XmlWriter writer )
			{
				writer.WriteAttributeString( "ver", version.ToString( CultureInfo.InvariantCulture ) );
				if( _id != null ) writer.WriteAttributeString( "id", _id );
				if( _name != null ) writer.WriteAttributeString( "name", _name );
				if( _description != null ) writer.WriteAttributeString( "descr", _description );
				writer.WriteAttributeString( "index", _index.ToString( CultureInfo.InvariantCulture ) );
				writer.WriteAttributeString( "visIndex" , _visibleIndex.ToString(CultureInfo.InvariantCulture) );
				if( _groupIndex >= 0 ) writer.WriteAttributeString( "groupIndex", _groupIndex.ToString( CultureInfo.InvariantCulture ) );
				writer.WriteAttributeString( "width", _width.ToString( CultureInfo.InvariantCulture ) );
				// Sort level and direction are written only together, and only for a sorted
				// column. The direction is written as its integer value.
				if( _sortLevel >= 0 )
				{
					writer.WriteAttributeString( "sortLevel", _sortLevel.ToString( CultureInfo.InvariantCulture ) );
					writer.WriteAttributeString("sortDirection", ((Int32) _sortDirection).ToString());
				}
				if( _editable ) writer.WriteAttributeString( "editable", _editable.ToString( CultureInfo.InvariantCulture ) );
				if (!_sortable) writer.WriteAttributeString( "sortable", _sortable.ToString( CultureInfo.InvariantCulture ) );
				if (!_resizable) writer.WriteAttributeString( "resizable", _resizable.ToString( CultureInfo.InvariantCulture ) );
				if (!_groupable) writer.WriteAttributeString("groupable", _groupable.ToString(CultureInfo.InvariantCulture));
				if (!_configurable) writer.WriteAttributeString("configurable", _configurable.ToString(CultureInfo.InvariantCulture));
				if (!_movable) writer.WriteAttributeString( "movable", _movable.ToString( CultureInfo.InvariantCulture ) );
				if( !_adjustable ) writer.WriteAttributeString( "adjustable", _adjustable.ToString( CultureInfo.InvariantCulture ) );
				if( _editor != null ) writer.WriteAttributeString( "editor", _editor );
				if( _format != null ) writer.WriteAttributeString( "format", _format );
				if( _filter != null ) writer.WriteAttributeString( "filter", _filter );
				if( _captionFont != null ) writer.WriteAttributeString( "captionFont", _captionFont );
				if( _cellFont != null ) writer.WriteAttributeString( "cellFont", _cellFont );
				if( _captionAppearance != null ) writer.WriteAttributeString( "captionAppearance", _captionAppearance );
				if( _captionTextSettings != null ) writer.WriteAttributeString( "captionTextSettings", _captionTextSettings );
				if( _captionImageSettings != null ) writer.WriteAttributeString( "captionImageSettings", _captionImageSettings );
				if( _captionTextAlignment != null ) writer.WriteAttributeString( "captionTextAlignment", _captionTextAlignment );
				if( _cellImageSettings != null ) writer.WriteAttributeString( "cellImageSettings", _cellImageSettings );
				if( _cellTextSettings != null ) writer.WriteAttributeString( "cellTextSettings", _cellTextSettings );
				if( _cellTextAlignment != null ) writer.WriteAttributeString( "cellTextAlignment", _cellTextAlignment );
				// The flag is always written, 0 when there are no images. For example, a caption
				// image alone gives 1 and both images give 3.
				Int32 flag = 0;
				flag |= _captionImage != null ? 1 : 0;
				flag |= _cellImage != null ? 2 : 0;
				writer.WriteAttributeString("flag", flag.ToString());
				// Child elements follow all attributes, caption image first, to match ReadXml.
				if (null != _captionImage)
				{
					writer.WriteStartElement("captionImage");
					writer.WriteBase64(_captionImage, 0, _captionImage.Length);
					writer.WriteEndElement();
				}
				if (null != _cellImage)
				{
					writer.WriteStartElement("cellImage");
					writer.WriteBase64(_cellImage, 0, _cellImage.Length);
					writer.WriteEndElement();
				}
			}

			// управляющие методы
			private static Int32 ParseToInt( String sValue, Int32 defaultValue )
			{
				// Null, empty or unparsable text returns the default. NumberStyles.Number also
				// allows a sign and thousands separators, so "1,200" gives 1200 and "abc" gives
				// the default.
				Int32 value = defaultValue;
				if( !string.IsNullOrEmpty( sValue ) && !Int32.TryParse( sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out value ) ) value = defaultValue;
				return value;
			}
			/// <summary>
			/// Same rules as ParseToInt for 64-bit values.
			/// </summary>
			private static Int64 ParseToLong( String sValue, Int64 defaultValue )
			{
				Int64 value = defaultValue;
				if( !string.IsNullOrEmpty( sValue ) && !Int64.TryParse( sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out value ) ) value = defaultValue;
				return value;
			}
			private static Boolean ParseToBool( String sValue, Boolean defaultValue )
			{
				Boolean value = defaultValue;
				// Any non-empty text other than "False" in any letter case counts as true. For
				// example, "false" gives false and "0" gives true, while empty text keeps the
				// default.
				if( !string.IsNullOrEmpty( sValue ) ) value = string.Compare(false.ToString(CultureInfo.InvariantCulture), sValue, true, CultureInfo.InvariantCulture) != 0;
				return value;
			}

			/// <summary>
			/// Null gives null. For the base TypeConverter, or a converter that cannot parse
			/// strings, only the object's type name is written. Otherwise the result is
			/// "converter;value", where the converter part is its type name text from the base
			/// converter's ToString conversion.
			/// </summary>
			internal static String FormatValue( Object o )
			{
				TypeConverter c = o != null ? TypeDescriptor.GetConverter( o ) : null;
				if( c != null )
				{
					// ParseValue later rebuilds such values from the type name alone, through its
					// parameterless constructor.
					if( Equals( c.GetType(), typeof(TypeConverter) ) || !c.CanConvertFrom( typeof(String) ) )
						return string.Format( "{0}", o.GetType().FullName );
					return string.Format( "{0};{1}", _defaultConverter.ConvertToInvariantString( c ), c.ConvertToInvariantString( o ) );
				}
				return null;
			}
			internal static Object ParseValue( String s )
			{
				if( !string.IsNullOrEmpty( s ) )
				{
					// The text is split at the first ';'. The type part is everything before it,
					// or the whole string when there is no ';'.
					Int32 pos = s.IndexOf( ';' );
					String typeName = pos < 0 ? s.Trim() : s.Substring( 0, pos ).Trim();
					String converterValue = pos < 0 ? null : s.Substring( pos + 1 ).Trim();
					// Type.GetType with a name that is not assembly-qualified searches only the
					// calling assembly and the core library, so every loaded assembly is scanned
					// next.
					Type type = Type.GetType( typeName );
					if( type == null )
					{
						// учитывая, что сначала выполнилась десериализации основной сборки, попробуем загрузить тип из всех сборках, загруженных во время когда
						foreach( Assembly a in AppDomain.CurrentDomain.GetAssemblies() )
						{
							type = a.GetType( typeName );
							if( type != null ) break;
						}
					}
					// A bare type name is instantiated, non-public constructors allowed, but only
					// if it is a UITypeEditor or an IFormat. Otherwise the result is null.
					if( string.IsNullOrEmpty( converterValue ) ) return type != null && IsColumnValueType( type ) ? Activator.CreateInstance( type, true ) : null;
					// With a value part, the named type must be a TypeConverter that can parse
					// strings. Its result is kept only if it is a UITypeEditor or an IFormat.
					TypeConverter converter = type != null && typeof(TypeConverter).IsAssignableFrom( type ) ? Activator.CreateInstance( type ) as TypeConverter : null;
					if( converter != null && converter.CanConvertFrom( typeof(String) ) )
					{
						Object value = converter.ConvertFromInvariantString( converterValue );
						return value != null && IsColumnValueType( value.GetType() ) ? value : null;
					}
				}
				return null;
			}
			/// <summary>
			/// Limits what ParseValue will create to editors and formats.
			/// </summary>
			private static Boolean IsColumnValueType( Type type )
			{
				return typeof(UITypeEditor).IsAssignableFrom( type ) || typeof(IFormat).IsAssignableFrom( type );
			}
		}

		/// <summary>
		/// Expandable in the property grid, so the individual settings can be edited as child
		/// properties.
		/// </summary>
		[TypeConverter( typeof(ExpandableObjectConverter) )]
		public sealed class ColumnAppearance
		{
			private readonly Column _column;
			/// <summary>
			/// Each proxy wraps a base settings object and calls back on change. Caption proxies
			/// call FireAppearanceChanged and cell proxies call FireAppearanceCellChanged.
			/// </summary>
			private readonly ProxyAppearance _caption;
			private readonly ProxyTextSettings _captionTextSettings;
			private readonly ProxyImageSettings _captionImageSettings;
			private Font _captionFont;
			private readonly ProxyImageSettings _cellImageSettings;
			private readonly ProxyTextSettings _cellTextSettings;
			private ContentAlignment? _cellTextAlignment;
			private Font _cellFont;
			private ContentAlignment _captionTextAlignment = ContentAlignment.MiddleCenter;

			internal ColumnAppearance( Column column, Impl impl )
			{
				_column = column;
				// The caption starts from the preferences appearance. Initialize re-bases it on
				// the header's column panel appearance once the column is attached.
				_caption = new ProxyAppearance( Preferences.Grid.ColumnPanelAppearance, impl.FireAppearanceChanged );
				_captionTextSettings = new ProxyTextSettings( new TextSettings(), impl.FireAppearanceChanged );
				_captionImageSettings = new ProxyImageSettings( new ImageSettings(), impl.FireAppearanceChanged );
				_cellImageSettings = new ProxyImageSettings( new ImageSettings(), impl.FireAppearanceCellChanged );
				_cellTextSettings = new ProxyTextSettings( new TextSettings(), impl.FireAppearanceCellChanged );
			}

			/// <summary>
			/// Called from the Impl.Header setter on each attach or detach.
			/// </summary>
			internal void Initialize( Header header )
			{
				if( header != null )
					_caption.BaseAppearance = header.Appearance.ColumnPanel;
				else
					_caption.BaseAppearance = Preferences.Grid.ColumnPanelAppearance;
			}

			/// <summary>
			/// The caption appearance is copied only if it was set explicitly, so an inheriting
			/// clone keeps inheriting. Fonts and alignments are written to fields directly,
			/// bypassing the setters and their events.
			/// </summary>
			internal void CopyTo( Column newColumn )
			{
				if( _caption.SetterCalled ) newColumn.Appearance._caption.Update( _caption );
				newColumn.Appearance._captionFont = _captionFont;
				newColumn.Appearance._captionTextSettings.Update( _captionTextSettings );
				newColumn.Appearance._captionImageSettings.Update( _captionImageSettings );
				newColumn.Appearance._captionTextAlignment = _captionTextAlignment;
				newColumn.Appearance._cellImageSettings.Update( _cellImageSettings );
				newColumn.Appearance._cellTextSettings.Update( _cellTextSettings );
				newColumn.Appearance._cellTextAlignment = _cellTextAlignment;
				newColumn.Appearance._cellFont = _cellFont;
			}

			[Description( "Text font of cells, belonging to this column" )]
			public Font CellFont
			{
				// Uses the explicit font, else the header's row font. A detached column with no
				// explicit font returns null.
				get
				{
					Font answer = _cellFont;
					if (answer == null)
					{
						if (_column.Header == null) return null;
						answer = _column.Header.Appearance.RowFont;
					}
					return answer;
				}
				set { if (!ReferenceEquals(_cellFont, value)) { _cellFont = value; _column.impl.FireAppearanceCellChanged();} }
			}

			[Description( "Specifies appearance of the column caption" )]
			public Appearance CaptionColor
			{
				get { return _caption; }
				// Updates the existing proxy instead of replacing it, which keeps its change
				// callback and base appearance.
				set { _caption.Update( value ); }
			}

			[Description( "Column caption font" )]
			public Font CaptionFont
			{
				// Uses the explicit font, else the header's caption font. A detached column falls
				// back to the preferences caption font.
				get
				{
					Font answer = _captionFont;
					if (answer == null)
					{
						if (_column.impl.Header == null)
						{
							return Preferences.Grid.ColumnCaptionFont;
						}
						answer = _column.impl.Header.Appearance.ColumnCaptionFont;
					}
					return answer;
				}
				set { if (!ReferenceEquals(_captionFont, value)) { _captionFont = value; _column.impl.FireAppearanceChanged();} }
			}
			
			[Description( "Column caption text settings" )]
			[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
			public TextSettings CaptionTextSettings
			{
				get { return _captionTextSettings; }
				set { _captionTextSettings.Update( value ); }
			}

			[Description( "Column caption image settings" )]
			[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
			public ImageSettings CaptionImageSettings
			{
				get { return _captionImageSettings; }
				set { _captionImageSettings.Update( value ); }
			}

			[Description( "Column caption text alignment" )]
			public ContentAlignment CaptionTextAlignment
			{
				get { return _captionTextAlignment; }
				// Only a real change raises the caption appearance event.
				set { if( !Equals( _captionTextAlignment, value ) ) { _captionTextAlignment = value; _column.impl.FireAppearanceChanged(); } }
			}

			[Description( "Image settings of cells, belonging to this column" )]
			[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
			public ImageSettings CellImageSettings
			{
				get { return _cellImageSettings; }
				set { _cellImageSettings.Update( value ); }
			}

			[Description( "Text settings of cells, belonging to this column" )]
			[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
			public TextSettings CellTextSettings
			{
				get { return _cellTextSettings; }
				set { _cellTextSettings.Update( value ); }
			}

			[Description( "Text alignment of cells, belonging to this column" )]
			public ContentAlignment? CellTextAlignment
			{
				get { return _cellTextAlignment; }
				// Raises the cell change event even when the value is unchanged.
				set { _cellTextAlignment = value; _column.impl.FireAppearanceCellChanged(); }
			}

			/// <summary>
			/// Caption appearance counts as customised when it differs from the header's column
			/// panel appearance, or from the preferences default when detached.
			/// </summary>
			internal Boolean ShouldSerializeCaptionColor() {return (_column.Header != null &&  !Equals( _caption, _column.Header.Appearance.ColumnPanel) )|| _column.Header == null && !Equals( _caption, Preferences.Grid.ColumnPanelAppearance );}
			/// <summary>
			/// These comparisons use new default settings objects created on each call.
			/// </summary>
			internal Boolean ShouldSerializeCaptionTextSettings() { return !Equals( _captionTextSettings, new TextSettings() ); }
			internal Boolean ShouldSerializeCellTextSettings() { return !Equals( _cellTextSettings, new TextSettings() ); }
			internal Boolean ShouldSerializeCaptionImageSettings() { return !Equals( _captionImageSettings, new ImageSettings() ); }
			internal Boolean ShouldSerializeCellImageSettings() { return !Equals( _cellImageSettings, new ImageSettings() ); }
			internal Boolean ShouldSerializeCaptionFont() { return _captionFont != null; }
			/// <summary>
			/// MiddleCenter and the zero value count as defaults.
			/// </summary>
			internal Boolean ShouldSerializeCaptionTextAlignment() { return !Equals( _captionTextAlignment, ContentAlignment.MiddleCenter ) && (ContentAlignment)0 != _captionTextAlignment; }
			internal Boolean ShouldSerializeCellFont() { return _cellFont != null; }
			internal Boolean ShouldSerializeCellTextAlignment() { return null != CellTextAlignment && (ContentAlignment)0 != CellTextAlignment.Value; }

			/// <summary>
			/// Chooses the appearance used to paint the caption. If a theme renderer is present and
			/// neither the column nor the header overrides the caption appearance, the theme
			/// appearance for the current mouse state is used. Otherwise CaptionColor is returned.
			/// </summary>
			internal Appearance GetFinalCaptionAppearance()
			{
				var answer = CaptionColor;
				var grid = _column != null && _column.Header != null ? _column.Header.Grid : null;
				var renderer = grid != null && grid.Theme != null && grid.Theme.Renderer != null ? grid.Theme.Renderer.GridRenderer : null;
				if( renderer != null && !_caption.SetterCalled && !_column.Header.Appearance.ShouldSerializeColumnPanel() )
				{
					// Cursor.Position is in screen coordinates, so it is converted to grid client
					// coordinates before hit testing.
					var client = grid.PointToClient(Cursor.Position);
					Column clientColumn = grid.HitTests.ColumnTest(client);
					ElementState state = ElementState.Normal;
					// The state is computed only when the mouse is over this column. Otherwise it
					// stays Normal.
					if( ReferenceEquals( clientColumn, _column ) )
					{
						var b = grid.HitTests.ColumnVisibleBoundsTest(grid.PointToClient(Cursor.Position));
						state = PaintColumnCaptionEventArgs.GetState(grid, b);
					}
					// Normal and Disabled map to the theme's normal look, Hover to hover and
					// Active to pressed. Any other state keeps CaptionColor.
					switch( state )
					{
						case ElementState.Normal: case ElementState.Disabled: { answer = renderer.Appearance.ColumnNormal; break; }
						case ElementState.Hover: { answer = renderer.Appearance.ColumnHover; break; }
						case ElementState.Active: { answer = renderer.Appearance.ColumnPressed; break; }
					}
				}
				return answer;
			}		
		}
	}
}
