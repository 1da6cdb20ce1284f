/*
 * An editor panel for the headers of a Grid and their columns, built from two list grids and two
 * settings panels. Setting Component wraps each header in a HeaderInfo row of the header grid.
 * Focusing a header row runs UpdateColumns, which stores that HeaderInfo in _header and fills the
 * column grid with its Column objects. UpdateSelectedColumn then loads the column settings. Each
 * settings control writes straight back into _header or the single selected column, and the add,
 * remove and move handlers keep the header's column list in the same order as the column grid's
 * rows. HeaderCollection reads the edited headers back out.
 */
#pragma warning disable 1591

using System;

namespace Cysavan.Net.Design
{
    /// <summary>
    /// Represents a grid header designer control.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal partial class GridHeaderDesignerControl2 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public GridHeaderDesignerControl2()
        {
            // InitializeComponent has to run first, because every line below configures the grids
            // and controls it creates.
            this.InitializeComponent();

            // The header list allows only one selection. It has one hidden header holding a single
            // stretched column whose id is "Name".
            this._gridHeaders.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this._gridHeaders.Appearance.EvenRows.BackColor = _gridHeaders.BackColor;
            this._gridHeaders.Appearance.EvenRows.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._gridHeaders.Appearance.OddRows.BackColor = _gridHeaders.BackColor;
            this._gridHeaders.Appearance.OddRows.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._gridHeaders.Selection.Color = System.Drawing.Color.FromArgb(50, 147, 85, 51);
            this._gridHeaders.Selection.MultipleEnabled = false;
            this._gridHeaders.FocusSettings.PaintFocus = false;
            this._gridHeaders.Hierarchy.EnableHierarchicalLines = false;
            this._gridHeaders.Highlighting.Enabled = false;
            this._gridHeaders.Headers.Add(new Cysavan.Net.Ui.Header());
            this._gridHeaders.Headers[0].Visible = false;
            this._gridHeaders.Headers[0].StretchMode = Cysavan.Net.Ui.ColumnStretchMode.All;
            this._gridHeaders.Headers[0].Add(new Cysavan.Net.Ui.Column("Name"));

            // Rows take the header grid's background, which was set to this same dark color a few
            // lines above.
            this._gridColumns.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this._gridColumns.Appearance.EvenRows.BackColor = _gridHeaders.BackColor;
            this._gridColumns.Appearance.EvenRows.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._gridColumns.Appearance.OddRows.BackColor = _gridHeaders.BackColor;
            this._gridColumns.Appearance.OddRows.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._gridColumns.Selection.Color = System.Drawing.Color.FromArgb(50, 147, 85, 51);
            // Column rows allow multiple and lasso selection, so several columns can be moved or
            // removed at once.
            this._gridColumns.Selection.MultipleEnabled = true;
            this._gridColumns.FocusSettings.PaintFocus = false;
            this._gridColumns.Hierarchy.EnableHierarchicalLines = false;
            this._gridColumns.Highlighting.Enabled = false;
            this._gridColumns.Selection.LassoSelectionEnabled = true;
            this._gridColumns.Selection.LassoSelectionColor = System.Drawing.Color.FromArgb(50, 147, 85, 51);
            this._gridColumns.Headers.Add(new Cysavan.Net.Ui.Header());
            this._gridColumns.Headers[0].Add(new Cysavan.Net.Ui.Column("Name"));
            this._gridColumns.Headers[0].Visible = false;
            this._gridColumns.Headers[0].CanResizeColumns = false;
            this._gridColumns.Headers[0].StretchMode = Cysavan.Net.Ui.ColumnStretchMode.All;
            // The move and remove handlers treat the first selection entry as the topmost selected
            // row and the last entry as the bottommost, so they depend on the selection being kept
            // sorted.
            this._gridColumns.Selection.Sorted = true;
            // Only the "Name" cell is changed, and only when the Id differs from the Name. For
            // example, Id "Price" with Name "Unit price" paints as Price, "Unit price", while an
            // empty Name paints the Id alone. Hidden columns are drawn in gray.
            this._gridColumns.PaintCell += (sender, e) =>
            {
                if (e.Cell.Column != null && Equals("Name", e.Cell.Column.Id))
                {
                    var col = e.Cell.Row.DataObject as Cysavan.Net.Ui.Column;
                    if (col != null && !Equals(col.Id, col.Name))
                        e.Text = string.IsNullOrEmpty(col.Name) ? col.Id : string.Format("{0}, \"{1}\"", col.Id, col.Name);
                    if (col != null && !col.Visible)
                        e.Appearance.ForeColor = System.Drawing.Color.Gray;
                }
            };

            // With no component set yet, _header is null, so both settings panels and the column
            // list start out disabled and cleared.
            this.UpdateHeaderSettings();
            this.UpdateColumns();
        }

