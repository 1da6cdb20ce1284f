/*
 * Implements a column filter that hides rows whose cell text is unchecked in a drop-down
 * checklist. EditValue opens the nested EditorControl through the Windows Forms editor service.
 * The control loads the distinct texts through GetValues(false), which also stores that dictionary
 * in the owner's values field, so checkbox edits made in the control change the same entries
 * IsFiltered later reads. Each change raises FilterUpdated through the owner. The drop-down
 * returns the owner while at least one value is unchecked, otherwise null. Escape and the close
 * button restore a snapshot taken when the data was loaded.
 */
using Cysavan.Net.Data;
using Cysavan.Net.Design;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.Formats;
using Cysavan.Net.Ui;
using Cysavan.Net.Ui.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cysavan.Net.Filters
{
	/// <summary>
	/// Represent a value equality filter with checkbox selection.
	/// </summary>
	public class ValueEqualityCheckBoxFilter : UITypeEditor, IFilter
	{
		/// <summary>
		/// Set by EditValue when it is passed a Column. While null, IsFiltered hides nothing and
		/// GetValues returns an empty dictionary.
		/// </summary>
		Column column;
		
		/// <summary>
		/// Drop-down size kept from the previous EditValue call, so a size the user chose is reused
		/// on the next opening.
		/// </summary>
		Size? size;
		/// <summary>
		/// Maps cell text to checked state. It is the same dictionary instance the open
		/// EditorControl edits; it is null after ResetFilter, which means no filtering.
		/// </summary>
		Dictionary<object, bool> values;
		
		public override bool IsDropDownResizable {
			get {
				return true;
			}
		}
		
		[DefaultValue(true)]
		public bool DisplayVisibleOnly {
			get {
				return visibleOnly;
			}
			set {
				visibleOnly = value;
			}
		}
		
		/// <summary>
		/// Returns true when the row should be hidden. A row is kept only if its cell text is a key
		/// whose value is true; a missing cell or a text absent from the dictionary also hides it.
		/// For example, with {A:true, B:false}, rows A stay while rows B and C are hidden. With no
		/// column or no values, nothing is hidden.
		/// </summary>
		public bool IsFiltered(Row row)
		{
			if (column != null &&
			    values != null &&
			    values.Count > 0) {
				
				Cell cell = row[column.Id];
				if (cell != null) {
					string text = cell.Text;
					bool value;
					if (values.TryGetValue (text, out value)) {
						return !value;
					}
				} 
				return true;
			}
			return false;
		}
		
		public event EventHandler<EventArgs> FilterUpdated;
		
		public void ResetFilter ()
		{
			values = null;
		}
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Shows the checklist drop-down and blocks until it closes. It returns this filter when
		/// something is unchecked, and null when all values are checked or nothing could be shown.
		/// The first opening is at least 165 pixels wide; later openings reuse the size the user
		/// left.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IFilter filter = null;
			
			if (value is Column) {
				column = (Column)value;
			}
			
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService != null) {
				Header header = column != null ? column.Header : null;
				Grid grid = header != null ? header.Grid : null;
				if (grid != null) {
					EditorControl editorControl;
					using (editorControl = new EditorControl (this, editorService)) {
						if (size.HasValue) {
							editorControl.Size = size.Value;
						} else {
							editorControl.Width = Math.Max (165, column.Width);
						}
						editorService.DropDownControl (editorControl);
						size = editorControl.Size;
					}
					filter = editorControl.Filter;
				}
			}
			
			return filter;
		}

		/// <summary>
		/// Collects the distinct non-empty cell texts of the column with their checked state. With
		/// visible true it walks grid.Rows and skips hidden rows; with false it walks grid.Nodes
		/// and includes every row. Only the false case replaces values, and it does so after the
		/// walk, so PopulateRecursively still reads the previous states.
		/// </summary>
		public Dictionary<object, bool> GetValues (bool visible)
		{
			Header header = column != null ? column.Header : null;
			Grid grid = header != null ? header.Grid : null;
			Dictionary<object, bool> dico = new Dictionary<object, bool> ();
			if (grid != null) {
				if (visible) {
					foreach (Row row in grid.Rows) {
						PopulateRecursively (row, dico, visible);
					}
				} else {
					foreach (Row row in grid.Nodes) {
						PopulateRecursively (row, dico, visible);
					}
				}
			}
			if (!visible) {
				values = dico;
			}
			return dico;
		}
		
		/// <summary>
		/// Group rows are only descended into, while leaf rows add their text once. A new text
		/// takes its previous checked state; it is false when a filter exists but lacks the text,
		/// and true when no filter exists yet. So the first opening shows everything checked, while
		/// texts that appear after filtering start unchecked.
		/// </summary>
		void PopulateRecursively(Row row, IDictionary<object, bool> dico, bool visible)
		{
			if (row.IsGroup) {
				foreach (Row r in row.Children) {
					if (!visible || r.Visible) {
						PopulateRecursively(r, dico, visible);
					}
				}
			} else {
				if (dico != null) {
					Cell cell = row [column.Id];
					if (cell != null) {
						if (!visible || row.Visible) {
							string text = cell.Text;
							if (!String.IsNullOrEmpty(text)) {
								if (!dico.ContainsKey (text)) {
									bool value;
									if (values != null) {
										value = values.ContainsKey (text) ? values [text] : false;
									} else {
										value = true;
									}
									dico.Add (text, value);
								}
							}
						}
					}
				}
			}
		}
		
		bool visibleOnly = true;
		
		/// <summary>
		/// Drop-down content: a button bar and a two-column grid (checkbox, text) whose edits are
		/// copied into the owner's dictionary.
		/// </summary>
		class EditorControl : UserControl
		{
			const string columnCheckBox = "cb";
			const string columnName = "name";
			
			IDictionary<object, bool> dico;
			/// <summary>
			/// Snapshot of dico retaken by every LoadData, and restored on Escape or the close
			/// button.
			/// </summary>
			IDictionary<object, bool> dicoCopy;
			readonly IWindowsFormsEditorService service;
			readonly ValueEqualityCheckBoxFilter owner;
			/// <summary>
			/// True during batch changes, so the RowUpdated handler does not sync and raise
			/// FilterUpdated once per row.
			/// </summary>
			bool updating;
			IFilter filter;
			/// <summary>
			/// Set by Escape or the close button, so OnHandleDestroyed does not commit the grid
			/// state afterwards.
			/// </summary>
			bool cancelled;
			Button btnAdd;
			Button btnApply;
			Button btnClose;
			Button btnRemove;
			Button btnToggle;
			Grid grid;
			Panel panel1;
			CheckBox CbVisibleAll;
			
			public EditorControl (ValueEqualityCheckBoxFilter owner, IWindowsFormsEditorService service)
			{
				this.owner = owner;
				this.service = service;
				
				InitializeComponent();
				
				grid.Headers.Add(new Header());
				grid.Headers[0].Add (new Column(columnCheckBox, "checked", 16));
				grid.Headers[0].Add (new Column(columnName));
				grid.Headers[0].Visible = false;
				grid.Headers[0][0].Editable = true;
				grid.Headers[0][0].Editor = new CheckBoxEditor();
				grid.Headers[0][1].Resizable = false;
				
				grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
				
				LoadData ();
				
				// Keeps the text column filling the width left beside the fixed 16-pixel checkbox
				// column.
				grid.Resize += delegate { grid.Headers[0][columnName].Width = grid.DisplayRectangle.Width - grid.Headers[0][columnCheckBox].Width; };
				grid.RowUpdated += delegate {
					if (!updating) {
						UpdateDicoValues ();
						UpdateFilter ();
					}
				};
			}
			
			public IFilter Filter { get { return filter; } }
			
			/// <summary>
			/// Shows either only texts of visible rows or all texts, sorted with NaturalComparer.
			/// Each checked state still comes from the full dictionary, so values that are not
			/// shown keep their state.
			/// </summary>
			void LoadData ()
			{
				dico = owner.GetValues (false);
				dicoCopy = new Dictionary<object, bool> ();
				foreach (var item in dico) {
					dicoCopy.Add (item.Key, item.Value);
				}
				
				object[] keys;
				if (owner.DisplayVisibleOnly) {
					Dictionary<object, bool> visibleValues = owner.GetValues (true);
					keys = new object[visibleValues.Keys.Count];
					visibleValues.Keys.CopyTo (keys, 0);
				} else {
					keys = new object[dico.Keys.Count];
					dico.Keys.CopyTo (keys, 0);
				}
				
				NaturalComparer comparer = new NaturalComparer ();
				Array.Sort (keys, comparer);
				List<object> list = new List<object>(keys);
				
				grid.Selection.Clear ();
				grid.Rows.Clear();
				
				foreach (var value in list) {
					grid.Rows.Add(new object[] {
					              	dico[value], value
					              });
				}
			}
			
			/// <summary>
			/// Closing the drop-down destroys the handle. Unless cancelled, this is where Enter,
			/// the apply button or clicking away commits the grid's checkbox states and raises
			/// FilterUpdated.
			/// </summary>
			protected override void OnHandleDestroyed(EventArgs e)
			{
				if (!cancelled) {
					updating = true;
					UpdateDicoValues ();
					updating = false;
					UpdateFilter();
				}
				base.OnHandleDestroyed(e);
			}
			
			void InitializeComponent()
			{
				this.panel1 = new System.Windows.Forms.Panel();
				this.btnApply = new System.Windows.Forms.Button();
				this.btnClose = new System.Windows.Forms.Button();
				this.btnRemove = new System.Windows.Forms.Button();
				this.btnToggle = new System.Windows.Forms.Button();
				this.btnAdd = new System.Windows.Forms.Button();
				this.CbVisibleAll = new System.Windows.Forms.CheckBox();
				ToolTip toolTipTip1 = new System.Windows.Forms.ToolTip();
				this.grid = new Cysavan.Net.Ui.Grid();
				this.panel1.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
				this.SuspendLayout();
				this.panel1.Controls.Add(this.CbVisibleAll);
				this.panel1.Controls.Add(this.btnClose);
				this.panel1.Controls.Add(this.btnApply);
				this.panel1.Controls.Add(this.btnRemove);
				this.panel1.Controls.Add(this.btnToggle);
				this.panel1.Controls.Add(this.btnAdd);
				this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
				this.panel1.Location = new System.Drawing.Point(0, 0);
				this.panel1.Name = "panel1";
				this.panel1.Size = new System.Drawing.Size(217, 45);
				this.panel1.TabIndex = 0;
				this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
				this.btnApply.BackgroundImage = Resources.document_ok;
				this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnApply.Location = new System.Drawing.Point(165, 3);
				this.btnApply.Name = "btnApply";
				this.btnApply.Size = new System.Drawing.Size(23, 23);
				this.btnApply.TabIndex = 3;
				this.btnApply.UseVisualStyleBackColor = true;
				this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
				this.btnApply.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				toolTipTip1.SetToolTip(this.btnApply, Localization.Apply);
				this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
				this.btnClose.BackgroundImage = Resources.icon_delete;
				this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnClose.Location = new System.Drawing.Point(191, 3);
				this.btnClose.Name = "btnClose";
				this.btnClose.Size = new System.Drawing.Size(23, 23);
				this.btnClose.TabIndex = 4;
				this.btnClose.UseVisualStyleBackColor = true;
				this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
				this.btnClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				toolTipTip1.SetToolTip(this.btnClose, Localization.Cancel);
				this.btnRemove.BackgroundImage = Resources.icon_filter_delete;
				this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnRemove.Location = new System.Drawing.Point(57, 3);
				this.btnRemove.Name = "btnRemove";
				this.btnRemove.Size = new System.Drawing.Size(23, 23);
				this.btnRemove.TabIndex = 2;
				this.btnRemove.UseVisualStyleBackColor = true;
				this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
				this.btnRemove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				toolTipTip1.SetToolTip(this.btnRemove, Localization.UnselectAll);
				this.btnToggle.BackgroundImage = Resources.recycle_preferences;
				this.btnToggle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnToggle.Location = new System.Drawing.Point(30, 3);
				this.btnToggle.Name = "btnToggle";
				this.btnToggle.Size = new System.Drawing.Size(23, 23);
				this.btnToggle.TabIndex = 1;
				this.btnToggle.UseVisualStyleBackColor = true;
				this.btnToggle.Click += new System.EventHandler(this.btnToggle_Click);
				this.btnToggle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				toolTipTip1.SetToolTip(this.btnToggle, Localization.Toggle);
				this.btnAdd.BackgroundImage = Resources.icon_filter_add;
				this.btnAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
				this.btnAdd.Location = new System.Drawing.Point(3, 3);
				this.btnAdd.Name = "btnAdd";
				this.btnAdd.Size = new System.Drawing.Size(23, 23);
				this.btnAdd.TabIndex = 0;
				this.btnAdd.UseVisualStyleBackColor = true;
				this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
				this.btnAdd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				toolTipTip1.SetToolTip(this.btnAdd, Localization.SelectAll);

				this.CbVisibleAll.Location = new System.Drawing.Point(5, 27);
				this.CbVisibleAll.Text = Localization.Visible;
				this.CbVisibleAll.AutoSize = true;
				this.CbVisibleAll.Checked = this.owner.DisplayVisibleOnly;
				this.CbVisibleAll.UseVisualStyleBackColor = true;
				this.CbVisibleAll.CheckedChanged += CbVisibleAll_CheckedChanged;

				this.grid.BackColor = System.Drawing.SystemColors.Window;
				this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
				this.grid.Location = new System.Drawing.Point(0, 0);
				this.grid.Name = "grid";
				this.grid.TabIndex = 0;
				this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.Controls.Add(this.grid);
				this.Controls.Add(this.panel1);
				this.Name = "EditorControl";
				this.Size = new System.Drawing.Size(217, 250);
				this.panel1.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
				this.ResumeLayout(false);
			}

			/// <summary>
			/// Stores the choice on the owner and rebuilds the list. This also retakes the
			/// snapshot, so a later Escape returns to the state at this point.
			/// </summary>
			void CbVisibleAll_CheckedChanged (object sender, EventArgs e)
			{
				owner.DisplayVisibleOnly = CbVisibleAll.Checked;
				LoadData ();
			}
			void On_KeyDown (object sender, KeyEventArgs e)
			{
				switch (e.KeyCode) {
					// Escape restores the snapshot in place, since dico is the owner's values. It
					// keeps the filter assigned only if the column already has one.
					case Keys.Escape:
						cancelled = true;
						dico.Clear ();
						foreach (var item in dicoCopy) {
							dico.Add (item.Key, item.Value);
						}
						filter = owner.column != null && owner.column.impl.Filter != null ? owner : null;
						service.CloseDropDown();
						break;
					case Keys.Return:
						service.CloseDropDown();
						break;
				}
			}
			
			/// <summary>
			/// Cancels and removes filtering entirely: ResetFilter sets values to null, so
			/// IsFiltered keeps every row.
			/// </summary>
			void btnClose_Click(object sender, EventArgs e)
			{
				cancelled = true;
				dico.Clear ();
				foreach (var item in dicoCopy) {
					dico.Add (item.Key, item.Value);
				}
				filter = null;
				owner.ResetFilter ();
				UpdateFilter();
				service.CloseDropDown();
			}
			
			void btnApply_Click(object sender, EventArgs e)
			{
				service.CloseDropDown();
			}
			
			/// <summary>
			/// Works on the selected rows, or on all rows when none is selected. false.Equals turns
			/// an unchecked box on, and a checked or null box off.
			/// </summary>
			void btnToggle_Click(object sender, EventArgs e)
			{
				IEnumerable<Row> selectedRows = grid.Selection.Count > 0 ? grid.Selection : grid.Rows;
				updating = true;
				foreach (Row row in selectedRows) {
					bool toggleValue = false.Equals (row[columnCheckBox].Value);
					row[columnCheckBox].Value = toggleValue;
					dico[(string)row[columnName].Value] = toggleValue;
				}
				UpdateDicoValues ();
				updating = false;
				UpdateFilter();
			}
			
			void btnRemove_Click(object sender, EventArgs e)
			{
				IEnumerable<Row> selectedRows = grid.Selection.Count > 0 ? grid.Selection : grid.Rows;
				updating = true;
				foreach (Row row in selectedRows) {
					row[columnCheckBox].Value = false;
					dico[(string)row[columnName].Value] = false;
				}
				UpdateDicoValues ();
				updating = false;
				UpdateFilter();
			}
			
			void btnAdd_Click(object sender, EventArgs e)
			{
				IEnumerable<Row> selectedRows = grid.Selection.Count > 0 ? grid.Selection : grid.Rows;
				updating = true;
				foreach (Row row in selectedRows) {
					row[columnCheckBox].Value = true;
					dico[(string)row[columnName].Value] = true;
				}
				UpdateDicoValues ();
				updating = false;
				UpdateFilter();
			}
			
			/// <summary>
			/// Copies every grid checkbox into dico for keys it already holds. It then sets the
			/// drop-down result to the owner when at least one value is unchecked, otherwise to
			/// null.
			/// </summary>
			void UpdateDicoValues()
			{
				foreach (Row row in grid.Rows) {
					string key = (string)row[columnName].Value;
					bool value = (bool)row[columnCheckBox].Value;
					if (key != null && dico.ContainsKey (key)) {
						dico[key] = value;
					}
				}
				filter = dico != null && dico.Count > 0 && IsFiltering () ? owner : null;
			}
			
			bool IsFiltering()
			{
				if (dico.Count > 0) {
					foreach (var key in dico.Keys) {
						if (!dico[key]) {
							return true;
						}
					}
				}
				return false;
			}
			
			void UpdateFilter()
			{
				if (owner.FilterUpdated != null) {
					owner.FilterUpdated (owner, EventArgs.Empty);
				}
			}
		}
	}
}
