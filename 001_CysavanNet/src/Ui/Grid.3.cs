namespace Cysavan.Net.Ui {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using Cysavan.Net.Internal;

    public partial class Grid : Control, ISupportInitialize {

        /// <summary>
        /// Specifies the grid's appearance.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Specifies the grid's appearance. This appearance can be redefined in header, column, row or in cell")]
        public sealed class GridAppearance {
            private readonly ProxyAppearance evenAppearance,
                oddAppearance,
                groupPanelAppearance,
                columnPanelAppearance;

            internal GridAppearance(Grid.Impl gridImpl) {
                evenAppearance = new ProxyAppearance(Preferences.Grid.EvenRowsAppearance, new ProxyAppearance.bf(gridImpl.FireAppearanceChanged));
                evenAppearance.Update();
                oddAppearance = new ProxyAppearance(Preferences.Grid.OddRowsAppearance, new ProxyAppearance.bf(gridImpl.FireAppearanceChanged));
                oddAppearance.Update();
                groupPanelAppearance = new ProxyAppearance(Preferences.Grid.GroupPanelAppearance, new ProxyAppearance.bf(gridImpl.FireAppearanceHeaderChanged));
                groupPanelAppearance.Update();
                columnPanelAppearance = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, new ProxyAppearance.bf(gridImpl.FireAppearanceHeaderChanged));
                columnPanelAppearance.Update();
            }


            /// <summary>
            /// Gets or sets the appearance object for the even rows.
            /// </summary>        
            [Description("Appearance of even rows")]
            public Appearance EvenRows {
                get { return evenAppearance; }
                set {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    evenAppearance.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance object for the odd rows.
            /// </summary>
            [Description("Appearance of odd rows")]
            public Appearance OddRows {
                get { return oddAppearance; }
                set {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    oddAppearance.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance object for the group panel.
            /// </summary>
            /// <remarks>
            /// The group panel is a region above the headers, allowing a user to move a column into this region to perform grouping by the column's dataitems. Also, the row
            /// selectors are displayed there.
            /// </remarks>
            [Description("Appearance of the group panel")]
            public Appearance GroupPanel {
                get { return groupPanelAppearance; }
                set {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    groupPanelAppearance.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance object for the column panel.
            /// </summary>
            /// <remarks>
            /// The column panel is the region containing the column headers. The column headers can be grouped into the panel, but not intersected with each other.
            /// As result, the column panel can have some rows. Also, the <see cref="Net.Ui.Grid.RowSelector"/> uses the appearance of the column panel.
            /// </remarks>
            [Description("Appearance of the column panel")]
            public Appearance ColumnPanel {
                get { return columnPanelAppearance; }
                set {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    columnPanelAppearance.Update(value);
                }
            }

            /// <exclude/>
            private bool ShouldSerializeEvenRows() {
                return !Object.Equals(Preferences.Grid.EvenRowsAppearance, EvenRows);
            }

            /// <exclude/>
            private bool ShouldSerializeOddRows() {
                return !Object.Equals(Preferences.Grid.OddRowsAppearance, OddRows);
            }

            /// <exclude/>
            private bool ShouldSerializeColumnPanel() {
                return !Object.Equals(Preferences.Grid.ColumnPanelAppearance, ColumnPanel);
            }

            /// <exclude/>
            private bool ShouldSerializeGroupPanel() {
                return !Object.Equals(Preferences.Grid.GroupPanelAppearance, GroupPanel);
            }

            /// <exclude/>
            public override string ToString() {
                return "GridAppearance";
            }
        }

        /// <summary>
        /// Contains the grid's edit in place settings.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter, Cysavan.Net.Design, Version=2.1.0.22409, Culture=neutral, PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridEditInPlace {
            private bool alwaysShowDropButtons,
                adjustAfterEdit = true;

            private Color editHotFrameColor = Color.Blue;

            private readonly Grid owner;
            private bool navigationEnabled,
                editHotFrameEnabled = true,
                editInPlaceEnabled = true,
                dropDownTextEditor = true;

            internal GridEditInPlace(Grid owner) {
                this.owner = owner;
            }


            [Description("Enables navigation between editors")]
            [DefaultValue(false)]
            public bool NavigationEnabled {
                get { return navigationEnabled; }
                set { navigationEnabled = value; }
            }


            [Browsable(false)]
            public Cell EditingCell {
                get { return owner.impl.editingCell; }
            }

            /// <summary>
            /// Gets or sets whether the edit in place is enabled.
            /// </summary>
            [Description("Indicates whether the edit in place is enabled")]
            [DefaultValue(true), ]
            public bool Enabled {
                get { return editInPlaceEnabled; }
                set {
                    if (editInPlaceEnabled != value) {
                        editInPlaceEnabled = value;
                        owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Gets or sets whether the glow effect should appear around the edit control.
            /// </summary>
            [DefaultValue(true), ]
            [Description("Indicates whether whether a hot frame around the editing cell is enabled")]
            public bool HotFrameEnabled {
                get { return editHotFrameEnabled; }
                set {
                    if (editHotFrameEnabled != value) {
                        editHotFrameEnabled = value;
                        Cell cell = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (cell != null)
                            cell.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the color of the hot frame.
            /// </summary>
            [DefaultValue(typeof(Color), "Blue")]
            [Description("Specifies the color of the hot frame")]
            public Color HotFrameColor {
                get { return editHotFrameColor; }
                set {
                    if (!Object.Equals(editHotFrameColor, value)) {
                        editHotFrameColor = value;
                        Cell cell = owner.HitTests.CellTest(owner.PointToClient(Cursor.Position));
                        if (cell != null)
                            cell.Invalidate();
                    }
                }
            }



            [DefaultValue(false)]
            [Description("Indicates whether the grid should always show drop buttons in the editable cells")]
            public bool AlwaysShowDropButtons {
                get { return alwaysShowDropButtons; }
                set {
                    if (!Object.Equals(alwaysShowDropButtons, value)) {
                        alwaysShowDropButtons = value;
                        owner.Invalidate(false);
                    }
                }
            }

            [DefaultValue(true)]
            [Description("Indicates whether the cell should be adjusted to the optimal size after it has been edited")]
            public bool AdjustAfterEdit {
                get { return adjustAfterEdit; }
                set { adjustAfterEdit = value; }
            }

            /// <summary>
            /// Gets or sets whether the cell, having dropdown editor, can also be edited with the textbox editor
            /// </summary>
            [Description("Indicates whether the cell, having dropdown editor, can also be edited with the textbox editor")]
            [DefaultValue(true)]
            public bool DropDownTextEditor {
                get { return dropDownTextEditor; }
                set { dropDownTextEditor = value; }
            }
        }

        /// <summary>
        /// Gets the object, containing the grid's focusing settings.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter, Cysavan.Net.Design, Version=2.1.0.22409, Culture=neutral, PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridFocus {
            private readonly Grid grid;

            internal GridFocus(Grid grid) {
                this.grid = grid;
            }

            /// <summary>
            /// Gets or sets the color of focused row or cell. Supports the alpha-channel: 255 - focus is opaque, 0 - transparent, .
            /// </summary>
            [Description("Specifies the color of focused row or cell. Supports the alpha-channel: 255-focus is opaque, 0 - transparent")]
            [DefaultValue(typeof(Color), "10,10,36,106")]
            public Color Color {
                get { return grid.impl.FocusColor; }
                set { grid.impl.FocusColor = value; }
            }

            /// <summary>
            /// Gets or sets the focusing mode.
            /// </summary>
            [DefaultValue(FocusMode.Row)]
            [Description("Specifies focus mode")]
            public FocusMode Mode {
                get { return grid.impl.FocusMode; }
                set {
                    if (!Object.Equals(value, this.Mode)) {
                        grid.impl.FocusMode = value;
                        if (grid.FocusedRow != null)
                            grid.FocusedRow.Invalidate();

                        if (grid.impl.internalFocusModeChanged != null)
                            grid.impl.internalFocusModeChanged(this, EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the grid should paint focused row or cell.
            /// </summary>
            [Description("Indicates whether the grid should paint focused row or cell")]
            [DefaultValue(true)]
            public bool PaintFocus {
                get { return grid.impl.PaintFocus; }
                set { grid.impl.PaintFocus = value; }
            }

            /// <summary>
            /// Removes the focus from the focused row.
            /// </summary>
            public void Clear() {
                grid.FocusedRow = null;
            }
        }

        /// <summary>
        /// Gets the object, exposing methods and interfaces for the hit tests that are done by <see cref="Net.Ui.Grid"/> control.
        /// </summary>
        /// <remarks>
        /// Using this object, you can test the <see cref="Cysavan.Net.UI.Cell"/>, <see cref="Cysavan.Net.UI.Column"/> or 
        /// <see cref="Cysavan.Net.UI.Row"/> for the point in control's or screen's client coordinates.
        /// </remarks>
        /// <example>
        /// The following code checks whether the cursor is over cell.
        /// <code>
        /// void OnMouseMove(...) {
        ///     Cell cell = grid.HitTests.CellTest(grid.PointToClient(Cursor.Position));
        ///     if(cell != null)
        ///         cell.Selected = true;
        ///     else
        ///         grid.SelectedCells.Clear();
        /// }
        /// </code>
        /// </example>
        public sealed class GridHitTests {
            private readonly Grid grid;

            internal GridHitTests(Grid grid) {
                this.grid = grid;
            }

            /// <summary>
            /// Gets the <see cref="Row"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Row"/> object, if the point is inside this row, and <b>null</b>, otherwise.</returns>
            public Row RowTest(Point pt) {
                IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                    Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                    Row row = (node != null ? node.Row : null);
                    if (row != null && pt.Y >= row.Bounds.Top && pt.Y < row.Bounds.Bottom)
                        return row;
                }
                return null;
            }

            /// <summary>
            /// Gets the <see cref="Cell"/> object, containing the point, specified in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Cell"/> object, if the cell contains this point, and <b>null</b>, otherwise.</returns>
            /// <remarks>
            /// If there are no columns, but the point is over the row, this method returns a special kind of cell, representing the empty row area.
            /// </remarks>
            public Cell CellTest(Point pt) {
                Row row = RowTest(pt);
                if (row != null) {
                    Header header = row.Header;
                    if (header != null) {
                        int indent = PaintHelper.HierarchicalIndent(grid, row.Level);
                        int columnPanelOffset = PaintHelper.HierarchicalIndent(grid, header.Level);

                        Column column = header.impl.HitTest(pt.X - indent);
                        if (column != null && columnPanelOffset < indent) {
                            for (int columnVisibleIndex = column.VisibleIndex; column != null && columnVisibleIndex < header.VisibleColumns.Count;) {
                                Cell cell = row[column];
                                if (cell.VisibleBounds.Contains(pt)) {
                                    return cell;
                                }
                                Column nextColumn = ((columnVisibleIndex + 1 < header.VisibleColumns.Count) ? header.VisibleColumns[columnVisibleIndex + 1] : null);
                                column = nextColumn;
                                ++columnVisibleIndex;
                            }
                            column = null;
                        }

                        if (column != null) {
                            return row[column];
                        }

                        column = header.VisibleColumns[header.VisibleColumns.Count - 1];
                        if (column != null) {
                            Header.Impl.XVector xv = header.impl.GetVisibleXVector(column);
                            columnPanelOffset += xv.X + xv.Width;
                            if (pt.X >= columnPanelOffset && pt.X < row.Bounds.Right)
                                return new Cell(row, null);
                        }
                    }
                }
                return null;
            }


            /// <summary>
            /// Gets the visible area of the column panel of the <see cref="Header"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>
            /// Visible area of the header's column panel, from the hierarchical indent to the right edge of the grid.
            /// </returns>
            public Rectangle HeaderVisibleBoundsTest(Point pt) {
                Header header = HeaderTest(pt);
                if (header != null) {
                    int indent = PaintHelper.HierarchicalIndent(grid, 0);
                    int columnPanelBottom = header.Height;

                    if (header.Level > 0) {
                        IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                        if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                            Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (node != null) {
                                Row selectedRow = node.Row;
                                indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                                columnPanelBottom = selectedRow.Bounds.Top;
                            }
                        }
                    }

                    if (pt.X >= indent && pt.X < grid.ClientRectangle.Width && pt.Y >= columnPanelBottom - header.ColumnPanelHeight) {
                        return new Rectangle(indent, columnPanelBottom - header.ColumnPanelHeight, grid.ClientRectangle.Width - indent, header.ColumnPanelHeight);
                    }
                }
                return Rectangle.Empty;
            }

            /// <summary>
            /// Gets the <see cref="Header"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <remarks>
            /// If the point is between rows, <see cref="Row.Header"/> object, preceding the row, is returned.
            /// </remarks>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Header"/> object, if the point is inside the header, and <b>null</b>, otherwise.</returns>
            public Header HeaderTest(Point pt) {
                Header header = (grid.Headers.Count > 0 ? grid.Headers[0] : null);
                if (header != null && header.Visible && pt.Y >= 0 && pt.Y < header.Height) {
                    return header;
                }
                else {
                    IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                    if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                        Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                        Row row = (node != null ? node.Row : null);
                        if (row != null && pt.Y < row.Bounds.Top) {
                            return row.Header;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Gets the <see cref="Column"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Column"/> object, if the point is inside the column header, and <b>null</b>, otherwise.</returns>
            /// <remarks>
            /// This method may return <b>null</b> if the point is below the header and there are no rows.
            /// </remarks>
            public Column ColumnTest(Point pt) {
                Header header = HeaderTest(pt);
                if (header != null) {
                    int indent = PaintHelper.HierarchicalIndent(grid, 0);
                    int columnPanelBottom = header.Height;

                    if (header.Level > 0) {
                        IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                        if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                            Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (node != null) {
                                Row selectedRow = node.Row;
                                indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                                columnPanelBottom = selectedRow.Bounds.Top;
                            }
                        }
                    }

                    if (pt.X >= indent && pt.X < grid.ClientRectangle.Width) {
                        Column column = header.impl.HitTest(pt.X - indent);
                        if (column != null && pt.Y >= columnPanelBottom - header.ColumnPanelHeight)
                            return column;
                    }
                }
                return null;
            }

            /// <summary>
            /// Gets the <see cref="Row"/> object, that can be resized below the specified point, in client coordinates
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Row"/> object, if the mouse is above the row separator, and <b>null</b>, otherwise.</returns>
            public Row RowSeparatorTest(Point pt) {
                int width = (grid.RowSelector.Visible ? grid.RowSelector.Width : 0);
                if (pt.X >= 0 && pt.X < width) {
                    Row row = RowTest(pt);
                    if (row != null) {
                        Rectangle bounds = row.Bounds;
                        if (pt.Y >= bounds.Bottom - 4 && pt.Y < bounds.Bottom)
                            return row;
                    }
                }
                return null;
            }

            /// <summary>
            /// Gets the <see cref="Column"/> object, that can be resized at the specified point, in client coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>The <see cref="Column"/> object, if the mouse is above the column header separator, and <b>null</b>, otherwise.</returns>
            public Column ColumnSeparatorTest(Point pt) {
                Header header = HeaderTest(pt);
                if (header != null) {
                    int indent = PaintHelper.HierarchicalIndent(grid, 0);
                    int columnPanelBottom = header.Height;

                    if (header.Level > 0) {
                        IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                        if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                            Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (node != null) {
                                Row selectedRow = node.Row;
                                indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                                columnPanelBottom = selectedRow.Bounds.Top;
                            }
                        }
                    }

                    if (pt.X >= indent && pt.X < grid.ClientRectangle.Width) {
                        Column column = header.impl.HitTest(pt.X - indent);
                        if (column != null && pt.Y >= columnPanelBottom - header.ColumnPanelHeight) {
                            Header.Impl.XVector virtualXV = header.impl.GetVirtualXVector(column);
                            int sep = virtualXV.X + indent + virtualXV.Width;
                            if (pt.X >= sep - 4 && pt.X < sep)
                                return column;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Gets the visible area of the <see cref="Column"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>Visible area of the column.</returns>
            public Rectangle ColumnVisibleBoundsTest(Point pt) {
                Header header = HeaderTest(pt);
                if (header != null) {
                    int indent = PaintHelper.HierarchicalIndent(grid, 0);
                    int columnPanelBottom = header.Height;

                    if (header.Level > 0) {
                        IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                        if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                            Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (node != null) {
                                Row selectedRow = node.Row;
                                indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                                columnPanelBottom = selectedRow.Bounds.Top;
                            }
                        }
                    }

                    if (pt.X >= indent && pt.X < grid.ClientRectangle.Width) {
                        Column column = header.impl.HitTest(pt.X - indent);
                        if (column != null && pt.Y >= columnPanelBottom - header.ColumnPanelHeight) {
                            Header.Impl.XVector xv = header.impl.GetVisibleXVector(column);
                            return new Rectangle(xv.X + indent, columnPanelBottom - header.ColumnPanelHeight, xv.Width, header.ColumnPanelHeight);
                        }
                    }
                }
                return Rectangle.Empty;
            }

            /// <summary>
            /// Gets the virtual area of the <see cref="Column"/> object, containing the point in control's coordinates.
            /// </summary>
            /// <param name="pt">Point to test, in client coordinates.</param>
            /// <returns>Virtual area of the column.</returns>
            public Rectangle ColumnVirtualBoundsTest(Point pt) {
                Header header = HeaderTest(pt);
                if (header != null) {
                    int indent = PaintHelper.HierarchicalIndent(grid, 0);
                    int columnPanelBottom = header.Height;

                    if (header.Level > 0) { // Gets the row, containing the header panel
                        IContextLayout scrollable = grid.impl.GridLayout.ScrollableLayout;
                        if (scrollable != null && scrollable.Bounds.Contains(pt)) {
                            Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
                            if (node != null) {
                                Row selectedRow = node.Row;
                                indent = PaintHelper.HierarchicalIndent(grid, node.Level);
                                columnPanelBottom = selectedRow.Bounds.Top;
                            }
                        }
                    }

                    Column column = header.impl.HitTest(pt.X - indent);
                    if (column != null && pt.Y >= columnPanelBottom - header.ColumnPanelHeight) {
                        Header.Impl.XVector xv = header.impl.GetVirtualXVector(column);
                        return new Rectangle(xv.X + indent, columnPanelBottom - header.ColumnPanelHeight, xv.Width, header.ColumnPanelHeight);
                    }
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Gets the object, containing the grid's highlighting settings.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter, Cysavan.Net.Design, Version=2.1.0.22409, Culture=neutral, PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridHighlighting {

            private Color highlightColor = Color.FromArgb(200, SystemColors.Highlight);

            private readonly Grid grid;

            private bool highlightingEnabled = true,
                highlightFading = true;

            private TimeSpan highlightInterval = new TimeSpan(0, 0, 2);
            private TimeSpan highlightRefreshInterval = new TimeSpan(0, 0, 0, 0, 30);

            internal GridHighlighting(Grid grid) {
                this.grid = grid;
            }

            /// <summary>
            /// Gets or sets whether the highlighting effect is enabled.
            /// </summary>
            [Description("Indicates whether the highlighting is enabled")]
            [DefaultValue(true)]
            public bool Enabled {
                get { return highlightingEnabled; }
                set {
                    if (highlightingEnabled != value) {
                        highlightingEnabled = value;
                        grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Gets or sets the interval, depending on which, the highlighting effect is drawn.
            /// </summary>
            [DefaultValue(typeof(TimeSpan), "00:00:02")]
            [Description("Specifies an interval, during of which the cell is highlighted")]
            public TimeSpan Interval {
                get { return highlightInterval; }
                set {
                    if (!Object.Equals(highlightInterval, value)) {
                        highlightInterval = value;
                        grid.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Gets or sets the refresh interval, depending on which, the highlighting effect is refreshed.
            /// </summary>
            [Description("Specifies an invalidating interval after which the cell should be repainted")]
            [DefaultValue(typeof(TimeSpan), "00:00:00.03")]
            public TimeSpan RefreshInterval {
                get { return highlightRefreshInterval; }
                set {
                    if (!Object.Equals(highlightRefreshInterval, value)) {
                        highlightRefreshInterval = value;
                        int milliseconds = (int)value.TotalMilliseconds;
                        milliseconds = Math.Max(15, milliseconds);
                        grid.impl.invalidateTimer.Interval = milliseconds;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the color of highlighted cell.
            /// </summary>
            [Description("Specifies a color, the cell is highlighted with. Supports the alpha channel.")]
            public Color Color {
                get { return highlightColor; }
                set {
                    if (highlightColor != value) {
                        highlightColor = value;
                        grid.Invalidate(false);
                    }
                }
            }

            [DefaultValue(true)]
            [Description("Indicates whether the fading effect is enabled")]
            public bool Fading {
                get { return highlightFading; }
                set {
                    if (highlightFading != value) {
                        highlightFading = value;
                        grid.Invalidate(false);
                    }
                }
            }

            private bool ShouldSerializeColor() {
                return !Object.Equals(highlightColor, Color.FromArgb(200, SystemColors.Highlight));
            }
        }

        /// <summary>
        /// Gets the object, containing the grid's hierarchy settings.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter, Cysavan.Net.Design, Version=2.1.0.22409, Culture=neutral, PublicKeyToken=dab4ac5e28bf033b")]
        public sealed class GridHierarchy {
            private readonly Grid owner;
            private ExpansionButtonBehaviour expansionButtonBehaviour;
            private bool enableHierarchicalLines = true;
            private int expansionButtonWidth = 11;
            private Color hierarchicalLinesColor = Color.Black;

            internal GridHierarchy(Grid owner) {
                this.owner = owner;
            }

            /// <summary>
            /// Gets or sets the value indicating when the expansion button should be visible.
            /// </summary>
            [Description("Expansion button behavior")]
            [DefaultValue(ExpansionButtonBehaviour.HideWhenNoChildren)]
            public ExpansionButtonBehaviour ButtonBehaviour {
                get { return expansionButtonBehaviour; }
                set {
                    if (expansionButtonBehaviour != value) {
                        expansionButtonBehaviour = value;
                        owner.impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        owner.impl.GridLayout.Update();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the width of expansion button control.
            /// </summary>
            [DefaultValue(11)]
            [Description("Width of the expansion button")]
            public int ButtonWidth {
                get { return expansionButtonWidth; }
                set {
                    if (expansionButtonWidth != value) {
                        expansionButtonWidth = value;
                        owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Gets or sets whether the expansion control draws hierarhical lines.
            /// </summary>
            [DefaultValue(true)]
            [Description("Indicates whether the hierarchical lines between expansion buttons are visible")]
            public bool EnableHierarchicalLines {
                get { return enableHierarchicalLines; }
                set {
                    if (enableHierarchicalLines != value) {
                        enableHierarchicalLines = value;
                        owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Gets or sets the color of hierarchical lines.
            /// </summary>
            [Description("Color of the hierarchical lines")]
            [DefaultValue(typeof(Color), "Black")]
            public Color HierarchicalLinesColor {
                get { return hierarchicalLinesColor; }
                set {
                    if (!Object.Equals(hierarchicalLinesColor, value)) {
                        hierarchicalLinesColor = value;
                        if (EnableHierarchicalLines)
                            owner.Invalidate(false);
                    }
                }
            }

            /// <summary>
            /// Expands all the expandable headers of all nested levels.
            /// </summary>
            public void ExpandAll() {
                owner.impl.ScrollableContext.Root.ExpandAll();
            }

            /// <summary>
            /// Collapses all the expandable headers of all nested levels.
            /// </summary>
            public void CollapseAll() {
                owner.impl.ScrollableContext.Root.CollapseAll();
            }
        }

        internal partial class GridMouseManager {
            private const int dragDistance = 5;
            private const int initialTimerInterval = 700;
            private const int removeDistance = 50;
            private const int resizeInterval = 15;
            private const int resizeStep = 5;
            private const int timerInterval = 500;

            private readonly Grid grid;

            private TransparentImageHolder arrowDown1, arrowUp1, arrowLeft1, arrowRight1, iconDelete1;
            private TransparentImageHolder draggingImage1;

            private Point
                draggingImageLocaion = Point.Empty,
                startPoint = Point.Empty;

            private Timer dragColumnTimer;
            private Bitmap draggingBitmap;
            private Column draggingColumn;

            private Timer resizeColumnTimer;
            private Column resizingColumn;
            private int resizingColumnInitialWidth;
            private int resizingRowInitialHeight;
            private Row resizingRow;


            private State state;
            private Cell hotCell;


            public GridMouseManager(Grid grid) {
                this.grid = grid;
            }

            private bool IsCaptured {
                get { return !Object.Equals(state, State.None); }
            }

            internal bool IsColumnDragging {
                get { return Object.Equals(state, State.ColumnDrag); }
            }

            private void Begin(State newState) {
                if (!IsCaptured) {
                    this.state = newState;
                    Point hitFromScreen = Cursor.Position;
                    startPoint = grid.PointToClient(hitFromScreen);
                }
            }

            public void Cancel() {
                state = State.None;
                startPoint = Point.Empty;
                Cursor.Current = Cursors.Default;
                resizingRow = null;
                resizingRowInitialHeight = 0;
                CancelColumnDragging();
                CancelColumnResizing();
            }

            private void CancelColumnResizing() {
                resizingColumn = null;
                resizingColumnInitialWidth = 0;
                if (resizeColumnTimer != null) {
                    resizeColumnTimer.Dispose();
                    resizeColumnTimer = null;
                }
            }

            private void CancelColumnDragging() {
                if (draggingImage1 != null) {
                    draggingImage1.Dispose();
                    draggingImage1 = null;
                }
                if (arrowDown1 != null) {
                    arrowDown1.Dispose();
                    arrowDown1 = null;
                }
                if (arrowUp1 != null) {
                    arrowUp1.Dispose();
                    arrowUp1 = null;
                }
                if (arrowLeft1 != null) {
                    arrowLeft1.Dispose();
                    arrowLeft1 = null;
                }
                if (arrowRight1 != null) {
                    arrowRight1.Dispose();
                    arrowRight1 = null;
                }
                if (iconDelete1 != null) {
                    iconDelete1.Dispose();
                    iconDelete1 = null;
                }
                draggingImage1 = null;
                draggingColumn = null;
                if (draggingBitmap != null) {
                    draggingBitmap.Dispose();
                    draggingBitmap = null;
                }
                draggingImageLocaion = Point.Empty;
                if (dragColumnTimer != null) {
                    dragColumnTimer.Dispose();
                    dragColumnTimer = null;
                }
            }
        }

    }
}
