/*
 * Provides a design-time panel where the user can switch grid theming on or off and choose the
 * default theme or a named known theme, with a live preview on a sample grid. Assigning Component
 * copies the target grid's appearance, row selector and current theme into the checkboxes and
 * drop-down. Every checkbox or drop-down change runs UpdateControls, which rebuilds the theme
 * through GetTheme and applies it only to the sample grid. The target grid changes only when
 * ApplyChangies writes the same computed theme to it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cysavan.Net;
using Cysavan.Net.Theming;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Design
{
    [ToolboxItem(false)]
    internal class GridThemesDesignerControl : UserControl
    {
        /// <summary>
        /// Preview grid type, a LicensedGrid subclass that adds no members of its own.
        /// </summary>
        private class DesignGrid : LicensedGrid
        {
            public DesignGrid()
            {
            }
        }

        System.ComponentModel.IContainer components;
        Ui.CustomCheckBox cbDefault;
        Ui.CustomCheckBox cbEnable;
        Ui.CustomDropDownBox cbTheme;
        System.Windows.Forms.Label lbTheme;

        DesignGrid _demoGrid;
        GroupBox groupBox1;

        Cysavan.Net.Ui.Grid _grid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbTheme = new Ui.CustomDropDownBox();
            this.lbTheme = new System.Windows.Forms.Label();
            this.cbDefault = new Ui.CustomCheckBox();
            this.cbEnable = new Ui.CustomCheckBox();
            this._demoGrid = new DesignGrid();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._demoGrid)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbTheme
            // 
            this.cbTheme.BackColor = Color.FromArgb(57, 57, 57);
            this.cbTheme.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTheme.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbTheme.FormattingEnabled = true;
            this.cbTheme.ForeColor = Color.FromArgb(239, 171, 17);
            this.cbTheme.Location = new System.Drawing.Point(67, 67);
            this.cbTheme.Name = "cbTheme";
            this.cbTheme.Size = new System.Drawing.Size(131, 21);
            this.cbTheme.TabIndex = 3;
            this.cbTheme.SelectedIndexChanged += UpdateControls;
            // 
            // lbTheme
            // 
            this.lbTheme.AutoSize = true;
            this.lbTheme.ForeColor = Color.FromArgb(157, 157, 155);
            this.lbTheme.Location = new System.Drawing.Point(16, 70);
            this.lbTheme.Name = "lbTheme";
            this.lbTheme.Size = new System.Drawing.Size(43, 13);
            this.lbTheme.TabIndex = 2;
            this.lbTheme.Text = "Theme:";
            // 
            // cbDefault
            // 
            this.cbDefault.AutoSize = true;
            this.cbDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDefault.ForeColor = Color.FromArgb(239, 171, 17);
            this.cbDefault.Location = new System.Drawing.Point(16, 44);
            this.cbDefault.Name = "cbDefault";
            this.cbDefault.Size = new System.Drawing.Size(89, 17);
            this.cbDefault.TabIndex = 1;
            this.cbDefault.Text = "Default theme";
            this.cbDefault.UseVisualStyleBackColor = true;
            this.cbDefault.CheckedChanged += UpdateControls;
            // 
            // cbEnable
            // 
            this.cbEnable.AutoSize = true;
            this.cbEnable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbEnable.ForeColor = Color.FromArgb(239, 171, 17);
            this.cbEnable.Location = new System.Drawing.Point(16, 21);
            this.cbEnable.Name = "cbEnable";
            this.cbEnable.Size = new System.Drawing.Size(93, 17);
            this.cbEnable.TabIndex = 0;
            this.cbEnable.Text = "Enable themes";
            this.cbEnable.UseVisualStyleBackColor = true;
            this.cbEnable.CheckedChanged += UpdateControls;
            // 
            // _demoGrid
            // 
            this._demoGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._demoGrid.Location = new System.Drawing.Point(208, 0);
            this._demoGrid.Name = "_demoGrid";
            this._demoGrid.Size = new System.Drawing.Size(408, 408);
            this._demoGrid.TabIndex = 1;
            this._demoGrid.Text = "button1";
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.cbDefault);
            this.groupBox1.Controls.Add(this.cbTheme);
            this.groupBox1.Controls.Add(this.cbEnable);
            this.groupBox1.Controls.Add(this.lbTheme);
            this.groupBox1.ForeColor = Color.FromArgb(239, 171, 17);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(204, 144);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Themes";
            //
            // GridThemesDesignerControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._demoGrid);
            this.Name = "GridThemesDesignerControl";
            this.Size = new System.Drawing.Size(616, 408);
            ((System.ComponentModel.ISupportInitialize)(this._demoGrid)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The drop-down gets every KnownTheme value, with Silver preselected, before the sample
        /// content is built: one header with four read-only 80-pixel columns, and five rows that
        /// each hold three sub-rows.
        /// </summary>
        public GridThemesDesignerControl()
        {
            InitializeComponent();
            foreach (KnownTheme theme in Enum.GetValues(typeof(KnownTheme)))
            {
                cbTheme.Items.Add(theme);
            }
            cbTheme.SelectedItem = KnownTheme.Silver;
            cbTheme.Sorted = true;
            // Both checkboxes start unchecked, so this disables the drop-down and label and gives
            // the preview a null theme.
            UpdateControls(this, EventArgs.Empty);
            _demoGrid.Headers.Add(new Cysavan.Net.Ui.Header());
            _demoGrid.Headers[0].Add(new Cysavan.Net.Ui.Column("Id0", "Column 1"));
            _demoGrid.Headers[0].Add(new Cysavan.Net.Ui.Column("Id1", "Column 2"));
            _demoGrid.Headers[0].Add(new Cysavan.Net.Ui.Column("Id2", "Column 3"));
            _demoGrid.Headers[0].Add(new Cysavan.Net.Ui.Column("Id4", "Column 4"));
            _demoGrid.Headers[0].StretchMode = Cysavan.Net.Ui.ColumnStretchMode.All;
            foreach (Cysavan.Net.Ui.Column column in _demoGrid.Headers[0])
            {
                column.Editable = false;
                column.Configurable = false;
                column.Movable = false;
                column.Groupable = false;
                column.Adjustable = false;
                column.Resizable = false;
                column.Sortable = false;
                column.Width = 80;
                column.Appearance.CellTextAlignment = ContentAlignment.MiddleCenter;
            }
            for (int i = 0; i < 5; i++)
            {
                Cysavan.Net.Ui.Row row = _demoGrid.Rows.Add(new string[] {
                    String.Format("Item {0},0", i),
                    String.Format("Item {0},1", i),
                    String.Format("Item {0},2", i),
                    String.Format("Item {0},3", i),
                    String.Format("Item {0},4", i),
                    String.Format("Item {0},5", i),
                    String.Format("Item {0},6", i),
                    String.Format("Item {0},7", i) });
                row.Add(new string[] { "Subitem 0,0" });
                row.Add(new string[] { "Subitem 1,0" });
                row.Add(new string[] { "Subitem 2,0" });
            }
            // Together with the selection below, this puts expanded and selected rows in the
            // preview.
            _demoGrid.Rows[3].Expanded = true;
            for (int i = 3; i < 6; i++)
                _demoGrid.Rows[i].Selected = true;
        }

        /// <summary>
        /// Fills the whole client area with a vertical gradient from RGB(34,34,34) at the top to
        /// RGB(74,74,74) at the bottom.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, Color.FromArgb(34, 34, 34), Color.FromArgb(74, 74, 74), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
        }

        /// <summary>
        /// Setting this resyncs the panel from the new grid at once through ActivateControl.
        /// </summary>
        public Cysavan.Net.Ui.Grid Component
        {
            get { return _grid; }
            set
            {
                _grid = value;
                ActivateControl();
            }
        }

        public Cysavan.Net.Ui.Grid DemoGrid
        {
            get { return _demoGrid; }
        }

        public void ActivateControl()
        {
            if (_grid != null)
            {
                // Copying the serialized appearance and the row selector settings makes the
                // preview match the target's non-theme look.
                _demoGrid.Appearance.SerializationState = _grid.Appearance.SerializationState;

                _demoGrid.RowSelector.Visible = _grid.RowSelector.Visible;
                _demoGrid.RowSelector.Width = _grid.RowSelector.Width;

                // A null theme means theming is off, and a DefaultTheme instance means "Default
                // theme" is checked.
                cbEnable.Checked = _grid.Theme != null;
                cbDefault.Checked = (_grid.Theme is Theming.Theme.DefaultTheme);
                if (_grid.Theme != null)
                {
                    // Looks for the drop-down entry whose FromKnownTheme result equals the grid's
                    // theme under ==; if none matches, the earlier selection stays.
                    foreach (KnownTheme theme in Enum.GetValues(typeof(KnownTheme)))
                    {
                        Theme t = Theme.FromKnownTheme(theme);
                        if (_grid.Theme == t)
                        {
                            cbTheme.SelectedItem = theme;
                            break;
                        }
                    }
                }
            }
            // Runs even with no target grid, so control enablement and the preview always follow
            // the current checkbox states.
            UpdateControls(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing until a target grid has been assigned.
        /// </summary>
        public void ApplyChangies()
        {
            if (_grid != null)
            {
                _grid.Theme = GetTheme();
            }
        }

        private void UpdateControls(object sender, EventArgs e)
        {
            cbDefault.Enabled = cbEnable.Checked;
            // The drop-down and label are usable only when themes are enabled and the default is
            // not chosen, e.g. Enable checked and Default unchecked.
            lbTheme.Enabled = cbTheme.Enabled = cbEnable.Checked && !cbDefault.Checked;

            _demoGrid.Theme = GetTheme();
        }

        /// <summary>
        /// Returns null when theming is off, Theme.Default when Default is checked, otherwise the
        /// theme for the selected KnownTheme, or null if nothing matches.
        /// </summary>
        private Theme GetTheme()
        {
            Theme theme = null;
            if (cbEnable.Checked)
            {
                if (cbDefault.Checked)
                {
                    theme = Theme.Default;
                }
                else
                {
                    foreach (KnownTheme knownTheme in Enum.GetValues(typeof(KnownTheme)))
                    {
                        // Object.Equals compares the boxed enum values, so an entry matches by
                        // value.
                        if (Object.Equals(cbTheme.SelectedItem, knownTheme))
                        {
                            theme = Theming.Theme.FromKnownTheme(knownTheme);
                            break;
                        }
                    }
                }
            }
            return theme;
        }
    }
}
