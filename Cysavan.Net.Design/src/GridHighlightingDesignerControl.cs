/*
 * Designer panel that edits a Grid's Highlighting settings (enabled, fading, color and duration)
 * and previews them on a private demo grid. Setting Component loads the target grid's settings
 * into the controls. It also copies the target's appearance and row selector to the demo grid.
 * Every control change calls UpdateDemoGridAppearance, which pushes the control values to the demo
 * grid and starts or stops a timer that updates random demo cells. The target grid changes only
 * when ApplyChangies is called.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class GridHighlightingDesignerControl : UserControl
    {
        /// <summary>
        /// Fresh grid whose Highlighting.Color is the default that OnColorClean restores.
        /// </summary>
        private readonly Grid _defaultGrid = new Grid();
        private Grid _grid;
        private System.ComponentModel.IContainer components;
        private Ui.CustomCheckBox cbEnabled;
        private Ui.CustomCheckBox cbFadingEffect;
        private Grid _demoGrid;
        private Ui.ButtonColorPicker cpColor;
        private Ui.NumericTextBox tbDuration;
        /// <summary>
        /// Every 200 ms tick updates one random demo cell. The timer runs only while the Enabled
        /// box is checked.
        /// </summary>
        private readonly Timer _timer = new Timer();
        public GridHighlightingDesignerControl()
        {
            this.InitializeComponent();

            _demoGrid.Headers.Add(new Header());
            _demoGrid.Headers[0].Add(new Column("Id0", "Column 1"));
            _demoGrid.Headers[0].Add(new Column("Id1", "Column 2"));
            _demoGrid.Headers[0].Add(new Column("Id2", "Column 3"));
            _demoGrid.Headers[0].Add(new Column("Id4", "Column 4"));
            _demoGrid.Headers[0].Add(new Column("Id5", "Column 5"));
            _demoGrid.Headers[0].Add(new Column("Id6", "Column 6"));
            _demoGrid.Headers[0].StretchMode = ColumnStretchMode.All;

            _demoGrid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;
            // Each demo column is locked against editing, moving, grouping, sorting and resizing
            // and has a fixed 80 px width.
            foreach (var column in _demoGrid.Headers[0])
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
            
            // Builds 20 rows, so the timer picks row indexes 0 to 19.
            for (var i = 0; i < 20; i++)
            {
                _demoGrid.Rows.Add(new[] { "Item " + i + ",0", "Item " + i + ",1", "Item " + i + ",2", "Item " + i + ",3", "Item " + i + ",4", "Item " + i + ",5", "Item " + i + ",6", "Item " + i + ",7" });
            }

            if (_grid != null)
            {
                _demoGrid.Appearance.SerializationState = _grid.Appearance.SerializationState;
                _demoGrid.RowSelector.Visible = _grid.RowSelector.Visible;
                _demoGrid.RowSelector.Width = _grid.RowSelector.Width;
            }

            var random = new System.Random();
            _timer.Interval = 200;
            _timer.Tick += (IObserver, o) =>
                               {
                                   // random.Next(n) returns 0 to n-1. The column index is bounded
                                   // by the visible column count; for example, 6 visible columns
                                   // give indexes 0 to 5.
                                   var row = _demoGrid.Rows[random.Next(_demoGrid.Rows.Count)];
                                   var column = _demoGrid.Headers[0][random.Next(_demoGrid.Headers[0].VisibleColumns.Count)];
                                   var cell = row[column];
                                   // A null cell is skipped. Otherwise Update on the picked cell
                                   // is the only action taken each tick.
                                   if (cell != null) cell.Update();
                               };
            this.UpdateDemoGridAppearance();
        }

        public Grid Component 
        {
            get { return _grid; }
            // Assigning null clears the reference only. The controls keep their last values, and
            // ApplyChangies then does nothing.
            set
            {
                _grid = value;
                if (_grid != null)
                {
                    cbEnabled.Checked = _grid.Highlighting.Enabled;
                    cbFadingEffect.Checked = _grid.Highlighting.Fading;
                    cpColor.Color = _grid.Highlighting.Color;
                    // The cast truncates to whole milliseconds; for example, 250.7 ms becomes 250.
                    // The duration box is configured for 11 to 100000.
                    tbDuration.Value = (uint)_grid.Highlighting.Interval.TotalMilliseconds;

                    _demoGrid.Appearance.SerializationState = _grid.Appearance.SerializationState;

                    _demoGrid.RowSelector.Visible = _grid.RowSelector.Visible;
                    _demoGrid.RowSelector.Width = _grid.RowSelector.Width;

                    this.UpdateDemoGridAppearance();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints a vertical gradient from dark gray at the top to lighter gray at the bottom
            // over the whole client area.
            using (var backgroundBrush =new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.FromArgb(34, 34, 34), System.Drawing.Color.FromArgb(74, 74, 74), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(backgroundBrush, this.ClientRectangle);
            }
        }
        /// <summary>
        /// Handler for the reset button. It restores the default highlight color and refreshes the
        /// preview.
        /// </summary>
        private void OnColorClean(object sender, EventArgs e)
        {
            cpColor.Color = _defaultGrid.Highlighting.Color;
            this.UpdateDemoGridAppearance();
        }

        /// <summary>
        /// Writes the edited values to the target grid; for example, a duration of 11 becomes an 11
        /// ms interval. Then it refreshes the preview.
        /// </summary>
        public void ApplyChangies()
        {
            if (_grid != null)
            {
                _grid.Highlighting.Enabled = cbEnabled.Checked;
                _grid.Highlighting.Fading = cbFadingEffect.Checked;
                _grid.Highlighting.Color = cpColor.Color;
                _grid.Highlighting.Interval = TimeSpan.FromMilliseconds(tbDuration.Value);
                this.UpdateDemoGridAppearance();
            }
        }
        private void OnUpdateDemoGridAppearance(object sender, EventArgs e)
        {
            this.UpdateDemoGridAppearance();
        }
        /// <summary>
        /// When a target is set, its theme and appearance are copied first. Next the timer follows
        /// the Enabled box. Last, the demo highlight settings are taken from the controls rather
        /// than the target, so edits that have not been applied still show.
        /// </summary>
        public void UpdateDemoGridAppearance()
        {
            if (_grid != null)
            {
                _demoGrid.Theme = _grid.Theme;
                _demoGrid.Appearance.SerializationState = _grid.Appearance.SerializationState;
            }

            if(cbEnabled.Checked)
            {
                _timer.Start();
            }else
            {
                _timer.Stop();
            }
            _demoGrid.Highlighting.Color = cpColor.Color;
            _demoGrid.Highlighting.Interval = TimeSpan.FromMilliseconds(tbDuration.Value);
            _demoGrid.Highlighting.Fading = cbFadingEffect.Checked;
        }
        /// <summary>
        /// The timer is created by a field initializer, not added to components, so it is disposed
        /// here separately.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if(disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the 204 px settings group on the left and the 408x408 demo grid, anchored on
        /// all sides, to its right. Each value control's change event goes to
        /// OnUpdateDemoGridAppearance, and the reset button goes to OnColorClean.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbDuration = new Ui.NumericTextBox();
            this.cpColor = new Ui.ButtonColorPicker();
            this.cbFadingEffect = new Ui.CustomCheckBox();
            this.cbEnabled = new Ui.CustomCheckBox();
            this._demoGrid = new Grid();
            var groupBox1 = new GroupBox();
            var label3 = new Label();
            var buttonRemove9 = new Ui.ButtonRemove();
            var label2 = new Label();
            var label1 = new Label();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._demoGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(this.tbDuration);
            groupBox1.Controls.Add(buttonRemove9);
            groupBox1.Controls.Add(this.cpColor);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(this.cbFadingEffect);
            groupBox1.Controls.Add(this.cbEnabled);
            groupBox1.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            groupBox1.Location = new System.Drawing.Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(204, 124);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Highlighting";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label3.Location = new System.Drawing.Point(166, 96);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(32, 13);
            label3.TabIndex = 10;
            label3.Text = "msec";
            // 
            // tbDuration
            // 
            this.tbDuration.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbDuration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDuration.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbDuration.Location = new System.Drawing.Point(69, 93);
            this.tbDuration.MaxValue = ((uint)(100000u));
            this.tbDuration.MinValue = ((uint)(11u));
            this.tbDuration.Name = "tbDuration";
            this.tbDuration.Size = new System.Drawing.Size(93, 20);
            this.tbDuration.TabIndex = 9;
            this.tbDuration.Text = "11";
            this.tbDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbDuration.Value = ((uint)(11u));
            this.tbDuration.ValueChanged += this.OnUpdateDemoGridAppearance;
            // 
            // buttonRemove9
            // 
            buttonRemove9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonRemove9.Location = new System.Drawing.Point(169, 66);
            buttonRemove9.Name = "buttonRemove9";
            buttonRemove9.Size = new System.Drawing.Size(23, 23);
            buttonRemove9.TabIndex = 5;
            buttonRemove9.UseVisualStyleBackColor = false;
            buttonRemove9.Click += this.OnColorClean;
            // 
            // cpColor
            // 
            this.cpColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cpColor.Color = System.Drawing.Color.Empty;
            this.cpColor.Location = new System.Drawing.Point(69, 66);
            this.cpColor.Name = "cpColor";
            this.cpColor.Size = new System.Drawing.Size(93, 23);
            this.cpColor.TabIndex = 4;
            this.cpColor.ColorChanged += this.OnUpdateDemoGridAppearance;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label2.Location = new System.Drawing.Point(16, 96);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(47, 13);
            label2.TabIndex = 3;
            label2.Text = "Duration";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label1.Location = new System.Drawing.Point(16, 70);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(31, 13);
            label1.TabIndex = 2;
            label1.Text = "Color";
            // 
            // cbFadingEffect
            // 
            this.cbFadingEffect.AutoSize = true;
            this.cbFadingEffect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbFadingEffect.Location = new System.Drawing.Point(16, 44);
            this.cbFadingEffect.Name = "cbFadingEffect";
            this.cbFadingEffect.Size = new System.Drawing.Size(85, 17);
            this.cbFadingEffect.TabIndex = 1;
            this.cbFadingEffect.Text = "Fading effect";
            this.cbFadingEffect.UseVisualStyleBackColor = true;
            this.cbFadingEffect.CheckedChanged += this.OnUpdateDemoGridAppearance;
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbEnabled.Location = new System.Drawing.Point(16, 21);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(62, 17);
            this.cbEnabled.TabIndex = 0;
            this.cbEnabled.Text = "Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += this.OnUpdateDemoGridAppearance;
            // 
            // _demoGrid
            // 
            this._demoGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._demoGrid.Location = new System.Drawing.Point(208, 0);
            this._demoGrid.Name = "_demoGrid";
            this._demoGrid.Size = new System.Drawing.Size(408, 408);
            this._demoGrid.TabIndex = 1;
            this._demoGrid.Text = "grid1";
            // 
            // GridHighlightingDesignerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._demoGrid);
            this.Controls.Add(groupBox1);
            this.Name = "GridHighlightingDesignerControl";
            this.Size = new System.Drawing.Size(616, 408);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._demoGrid)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
