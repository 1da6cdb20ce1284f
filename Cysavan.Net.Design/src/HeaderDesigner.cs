/*
 * A modal form for editing the headers and columns of a Grid. Setting Grid copies each header as a
 * clone into gridHeaders, so all edits touch only these copies. Selecting exactly one header lists
 * its Column objects in gridColumns and shows the header in the property grid. The column buttons
 * change the rows of gridColumns, and UpdateColumns then writes the row order back into the
 * header. OnApply replaces the grid's headers with fresh clones and notifies the GridDesigner.
 * Cancel closes without copying anything back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using System.Drawing;

namespace Cysavan.Net.Design
{
    public class HeaderDesigner : Form
    {
        /// <summary>
        /// Target grid; its Headers change only in OnApply.
        /// </summary>
        private Grid grid;
        private System.Windows.Forms.Design.IWindowsFormsEditorService editorService;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Button btnHeaderRemove;
        private System.Windows.Forms.Button btnHeaderAdd;
        private Grid gridHeaders;
        private System.Windows.Forms.TabPage tabPageAppearance;
        private System.Windows.Forms.Panel pnlColumns;
        private System.Windows.Forms.Label lbColumns;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnOk;
        private Grid gridColumns;
        private System.Windows.Forms.Button btnColumnRemove;
        private System.Windows.Forms.Button btnColumnAdd;
        private System.Windows.Forms.Button btnColumnDown;
        private System.Windows.Forms.Button btnColumnUp;
        private System.Windows.Forms.Label lbHeaders;
        private PropertyGrid propertyGridHeader;

        public HeaderDesigner()
        {
            InitializeComponent();

            gridHeaders.Highlighting.Enabled = false;
            gridColumns.Highlighting.Enabled = false;
            gridColumns.EditInPlace.DropDownTextEditor = false;
        }

        public Grid Grid
        {
            get { return grid; }
            // Populate reads grid.Headers at once, so the value must not be null.
            set 
            { 
                grid = value;
                Populate();
            }
        }

        public System.Windows.Forms.Design.IWindowsFormsEditorService EditorService
        {
            get { return editorService; }
            set { editorService = value; }
        }

        /// <summary>
        /// Null when no row or several rows are selected, so every column button does nothing while
        /// several headers are selected.
        /// </summary>
        private HeaderInfo SelectedHeader
        {
            get
            {
                if (gridHeaders.Selection.Count == 1)
                {
                    return (HeaderInfo)gridHeaders.Selection[0].DataObject;
                }
                return null;
            }
        }

        private void Populate()
        {
            foreach (Header header in grid.Headers)
            {
                // A clone, so that Cancel leaves the grid as it was.
                Header headerClone = (Header)header.Clone();
                HeaderInfo h = new HeaderInfo(headerClone);
                // The row is stored back on the HeaderInfo so that its Name can be worked out from
                // the row's position.
                h.Row = gridHeaders.Rows.Add(h);
            }

            if (gridHeaders.Rows.Count>0)
            {
                gridHeaders.Rows[0].Selected = true;
            }
        }

        private void OnAddHeader(object sender, EventArgs e)
        {
            HeaderInfo header = new HeaderInfo(new Header());
            header.Row = gridHeaders.Rows.Add(header);
            gridHeaders.Rows.ExpandAll();

            // Cleared first so that only the new row is selected and SelectedHeader returns it.
            gridHeaders.Selection.Clear();
            header.Row.Selected = true;
        }

        private void OnRemoveHeader(object sender, EventArgs e)
        {
            // The selection is copied before any rows are removed, because removing rows can
            // change the selection while it is being looped over.
            List<Row> list = new List<Row>(gridHeaders.Selection);
            // Finds the lowest VisibleIndex among the selected rows, or -1 when nothing is
            // selected. With 5 rows, removing rows 3 and 4 leaves 3 rows, so the index 3 is
            // clamped to 2 and the last row is selected.
            int minRowIndex = -1;
            foreach (Row row in list)
            {
                if (minRowIndex==-1)
                {
                    minRowIndex = row.VisibleIndex;
                }
                if (minRowIndex > row.VisibleIndex)
                {
                    minRowIndex = row.VisibleIndex;
                }
            }

            foreach (Row row in list)
            {
                gridHeaders.Rows.Remove(row);
            }

            if (minRowIndex >= gridHeaders.Rows.Count)
            {
                minRowIndex = gridHeaders.Rows.Count - 1;
            }

            if (minRowIndex >= 0)
            {
                gridHeaders.Rows[minRowIndex].Selected = true;
            }

            // Refreshes the columns grid and the property grid for the row now selected, or clears
            // them when no rows are left.
            UpdateHeaderSelection();
        }

        private void OnHeadersSelectionChanged(object sender, GridRowEventArgs e)
        {
            UpdateHeaderSelection();
        }

        private void UpdateHeaderSelection()
        {
            gridColumns.Rows.Clear();

            HeaderInfo header = SelectedHeader;
            if (header!=null)
            {
                foreach (Column column in header.Header.Columns)
                {
                    // ColumnInfo wraps the header clone's own Column objects, so cell edits change
                    // the clone directly.
                    gridColumns.Rows.Add(new ColumnInfo(column));
                }
            }

            propertyGridHeader.SelectedObject = header != null ? header.Header : null;
        }

        private void OnApply(object sender, EventArgs e)
        {
            // The headers are cloned a second time, so pressing Apply more than once keeps the
            // dialog's copies apart from the grid. The grid receives the headers in the order of
            // the gridHeaders rows.
            grid.Headers.Clear();
            foreach (Row row in gridHeaders.Rows)
            {
                HeaderInfo headerInfo = (HeaderInfo)row.DataObject;
                Header header = (Header)headerInfo.Header.Clone();
                grid.Headers.Add(header);
            }
            
            // The designer is only notified when the grid sits in a designer host that has a
            // GridDesigner.
            System.ComponentModel.Design.IDesignerHost host = grid.Container as System.ComponentModel.Design.IDesignerHost;
            if (host != null)
            {
                GridDesigner designer = host.GetDesigner(grid) as GridDesigner;
                if (designer != null)
                {
                    designer.NotifyComponentChanged();
                }
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            OnApply(sender, e);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // Closes without applying changes; anything applied earlier stays on the grid.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Swaps each selected row with the unselected row above it by exchanging their
        /// VisibleChildIndex values. For rows A,B,C,D with B and C selected, listed top to bottom:
        /// B swaps with A, giving B,A,C,D, then C swaps with A, giving B,C,A,D. A selected block
        /// already at the top does not move.
        /// </summary>
        private void OnColumnUp(object sender, EventArgs e)
        {
            HeaderInfo header = SelectedHeader;
            if (header!=null)
            {
                List<Row> list = new List<Row>(gridColumns.Selection);
                for (int i = 0; i < list.Count; i++)
                {
                    int childIndex = list[i].VisibleChildIndex;
                    Row upRow = childIndex > 0 ? gridColumns.Rows[childIndex - 1] : null;
                    if (upRow != null && !upRow.Selected)
                    {
                        Row row = list[i];
                        int upperCount = upRow.VisibleChildIndex;
                        int currCount = row.VisibleChildIndex;

                        upRow.VisibleChildIndex = currCount;
                        row.VisibleChildIndex = upperCount;
                    }                    
                }
                // Writes the new row order into the selected header.
                UpdateColumns();                
            }
        }

        private void OnColumnDown(object sender, EventArgs e)
        {
            HeaderInfo header = SelectedHeader;
            if (header != null)
            {
                List<Row> list = new List<Row>(gridColumns.Selection);
                // Walks the selection backwards, so the lowest row moves first and frees the place
                // for the row above it. Walking forwards, each row would find its selected
                // neighbour below it and stay put.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    int childIndex = list[i].VisibleChildIndex;
                    // Despite its name, upRow is the row below.
                    Row upRow = childIndex < gridColumns.Rows.Count - 1 ? gridColumns.Rows[childIndex + 1] : null;
                    if (upRow != null && !upRow.Selected)
                    {
                        Row row = list[i];
                        int upperCount = upRow.VisibleChildIndex;
                        int currCount = row.VisibleChildIndex;

                        upRow.VisibleChildIndex = currCount;
                        row.VisibleChildIndex = upperCount;
                    }
                }
                UpdateColumns();
            }
        }

        private void OnColumnAdd(object sender, EventArgs e)
        {
            HeaderInfo header = SelectedHeader;
            if (header != null)
            {
                // Same "Column N" scheme as ColumnCollectionEditor, starting from the column
                // count. For ids "Column 0" and "Column 2" the count is 2, "Column 2" is taken,
                // and the new id is "Column 3". After 1000 tries the last name is used as it is.
                int count = header.Header.Columns.Count;
                string name = "Column " + count;

                for (int i = 0; i < 1000; i++)
                {
                    bool found = false;
                    foreach (Column column in header.Header.Columns)
                    {
                        if (Object.Equals(name, column.Id))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        break;
                    }
                    count++;
                    name = "Column " + count;
                }

                Column column1 = new Column(name);
                ColumnInfo columnInfo = new ColumnInfo(column1);
                gridColumns.Rows.Add(columnInfo);
                
                // The new column is added to the header at the end, because UpdateColumns rebuilds
                // the header from the row order.
                UpdateColumns();
            }
        }

        private void OnColumnRemove(object sender, EventArgs e)
        {
            HeaderInfo header = SelectedHeader;
            if (header != null)
            {
                List<Row> list = new List<Row>(gridColumns.Selection);
                foreach(Row row in list)
                {
                    gridColumns.Rows.Remove(row);
                }
                UpdateColumns();
            }
        }

        /// <summary>
        /// Rebuilds the selected header's Columns from the gridColumns rows, in row order. It must
        /// run after every change to the rows, or the header keeps its old column list.
        /// </summary>
        private void UpdateColumns()
        {
            HeaderInfo header = SelectedHeader;
            if (header != null)
            {
                header.Header.Columns.Clear();
                foreach (Row row in gridColumns.Rows)
                {
                    header.Header.Columns.Add(((ColumnInfo)row.DataObject).Column);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The column ids of the two inner grids match the names of the properties on HeaderInfo
        /// and ColumnInfo.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderDesigner));
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnHeaderRemove = new System.Windows.Forms.Button();
            this.btnHeaderAdd = new System.Windows.Forms.Button();
            this.pnlColumns = new System.Windows.Forms.Panel();
            this.btnColumnDown = new System.Windows.Forms.Button();
            this.btnColumnUp = new System.Windows.Forms.Button();
            this.lbColumns = new System.Windows.Forms.Label();
            this.btnColumnRemove = new System.Windows.Forms.Button();
            this.btnColumnAdd = new System.Windows.Forms.Button();
            this.tabPageAppearance = new System.Windows.Forms.TabPage();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.gridHeaders = new Cysavan.Net.Ui.Grid();
            this.gridColumns = new Cysavan.Net.Ui.Grid();
            this.lbHeaders = new System.Windows.Forms.Label();
            this.propertyGridHeader = new PropertyGrid();
            System.Windows.Forms.SplitContainer splitContainer;
            System.Windows.Forms.TabControl tabControl;
            System.Windows.Forms.TabPage tabPageColumns;
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column4 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column5 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column6 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column7 = new Cysavan.Net.Ui.Column();
          
          splitContainer = new System.Windows.Forms.SplitContainer();
          tabControl = new System.Windows.Forms.TabControl();
          tabPageColumns = new System.Windows.Forms.TabPage();
          splitContainer.Panel1.SuspendLayout();
          splitContainer.Panel2.SuspendLayout();
          splitContainer.SuspendLayout();
          this.pnlHeader.SuspendLayout();
          tabControl.SuspendLayout();
          tabPageColumns.SuspendLayout();
          this.pnlColumns.SuspendLayout();
          this.tabPageAppearance.SuspendLayout();
          this.pnlButtons.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.gridHeaders)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).BeginInit();
          this.SuspendLayout();
          // 
          // splitContainer
          // 
          splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          splitContainer.Location = new System.Drawing.Point(0, 0);
          splitContainer.Margin = new System.Windows.Forms.Padding(0);
          splitContainer.Name = "splitContainer";
          // 
          // splitContainer.Panel1
          // 
          splitContainer.Panel1.Controls.Add(this.gridHeaders);
          splitContainer.Panel1.Controls.Add(this.pnlHeader);
          // 
          // splitContainer.Panel2
          // 
          splitContainer.Panel2.Controls.Add(tabControl);
          splitContainer.Size = new System.Drawing.Size(670, 371);
          splitContainer.SplitterDistance = 172;
          splitContainer.SplitterWidth = 2;
          splitContainer.TabIndex = 0;
          // 
          // pnlHeader
          // 
          this.pnlHeader.Controls.Add(this.lbHeaders);
          this.pnlHeader.Controls.Add(this.btnHeaderRemove);
          this.pnlHeader.Controls.Add(this.btnHeaderAdd);
          this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlHeader.Location = new System.Drawing.Point(0, 0);
          this.pnlHeader.Name = "pnlHeader";
          this.pnlHeader.Size = new System.Drawing.Size(172, 30);
          this.pnlHeader.TabIndex = 0;
          // 
          // btnHeaderRemove
          // 
          this.btnHeaderRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnHeaderRemove.Image = Resource.icon_delete;
          this.btnHeaderRemove.Location = new System.Drawing.Point(142, 3);
          this.btnHeaderRemove.Name = "btnHeaderRemove";
          this.btnHeaderRemove.Size = new System.Drawing.Size(27, 23);
          this.btnHeaderRemove.TabIndex = 1;
          this.btnHeaderRemove.UseVisualStyleBackColor = true;
          this.btnHeaderRemove.Click += new EventHandler(OnRemoveHeader);
          // 
          // btnHeaderAdd
          // 
          this.btnHeaderAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnHeaderAdd.Image = Resource.icon_add;
          this.btnHeaderAdd.Location = new System.Drawing.Point(109, 3);
          this.btnHeaderAdd.Name = "btnHeaderAdd";
          this.btnHeaderAdd.Size = new System.Drawing.Size(27, 23);
          this.btnHeaderAdd.TabIndex = 0;
          this.btnHeaderAdd.UseVisualStyleBackColor = true;
          this.btnHeaderAdd.Click += new EventHandler(OnAddHeader);
          // 
          // tabControl
          // 
          tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
          tabControl.Controls.Add(tabPageColumns);
          tabControl.Controls.Add(this.tabPageAppearance);
          tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
          tabControl.Location = new System.Drawing.Point(0, 0);
          tabControl.Margin = new System.Windows.Forms.Padding(0);
          tabControl.Name = "tabControl";
          tabControl.SelectedIndex = 0;
          tabControl.Size = new System.Drawing.Size(496, 371);
          tabControl.TabIndex = 0;
          // 
          // tabPageColumns
          // 
          tabPageColumns.Controls.Add(this.gridColumns);
          tabPageColumns.Controls.Add(this.pnlColumns);
          tabPageColumns.Location = new System.Drawing.Point(4, 4);
          tabPageColumns.Margin = new System.Windows.Forms.Padding(0);
          tabPageColumns.Name = "tabPageColumns";
          tabPageColumns.Padding = new System.Windows.Forms.Padding(1, 3, 1, 3);
          tabPageColumns.Size = new System.Drawing.Size(488, 345);
          tabPageColumns.TabIndex = 0;
          tabPageColumns.Text = "Columns";
          tabPageColumns.UseVisualStyleBackColor = true;
          // 
          // pnlColumns
          // 
          this.pnlColumns.Controls.Add(this.btnColumnDown);
          this.pnlColumns.Controls.Add(this.btnColumnUp);
          this.pnlColumns.Controls.Add(this.lbColumns);
          this.pnlColumns.Controls.Add(this.btnColumnRemove);
          this.pnlColumns.Controls.Add(this.btnColumnAdd);
          this.pnlColumns.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlColumns.Location = new System.Drawing.Point(1, 3);
          this.pnlColumns.Name = "pnlColumns";
          this.pnlColumns.Size = new System.Drawing.Size(486, 30);
          this.pnlColumns.TabIndex = 1;
          // 
          // btnColumnDown
          // 
          this.btnColumnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnColumnDown.Image = Resource.arrow_down;
          this.btnColumnDown.Location = new System.Drawing.Point(353, 3);
          this.btnColumnDown.Name = "btnColumnDown";
          this.btnColumnDown.Size = new System.Drawing.Size(27, 23);
          this.btnColumnDown.TabIndex = 4;
          this.btnColumnDown.UseVisualStyleBackColor = true;
          this.btnColumnDown.Click += new EventHandler(OnColumnDown);
          // 
          // btnColumnUp
          // 
          this.btnColumnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnColumnUp.Image = Resource.arrow_up;
          this.btnColumnUp.Location = new System.Drawing.Point(321, 3);
          this.btnColumnUp.Name = "btnColumnUp";
          this.btnColumnUp.Size = new System.Drawing.Size(27, 23);
          this.btnColumnUp.TabIndex = 3;
          this.btnColumnUp.UseVisualStyleBackColor = true;
          this.btnColumnUp.Click += new EventHandler(OnColumnUp);
          // 
          // lbColumns
          // 
          this.lbColumns.AutoSize = true;
          this.lbColumns.Location = new System.Drawing.Point(3, 8);
          this.lbColumns.Name = "lbColumns";
          this.lbColumns.Size = new System.Drawing.Size(47, 13);
          this.lbColumns.TabIndex = 2;
          this.lbColumns.Text = "Columns";
          // 
          // btnColumnRemove
          // 
          this.btnColumnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnColumnRemove.Image = Resource.icon_delete;
          this.btnColumnRemove.Location = new System.Drawing.Point(450, 3);
          this.btnColumnRemove.Name = "btnColumnRemove";
          this.btnColumnRemove.Size = new System.Drawing.Size(27, 23);
          this.btnColumnRemove.TabIndex = 1;
          this.btnColumnRemove.UseVisualStyleBackColor = true;
          this.btnColumnRemove.Click += new EventHandler(OnColumnRemove);
          // 
          // btnColumnAdd
          // 
          this.btnColumnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnColumnAdd.Image = Resource.icon_add;
          this.btnColumnAdd.Location = new System.Drawing.Point(417, 3);
          this.btnColumnAdd.Name = "btnColumnAdd";
          this.btnColumnAdd.Size = new System.Drawing.Size(27, 23);
          this.btnColumnAdd.TabIndex = 0;
          this.btnColumnAdd.UseVisualStyleBackColor = true;
          this.btnColumnAdd.Click += new EventHandler(OnColumnAdd);
          // 
          // tabPageAppearance
          // 
          this.tabPageAppearance.Controls.Add(this.propertyGridHeader);
          this.tabPageAppearance.Location = new System.Drawing.Point(4, 4);
          this.tabPageAppearance.Name = "tabPageAppearance";
          this.tabPageAppearance.Padding = new System.Windows.Forms.Padding(3);
          this.tabPageAppearance.Size = new System.Drawing.Size(488, 345);
          this.tabPageAppearance.TabIndex = 1;
          this.tabPageAppearance.Text = "Appearance";
          this.tabPageAppearance.UseVisualStyleBackColor = true;
          // 
          // pnlButtons
          // 
          this.pnlButtons.Controls.Add(this.btnCancel);
          this.pnlButtons.Controls.Add(this.btnApply);
          this.pnlButtons.Controls.Add(this.btnOk);
          this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.pnlButtons.Location = new System.Drawing.Point(0, 371);
          this.pnlButtons.Name = "pnlButtons";
          this.pnlButtons.Size = new System.Drawing.Size(670, 41);
          this.pnlButtons.TabIndex = 1;
          // 
          // btnCancel
          // 
          this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnCancel.Location = new System.Drawing.Point(504, 15);
          this.btnCancel.Name = "btnCancel";
          this.btnCancel.Size = new System.Drawing.Size(75, 23);
          this.btnCancel.TabIndex = 2;
          this.btnCancel.Text = "Cancel";
          this.btnCancel.UseVisualStyleBackColor = true;
          this.btnCancel.Click += new EventHandler(OnCancel);
          // 
          // btnApply
          // 
          this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnApply.Location = new System.Drawing.Point(585, 15);
          this.btnApply.Name = "btnApply";
          this.btnApply.Size = new System.Drawing.Size(75, 23);
          this.btnApply.TabIndex = 1;
          this.btnApply.Text = "Apply";
          this.btnApply.UseVisualStyleBackColor = true;
          this.btnApply.Click += new EventHandler(OnApply);
          // 
          // btnOk
          // 
          this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnOk.Location = new System.Drawing.Point(423, 15);
          this.btnOk.Name = "btnOk";
          this.btnOk.Size = new System.Drawing.Size(75, 23);
          this.btnOk.TabIndex = 0;
          this.btnOk.Text = "OK";
          this.btnOk.UseVisualStyleBackColor = true;
          this.btnOk.Click += new EventHandler(OnOk);
          // 
          // gridHeaders
          // 
          this.gridHeaders.BackColor = System.Drawing.SystemColors.Window;
          this.gridHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
          this.gridHeaders.FocusSettings.PaintFocus = false;
          column1.Appearance.CaptionTextAlignment = ContentAlignment.MiddleLeft;
          column1.Appearance.CellTextAlignment = ContentAlignment.MiddleLeft;
          column1.Id = "Name";
          column1.Name = "Header";
          column1.Width = 90;
          header1.Columns.Add(column1);
          header1.Visible = false;
          this.gridHeaders.Headers.Add(header1);
          this.gridHeaders.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.ShowHover;
          this.gridHeaders.Location = new System.Drawing.Point(0, 30);
          this.gridHeaders.Name = "gridHeaders";
          this.gridHeaders.Size = new System.Drawing.Size(172, 341);
          this.gridHeaders.TabIndex = 1;
          this.gridHeaders.SelectionChanged += new EventHandler<GridRowEventArgs>(OnHeadersSelectionChanged);
          // 
          // gridColumns
          // 
          this.gridColumns.BackColor = System.Drawing.SystemColors.Window;
          this.gridColumns.Dock = System.Windows.Forms.DockStyle.Fill;
          column2.Editable = true;
          column2.Id = "Id";
          column2.Name = "Id";
          column2.Width = 80;
          column3.Editable = true;
          column3.Id = "Name";
          column3.Name = "Name";
          column3.Width = 80;
          column4.Editable = true;
          column4.Id = "Width";
          column4.Name = "Width";
          column4.Width = 50;
          column5.Editable = true;
          column5.Id = "Alignment";
          column5.Name = "Alignment";
          column5.Width = 120;
          column6.Editable = true;
          column6.Id = "Visible";
          column6.Name = "Visible";
          column6.Width = 45;
          column7.Editable = true;
          column7.Id = "Editable";
          column7.Name = "Editable";
          column7.Width = 60;
          header2.Columns.Add(column2);
          header2.Columns.Add(column3);
          header2.Columns.Add(column4);
          header2.Columns.Add(column5);
          header2.Columns.Add(column6);
          header2.Columns.Add(column7);
          this.gridColumns.Headers.Add(header2);
          this.gridColumns.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.ShowHover;
          this.gridColumns.Hierarchy.EnableHierarchicalLines = false;
          this.gridColumns.Highlighting.Enabled = false;
          this.gridColumns.Location = new System.Drawing.Point(1, 33);
          this.gridColumns.Name = "gridColumns";
          this.gridColumns.RowSelector.Visible = true;
          this.gridColumns.Selection.Sorted = true;
          this.gridColumns.Size = new System.Drawing.Size(486, 309);
          this.gridColumns.TabIndex = 2;
          // 
          // lbHeaders
          // 
          this.lbHeaders.AutoSize = true;
          this.lbHeaders.Location = new System.Drawing.Point(3, 8);
          this.lbHeaders.Name = "lbHeaders";
          this.lbHeaders.Size = new System.Drawing.Size(47, 13);
          this.lbHeaders.TabIndex = 2;
          this.lbHeaders.Text = "Headers";

            // propertyGridHeader
            // 
            this.propertyGridHeader.Dock = DockStyle.Fill;
            this.propertyGridHeader.Location = new Point(3, 3);
            this.propertyGridHeader.Name = "propertyGridHeader";
            this.propertyGridHeader.SelectedObject = null;
            this.propertyGridHeader.Size = new Size(482, 339);
            this.propertyGridHeader.TabIndex = 0;
            // 
            // HeaderDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(670, 412);
            this.Controls.Add(splitContainer);
            this.Controls.Add(this.pnlButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HeaderDesigner";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Header designer";
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            tabControl.ResumeLayout(false);
            tabPageColumns.ResumeLayout(false);
            this.pnlColumns.ResumeLayout(false);
            this.pnlColumns.PerformLayout();
            this.tabPageAppearance.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridHeaders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Row object for gridColumns. Every setter writes straight into the wrapped Column.
        /// </summary>
        public class ColumnInfo
        {
            private Column column;

            public ColumnInfo(Column column)
            {
                this.column = column;
            }

            public Column Column
            {
                get { return column; }
            }

            public string Id
            {
                get { return column.Id; }
                set
                {
                    // The id is set through column.impl.SetNewId, not through an Id setter on
                    // Column.
                    column.impl.SetNewId(value);
                }
            }

            public string Name
            {
                get { return column.Name; }
                set { column.Name = value; }
            }

            public int Width
            {
                get { return column.Width; }
                set { column.Width = value; }
            }

            /// <summary>
            /// Reads only the caption alignment but sets both the caption and the cell alignment,
            /// so a column whose two alignments differ shows its caption value.
            /// </summary>
            public ContentAlignment Alignment
            {
                get { return column.Appearance.CaptionTextAlignment; }
                set
                {
                    column.Appearance.CaptionTextAlignment = value;
                    column.Appearance.CellTextAlignment = value;
                }
            }

            [System.ComponentModel.Editor(typeof(CheckBoxEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public bool Visible
            {
                get { return column.Visible; }
                set { column.Visible = value; }
            }

            [System.ComponentModel.Editor(typeof(CheckBoxEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public bool Editable
            {
                get { return column.Editable; }
                set { column.Editable = value; }
            }
        }

        /// <summary>
        /// Row object for gridHeaders: it holds a cloned Header together with the row that shows
        /// it.
        /// </summary>
        public class HeaderInfo 
        {
            private readonly Header header;
            private Row row;

            public HeaderInfo(Header header)
            {
                this.header = header;
            }

            public Header Header
            {
                get { return header; }
            }

            public Row Row
            {
                get { return row; }
                set { row = value; }
            }

            /// <summary>
            /// Worked out on each read, so the labels renumber after a removal; the third row reads
            /// "Header 2". It returns plain "Header" until Row has been assigned.
            /// </summary>
            public string Name
            {
                get
                {
                    if (row == null)
                    {
                        return "Header";
                    }
                    return String.Format("Header {0}", row.VisibleIndex);
                }
            }
        }
    }
}
