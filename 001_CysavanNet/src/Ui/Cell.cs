using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Formats;
using Cysavan.Net.Internal.Settings;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Collections.Generic;
using Cysavan.Net.Editors;


namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents grid cell.
	/// </summary>
	public class Cell
	{
		#region Data


		internal readonly Column column;	// a reference to column
		internal readonly Row row;			// a reference to row
		int headerVersion;					// a version of header
		int layoutVersion;					// a version of layout
		Rectangle virtualBounds;			// virtual bounds of the represented cell
		Rectangle visibleBounds;			// visible bounds of the represented cell
		#endregion
		internal Cell(Row row, Column column)
		{
			this.row = row;
			this.column = column;
			// Stored one below the layout's current version so the first bounds read sees a
			// mismatch and computes the bounds instead of returning empty rectangles.
			this.layoutVersion = row.layout != null ? row.layout.Version - 1 : -1;
			// Same reason as for the layout version; -1 when there is no header, matching what
			// RebuildBounds reads when the row has none.
			this.headerVersion = column != null && column.Header != null ? column.Header.impl.Version - 1 : -1;
		}
		static readonly GenericFormat genericFormat = new GenericFormat();
		#region Public


		/// <summary>
		/// Gets a Appearance of this cell.
		/// Cell's appearance is a combination of this cell's local appearance and two
		/// default appearances: GridAppearance and GridRowAppearance.
		/// This cell's local appearance can be changed by altering it's property values.
		/// Appearances will be automatically recombined on changes.
		/// </summary>
		public Appearance Appearance
		{
			get
			{

				Grid privateGrid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				if (column != null && privateGrid != null && row!=null && row.node!=null)
				{
					// The node is captured so the callback looks up the grid when it runs. It does
					// nothing further if the grid is gone or disposed.
					Cysavan.Net.Internal.Node nodeClosure=row.node;
					// A new appearance is built on every read and combines the per-cell entry with
					// the grid's cell appearance and the row appearance. Its change callback
					// repaints the cell and raises the grid event.
					return new VirtualAppearance(KeyBuilder.GetCellKey(row.node, column.impl.key), privateGrid.impl.CellAppearance, row.Appearance,delegate
					                                                                                                                              	{
					                                                                                                                              		this.Invalidate();
					                                                                                                                              		Grid privateGrid2 = nodeClosure.PrivateContext != null ? nodeClosure.PrivateContext.Grid : null;
					                                                                                                                              		if (privateGrid2 != null && !privateGrid2.IsDisposed)
					                                                                                                                              		{
					                                                                                                                              			privateGrid2.impl.FireCellAppearanceChanged(this);
					                                                                                                                              		}
					                                                                                                                              	});
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a bounds of the visible part of the represented cell.
		/// Nested rows are taken apart from column header.
		/// </summary>
		public Rectangle VisibleBounds
		{
			get
			{
				RebuildBounds();
				return visibleBounds;
			}
		}

		/// <summary>
		/// Gets a bounds of the whole cell in virtual coordinates.
		/// Column and parent row are taken into account.
		/// </summary>
		public Rectangle VirtualBounds
		{
			get
			{
				RebuildBounds();
				return virtualBounds;
			}
		}

		/// <summary>
		/// Cell's value.
		/// </summary>
		public object Value
		{
			get
			{
				IDataField dataField = DataField;
				if (dataField == null) return null;
				return dataField.Value;
			}
			set
			{
				IDataField dataField = DataField;
				if (dataField != null && !dataField.Readonly)
				{
					try
					{
						// After a successful assignment the cell is repainted and the change is
						// pushed to the data source.
						dataField.Value = value;
						Invalidate();
						Update();
					}
					catch (Exception ex)
					{
						// With tooltips created and cell message images enabled, a failure is
						// shown as the cell's tooltip message. Otherwise it is rethrown with its
						// original stack.
						if (row!=null && row.Grid!=null && row.Grid.impl._tooltips!=null && row.Grid.Tooltips.CellMessageImageEnabled==true)
						{
							this.TooltipMessage = ex.ToString();
						}
						else
						{
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Cell's text.
		/// </summary>
		public string Text
		{
			get
			{
				IDataField dataField = DataField;
				if (dataField != null)
				{
					// Format precedence: the column's format, then the field's format, then the
					// shared generic format.
					IFormat format = column != null ? column.Format : null;
					format = format ?? dataField.Format;
					format = format ?? genericFormat;
					return format.Format(dataField);
				}
				return null;
			}
			set
			{
				IDataField dataField = DataField;
				if (dataField != null)
				{
					// Format a data field.
					IFormat format = column != null ? column.Format : null;
					format = format ?? dataField.Format;
					format = format ?? genericFormat;
					// Text that cannot be parsed is ignored without raising an error or changing
					// the tooltip message.
					if (format.CanParse(value, dataField))
					{
						try
						{
							format.Parse(value, dataField);
							if (row!=null && row.Grid!=null)
							{
								// A successful parse clears any error message left by an earlier
								// failure.
								this.TooltipMessage=null;
							}
						}
						catch (Exception ex)
						{
							if (row!=null && row.Grid!=null && row.Grid.impl._tooltips!=null && row.Grid.Tooltips.CellMessageImageEnabled==true)
							{
								this.TooltipMessage = ex.ToString();
							}
							else
							{
								throw;
							}
						}
					}
				}
			}
		}

		/// <summary>Gets or sets a image of this cell.</summary>
		public Image Image
		{
			get
			{
				Grid privateGrid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				if (column != null && privateGrid != null)
				{
					Image image;
					// A per-cell image overrides the column's CellImage; entries are keyed by the
					// node and column keys.
					if (privateGrid.impl.Cells.CellImages.GetValue(KeyBuilder.GetCellKey(row.node, column.impl.key), out image))
					{
						return image;
					}
					return column.CellImage;
				}
				return null;
			}
			set
			{
				Grid privateGrid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				if (column != null && privateGrid != null)
				{
					long key = KeyBuilder.GetCellKey(row.node, column.impl.key);
					// Compared by reference against the effective image, which may be the
					// column's, so assigning that same instance stores nothing and raises no
					// event.
					Image oldValue = Image;
					if (!ReferenceEquals(oldValue, value))
					{
						privateGrid.impl.Cells.CellImages.SetValue(key, value);
						privateGrid.impl.FireCellImageChanged(this);
						Invalidate();
					}
				}
			}
		}

		/// <summary>Gets a row that contains this cell.</summary>
		public Row Row
		{
			get
			{
				return row;
			}
		}

		/// <summary>Gets a column that contains this cell.</summary>
		public Column Column
		{
			get
			{
				return column;
			}
		}


		/// <summary>Gets or sets if this cell is focused.</summary>
		public bool Focused
		{
			get
			{
				bool ret = false;
				Grid grid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				// Check if we has real cell and grid is in cell focusing mode.
				if (row != null && column != null && grid != null &&
					object.Equals(FocusMode.Cell, grid.FocusSettings.Mode))
				{
					// True only in cell focus mode and when both the row and the column are
					// focused.
					ret = row.Focused && column.Focused;
				}
				return ret;
			}
			set
			{
				Grid grid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				// Check if we has real cell and grid is in cell focusing mode.
				if (row != null && row.Visible && column != null && column.Visible && grid != null &&
					object.Equals(FocusMode.Cell, grid.FocusSettings.Mode))
				{
					// Apply focus states.
					row.Focused = true;
					column.Focused = true;
				}
			}
		}
		
		/// <summary>Gets or sets a format of this cell.</summary>
		public IFormat Format
		{
			get
			{
				Grid privateGrid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				if (column != null && privateGrid != null)
				{
					IFormat format;
					// A per-cell format overrides the column's format, in the same way as images.
					if (privateGrid.impl.Cells.CellFormats.GetValue(KeyBuilder.GetCellKey(row.node, column.impl.key), out format))
					{
						return format;
					}
					return column.Format;
				}
				return null;
			}
			set
			{
				Grid privateGrid = row.node.PrivateContext != null ? row.node.PrivateContext.Grid : null;
				if (column != null && privateGrid != null)
				{
					long key = KeyBuilder.GetCellKey(row.node, column.impl.key);
					IFormat oldValue = Format;
					if (!ReferenceEquals(oldValue, value))
					{
						privateGrid.impl.Cells.CellFormats.SetValue(key, value);
						privateGrid.impl.FireCellFormatChanged(this);
					}
				}
			}
		}

		/// <summary>Gets a internal data field with the represented value.</summary>
		public IDataField DataField
		{
			get
			{
				IDataAccessor dataAccessor = row.node.DataAccessor;
				IDataField dataField = null;
				if (dataAccessor != null && column != null)
				{
					// Fields are looked up by column Id when the accessor supports identifiers,
					// otherwise by column index.
					if (dataAccessor.SupportsIdentifiers)
					{
						dataField = dataAccessor[column.Id];
					}
					else
					{
						dataField = dataAccessor[column.Index];
					}
				}
				return dataField;
			}
		}

		/// <summary>Gets an optimal width that is required to represent this cell.</summary>
		public int OptimalWidth
		{
			get
			{
				// The width is the sum of image width and padding, the editor's paint-value area,
				// text width and text padding. For example, a 16 px image with 4 px padding and 60
				// px of text with 6 px padding give 86 without an editor area.
				int ret = 0;
				if (column!=null && row!=null)
				{
					using(Graphics g = row.Grid.CreateGraphics())
					{
						PaintCellEventArgs e = new PaintCellEventArgs(
							row.Grid,
							this,
							this.Text,
							column.Appearance.CellFont,
							column.Appearance.CellTextSettings,
							column.Appearance.CellTextAlignment ?? ContentAlignment.MiddleLeft,
							this.Image,
							column.Appearance.CellImageSettings,
							new ProxyAppearance(this.Appearance, null),
							PaintPart.All,
							this.VisibleBounds,
							row.Grid.Render,
							g,
							true
							);
						// Measuring fills the image's measured width, which is read below, so it
						// must come first.
						row.Grid.impl.MeasureCellAsPaintCall(e);
						UITypeEditor editor = this.Editor;
						if (e.Image != null)
						{
							ret += e.imageMeasuredWidth + e.ImageSettings.Padding.Horizontal;
						}
						if (editor!=null && editor.GetPaintValueSupported())
						{
							ret += Preferences.Grid.EditorPaintValueWidth;
						}
						ret += e.Render.TextMetrics(this.Text, e.Font ?? e.Render.DefaultFont, g).Width;
						ret += e.TextSettings.Padding.Horizontal;
					}
				}
				return ret;
			}
		}
		/// <summary>
		/// Gets a flag indicating if this cell can be edited.
		/// Cell can be edited if possible to get a editor for it using <see cref="Editor"/> property.
		/// </summary>
		public bool Editable
		{
			get
			{
				bool editable = false;
				IDataField dataField = this.DataField;
				// Editing also requires the grid's internal edit switch; the editor is only
				// resolved after all other checks pass.
				if (dataField != null && column != null && !dataField.Readonly && this.row!=null && this.row.Grid!=null && this.row.Grid.impl.internalEditEnabled==true)
				{
					editable = this.Editor != null;
				}
				return editable;
			}
		}
		/// <summary>
		/// Gets editor for this cell.
		/// It first tries to get an editor object from the column.
		/// If it fails - creates a default editor which edits internal data directly.
		/// Returns <c>null</c> when editing is impossible for the specified grid
		/// cell - for example when a cell is of readonly type. 
		/// </summary>
		public UITypeEditor Editor
		{
			get
			{
				UITypeEditor editor=null;
				Grid grid = row != null ? row.Grid : null;
				if (grid != null && column != null)
				{
					// Editor resolution order: the column's editor, then the field's own editor,
					// then one chosen from the type of the current value (none when the value is
					// null), and the shared string editor for string and StringBuilder fields.
					editor = column.Editor;
					if (editor == null)
					{
						IDataField field = this.DataField;
						if (field != null && !field.Readonly)
						{
							editor = field.Editor;
							if (editor == null)
							{
								if (!object.Equals(typeof(string), field.FieldType) &&
									!object.Equals(typeof(StringBuilder), field.FieldType))
								{
									object value = field.Value;
									if (value != null)
									{
										editor = UITypeEditorFactory.GetEditor(value);
									}
								}
								else
								{
									editor = Ui.Grid.Impl.defaultStringEditor;
								}
							}
						}
					}
					// The FireCellEditor event eventually fires.
					// It helps programmatically create an editor
					// for cells or edit onely specific cells (it is
					// better to edit readonly columns).
					editor = grid.impl.FireCellEditor(this, column.Editable ? editor : null);
				}
				return editor;
			}
		}

		/// <summary>
		/// Determines whether the specified System.Object is equal to the current cell.
		/// Only cells that are equal can be served as a dictionary keys.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the current cell.</param>
		/// <returns>true if the specified System.Object is equal to the current cell; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			Cell other = obj as Cell;
			if (other != null)
			{
				if (this.row!=null && other.row!=null &&
					this.column!=null && other.column!=null)
				{
					// Cells compare by node key and column key. Cells missing a row on one side
					// only, or a column on one side only, are never equal.
					return object.Equals(this.row.node.key, other.row.node.key) &&
						object.Equals(this.column.impl.key, other.column.impl.key);

				}
				else if (this.row!=null && other.row!=null &&
					this.column==null && other.column==null)
				{
					return object.Equals(this.row.node.key, other.row.node.key);
				}
				else if (this.row==null && other.row==null &&
					this.column!=null && other.column!=null)
				{
					return object.Equals(this.column.impl.key, other.column.impl.key);
				}
				else if (this.row==null && other.row==null &&
					this.column==null && other.column==null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets a hash code of this cell.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = column != null ? column.impl.key.GetHashCode() : 0;
			// Built from the same keys as Equals, so equal cells hash alike.
			hash = (hash*397) ^ (row.node != null ? row.node.key.GetHashCode() : 0);
			return hash;
		}

		/// <summary>
		/// Rebuilds bounds stuff.
		/// </summary>
		void RebuildBounds()
		{
			Header header = row.Header;
			int headerVersion = header!=null ? header.impl.Version : -1;
			if (row.layout != null)
			{
				// Bounds are cached and recomputed only when the header or layout version moved;
				// otherwise both rectangles are returned as they were last computed.
				if (this.headerVersion!=headerVersion || this.layoutVersion != row.layout.Version) // Watching for header layout version and layout changes. 
				{
					// Store new versions.
					this.headerVersion = headerVersion;
					this.layoutVersion = row.layout.Version;
					// Assign visible bounds.
					visibleBounds = row.Bounds;
					// Be default, assign visible bounds.
					virtualBounds = visibleBounds;
					// Check if visible bounds is not empty.
					if (!Rectangle.Empty.Equals(visibleBounds))
					{
						int indent = PaintHelper.HierarchicalIndent(row.Grid, row.Level);
						if (header!=null && column != null)
						{
							Header.Impl.XVector xVector = header.impl.GetVisibleXVector(column);
							if (xVector != null)
							{
								// The row bounds are narrowed to the column's span, shifted by the
								// hierarchical indent. For example, indent 20, row X 20 and a
								// column span at X 100 with width 80 give width 80 at X 120.
								visibleBounds.Width = xVector.Width - (visibleBounds.X - indent);
								visibleBounds.X = indent + xVector.X;
							}
							// Query virtual xVector.
							Header.Impl.XVector virtualXVector = header.impl.GetVirtualXVector(column);
							if (virtualXVector != null)
							{
								virtualBounds.Width = virtualXVector.Width - (virtualBounds.X - indent);
								virtualBounds.X = indent + virtualXVector.X;
							}
						}
						else
						{
							int indentationCorrection=0;
							if (header!=null)
							{
								// Reassign visible bounds.
								Header.VisibleColumnCollection visibleColumns = header.VisibleColumns;
								// A cell with no column covers the space to the right of the last
								// visible column, so the indent grows past that column's right
								// edge.
								Column lastColumn = visibleColumns[visibleColumns.Count-1];
								if (lastColumn != null)
								{
									Header.Impl.XVector xVector = header.impl.GetVisibleXVector(lastColumn);
									if (xVector != null)
									{
										indent += xVector.X + xVector.Width;
									}
								}
								{
									// We don't have a real column, so we have to correct width
									// by a hierarchical indent that is used by the parent header.
									int indentHeader = PaintHelper.HierarchicalIndent(row.Grid, row.Level);
									int indentParentHeader = PaintHelper.HierarchicalIndent(row.Grid, header.Level);
									if (indentHeader > indentParentHeader)
									{
										indentationCorrection = indentHeader - indentParentHeader;
									}
								}
							}
							// The width is clamped at zero so that an indent past the row's right
							// edge yields an empty rectangle rather than a negative width. For
							// example, indent 300 with right edge 250 gives width 0.
							Rectangle rect = new Rectangle(indent, visibleBounds.Y, Math.Max(0, visibleBounds.Right - indent + indentationCorrection), visibleBounds.Height);
							visibleBounds = virtualBounds = rect;
						}
					}
					// Do this processing all the time, because header can be changed.
					if (header!=null)
					{
						// When the row is nested deeper than its header, the indent difference is
						// taken back. For example, indents of 40 and 20 give a difference of 20.
						int headerIndent = PaintHelper.HierarchicalIndent(row.Grid, row.Level);
						int parentHeaderIndent = PaintHelper.HierarchicalIndent(row.Grid, header.Level);
						if (parentHeaderIndent < headerIndent)
						{
							// Skipped when both rectangles have no width, so empty bounds stay
							// untouched.
							if (virtualBounds.Width > 0 || visibleBounds.Width > 0)
							{
								// The first visible column loses that much width. Every other
								// column, and a cell with no column, moves left by the same
								// amount.
								if (column != null && column.VisibleIndex==0)
								{
									visibleBounds.Width -= headerIndent - parentHeaderIndent;
									virtualBounds.Width -= headerIndent - parentHeaderIndent;
								}
								else
								{
									visibleBounds.X -= headerIndent - parentHeaderIndent;
									virtualBounds.X -= headerIndent - parentHeaderIndent;
								}
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Updates cell data to remote data source.
		/// Self cell value and/or all cached value can be used to prepare update statement/command,
		/// depends on update mode.
		/// </summary>
		public void Update()
		{
			if (row != null && column != null)
			{
				IDataField dataField = DataField;
				if (dataField != null)
				{
					row.node.Update(dataField);
				}
			}
		}
		/// <summary>
		/// Invalidates the area of this cell.
		/// Area will be repainted in the nearest message loop operation.
		/// If grid is disposed or other unuasual behavior starts - call will have no effect.
		/// </summary>
		public void Invalidate()
		{
			Rectangle visibleBounds = this.VisibleBounds;
			// Safe check to avoid invalidation of invisible cells.
			if (!Rectangle.Empty.Equals(visibleBounds) && row.node.PrivateContext != null && 
				row.node.PrivateContext.Grid != null && !row.Grid.IsDisposed)
			{
				SafeNativeMethods.RECT rc = new SafeNativeMethods.RECT(visibleBounds.Left, visibleBounds.Top, visibleBounds.Right, visibleBounds.Bottom);
				// The last argument is false, so the background is not erased before the repaint.
				SafeNativeMethods.InvalidateRect(row.Grid.Handle, ref rc, false);
			}
		}

		/// <summary>
		/// Ensures that this cell is visible by scrolling to it.
		/// Implementation scrolls by row and column respectively.
		/// If this cell has no column - it is just makes it's row visible.
		/// If this cell's row & column are <c>null</c> - the call has no effect.
		/// </summary>
		public void EnsureVisible()
		{
			if (row!=null)
			{
				row.EnsureVisible();
			}
			if (column!=null)
			{
				column.EnsureVisible();
			}
		}

		/// <summary>
		/// Raise this cell in edit mode.
		/// </summary>
		public void Edit()
		{
			Grid privateGrid = row != null ? row.Grid : null;
			if (privateGrid != null && !privateGrid.IsDisposed)
			{
				// The current cursor position, in grid client coordinates, stands in for the point
				// of the edit request.
				Edit(StartEditReason.Undefined, privateGrid.PointToClient(Cursor.Position));
			}
		}

		/// <summary>
		/// Raise this cell in edit mode specifying a reason to start editing process.
		/// </summary>
		/// <param name="reason">Reason to start editing process - edit, key, mouse click, paste etc.</param>
		/// <param name="point">A point (in coordinates of this grid) that can be used when handling editing process.</param>
		public void Edit(StartEditReason reason, Point point)
		{
			if (row!=null && row.Grid != null && row.Grid.impl._tooltips!=null && row.Grid.Tooltips.CellMessageImageEnabled==true)
			{
				this.TooltipMessage = null;
			}
			Grid privateGrid = row != null ? row.Grid : null;
			bool editable = privateGrid != null && !privateGrid.IsDisposed && column != null;
			if (editable)
			{
				editable = privateGrid.EditInPlace.Enabled && privateGrid.impl.internalEditEnabled;
			}
			if (editable)
			{
				UITypeEditor editor = Editor;
				if (editor != null)
				{
					// The cell is scrolled into view before the begin-edit event so the in-place
					// editor is placed over visible bounds.
					this.EnsureVisible();
					privateGrid.impl.FireCellBeginEdit(this, reason, editor,point);
				}
			}
		}

		/// <summary>
		/// Highlight this cell with the specified color when the grid is in defined highlighting mode.
		/// You should set the grid highlighting mode to <see cref="Cysavan.Net.Internal.Settings.HighlightingMode.Highlight"/>
		/// to get this cell highlighted using this method.
		/// To keep this cell highlighted for a long time, set the interval argument to a big <see cref="TimeSpan"/> value.
		/// </summary>
		/// <param name="interval">a highlighting interval (for example 2 seconds)</param>
		/// <param name="color">a color to use for highlighting</param>
		public void Highlight(TimeSpan interval, Color color)
		{
			Grid privateGrid = (row != null) ? row.Grid : null;
			if (privateGrid != null)
			{
				privateGrid.impl.UpdateHighlight(this, interval, color);
			}
		}

		/// <summary>
		/// A time span left to highlight this cell for.
		/// </summary>
		public TimeSpan RemainingHighlightTime
		{
			get
			{
				Grid privateGrid = (row != null) ? row.Grid : null;
				TimeSpan ts = TimeSpan.Zero;
				if (privateGrid != null)
				{
					ts = privateGrid.impl.RemainingHighlight(this);
				}
				return ts;
			}
		}

		/// <summary>
		/// A color used to highlight this cell.
		/// </summary>
		public Color HighlightColor
		{
			get
			{
				Color ret=Color.Empty;
				TimeSpan ts = this.RemainingHighlightTime;
				Grid privateGrid = (row != null) ? row.Grid : null;
				// The result is Color.Empty when no time is left, highlighting is disabled, or the
				// cell has no column.
				if (ts.TotalMilliseconds > 0 && 
					privateGrid != null && column!=null && privateGrid.Highlighting.Enabled)
				{
					ret = privateGrid.impl.GetHighlightColor(KeyBuilder.GetCellKey(row.node, column.impl.key));
					// Calculate the correspondent color to use.
					if (privateGrid.Highlighting.Fading && !ret.IsEmpty)
					{
						TimeSpan total = privateGrid.impl.TotalHighlightInterval(this);
						// When fading, alpha scales with the share of time left. For example, 500
						// ms left of 2000 ms with alpha 255 gives 0.25 × 255, truncated to 63. A
						// zero total, or time left above the total, keeps full alpha.
						double persents = (total.TotalMilliseconds > 0) && ts.TotalMilliseconds <= total.TotalMilliseconds ?
							ts.TotalMilliseconds / total.TotalMilliseconds : 1;
						persents = Math.Max(0, persents);
						byte alpha = (byte)(persents * ret.A);
						ret = Color.FromArgb(alpha, ret);
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets next editable cell.
		/// </summary>
		public Cell NextEditableCell
		{
			get
			{
				Cell ret = null;
				if (row != null && column != null && row.Visible)
				{
					int columnStartIndex = column.VisibleIndex;
					int rowStartIndex = row.VisibleIndex;
					// Scans forward from this row, starting one column past this cell. Every later
					// row starts again from column 0. Cells that are not editable, and editors
					// marked not navigable, are skipped. The result is null when nothing is found.
					for (int r = rowStartIndex; r < row.Grid.Rows.Count && ret == null; r++)
					{
						for (int c = columnStartIndex + 1; c < column.Header.VisibleColumns.Count && ret == null; c++)
						{
							Cell cell = row.Grid.Rows[r][c];
							UITypeEditorEx typeEditorEx = cell.Editor as UITypeEditorEx;
							if (cell.Editable && (typeEditorEx == null || typeEditorEx.Navigable))
							{
								ret = cell;
							}
						}
						columnStartIndex = -1;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets prev editable cell.
		/// </summary>
		public Cell PrevEditableCell
		{
			get
			{
				Cell ret = null;
				if (row != null && column != null && row.Visible)
				{
					int columnStartIndex = column.VisibleIndex;
					int rowStartIndex = row.VisibleIndex;
					// Scans backward from this row, starting one column left of this cell, with
					// the same editability and navigability rules as NextEditableCell.
					for (int r = rowStartIndex; r >= 0 && ret == null; r--)
					{
						for (int c = columnStartIndex - 1; c >= 0 && ret == null; c--)
						{
							Cell cell = row.Grid.Rows[r][c];
							UITypeEditorEx typeEditorEx = cell.Editor as UITypeEditorEx;
							if (cell.Editable && (typeEditorEx == null || typeEditorEx.Navigable))
							{
								ret = cell;
							}
						}
						columnStartIndex = column.Header.VisibleColumns.Count;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// A message to show when hovering this cell if cell messages are enabled.
		/// To enable cell messages assign <c>true</c> to <see cref="Cysavan.Net.Ui.Tooltips.CellMessageImageEnabled"/> flag.
		/// If empty message is supplied the message of this cell is reset.
		/// </summary>
		public string TooltipMessage
		{
			get
			{
				// Try to get message value.
				if (row!=null && row.Grid!=null && column!=null && row.Grid.impl._tooltips!=null)
				{
					string message ;
					if (row.Grid.Tooltips._cellMessages.GetValue(KeyBuilder.GetCellKey(row.node, column.impl.key), out message))
					{
						return message;
					}
					// Null when no message is stored or when tooltips were never created.
					return null;
				}
				return null;
			}
			set
			{
				// A null or empty message removes the stored entry; any change repaints the cell
				// to update the message image.
				if (string.IsNullOrEmpty(value))
				{
					row.Grid.Tooltips._cellMessages.ResetValue(KeyBuilder.GetCellKey(row.node, column.impl.key));
				}
				else
				{
					row.Grid.Tooltips._cellMessages.SetValue(KeyBuilder.GetCellKey(row.node, column.impl.key), value);
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Shows a tooltip above this cell with the specified text remaining for the specified period.
		/// </summary>
		/// <param name="message">a message to show</param>
		/// <param name="duration">message on-screen duration</param>
		public void ShowTooltip(string message, TimeSpan duration)
		{
			if (row!=null && row.Grid!=null)
			{
				row.Grid.Tooltips.ShowTooltip(this, message, duration);
			}
		}
	}
}