        /// <summary>
        /// Gets or sets the current grid.
        /// </summary>
        public Cysavan.Net.Ui.Grid Component
        {
            get
            {
                return this._grid;
            }
            set
            {
                // The header grid is rebuilt from scratch, with one new HeaderInfo per header of
                // the grid, in the grid's own order. A null value simply leaves the list empty.
                this._grid = value;

                this._gridHeaders.Rows.Clear();

                if (value != null)
                {
                    foreach (var header in value.Headers)
                    {
                        this._gridHeaders.Rows.Add(new GridHeaderDesignerControl.HeaderInfo(header));
                    }
                }

                this.UpdateHeaderNames();

                // The first header is selected and focused so that the column list and header
                // settings can follow it straight away.
                if (this._gridHeaders.Rows.Count > 0)
                {
                    this._gridHeaders.Rows[0].Selected = true;
                    this._gridHeaders.Rows[0].Focused = true;
                }
            }
        }

        /// <summary>
        /// Gets the header collection.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Cysavan.Net.Ui.Header> HeaderCollection
        {
            get
            {
                // A new list is built on every call, in the header grid's current row order. Rows
                // whose DataObject is not a HeaderInfo are skipped.
                var headers = new System.Collections.Generic.List<Cysavan.Net.Ui.Header>();
                foreach (Cysavan.Net.Ui.Row row in this._gridHeaders.Rows)
                {
                    var info = row.DataObject as GridHeaderDesignerControl.HeaderInfo;
                    if (info != null)
                        headers.Add(info.Header);
                }
                return headers;
            }
        }

        /// <summary>
        /// Paint the background of this instance.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // The base method is not called, so this vertical dark-to-lighter gradient replaces
            // the default background fill.
            using (var background = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.FromArgb(34, 34, 34), System.Drawing.Color.FromArgb(74, 74, 74), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(background, this.ClientRectangle);
        }

        /// <summary>
        /// Update the header names.
        /// </summary>
        private void UpdateHeaderNames()
        {
            // Labels follow the current row position and the header's column count. For example, a
            // second row whose header has 3 columns becomes "Header 1  (3 columns)". The direct
            // cast requires every row to hold a HeaderInfo.
            for (Int32 i = 0; i < this._gridHeaders.Rows.Count; i++)
            {
                var row = (GridHeaderDesignerControl.HeaderInfo)this._gridHeaders.Rows[i].DataObject;
                row.Name = "Header " + i + "  (" + row.Header.Count + " columns)";
            }
        }

        /// <summary>
        /// Adds a new header row whose HeaderInfo starts from the values of a freshly created
        /// Header.
        /// </summary>
        private void btnAddHeader_Click(Object sender, System.EventArgs e)
        {
            var info = new GridHeaderDesignerControl.HeaderInfo();

            // Copying the defaults of a fresh Header lets the settings panel show the library's
            // defaults for the new entry. StretchColumns is true only when the stretch mode is
            // All.
            var header = new Cysavan.Net.Ui.Header();
            info.ColumnPanelHeight = header.ColumnPanelHeight;
            info.GroupPanelHeight = header.GroupPanelHeight;
            info.ScrollType = header.ScrollType;
            info.Visible = header.Visible;
            info.Resizing = header.CanResizeColumns;
            info.EnableGrouping = header.GroupingEnabled;
            info.StretchColumns = Equals(header.StretchMode, Cysavan.Net.Ui.ColumnStretchMode.All);
            info.Configurable = header.Configurable;
            var row = this._gridHeaders.Rows.Add(info);

            // The old selection is cleared so that the new row becomes the only selected header,
            // which UpdateColumns requires before it will pick that header.
            this._gridHeaders.Selection.Clear();
            row.Selected = true;
            row.Focused = true;

            this.UpdateHeaderNames();
            this._gridHeaders.Select();
        }

