/*
 * Exposes one grid cell as a view over a row and a column, and keeps almost no state of its own.
 * Per-cell images, formats and appearance sit in grid-owned stores keyed by
 * KeyBuilder.GetCellKey(row node, column key). Reads and writes of value, text and tooltip go
 * through the row node's dispatcher: when synchronization is required, a small task object runs
 * synchronously there; otherwise the same static Execute runs inline. Bounds are cached and
 * rebuilt lazily when the row's header version or layout version changes. Value and text writes
 * made while the cell is being edited fire ValidateCell once and keep the result in the validation
 * context until it is cleared.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Formats;
using Cysavan.Net.Threading;
using StringFormat = System.Drawing.StringFormat;


namespace Cysavan.Net.Ui {
    /// <summary>
    /// In computer programming, a cell refers to an element in a grid collection.
    /// </summary>
    public class Cell {
        /// <summary>
        /// May be null: the bounds-only constructor and the Equals/GetHashCode branches all allow a
        /// cell with no column, or no row, or neither.
        /// </summary>
        internal readonly Column _column;
        internal readonly Row _row;

        /// <summary>
        /// Shared last-resort format used by the Text getter and SetCellText when neither the cell,
        /// the column nor the field supplies one.
        /// </summary>
        private static readonly GenericFormat GenericFormat = new GenericFormat();

        /// <summary>
        /// Gets the appearance.
        /// </summary>
        /// <value>The appearance.</value>
        public Appearance Appearance {
            // Builds a new VirtualAppearance on every read, keyed by the cell key and layered over
            // the grid-wide cell appearance and the row appearance. Returns null when the cell has
            // no column or is not attached to a grid.
            get {
                var grid = _row?.node.PrivateContext?.Grid;
                if (_column != null && grid != null && _row.node != null) {
                    // The listener reaches the grid through the captured node when a change fires,
                    // not when the appearance is created. The grid can be gone or disposed by
                    // then, which the null and IsDisposed checks below cover before the change
                    // event is raised.
                    var nodeClosure = _row.node;
                    return new VirtualAppearance(KeyBuilder.GetCellKey(_row.node, _column.impl._key),
                        grid._impl.CellAppearance, _row.Appearance,
                        new VirtualAppearance.ChangedListener(() => {
                            Invalidate();
                            var g = nodeClosure.PrivateContext?.Grid;
                            if (g != null && !g.IsDisposed) {
                                g._impl.FireCellAppearanceChanged(this);
                            }
                        }));
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the bounds for displayed area.
        /// </summary>
        public Rectangle VisibleBounds {
            // Reading either bounds property first calls RebuildBounds, which recomputes only when
            // a version counter moved, so repeated reads are cheap.
            get {
                RebuildBounds();
                return _visibleBounds;
            }
        }

        /// <summary>
        /// Gets the bounds for data area.
        /// </summary>
        public Rectangle VirtualBounds {
            get {
                RebuildBounds();
                return _virtualBounds;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value {
            // Uses the node's own dispatcher when it has one, else the global one. When a
            // marshalled call is needed, the task runs synchronously and its Value is read only
            // after SyncDispatch returns. The result is null when the cell has no data field.
            get {
                var dispatcher = _row.node.Dispatcher;
                dispatcher = dispatcher ?? DispatcherProvider.Dispatcher;
                if (dispatcher.SynchronizationRequired) {
                    var task = new GetCellValue(this);
                    dispatcher.SyncDispatch(task);
                    return task.Value;
                }
                return GetCellValue.Execute(this);
            }
            // Same dispatch pattern as the getter. SetCellValue ignores the write when there is no
            // data field or the field is read-only.
            set {
                var dispatcher = _row.node.Dispatcher;
                dispatcher = dispatcher ?? DispatcherProvider.Dispatcher;
                if (dispatcher.SynchronizationRequired) {
                    var task = new SetCellValue(this, value);
                    dispatcher.SyncDispatch(task);
                    return;
                }
                SetCellValue.Execute(this, value);
            }
        }

        /// <summary>
        /// Gets or sets cell text.
        /// </summary>
        public string Text {
            // Format precedence is cell, column, field, then the shared generic one. The Format
            // getter already falls back to the column format, so the column step here only matters
            // when that getter returned null, for example when the row is not attached to a grid.
            get {
                var field = DataField;
                if (field != null) {
                    var result = Format;
                    result = result ?? _column?.Format;
                    result = result ?? field.Format;
                    result = result ?? GenericFormat;
                    return result.Format(field);
                }
                // Without a data field, only a column format can produce text. It receives an
                // UnboundField built from the column Id and the row's data accessor; with no such
                // format the text is null.
                if (_column != null && _column.Format != null) {
                    return _column.Format.Format(new UnboundField(_column.Id, _row.DataAccessor));
                }
                return null;
            }
            // Writes are marshalled like Value writes; SetCellText parses the string into the
            // field through a format.
            set {
                var dispatcher = _row.node.Dispatcher;
                dispatcher = dispatcher ?? DispatcherProvider.Dispatcher;
                if (dispatcher.SynchronizationRequired) {
                    var task = new SetCellText(this, value);
                    dispatcher.SyncDispatch(task);
                    return;
                }
                SetCellText.Execute(this, value);
            }
        }

        /// <summary>
        /// Gets or sets an image to be displayed for the cell.
        /// </summary>
        public Image Image {
            // A per-cell image stored under the cell key wins; otherwise the column's CellImage is
            // shown. Returns null when there is no column or grid.
            get {
                var grid = _row?.node.PrivateContext?.Grid;
                if (_column != null && grid != null) {
                    Image image;
                    var key = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    if (grid._impl.Cells.CellImages.GetValue(key, out image)) {
                        return image;
                    }
                    return _column.CellImage;
                }
                return null;
            }
            // The old value is the effective image, which may be the column default, and the
            // comparison is by reference. The store write, the CellImageChanged event and the
            // repaint happen only when the new image differs.
            set {
                var grid = _row?.node.PrivateContext?.Grid;
                if (_column != null && grid != null) {
                    var key = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    var old = Image;
                    if (old != value) {
                        grid._impl.Cells.CellImages.SetValue(key, value);
                        grid._impl.FireCellImageChanged(this);
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the row.
        /// </summary>
        /// <value>The row.</value>
        public Row Row {
            get { return _row; }
        }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>The column.</value>
        public Column Column {
            get { return _column; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Cell"/> is focused.
        /// </summary>
        /// <value><c>true</c> if focused; otherwise, <c>false</c>.</value>
        public bool Focused {
            // True only in FocusMode.Cell when both the row and the column are focused; in any
            // other focus mode the getter reports false even if the row is focused.
            get {
                var result = false;
                var grid = _row?.node.PrivateContext?.Grid;
                if (_row != null && _column != null && grid != null &&
                    FocusMode.Cell.Equals(grid.FocusSettings.Mode)) {
                    result = _row.Focused && _column.Focused;
                }
                return result;
            }
            // Does nothing unless both row and column are visible and a grid exists. Cell mode
            // moves focus on both row and column, Row mode only on the row, and other modes ignore
            // the write.
            set {
                Grid grid = _row?.node.PrivateContext?.Grid;
                if (_row != null && _row.Visible && _column != null && _column.Visible && grid != null) {
                    if (FocusMode.Cell.Equals(grid.FocusSettings.Mode)) {
                        _row.Focused = value;
                        _column.Focused = value;
                    }
                    if (FocusMode.Row.Equals(grid.FocusSettings.Mode)) {
                        _row.Focused = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a cell format.
        /// </summary>
        /// <value>The format.</value>
        public IFormat Format {
            // Same lookup as Image: a per-cell format stored under the cell key, else the column
            // format, else null when unattached.
            get {
                var grid = _row?.node.PrivateContext?.Grid;
                if (_column != null && grid != null) {
                    IFormat format;
                    var key = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    if (grid._impl.Cells.CellFormats.GetValue(key, out format)) {
                        return format;
                    }
                    return _column.Format;
                }
                return null;
            }
            // Compares against the effective format and fires CellFormatChanged only when the
            // reference differs.
            set {
                var grid = _row?.node.PrivateContext?.Grid;
                if (_column != null && grid != null) {
                    var key = KeyBuilder.GetCellKey(_row.node, _column.impl._key);
                    var old = Format;
                    if (old != value) {
                        grid._impl.Cells.CellFormats.SetValue(key, value);
                        grid._impl.FireCellFormatChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets IDataField object that represents current cell data source.
        /// </summary>
        public IDataField DataField {
            // The accessor is indexed by column Id when it supports identifiers, otherwise by
            // column position. The result is null when the row has no accessor or the cell has no
            // column.
            get {
                var accessor = _row != null ? _row.node.DataAccessor : null;
                IDataField field = null;
                if (accessor != null && _column != null) {
                    if (accessor.SupportsIdentifiers) {
                        field = accessor[_column.Id];
                    } else {
                        field = accessor[_column.Index];
                    }
                }

                return field;
            }
        }

        /// <summary>
        /// Gets cell optimal width.
        /// </summary>
        public int OptimalWidth {
            // Returns 0 for group rows and for cells without a row or column. Builds the same
            // arguments a paint call would use and lets the grid measure them, then adds image,
            // editor paint-value, text and text padding widths. The MeasureCellWidth event gets
            // the final say. Example: image 16 + padding 4 = 20, editor swatch 20, text 53.2
            // rounded to 54 + padding 6 = 60, giving a total of 100 unless a handler changes
            // TotalWidth.
            get {
                var result = 0;
                if (_column != null && _row != null && !_row.IsGroup) {
                    using (var g = _row.Grid.CreateGraphics()) {
                        var paint = new PaintCellEventArgs(_row.Grid, this, Text, _column.Appearance.CellFont,
                            _column.Appearance.CellTextSettings,
                            _column.Appearance.CellTextAlignment ?? ContentAlignment.MiddleCenter, Image,
                            _column.Appearance.CellImageSettings, new ProxyAppearance(Appearance),
                            PaintPart.All, VisibleBounds, _row.Grid.Render, g, true, HighlightColor, HighlightForeColor);
                        // paint._imageMeasuredWidth, Font and settings are read only after this
                        // measure pass, so anything it sets on the arguments is reflected in the
                        // width.
                        _row.Grid._impl.MeasureCellAsPaintCall(paint);

                        var imageWidth = 0;
                        if (paint.Image != null) {
                            imageWidth = paint._imageMeasuredWidth + paint.ImageSettings.Padding.Horizontal;
                            result += imageWidth;
                        }
                        var editor = Editor;
                        var paintValueWidth = 0;
                        // Editors that paint a value preview reserve the fixed
                        // EditorPaintValueSize width from preferences.
                        if (editor != null && editor.GetPaintValueSupported()) {
                            paintValueWidth = Preferences.Grid.EditorPaintValueSize.Width;
                            result += paintValueWidth;
                        }

                        Font font = paint.Font;
                        font = font ?? paint.Render.DefaultFont;

                        var textWidth = 0;
                        // NoWrap keeps the text on one line so the measured width is its natural
                        // single-line width; alignment and direction flags mirror the paint path.
                        using (var format = new StringFormat()) {
                            format.Alignment =
                                PaintHelper.ContentToStringAlignment(paint.TextAlignment, _row.Grid._impl.IsRightToLeft);
                            format.LineAlignment = PaintHelper.ContentToStringLineAlignment(paint.TextAlignment);
                            format.FormatFlags =
                                (paint.TextSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
                                (paint.TextSettings.VerticalOrientation
                                    ? StringFormatFlags.DirectionVertical
                                    : 0) | StringFormatFlags.NoWrap;
                            format.Trimming = paint.TextSettings.Trimming;

                            // The grid width is passed as the layout width, and the width is
                            // rounded up so the integer never falls below the measured width.
                            var size = g.MeasureString(paint.Text, font, _row.Grid.Width, format);
                            textWidth = (int) Math.Ceiling(size.Width);
                            result += textWidth;
                        }


                        // Padding is added both to textWidth, which the event receives, and to the
                        // running total, so the event's text part already includes padding.
                        textWidth += paint.TextSettings.Padding.Horizontal;
                        result += paint.TextSettings.Padding.Horizontal;

                        if (_row.Grid != null) {
                            var args = new MeasureCellWidthEventArgs(_row.Grid, this, paintValueWidth, imageWidth,
                                textWidth);
                            // A handler may replace TotalWidth; whatever it leaves becomes the
                            // result.
                            _row.Grid._impl.FireMeasureCellWidth(args);
                            result = args.TotalWidth;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets cell optimal height.
        /// </summary>
        public int OptimalHeight {
            // Starts from RowDefaultHeight, so a cell without row or column reports that default.
            // Otherwise it measures text height at the width actually available for text, wrapping
            // only when TextSettings.Wrapping is set. It then adds text padding and any image
            // placed above or below, and never returns less than the default row height.
            get {
                var result = Preferences.Grid.RowDefaultHeight;
                if (_column != null && _row != null) {
                    using (var g = _row.Grid.CreateGraphics()) {
                        var paint = new PaintCellEventArgs(_row.Grid, this, Text, _column.Appearance.CellFont,
                            _column.Appearance.CellTextSettings,
                            _column.Appearance.CellTextAlignment ?? ContentAlignment.MiddleCenter, Image,
                            _column.Appearance.CellImageSettings, new ProxyAppearance(Appearance),
                            PaintPart.All, VisibleBounds, _row.Grid.Render, g, true, HighlightColor, HighlightForeColor);
                        _row.Grid._impl.MeasureCellAsPaintCall(paint);
                        Font font = paint.Font;
                        font = font ?? paint.Render.DefaultFont;
                        using (var format = new StringFormat()) {
                            format.Alignment =
                                PaintHelper.ContentToStringAlignment(paint.TextAlignment, _row.Grid._impl.IsRightToLeft);
                            format.LineAlignment = PaintHelper.ContentToStringLineAlignment(paint.TextAlignment);
                            format.FormatFlags =
                                (paint.TextSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
                                (paint.TextSettings.VerticalOrientation
                                    ? StringFormatFlags.DirectionVertical
                                    : 0) | (paint.TextSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);

                            // Empty virtual bounds, such as for a row with no layout, fall back to
                            // the column width.
                            var width = _virtualBounds.Width;
                            if (_virtualBounds.IsEmpty) {
                                width = _column.Width;
                            }
                            var textWidth = width - paint.TextSettings.Padding.Horizontal;
                            // An image beside the text (left or right alignments) takes horizontal
                            // room when it is not stretched horizontally. Example: width 120, text
                            // padding 8, image 16, image padding 4 leaves 92 for text.
                            if (paint.Image != null &&
                                (paint.ImageSettings.Stretch == ImageStretch.NotSet ||
                                 paint.ImageSettings.Stretch == ImageStretch.Vertical)) {
                                switch (paint.ImageSettings.Alignment) {
                                    case ContentAlignment.TopLeft:
                                    case ContentAlignment.TopRight:
                                    case ContentAlignment.MiddleLeft:
                                    case ContentAlignment.MiddleRight:
                                    case ContentAlignment.BottomLeft:
                                    case ContentAlignment.BottomRight:
                                        textWidth -= paint.Image.Size.Width;
                                        textWidth -= paint.ImageSettings.Padding.Horizontal;
                                        break;
                                }
                            }

                            result = (int) Math.Ceiling(g.MeasureString(Text, font, textWidth, format).Height);

                            result += paint.TextSettings.Padding.Vertical;

                            // An image above or below the text (top or bottom alignments) adds its
                            // height and vertical padding when it is not stretched vertically;
                            // middle alignments add nothing.
                            if (paint.Image != null &&
                                (paint.ImageSettings.Stretch == ImageStretch.NotSet ||
                                 paint.ImageSettings.Stretch == ImageStretch.Horizontal)) {
                                switch (paint.ImageSettings.Alignment) {
                                    case ContentAlignment.TopLeft:
                                    case ContentAlignment.TopCenter:
                                    case ContentAlignment.TopRight:
                                    case ContentAlignment.BottomLeft:
                                    case ContentAlignment.BottomCenter:
                                    case ContentAlignment.BottomRight:
                                        result += paint.Image.Size.Height;
                                        result += paint.ImageSettings.Padding.Vertical;
                                        break;
                                }
                            }
                        }

                        result = Math.Max(result, Preferences.Grid.RowDefaultHeight);

                        if (paint.Image != null) {
                            result = Math.Max(result, paint._imageMeasuredWidth + paint.ImageSettings.Padding.Vertical);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Cell"/> is editable.
        /// </summary>
        /// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
        public bool Editable {
            // Requires a data field, a grid with internal editing enabled and no HotInspectedNode.
            // Helper.GetEditor then supplies both the editor and an editability flag, and a
            // missing editor means not editable.
            get {
                var result = false;
                var field = DataField;
                var grid = _row?.Grid;
                if (field != null && _column != null && grid != null && grid._impl.internalEditEnabled &&
                    grid._impl.HotInspectedNode == null) {
                    bool isEditable;
                    var editor = Helper.GetEditor(this, out isEditable);
                    result = editor != null ? isEditable : false;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets editor for this cell.
        /// </summary>
        /// <value>The editor.</value>
        public UITypeEditor Editor {
            // Same lookup as Editable but discards the editability flag, so an editor can be
            // returned for a cell that is not editable.
            get {
                bool value;
                return Helper.GetEditor(this, out value);
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">Another object.</param>
        /// <returns>true if this instance is equal to another one.</returns>
        public override bool Equals(Object obj) {
            // Equality is by row node key and column key, not by reference, so separate Cell
            // instances for the same position are equal. Row and column must be present or absent
            // on both sides alike: a cell with a row but no column equals only another such cell,
            // and mixed combinations are never equal.
            var cell = obj as Cell;
            if (cell != null) {
                if (_row != null && cell._row != null && _column != null && cell._column != null) {
                    return Equals(_row.node._key, cell._row.node._key) && Equals(_column.impl._key, cell._column.impl._key);
                }
                if (_row != null && cell._row != null && _column == null && cell._column == null) {
                    return Equals(_row.node._key, cell._row.node._key);
                }
                if (_row == null && cell._row == null && _column != null && cell._column != null) {
                    return Equals(_column.impl._key, cell._column.impl._key);
                }
                if (_row == null && cell._row == null && _column == null && cell._column == null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode() {
            // Matches Equals by hashing the same two keys. unchecked lets the multiply wrap on
            // overflow. Example: column key hash 5 and row key hash 3 give 5*397 = 1985, and 1985
            // ^ 3 = 1986.
            unchecked {
                int hashCode = (_column != null ? _column.impl._key.GetHashCode() : 0);
                // A cell without a row contributes zero for the row part.
                hashCode = (hashCode*397) ^ (_row != null && _row.node != null ? _row.node._key.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Header and layout versions seen at the last bounds rebuild; constructors store version
        /// minus one so that the first bounds read recomputes.
        /// </summary>
        private int _headerVersion;
        private int _layoutVersion;
        /// <summary>
        /// Virtual bounds use the header's data-area X vector; visible bounds use its displayed X
        /// vector. Both are rebuilt together.
        /// </summary>
        private Rectangle _virtualBounds;
        private Rectangle _visibleBounds;

        /// <summary>
        /// Row-less cell with fixed bounds. RebuildBounds needs a row layout, so these bounds are
        /// never recomputed.
        /// </summary>
        internal Cell(Column column, Rectangle bounds) {
            _column = column;
            _virtualBounds = bounds;
            _visibleBounds = bounds;
            _layoutVersion = 0;
            _headerVersion = (column != null && column.Header != null) ? column.Header._impl.Version - 1 : -1;
        }

        /// <summary>
        /// With no row layout the layout version is -1, and RebuildBounds never runs, leaving both
        /// bounds empty.
        /// </summary>
        internal Cell(Row row, Column column) {
            _row = row;
            _column = column;
            _layoutVersion = row.layout != null ? row.layout.Version - 1 : -1;
            _headerVersion = (column != null && column.Header != null) ? column.Header._impl.Version - 1 : -1;
        }

        /// <summary>
        /// Recomputes only when the row header's version or the row layout's version differs from
        /// the cached ones, then caches the new versions. It starts from the row bounds and narrows
        /// them to the column's horizontal slice from the header, shifted by the hierarchical
        /// indent of the node's level.
        /// </summary>
        private void RebuildBounds() {
            var header = _row != null ? _row.Header : null;
            var currentHeaderVersion = header != null ? header._impl.Version : -1;
            if (_row != null && _row.layout != null) {
                if (_headerVersion != currentHeaderVersion || _layoutVersion != _row.layout.Version) {
                    _headerVersion = currentHeaderVersion;
                    _layoutVersion = _row.layout.Version;
                    _visibleBounds = _row.Bounds;
                    _virtualBounds = _visibleBounds;

                    // Reads IsRightToLeft only when the row has a grid; a grid-less row is treated
                    // as left-to-right.
                    var rightLeft = _row.Grid != null ? _row.Grid._impl.IsRightToLeft : false;
                    // Empty row bounds stay empty for both rectangles, apart from the level
                    // adjustment below.
                    if (!Rectangle.Empty.Equals(_visibleBounds)) {
                        var indent = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                        if (header != null && _column != null) {
                            // Left-to-right: the column's X is offset by the indent and the width
                            // shrinks by how far the row starts past the indent. Example: indent
                            // 20, row X 30, column X 100 width 80 gives X 120 and width 70.
                            var visibleX = header._impl.GetVisibleXVector(_column);
                            if (visibleX != null) {
                                if (!rightLeft) {
                                    _visibleBounds.Width = (visibleX.Width) - (_visibleBounds.X - indent);
                                    _visibleBounds.X = indent + visibleX.X;
                                }
                                else {
                                    // Right-to-left: the width is measured from the layout's right
                                    // edge instead. Example: layout right 500, row right 480 gives
                                    // diff 20; with indent 20, the width equals the column width
                                    // and X is the column X unchanged.
                                    var parentBounds = _row.layout.Bounds;
                                    var diff = parentBounds.Right - _visibleBounds.Right;
                                    _visibleBounds.Width = (visibleX.Width) - (diff - indent);
                                    _visibleBounds.X = visibleX.X;
                                }
                            }

                            var virtualX = header._impl.GetVirtualXVector(_column);
                            if (virtualX != null) {
                                if (!rightLeft) {
                                    _virtualBounds.Width = (virtualX.Width) - (_virtualBounds.X - indent);
                                    _virtualBounds.X = indent + virtualX.X;
                                }
                                else {
                                    var parentBounds = _row.layout.Bounds;
                                    var diff = parentBounds.Right - _virtualBounds.Right;
                                    _virtualBounds.Width = (virtualX.Width) - (diff - indent);
                                    _virtualBounds.X = virtualX.X;
                                }
                            }
                        }
                        else {
                            // With no column, or no header, the cell spans the rest of the row. In
                            // left-to-right layout it starts after the last visible column's right
                            // end, plus the indent.
                            var headerIndent = 0;
                            if (header != null) {
                                var columns = header.VisibleColumns;
                                var visibleColumn = columns[columns.Count - 1];
                                if (visibleColumn != null) {
                                    var vector = header._impl.GetVisibleXVector(visibleColumn);
                                    if (vector != null) {
                                        if (!rightLeft) {
                                            indent += vector.X + vector.Width;
                                        }
                                        else {
                                            indent += _visibleBounds.Right - vector.X;
                                        }
                                    }
                                }
                                // headerIndent is how much deeper the node sits than the header's
                                // level, and it is zero when the node is not deeper.
                                var nodeIndent = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                                var headerLevelIndent = PaintHelper.HierarchicalIndent(_row.Grid, header.Level);
                                if (nodeIndent > headerLevelIndent) {
                                    headerIndent = nodeIndent - headerLevelIndent;
                                }
                            }

                            if (!rightLeft) {
                                var r = new Rectangle(indent, _visibleBounds.Y,
                                    Math.Max(0, _visibleBounds.Right - indent + headerIndent), _visibleBounds.Height);
                                _virtualBounds = r;
                                _visibleBounds = r;
                            }
                            else {
                                headerIndent = header != null ? 0 : headerIndent;
                                var r = new Rectangle(0, _visibleBounds.Y,
                                    Math.Max(0, _row.layout.Bounds.Width - indent - headerIndent), _visibleBounds.Height);
                                _virtualBounds = r;
                                _visibleBounds = r;
                            }
                        }
                    }

                    // When the node is deeper than its header's level, the first visible column
                    // narrows by the difference and the method returns. Other columns in
                    // left-to-right layout shift left by it. Example: node indent 40, header
                    // indent 20 makes column 0 lose 20 width, while later columns move left 20.
                    if (header != null) {
                        var nodeIndent = PaintHelper.HierarchicalIndent(_row.Grid, _row.node.RealLevel);
                        var headerLeveIndent = PaintHelper.HierarchicalIndent(_row.Grid, header.Level);
                        if (headerLeveIndent < nodeIndent) {
                            if (_virtualBounds.Width > 0 || _visibleBounds.Width > 0) {
                                if ((_column != null && _column.VisibleIndex == 0)) {
                                    _visibleBounds.Width -= nodeIndent - headerLeveIndent;
                                    _virtualBounds.Width -= nodeIndent - headerLeveIndent;
                                    return;
                                }
                                else if (!rightLeft) {
                                    _visibleBounds.X -= nodeIndent - headerLeveIndent;
                                    _virtualBounds.X -= nodeIndent - headerLeveIndent;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the cell data.
        /// </summary>
        public void Update() {
            // Passes the cell's field to the node's Update with false; this does nothing without a
            // row, a column or a data field.
            if (_row != null && _column != null) {
                var field = DataField;
                if (field != null) {
                    _row.node.Update(field, false);
                }
            }
        }

        /// <summary>
        /// Invalidates the cell.
        /// </summary>
        public void Invalidate() {
            // A row with zero width or height cannot show the cell, so nothing is invalidated.
            if (_row != null) {
                var rowBounds = _row.Bounds;
                if (rowBounds.Height <= 0 || rowBounds.Width <= 0) {
                    return;
                }
            }
            // Reading VisibleBounds may rebuild the cached bounds first. InvalidateRect is called
            // with bErase false, so the background is not erased before repaint.
            var bounds = VisibleBounds;
            if (bounds.Width > 0 && bounds.Height > 0 && _row != null && _row.node.PrivateContext != null &&
                _row.node.PrivateContext.Grid != null && !_row.Grid.IsDisposed) {
                SafeNativeMethods.RECT r = new SafeNativeMethods.RECT(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                SafeNativeMethods.InvalidateRect(_row.Grid.Handle, ref r, false);
            }
        }

        /// <summary>
        /// Scrolls the view of cell area to make the cell visible.
        /// </summary>
        public void EnsureVisible() {
            // Scrolls the row into view first and then the column; either part is skipped when
            // absent.
            if (_row != null) {
                _row.EnsureVisible();
            }
            if (_column != null) {
                _column.EnsureVisible();
            }
        }

        /// <summary>
        /// Start editing within mouse cursor position within the cell.
        /// </summary>
        public void Edit() {
            // Edits at the current mouse position, converted to the grid's client coordinates.
            var grid = _row != null ? _row.Grid : null;
            if (grid != null && !grid.IsDisposed) {
                Edit(StartEditReason.Undefined, grid.PointToClient(Cursor.Position));
            }
        }

        /// <summary>
        /// Edits the cell at the specified point.
        /// </summary>
        /// <param name="reason">Editing start reason.</param>
        /// <param name="point">Point in client coordinates.</param>
        public void Edit(StartEditReason reason, Point point) {
            // Clears any cell tooltip message before editing when the cell message image is
            // enabled and the tooltip object already exists.
            if (_row != null && _row.Grid != null && _row.Grid._impl._tooltips != null &&
                _row.Grid.Tooltips.CellMessageImageEnabled) {
                TooltipMessage = null;
            }
            var grid = _row != null ? _row.Grid : null;
            var valid = grid != null && !grid.IsDisposed && _column != null;
            // Editing starts only when in-place editing and internal editing are both enabled and
            // an editor exists.
            if (valid && grid.EditInPlace.Enabled && grid._impl.internalEditEnabled) {
                var editor = Editor;
                if (editor != null) {
                    // The cell is scrolled into view, then MessageQueueHelper.ProcessModal runs
                    // for one millisecond, and only then does the begin-edit event fire; the order
                    // of these steps is kept.
                    EnsureVisible();
                    MessageQueueHelper.ProcessModal(TimeSpan.FromMilliseconds(1));
                    grid._impl.FireCellBeginEdit(this, reason, editor, point);
                }
            }
        }

        /// <summary>
        /// Highlights the cell for a specific interval.
        /// </summary>
        /// <param name="interval">Interval.</param>
        /// <param name="backColor">Background color.</param>
        public void Highlight(TimeSpan interval, Color backColor) {
            // The two-color overload passes Color.Empty as the fore color; both overloads do
            // nothing without a grid.
            var grid = _row != null ? _row.Grid : null;
            if (grid != null) {
                grid._impl.UpdateHighlight(this, interval, backColor, Color.Empty);
            }
        }

        /// <summary>
        /// Highlights the cell for a specific interval.
        /// </summary>
        /// <param name="interval">Interval.</param>
        /// <param name="backColor">Background color.</param>
        /// <param name="foreColor">Foreground (font) color.</param>
        public void Highlight(TimeSpan interval, Color backColor, Color foreColor) {
            var grid = _row != null ? _row.Grid : null;
            if (grid != null) {
                grid._impl.UpdateHighlight(this, interval, backColor, foreColor);
            }
        }

        /// <summary>
        /// Gets the reminaining highlight time.
        /// </summary>
        /// <value>The reminaining highlight time.</value>
        public TimeSpan RemainingHighlightTime {
            // Zero when there is no grid; otherwise the grid reports how much of this cell's
            // highlight is left.
            get {
                var grid = _row != null ? _row.Grid : null;
                var interval = TimeSpan.Zero;
                if (grid != null) {
                    interval = grid._impl.RemainingHighlight(this);
                }
                return interval;
            }
        }

        /// <summary>
        /// Gets the color of the highlight.
        /// </summary>
        /// <value>The color of the highlight.</value>
        public Color HighlightColor {
            // Empty unless a highlight is still running. With fading on, alpha scales by remaining
            // over total time. Example: alpha 200, total 1000 ms, remaining 250 ms gives 0.25*200
            // = 50. A zero total, or remaining above total, keeps the full alpha.
            get {
                var color = Color.Empty;
                var interval = RemainingHighlightTime;
                var grid = _row != null ? _row.Grid : null;
                if (interval.TotalMilliseconds > 0 && grid != null && _column != null) {
                    color = grid._impl.GetHighlightColor(KeyBuilder.GetCellKey(_row.node, _column.impl._key));
                    if (grid.Highlighting.Fading && color.A > 0) {
                        var total = grid._impl.TotalHighlightInterval(this);
                        var percentage = total.TotalMilliseconds > 0 && interval.TotalMilliseconds <= total.TotalMilliseconds
                            ? interval.TotalMilliseconds/total.TotalMilliseconds
                            : 1;
                        percentage = Math.Max(0, percentage);
                        var alpha = (byte) (percentage*color.A);
                        color = Color.FromArgb(alpha, color.R, color.G, color.B);
                    }
                }
                return color;
            }
        }

        /// <summary>
        /// Gets the color of the highlight for font.
        /// </summary>
        /// <value>The color of the highlight for font.</value>
        public Color HighlightForeColor {
            // Same fading rule as HighlightColor, applied to the fore color the grid stored for
            // this cell key.
            get {
                var color = Color.Empty;
                var interval = RemainingHighlightTime;
                var grid = _row != null ? _row.Grid : null;
                if (interval.TotalMilliseconds > 0 && grid != null && _column != null) {
                    color = grid._impl.GetHighlightForeColor(KeyBuilder.GetCellKey(_row.node, _column.impl._key));

                    if (grid.Highlighting.Fading && color.A > 0) {
                        var total = grid._impl.TotalHighlightInterval(this);
                        var percentage = total.TotalMilliseconds > 0 && interval.TotalMilliseconds <= total.TotalMilliseconds
                            ? interval.TotalMilliseconds/total.TotalMilliseconds
                            : 1;
                        percentage = Math.Max(0, percentage);
                        var alpha = (byte) (percentage*color.A);
                        color = Color.FromArgb(alpha, color.R, color.G, color.B);
                    }
                }
                return color;
            }
        }

        /// <summary>
        /// Gets the next editable cell.
        /// </summary>
        /// <value>The next editable cell.</value>
        public Cell NextEditableCell {
            // Scans forward from the column after the current one in the current visible row; each
            // following row is scanned from column 0. The scan stops at the first row whose
            // IsAddDataRowIndirectly differs from this row's, so it never crosses between that
            // kind of row and the others. Editable cells whose editor is a non-Navigable
            // UITypeEditorEx are skipped. The found cell, or null, goes through
            // FireNextEditableCell, which decides the final result.
            get {
                Cell result = null;
                if (_row != null && _column != null && _row.Visible) {
                    var visibleColumnIndex = _column.VisibleIndex;
                    var visibleRowIndex = _row.VisibleIndex;
                    for (var row = visibleRowIndex; row < _row.Grid.Rows.Count && result == null; ++row) {
                        var r = _row.Grid.Rows[row];
                        if (_row.node.IsAddDataRowIndirectly != r.node.IsAddDataRowIndirectly) {
                            break;
                        }
                        for (var column = visibleColumnIndex + 1;
                            column < _column.Header.VisibleColumns.Count && result == null;
                            ++column) {
                            var c = _column.Header.VisibleColumns[column];
                            var cell = r[c];
                            var uitee = cell.Editor as UITypeEditorEx;
                            if (cell.Editable) {
                                if (uitee == null || uitee.Navigable) {
                                    result = cell;
                                }
                            }
                        }
                        // -1 makes the inner loop start at column 0 for every row after the first.
                        visibleColumnIndex = -1;
                    }
                }
                var grid = _row != null ? _row.Grid : null;
                result = grid != null ? grid._impl.FireNextEditableCell(this, result) : result;
                return result;
            }
        }

        /// <summary>
        /// Gets the previous editable cell.
        /// </summary>
        /// <value>The previous editable cell.</value>
        public Cell PrevEditableCell {
            // Mirror of NextEditableCell walking backwards: the current row from the column before
            // the current one, earlier rows from the end of the visible columns, with the same
            // row-kind boundary and Navigable filter. FirePrevEditableCell decides the final
            // result.
            get {
                Cell result = null;
                if (_row != null && _column != null && _row.Visible) {
                    var visibleColumnIndex = _column.VisibleIndex;
                    var visibleRowIndex = _row.VisibleIndex;
                    for (var row = visibleRowIndex; row >= 0 && result == null; --row) {
                        var r = _row.Grid.Rows[row];
                        if (_row.node.IsAddDataRowIndirectly != r.node.IsAddDataRowIndirectly) {
                            break;
                        }
                        var columns = _column.Header.VisibleColumns;
                        for (var column = visibleColumnIndex - 1;
                            column >= 0 && result == null;
                            --column) {
                            // Indexes outside the visible column list map to a null column.
                            var c = column >= 0 && column < columns.Count ? columns[column] : null;
                            var cell = r[c];
                            var uitee = cell.Editor as UITypeEditorEx;
                            if (cell.Editable) {
                                if (uitee == null || uitee.Navigable) {
                                    result = cell;
                                }
                            }
                        }
                        visibleColumnIndex = columns.Count + 1;
                    }
                }
                var grid = _row != null ? _row.Grid : null;
                result = grid != null ? grid._impl.FirePrevEditableCell(this, result) : result;
                return result;
            }
        }

        /// <summary>
        /// Set by SetCellText or SetCellValue while this cell is the one being edited. It holds the
        /// ValidateCell arguments whose Action decides whether values are applied. Until
        /// ClearValidationContext runs, later writes reuse it without firing validation again, and
        /// exceptions are recorded into it instead of thrown.
        /// </summary>
        private ValidateCellEventArgs _validationContext;

        /// <summary>
        /// Gets the validation context.
        /// </summary>
        /// <value>The validation context.</value>
        internal ValidateCellEventArgs ValidationContext {
            get { return _validationContext; }
        }

        /// <summary>
        /// Clears the validation context.
        /// </summary>
        internal void ClearValidationContext() {
            _validationContext = null;
        }

        /// <summary>
        /// Gets the/sets message that is displayed in tooltip that appears when a mouse cursor is over the cell.
        /// </summary>
        /// <value>The tooltip message.</value>
        public string TooltipMessage {
            // Routes through the row node's dispatcher, running the node's tooltip task
            // synchronously when marshalling is required. Returns null for a row-less cell.
            get {
                string result = null;
                if (_row != null) {
                    if (_row.node.Dispatcher.SynchronizationRequired) {
                        var task = new Node.GetTooltipMessageTask(this);
                        _row.node.Dispatcher.SyncDispatch(task);
                        result = task.TooltipMessage;
                    } else {
                        result = Node.GetTooltipMessageTask.Execute(this);
                    }
                }
                return result;
            }
            // Same dispatch rule as the getter; writes on a row-less cell are ignored.
            set {
                if (_row != null) {
                    if (_row.node.Dispatcher.SynchronizationRequired) {
                        var task = new Node.SetTooltipMessageTask(this, value);
                        _row.node.Dispatcher.SyncDispatch(task);
                    } else {
                        Node.SetTooltipMessageTask.Execute(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Show cell tooltip.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="duration">Show duration.</param>
        public void ShowTooltip(string message, TimeSpan duration) {
            // Delegates to the grid's tooltip component; nothing happens without a row or grid.
            if (_row != null && _row.Grid != null) {
                _row.Grid.Tooltips.ShowTooltip(this, message, duration);
            }
        }

        /// <summary>
        /// Calculates control context bounds for print.
        /// </summary>
        /// <param name="rect">The bounds for printing.</param>
        internal void SetPrintBounds(Rectangle rect) {
            // Stores the current header and layout versions so RebuildBounds sees no change and
            // keeps the print rectangle until either version moves again.
            var header = _row != null ? _row.Header : null;
            _headerVersion = header != null ? header._impl.Version : -1;
            if (_row != null && _row.layout != null) {
                _layoutVersion = _row.layout.Version;
            }
            _virtualBounds = rect;
            _visibleBounds = rect;
        }

        /// <summary>
        /// Captures a cell's value for dispatcher execution; the static Execute serves the inline
        /// path and returns null when there is no data field.
        /// </summary>
        private sealed class GetCellValue : ITask {
            private readonly Cell _cell;
            private object _value;

            public GetCellValue(Cell cell) {
                _cell = cell;
            }

            public object Value {
                get { return _value; }
            }

            public void Execute() {
                _value = Execute(_cell);
            }

            public static object Execute(Cell cell) {
                var field = cell.DataField;
                if (field == null) {
                    return null;
                }
                return field.Value;
            }
        }

        /// <summary>
        /// Parses text into the data field. Its format chain skips the per-cell format: column,
        /// then field, then generic. If CanParse rejects the text, the field is left unchanged
        /// without an error.
        /// </summary>
        private sealed class SetCellText : ITask {
            private readonly Cell _cell;
            private readonly string _text;

            public SetCellText(Cell cell, string text) {
                _cell = cell;
                _text = text;
            }

            public void Execute() {
                Execute(_cell, _text);
            }

            public static void Execute(Cell cell, string text) {
                var field = cell.DataField;
                if (field != null) {
                    var format = cell._column != null ? cell._column.Format : null;
                    format = format ?? field.Format;
                    format = format ?? GenericFormat;
                    try {
                        var grid = cell.Column != null && cell.Column.Header != null
                            ? cell.Column.Header.Grid
                            : null;
                        // The editing cell is looked up through the column header's grid and
                        // matched with Equals, so any Cell instance at the edited position counts.
                        var editCell = grid != null ? cell.Column.Header.Grid.EditInPlace.EditingCell : null;
                        // Validation fires only once per edit: while a context exists, it is
                        // neither recreated nor re-fired.
                        if (grid != null && editCell != null && Equals(editCell, cell) && cell.ValidationContext == null) {
                            cell._validationContext = new ValidateCellEventArgs(grid, cell, null, text);
                            grid._impl.FireValidateCell(cell.ValidationContext);
                        }
                        // The value is applied when no validation ran or the handler left
                        // ApplyValue.
                        if (cell.ValidationContext == null || ValidateCellAction.ApplyValue.Equals(cell.ValidationContext.Action)) {
                            if (format.CanParse(text, field)) {
                                format.Parse(text, field);
                            }
                        }
                    } catch (Exception e) {
                        // During validation the exception is wrapped into a new context built from
                        // the old one; outside validation it propagates unchanged.
                        if (cell.ValidationContext != null) {
                            cell._validationContext = new ValidateCellEventArgs(cell.ValidationContext, e);
                        } else {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns an object value directly to the data field and skips null or read-only fields.
        /// After the assignment step, the cell is repainted and the node updated even when
        /// validation chose not to apply the value.
        /// </summary>
        private sealed class SetCellValue : ITask {
            private readonly Cell _cell;
            private readonly object _value;

            public SetCellValue(Cell cell, object value) {
                _cell = cell;
                _value = value;
            }

            public void Execute() {
                Execute(_cell, _value);
            }

            public static void Execute(Cell cell, object value) {
                var field = cell.DataField;
                if (field != null && !field.Readonly) {
                    try {
                        var grid = cell.Column != null && cell.Column.Header != null
                            ? cell.Column.Header.Grid
                            : null;
                        var editCell = grid != null ? cell.Column.Header.Grid.EditInPlace.EditingCell : null;
                        // Same one-time validation rule as SetCellText, with the raw value passed
                        // to the ValidateCell arguments.
                        if (grid != null && editCell != null && Equals(editCell, cell) && cell.ValidationContext == null) {
                            cell._validationContext = new ValidateCellEventArgs(grid, cell, null, value);
                            grid._impl.FireValidateCell(cell.ValidationContext);
                        }
                        if (cell.ValidationContext == null || ValidateCellAction.ApplyValue.Equals(cell.ValidationContext.Action)) {
                            field.Value = value;
                        }
                        cell.Invalidate();
                        cell.Update();
                    } catch (Exception e) {
                        // Exceptions from validation, assignment, repaint or update are kept in
                        // the context during an edit; otherwise they are rethrown.
                        if (cell.ValidationContext != null) {
                            cell._validationContext = new ValidateCellEventArgs(cell.ValidationContext, e);
                        } else {
                            throw;
                        }
                    }
                }
            }
        }
    }
}
