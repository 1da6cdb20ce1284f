/*
 * Hosts a modal editor for one Cysavan.Net.Ui.Grid built from five pages, of which only one sits
 * in the holder panel at a time. Each side button calls a click handler that swaps its page in and
 * then reframes all the buttons. The constructor creates the four pages that InitializeComponent
 * does not, and opens the page chosen by its Type argument. Setting Component passes the same grid
 * to all five pages. Apply then rebuilds the grid's headers from the header page, lets the other
 * four pages write their changes, and reports the change when the grid sits in a designer host.
 * Pages that are off view are held only through their fields, so Dispose releases them itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Modal designer for one grid: the side buttons swap a single page into the holder panel, and
	/// Apply or OK writes every page back to the grid.
	/// </summary>
	[ToolboxItem(false)]
	internal class GridDesignerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Chooses the page the form opens on. The constructor's switch maps each member to the
		/// click handler of one side button.
		/// </summary>
		public enum Type
		{
			Headers,
			Appearance,
			Behavior,
			Highlighting,
			Themes
		}

		/// <summary>
		/// The grid being edited. It is null until Component is set, and Apply checks it before
		/// touching anything.
		/// </summary>
		private Cysavan.Net.Ui.Grid _grid;
		private System.ComponentModel.IContainer components;
		private CustomPanel _pnlHolder;
		private Label lbVersion;
		/// <summary>
		/// The five page fields keep their pages for the form's whole life, whether or not a page
		/// is in the holder. Switching away and back therefore reuses the same instance instead of
		/// building a new one.
		/// </summary>
		private GridHeaderDesignerControl2 _designHeaderControl;
		private GridAppearanceDesignerControl2 _designAppearanceControl;
		private GridBehaviourDesignerControl _designBehaviorControl;
		private GridHighlightingDesignerControl _designHighlightngControl;
		private GridThemesDesignerControl _designThemesControl;
		private FeatureControl btnHeadersAndColumns;
		private FeatureControl btnAppearance;
		private FeatureControl btnThemes;
		private FeatureControl btnBehavior;
		private FeatureControl btnHighlighting;

		public GridDesignerForm( Type type )
		{
			InitializeComponent();

			// The header page comes from InitializeComponent. The other four pages must exist
			// before the switch below, because the click handlers add them to the holder.
			_designAppearanceControl = new GridAppearanceDesignerControl2();
			// Fill docking makes each page take up the whole holder once it is added.
			_designAppearanceControl.Dock = DockStyle.Fill;
			_designAppearanceControl.Name = "_designAppearanceControl";
			_designAppearanceControl.TabIndex = 1;

			_designBehaviorControl = new GridBehaviourDesignerControl();
			_designBehaviorControl.Dock = DockStyle.Fill;
			_designBehaviorControl.Name = "_designBehaviorControl";
			_designBehaviorControl.TabIndex = 1;

			_designThemesControl = new GridThemesDesignerControl();
			_designThemesControl.Dock = DockStyle.Fill;
			_designThemesControl.Name = "_designThemesControl";
			_designThemesControl.TabIndex = 1;

			_designHighlightngControl = new GridHighlightingDesignerControl();
			_designHighlightngControl.Dock = DockStyle.Fill;
			_designHighlightngControl.Name = "_designHighlightngControl";
			_designHighlightngControl.TabIndex = 1;

			// Keeps only the first two comma-separated fields of the assembly name, the name and
			// the version, and drops culture and key token. If there are fewer than two fields,
			// the whole name is shown.
			string[] parts = typeof( GridDesignerForm ).Assembly.FullName.Split( new string[]{ "," }, StringSplitOptions.None );
			lbVersion.Text = parts.Length >= 2 ? string.Format( "{0}, {1}", parts[ 0 ], parts[ 1 ] ) : typeof( GridDesignerForm ).Assembly.FullName;

			// A value outside the enum matches no case, so the header page placed by
			// InitializeComponent stays shown.
			switch( type )
			{
				case Type.Headers:				OnHeadersAndColumnsClick( this, EventArgs.Empty ); break;
				case Type.Appearance:			OnGridAppearanceClick( this, EventArgs.Empty ); break;
				case Type.Behavior:				OnGridBehaviorClick( this, EventArgs.Empty ); break;
				case Type.Highlighting:			OnGridHighlightingClick( this, EventArgs.Empty ); break;
				case Type.Themes:				OnGridThemesClick( this, EventArgs.Empty ); break;
			}
		}

		/// <summary>
		/// Opens on the header page, which InitializeComponent has already placed. The Headers case
		/// then only runs UpdateBorder.
		/// </summary>
		public GridDesignerForm() : this( Type.Headers )
		{
		}

		/// <summary>
		/// Every page must receive the grid through this setter before Apply. Apply does nothing
		/// while the grid is null.
		/// </summary>
		public Cysavan.Net.Ui.Grid Component
		{
			set
			{
				_grid = value;

				_designHeaderControl.Component = value;
				_designAppearanceControl.Component = value;
				_designBehaviorControl.Component = value;
				_designHighlightngControl.Component = value;
				_designThemesControl.Component = value;
			}
			get{ return _grid; }
		}

		private void OnApply_Click( object sender, EventArgs e )
		{
			if( _grid != null )
			{
				// The grid's headers are rebuilt from fresh Header objects carrying each edited
				// header's SerializationState. The editor's own instances are never added to the
				// grid. An empty editor collection leaves the grid with no headers.
				_grid.Headers.Clear();
				Cysavan.Net.Ui.Header result;
				foreach( Cysavan.Net.Ui.Header header in _designHeaderControl.HeaderCollection )
				{
					result = new Cysavan.Net.Ui.Header();
					// Only these three properties are copied into each new header. Anything else
					// the edited header carries does not reach the grid.
					result.SerializationState = header.SerializationState;
					result.CanResizeColumns = header.CanResizeColumns;
					result.Configurable = header.Configurable;

					// Headers are added in the editor collection's order. If the same header
					// appears twice in the collection, it becomes two separate new objects in the
					// grid.
					_grid.Headers.Add( result );
				}

				//styles
				_designAppearanceControl.ApplyChangies();
				
				//bahavior
				_designBehaviorControl.ApplyChangies();

				//highlighting
				_designHighlightngControl.ApplyChangies();

				_designThemesControl.ApplyChangies();

				// Outside a designer host, or without a GridDesigner, the grid changes but no
				// change is reported.
				IDesignerHost host = _grid.Container as IDesignerHost;
				if( host != null )
				{
					// If the designer registered for the grid is of any other type, the cast gives
					// null and no notification is sent.
					GridDesigner gridDesigner = host.GetDesigner( _grid ) as GridDesigner;
					if( gridDesigner != null )
					{
						gridDesigner.NotifyComponentChanged();
					}
				}

				// The themes page gets ActivateControl only when it is not the single page on
				// view.
				if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designThemesControl )
					_designThemesControl.ActivateControl();
			}
		}

		private void btnCancel_Click( object sender, EventArgs e )
		{
			Close();
		}

		/// <summary>
		/// Cancel only closes. Only Apply and OK run the write-back.
		/// </summary>
		private void OnOk_Click( object sender, EventArgs e )
		{
			// Apply runs first with the same arguments. OK still closes the form when the grid is
			// null and Apply wrote nothing.
			OnApply_Click( sender, e );
			Close();
		}

		private void OnHeadersAndColumnsClick( object sender, EventArgs e )
		{
			// The holder holds exactly one page at a time. UpdateBorder relies on this to mark the
			// active button.
			if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designHeaderControl )
			{
				_pnlHolder.SuspendLayout();
				// Clear removes the previous page from the holder without disposing it. The page
				// stays in its field, ready to be shown again and for Dispose.
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add( _designHeaderControl );
				_pnlHolder.ResumeLayout();
			}

			// This runs even when the page was already shown, which is how the constructor's
			// switch frames the first button.
			UpdateBorder();
		}

		private void OnGridAppearanceClick( object sender, EventArgs e )
		{
			if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designAppearanceControl )
			{
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add( _designAppearanceControl );
				// Assigning the same value runs the setter again each time this page is brought
				// in.
				_designAppearanceControl.Component = _designAppearanceControl.Component;
				_pnlHolder.ResumeLayout();
			}

			UpdateBorder();
		}

		private void OnGridBehaviorClick( object sender, EventArgs e )
		{
			if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designBehaviorControl )
			{
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add( _designBehaviorControl );
				_pnlHolder.ResumeLayout();
			}

			UpdateBorder();
		}

		private void OnGridHighlightingClick( object sender, EventArgs e )
		{
			if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designHighlightngControl )
			{
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add( _designHighlightngControl );
				// The highlighting page's demo grid is refreshed every time this page is brought
				// in, before layout resumes.
				_designHighlightngControl.UpdateDemoGridAppearance();
				_pnlHolder.ResumeLayout();
			}

			UpdateBorder();
		}

		private void OnGridThemesClick( object sender, EventArgs e )
		{
			if( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designThemesControl )
			{
				_pnlHolder.SuspendLayout();
				_pnlHolder.Controls.Clear();
				_pnlHolder.Controls.Add( _designThemesControl );
				_pnlHolder.ResumeLayout();
			}

			UpdateBorder();
		}

		/// <summary>
		/// Called after every page switch. It recomputes all five borders from what the holder
		/// contains, so no separate record of the active button is needed.
		/// </summary>
		private void UpdateBorder()
		{
			// A button is framed only when its page is the holder's sole child.
			btnHeadersAndColumns.BorderStyle	= ( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designHeaderControl ) ? BorderStyle.None : BorderStyle.FixedSingle;
			btnAppearance.BorderStyle			= ( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designAppearanceControl ) ? BorderStyle.None : BorderStyle.FixedSingle;
			btnBehavior.BorderStyle				= ( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designBehaviorControl ) ? BorderStyle.None : BorderStyle.FixedSingle;
			btnHighlighting.BorderStyle			= ( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designHighlightngControl ) ? BorderStyle.None : BorderStyle.FixedSingle;
			btnThemes.BorderStyle				= ( _pnlHolder.Controls.Count != 1 || _pnlHolder.Controls[ 0 ] != _designThemesControl ) ? BorderStyle.None : BorderStyle.FixedSingle;
		}

		private void pnlLeft_Paint( object sender, PaintEventArgs e )
		{

		}


		#region Clean up code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Pages not on view are not children of the form, so each is disposed here explicitly.
			if( disposing )
			{
				// Emptying the holder first detaches the page on view. Every page, shown or not,
				// is then released by the calls below rather than through the control tree.
				_pnlHolder.Controls.Clear();
				_designHeaderControl.Dispose();
				_designAppearanceControl.Dispose();
				_designHighlightngControl.Dispose();
				_designBehaviorControl.Dispose();
				_designThemesControl.Dispose();
			}

			// InitializeComponent never assigns components, so this field can still be null here.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			
			base.Dispose( disposing );
		}
		#endregion

		#region Designer code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Panel pnlLeft = new System.Windows.Forms.Panel();
			System.Windows.Forms.Panel pnlBottom = new System.Windows.Forms.Panel();
			System.Windows.Forms.Button btnCancel = new System.Windows.Forms.Button();
			System.Windows.Forms.Button btnApply = new System.Windows.Forms.Button();
			this.lbVersion = new System.Windows.Forms.Label();
			System.Windows.Forms.Button btnOk = new System.Windows.Forms.Button();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridDesignerForm));
			this.btnBehavior = new Cysavan.Net.Design.FeatureControl();
			this.btnThemes = new Cysavan.Net.Design.FeatureControl();
			this.btnAppearance = new Cysavan.Net.Design.FeatureControl();
			this.btnHeadersAndColumns = new Cysavan.Net.Design.FeatureControl();
			this._designHeaderControl = new GridHeaderDesignerControl2();
			this._pnlHolder = new GridDesignerForm.CustomPanel();
			this.btnHighlighting = new Cysavan.Net.Design.FeatureControl();
			pnlLeft.SuspendLayout();
			pnlBottom.SuspendLayout();
			this._pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlLeft
			// 
			pnlLeft.Controls.Add(this.btnHighlighting);
			pnlLeft.Controls.Add(this.btnBehavior);
			pnlLeft.Controls.Add(this.btnThemes);
			pnlLeft.Controls.Add(this.btnAppearance);
			pnlLeft.Controls.Add(this.btnHeadersAndColumns);
			pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			pnlLeft.Location = new System.Drawing.Point(0, 0);
			pnlLeft.Name = "pnlLeft";
			pnlLeft.Size = new System.Drawing.Size(105, 408);
			pnlLeft.TabIndex = 0;
			pnlLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlLeft_Paint);
			// 
			// pnlBottom
			// 
			pnlBottom.Controls.Add(btnCancel);
			pnlBottom.Controls.Add(btnApply);
			pnlBottom.Controls.Add(this.lbVersion);
			pnlBottom.Controls.Add(btnOk);
			pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			pnlBottom.Location = new System.Drawing.Point(0, 408);
			pnlBottom.Name = "pnlBottom";
			pnlBottom.Size = new System.Drawing.Size(721, 30);
			pnlBottom.TabIndex = 2;
			// 
			// btnCancel
			// 
			btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			btnCancel.Location = new System.Drawing.Point(643, 4);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnApply.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			btnApply.Location = new System.Drawing.Point(562, 4);
			btnApply.Name = "btnApply";
			btnApply.Size = new System.Drawing.Size(75, 23);
			btnApply.TabIndex = 2;
			btnApply.Text = "Apply";
			btnApply.UseVisualStyleBackColor = true;
			btnApply.Click += new System.EventHandler(this.OnApply_Click);
			// 
			// lbVersion
			// 
			this.lbVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lbVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.lbVersion.Location = new System.Drawing.Point(6, 9);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(355, 16);
			this.lbVersion.TabIndex = 1;
			this.lbVersion.Text = "_version_";
			// 
			// btnOk
			// 
			btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			btnOk.Location = new System.Drawing.Point(464, 4);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(75, 23);
			btnOk.TabIndex = 0;
			btnOk.Text = "Ok";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new System.EventHandler(this.OnOk_Click);
			// 
			// btnBehavior
			// 
			this.btnBehavior.FeatureImage = Resource.settings;
			this.btnBehavior.FeatureText = "Behavior";
			this.btnBehavior.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.btnBehavior.Location = new System.Drawing.Point(12, 154);
			this.btnBehavior.Name = "btnBehavior";
			this.btnBehavior.Size = new System.Drawing.Size(81, 58);
			this.btnBehavior.TabIndex = 3;
			this.btnBehavior.Click += new System.EventHandler(this.OnGridBehaviorClick);
			// 
			// btnThemes
			// 
			this.btnThemes.FeatureImage = Resource.temes;
			this.btnThemes.FeatureText = "Themes";
			this.btnThemes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.btnThemes.Location = new System.Drawing.Point(12, 290);
			this.btnThemes.Name = "btnThemes";
			this.btnThemes.Size = new System.Drawing.Size(81, 58);
			this.btnThemes.TabIndex = 2;
			this.btnThemes.Click += new System.EventHandler(this.OnGridThemesClick);
			// 
			// btnAppearance
			// 
			this.btnAppearance.FeatureImage = Resource.settings;
			this.btnAppearance.FeatureText = "Appearance";
			this.btnAppearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.btnAppearance.Location = new System.Drawing.Point(12, 86);
			this.btnAppearance.Name = "btnAppearance";
			this.btnAppearance.Size = new System.Drawing.Size(81, 58);
			this.btnAppearance.TabIndex = 1;
			this.btnAppearance.Click += new System.EventHandler(this.OnGridAppearanceClick);
			// 
			// btnHeadersAndColumns
			// 
			this.btnHeadersAndColumns.FeatureImage = Resource.header;
			this.btnHeadersAndColumns.FeatureText = "Headers and Columns";
			this.btnHeadersAndColumns.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.btnHeadersAndColumns.Location = new System.Drawing.Point(12, 7);
			this.btnHeadersAndColumns.Name = "btnHeadersAndColumns";
			this.btnHeadersAndColumns.Size = new System.Drawing.Size(81, 69);
			this.btnHeadersAndColumns.TabIndex = 0;
			this.btnHeadersAndColumns.Click += new System.EventHandler(this.OnHeadersAndColumnsClick);
			// 
			// _designHeaderControl
			// 
			this._designHeaderControl.BackColor = System.Drawing.SystemColors.Control;
			this._designHeaderControl.Component = null;
			this._designHeaderControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._designHeaderControl.Location = new System.Drawing.Point(0, 0);
			this._designHeaderControl.Name = "_designHeaderControl";
			this._designHeaderControl.Size = new System.Drawing.Size(614, 406);
			this._designHeaderControl.TabIndex = 1;
			// 
			// _pnlHolder
			// 
			this._pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pnlHolder.Controls.Add(this._designHeaderControl);
			this._pnlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pnlHolder.Location = new System.Drawing.Point(105, 0);
			this._pnlHolder.Name = "_pnlHolder";
			this._pnlHolder.Size = new System.Drawing.Size(616, 408);
			this._pnlHolder.TabIndex = 3;
			// 
			// btnHighlighting
			// 
			this.btnHighlighting.FeatureImage = Resource.settings;
			this.btnHighlighting.FeatureText = "Highlighting";
			this.btnHighlighting.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.btnHighlighting.Location = new System.Drawing.Point(12, 222);
			this.btnHighlighting.Name = "btnHighlighting";
			this.btnHighlighting.Size = new System.Drawing.Size(81, 58);
			this.btnHighlighting.TabIndex = 4;
			this.btnHighlighting.Click += new System.EventHandler(this.OnGridHighlightingClick);
			// 
			// GridDesignerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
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

		/// <summary>
		/// Panel type used for the page holder. It changes only the window parameters read when its
		/// handle is created.
		/// </summary>
		private class CustomPanel : Panel
		{ 
			protected override System.Windows.Forms.CreateParams CreateParams 
			{ 
				get 
				{ 
					CreateParams cp = base.CreateParams; 
					// Clears this one bit and keeps the other bits of the base window style.
					cp.Style &= ~0x800000;
					// Assigns the extended style outright instead of OR-ing it in, so any extended
					// bits from the base panel are dropped.
					cp.ExStyle = 0x20000;

					return cp; 
				} 
			} 
		} 
	}
}
