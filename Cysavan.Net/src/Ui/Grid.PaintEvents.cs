/*
 * Maps a client point to the grid region under it, exposes the grid's edit, appearance, print,
 * data, row-selector and navigation settings, and runs the paint event pipeline. HitTest checks
 * the visible first header band first, then the scrollable row area, where it looks up the row by
 * Y and tests caption, selector, indent and cell zones in turn. Each OnPaintX method raises its
 * event and then calls the event args' PaintAll unless a handler set Handled. OnPaint sends one
 * PaintRectangle per internal clip rectangle, or for the system clip rectangle, then clears those
 * rectangles so the next paint starts fresh. The private ShouldSerialize methods tell the designer
 * which settings differ from their defaults.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using System.Linq;
using Cysavan.Net.Theming;
using Cysavan.Net.Internal.Licensing;
namespace Cysavan.Net.Ui
{
    public partial class Grid : Control, ISupportInitialize
    {
        /// <summary>
        /// Backing delegates for the custom event accessors below. Each OnX method invokes its
        /// field directly, and a null field means the event has no subscribers.
        /// </summary>
        private EventHandler<ValidateCellEventArgs> _validateCell;
        private EventHandler<EventArgs> _appearanceChanged;
        private EventHandler<PrintGridPageEventArgs> _printPage;
        private EventHandler<PaintBackgroundEventArgs> _paintBackground;
        private EventHandler<PaintHeaderEventArgs> _paintHeader;
        private EventHandler<PaintRectangleEventArgs> _paintRectangle;
        private EventHandler<PaintColumnCaptionEventArgs> _paintColumnCaption;
        private EventHandler<PaintMergedColumnEventArgs> _paintMergedColumn;
        private EventHandler<PaintGroupPanelEventArgs> _paintGroupPanel;
        private EventHandler<PaintColumnPanelEventArgs> _paintColumnPanel;
        private EventHandler<PaintCellEventArgs> _paintCell;
        private EventHandler<PaintRowEventArgs> _paintRow;
        private EventHandler<PaintGroupRowEventArgs> _paintGroupRow;
        private EventHandler<PaintHierarchyEventArgs> _paintHierarchy;

        /// <summary>
        /// Gets the hit test information.
        /// </summary>
        /// <param name="pt">The point where the mouse is currently.</param>
        /// <returns>The instance of hit test object.</returns>
        [Browsable(false)]
        public HitTestInfo HitTest(Point pt)
        {
            // Every horizontal test below is mirrored in right-to-left mode, where the selector
            // and the resize and filter zones sit at the opposite edge.
            var isRightToLeft = _impl.IsRightToLeft;
            var headerIndent = 0;
            // Only the first header is tested for the top band. With no headers, or a hidden first
            // header, the top band test is skipped and the point goes straight to the row area.
            var header = this.Headers.Count > 0 ? this.Headers[0] : null;
            if (header != null && header.Visible)
            {
                // The header's selector occupies the level-0 hierarchical indent at the left edge,
                // or at the right edge in right-to-left mode.
                headerIndent = PaintHelper.HierarchicalIndent(this, 0);
                // The header band runs from 0 up to, but not including, header.Height. Within it,
                // any point past either side of the client area counts as outside the grid.
                if (pt.Y >= 0 && pt.Y < header.Height)
                {
                    if (pt.X < 0 || pt.X >= this.ClientRectangle.Width)
                        return HitTestInfo.OutsideGrid;

                    if(isRightToLeft)
                    {
                        if (pt.X >= this.ClientRectangle.Width - headerIndent && pt.X < this.ClientRectangle.Width)
                            return HitTestInfo.HeaderSelector;
                    }
                    else
                    {
                        if(pt.X >= 0 && pt.X < headerIndent)
                            return HitTestInfo.HeaderSelector;
                    }

                    // The point is past the selector, so a column may be under it.
                    if (!isRightToLeft && pt.X >= headerIndent || isRightToLeft && pt.X < this.ClientRectangle.Width - headerIndent)
                    {
                        // In left-to-right mode the X is shifted back by the selector indent, so
                        // the header's column test works in column coordinates. In right-to-left
                        // mode the raw X is passed.
                        var column = header._impl.HitTest(pt.X - (isRightToLeft ? 0 : headerIndent));
                        // A column counts only when the point is below the group panel; with
                        // grouping off the panel height is taken as 0.
                        if (column != null && pt.Y >= (header.GroupingEnabled ? header.GroupPanelHeight : 0))
                        {
                            var xVector = header._impl.GetVisibleXVector(column);
                            if (column.Resizable)
                            {
                                // The resize grip is the last 4 pixels of the column's visible
                                // span, or the first 4 in right-to-left mode. For example, with
                                // indent 20, xVector.X 100 and Width 80, left-to-right X values
                                // from 196 upward hit the grip.
                                if (!isRightToLeft && pt.X - headerIndent >= xVector.X + xVector.Width - 4
                                    || isRightToLeft && pt.X < xVector.X + 4)
                                {
                                    // Below a merged caption the grip always resizes. Inside the
                                    // merged caption band it counts only at the merged group's
                                    // outer edge, meaning the next visible column is absent or
                                    // belongs to a different merged column.
                                    if (column.MergedColumn == null || pt.Y >= column.MergedColumn.Height)
                                        return HitTestInfo.ColumnSeparator;
                                    else
                                    {
                                        var nextInMergedColumn = column.VisibleIndex < column.Header.VisibleColumns.Count - 1 ? column.Header.VisibleColumns[column.VisibleIndex + 1] : null;
                                        if (nextInMergedColumn == null || !object.ReferenceEquals(nextInMergedColumn.MergedColumn, column.MergedColumn))
                                            return HitTestInfo.ColumnSeparator;
                                    }
                                }
                            }
                                
                            // The filter icon zone is 12 pixels wide at the same edge. It is
                            // tested after the separator, so on a resizable column the outer 4
                            // pixels stay a separator and only the inner 8 report the icon.
                            if (Helper.CanShowColumnFilter(column))
                            {
                                if (!isRightToLeft && pt.X - headerIndent >= xVector.X + xVector.Width - 12
                                        || isRightToLeft && pt.X < xVector.X + 12)
                                {
                                    // Inside a merged caption band the icon is not reported, and
                                    // the point falls through to MergedColumn.
                                    if (column.MergedColumn == null || pt.Y >= column.MergedColumn.Height)
                                        return HitTestInfo.ColumnFilterIcon;
                                }
                            }
                            // The point lies in the merged caption drawn above the column's own
                            // caption.
                            if (column.MergedColumn != null && pt.Y < column.MergedColumn.Height)
                                return HitTestInfo.MergedColumn;

                            // Any other point over a column is its caption.
                            return HitTestInfo.Column;
                        }

                        // This is reached when no column was found or the point is in the group
                        // panel. Only points inside the panel height are tested against the
                        // grouped-column boxes.
                        if (pt.Y >= 0 && pt.Y < (header.GroupingEnabled ? header.GroupPanelHeight : 0))
                        {
                            // Every column of the header is checked against its grouped-column
                            // bounds, and the first box that contains the point decides the
                            // result.
                            foreach (var c in header)
                            {
                                var bounds = Helper.GetGroupedColumnBounds(this, c, null, this.ClientRectangle);
                                if(bounds.Contains(pt))
                                {
                                    if(c.Resizable)
                                    {
                                        // Within a grouped-column box the separator is the 4
                                        // pixels next to the right edge; right minus X runs from 1
                                        // to 4 because Contains excludes the right edge. In
                                        // right-to-left mode it is the 4 pixels from the left
                                        // edge.
                                        if(!isRightToLeft && bounds.Right - pt.X <= 4 || isRightToLeft && pt.X < bounds.Left + 4)
                                            return HitTestInfo.ColumnSeparator;
                                    }
                                    if(Helper.CanShowColumnFilter(c))
                                    {
                                        if (!isRightToLeft && bounds.Right - pt.X <= 12 || isRightToLeft && pt.X < bounds.Left + 12)
                                            return HitTestInfo.ColumnFilterIcon;
                                    }
                                    // The rest of a grouped-column box is the box itself.
                                    return HitTestInfo.GroupedColumn;
                                }
                            }
                            // A point in the group panel but outside every grouped-column box is
                            // empty panel space.
                            return HitTestInfo.HeaderGroupPanel;
                        }
                    }

                    // Any other point in the header band, such as past the last column or below
                    // the panel with no column under it, is the empty area to the right.
                    return HitTestInfo.HeaderEmptyRight;
                }
            }

            //in lower part of the grid
            var layout = this._impl.GridLayout.ScrollableLayout;
            // Below the header only the scrollable layout bounds are hit-tested; points outside
            // them are outside the grid.
            if (layout.Bounds.Contains(pt))
            {
                //in valid row area
                var indent = RowSelector.Visible ? RowSelector.Width : 0;
                // The layout finds the row node whose vertical span contains Y, which can include
                // a caption band drawn above the row itself.
                var node = this.Rows.PrivateContext.Layout.HitTest(pt.Y);
                var row = node != null ? node.Row : null;
                if (row != null)
                {
                    // A Y above the row's own bounds lies in that row's caption band, which shows
                    // the nested header of a child row under its parent. Without a parent row or a
                    // header, the method ends up returning OutsideGrid.
                    if (pt.Y < row.Bounds.Top)
                    {
                        //with caption
                        var mainRow = row.Parent;
                        // The nested header's columns are laid out from the parent row's bounds;
                        // the caption band starts at the parent's bottom.
                        var rowHeader = row.Header;
                        // Inside the caption band the selector column and the parent's
                        // hierarchical indent are tested first, before any column.
                        if (mainRow != null && rowHeader != null)
                        {
                            //in selector column
                            if (!isRightToLeft && pt.X >= 0 && pt.X < indent
                                || isRightToLeft && pt.X >= this.ClientRectangle.Width - indent && pt.X < this.ClientRectangle.Width)
                                return HitTestInfo.HeaderSelector;

                            //in hierarchical indent
                            if (!isRightToLeft && pt.X < mainRow.Bounds.Left || isRightToLeft && pt.X >= mainRow.Bounds.Right)
                                return HitTestInfo.HeaderHierarchicalIndent;

                            // The caption band starts at the parent row's bottom edge.
                            var y = row.Parent.Bounds.Bottom;
                            // A parent with zero height is hidden, so its bottom may not be where
                            // the caption sits. The top is then raised to the first visible row's
                            // top minus the caption height, when the first visible index is a
                            // valid row index.
                            if (row.Parent.Bounds.Height == 0)
                            {
                                //with caption, but row hidden
                                y = Math.Max(y, (Rows.PrivateContext.Layout.FirstVisibleIndex >= 0 && Rows.PrivateContext.Layout.FirstVisibleIndex < Rows.Count) ? Rows[Rows.PrivateContext.Layout.FirstVisibleIndex].Bounds.Top - rowHeader.Height : y);
                            }

                            //in captoin's headers panel
                            if (pt.Y >= y && pt.Y < y + (rowHeader.GroupingEnabled ? rowHeader.GroupPanelHeight : 0))
                            {
                                // Grouped-column bounds are computed relative to the parent row,
                                // so each nested caption has its own boxes.
                                foreach (var c in rowHeader)
                                {
                                    var bounds = Helper.GetGroupedColumnBounds(this, c, mainRow, this.ClientRectangle);
                                    if(bounds.Contains(pt))
                                    {
                                        if (c.Resizable)
                                        {
                                            // Unlike the top group panel, the right-to-left
                                            // separator here also requires X to be at or past the
                                            // box's left edge.
                                            if(!isRightToLeft && bounds.Right - pt.X <= 4 || isRightToLeft && pt.X >= bounds.Left && pt.X < bounds.Left + 4)
                                                return HitTestInfo.ColumnSeparator;
                                        }
                                        if(Helper.CanShowColumnFilter(c))
                                        {
                                            if (!isRightToLeft && bounds.Right - pt.X <= 12 || isRightToLeft && pt.X < bounds.Left + 12)
                                                return HitTestInfo.ColumnFilterIcon;
                                        }
                                        return HitTestInfo.GroupedColumn;
                                    }
                                }
                                // Panel space outside every grouped-column box in this caption.
                                return HitTestInfo.HeaderGroupPanel;
                            }

                            // in columns' cation area
                          
                            var indt = PaintHelper.HierarchicalIndent(this, row.node.RealLevel);
                            // For nested headers at level 1 or deeper, one expansion-button width
                            // is removed for each group row among the parent and its ancestors.
                            // For example, an indent of 60 with two group ancestors and a 16-pixel
                            // button width gives 60 - 2 × 16 = 28.
                            if(rowHeader.Level >= 1)
                            {
                                int count = 0;
                                for(var parent = mainRow; parent != null; parent = parent.Parent)
                                    count += parent.IsGroup ? 1 : 0;
                                indt -= count * Hierarchy.ButtonWidth;
                            }
                            // As in the top header, only left-to-right X is shifted, here by the
                            // adjusted indent.
                            var column = rowHeader._impl.HitTest(pt.X - (isRightToLeft ? 0 : indt));
                            if(column != null)
                            {
                                var xVector = rowHeader._impl.GetVisibleXVector(column);
                                if (column.Resizable)
                                {
                                    // The grip rules match the top header, except that merged-band
                                    // heights are measured from the caption top y, and the
                                    // right-to-left zone also requires X to be past the column's
                                    // start.
                                    if (!isRightToLeft && pt.X - indt >= xVector.X + xVector.Width - 4
                                        || isRightToLeft && pt.X > xVector.X && pt.X < xVector.X + 4)
                                    {
                                        // Below the merged caption the grip always resizes. Inside
                                        // it, the grip counts only at the merged group's outer
                                        // edge.
                                        if (column.MergedColumn == null || pt.Y >= y + column.MergedColumn.Height)
                                            return HitTestInfo.ColumnSeparator;
                                        else
                                        {
                                            var nextInMergedColumn = column.VisibleIndex < column.Header.VisibleColumns.Count - 1 ? column.Header.VisibleColumns[column.VisibleIndex + 1] : null;
                                            if (nextInMergedColumn == null || !object.ReferenceEquals(nextInMergedColumn.MergedColumn, column.MergedColumn))
                                                return HitTestInfo.ColumnSeparator;
                                        }
                                    }
                                }
                                
                                if (Helper.CanShowColumnFilter(column))
                                {
                                    if (!isRightToLeft && pt.X - indt >= xVector.X + xVector.Width - 12
                                        || isRightToLeft && pt.X > xVector.X && pt.X < xVector.X + 12)
                                    {
                                        // Here a point in the filter zone inside the merged band
                                        // reports MergedColumn directly instead of falling
                                        // through.
                                        if (column.MergedColumn == null || pt.Y >= y + column.MergedColumn.Height)
                                            return HitTestInfo.ColumnFilterIcon;
                                        else
                                            return HitTestInfo.MergedColumn;
                                    }
                                }
                                // Merged band heights are offset by y, because this caption does
                                // not start at the control's top.
                                if (column.MergedColumn != null && pt.Y < y + column.MergedColumn.Height)
                                    return HitTestInfo.MergedColumn;

                                return HitTestInfo.Column;
                            }

                            // Caption-band points past the last nested column.
                            return HitTestInfo.HeaderEmptyRight;
                        }
                    }
                    else
                    {
                        //valid row
                        //selector
                        if (!isRightToLeft && pt.X >= 0 && pt.X < indent
                                || isRightToLeft && pt.X >= this.ClientRectangle.Width - indent && pt.X < this.ClientRectangle.Width)
                        {
                            // When row heights are resizable, the bottom 4 pixels of the selector
                            // act as the row-resize grip.
                            if (RowSelector.Resizable && pt.Y >= row.Bounds.Bottom - 4 && pt.Y < row.Bounds.Bottom)
                                return HitTestInfo.RowSeparator;
                            else
                                return HitTestInfo.RowSelector;
                        }

                        // The expansion button is tested before the indent that surrounds it, so
                        // the button wins where they overlap.
                        if (row.ExpandButtonBounds.Contains(pt))
                            return HitTestInfo.ExpansionButton;

                        if (row.HierarchicalIndent.Contains(pt))
                            return HitTestInfo.RowHierarchicalIndent;

                        // A group row has no cells; any remaining point on it is the group row
                        // itself.
                        if (row.node.IsGroup)
                            return HitTestInfo.GroupRow;

                        //cell
                        var rowHeader = row.Header;
                        if (rowHeader != null)
                        {
                            // ColumnTest returns the column under the point and the point's offset
                            // within that column's span.
                            int offset;
                            var column = HitTests.ColumnTest(rowHeader, pt, out offset);
                            if(column != null)
                            {
                                var xVector = rowHeader._impl.GetVisibleXVector(column);
                                if (column.Resizable)
                                {
                                    // The vertical cell separator is the last 4 pixels of the
                                    // column, where width minus offset is 0 to 3, or offsets 0 to
                                    // 3 in right-to-left mode. With width 80, left-to-right
                                    // offsets 77 to 80 hit it.
                                    if (!isRightToLeft && offset <= xVector.Width && xVector.Width - offset < 4
                                        || isRightToLeft && offset >= 0 && offset < 4)
                                        return HitTestInfo.CellVerticalSeparator;
                                }
                                // The bottom 4 pixels of a cell resize the row, and this too is
                                // governed by the row selector's Resizable flag.
                                if (RowSelector.Resizable && pt.Y >= row.Bounds.Bottom - 4 && pt.Y < row.Bounds.Bottom)
                                    return HitTestInfo.CellHorizontalSeparator;
                                else
                                    return HitTestInfo.Cell;
                            }

                            // The row area past the last column.
                            return HitTestInfo.RowEmptyRight;
                        }
                    }
                }
                else
                    return HitTestInfo.EmptyBottom;
            }

            return HitTestInfo.OutsideGrid;
        }

        /// <summary>
        /// Gets the instance of edit in place settings.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Behavior")]
        [Description("Edit settings")]
        public GridEditInPlace EditInPlace { get { return _impl.editInPlace ?? (_impl.editInPlace = new GridEditInPlace(this)); } }

        /// <summary>
        /// Stops editing of the current cell.
        /// </summary>
        public void StopEdit() { _impl.StopEdit(); }

        /// <summary>
        /// Occurs before the cell value is changed
        /// </summary>
        public event EventHandler<ValidateCellEventArgs> ValidateCell
        {
            add { _validateCell += value; }
            remove { _validateCell -= value; }
        }

        /// <summary>
        /// Provides a notification related to cell validation by raising the ValidateCell event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnValidateCell(ValidateCellEventArgs e)
        {
            if (_validateCell != null)
                _validateCell(this, e);
        }

        private bool ShouldSerializeEditInPlace()
        {
            // Serialization is needed when any edit setting differs from these defaults:
            // navigation, editing, hot frame, adjust-after-edit and drop-down text editor on, hot
            // frame color Blue, and drop buttons not always shown. Reading EditInPlace here
            // creates the settings object if it does not exist yet.
            return !EditInPlace.NavigationEnabled
                || !EditInPlace.Enabled
                || !EditInPlace.HotFrameEnabled
                || !object.Equals(EditInPlace.HotFrameColor, Color.Blue)
                || EditInPlace.AlwaysShowDropButtons
                || !EditInPlace.AdjustAfterEdit
                || !EditInPlace.DropDownTextEditor
                ;
        }

        /// <summary>
        /// Gets appearance settings of the grid.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies navigation settings (KeyUp, KeyDows etc.)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public GridAppearance Appearance { get { return _impl.gridAppearance; } }

        /// <summary>
        /// Raises the AppearanceChanged event.
        /// </summary>
        protected virtual void OnAppearanceChanged()
        {
            // The event fires with EventArgs.Empty, so handlers read the new state from the grid
            // itself.
            if (_appearanceChanged != null)
                _appearanceChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the grid's appearance is changed.
        /// </summary>
        [Description("Occurs when the grid's appearance is changed.")]
        public event EventHandler<EventArgs> AppearanceChanged
        {
            add { _appearanceChanged += value; }
            remove { _appearanceChanged -= value; }
        }

        private bool ShouldSerializeAppearance()
        {
            // The current appearance is compared with a freshly built default one. object.Equals
            // falls back to reference equality unless GridAppearance overrides Equals, and in that
            // case this would always return true.
            return !object.Equals(new GridAppearance(_impl), Appearance);
        }

        /// <summary>
        /// Occurs when the page is about to print.
        /// </summary>
        public event EventHandler<PrintGridPageEventArgs> PrintPage
        {
            add { _printPage += value; }
            remove { _printPage -= value; }
        }

        /// <summary>
        /// Raises the PrintPage event.
        /// </summary>
        /// <param name="args">Arguments for the event.</param>
        protected virtual void OnPrintPage(PrintGridPageEventArgs args)
        {
            if (_printPage != null)
                _printPage(this, args);
        }

        /// <summary>
        /// Gets standard printing and print preview features.
        /// <seealso cref="PrintDocument"/>
        /// <seealso cref="Cysavan.Net.Ui.Grid.PrintPage"/> 
        /// </summary>
        [Category("Behavior")]
        [Description("Specifies standard printing and print preview features")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public GridPrintSettings PrintSettings { get { return _impl.PrintSettings; } }

        /// <summary>
        /// Gets an instance of the installed print document for the grid.
        /// </summary>
        public PrintDocument PrintDocument { get { return _impl.PrintDocument; } }

        /// <summary>
        /// Gets instance of a DataObjects class that
        /// is reponsible for serialzation and deserialization of the grid object.
        /// <para>Technical. For users who don't use NetSerializer.</para>
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridDataObjects DataObjects
        {
            get
            {
                // The data objects helper is created on first access and reused afterwards.
                if (_impl._gridDataObjects == null)
                    _impl._gridDataObjects = new GridDataObjects(this);
                return _impl._gridDataObjects;
            }
        }

        /// <summary>
        /// Occurs when the background is about to paint.
        /// </summary>
        public event EventHandler<PaintBackgroundEventArgs> PaintBackground
        {
            add { _paintBackground += value; }
            remove { _paintBackground -= value; }
        }
        /// <summary>
        /// Occurs when header cell is about to paint.
        /// </summary>
        public event EventHandler<PaintHeaderEventArgs> PaintHeader
        {
            add { _paintHeader += value; }
            remove { _paintHeader -= value; }
        }
        /// <summary>
        /// Occurs when a rectangle area with the coordinates is about to paint.
        /// </summary>
        public event EventHandler<PaintRectangleEventArgs> PaintRectangle
        {
            add { _paintRectangle += value; }
            remove { _paintRectangle -= value; }
        }
        /// <summary>
        /// Occurs when a column header cell is about to paint.
        /// </summary>
        public event EventHandler<PaintColumnCaptionEventArgs> PaintColumnCaption
        {
            add { _paintColumnCaption += value; }
            remove { _paintColumnCaption -= value; }
        }
        /// <summary>
        /// Occurs when a merged column cell is about to paint.
        /// </summary>
        public event EventHandler<PaintMergedColumnEventArgs> PaintMergedColumn
        {
            add { _paintMergedColumn += value; }
            remove { _paintMergedColumn -= value; }
        }
        /// <summary>
        /// Occurs when a group panel cell is about to paint.
        /// </summary>
        public event EventHandler<PaintGroupPanelEventArgs> PaintGroupPanel
        {
            add { _paintGroupPanel += value; }
            remove { _paintGroupPanel -= value; }
        }
        /// <summary>
        /// Occurs when a column panel cell is about to paint.
        /// </summary>
        public event EventHandler<PaintColumnPanelEventArgs> PaintColumnPanel
        {
            add { _paintColumnPanel += value; }
            remove { _paintColumnPanel -= value; }
        }
        /// <summary>
        /// Occurs when regular cell is about to paint.
        /// </summary>
        public event EventHandler<PaintCellEventArgs> PaintCell
        {
            add { _paintCell += value; }
            remove { _paintCell -= value; }
        }
        /// <summary>
        /// Occurs when row cell is about to paint.
        /// </summary>
        public event EventHandler<PaintRowEventArgs> PaintRow
        {
            add { _paintRow += value; }
            remove { _paintRow -= value; }
        }
        /// <summary>
        /// Occurs when group row cell is about to paint.
        /// </summary>
        public event EventHandler<PaintGroupRowEventArgs> PaintGroupRow
        {
            add { _paintGroupRow += value; }
            remove { _paintGroupRow -= value; }
        }
        /// <summary>
        /// Occurs when hierarchical relation is about paint.
        /// </summary>
        public event EventHandler<PaintHierarchyEventArgs> PaintHierarchy
        {
            add { _paintHierarchy += value; }
            remove { _paintHierarchy -= value; }
        }

        /// <summary>
        /// Paints the grid.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // When internal clip rectangles were queued, each one gets its own PaintRectangle pass
            // with the shared Graphics. An empty array is treated like null, and the system clip
            // rectangle is used instead.
            if (_impl._internalClipBounds != null && _impl._internalClipBounds.Length > 0)
            {
                foreach (var clip in _impl._internalClipBounds)
                {
                    PaintRectangleEventArgs rectArgs = new PaintRectangleEventArgs(this, clip, e.Graphics);
                    this.OnPaintRectangle(rectArgs);
                }
            }
            else
            {
                PaintRectangleEventArgs rectArgs = new PaintRectangleEventArgs(this, e.ClipRectangle, e.Graphics);
                this.OnPaintRectangle(rectArgs);
            }
            // The trial notice is drawn last, so it sits over the painted grid. It shows only for
            // a TrialLicense outside design mode, when its font exists and the current UTC time is
            // before the stored cutoff.
            if(_license != null && _license is TrialLicense && !DesignMode && _impl._poweredByCysavanFont != null && DateTime.UtcNow < _impl._poweredByCysavanTimeStamp)
            {
                using (var format = new StringFormat())
                {
                    // Far alignment on both axes places the text in the bottom-right corner of the
                    // client area.
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Far;
                    e.Graphics.DrawString(Localizer.TrialPoweredByCysavan, _impl._poweredByCysavanFont, SystemBrushes.GrayText, this.ClientRectangle, format);
                }
            }
            // The queued clip rectangles apply to one paint only. Clearing them makes the next
            // paint use the system clip rectangle unless new ones are queued.
            _impl._internalClipBounds = null;
            // The parent chain is walked once, for the nearest Form ancestor. The flag is set
            // before the walk, so a grid with no Form ancestor at its first paint is never checked
            // again.
            if(!_impl._parentFormChecked)
            {
                _impl._parentFormChecked = true;
                Control parent = this.Parent;
                while(parent != null)
                {
                    var form = parent as Form;
                    // The parent is advanced before the Form check, so the loop ends whether or
                    // not a Form is found.
                    parent = parent.Parent;
                    if (form != null)
                    {
                        _impl.SetParentForm(form);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Paints background of the grid.
        /// </summary>
        /// <param name="args">Event Args</param>
        protected override void OnPaintBackground(PaintEventArgs args)
        {
            // With subscribers, the background args wrap the original args and the grid's Render.
            // Default painting then runs only if no handler set Handled. Without subscribers the
            // base Control background is painted directly.
            if (_paintBackground != null)
            {
                var argsEx = new PaintBackgroundEventArgs(
                       args.ClipRectangle, this, args.Graphics, this.Render, args);
                _paintBackground(this, argsEx);
                if (!argsEx.Handled)
                    argsEx.PaintAll();
            }
            else
                base.OnPaintBackground(args);
        }

        internal void DoPaintBackground(PaintEventArgs args)
        {
            // This lets internal code reach the base Control background painting, which the
            // override does not call when PaintBackground has subscribers.
            base.OnPaintBackground(args);
        }

        /// <summary>
        /// Raises the PaintRectangle event.
        /// </summary>
        /// <param name="args">Arguments for the event.</param>
        protected virtual void OnPaintRectangle(PaintRectangleEventArgs args)
        {
            // Handlers run first and can take over the rectangle by setting Handled. Otherwise the
            // args paint everything in the rectangle. A derived override that skips base loses
            // both steps.
            if (_paintRectangle != null)
                _paintRectangle(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Raises the PaintGroupPanel event.
        /// </summary>
        /// <param name="args">Event args.</param>
        protected virtual void OnPaintGroupPanel(PaintGroupPanelEventArgs args)
        {
            // Same pattern as PaintRectangle: the handler runs first, and the default panel
            // painting follows unless Handled is set.
            if (_paintGroupPanel != null)
                _paintGroupPanel(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the column panel cell using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintColumnPanel(PaintColumnPanelEventArgs args)
        {
            // Same pattern: the handler runs, then the default column-panel painting runs unless
            // Handled is set.
            if (_paintColumnPanel != null)
                _paintColumnPanel(this, args);


            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the column caption cell using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintColumnCaption(PaintColumnCaptionEventArgs args)
        {
            // Same pattern for column caption cells.
            if (_paintColumnCaption != null)
                _paintColumnCaption(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the merged column cell using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintMergedColumn(PaintMergedColumnEventArgs args)
        {
            // Same pattern for merged column captions.
            if (_paintMergedColumn != null)
                _paintMergedColumn(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the row cell using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintRow(PaintRowEventArgs args)
        {
            // Same pattern for rows.
            if (_paintRow != null)
                _paintRow(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Raises the PaintGroupRow event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintGroupRow(PaintGroupRowEventArgs args)
        {
            // Same pattern for group rows.
            if (_paintGroupRow != null)
                _paintGroupRow(this, args);

            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the cell using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintCell(PaintCellEventArgs args)
        {
            // Cell painting has three stages: the PaintCell handler, then the cell editor if it is
            // a UITypeEditorEx that reports cell painting support, then the default PaintAll.
            if (_paintCell != null)
                _paintCell(this, args);


            if (!args.Handled)
            {
                // The editor is asked only when no handler claimed the cell.
                var painter = args.Cell.Editor as UITypeEditorEx;
                if (painter != null && painter.GetPaintCellSupported())
                    painter.PaintCell(args);
            }

            // Handled is checked again, so the default painting is skipped if either the handler
            // or the editor set it.
            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Paints the row hierarchy using the specific arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnPaintHierarchy(PaintHierarchyEventArgs args)
        {
            // Same pattern for hierarchy lines.
            if (_paintHierarchy != null)
                _paintHierarchy(this, args);


            if (!args.Handled)
                args.PaintAll();
        }

        /// <summary>
        /// Gets or sets the theme instance for the grid.
        /// </summary>
        [DefaultValue((string)null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Theme Theme { get { return _impl.Theme; } set { _impl.Theme = value; } }

        /// <summary>
        /// Gets context menu for a header cell.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenuStrip HeaderContextMenu { get { return _headerContextMenu; } }

        /// <summary>
        /// Gets or sets the DataTable object, that is data source for the grid.
        /// <para>DataTable object must contains at least the one DataColumn object.</para>
        /// There must be DataRow object in DataTable.
        ///<see cref="Cysavan.Net.Ui.Grid.Rows"/>
        ///<see cref="Cysavan.Net.Ui.Grid.Headers"/>
        ///<see cref="Cysavan.Net.Editors.BaseEditor.DataType"/>
        /// </summary>
        /// <example>
        /// <code>
        /// grid.DataSource = new DataTable();
        /// var dataTable = (DataTable)grid.DataSource;
        /// for(int i = 0; i &lt; 3; i++)
        /// {
        ///     var row = dataTable.NewRow();
        ///     row[0] = string;
        ///     row[1] = int;
        ///     row[2] = DateTime;
        ///     dataTable.Rows.Add(row);
        /// }
        /// </code>
        /// </example>
        [RefreshProperties(RefreshProperties.Repaint)]
        [AttributeProvider(typeof(IListSource))]
        [Category("Data")]
        [Description("Data source that the grid is displaying data for")]
        public object DataSource
        {
            get { return _impl.DataSource; }
            // The setter rebinds through SetDataSource with the current DataMember and the
            // design-mode flag. Setting DataSource and then DataMember therefore binds twice.
            set { _impl.SetDataSource(value, DataMember, DesignMode); }
        }


        /// <summary>
        /// Gets or sets the name of the list or table in the data source for which the Grid is displaying data.
        /// <para>If "data source" is a dataset "data member" is a name of a datatable.</para>
        /// <para>If "data source" is a list "data member" currently is ignored.</para>
        /// </summary>
        [Category("Data")]
        [Description("Name of the list or table in the data source for which the grid is displaying data")]
        public string DataMember
        {
            get { return _impl.DataMember; }
            // Changing the member rebinds with the current data source, through the same path as
            // the DataSource setter.
            set { _impl.SetDataSource(DataSource, value, DesignMode); }
        }

        /// <summary>
        /// For internal use only. To get current data source rows
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<Row> DataSourceRows { get { return _impl.BoundRows; } }

        /// <summary>
        /// Gets data settings in the grid.
        /// </summary>
        [Category("Data")]
        [Description("Data source properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridDataConnection DataConnection { get { return _impl.DataConnection; } }

        #region ISupportInitialize

        /// <summary>
        /// Do not use.
        /// </summary>
        public void BeginInit()
        {
            // Forwards the designer's initialization bracket to the implementation; EndInit is
            // expected to follow.
            _impl.BeginInit();
        }

        /// <summary>
        /// Do not use.
        /// </summary>
        public void EndInit()
        {
            // Closes the bracket opened by BeginInit.
            _impl.EndInit();
        }

        #endregion

        private bool ShouldSerializeDataConnection()
        {
            // The defaults assumed here are edit and add allowed and remove not allowed; any
            // difference needs serialization.
            return !DataConnection.AllowEdit
                || !DataConnection.AllowNew
                || DataConnection.AllowRemove;
        }

        private bool ShouldSerializeDataMember()
        {
            // A null or empty member is the default and is not written.
            return !string.IsNullOrEmpty(_impl.DataMember);
        }

        private bool ShouldSerializeDataSource()
        {
            // Only a non-null data source is written by the designer.
            return this.DataSource != null;
        }

        /// <summary>
        /// Gets the instance of the row selector.
        /// </summary>
        [Description("Row selector settings")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridRowSelector RowSelector
        {
            // Created on first access with the grid and its implementation, then reused.
            get { return _impl.gridRowSelector ?? (_impl.gridRowSelector = new GridRowSelector(this, _impl)); }
        }

        private bool ShouldSerializeRowSelector()
        {
            // A new selector built the same way serves as the default to compare with. Reading
            // RowSelector here creates the current instance if it does not exist yet.
            return !new GridRowSelector(this, _impl).Equals(this.RowSelector);
        }

        /// <summary>
        /// Gets navigation properties, methods and event of the grid.
        /// </summary>
        [Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public GridNavigarion Navigation { get { return _impl._gridNavigarion ?? (_impl._gridNavigarion = new GridNavigarion(this)); } }
    }
}
