using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
  internal partial class GridHeaderDesignerControl
  {
    private IContainer components;
    private Panel panel1;
    private Panel panel2;
    private Label label1;
    private RoundButton btnHeaderRemove;
    private RoundButton btnHeaderAdd;
    private TabControl tabControl1;
    private TabPage tabPage1;
    private Panel panel3;
    private Panel panel4;
    private RoundButton btnColumnRemove;
    private RoundButton btnColumnAdd;
    private Label label2;
    private TabPage tabPage2;
    private DesignGrid _gridHeaders;
    private DesignGrid _gridColumns;
    private SplitContainer _splitContainerColumns;
    private PropertyGrid _propertyColumn;
    private PropertyGrid _propertyHeader;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.panel1 = new Panel();
      this.panel2 = new Panel();
      this.label1 = new Label();
      this.tabControl1 = new TabControl();
      this.tabPage1 = new TabPage();
      this._splitContainerColumns = new SplitContainer();
      this.panel3 = new Panel();
      this.panel4 = new Panel();
      this.label2 = new Label();
      this._propertyColumn = new PropertyGrid();
      this.tabPage2 = new TabPage();
      this._propertyHeader = new PropertyGrid();
      this._gridColumns = new DesignGrid();
      this.btnColumnRemove = new RoundButton();
      this.btnColumnAdd = new RoundButton();
      this._gridHeaders = new DesignGrid();
      this.btnHeaderRemove = new RoundButton();
      this.btnHeaderAdd = new RoundButton();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this._splitContainerColumns.Panel1.SuspendLayout();
      this._splitContainerColumns.Panel2.SuspendLayout();
      this._splitContainerColumns.SuspendLayout();
      this.panel3.SuspendLayout();
      this.panel4.SuspendLayout();
      this.tabPage2.SuspendLayout();
      ((ISupportInitialize)(this._gridColumns)).BeginInit();
      ((ISupportInitialize)(this._gridHeaders)).BeginInit();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this._gridHeaders);
      this.panel1.Controls.Add(this.panel2);
      this.panel1.Dock = DockStyle.Left;
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(145, 354);
      this.panel1.TabIndex = 0;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.btnHeaderRemove);
      this.panel2.Controls.Add(this.btnHeaderAdd);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Dock = DockStyle.Top;
      this.panel2.Location = new Point(0, 0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new Size(145, 26);
      this.panel2.TabIndex = 0;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new Point(4, 5);
      this.label1.Name = "label1";
      this.label1.Size = new Size(47, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Headers";
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Dock = DockStyle.Fill;
      this.tabControl1.Location = new Point(145, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new Size(427, 354);
      this.tabControl1.TabIndex = 1;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this._splitContainerColumns);
      this.tabPage1.Location = new Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new Padding(3);
      this.tabPage1.Size = new Size(419, 328);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Column settings";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // _splitContainerColumns
      // 
      this._splitContainerColumns.Dock = DockStyle.Fill;
      this._splitContainerColumns.FixedPanel = FixedPanel.Panel1;
      this._splitContainerColumns.Location = new Point(3, 3);
      this._splitContainerColumns.Name = "_splitContainerColumns";
      this._splitContainerColumns.Panel1.Controls.Add(this.panel3);
      this._splitContainerColumns.Panel1MinSize = 137;
      this._splitContainerColumns.Panel2.Controls.Add(this._propertyColumn);
      this._splitContainerColumns.Size = new Size(413, 322);
      this._splitContainerColumns.SplitterDistance = 137;
      this._splitContainerColumns.TabIndex = 2;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this._gridColumns);
      this.panel3.Controls.Add(this.panel4);
      this.panel3.Dock = DockStyle.Fill;
      this.panel3.Location = new Point(0, 0);
      this.panel3.Name = "panel3";
      this.panel3.Size = new Size(137, 322);
      this.panel3.TabIndex = 1;
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.btnColumnRemove);
      this.panel4.Controls.Add(this.btnColumnAdd);
      this.panel4.Controls.Add(this.label2);
      this.panel4.Dock = DockStyle.Top;
      this.panel4.Location = new Point(0, 0);
      this.panel4.Name = "panel4";
      this.panel4.Size = new Size(137, 26);
      this.panel4.TabIndex = 0;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new Point(4, 5);
      this.label2.Name = "label2";
      this.label2.Size = new Size(47, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Columns";
      // 
      // _propertyColumn
      // 
      this._propertyColumn.Dock = DockStyle.Fill;
      this._propertyColumn.Location = new Point(0, 0);
      this._propertyColumn.Name = "_propertyColumn";
      this._propertyColumn.Size = new Size(272, 322);
      this._propertyColumn.TabIndex = 0;
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this._propertyHeader);
      this.tabPage2.Location = new Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new Padding(3);
      this.tabPage2.Size = new Size(419, 328);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Header settings";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // _propertyHeader
      // 
      this._propertyHeader.Dock = DockStyle.Fill;
      this._propertyHeader.Location = new Point(3, 3);
      this._propertyHeader.Name = "_propertyHeader";
      this._propertyHeader.Size = new Size(413, 322);
      this._propertyHeader.TabIndex = 1;
      // 
      // _gridColumns
      // 
      this._gridColumns.AllowDrop = true;
      this._gridColumns.DataConnection.AllowEdit = false;
      this._gridColumns.DataConnection.AllowNew = false;
      this._gridColumns.DataMember = null;
      this._gridColumns.Dock = DockStyle.Fill;
      this._gridColumns.DragAndDrop.AllowedDragEffects = DragDropEffects.Move;
      this._gridColumns.DragAndDrop.AllowedDropEffects = DragDropEffects.Move;
      this._gridColumns.DragAndDrop.DropMode = GridDropMode.FlatAndAsChild;
      this._gridColumns.DragAndDrop.Enabled = true;
      this._gridColumns.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
      this._gridColumns.Location = new Point(0, 26);
      this._gridColumns.Name = "_gridColumns";
      this._gridColumns.Size = new Size(137, 296);
      this._gridColumns.TabIndex = 2;
      this._gridColumns.Text = "grid2";
      this._gridColumns.KeyDown += new KeyEventHandler(this.OnGridColumns_KeyDown);
      this._gridColumns.FocusedRowChanged += this.OnGridColumns_FocusedRowChanged;
      this._gridColumns.DragDropContent += this.OnGridColumnsDropContent;
      // 
      // btnColumnRemove
      // 
      this.btnColumnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnColumnRemove.ImageIndex = 0;
      this.btnColumnRemove.Location = new Point(99, 3);
      this.btnColumnRemove.Name = "btnColumnRemove";
      this.btnColumnRemove.Size = new Size(31, 19);
      this.btnColumnRemove.TabIndex = 2;
      this.btnColumnRemove.DoubleClick += new System.EventHandler(this.OnRemoveColumnClick);
      this.btnColumnRemove.Click += new System.EventHandler(this.OnRemoveColumnClick);
      // 
      // btnColumnAdd
      // 
      this.btnColumnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnColumnAdd.ImageIndex = 0;
      this.btnColumnAdd.Location = new Point(62, 3);
      this.btnColumnAdd.Name = "btnColumnAdd";
      this.btnColumnAdd.Size = new Size(31, 19);
      this.btnColumnAdd.TabIndex = 1;
      this.btnColumnAdd.DoubleClick += new System.EventHandler(this.OnAddColumn);
      this.btnColumnAdd.Click += new System.EventHandler(this.OnAddColumn);
      // 
      // _gridHeaders
      // 
      this._gridHeaders.DataConnection.AllowEdit = false;
      this._gridHeaders.DataConnection.AllowNew = false;
      this._gridHeaders.DataMember = null;
      this._gridHeaders.Dock = DockStyle.Fill;
      this._gridHeaders.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
      this._gridHeaders.Location = new Point(0, 26);
      this._gridHeaders.Name = "_gridHeaders";
      this._gridHeaders.Size = new Size(145, 328);
      this._gridHeaders.TabIndex = 1;
      this._gridHeaders.Text = "grid1";
      this._gridHeaders.SelectionChanged += this.OnHeadersSelectionChanged;
      this._gridHeaders.KeyDown += new KeyEventHandler(this.OnGridHeaderKeyDown);
      // 
      // btnHeaderRemove
      // 
      this.btnHeaderRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnHeaderRemove.ImageIndex = 0;
      this.btnHeaderRemove.Location = new Point(104, 3);
      this.btnHeaderRemove.Name = "btnHeaderRemove";
      this.btnHeaderRemove.Size = new Size(31, 19);
      this.btnHeaderRemove.TabIndex = 2;
      this.btnHeaderRemove.DoubleClick += new System.EventHandler(this.OnRemoveHeaderClick);
      this.btnHeaderRemove.Click += new System.EventHandler(this.OnRemoveHeaderClick);
      // 
      // btnHeaderAdd
      // 
      this.btnHeaderAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnHeaderAdd.ImageIndex = 0;
      this.btnHeaderAdd.Location = new Point(67, 3);
      this.btnHeaderAdd.Name = "btnHeaderAdd";
      this.btnHeaderAdd.Size = new Size(31, 19);
      this.btnHeaderAdd.TabIndex = 1;
      this.btnHeaderAdd.DoubleClick += new System.EventHandler(this.OnAddHeaderClick);
      this.btnHeaderAdd.Click += new System.EventHandler(this.OnAddHeaderClick);
      // 
      // GridHeaderDesignerControl
      // 
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.panel1);
      this.Name = "GridHeaderDesignerControl";
      this.Size = new Size(572, 354);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this._splitContainerColumns.Panel1.ResumeLayout(false);
      this._splitContainerColumns.Panel2.ResumeLayout(false);
      this._splitContainerColumns.ResumeLayout(false);
      this.panel3.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      this.tabPage2.ResumeLayout(false);
      ((ISupportInitialize)(this._gridColumns)).EndInit();
      ((ISupportInitialize)(this._gridHeaders)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