        private void btnRemoveHeader_Click(Object sender, System.EventArgs e)
        {
            if (this._gridHeaders.Selection.Count > 0)
            {
                // After the removal, the row now at the same position is selected, or the last row
                // if the removed one was last. For example, removing index 2 of 3 rows gives
                // Min(1, 2) = 1. When the list becomes empty, i is -1 and nothing is selected.
                int i = this._gridHeaders.Selection[0].VisibleIndex;
                this._gridHeaders.Selection[0].Remove();
                i = System.Math.Min(this._gridHeaders.Rows.Count - 1, i);
                if (i >= 0)
                {
                    this._gridHeaders.Rows[i].Selected = true;
                    this._gridHeaders.Rows[i].Focused = true;
                }
                this.UpdateHeaderNames();
            }

            // Both panels are refreshed here even if no focus event fires. UpdateColumns goes
            // first because it sets _header, which UpdateHeaderSettings reads.
            this.UpdateColumns();
            this.UpdateHeaderSettings();
            this._gridHeaders.Select();
        }

        private void gridHeaders_FocusChanged(Object sender, Cysavan.Net.Ui.FocusedRowEventArgs e)
        {
            // UpdateColumns must run before UpdateHeaderSettings, because it is what moves _header
            // to the newly focused header.
            this.UpdateColumns();
            this.UpdateHeaderSettings();
        }

        private void gridHeaders_SelectionChanged(Object sender, Cysavan.Net.Ui.GridRowEventArgs e)
        {
            // The remove button follows the selection, so it stays disabled while no header is
            // selected.
            this.btnRemoveHeader.Enabled = this._gridHeaders.Selection.Count > 0;
        }

        /// <summary>
        /// Update the header selection.
        /// </summary>
        private void UpdateHeaderSettings()
        {
            // Copies _header into the header controls. With no header, the panel is disabled, both
            // heights read 0, no scroll type is chosen and every box is unchecked.
            this._grpHeaderSettings.Enabled = this._header != null;

            this.tbColumnPanelHeight.Value = (UInt32)(this._header != null ? this._header.ColumnPanelHeight : 0);
            this.tbGroupPanelHeight.Value = (UInt32)(this._header != null ? this._header.GroupPanelHeight : 0);

            // Index 0 is "Normal" and index 1 is "Optimized", matching the item order of the combo
            // box. Any scroll type other than Normal shows as index 1, and -1 shows no item.
            if (this._header == null)
                this.cbScrollType.SelectedIndex = -1;
            else
                this.cbScrollType.SelectedIndex = this._header.ScrollType == Cysavan.Net.Ui.ColumnScrollType.Normal ? 0 : 1;

            this.cbHeaderVisible.Checked = this._header != null && this._header.Visible;
            this.cbHeaderResizing.Checked = this._header != null && this._header.Resizing;
            this.cbHeaderGrouping.Checked = this._header != null && this._header.EnableGrouping;
            this.cbHeaderStretch.Checked = this._header != null && this._header.StretchColumns;
            this.cbHeaderConfigurable.Checked = this._header != null && this._header.Configurable;
        }

