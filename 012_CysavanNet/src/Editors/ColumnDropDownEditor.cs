/*
 * Edits a Ui.Header by dropping down a small grid with one row per column, where the user ticks a
 * checkbox to switch each column's Visible flag. HeaderMenuControl fills the grid with
 * ColumnObject wrappers, which write straight through to the Column, so the header changes in
 * place and EditValue hands back the same object. The gears button closes this drop-down and runs
 * a HeaderDropDownEditor on the same header. While that nested EditValue runs, forwardEditor is
 * set, so this editor's IsDropDownResizable, GetEditStyle and EditValue all defer to it.
 * Afterwards forwardEditor goes back to null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;
using System.Drawing.Drawing2D;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Framework;

namespace Cysavan.Net.Editors
{
    /// <summary>
	/// Header description editor.
	/// </summary>
	public class ColumnDropDownEditor : UITypeEditor
	{
        #region nested class
        /// <summary>
        /// Row item for the drop-down grid: it wraps one Column and reads and writes through to it,
        /// keeping no state of its own.
        /// </summary>
        class ColumnObject : INotifyPropertyChanged
        {
            /// <summary>
            /// These ids are shared by the Field attributes below and the Headers[0][...] lookups
            /// in HeaderMenuControl, so renaming one side alone breaks those lookups.
            /// </summary>
            public const string nameId = "Name";
            public const string visibleId = "Visible";
            readonly Column column;
            public ColumnObject(Column column)
            {
                this.column = column;
            }

            [Field(ColumnObject.visibleId)]
            [Editor(typeof(CheckBoxEditor), typeof(UITypeEditor))]
            public bool Visible
            {
                get { return this.column.Visible; }
                set
                {
                    // The Column is updated before listeners hear of it, so a handler that reads
                    // Visible sees the new value.
                    this.column.Visible = value;
                    if (PropertyChanged != null)
                    {
                        // Listeners are told that both Visible and Name changed; with no
                        // subscribers nothing is raised.
                        PropertyChanged(this, new PropertyChangedEventArgs(ColumnObject.visibleId)); 
                        PropertyChanged(this, new PropertyChangedEventArgs(ColumnObject.nameId)); 
                    }
                }
            }

            [Field(ColumnObject.nameId)]
            public string Name
            {
                get { return this.column.Name; }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
	    #endregion
        #region HeadersDescriptionControl

        /// <summary>
        /// Drop-down content: a strip with close and configure buttons above a grid of ColumnObject
        /// rows, which the constructor sizes to fit those rows.
        /// </summary>
        private class HeaderMenuControl : UserControl
        {
            private readonly Ui.Header header;

            private readonly IWindowsFormsEditorService editorService;

            private Button btnClose;
            private Button btnConfigure;

            private Grid grid;
            private System.Windows.Forms.Panel pnlControls;
            /// <summary>
            /// Editor whose forwardEditor is set while the configure button's nested editor is
            /// open.
            /// </summary>
            private readonly ColumnDropDownEditor owner;

            const string visibleId = ColumnObject.visibleId;
            const string nameId = ColumnObject.nameId;

            public HeaderMenuControl(IWindowsFormsEditorService editorService, Ui.Header header, ColumnDropDownEditor owner)
            {
                InitializeComponent();

                this.owner = owner;
                this.header = header;
                this.editorService = editorService;

                // Settings for a flat checklist: no expansion buttons, in-place editing for the
                // checkbox, no selection, and headers generated automatically; Headers[0] is read
                // below and depends on that generation.
                this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
                this.grid.EditInPlace.Enabled = true;
                this.grid.EditInPlace.HotFrameEnabled = false;
                this.grid.Selection.Enabled = false;
                this.grid.Headers.AutoGenerate = true;


                // The button strip uses the header's ColumnPanel colour and fill, so it matches
                // the edited grid's column panel.
                this.pnlControls.BackColor = header.Appearance.ColumnPanel.BackColor;
                this.pnlControls.Paint +=
                             (sender, e) =>
                             {
                                 grid.Render.Fill(header.Appearance.ColumnPanel,
                                                 this.pnlControls.ClientRectangle,
                                                 e.ClipRectangle,
                                                 e.Graphics);
                             };

                // One row per column, in the header's enumeration order.
                foreach (Column column in header)
                {
                    this.grid.Rows.Add(new ColumnObject(column));
                }
                
                this.grid.Headers[0].Visible = false;
                // Only the Visible checkbox column is editable; Name stays read-only.
                this.grid.Headers[0][visibleId].Editable = true;
                this.grid.Headers[0][visibleId].Width = 20;
                Color evenBackColor = header.Appearance.ColumnPanel.BackColor;
                // Blends the panel colour with white at alpha 50 out of 255 and gives the result
                // to both even and odd rows, so the rows show no striping.
                evenBackColor = PaintHelper.AlphaBlend(evenBackColor, System.Drawing.Color.FromArgb(50, System.Drawing.Color.White));
                this.grid.Headers[0].Appearance.EvenRows.BackColor = evenBackColor;
                this.grid.Headers[0].Appearance.OddRows.BackColor = evenBackColor;
                
                // auto size
                int w = this.grid.Headers[0][nameId].MeasureOptimalCellWidth(false);
                // Width is the optimal Name width plus the 20-pixel checkbox column.
                w += this.grid.Headers[0][visibleId].Width;
                int h = this.grid.Rows.Count * Preferences.Grid.RowDefaultHeight;
                // Height is capped at 80% of the virtual screen height, and a scroll bar's width
                // is then added. For example, with a 1080-pixel screen the cap is 864; 50 rows of
                // 20 pixels (1000) would be cut to 864.
                if (h > (0.8 * SystemInformation.VirtualScreen.Height))
                {
                    h = (int)(0.8 * SystemInformation.VirtualScreen.Height);
                    w += SystemInformation.VerticalScrollBarWidth;
                }

                this.grid.Headers[0][nameId].Adjust(false, false);
                // Adds 20 pixels of horizontal margin and the height of the button strip (18
                // pixels as laid out) to the grid size.
                this.ClientSize = new Size(w + 20, h + this.pnlControls.Height);
            }


            /// <summary>
            /// Layout: an 18-pixel strip docked at the top with two 16-pixel buttons anchored
            /// top-right, and the grid filling the rest. Every child sends KeyDown to OnKeyDown, so
            /// Escape works wherever the focus is.
            /// </summary>
            private void InitializeComponent()
            {
                this.btnClose = new System.Windows.Forms.Button();
                this.btnConfigure = new System.Windows.Forms.Button();
                this.pnlControls = new System.Windows.Forms.Panel();
                this.grid = new Ui.Grid();
                this.pnlControls.SuspendLayout();
                this.SuspendLayout();
                // 
                // btnClose
                // 
                this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
                this.btnClose.Image = global::Cysavan.Net.Editors.Resources.icon_delete;
                this.btnClose.Location = new System.Drawing.Point(133, 1);
                this.btnClose.Name = "btnClose";
                this.btnClose.Size = new System.Drawing.Size(16, 16);
                this.btnClose.TabIndex = 0;
                this.btnClose.UseVisualStyleBackColor = true;
                this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
                this.btnClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
                // 
                // btnConfigure
                // 
                this.btnConfigure.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.btnConfigure.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
                this.btnConfigure.Image = global::Cysavan.Net.Editors.Resources.icon_gears;
                this.btnConfigure.Location = new System.Drawing.Point(116, 1);
                this.btnConfigure.Name = "btnConfigure";
                this.btnConfigure.Size = new System.Drawing.Size(16, 16);
                this.btnConfigure.TabIndex = 0;
                this.btnConfigure.UseVisualStyleBackColor = true;
                this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
                this.btnConfigure.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
                // 
                // pnlControls
                // 
                this.pnlControls.Controls.Add(this.btnConfigure);
                this.pnlControls.Controls.Add(this.btnClose);
                this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
                this.pnlControls.Location = new System.Drawing.Point(0, 0);
                this.pnlControls.Name = "pnlControls";
                this.pnlControls.Size = new System.Drawing.Size(150, 18);
                this.pnlControls.TabIndex = 5;
                this.pnlControls.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
                // 
                // grid
                // 
                this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
                this.grid.FocusedRow = null;
                this.grid.Location = new System.Drawing.Point(0, 18);
                this.grid.Name = "grid";
                this.grid.Size = new System.Drawing.Size(150, 132);
                this.grid.TabIndex = 4;
                this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
                // 
                // HeadersDescriptionControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.grid);
                this.Controls.Add(this.pnlControls);
                this.Name = "HeadersDescriptionControl";
                this.pnlControls.ResumeLayout(false);
                this.ResumeLayout(false);

            }

            private void btnConfigure_Click(object sender, EventArgs e)
            {
                // This drop-down is closed before the nested editor opens its own.
                editorService.CloseDropDown();
                var editor = new HeaderDropDownEditor();
                // The nested EditValue needs an IServiceProvider, and only the editor service is
                // passed on; if it doesn't implement that interface, nothing opens.
                var s = editorService as IServiceProvider;
                if (s != null)
                {
                    // forwardEditor is set only for the length of the nested call, which returns
                    // once its drop-down closes. While it is set, the owner reports the nested
                    // editor's DropDown style and resizable drop-down.
                    this.owner.forwardEditor = editor;
                    editor.EditValue(s, this.header);
                    this.owner.forwardEditor = null;
                }
            }

            private void btnClose_Click(object sender, EventArgs e)
            {
                if (this.editorService != null)
                {
                    this.editorService.CloseDropDown();
                }
            }

            private void OnKeyDown(object sender, KeyEventArgs e)
            {
                var key = e.KeyCode;
                // Escape closes the drop-down and is marked handled; any other key passes through
                // untouched.
                if (key == Keys.Escape)
                {
                    if (this.editorService != null)
                    {
                        this.editorService.CloseDropDown();
                    }

                    e.Handled = true;
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Editor to which editing is forwarded while the header editor is open.
        /// </summary>
        UITypeEditor forwardEditor;

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public ColumnDropDownEditor()
		{
		}

		/// <summary>
        /// Indicates whether or not the drop-down editor is resizable by the user.
        /// </summary>
		public override bool IsDropDownResizable
		{
			get
			{
			    // Not resizable on its own; while forwarding, the nested editor decides.
			    return this.forwardEditor == null ? false : this.forwardEditor.IsDropDownResizable;    
			}
		}

		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> enum value that indicates the editing style supported by the editor.
		/// If the UITypeEditor does not support this method, then GetEditStyle will return None.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (this.forwardEditor == null) return UITypeEditorEditStyle.DropDown;
		    return this.forwardEditor.GetEditStyle(context);
		}

		/// <summary>
		/// Edits the specified object value using the editor style provided by GetEditStyle.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information. </param>
		/// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // While the configure button's nested editor is open, edits go to it instead.
            if (forwardEditor != null)
            {
                return forwardEditor.EditValue(context, provider, value);
            }
			// IWindowsFormsEditorService provides an interface which allows I have Used DropDown editor but for dialog we can use
			// editorService.ShowDialog() function of this interface
			var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			var header = value as Ui.Header;
			// If the value isn't a Header or the service is missing, the value is returned with no
			// UI shown.
			if (header != null && editorService != null)
			{
				// The control is disposed once DropDownControl returns, that is, after the
				// drop-down has closed.
				using (var headerMenuControl = new HeaderMenuControl(editorService, header, this))
				{
					editorService.DropDownControl(headerMenuControl);
				}
			}
		    return value;
		}
        
	}
}
