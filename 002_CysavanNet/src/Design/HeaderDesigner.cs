/*
 * Provides a modal dialog that edits copies of a grid's headers and their columns, then writes
 * them back to the grid. Setting Grid fills the left grid with one HeaderInfo per cloned Header.
 * Selecting exactly one header lists its columns as ColumnInfo rows and shows the header in the
 * property grid. Column add, remove and move buttons change those rows and then rebuild the
 * selected header's column list from them. Apply replaces the grid's headers with fresh clones and
 * notifies its designer, if there is one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using Cysavan.Net.Ui;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Design
{
  [ToolboxItem(false)]
  public class HeaderDesigner : Form
  {
    private System.ComponentModel.IContainer components;
    private Panel pnlHeader;
    private Grid gridHeaders;
    private TabPage tabPageAppearance;
    private Panel pnlColumns;
    private Label lbColumns;
    private Panel pnlButtons;
    private Button btnCancel;
    private Button btnApply;
    private Button btnOk;
    private Grid gridColumns;
    private PropertyGrid propertyGridHeader;
    /// <summary>
    /// InitializeComponent must run first because it creates both grids that the following lines
    /// configure.
    /// </summary>
    public HeaderDesigner() {
      InitializeComponent();
      gridHeaders.Highlighting.Enabled = false;
      gridColumns.Highlighting.Enabled = false;
      gridColumns.EditInPlace.DropDownTextEditor = false;
    }

    private Grid grid;
    /// <summary>
    /// Each set calls Populate, which appends rows without clearing gridHeaders, so setting it
    /// twice lists every header twice; a null value throws in Populate.
    /// </summary>
    public Grid Grid {
      get { return grid; }
      set {
        grid = value;
        Populate();
      }
    }
    private IWindowsFormsEditorService editorService;
    public IWindowsFormsEditorService EditorService {
      get {
        return editorService;
      }
      set {
        editorService = value;
      }
    }
    /// <summary>
    /// Null unless exactly one header row is selected, so the column buttons do nothing while zero
    /// or several headers are selected.
    /// </summary>
    private HeaderInfo SelectedHeader {
      get {
        if (gridHeaders.Selection.Count == 1) {
          return (HeaderInfo)gridHeaders.Selection[0].DataObject;
        }
        return null;
      }
    }
    /// <summary>
    /// Each Header is cloned, so property edits made here act on the copy. The Row is stored on the
    /// HeaderInfo so its Name can report the row's position.
    /// </summary>
    private void Populate() {
      foreach (Header header in grid.Headers) {
        Header groupHeader = (Header)header.Clone();
        HeaderInfo headerInfo = new HeaderInfo(groupHeader);
        headerInfo.Row = gridHeaders.Rows.Add(headerInfo);
      }
      if (gridHeaders.Rows.Count > 0) {
        gridHeaders.Rows[0].Selected = true;
      }
    }
    /// <summary>
    /// Selection is cleared first so the new header is the only selected row, which SelectedHeader
    /// needs before it returns anything.
    /// </summary>
    private void OnAddHeader(object sender, EventArgs e) {
      HeaderInfo headerInfo = new HeaderInfo(new Header());
      headerInfo.Row = gridHeaders.Rows.Add(headerInfo);
      gridHeaders.Rows.ExpandAll();
      gridHeaders.Selection.Clear();
      headerInfo.Row.Selected = true;
    }

    /// <summary>
    /// The selection is copied first because removing rows changes it. The lowest visible index
    /// among the removed rows is then reselected, clamped to the new last row. Example: five rows,
    /// removing 3 and 4 gives tmp 3, the count becomes 3, tmp becomes 2, and row 2 is selected.
    /// Removing every row leaves tmp at -1, so nothing is selected.
    /// </summary>
    private void OnRemoveHeader(object sender, EventArgs e) {
      List<Row> itemsToDelete = new List<Row>(gridHeaders.Selection);
      int tmp = -1;
      foreach (Row row in itemsToDelete) {
        if (tmp == -1) {
          tmp = row.VisibleIndex;
        }
        if (tmp > row.VisibleIndex) {
          tmp = row.VisibleIndex;
        }
      }
      foreach (Row row in itemsToDelete) {
        gridHeaders.Rows.Remove(row);
      }
      if (tmp >= gridHeaders.Rows.Count) {
        tmp = gridHeaders.Rows.Count - 1;
      }
      if (tmp >= 0) {
        gridHeaders.Rows[tmp].Selected = true;
      }
      UpdateHeaderSelection();
    }

    private void OnHeadersSelectionChanged(object sender, Cysavan.Net.Ui.GridRowEventArgs e) {
      UpdateHeaderSelection();
    }
    /// <summary>
    /// The ColumnInfo rows wrap the header's own Column objects, so editing a cell changes the
    /// header's column directly.
    /// </summary>
    private void UpdateHeaderSelection() {
      gridColumns.Rows.Clear();
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        foreach (Column column in headerInfo.Header.Columns) {
          gridColumns.Rows.Add(new ColumnInfo(column));
        }
      }
      propertyGridHeader.SelectedObject = (headerInfo != null) ? headerInfo.Header : null;
    }

    /// <summary>
    /// Headers are cloned again on the way out, so further edits in the dialog after Apply do not
    /// reach the headers already applied. The designer is found only when the grid sits in a
    /// container that is an IDesignerHost.
    /// </summary>
    private void OnApply(object sender, EventArgs e) {
      // Header
      grid.Headers.Clear();
      foreach (Row row in gridHeaders.Rows) {
        HeaderInfo headerInfo = (HeaderInfo)row.DataObject;
        Header header = (Header)headerInfo.Header.Clone();
        grid.Headers.Add(header);        
      }
      IDesignerHost host = grid.Container as IDesignerHost;
      GridDesigner designer = (host != null) ? host.GetDesigner(grid) as GridDesigner : null;
      if (designer != null) {
        designer.NotifyComponentChanged();
      }
    }
    /// <summary>
    /// Apply runs before the dialog closes, so OK commits the same state that Apply would.
    /// </summary>
    private void OnOk(object sender, EventArgs e) {
      OnApply(sender, e);
      DialogResult = DialogResult.OK;
      Close();
    }

    private void OnCancel(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.Windows.Forms.SplitContainer splitContainer;
      System.Windows.Forms.Label lbHeaders;
      System.Windows.Forms.Button btnHeaderRemove;
      System.Windows.Forms.Button btnHeaderAdd;
      System.Windows.Forms.TabControl tabControl;
      System.Windows.Forms.TabPage tabPageColumns;
      System.Windows.Forms.Button btnColumnDown;
      System.Windows.Forms.Button btnColumnUp;
      System.Windows.Forms.Button btnColumnRemove;
      System.Windows.Forms.Button btnColumnAdd;

      Cysavan.Net.Ui.Header header = new Cysavan.Net.Ui.Header();
      Cysavan.Net.Ui.Column columnName = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
      Cysavan.Net.Ui.Column columnId = new Cysavan.Net.Ui.Column();

      Cysavan.Net.Ui.Column columnName2 = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column columnWidth = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column columnAlignment = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column columnReadonly = new Cysavan.Net.Ui.Column();
      Cysavan.Net.Ui.Column columnDiplsay = new Cysavan.Net.Ui.Column();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderDesigner));
      this.pnlHeader = new System.Windows.Forms.Panel();
      this.pnlColumns = new System.Windows.Forms.Panel();
      this.lbColumns = new System.Windows.Forms.Label();
      this.tabPageAppearance = new System.Windows.Forms.TabPage();
      this.pnlButtons = new System.Windows.Forms.Panel();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnApply = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.gridHeaders = new Cysavan.Net.Ui.Grid();
      this.gridColumns = new Cysavan.Net.Ui.Grid();
      this.propertyGridHeader = new Cysavan.Net.Design.PropertyGrid();
      splitContainer = new System.Windows.Forms.SplitContainer();
      lbHeaders = new System.Windows.Forms.Label();
      btnHeaderRemove = new System.Windows.Forms.Button();
      btnHeaderAdd = new System.Windows.Forms.Button();
      tabControl = new System.Windows.Forms.TabControl();
      tabPageColumns = new System.Windows.Forms.TabPage();
      btnColumnDown = new System.Windows.Forms.Button();
      btnColumnUp = new System.Windows.Forms.Button();
      btnColumnRemove = new System.Windows.Forms.Button();
      btnColumnAdd = new System.Windows.Forms.Button();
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
      this.pnlHeader.Controls.Add(lbHeaders);
      this.pnlHeader.Controls.Add(btnHeaderRemove);
      this.pnlHeader.Controls.Add(btnHeaderAdd);
      this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlHeader.Location = new System.Drawing.Point(0, 0);
      this.pnlHeader.Name = "pnlHeader";
      this.pnlHeader.Size = new System.Drawing.Size(172, 30);
      this.pnlHeader.TabIndex = 0;
      // 
      // lbHeaders
      // 
      lbHeaders.AutoSize = true;
      lbHeaders.Location = new System.Drawing.Point(3, 8);
      lbHeaders.Name = "lbHeaders";
      lbHeaders.Size = new System.Drawing.Size(47, 13);
      lbHeaders.TabIndex = 2;
      lbHeaders.Text = "Headers";
      // 
      // btnHeaderRemove
      // 
      btnHeaderRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnHeaderRemove.Image = Resource.icon_delete;
      btnHeaderRemove.Location = new System.Drawing.Point(142, 3);
      btnHeaderRemove.Name = "btnHeaderRemove";
      btnHeaderRemove.Size = new System.Drawing.Size(27, 23);
      btnHeaderRemove.TabIndex = 1;
      btnHeaderRemove.UseVisualStyleBackColor = true;
      btnHeaderRemove.Click += new System.EventHandler(this.OnRemoveHeader);
      // 
      // btnHeaderAdd
      // 
      btnHeaderAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnHeaderAdd.Image = Resource.icon_add;
      btnHeaderAdd.Location = new System.Drawing.Point(109, 3);
      btnHeaderAdd.Name = "btnHeaderAdd";
      btnHeaderAdd.Size = new System.Drawing.Size(27, 23);
      btnHeaderAdd.TabIndex = 0;
      btnHeaderAdd.UseVisualStyleBackColor = true;
      btnHeaderAdd.Click += new System.EventHandler(this.OnAddHeader);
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
      this.pnlColumns.Controls.Add(btnColumnDown);
      this.pnlColumns.Controls.Add(btnColumnUp);
      this.pnlColumns.Controls.Add(this.lbColumns);
      this.pnlColumns.Controls.Add(btnColumnRemove);
      this.pnlColumns.Controls.Add(btnColumnAdd);
      this.pnlColumns.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlColumns.Location = new System.Drawing.Point(1, 3);
      this.pnlColumns.Name = "pnlColumns";
      this.pnlColumns.Size = new System.Drawing.Size(486, 30);
      this.pnlColumns.TabIndex = 1;
      // 
      // btnColumnDown
      // 
      btnColumnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnColumnDown.Image = Resource.arrow_down;
      btnColumnDown.Location = new System.Drawing.Point(353, 3);
      btnColumnDown.Name = "btnColumnDown";
      btnColumnDown.Size = new System.Drawing.Size(27, 23);
      btnColumnDown.TabIndex = 4;
      btnColumnDown.UseVisualStyleBackColor = true;
      btnColumnDown.Click += new System.EventHandler(this.OnColumnDown);
      // 
      // btnColumnUp
      // 
      btnColumnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnColumnUp.Image = Resource.arrow_up;
      btnColumnUp.Location = new System.Drawing.Point(321, 3);
      btnColumnUp.Name = "btnColumnUp";
      btnColumnUp.Size = new System.Drawing.Size(27, 23);
      btnColumnUp.TabIndex = 3;
      btnColumnUp.UseVisualStyleBackColor = true;
      btnColumnUp.Click += new System.EventHandler(this.OnColumnUp);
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
      btnColumnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnColumnRemove.Image = Resource.icon_delete;
      btnColumnRemove.Location = new System.Drawing.Point(450, 3);
      btnColumnRemove.Name = "btnColumnRemove";
      btnColumnRemove.Size = new System.Drawing.Size(27, 23);
      btnColumnRemove.TabIndex = 1;
      btnColumnRemove.UseVisualStyleBackColor = true;
      btnColumnRemove.Click += new System.EventHandler(this.OnColumnRemove);
      // 
      // btnColumnAdd
      // 
      btnColumnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      btnColumnAdd.Image = Resource.icon_add;
      btnColumnAdd.Location = new System.Drawing.Point(417, 3);
      btnColumnAdd.Name = "btnColumnAdd";
      btnColumnAdd.Size = new System.Drawing.Size(27, 23);
      btnColumnAdd.TabIndex = 0;
      btnColumnAdd.UseVisualStyleBackColor = true;
      btnColumnAdd.Click += new System.EventHandler(this.OnColumnAdd);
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
      this.btnCancel.Click += new System.EventHandler(this.OnCancel);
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
      this.btnApply.Click += new System.EventHandler(this.OnApply);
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
      this.btnOk.Click += new System.EventHandler(this.OnOk);
      // 
      // gridHeaders
      // 
      this.gridHeaders.BackColor = System.Drawing.SystemColors.Window;
      this.gridHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridHeaders.FocusSettings.PaintFocus = false;
      columnName.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      columnName.Appearance.CellTextAlignment = new Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleLeft);
      columnName.Id = "Name";
      columnName.Name = "Header";
      columnName.Width = 90;
      header.Columns.Add(columnName);
      header.Visible = false;
      this.gridHeaders.Headers.Add(header);
      this.gridHeaders.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
      this.gridHeaders.Location = new System.Drawing.Point(0, 30);
      this.gridHeaders.Name = "gridHeaders";
      this.gridHeaders.Size = new System.Drawing.Size(172, 341);
      this.gridHeaders.TabIndex = 1;
      this.gridHeaders.SelectionChanged += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.OnHeadersSelectionChanged);
      // 
      // gridColumns
      // 
      this.gridColumns.BackColor = System.Drawing.SystemColors.Window;
      this.gridColumns.Dock = System.Windows.Forms.DockStyle.Fill;
      columnId.Editable = true;
      columnId.Id = "Id";
      columnId.Name = "Id";
      columnId.Width = 80;
      columnName2.Editable = true;
      columnName2.Id = "Name";
      columnName2.Name = "Name";
      columnName2.Width = 80;
      columnWidth.Editable = true;
      columnWidth.Id = "Width";
      columnWidth.Name = "Width";
      columnWidth.Width = 50;
      columnAlignment.Editable = true;
      columnAlignment.Id = "Alignment";
      columnAlignment.Name = "Alignment";
      columnAlignment.Width = 120;
      columnDiplsay.Editable = true;
      columnDiplsay.Id = "Visible";
      columnDiplsay.Name = "Visible";
      columnDiplsay.Width = 45;
      columnReadonly.Editable = true;
      columnReadonly.Id = "Editable";
      columnReadonly.Name = "Editable";
      columnReadonly.Width = 60;
      header2.Columns.Add(columnId);
      header2.Columns.Add(columnName2);
      header2.Columns.Add(columnWidth);
      header2.Columns.Add(columnAlignment);
      header2.Columns.Add(columnDiplsay);
      header2.Columns.Add(columnReadonly);
      this.gridColumns.Headers.Add(header2);
      this.gridColumns.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
      this.gridColumns.Hierarchy.EnableHierarchicalLines = false;
      this.gridColumns.Highlighting.Enabled = false;
      this.gridColumns.Location = new System.Drawing.Point(1, 33);
      this.gridColumns.Name = "gridColumns";
      this.gridColumns.RowSelector.Visible = true;
      this.gridColumns.Selection.Sorted = true;
      this.gridColumns.Size = new System.Drawing.Size(486, 309);
      this.gridColumns.TabIndex = 2;
      // 
      // propertyGridHeader
      // 
      this.propertyGridHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGridHeader.Location = new System.Drawing.Point(3, 3);
      this.propertyGridHeader.Name = "propertyGridHeader";
      this.propertyGridHeader.SelectedObject = null;
      this.propertyGridHeader.Size = new System.Drawing.Size(482, 339);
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
    /// <summary>
    /// Each selected row swaps places with the row above it unless that row is also selected, so a
    /// selected block at the top stays put. Example: rows A,B,C,D with B and C selected give
    /// B,A,C,D after B moves and B,C,A,D after C moves.
    /// </summary>
    private void OnColumnUp(object sender, EventArgs e) {
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        List<Row> selectedRows = new List<Row>(gridColumns.Selection);
        for (int i = 0; i < selectedRows.Count; i++) {
          int index = selectedRows[i].VisibleChildIndex;
          Row another = (index > 0) ? gridColumns.Rows[index - 1] : null;
          if ((another != null) && (!another.Selected)) {
            Row thisRow = selectedRows[i];
            int temp = another.VisibleChildIndex;
            int thisIndex = thisRow.VisibleChildIndex;
            another.VisibleChildIndex = thisIndex;
            thisRow.VisibleChildIndex = temp;
          }
        }
        UpdateColumns();
      }
    }
    /// <summary>
    /// The loop runs from the last selected row backwards, so the lowest row moves first and the
    /// selected rows above it are not blocked by one another.
    /// </summary>
    private void OnColumnDown(object sender, EventArgs e) {
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        List<Row> selectedRows = new List<Row>(gridColumns.Selection);
        for (int i = selectedRows.Count - 1; i >= 0; i--) {
          int index = selectedRows[i].VisibleChildIndex;
          Row another = (index < gridColumns.Rows.Count - 1) ? gridColumns.Rows[index + 1] : null;
          if ((another != null) && (!another.Selected)) {
            Row thisRow = selectedRows[i];
            int temp = another.VisibleChildIndex;
            int thisIndex = thisRow.VisibleChildIndex;
            another.VisibleChildIndex = thisIndex;
            thisRow.VisibleChildIndex = temp;
          }
        }
        UpdateColumns();
      }
    }
    /// <summary>
    /// The candidate id starts at "Column N", where N is the current column count, and N increases
    /// until no column has that id, for at most 1000 tries. Example: with ids "Column 0" and
    /// "Column 2", N starts at 2, which is taken, so "Column 3" is used.
    /// </summary>
    private void OnColumnAdd(object sender, EventArgs e) {
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        int nextColumn = headerInfo.Header.Columns.Count;
        string id = "Column " + nextColumn;
        for (int i = 0; i < 1000; i++) {
          bool contains = false;
          foreach (Column column in headerInfo.Header.Columns) {
            if (object.Equals(id, column.Id)) {
              contains = true;
              break;
            }
          }
          if (!contains) {
            break;
          }
          nextColumn++;
          id = "Column " + nextColumn;
        }        
        Column newColumn = new Column(id);
        ColumnInfo columnInfo = new ColumnInfo(newColumn);
        gridColumns.Rows.Add(columnInfo);
        UpdateColumns();
      }
    }
    /// <summary>
    /// The selection is copied before removal because removing rows changes the live selection.
    /// </summary>
    private void OnColumnRemove(object sender, EventArgs e) {
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        List<Row> itemsToDelete = new List<Row>(gridColumns.Selection);
        foreach (Row row in itemsToDelete) {
          gridColumns.Rows.Remove(row);
        }
        UpdateColumns();
      }
    }
    /// <summary>
    /// This is the only place where adds, removes and reorders reach the Header. It rebuilds the
    /// column list in gridColumns row order, so every column operation ends by calling it.
    /// </summary>
    private void UpdateColumns() {
      HeaderInfo headerInfo = SelectedHeader;
      if (headerInfo != null) {
        headerInfo.Header.Columns.Clear();
        foreach (Row row in gridColumns.Rows) {
          headerInfo.Header.Columns.Add(((ColumnInfo)row.DataObject).Column);
        }
      }
    }
    #endregion
    /// <summary>
    /// Serves as the row object of gridColumns; its property names match the ids of that grid's
    /// columns.
    /// </summary>
    public class ColumnInfo {
      public ColumnInfo(Column column) {
        this.column = column;
      }
      private Column column;
      public Column Column {
        get { return column; }
      }
      public string Id {
        get { return column.Id; }
        // The id changes through column.impl.SetNewId instead of a property setter on Column.
        set { column.impl.SetNewId(value); }
      }
      public string Name {
        get { return column.Name; }
        set { column.Name = value; }
      }
      public int Width {
        get { return column.Width; }
        set { column.Width = value; }
      }
      public ContentAlignment Alignment {
        // The getter reads only the caption alignment, while the setter applies the value to both
        // caption and cell text.
        get { return column.Appearance.CaptionTextAlignment; }
        set {
          column.Appearance.CaptionTextAlignment = value;
          column.Appearance.CellTextAlignment = value;
        }
      }
      [Editor(typeof(CheckBoxEditor), typeof(UITypeEditor))]
      public bool Visible {
        get { return column.Visible; }
        set { column.Visible = value; }
      }
      [Editor(typeof(CheckBoxEditor), typeof(UITypeEditor))]
      public bool Editable {
        get { return column.Editable; }
        set { column.Editable = value; }
      }
    }
    public class HeaderInfo {
      private readonly Header header;
      public HeaderInfo(Header header) {
        this.header = header;
      }
      public Header Header {
        get { return header; }
      }
      private Row row;
      public Row Row {
        get { return row; }
        set { row = value; }
      }
      /// <summary>
      /// Gives the text shown in gridHeaders' single "Name" column: "Header" before Row is set,
      /// otherwise the row's visible index, so the third row reads "Header 2".
      /// </summary>
      public string Name {
        get {
          if (row == null) {
            return "Header";
          }
          return string.Format("Header {0}", row.VisibleIndex);
        }
      }
    }
  }
}