        /// <summary>
        /// Header setting handlers write into _header only while one is loaded, so clearing the
        /// controls for a null header stores nothing. The width-limited uint value of the box is
        /// cast back to Int32.
        /// </summary>
        private void tbColumnPanelHeight_ValueChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.ColumnPanelHeight = (Int32)this.tbColumnPanelHeight.Value;
        }

        private void tbGroupPanelHeight_ValueChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.GroupPanelHeight = (Int32)this.tbGroupPanelHeight.Value;
        }

        /// <summary>
        /// The reverse of the mapping in UpdateHeaderSettings: index 0 stores Normal, and every
        /// other index, including -1, stores Optimized.
        /// </summary>
        private void cbScrollType_SelectedIndexChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.ScrollType = this.cbScrollType.SelectedIndex == 0 ? Cysavan.Net.Ui.ColumnScrollType.Normal : Cysavan.Net.Ui.ColumnScrollType.Optimized;
        }

        private void cbHeaderResizing_CheckedChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.Resizing = this.cbHeaderResizing.Checked;
        }

        private void cbGrouping_CheckedChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.EnableGrouping = this.cbHeaderGrouping.Checked;
        }

        private void cbHeaderVisible_CheckedChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.Visible = this.cbHeaderVisible.Checked;
        }

        private void cbHeaderStretch_CheckedChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.StretchColumns = this.cbHeaderStretch.Checked;
        }

        private void cbHeaderConfigurable_CheckedChanged(Object sender, System.EventArgs e)
        {
            if (this._header != null)
                this._header.Configurable = this.cbHeaderConfigurable.Checked;
        }

        /// <summary>
        /// Returns a column only when a header is loaded and exactly one column row is selected.
        /// With several rows selected it is null, so the column settings are disabled and every
        /// per-column handler does nothing.
        /// </summary>
        private Cysavan.Net.Ui.Column SelectedColumn
        {
            get
            {
                return this._header != null && this._gridColumns.Selection.Count == 1 ? (Cysavan.Net.Ui.Column)this._gridColumns.Selection[0].DataObject : null;
            }
        }

        private void btnAddColumn_Click(Object sender, System.EventArgs e)
        {
            if (this._header != null)
            {
                // The new column is named by the header, then added to both the header and the
                // grid, so the order of the header's columns and the grid rows stays the same.
                var column = new Cysavan.Net.Ui.Column(this._header.BuildColumnName());
                column._allowIdChangies = true;
                this._header.Header.Add(column);
                var row = this._gridColumns.Rows.Add(column);
                // Making the new row the only selected and focused row lets the focus handler load
                // it into the column settings.
                this._gridColumns.Selection.Clear();
                row.Selected = true;
                row.Focused = true;
            }

            this._gridColumns.Select();
            // Refreshes the column count shown in the header's label.
            this.UpdateHeaderNames();
        }

        private void btnRemoveColumn_Click(Object sender, System.EventArgs e)
        {
            if (this._header != null && this._gridColumns.Selection.Count > 0)
            {
                // The selection is copied first, because removing rows changes the selection while
                // it is being walked.
                int i = this._gridColumns.Selection[0].VisibleIndex;
                foreach (Cysavan.Net.Ui.Row row in new System.Collections.Generic.List<Cysavan.Net.Ui.Row>(this._gridColumns.Selection))
                {
                    row.Remove();
                }
                // Selects the row that now sits where the first removed row was, or the last
                // remaining row. For example, with 5 rows and rows 1 and 2 removed, 3 rows remain
                // and Min(2, 1) = 1 selects the old row 3.
                i = System.Math.Min(this._gridColumns.Rows.Count - 1, i);
                if (i >= 0)
                {
                    this._gridColumns.Rows[i].Selected = true;
                    this._gridColumns.Rows[i].Focused = true;
                }

                // The header's columns are rebuilt from the remaining grid rows, so removed
                // columns leave the header and the order matches the list.
                this._header.Header.Clear();
                foreach (Cysavan.Net.Ui.Row row in this._gridColumns.Rows)
                {
                    this._header.Header.Add((Cysavan.Net.Ui.Column)row.DataObject);
                }
            }

            this._gridColumns.Select();
            this.UpdateHeaderNames();
        }

        private void gridColumns_FocusedRowChanged(Object sender, Cysavan.Net.Ui.FocusedRowEventArgs e)
        {
            // Column settings follow the focused column row.
            UpdateSelectedColumn();
        }

        private void gridColumns_SelectionChanged(Object sender, Cysavan.Net.Ui.GridRowEventArgs e)
        {
            // Move and remove act on the whole selection, so they are enabled for any non-empty
            // selection, unlike the settings panel, which needs exactly one row.
            this.btnMoveColumnsUp.Enabled = this._gridColumns.Selection.Count > 0;
            this.btnMoveColumnsDown.Enabled = this._gridColumns.Selection.Count > 0;
            this.btnRemoveColumn.Enabled = this._gridColumns.Selection.Count > 0;
        }

        private void tbColumnId_TextChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            // An empty text is ignored, so a column's Id is never set to an empty string, and
            // clearing the box for a null column writes nothing.
            if (col != null && !String.IsNullOrEmpty(this.tbColumnId.Text))
            {
                col.Id = this.tbColumnId.Text;
                // Repaints the list so the PaintCell handler shows the new Id.
                this._gridColumns.Invalidate();
            }
        }

        private void tbColumnTitle_TextChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
            {
                // Unlike the Id, an empty title is stored; the list then paints the Id alone.
                col.Name = this.tbColumnTitle.Text;
                this._gridColumns.Invalidate();
            }
        }

        /// <summary>
        /// The box is limited to 0 through 1000 in the designer, so the cast to Int32 cannot
        /// overflow.
        /// </summary>
        private void tbColumnWidth_ValueChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Width = (Int32)this.tbColumnWidth.Value;
        }

        private void cbColumnVisible_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
            {
                col.Visible = this.cbColumnVisible.Checked;
                // The repaint lets the PaintCell handler gray the row out or restore its color.
                this._gridColumns.Invalidate();
            }
        }

        private void cbColumnConfigurable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Configurable = this.cbColumnConfigurable.Checked;
        }

        private void cbColumnEditable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Editable = this.cbColumnEditable.Checked;
        }

        private void cbColumnGroupable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Groupable = this.cbColumnGroupable.Checked;
        }

        private void cbColumnMouvable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Movable = this.cbColumnMouvable.Checked;
        }

        private void cbColumnResizable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Resizable = this.cbColumnResizable.Checked;
        }

        private void cbColumnSortable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Sortable = this.cbColumnSortable.Checked;
        }

        private void cbColumnAdjustable_CheckedChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Adjustable = this.cbColumnAdjustable.Checked;
        }

        /// <summary>
        /// A cleared title alignment falls back to MiddleCenter, the same default
        /// UpdateSelectedColumn shows for no column.
        /// </summary>
        private void tbTitleAlignment_AlignmentChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Appearance.CaptionTextAlignment = this._tbTitleButtonAlignment.Alignment ?? System.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Cell alignment is nullable and passes through unchanged, so null is stored as "no
        /// alignment chosen".
        /// </summary>
        private void tbCellAlignment_AlignmentChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Appearance.CellTextAlignment = this._tbCellButtonAlignment.Alignment;
        }

        private void tbTitleFont_CurrentFontChanged(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
                col.Appearance.CaptionFont = this.tbTitleFont.CurrentFont;
        }

        private void btnMoveColumnsUp_Click(Object sender, System.EventArgs e)
        {
            var rows = new System.Collections.Generic.List<Cysavan.Net.Ui.Row>(this._gridColumns.Selection);
            if (rows.Count > 0)
            {
                // i starts at the slot just above the topmost selected row, or 0. Each selected
                // row, taken top to bottom, moves up only if a free slot lies above it. For
                // example, with rows 0 and 2 selected, i = 0: row 0 stays and i becomes 1; then 1
                // < 2, so row 2 moves to 1. A block already at the top does not move.
                int i = System.Math.Max(0, rows[0].VisibleIndex - 1);
                foreach (Cysavan.Net.Ui.Row row in rows)
                {
                    if (i++ < row.VisibleIndex)
                        row.ChildIndex--;
                }
                if (this._header != null)
                {
                    // The header's column list is rebuilt from the new row order so the header
                    // matches what the list shows.
                    this._header.Header.Clear();
                    foreach (Cysavan.Net.Ui.Row row in this._gridColumns.Rows)
                    {
                        this._header.Header.Add((Cysavan.Net.Ui.Column)row.DataObject);
                    }
                }
            }
        }

        private void btnMoveColumnsDown_Click(Object sender, System.EventArgs e)
        {
            var rows = new System.Collections.Generic.List<Cysavan.Net.Ui.Row>(this._gridColumns.Selection);
            if (rows.Count > 0)
            {
                // The mirror of the move-up logic: i starts just below the bottommost selected
                // row, capped at the last index, and rows are walked from the bottom up. For
                // example, with 5 rows and rows 1 and 2 selected, i = 3: row 2 moves to 3, then
                // row 1 moves to 2. Selected rows at 3 and 4 stay put.
                int i = System.Math.Min(this._gridColumns.Rows.Count - 1, rows[rows.Count - 1].VisibleIndex + 1);
                for (int j = rows.Count - 1; j >= 0; j--)
                {
                    var row = rows[j];
                    if (i-- > row.VisibleIndex && row.VisibleIndex < this._gridColumns.Rows.Count - 1)
                        row.ChildIndex++;
                }
                if (this._header != null)
                {
                    this._header.Header.Clear();
                    foreach (Cysavan.Net.Ui.Row row in this._gridColumns.Rows)
                    {
                        this._header.Header.Add((Cysavan.Net.Ui.Column)row.DataObject);
                    }
                }
            }
        }

        private void UpdateColumns()
        {
            // A header counts as current only when exactly one header row is selected; otherwise
            // _header becomes null.
            var info = (GridHeaderDesignerControl.HeaderInfo)(this._gridHeaders.Selection.Count == 1 ? this._gridHeaders.Selection[0].DataObject : null);

            // The column list is rebuilt only when the header actually changes, so a refresh for
            // the same header keeps its current column selection.
            if (!ReferenceEquals(info, this._header))
            {
                this._header = info;
                this._gridColumns.Rows.Clear();

                if (this._header != null)
                {
                    foreach (var column in this._header.Header)
                    {
                        this._gridColumns.Rows.Add(column);
                    }
                    // Restores the HeaderInfo's remembered column when its index is inside the
                    // rebuilt list, and ignores it otherwise.
                    if (this._header.SelectedColumn >= 0 && this._header.SelectedColumn < this._gridColumns.Rows.Count)
                    {
                        this._gridColumns.Selection.Clear();
                        this._gridColumns.Rows[this._header.SelectedColumn].Selected = true;
                        this._gridColumns.Rows[this._header.SelectedColumn].Focused = true;
                    }
                }
            }

            this._grpColumns.Enabled = this._header != null;
            
            // Runs on every call, so the column settings match whatever is selected even when the
            // list was not rebuilt.
            UpdateSelectedColumn();
        }

        /// <summary>
        /// Update the selected column.
        /// </summary>
        private void UpdateSelectedColumn()
        {
            // Copies the selected column into the settings controls. With no single column,
            // everything is cleared and the panel is disabled. The change handlers raised by these
            // assignments read the same column back through SelectedColumn, so they store the
            // values just loaded.
            var col = this.SelectedColumn;

            this._grpColumnSettings.Enabled = col != null;

            this.tbColumnId.Text = col != null ? col.Id : String.Empty;
            this.tbColumnTitle.Text = col != null ? col.Name : String.Empty;
            this.tbColumnDescription.Text = col != null ? col.Description : String.Empty;
            this.tbColumnWidth.Value = (UInt32)(col != null ? col.Width : 0);

            this.cbColumnVisible.Checked = col != null && col.Visible;
            this.cbColumnConfigurable.Checked = col != null && col.Configurable;
            this.cbColumnEditable.Checked = col != null && col.Editable;
            this.cbColumnGroupable.Checked = col != null && col.Groupable;
            this.cbColumnMouvable.Checked = col != null && col.Movable;
            this.cbColumnResizable.Checked = col != null && col.Resizable;
            this.cbColumnSortable.Checked = col != null && col.Sortable;
            this.cbColumnAdjustable.Checked = col != null && col.Adjustable;

            // With no column, the title alignment shows MiddleCenter and the cell alignment shows
            // null, the same defaults the alignment handlers use.
            this._tbTitleButtonAlignment.Alignment = col != null ? col.Appearance.CaptionTextAlignment : System.Drawing.ContentAlignment.MiddleCenter;
            this._tbCellButtonAlignment.Alignment = col != null ? col.Appearance.CellTextAlignment : null;

            this.tbTitleFont.CurrentFont = col != null ? col.Appearance.CaptionFont : null;
        }

        private void textBox4_TextChanged(Object sender, System.EventArgs e)
        {

        }

        private void btnRemoveFont_Click(Object sender, System.EventArgs e)
        {
            var col = this.SelectedColumn;
            if (col != null)
            {
                // After clearing the caption font, the button is reloaded from the column so it
                // shows the cleared value.
                col.Appearance.CaptionFont = null;
                this.tbTitleFont.CurrentFont = col.Appearance.CaptionFont;
            }
        }
    }
}

#pragma warning restore 1591
