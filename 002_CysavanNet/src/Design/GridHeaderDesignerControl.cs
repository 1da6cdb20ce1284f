/*
 * Lets a user edit the header levels of a grid and the columns within each level. The left grid
 * holds one HeaderInfo per level, the right grid lists the columns of the single selected level,
 * and two property grids edit the chosen header and column. Setting Component fills the level list
 * from a grid, and HeaderCollection reads the Header objects back in row order. After removals and
 * drag moves, the header's columns are cleared and refilled from the column grid's rows, so row
 * order decides column order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design {
	[ToolboxItem(false)]
	public class GridHeaderDesignerControl : UserControl {
		private Ui.Grid _grid;
		/// <summary>
		/// Level whose columns are shown; null when no header row or more than one is selected, and
		/// compared by reference in UpdateColumns to decide whether to rebuild the column list.
		/// </summary>
		private HeaderInfo _header;

		/// <summary>
		/// Points the header property grid at the current level's Header, and disables it when
		/// there is no current level.
		/// </summary>
		private void UpdateHeaderSerrings() {
			_propertyHeader.SelectedObject = _header != null ? _header.Header : null;
			_propertyHeader.Enabled = _header != null;
		}

		public GridHeaderDesignerControl() {
			InitializeComponent();
			this.btnHeaderAdd.Image = Resources.icon_add;
			this.btnHeaderRemove.Image = Resources.icon_delete;
			this.btnColumnAdd.Image = Resources.icon_add;
			this.btnColumnRemove.Image = Resources.icon_delete;
			// Both grids get one hidden header with a single "Name" column, so each row shows only
			// its name; headers allow one selection, columns allow several.
			_gridHeaders.Selection.MultipleEnabled = false;
			_gridHeaders.Selection.LassoSelectionEnabled = false;
			_gridHeaders.Headers.Add(new Header());
			_gridHeaders.Headers[0].Add(new Column("Name"));
			_gridHeaders.Headers[0].Visible = false;
			_gridHeaders.Headers[0].CanResizeColumns = false;
			_gridHeaders.Headers[0]["Name"].Width = 100;
			_gridHeaders.Highlighting.Enabled = false;
			_gridColumns.Selection.MultipleEnabled = true;
			_gridColumns.Selection.LassoSelectionEnabled = false;
			_gridColumns.Headers.Add(new Header());
			_gridColumns.Headers[0].Add(new Column("Name"));
			_gridColumns.Headers[0].Visible = false;
			_gridColumns.Headers[0].CanResizeColumns = false;
			_gridColumns.Headers[0]["Name"].Width = 100;
			_gridColumns.Highlighting.Enabled = false;
			_gridColumns.Selection.Sorted = true;
			// With no rows yet, this leaves _header null, disables the column split container and
			// disables the header property grid.
			UpdateColumns();
			UpdateHeaderSerrings();
		}

		public Net.Ui.Grid Component {
			get { return _grid; }
			set {
				_grid = value;
				_gridHeaders.Rows.Clear();
				// Each Header of the given grid is wrapped in a new HeaderInfo, which builds its
				// own Header and copies three settings into it.
				if (value != null) {
					foreach (Header header in value.Headers)
						_gridHeaders.Rows.Add(new HeaderInfo(header));
				}
				UpdateHeaderNames();
				// Selects and focuses the first level, if any, so it becomes the current
				// selection.
				if (_gridHeaders.Rows.Count > 0) {
					_gridHeaders.Rows[0].Selected = true;
					_gridHeaders.Rows[0].Focused = true;
				}
			}
		}

		/// <summary>
		/// Returns the HeaderInfo.Header objects in row order; rows whose DataObject is not a
		/// HeaderInfo are skipped, and an empty grid gives an empty list.
		/// </summary>
		public IEnumerable<Header> HeaderCollection {
			get {
				var collection = new List<Header>();
				foreach (Row row in _gridHeaders.Rows) {
					var info = row.DataObject as HeaderInfo;
					if (info != null)
						collection.Add(info.Header);
				}
				return collection;
			}
		}

		private void OnAddHeaderClick(object sender, EventArgs e) {
			Row row = _gridHeaders.Rows.Add(new HeaderInfo());
			_gridHeaders.Selection.Clear();
			row.Selected = true;
			row.Focused = true;
			UpdateHeaderNames();
			_gridHeaders.Select();
		}

		private void OnRemoveHeaderClick(object sender, EventArgs e) {
			if (_gridHeaders.Selection.Count > 0) {
				int index = _gridHeaders.Selection[0].VisibleIndex;
				_gridHeaders.Selection[0].Remove();
				// Clamps the old position to the new last row: removing index 2 of 3 rows gives
				// Min(1, 2) = 1; removing the only row gives -1, so nothing is selected.
				index = Math.Min(_gridHeaders.Rows.Count - 1, index);
				if (index >= 0) {
					_gridHeaders.Rows[index].Selected = true;
					_gridHeaders.Rows[index].Focused = true;
				}
				UpdateHeaderNames();
			}
			UpdateColumns();
			UpdateHeaderSerrings();
			_gridHeaders.Select();
		}

		/// <summary>
		/// Names rows by position, so after removing level 1 of 3, the old level 2 is renamed
		/// "Header, level 1".
		/// </summary>
		private void UpdateHeaderNames() {
			for (int i = 0; i < _gridHeaders.Rows.Count; i++) {
				_gridHeaders.Rows[i]["Name"].Value = "Header, level " + i;
			}
		}

		private void OnHeadersSelectionChanged(object sender, GridRowEventArgs e) {
			UpdateColumns();
			UpdateHeaderSerrings();
		}

		private void OnGridHeaderKeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Delete)
				OnRemoveHeaderClick(sender, EventArgs.Empty);
		}

		private void UpdateColumns() {
			// The column property grid is cleared on every call; a column is shown again only when
			// the column grid's focused row changes.
			_propertyColumn.SelectedObject = null;
			var header = (HeaderInfo)(_gridHeaders.Selection.Count == 1 ? _gridHeaders.Selection[0].DataObject : null);
			// The column list is rebuilt only when the selected level changes, so repeated
			// selection events keep the current column rows.
			if (!ReferenceEquals(header, _header)) {
				_header = header;
				_gridColumns.Rows.Clear();
				if (_header != null) {
					foreach (Column column in _header.Header)
						_gridColumns.Rows.Add(column);
					// Restores the column last focused for this level, if that index is still
					// within the rows.
					if (_header.SelectedColumn >= 0 && _header.SelectedColumn < _gridColumns.Rows.Count) {
						_gridColumns.Selection.Clear();
						_gridColumns.Rows[_header.SelectedColumn].Selected = true;
						_gridColumns.Rows[_header.SelectedColumn].Focused = true;
					}
				}
			}
			_splitContainerColumns.Enabled = _header != null;
		}

		private void OnAddColumn(object sender, EventArgs e) {
			if (_header != null) {
				var column = new Column(_header.BuildColumnName());
				column._allowIdChangies = true;
				// Adds the column to both the header and the grid so the two stay in the same
				// order.
				_header.Header.Add(column);
				var row = _gridColumns.Rows.Add(column);
				_gridColumns.Selection.Clear();
				row.Selected = true;
				row.Focused = true;
			}
			_gridColumns.Select();
		}

		private void OnRemoveColumnClick(object sender, EventArgs e) {
			if (_header != null && _gridColumns.Selection.Count > 0) {
				int index = _gridColumns.Selection[0].VisibleIndex;
				// Copies the selection first, since removing rows changes the live selection.
				var selection = new List<Row>(_gridColumns.Selection);
				foreach (Row row in selection)
					row.Remove();
				index = Math.Min(_gridColumns.Rows.Count - 1, index);
				if (index >= 0) {
					_gridColumns.Rows[index].Selected = true;
					_gridColumns.Rows[index].Focused = true;
				}
				// Rebuilds the header from the remaining rows, so the header matches the grid's
				// order and contents.
				_header.Header.Clear();
				foreach (Row row in _gridColumns.Rows)
					_header.Header.Add((Column)row.DataObject);
			}
			_gridColumns.Select();
		}

		private void OnGridColumnsDropContent(object sender, DragDropContentEventArgs e) {
			// Performs the move in the grid, then copies the new row order into the header.
			e.DoMove();
			e.Handled = true;
			if (_header != null) {
				_header.Header.Clear();
				foreach (Row row in _gridColumns.Rows)
					_header.Header.Add((Column)row.DataObject);
			}
		}

		private void OnGridColumns_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Delete)
				OnRemoveColumnClick(sender, EventArgs.Empty);
		}

		private void OnGridColumns_FocusedRowChanged(object sender, FocusedRowEventArgs e) {
			Row row = _gridColumns.FocusedRow;
			_propertyColumn.SelectedObject = row != null ? row.DataObject : null;
			// Stores the visible index so UpdateColumns can refocus this column when the level is
			// selected again.
			if (row != null && _header != null)
				_header.SelectedColumn = row.VisibleIndex;
		}

		#region Inner classes

		private class HeaderInfo : INotifyPropertyChanged {
			private readonly Header _header;
			private string _name;
			/// <summary>
			/// Counter for generated column names; it starts at 1 for each HeaderInfo and only
			/// grows.
			/// </summary>
			private int _count = 1;
			private int _selectedColumn;

			public HeaderInfo() {
				_header = new Header();
			}

			public HeaderInfo(Header header) {
				_header = new Header();
				_header.SerializationState = header.SerializationState;
				_header.CanResizeColumns = header.CanResizeColumns;
				_header.Configurable = header.Configurable;
				foreach (Column column in _header)
					column._allowIdChangies = true;
			}

			public string Name {
				get { return _name; }
				set {
					_name = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Name"));
				}
			}

			public Header Header {
				get { return _header; }
			}

			public int SelectedColumn {
				get { return _selectedColumn; }
				set { _selectedColumn = value; }
			}

			public string BuildColumnName() {
				// Tries "Column N" for rising N until no column Id matches: with _count 1 and
				// "Column 1" taken, it returns "Column 2" and leaves _count at 3. After 10000
				// clashes, the last candidate is returned unchecked.
				var name = "Column " + (_count++);
				for (int i = 0; i < 10000; i++) {
					var found = false;
					foreach (Column column in _header) {
						found = Equals(column.Id, name);
						if (found)
							break;
					}
					if (!found)
						break;
					name = "Column " + (_count++);
				}
				return name;
			}

			public event PropertyChangedEventHandler PropertyChanged;
		}

        

		#endregion

        #region Building
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnHeaderRemove = new Cysavan.Net.Ui.RoundButton();
			this.btnHeaderAdd = new Cysavan.Net.Ui.RoundButton();
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this._splitContainerColumns = new System.Windows.Forms.SplitContainer();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btnColumnRemove = new Cysavan.Net.Ui.RoundButton();
			this.btnColumnAdd = new Cysavan.Net.Ui.RoundButton();
			this.label2 = new System.Windows.Forms.Label();
			this._propertyColumn = new System.Windows.Forms.PropertyGrid();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this._propertyHeader = new System.Windows.Forms.PropertyGrid();
			this._gridColumns = new Cysavan.Net.Ui.Grid();
			this._gridHeaders = new Cysavan.Net.Ui.Grid();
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
			((System.ComponentModel.ISupportInitialize)(this._gridColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gridHeaders)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._gridHeaders);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(145, 354);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnHeaderRemove);
			this.panel2.Controls.Add(this.btnHeaderAdd);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(145, 26);
			this.panel2.TabIndex = 0;
			// 
			// btnHeaderRemove
			// 
			this.btnHeaderRemove.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnHeaderRemove.ImageIndex = 0;
			this.btnHeaderRemove.Location = new System.Drawing.Point(104, 3);
			this.btnHeaderRemove.Name = "btnHeaderRemove";
			this.btnHeaderRemove.Size = new System.Drawing.Size(31, 19);
			this.btnHeaderRemove.TabIndex = 2;
			this.btnHeaderRemove.DoubleClick += new System.EventHandler(this.OnRemoveHeaderClick);
			this.btnHeaderRemove.Click += new System.EventHandler(this.OnRemoveHeaderClick);
			// 
			// btnHeaderAdd
			// 
			this.btnHeaderAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnHeaderAdd.ImageIndex = 0;
			this.btnHeaderAdd.Location = new System.Drawing.Point(67, 3);
			this.btnHeaderAdd.Name = "btnHeaderAdd";
			this.btnHeaderAdd.Size = new System.Drawing.Size(31, 19);
			this.btnHeaderAdd.TabIndex = 1;
			this.btnHeaderAdd.DoubleClick += new System.EventHandler(this.OnAddHeaderClick);
			this.btnHeaderAdd.Click += new System.EventHandler(this.OnAddHeaderClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Headers";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(145, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(427, 354);
			this.tabControl1.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this._splitContainerColumns);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(419, 328);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Column settings";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// _splitContainerColumns
			// 
			this._splitContainerColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this._splitContainerColumns.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this._splitContainerColumns.Location = new System.Drawing.Point(3, 3);
			this._splitContainerColumns.Name = "_splitContainerColumns";
			// 
			// _splitContainerColumns.Panel1
			// 
			this._splitContainerColumns.Panel1.Controls.Add(this.panel3);
			this._splitContainerColumns.Panel1MinSize = 137;
			// 
			// _splitContainerColumns.Panel2
			// 
			this._splitContainerColumns.Panel2.Controls.Add(this._propertyColumn);
			this._splitContainerColumns.Size = new System.Drawing.Size(413, 322);
			this._splitContainerColumns.SplitterDistance = 137;
			this._splitContainerColumns.TabIndex = 2;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this._gridColumns);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(137, 322);
			this.panel3.TabIndex = 1;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.btnColumnRemove);
			this.panel4.Controls.Add(this.btnColumnAdd);
			this.panel4.Controls.Add(this.label2);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(137, 26);
			this.panel4.TabIndex = 0;
			// 
			// btnColumnRemove
			// 
			this.btnColumnRemove.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnColumnRemove.ImageIndex = 0;
			this.btnColumnRemove.Location = new System.Drawing.Point(99, 3);
			this.btnColumnRemove.Name = "btnColumnRemove";
			this.btnColumnRemove.Size = new System.Drawing.Size(31, 19);
			this.btnColumnRemove.TabIndex = 2;
			this.btnColumnRemove.DoubleClick += new System.EventHandler(this.OnRemoveColumnClick);
			this.btnColumnRemove.Click += new System.EventHandler(this.OnRemoveColumnClick);
			// 
			// btnColumnAdd
			// 
			this.btnColumnAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnColumnAdd.ImageIndex = 0;
			this.btnColumnAdd.Location = new System.Drawing.Point(62, 3);
			this.btnColumnAdd.Name = "btnColumnAdd";
			this.btnColumnAdd.Size = new System.Drawing.Size(31, 19);
			this.btnColumnAdd.TabIndex = 1;
			this.btnColumnAdd.DoubleClick += new System.EventHandler(this.OnAddColumn);
			this.btnColumnAdd.Click += new System.EventHandler(this.OnAddColumn);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(47, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Columns";
			// 
			// _propertyColumn
			// 
			this._propertyColumn.Dock = System.Windows.Forms.DockStyle.Fill;
			this._propertyColumn.Location = new System.Drawing.Point(0, 0);
			this._propertyColumn.Name = "_propertyColumn";
			this._propertyColumn.Size = new System.Drawing.Size(272, 322);
			this._propertyColumn.TabIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this._propertyHeader);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(419, 328);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Header settings";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// _propertyHeader
			// 
			this._propertyHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			this._propertyHeader.Location = new System.Drawing.Point(3, 3);
			this._propertyHeader.Name = "_propertyHeader";
			this._propertyHeader.Size = new System.Drawing.Size(413, 322);
			this._propertyHeader.TabIndex = 1;
			// 
			// _gridColumns
			// 
			this._gridColumns.AllowDrop = true;
			this._gridColumns.DataConnection.AllowEdit = false;
			this._gridColumns.DataConnection.AllowNew = false;
			this._gridColumns.DataMember = null;
			this._gridColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gridColumns.DragAndDrop.AllowedDragEffects = System.Windows.Forms.DragDropEffects.Move;
			this._gridColumns.DragAndDrop.AllowedDropEffects = System.Windows.Forms.DragDropEffects.Move;
			this._gridColumns.DragAndDrop.DropMode = Cysavan.Net.Ui.GridDropMode.Flat;
			this._gridColumns.DragAndDrop.Enabled = true;
			this._gridColumns.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
			this._gridColumns.Location = new System.Drawing.Point(0, 26);
			this._gridColumns.Name = "_gridColumns";
			this._gridColumns.Size = new System.Drawing.Size(137, 296);
			this._gridColumns.TabIndex = 2;
			this._gridColumns.Text = "grid2";
			this._gridColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridColumns_KeyDown);
			this._gridColumns.FocusedRowChanged += new System.EventHandler<Cysavan.Net.Ui.FocusedRowEventArgs>(this.OnGridColumns_FocusedRowChanged);
			this._gridColumns.DragDropContent += new System.EventHandler<Cysavan.Net.Ui.DragDropContentEventArgs>(this.OnGridColumnsDropContent);
			// 
			// _gridHeaders
			// 
			this._gridHeaders.DataConnection.AllowEdit = false;
			this._gridHeaders.DataConnection.AllowNew = false;
			this._gridHeaders.DataMember = null;
			this._gridHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gridHeaders.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
			this._gridHeaders.Location = new System.Drawing.Point(0, 26);
			this._gridHeaders.Name = "_gridHeaders";
			this._gridHeaders.Size = new System.Drawing.Size(145, 328);
			this._gridHeaders.TabIndex = 1;
			this._gridHeaders.Text = "grid1";
			this._gridHeaders.SelectionChanged += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.OnHeadersSelectionChanged);
			this._gridHeaders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridHeaderKeyDown);
			// 
			// GridHeaderDesignerControl
			// 
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.panel1);
			this.Name = "GridHeaderDesignerControl";
			this.Size = new System.Drawing.Size(572, 354);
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
			((System.ComponentModel.ISupportInitialize)(this._gridColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gridHeaders)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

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
        /// <summary>
        /// Rows of _gridHeaders carry HeaderInfo objects; rows of _gridColumns carry the Column
        /// objects of the current level.
        /// </summary>
        private Grid _gridHeaders;
        private Grid _gridColumns;
        private SplitContainer _splitContainerColumns;
        private PropertyGrid _propertyColumn;
		private PropertyGrid _propertyHeader;
        #endregion
	}
}
