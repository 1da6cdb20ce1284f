/*
 * Hosts a designer window that edits a Grid through two editor panels, a header editor and an
 * appearance editor, shown one at a time inside a holder panel. Setting Component hands the same
 * Grid to both editors. The constructor's Type argument picks which editor is shown first. Apply
 * rebuilds the grid's header list from the header editor, lets the appearance editor push its
 * changes, then tells the grid's designer that the component changed. Ok runs Apply and then
 * closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

using Cysavan.Net.Ui;
using Cysavan.Net.Data;

namespace Cysavan.Net.Design {
	/// <summary>
	/// Designer form for the grid headers and settings.
	/// </summary>
	[ToolboxItem(false)]
	public class GridDesignerForm : Form{
		#region Control
		/// <summary>
		/// Panel whose window styles change when its handle is created: the border bit is masked
		/// out of Style, and ExStyle is overwritten rather than OR-ed, so any extended bits the
		/// base set are dropped.
		/// </summary>
		private class CustomPanel : Panel {
			protected override CreateParams CreateParams {
				get {
					CreateParams baseParams = base.CreateParams;
					baseParams.Style &= (~0x00800000);    // WS_BORDER 				
					baseParams.ExStyle = 0x00020000 ; 
					return baseParams;
				}
			}
		}
		#endregion

		#region Enum - User Actions		
		/// <summary>
		/// Selects the editor the constructor shows first; each value maps to one of the two
		/// editors the holder can display.
		/// </summary>
		public enum Type		{
			Headers			= 0,
			Settings		= 1,
		}		
		#endregion

		#region Fields		
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		private GridHeaderDesignerControl _designHeaderControl;
		private GridAppearanceDesignerControl _designAppearanceControl;
		private System.Windows.Forms.Label lbVersion;
		private CustomPanel _pnlHolder;
		/// <summary>
		/// Stays null until Component is set, and Apply does nothing while it is null.
		/// </summary>
		private Grid _grid;
		#endregion
		
		#region Disposer
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The holder is cleared and both editors are disposed directly, so the one not
			// currently parented in the holder is released too.
			if( disposing ) {
				_pnlHolder.Controls.Clear();
				_designHeaderControl.Dispose();
				_designAppearanceControl.Dispose();
			}

			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}
		#endregion
		#region Code Region (Obsolete ) - Initialize
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Windows.Forms.Panel pnlLeft;
			FeatureControl btnHeadersAndColumns;
			FeatureControl btnAppearance;
			System.Windows.Forms.Panel pnlBottom;
			System.Windows.Forms.Button btnCancel;
			System.Windows.Forms.Button btnApply;
			System.Windows.Forms.Button btnOk;
			
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridDesignerForm));
			this.lbVersion = new System.Windows.Forms.Label();
			this._designHeaderControl = new Cysavan.Net.Design.GridHeaderDesignerControl();
			this._pnlHolder = new CustomPanel();
			
			pnlLeft = new System.Windows.Forms.Panel();
			btnHeadersAndColumns = new FeatureControl();
			btnAppearance = new FeatureControl();
			pnlBottom = new System.Windows.Forms.Panel();
			btnCancel = new System.Windows.Forms.Button();
			btnApply = new System.Windows.Forms.Button();
			btnOk = new System.Windows.Forms.Button();
			pnlLeft.SuspendLayout();
			pnlBottom.SuspendLayout();
			this._pnlHolder.SuspendLayout();
			this.SuspendLayout();

			// pnlLeft
			pnlLeft.Controls.Add(btnAppearance);
			pnlLeft.Controls.Add(btnHeadersAndColumns);
			pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			pnlLeft.Location = new System.Drawing.Point(0, 0);
			pnlLeft.Name = "pnlLeft";
			pnlLeft.Size = new System.Drawing.Size(105, 408);
			pnlLeft.TabIndex = 0;
			// btnAppearance
			btnAppearance.FeatureImage = Resource.settings;
			btnAppearance.FeatureText = "Settings";
			btnAppearance.Location = new System.Drawing.Point(14, 89);
			btnAppearance.Name = "btnAppearance";
			btnAppearance.Size = new System.Drawing.Size(77, 54);
			btnAppearance.TabIndex = 1;
			btnAppearance.Click += new EventHandler(OnGridAppearanceClick);
			// btnHeadersAndColumns
			btnHeadersAndColumns.FeatureImage = Resource.header;
			btnHeadersAndColumns.FeatureText = "Headers and Columns";
			btnHeadersAndColumns.Location = new System.Drawing.Point(14, 13);
			btnHeadersAndColumns.Name = "btnHeadersAndColumns";
			btnHeadersAndColumns.Size = new System.Drawing.Size(77, 65);
			btnHeadersAndColumns.TabIndex = 0;
			btnHeadersAndColumns.Click += new EventHandler(OnHeadersAndColumnsClick);
			// pnlBottom
			pnlBottom.Controls.Add(btnCancel);
			pnlBottom.Controls.Add(btnApply);
			pnlBottom.Controls.Add(this.lbVersion);
			pnlBottom.Controls.Add(btnOk);
			pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			pnlBottom.Location = new System.Drawing.Point(0, 408);
			pnlBottom.Name = "pnlBottom";
			pnlBottom.Size = new System.Drawing.Size(721, 30);
			pnlBottom.TabIndex = 2;
			// btnCancel
			btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnCancel.Location = new System.Drawing.Point(643, 4);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// btnApply
			btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnApply.Location = new System.Drawing.Point(562, 4);
			btnApply.Name = "btnApply";
			btnApply.Size = new System.Drawing.Size(75, 23);
			btnApply.TabIndex = 2;
			btnApply.Text = "Apply";
			btnApply.UseVisualStyleBackColor = true;
			btnApply.Click += new EventHandler(OnApply_Click);
			// lbVersion
			this.lbVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbVersion.Location = new System.Drawing.Point(6, 9);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(355, 16);
			this.lbVersion.TabIndex = 1;
			this.lbVersion.Text = "_version_";
			// btnOk
			btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnOk.Location = new System.Drawing.Point(464, 4);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(75, 23);
			btnOk.TabIndex = 0;
			btnOk.Text = "Ok";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new System.EventHandler(this.OnOk_Click);			
			// designHeaderControl
			this._designHeaderControl.BackColor = System.Drawing.SystemColors.Control;
			this._designHeaderControl.Component = null;
			this._designHeaderControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._designHeaderControl.Location = new System.Drawing.Point(0, 0);
			this._designHeaderControl.Name = "_designHeaderControl";
			this._designHeaderControl.Size = new System.Drawing.Size(614, 406);
			this._designHeaderControl.TabIndex = 1;
			// _pnlHolder
			this._pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pnlHolder.Controls.Add(this._designHeaderControl);
			this._pnlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pnlHolder.Location = new System.Drawing.Point(105, 0);
			this._pnlHolder.Name = "_pnlHolder";
			this._pnlHolder.Size = new System.Drawing.Size(616, 408);
			this._pnlHolder.TabIndex = 3;
			// GridDesignerForm
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(721, 438);
			this.Controls.Add(this._pnlHolder);
			this.Controls.Add(pnlLeft);
			this.Controls.Add(pnlBottom);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "GridDesignerForm";
			this.ShowInTaskbar = false;		
			this.Text = "Cysavan .Net Grid designer";		
			pnlLeft.ResumeLayout(false);
			pnlBottom.ResumeLayout(false);
			this._pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
		
		#region Constructors
		/// <summary>
		/// The appearance editor is built here, outside InitializeComponent, and is not added to
		/// the holder. The holder starts with the header editor, so Type.Headers finds it already
		/// shown and changes nothing, while Type.Settings swaps in the appearance editor.
		/// </summary>
		public GridDesignerForm(Type type)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// designAppearanceControl
			_designAppearanceControl = new GridAppearanceDesignerControl();
			this._designAppearanceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._designAppearanceControl.Name = "_designAppearanceControl";
			this._designAppearanceControl.TabIndex = 1;

			// For a full name such as "Asm, Version=..., Culture=..." the split keeps the first
			// two parts, and the second keeps its leading space. With fewer than two parts the
			// full name is shown unchanged.
			string[] version = typeof(GridDesignerForm).Assembly.FullName.Split(new string[]{","}, StringSplitOptions.None);
			lbVersion.Text = version.Length >= 2 ? string.Format("{0}, {1}", version[0], version[1]) : typeof(GridDesignerForm).Assembly.FullName;
			switch(type)
			{
				case Type.Headers:
					OnHeadersAndColumnsClick(this, EventArgs.Empty);
					break;
				case Type.Settings:
					OnGridAppearanceClick(this, EventArgs.Empty);
					break;
			}
		}
		
		public GridDesignerForm() : this(Type.Headers)		{			}
		#endregion

		#region Component
		/// <summary>
		/// Both editors exist once the constructor has run, so the setter can forward the grid to
		/// both of them.
		/// </summary>
		public Grid Component{
			get { return _grid; }
			set	{
				_grid = value;
				_designHeaderControl.Component = value;
				_designAppearanceControl.Component = value;
			}
		}
		#endregion
		
		#region Events		
		/// <summary>
		/// The grid receives new Header objects that copy only SerializationState, CanResizeColumns
		/// and Configurable, so it does not share instances with the editor's collection. The
		/// designer is notified only when the grid's container is an IDesignerHost whose designer
		/// for it is a GridDesigner.
		/// </summary>
		private void OnApply_Click(object sender, System.EventArgs e) {
			if(_grid != null) {
				_grid.Headers.Clear();
				foreach(Header header1 in _designHeaderControl.HeaderCollection) {
					Header header2 = new Header();
					header2.SerializationState = header1.SerializationState;
					header2.CanResizeColumns = header1.CanResizeColumns;
					header2.Configurable = header1.Configurable;
					_grid.Headers.Add(header2);
				}
				this._designAppearanceControl.ApplyChangies();

				IDesignerHost host = this._grid.Container as IDesignerHost;
				if(host != null)				{
					GridDesigner loDesigner = host.GetDesigner(this._grid) as GridDesigner;
					if(loDesigner != null)					{
						loDesigner.NotifyComponentChanged();
					}
				}
			}
		}
		
		private void btnCancel_Click(object sender, EventArgs e) {
			Close();
		}
		
		/// <summary>
		/// Cancel only closes, so edits made since the last Apply are not pushed to the grid.
		/// </summary>
		private void OnOk_Click(object sender, EventArgs e) {
			OnApply_Click(sender, e);
			Close();
		}
		
		private void OnHeadersAndColumnsClick(object sender, EventArgs e){
			// When the holder already contains exactly this editor, nothing changes. Otherwise the
			// editor is swapped in between SuspendLayout and ResumeLayout, so Fill docking is laid
			// out once.
			if(_pnlHolder.Controls.Count != 1 || !object.Equals(_pnlHolder.Controls[0], _designHeaderControl)) {
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add(_designHeaderControl);
				_pnlHolder.ResumeLayout();
			}
		}

		private void OnGridAppearanceClick(object sender, EventArgs e) {
			if(_pnlHolder.Controls.Count != 1 || !object.Equals(_pnlHolder.Controls[0], _designAppearanceControl)) {
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add(_designAppearanceControl);
				_pnlHolder.ResumeLayout();
			}
		}
		
		private void OnGridBehaviourClick(object sender, EventArgs e) {
			
		}
		#endregion
	}
}
