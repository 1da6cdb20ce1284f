/*
 * Cell is a lightweight handle on one row-and-column position of a grid. It stores only its Row,
 * its Column and some cached bounds. Everything else is read on demand from the row's node, the
 * column, or the grid's per-cell stores, which are keyed by KeyBuilder.GetCellKey. Value, Text and
 * TooltipMessage wrap their work in a task and pass it to a dispatcher's SyncDispatch when that
 * dispatcher reports synchronization is required; otherwise they run the same static Execute
 * directly. Bounds are recomputed lazily by RebuildBounds whenever the header or row-layout
 * version changes. Writing Value or Text to the cell being edited in place raises ValidateCell
 * first and keeps the resulting context on the cell until ClearValidationContext is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Threading;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;
using Cysavan.Net.Internal;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.Formats;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Ui
{
    public class Cell
    {
        /// <summary>
        /// May be null; a cell without a column covers the area to the right of the last visible
        /// column (see RebuildBounds), and most column-dependent members then return null, false or
        /// zero.
        /// </summary>
        internal readonly Column _column;

        /// <summary>
        /// Null for a cell built with the column-and-bounds constructor; members that need the
        /// row's node or grid then fall back to defaults.
        /// </summary>
        internal readonly Row _row;

        /// <summary>
        /// Header version the cached bounds were computed for; -1 stands for "no header", matching
        /// what RebuildBounds computes when the row has no header.
        /// </summary>
        private int _headerVersion;

        /// <summary>
        /// Row-layout version the cached bounds were computed for; a mismatch with
        /// _row.layout.Version makes RebuildBounds recompute both rectangles.
        /// </summary>
        private int _layoutVersion;

        /// <summary>
        /// Placed using the header's virtual X vector for the column, whereas _visibleBounds uses
        /// the visible X vector; both start as the row's bounds before that placement.
        /// </summary>
        private Rectangle _virtualBounds;

        private Rectangle _visibleBounds;

        /// <summary>
        /// Set by SetCellValue or SetCellText when they raise ValidateCell; while it is non-null,
        /// later writes skip raising the event again and reuse its Action, until
        /// ClearValidationContext resets it.
        /// </summary>
        private ValidateCellEventArgs _validationContext;

        /// <summary>
        /// Shared last-resort format used by Text and SetCellText when neither the column nor the
        /// data field supplies one.
        /// </summary>
        private static readonly GenericFormat GenericFormat = new GenericFormat();

        /// <summary>
        /// Without a row, RebuildBounds never runs its recomputation, so the bounds passed here are
        /// returned unchanged by both bounds properties.
        /// </summary>
        internal Cell(Column column, Rectangle bounds)
        {
            _column = column;
            _virtualBounds = bounds;
            _visibleBounds = bounds;
            _layoutVersion = 0;
            // One below the header's current version, so the cached value never matches at first.
            _headerVersion = column != null && column.Header != null ? column.Header.impl.Version - 1 : -1;
        }

        internal Cell(Row row, Column column)
        {
            _row = row;
            _column = column;
            // Starting one below the layout's current version guarantees that the first bounds
            // read triggers RebuildBounds to compute real rectangles. With no layout, -1 is stored
            // and RebuildBounds leaves the bounds empty.
            _layoutVersion = row.layout != null ? row.layout.Version - 1 : -1;
            _headerVersion = column != null && column.Header != null ? column.Header.impl.Version - 1 : -1;
        }

        /// <summary>
        /// A new VirtualAppearance is built on every read. It is built from this cell's key, the
        /// grid's CellAppearance and the row's Appearance, plus a change callback. Null is returned
        /// when there is no row, column or grid.
        /// </summary>
        public Appearance Appearance
        {
            get
            {
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_column != null && grid != null && _row != null && _row.node != null)
                {
                    // The node is captured rather than the grid, so the callback looks the grid up
                    // again at call time. It fires CellAppearanceChanged only if a live,
                    // undisposed grid is still attached, but it invalidates the cell either way.
                    Node node = _row.node;
                    return new VirtualAppearance(KeyBuilder.GetCellKey(_row.node, _column.impl._key), grid.impl.CellAppearance, _row.Appearance, delegate
                    {
                        Invalidate();
                        Grid g = node.PrivateContext != null ? node.PrivateContext.Grid : null;
                        if (g != null && !g.IsDisposed)
                        {
                            g.impl.FireCellAppearanceChanged(this);
                        }

                    });
                }
                return null;
            }
        }

        public Rectangle VisibleBounds
        {
            // Reading either bounds property first calls RebuildBounds, so the cached rectangles
            // are refreshed whenever the header or layout version has moved.
            get
            {
                RebuildBounds();
                return _visibleBounds;
            }
        }

        public Rectangle VirtualBounds
        {
            get
            {
                RebuildBounds();
                return _virtualBounds;
            }
        }

        /// <summary>
        /// Reads DataField.Value, or null when there is no field. When DispatcherProvider's
        /// dispatcher requires synchronization, the read is wrapped in a GetCellValue task and the
        /// task's Value is returned after SyncDispatch.
        /// </summary>
        public object Value
        {
            get
            {
                if ((DispatcherProvider.Dispatcher != null) && (DispatcherProvider.Dispatcher.SynchronizationRequired))
                {
                    GetCellValue task = new GetCellValue(this);
                    DispatcherProvider.Dispatcher.SyncDispatch(task);
                    return task.Value;
                }
                return GetCellValue.Execute(this);
            }
            set
            {
                // Same routing as the getter. The write itself, including validation and the
                // read-only check, lives in SetCellValue.Execute.
                if ((DispatcherProvider.Dispatcher != null) && (DispatcherProvider.Dispatcher.SynchronizationRequired))
                {
                    SetCellValue task = new SetCellValue(this, value);
                    DispatcherProvider.Dispatcher.SyncDispatch(task);
                }
                else
                {
                    SetCellValue.Execute(this, value);
                }
            }
        }

        public string Text
        {
            // Formats the data field with the first non-null of the column's Format, the field's
            // Format and the shared GenericFormat. Returns null when the cell has no data field.
            get
            {
                IDataField field = DataField;
                if (field != null)
                {
                    IFormat format = _column != null ? _column.Format : null;
                    format = format ?? field.Format;
                    format = format ?? GenericFormat;
                    return format.Format(field);
                }
                return null;
            }
            set
            {
                // Routed through DispatcherProvider like Value; SetCellText.Execute parses the
                // text back into the field using the same format chain as the getter.
                if ((DispatcherProvider.Dispatcher != null) && (DispatcherProvider.Dispatcher.SynchronizationRequired))
                {
                    SetCellText task = new Ui.Cell.SetCellText(this, value);
                    DispatcherProvider.Dispatcher.SyncDispatch(task);
                }
                else
                {
                    SetCellText.Execute(this, value);
                }
            }
        }

        public Image Image
        {
            // A per-cell image stored in the grid's CellImages under the cell key takes
            // precedence. Otherwise the column's CellImage is used, and null is returned without a
            // column or grid.
            get
            {
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_column != null && grid != null)
                {
                    Image image;
                    if (grid.impl.Cells.CellImages.GetValue(KeyBuilder.GetCellKey(_row.node, _column.impl._key), out image))
                        return image;
                    return _column.CellImage;
                }
                return null;
            }
            set
            {
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_column != null && grid != null)
                {
                    long cellKey = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    // The comparison uses the effective image, which may be the column fallback.
                    // Assigning the same image the column already supplies therefore stores
                    // nothing, raises no event and repaints nothing.
                    Image oldValue = Image;
                    if (oldValue != value)
                    {
                        grid.impl.Cells.CellImages.SetValue(cellKey, value);
                        grid.impl.FireCellImageChanged(this);
                        Invalidate();
                    }
                }
            }
        }

        public Row Row
        {
            get
            {
                return _row;
            }
        }

        public Column Column
        {
            get
            {
                return _column;
            }
        }

        public bool Focused
        {
            // Only meaningful when the grid's FocusSettings.Mode is FocusMode.Cell. The cell
            // counts as focused when both its row and its column are focused.
            get
            {
                bool focused = false;
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_row != null && _column != null && grid != null && Equals(FocusMode.Cell, grid.FocusSettings.Mode))
                {
                    focused = _row.Focused && _column.Focused;
                }
                return focused;
            }
            set
            {
                // An assignment moves focus to this cell's row and column, but only in cell focus
                // mode and only when both are visible.
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_row != null && _row.Visible && _column != null && _column.Visible && grid != null && Equals(FocusMode.Cell, grid.FocusSettings.Mode))
                {
                    _row.Focused = true;
                    _column.Focused = true;
                }
            }
        }

        public IFormat Format
        {
            // Same lookup order as Image: a per-cell format in the grid's CellFormats, then the
            // column's Format. Unlike Image, changing it raises CellFormatChanged without
            // invalidating the cell.
            get
            {
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_column != null && grid != null)
                {
                    IFormat format;
                    if (grid.impl.Cells.CellFormats.GetValue(KeyBuilder.GetCellKey(_row.node, _column.impl._key), out format))
                        return format;
                    return _column.Format;
                }
                return null;
            }
            set
            {
                Grid grid = _row != null && _row.node.PrivateContext != null ? _row.node.PrivateContext.Grid : null;
                if (_column != null && grid != null)
                {
                    long cellKey = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    IFormat oldValue = Format;
                    if (oldValue != value)
                    {
                        grid.impl.Cells.CellFormats.SetValue(cellKey, value);
                        grid.impl.FireCellFormatChanged(this);
                    }
                }
            }
        }

        public IDataField DataField
        {
            // Looks the field up on the row node's DataAccessor by column Id when the accessor
            // supports identifiers, otherwise by column Index. Returns null without a row, column
            // or accessor.
            get
            {
                IDataAccessor accessor = _row != null ? _row.node.DataAccessor : null;
                IDataField field = null;
                if (accessor != null && _column != null)
                {
                    if (accessor.SupportsIdentifiers)
                    {
                        field = accessor[_column.Id];
                    }
                    else
                    {
                        field = accessor[_column.Index];
                    }
                }
                return field;
            }
        }

        public int OptimalWidth
        {
            // Sums the image width, the editor paint-value width, and the measured text width with
            // its padding. The MeasureCellWidth event can then replace the total. Group rows and
            // cells missing a row or column report 0.
            get
            {
                int width = 0;
                if (_column != null && _row != null && !_row.IsGroup)
                {
                    using (Graphics graphics = _row.Grid.CreateGraphics())
                    {
                        // The arguments mirror a real paint call. Evaluating VisibleBounds here
                        // also runs RebuildBounds, and HighlightColor is included so measuring
                        // sees the same state as painting.
                        PaintCellEventArgs args = new PaintCellEventArgs(_row.Grid, this, Text, _column.Appearance.CellFont, _column.Appearance.CellTextSettings, _column.Appearance.CellTextAlignment ?? ContentAlignment.MiddleLeft, Image, _column.Appearance.CellImageSettings, new ProxyAppearance(Appearance, null), PaintPart.All, VisibleBounds, _row.Grid.Render, graphics, true, HighlightColor);
                        // Image, Font, TextSettings and _imageMeasuredWidth are read from args
                        // only after this call, so they reflect whatever MeasureCellAsPaintCall
                        // leaves there.
                        _row.Grid.impl.MeasureCellAsPaintCall(args);
                        int imageWidth = 0;
                        if (args.Image != null)
                        {
                            imageWidth = args._imageMeasuredWidth + args.ImageSettings.Padding.Horizontal;
                            width += imageWidth;
                        }
                        UITypeEditor editor = Editor;
                        int paintValueWidth = 0;
                        // Only editors that paint a value preview reserve extra width, and that
                        // width comes from the fixed Preferences.Grid.EditorPaintValueSize rather
                        // than from the editor.
                        if (editor != null && editor.GetPaintValueSupported())
                        {
                            paintValueWidth = Preferences.Grid.EditorPaintValueSize.Width;
                            width += paintValueWidth;
                        }
                        int textWidth;
                        Font font = args.Font;
                        font = font ?? args.Render.DefaultFont;
                        // NoClip is always set and the layout width is the grid's width, so the
                        // measured width is the text's own extent up to the grid width.
                        StringFormat stringFormat = new StringFormat() { Alignment = PaintHelper.ContentToStringAlignment(args.TextAlignment), LineAlignment = PaintHelper.ContentToStringLineAlignment(args.TextAlignment), FormatFlags = (args.TextSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) | (args.TextSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) | StringFormatFlags.NoClip, Trimming = args.TextSettings.Trimming };
                        try
                        {
                            // Rounded up so a fractional width never truncates the text; for
                            // example, 53.2 becomes 54.
                            textWidth = (int)Math.Ceiling(graphics.MeasureString(args.Text, font, _row.Grid.Width, stringFormat).Width);
                            width += textWidth;
                        }
                        finally
                        {
                            if (stringFormat != null)
                                stringFormat.Dispose();
                        }
                        // textWidth gets the padding added here, after width already included the
                        // raw measurement, so both carry the padding exactly once. Example: image
                        // 16 + padding 4 = 20, text 54 + padding 6 = 60, no editor, giving width
                        // 80.
                        textWidth += args.TextSettings.Padding.Horizontal;
                        width += args.TextSettings.Padding.Horizontal;
                        if (_row.Grid != null)
                        {
                            // The event receives each component separately, and its TotalWidth
                            // becomes the result, letting handlers widen or narrow the cell.
                            MeasureCellWidthEventArgs expansion = new MeasureCellWidthEventArgs(_row.Grid, this, paintValueWidth, imageWidth, textWidth);
                            _row.Grid.impl.FireMeasureCellWidth(expansion);
                            width = expansion.TotalWidth;
                        }
                    }
                }
                return width;
            }
        }

        public int OptimalHeight
        {
            // Starts from Preferences.Grid.RowDefaultHeight and never returns less than that. With
            // a row and column, it measures the text wrapped to the available width and adds the
            // image when it sits above or below the text.
            get
            {
                int height = Preferences.Grid.RowDefaultHeight;
                if (_column != null && _row != null)
                {
                    using (Graphics graphics = _row.Grid.CreateGraphics())
                    {
                        PaintCellEventArgs args = new PaintCellEventArgs(_row.Grid, this, Text, _column.Appearance.CellFont, _column.Appearance.CellTextSettings, _column.Appearance.CellTextAlignment ?? ContentAlignment.MiddleLeft, Image, _column.Appearance.CellImageSettings, new ProxyAppearance(Appearance, null), PaintPart.All, VisibleBounds, _row.Grid.Render, graphics, true, HighlightColor);
                        _row.Grid.impl.MeasureCellAsPaintCall(args);
                        Font font = args.Font;
                        font = font ?? args.Render.DefaultFont;
                        // Clipping is disabled only when wrapping is off. Measuring with a limited
                        // width then yields multiple lines only for wrapping text.
                        StringFormat stringFormat = new StringFormat() { Alignment = PaintHelper.ContentToStringAlignment(args.TextAlignment), LineAlignment = PaintHelper.ContentToStringLineAlignment(args.TextAlignment), FormatFlags = (args.TextSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) | (args.TextSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) | (args.TextSettings.Wrapping ? 0 : StringFormatFlags.NoClip) };
                        try
                        {
                            // This uses the field directly, which is current because evaluating
                            // VisibleBounds while building args ran RebuildBounds. Example: width
                            // 120 minus padding 8 gives 112.
                            int textWidth = this._virtualBounds.Width - args.TextSettings.Padding.Horizontal;
                            if (args.Image != null)
                            {
                                // An image that is not stretched horizontally and is aligned left
                                // or right sits beside the text and takes width from it. Example:
                                // 112 minus image 16 minus padding 4 gives 92.
                                switch (args.ImageSettings.Stretch)
                                {
                                    case ImageStretch.Vertical:
                                    case ImageStretch.None:
                                        switch (args.ImageSettings.Alignment)
                                        {
                                            case ContentAlignment.TopLeft:
                                            case ContentAlignment.TopRight:
                                            case ContentAlignment.MiddleLeft:
                                            case ContentAlignment.MiddleRight:
                                            case ContentAlignment.BottomLeft:
                                            case ContentAlignment.BottomRight:
                                                textWidth -= args.Image.Size.Width;
                                                textWidth -= args.ImageSettings.Padding.Horizontal;
                                                break;
                                        }
                                        break;
                                }
                            }
                            SizeF measure = graphics.MeasureString(this.Text, font, textWidth, stringFormat);
                            height = (int)Math.Ceiling((double)measure.Height);
                            height += args.TextSettings.Padding.Vertical;
                            // An image that is not stretched vertically and is aligned top or
                            // bottom sits above or below the text, so its height and vertical
                            // padding are added.
                            if (args.Image != null)
                            {
                                switch (args.ImageSettings.Stretch)
                                {
                                    case ImageStretch.Horizontal:
                                    case ImageStretch.None:
                                        switch (args.ImageSettings.Alignment)
                                        {
                                            case ContentAlignment.TopLeft:
                                            case ContentAlignment.TopCenter:
                                            case ContentAlignment.TopRight:
                                            case ContentAlignment.BottomLeft:
                                            case ContentAlignment.BottomCenter:
                                            case ContentAlignment.BottomRight:
                                                height += args.Image.Size.Height;
                                                height += args.ImageSettings.Padding.Vertical;
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                        finally
                        {
                            if (stringFormat != null)
                                stringFormat.Dispose();
                        }
                        // Clamped to the default row height; the image check below can raise the
                        // result further.
                        height = Math.Max(height, Preferences.Grid.RowDefaultHeight);
                        if (args.Image != null)
                        {
                            height = Math.Max(height, args._imageMeasuredWidth + args.ImageSettings.Padding.Vertical);
                        }
                    }
                }
                return height;
            }
        }

        public bool Editable
        {
            // True only when there is a data field, column and grid, the grid's internal editing
            // is enabled, and no node is being hot-inspected. The editor lookup must also find an
            // editor and report the cell as available.
            get
            {
                bool editable = false;
                IDataField field = DataField;
                Grid grid = _row != null ? _row.Grid : null;
                if (field != null && _column != null && grid != null && grid.impl.internalEditEnabled && grid.impl.HotInspectedNode == null)
                {
                    bool cellAvailable;
                    UITypeEditor editor = Helper.GetEditor(this, out cellAvailable);
                    if (editor != null)
                    {
                        editable = cellAvailable;
                    }
                    else
                    {
                        editable = false;
                    }
                }
                return editable;
            }
        }

        public UITypeEditor Editor
        {
            // The editor comes from Helper.GetEditor; its availability flag is discarded here, and
            // Editable is the member that uses it.
            get
            {
                bool cellAvailable;
                return Helper.GetEditor(this, out cellAvailable);
            }
        }

        /// <summary>
        /// Two cells are equal when both sides have the same combination of present row and column
        /// and those parts share node and column keys. Two cells with neither row nor column are
        /// equal, and a mix of present and absent parts never is.
        /// </summary>
        public override bool Equals(object obj)
        {
            Cell cell = obj as Cell;
            if (cell != null)
            {
                if (_row != null && cell._row != null && _column != null && cell._column != null)
                {
                    return Equals(_row.node._key, cell._row.node._key) && Equals(_column.impl._key, cell._column.impl._key);
                }
                else if (_row != null && cell._row != null && _column == null && cell._column == null)
                {
                    return Equals(_row.node._key, cell._row.node._key);
                }
                else if (_row == null && cell._row == null && _column != null && cell._column != null)
                {
                    return Equals(_column.impl._key, cell._column.impl._key);
                }
                else if (_row == null && cell._row == null && _column == null && cell._column == null)
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the column key hash with the node key hash (multiplier 397), using 0 for a
            // missing part, so it stays consistent with Equals.
            int code = _column != null ? _column.impl._key.GetHashCode() : 0;
            code = (code * 397) ^ (_row != null && _row.node != null ? _row.node._key.GetHashCode() : 0);
            return code;
        }

        /// <summary>
        /// Recomputes the rectangles only when the header or layout version changed. It starts from
        /// the row's bounds and narrows them to the column's X vector, offset by the node's
        /// hierarchical indent. A missing column instead yields the area right of the last visible
        /// column. Nothing happens without a row or layout.
        /// </summary>
        private void RebuildBounds()
        {
            Header header = _row != null ? _row.Header : null;
            int headerVersion = header != null ? header.impl.Version : -1;
            if (_row != null && _row.layout != null)
            {
                if (_headerVersion != headerVersion || _layoutVersion != _row.layout.Version)
                {
                    _headerVersion = headerVersion;
                    _layoutVersion = _row.layout.Version;
                    _visibleBounds = _row.Bounds;
                    _virtualBounds = _visibleBounds;
                    // An empty row rectangle skips column placement, leaving both bounds empty so
                    // Invalidate does nothing.
                    if (!Rectangle.Empty.Equals(_visibleBounds))
                    {
                        int indent = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                        if (header != null && _column != null)
                        {
                            Header.Impl.XVector visibleVector = header.impl.GetVisibleXVector(_column);
                            if (visibleVector != null)
                            {
                                // Example: indent 20, vector X 100 and width 80, row bounds X 20
                                // gives X 120 and width 80 - (20 - 20) = 80.
                                _visibleBounds = new Rectangle(indent + visibleVector.X, _visibleBounds.Y, visibleVector.Width - (_visibleBounds.X - indent), _visibleBounds.Height);
                            }
                            Header.Impl.XVector virtualVector = header.impl.GetVirtualXVector(_column);
                            if (virtualVector != null)
                            {
                                _virtualBounds = new Rectangle(indent + virtualVector.X, _virtualBounds.Y, virtualVector.Width - (_virtualBounds.X - indent), _virtualBounds.Height);
                            }
                        }
                        else
                        {
                            // Without a column, the cell spans from the right edge of the last
                            // visible column to the row's right edge. It is widened further by how
                            // much deeper the node's indent is than the header's.
                            int expand = 0;
                            if (header != null)
                            {
                                Header.VisibleColumnCollection visibleColumns = header.VisibleColumns;
                                Column visibleColumn = visibleColumns[visibleColumns.Count - 1];
                                if (visibleColumn != null)
                                {
                                    Header.Impl.XVector visibleColumnVector = header.impl.GetVisibleXVector(visibleColumn);
                                    if (visibleColumnVector != null)
                                    {
                                        indent += visibleColumnVector.X + visibleColumnVector.Width;
                                    }
                                }

                                int maxNodeLevel = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                                int maxHeaderLevel = PaintHelper.HierarchicalIndent(_row.Grid, header.Level);
                                if (maxNodeLevel > maxHeaderLevel)
                                {
                                    expand = maxNodeLevel - maxHeaderLevel;
                                }
                            }

                            // Example: indent 0, last column X 300 and width 50 gives start 350;
                            // row right 500 and expand 0 gives width 150. Negative widths are
                            // clamped to 0.
                            Rectangle bounds = new Rectangle(indent, _visibleBounds.Y, Math.Max(0, _visibleBounds.Right - indent + expand), _visibleBounds.Height);
                            _virtualBounds = bounds;
                            _visibleBounds = bounds;
                        }
                    }
                    // When the node is indented more than the header, the extra indent is taken
                    // back out of the rectangles. The first visible column is narrowed, and every
                    // other column is shifted left.
                    if (header != null)
                    {
                        int nodeLevel = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                        int headerLevel = PaintHelper.HierarchicalIndent(_row.Grid, header.Level);
                        if (headerLevel < nodeLevel)
                        {
                            if (_virtualBounds.Width > 0 || _visibleBounds.Width > 0)
                            {
                                if (_column != null && _column.VisibleIndex == 0)
                                {
                                    // Example: node indent 40, header indent 20 gives a difference
                                    // of 20. Column 0 of width 100 becomes 80, while a later
                                    // column at X 300 moves to 280.
                                    _visibleBounds.Width -= nodeLevel - headerLevel;
                                    _virtualBounds.Width -= nodeLevel - headerLevel;
                                    return;
                                }
                                _visibleBounds.X -= nodeLevel - headerLevel;
                                _virtualBounds.X -= nodeLevel - headerLevel;
                            }
                        }
                    }
                }
            }
        }

        public void Update()
        {
            // Pushes the current data field to the row node's Update; nothing happens when the
            // row, column or field is missing.
            if (_row != null && _column != null)
            {
                IDataField field = DataField;
                if (field != null)
                {
                    _row.node.Update(field, false);
                }
            }
        }

        public void Invalidate()
        {
            // Calls Win32 InvalidateRect on the grid handle with bErase false, limited to the
            // visible bounds. It does nothing for empty bounds, a missing grid or a disposed grid.
            Rectangle bounds = VisibleBounds;
            if ((!Rectangle.Empty.Equals(bounds)) && _row != null && _row.node.PrivateContext != null && _row.node.PrivateContext.Grid != null && !_row.Grid.IsDisposed)
            {
                SafeNativeMethods.RECT rect = new SafeNativeMethods.RECT(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                SafeNativeMethods.InvalidateRect(_row.Grid.Handle, ref rect, false);
            }
        }

        /// <summary>
        /// Ensures that this cell visible in visible part of grid
        /// </summary>
        public void EnsureVisible()
        {
            // Row and column are each asked to EnsureVisible separately, so a cell with only one
            // part present acts on that part alone.
            if (_row != null)
            {
                _row.EnsureVisible();
            }
            if (_column != null)
            {
                _column.EnsureVisible();
            }
        }

        public void Edit()
        {
            // Starts editing at the current mouse position converted to grid client coordinates,
            // with StartEditReason.Undefined.
            Grid grid = _row != null ? _row.Grid : null;
            if (grid != null && !grid.IsDisposed)
            {
                this.Edit(StartEditReason.Undefined, grid.PointToClient(Cursor.Position));
            }
        }

        public void Edit(StartEditReason reason, Point point)
        {
            // A tooltip message is cleared first when the grid's cell message image feature is
            // enabled.
            if (_row != null && _row.Grid != null && _row.Grid.impl._tooltips != null && _row.Grid.Tooltips.CellMessageImageEnabled)
            {
                TooltipMessage = null;
            }
            Grid grid = _row != null ? _row.Grid : null;
            bool available = grid != null && !grid.IsDisposed && _column != null;
            // Editing begins only if the grid is alive, in-place editing is enabled, internal
            // editing is enabled, and the cell has an editor.
            if (available && grid.EditInPlace.Enabled && grid.impl.internalEditEnabled)
            {
                UITypeEditor editor = this.Editor;
                if (editor != null)
                {
                    EnsureVisible();
                    // Pending window messages are processed ten times, so effects queued by
                    // EnsureVisible can be handled before the begin-edit event fires.
                    for (int counter = 0; counter < 10; counter++)
                    {
                        Application.DoEvents();
                    }
                    grid.impl.FireCellBeginEdit(this, reason, editor, point);
                }
            }
        }

        /// <summary>
        /// Causes cell to be highlighted
        /// </summary>
        /// <param name="interval">Amount of time to draw highlight effect</param>
        /// <param name="color">Color to draw highlight effect</param>
        public void Highlight(TimeSpan interval, Color color)
        {
            Grid grid = _row != null ? _row.Grid : null;
            if (grid != null)
            {
                // The highlight is stored and timed by the grid; without a grid, the call does
                // nothing.
                grid.impl.UpdateHighlight(this, interval, color);
            }
        }

        /// <summary>
        /// Returns amount of time that remains to hightlight
        /// </summary>
        public TimeSpan RemainingHighlightTime
        {
            get
            {
                Grid grid = _row != null ? _row.Grid : null;
                TimeSpan value = TimeSpan.Zero;
                if (grid != null)
                {
                    value = grid.impl.RemainingHighlight(this);
                }
                return value;
            }
        }

        /// <summary>
        /// Gets color used to draw highlight effect
        /// </summary>
        public Color HighlightColor
        {
            get
            {
                // Empty unless time remains, a grid and column exist, and highlighting is enabled.
                // With fading, alpha is scaled by remaining over total time. Example: 250 of 1000
                // ms and alpha 255 gives 0.25 × 255 = 63.75, truncated to 63.
                Color color = Color.Empty;
                TimeSpan remaining = RemainingHighlightTime;
                Grid grid = _row != null ? _row.Grid : null;
                if ((remaining.TotalMilliseconds > 0) && grid != null && _column != null)
                {
                    if (grid.Highlighting.Enabled)
                    {
                        color = grid.impl.GetHighlightColor(KeyBuilder.GetCellKey(_row.node, _column.impl._key));
                        if (grid.Highlighting.Fading && !color.IsEmpty)
                        {
                            TimeSpan totalHighlight = grid.impl.TotalHighlightInterval(this);
                            // The factor falls back to 1 when the total is zero or the remaining
                            // time exceeds it, so no division by zero occurs and alpha is never
                            // raised.
                            double koef = (totalHighlight.TotalMilliseconds > 0) && (remaining.TotalMilliseconds <= totalHighlight.TotalMilliseconds) ? remaining.TotalMilliseconds / totalHighlight.TotalMilliseconds : 1;
                            koef = Math.Max(0, koef);
                            Byte alpha = (Byte)(koef * color.A);
                            color = Color.FromArgb(alpha, color);
                        }
                    }
                }
                return color;
            }
        }

        /// <summary>
        /// Gets next editable cell
        /// </summary>
        public Cell NextEditableCell
        {
            get
            {
                // Scans forward in visible order, starting after the current column in the current
                // row and then from column 0 in each later row. It takes the first editable cell
                // whose editor is not a non-navigable UITypeEditorEx. Returns null when none is
                // found or the row is hidden.
                Cell nextEditableCell = null;
                if (_row != null && _column != null && _row.Visible)
                {
                    int columnIndex = _column.VisibleIndex;
                    int rowIndex = _row.VisibleIndex;
                    for (int rowCounter = rowIndex; (rowCounter < _row.Grid.Rows.Count) && (nextEditableCell == null); rowCounter++)
                    {
                        Row row = _row.Grid.Rows[rowCounter];
                        // Stops at the boundary between ordinary rows and the add-data row, in
                        // either direction.
                        if (_row.node.IsAddDataRowIndirectly != row.node.IsAddDataRowIndirectly)
                        {
                            //do not jump to add click row
                            break;
                        }
                        for (int columnCounter = columnIndex + 1; (columnCounter < _column.Header.VisibleColumns.Count) && (nextEditableCell == null); columnCounter++)
                        {
                            Cell cell = row[columnCounter];
                            UITypeEditorEx identifiableEditor = cell.Editor as UITypeEditorEx;
                            if (cell.Editable)
                            {
                                if (identifiableEditor == null || identifiableEditor.Navigable)
                                {
                                    nextEditableCell = cell;
                                }
                            }
                        }
                        // Later rows start at index 0 because the inner loop begins at columnIndex
                        // + 1.
                        columnIndex = -1;
                    }
                }
                return nextEditableCell;
            }
        }

        /// <summary>
        /// Gets prev editable cell
        /// </summary>
        public Cell PrevEditableCell
        {
            get
            {
                // Mirror of NextEditableCell: scans backward from before the current column in the
                // current row, then each earlier row from its last column, with the same boundary
                // and Navigable rules.
                Cell prevEditableCell = null;
                if (_row != null && _column != null && _row.Visible)
                {
                    int columnIndex = _column.VisibleIndex;
                    int rowIndex = _row.VisibleIndex;
                    for (int rowCounter = rowIndex; (rowCounter >= 0) && (prevEditableCell == null); rowCounter--)
                    {
                        Row row = _row.Grid.Rows[rowCounter];
                        if (_row.node.IsAddDataRowIndirectly != row.node.IsAddDataRowIndirectly)
                        {
                            //do not jump to add click row
                            break;
                        }
                        for (int columnCounter = columnIndex - 1; (columnCounter >= 0) && (prevEditableCell == null); columnCounter--)
                        {
                            Cell cell = row[columnCounter];
                            UITypeEditorEx identifiableEditor = cell.Editor as UITypeEditorEx;
                            if (cell.Editable)
                            {
                                if (identifiableEditor == null || identifiableEditor.Navigable)
                                {
                                    prevEditableCell = cell;
                                }
                            }
                        }
                        // For earlier rows the scan restarts at the last column, index Count - 1.
                        columnIndex = _column.Header.VisibleColumns.Count;
                    }
                }
                return prevEditableCell;
            }
        }

        /// <summary>
        /// Gets or sets cell tooltip message value
        /// </summary>
        public string TooltipMessage
        {
            get
            {
                // Uses the row node's own Dispatcher rather than DispatcherProvider, and returns
                // null for a cell without a row.
                string message = null;
                if (_row != null)
                {
                    if (_row.node.Dispatcher.SynchronizationRequired)
                    {
                        Node.GetTooltipMessageTask task = new Node.GetTooltipMessageTask(this);
                        _row.node.Dispatcher.SyncDispatch(task);
                        message = task.TooltipMessage;
                    }
                    else
                    {
                        message = Node.GetTooltipMessageTask.Execute(this);
                    }
                }
                return message;
            }
            set
            {
                // Same routing as the getter; assignments on a cell without a row are ignored.
                if (_row != null)
                {
                    if (_row.node.Dispatcher.SynchronizationRequired)
                    {
                        Node.SetTooltipMessageTask task = new Node.SetTooltipMessageTask(this, value);
                        _row.node.Dispatcher.SyncDispatch(task);
                    }
                    else
                    {
                        Node.SetTooltipMessageTask.Execute(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Shows tooltip for specified cell
        /// </summary>
        /// <param name="message">Tooltip message</param>
        /// <param name="duration">Tooltip duration</param>
        public void ShowTooltip(string message, TimeSpan duration)
        {
            if (_row != null && _row.Grid != null)
            {
                _row.Grid.Tooltips.ShowTooltip(this, message, duration);
            }
        }

        internal ValidateCellEventArgs ValidationContext
        {
            // Holds the outcome of the last ValidateCell raised by a write. It is replaced by a
            // copy carrying the exception when the write fails.
            get { return _validationContext; }
        }

        internal void ClearValidationContext()
        {
            // Must be called before a later write to the editing cell raises ValidateCell again.
            _validationContext = null;
        }

        /// <summary>
        /// Task wrapper used when the read must pass through a dispatcher. The static Execute is
        /// the actual read and is also called directly.
        /// </summary>
        private sealed class GetCellValue : ITask
        {
            private readonly Cell _cell;

            private object _value;

            public GetCellValue(Cell cell)
            {
                _cell = cell;
            }

            public object Value { get { return _value; } }
            
            public void Execute()
            {
                _value = Execute(_cell);
            }

            public static object Execute(Cell cell)
            {
                IDataField field = cell.DataField;
                if (field == null)
                {
                    return null;
                }
                return field.Value;
            }
        }

        /// <summary>
        /// Task wrapper for writing Value. The static Execute does the work, including validation,
        /// and is also called directly.
        /// </summary>
        private sealed class SetCellValue : ITask
        {
            private readonly Cell _cell;

            private readonly object _value;

            public SetCellValue(Cell cell, object value)
            {
                _cell = cell;
                _value = value;
            }

            public void Execute()
            {
                Execute(_cell, _value);
            }

            public static void Execute(Cell cell, object value)
            {
                // Read-only or missing fields are skipped silently.
                IDataField field = cell.DataField;
                if (field != null && !field.Readonly)
                {
                    try
                    {
                        Grid grid = cell.Column != null && cell.Column.Header != null ? cell.Column.Header.Grid : null;
                        Cell editingCell = grid != null ? cell.Column.Header.Grid.EditInPlace.EditingCell : null;
                        // Validation fires only for the cell currently being edited in place, and
                        // only once per context. With an existing context, its earlier Action
                        // decides whether the value is applied.
                        if (grid != null && editingCell != null && Equals(editingCell, cell) && cell.ValidationContext == null)
                        {
                            cell._validationContext = new ValidateCellEventArgs(grid, cell, null, value, null);
                            grid.impl.FireValidateCell(cell.ValidationContext);
                        }

                        if (cell.ValidationContext == null || Equals(ValidateCellAction.ApplyValue, cell.ValidationContext.Action))
                        {
                            field.Value = value;
                        }
                        // Repainting and the node update run even when validation declined to
                        // apply the value.
                        cell.Invalidate();
                        cell.Update();
                    }
                    catch (Exception ex)
                    {
                        // With a validation context present, the exception is stored in a new
                        // context instead of propagating. Without one, it is rethrown to the
                        // caller.
                        if (cell.ValidationContext != null)
                        {
                            cell._validationContext = new ValidateCellEventArgs(cell.ValidationContext, ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        private sealed class SetCellText : ITask
        {
            private readonly Cell _cell;

            private readonly string _text;

            public SetCellText(Cell cell, string text)
            {
                _cell = cell;
                _text =text;
            }

            public void Execute()
            {
                Execute(_cell, _text);
            }

            /// <summary>
            /// Same validation flow as SetCellValue.Execute, but the text is parsed into the field
            /// through the column, field or generic format. No invalidate or update follows.
            /// </summary>
            public static void Execute(Cell cell, string text)
            {
                IDataField field = cell.DataField;
                if (field != null)
                {
                    IFormat format = cell._column != null ? cell._column.Format : null;
                    format = format ?? field.Format;
                    format = format ?? GenericFormat;
                    try
                    {
                        Grid grid = cell.Column != null && cell.Column.Header != null ? cell.Column.Header.Grid : null;
                        Cell editingCell = grid != null ? cell.Column.Header.Grid.EditInPlace.EditingCell : null;
                        if (grid != null && editingCell != null && Equals(editingCell, cell) && cell.ValidationContext == null)
                        {
                            cell._validationContext = new ValidateCellEventArgs(grid, cell, null, text, null);
                            grid.impl.FireValidateCell(cell.ValidationContext);
                        }

                        if (cell.ValidationContext == null || Equals(ValidateCellAction.ApplyValue, cell.ValidationContext.Action))
                        {
                            // Text the format cannot parse is ignored without an error.
                            if (format.CanParse(text, field))
                            {
                                format.Parse(text, field);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (cell.ValidationContext != null)
                        {
                            // As with values, a parse failure during validation is stored in the
                            // context; otherwise it propagates.
                            cell._validationContext = new ValidateCellEventArgs(cell.ValidationContext, ex);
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
}
