/*
 * Lets the user choose which configurable columns of a grid header are shown, and in what order,
 * using two grids that share one ColumnItem per column. The left grid lists every configurable
 * column. The right grid filters on each item's Visible flag and sorts on a hidden VisibleIndex
 * column, so the arrow buttons and drag and drop only flip Visible or swap VisibleIndex values on
 * the shared items. The header's columns are untouched until Apply or OK copies the items' state
 * back, and Cancel or Escape closes without copying. ShowConfigurator keeps one open form per
 * header in a static dictionary, which OnClosed empties again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using System.Drawing.Drawing2D;

namespace Cysavan.Net.Internal.EditInPlace
{
    internal class ColumnConfiguratorForm : Form
    {
        /// <summary>
        /// Win32 window style bits used when building native window parameters: WS_BORDER is
        /// cleared on the inner grids, and the extended styles are set on the grids and on this
        /// form.
        /// </summary>
        const int WS_BORDER = 0x00800000;
        const int WS_EX_STATICEDGE = 0x00020000;
        const int WS_EX_TOPMOST = 0x00000008;

        #region private classes
        /// <summary>
        /// Edit buffer for one header column that copies Visible and VisibleIndex when created and
        /// keeps later changes to itself, so the dialog can be cancelled without touching the
        /// Column; the same instance is the data object of one row in each grid.
        /// </summary>
        class ColumnItem : INotifyPropertyChanged
        {
            readonly Column column;
            bool visible;
            int visibleIndex;

            public ColumnItem(Column column)
            {
                this.column = column;
                visible = column.Visible;
                visibleIndex = column.VisibleIndex;
            }

            #region Public Members
            public string Name
            {
                get { return column.Name; }
            }

            public int VisibleIndex
            {
                get { return visibleIndex; }
                set
                {
                    visibleIndex = value;

                    PropertyChanged(this, new PropertyChangedEventArgs("VisibleIndex"));
                }
            }

            public bool Visible
            {
                get { return visible; }
                set
                {
                    // Only a real change raises events, and both "Check" and "VisibleIndex"
                    // notifications go out so bound grids refresh for either property.
                    if (visible != value)
                    {
                        visible = value;

                        if (PropertyChanged != null)
                        {
                            PropertyChanged(this, new PropertyChangedEventArgs("Check"));
                            PropertyChanged(this, new PropertyChangedEventArgs("VisibleIndex"));
                        }
                    }
                }
            }

            public Column Column
            {
                get { return column; }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void Apply()
            {
                column.Visible = visible;
            }
            #endregion
        }

        /// <summary>
        /// Grid used for both lists; it drops the standard window border in favour of a static
        /// edge.
        /// </summary>
        class CustomGrid : Grid
        {

            public CustomGrid()
            {

            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams result = base.CreateParams;
                    // Clearing this bit removes the Win32 border; the extended style below is then
                    // assigned outright rather than combined, so any base extended styles are
                    // replaced.
                    result.Style &= ~WS_BORDER;

                    // Use a static edge instead of the border
                    result.ExStyle = WS_EX_STATICEDGE;

                    return result;
                }
            }

        }
        #endregion

        /// <summary>
        /// Created once from the gears resource and shared by every configurator form.
        /// </summary>
        static readonly Icon icon = System.Drawing.Icon.FromHandle(Resources.icon_gears.GetHicon());
        /// <summary>
        /// Open configurator per header, filled by ShowConfigurator and cleared in OnClosed; a
        /// second request for the same header reuses the form already open.
        /// </summary>
        static readonly Dictionary<Header, ColumnConfiguratorForm> _forms = new Dictionary<Header, ColumnConfiguratorForm>();
        readonly Header _header = null;
        /// <summary>
        /// Builds both grids in code: a single Name column on the left, and on the right Name plus
        /// a hidden VisibleIndex column sorted ascending, which makes the right list's order follow
        /// the items' VisibleIndex values. With a null header the grids stay empty and keep their
        /// default colours.
        /// </summary>
        public ColumnConfiguratorForm(Header header)
        {
            _header = header;

            this.InitializeComponent();

            this.Icon = icon;

            gridLeft.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
            gridLeft.Headers.AutoGenerate = false;
            gridLeft.Headers.Add(new Header());
            gridLeft.Headers[0].Add(new Column("Name"));
            gridLeft.Headers[0][0].Resizable = false;
            gridLeft.FocusSettings.PaintFocus = false;
            gridLeft.Selection.LassoSelectionEnabled = false;
            gridLeft.AllowDrop = true;

            gridLeft.DragAndDrop.Enabled = true;
            // The left grid accepts only moves dragged out of the right grid.
            gridLeft.DragOverContent += delegate(object sender, DragContentEventArgs e)
            {
                e.Effect = e.Source == gridRight ? System.Windows.Forms.DragDropEffects.Move : System.Windows.Forms.DragDropEffects.None;
            };
            gridLeft.DragDropContent += delegate(object sender, DragDropContentEventArgs e)
            {
                e.Handled = true;

                // The selection is copied first because making items invisible changes which rows
                // the right grid shows while the loop runs.
                List<Row> rows = new List<Row>(gridRight.Selection);

                foreach (Row item in rows)
                {
                    ((ColumnItem)item.DataObject).Visible = false;
                }
            };

            gridRight.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
            gridRight.Headers.AutoGenerate = false;
            gridRight.Headers.Add(new Header());
            gridRight.Headers[0].Add(new Column("Name"));
            gridRight.Headers[0].Add(new Column("VisibleIndex"));
            gridRight.Headers[0][0].Resizable = false;
            gridRight.Headers[0][1].Resizable = false;
            gridRight.Headers[0]["VisibleIndex"].Visible = false;
            gridRight.Headers[0]["VisibleIndex"].SortDirection = SortDirection.Ascending;
            gridRight.Selection.Sorted = true;
            gridRight.FocusSettings.PaintFocus = false;
            gridRight.Selection.LassoSelectionEnabled = false;
            gridRight.AllowDrop = true;

            gridRight.DragAndDrop.Enabled = true;
            gridRight.DragOverContent += delegate(object sender, DragContentEventArgs e)
            {
                e.Effect = e.Source == gridLeft ? System.Windows.Forms.DragDropEffects.Move : System.Windows.Forms.DragDropEffects.None;
            };
            // A drop from the left grid makes the dragged items visible and clears the left
            // selection; any other drop is passed to the grid's own move through DoMove.
            gridRight.DragDropContent += delegate(object sender, DragDropContentEventArgs e)
            {
                e.Handled = true;

                if (e.Source == gridLeft)
                {
                    List<Row> rows = new List<Row>(gridLeft.Selection);

                    foreach (Row item in rows)
                    {
                        ((ColumnItem)item.DataObject).Visible = true;
                    }

                    gridLeft.Selection.Clear();
                }
                else
                {
                    e.DoMove();
                }


            };

            // The predicate is true for items not marked visible, and this filter is what keeps
            // the right grid in step with each item's Visible flag.
            gridRight.Filter = new Filter(delegate(Row row) { return !((ColumnItem)row.DataObject).Visible; });
            if (header != null)
            {
                Pupulate();


                gridLeft.Headers[0].Appearance.EvenRows.BackColor = Color.White;
                gridLeft.Headers[0].Appearance.OddRows.BackColor = Color.White;
                gridRight.Headers[0].Appearance.EvenRows.BackColor = Color.White;
                gridRight.Headers[0].Appearance.OddRows.BackColor = Color.White;

                gridLeft.BackColor = Color.White;
                gridRight.BackColor = Color.White;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private global::System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlArrows = new System.Windows.Forms.Panel();
            System.Windows.Forms.Button btnRight = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnLeft = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnUp = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnDown = new System.Windows.Forms.Button();
            this.lbAllColumns = new System.Windows.Forms.Label();
            this.lbVisibleColumns = new System.Windows.Forms.Label();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.gridLeft = new CustomGrid();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.gridRight = new CustomGrid();
            this.pnlButtons.SuspendLayout();
            this.pnlArrows.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLeft)).BeginInit();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridRight)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDown
            // 
            btnDown.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnDown.Image = global::Cysavan.Net.Resources.arrow_down;
            btnDown.Location = new System.Drawing.Point(0, 149);
            btnDown.Name = "btnDown";
            btnDown.Size = new System.Drawing.Size(24, 23);
            btnDown.TabIndex = 15;
            btnDown.UseVisualStyleBackColor = true;
            btnDown.Click += new System.EventHandler(this.btnDown_Click);
            btnDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnUp
            // 
            btnUp.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnUp.Image = global::Cysavan.Net.Resources.arrow_up;
            btnUp.Location = new System.Drawing.Point(0, 120);
            btnUp.Name = "btnUp";
            btnUp.Size = new System.Drawing.Size(24, 23);
            btnUp.TabIndex = 14;
            btnUp.UseVisualStyleBackColor = true;
            btnUp.Click += new System.EventHandler(this.btnUp_Click);
            btnUp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnLeft
            // 
            btnLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnLeft.Image = global::Cysavan.Net.Resources.arrow_left;
            btnLeft.Location = new System.Drawing.Point(0, 65);
            btnLeft.Name = "btnLeft";
            btnLeft.Size = new System.Drawing.Size(24, 23);
            btnLeft.TabIndex = 13;
            btnLeft.UseVisualStyleBackColor = true;
            btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            btnLeft.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnRight
            // 
            btnRight.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnRight.Image = global::Cysavan.Net.Resources.arrow_right;
            btnRight.Location = new System.Drawing.Point(0, 36);
            btnRight.Name = "btnRight";
            btnRight.Size = new System.Drawing.Size(24, 23);
            btnRight.TabIndex = 12;
            btnRight.UseVisualStyleBackColor = true;
            btnRight.Click += new System.EventHandler(this.btnRight_Click);
            btnRight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnApply);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 351);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(340, 38);
            this.pnlButtons.TabIndex = 17;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(262, 7);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            this.btnApply.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(83, 7);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnOk.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(181, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // pnlArrows
            // 
            this.pnlArrows.Controls.Add(btnRight);
            this.pnlArrows.Controls.Add(btnLeft);
            this.pnlArrows.Controls.Add(btnUp);
            this.pnlArrows.Controls.Add(btnDown);
            this.pnlArrows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlArrows.Location = new System.Drawing.Point(158, 0);
            this.pnlArrows.Name = "pnlArrows";
            this.pnlArrows.Size = new System.Drawing.Size(24, 351);
            this.pnlArrows.TabIndex = 18;
            // 
            // lbAllColumns
            // 
            this.lbAllColumns.AutoSize = true;
            this.lbAllColumns.Location = new System.Drawing.Point(3, 4);
            this.lbAllColumns.Name = "lbAllColumns";
            this.lbAllColumns.Size = new System.Drawing.Size(60, 13);
            this.lbAllColumns.TabIndex = 19;
            this.lbAllColumns.Text = "All columns";
            // 
            // lbVisibleColumns
            // 
            this.lbVisibleColumns.AutoSize = true;
            this.lbVisibleColumns.Location = new System.Drawing.Point(3, 6);
            this.lbVisibleColumns.Name = "lbVisibleColumns";
            this.lbVisibleColumns.Size = new System.Drawing.Size(79, 13);
            this.lbVisibleColumns.TabIndex = 20;
            this.lbVisibleColumns.Text = "Visible columns";
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.lbAllColumns);
            this.pnlLeft.Controls.Add(this.gridLeft);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(158, 351);
            this.pnlLeft.TabIndex = 21;
            // 
            // gridLeft
            // 
            this.gridLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLeft.BackColor = System.Drawing.SystemColors.Window;
            this.gridLeft.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(10)))), ((int)(((byte)(36)))), ((int)(((byte)(106)))));
            this.gridLeft.Location = new System.Drawing.Point(0, 24);
            this.gridLeft.Name = "gridLeft";
            this.gridLeft.Size = new System.Drawing.Size(156, 329);
            this.gridLeft.TabIndex = 5;
            this.gridLeft.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.lbVisibleColumns);
            this.pnlRight.Controls.Add(this.gridRight);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(182, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(158, 351);
            this.pnlRight.TabIndex = 22;
            // 
            // gridRight
            // 
            this.gridRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRight.BackColor = System.Drawing.SystemColors.Window;
            this.gridRight.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(10)))), ((int)(((byte)(36)))), ((int)(((byte)(106)))));
            this.gridRight.Location = new System.Drawing.Point(0, 24);
            this.gridRight.Name = "gridRight";
            this.gridRight.Size = new System.Drawing.Size(161, 333);
            this.gridRight.TabIndex = 16;
            this.gridRight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // ColumnConfiguratorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 389);
            this.Controls.Add(this.pnlArrows);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnConfiguratorForm";
            this.Text = "Select and Order columns";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.pnlButtons.ResumeLayout(false);
            this.pnlArrows.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLeft)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridRight)).EndInit();
            this.ResumeLayout(false);

        }

        private CustomGrid gridLeft;
        private CustomGrid gridRight;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlArrows;
        private System.Windows.Forms.Label lbAllColumns;
        private System.Windows.Forms.Label lbVisibleColumns;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlRight;
        #endregion

        /// <summary>
        /// Adds the topmost extended style when the form that owns the header's grid is topmost, so
        /// the dialog does not end up behind its owner; a null header, or a grid with no form,
        /// leaves the style unchanged.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams result = base.CreateParams;

                Grid grid = _header == null ? null : _header.Grid;
                Form owner = grid == null ? null : grid.FindForm();
                if (owner != null && owner.TopMost == true)
                {
                    // Make window stay on top
                    result.ExStyle = result.ExStyle = result.ExStyle | WS_EX_TOPMOST;
                }

                return result;
            }
        }

        /// <summary>
        /// Adds one ColumnItem per configurable column of the header to both grids, so the two rows
        /// for a column share a single item and every change shows in both. It then sizes the
        /// columns, sorts the left list by name and hides both header rows, leaving bare lists.
        /// </summary>
        private void Pupulate()
        {
            gridLeft.Rows.Clear();
            if (_header != null)
            {
                foreach (Column column in _header)
                {
                    if (column.Configurable == true)
                    {
                        ColumnItem item = new ColumnItem(column);

                        gridLeft.Rows.Add(item);
                        gridRight.Rows.Add(item);

                    }
                }
            }

            gridLeft.Headers[0].AdjustColumns(true, false);
            gridRight.Headers[0].AdjustColumns(true, false);

            gridLeft.Headers[0]["Name"].SortDirection = SortDirection.Ascending;

            gridLeft.Headers[0].Visible = false;
            gridRight.Headers[0].Visible = false;
        }

        /// <summary>
        /// Opens or refocuses the configurator for a header. A new form is placed just below the
        /// header under the mouse, centred on the cursor horizontally, and kept inside the working
        /// area of the monitor that holds the cursor.
        /// </summary>
        public static void ShowConfigurator(Header header)
        {
            ColumnConfiguratorForm form;

            if (_forms.TryGetValue(header, out form) == true)
            {
                form.Visible = true;
                form.BringToFront();
                return;
            }


            form = new ColumnConfiguratorForm(header);
            _forms.Add(header, form);


            form.StartPosition = FormStartPosition.Manual;

            Point location = header.Grid.PointToClient(Cursor.Position);

            // When the cursor is over the header, the form's top moves to the header's bottom
            // edge; otherwise the form opens at the cursor's height.
            Rectangle bounds = header.Grid.HitTests.HeaderVisibleBoundsTest(location);
            if (bounds.IsEmpty == false)
            {
                location.Y = bounds.Bottom;
            }

            // For example, a cursor at client x 100 with a form 340 wide gives x -70 before
            // conversion to screen coordinates; the clamps below then pull the form back onto the
            // screen.
            location.X -= form.Width / 2;
            location = header.Grid.PointToScreen(location);

            // The primary screen is the fallback when no monitor's bounds contain the cursor.
            Screen screen = Screen.PrimaryScreen;
            foreach (Screen item in Screen.AllScreens)
            {
                Rectangle checkMonitor = item.Bounds;
                if (checkMonitor.Contains(Cursor.Position) == true)
                {
                    screen = item;
                    break;
                }
            }

            // Max and then Min keep the form inside the working area; if the form is wider or
            // taller than that area, the Min step wins, so the right or bottom edge stays visible.
            location.X = Math.Max(location.X, screen.WorkingArea.Left);
            location.X = Math.Min(location.X, screen.WorkingArea.Right - form.Width);

            location.Y = Math.Max(location.Y, screen.WorkingArea.Top);
            location.Y = Math.Min(location.Y, screen.WorkingArea.Bottom - form.Height);

            form.Location = location;

            // Showing with the grid as owner keeps the dialog modeless and ties it to that grid's
            // window.
            form.Show(header.Grid);
        }

        /// <summary>
        /// Splits the client width, less 32 pixels for the arrow panel that fills the middle,
        /// evenly between the two side panels. For example, a width of 340 gives (340 - 32) / 2 =
        /// 154 per panel; the Max with zero keeps the width from going negative on very narrow
        /// forms.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.SuspendLayout();

            base.OnSizeChanged(e);

            int maximumWidth = 0;
            int width = Math.Max(maximumWidth, (this.ClientRectangle.Width - 32) / 2);


            pnlLeft.Width = width;
            pnlRight.Width = width;

            this.ResumeLayout(true);
        }
        
        /// <summary>
        /// Hides the items selected in the right grid, then clears selection and focus in both
        /// grids and reselects the same items among the left grid's rows, so the moved columns stay
        /// highlighted where they now appear. Rows are matched through their shared ColumnItem.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            IList<Row> rows = new List<Row>(gridRight.Selection);

            foreach (Row row in rows)
            {
                ColumnItem item = (ColumnItem)row.DataObject;

                item.Visible = false;
                row.Selected = false;
            }

            gridLeft.Headers[0].AdjustColumns(false, false);

            gridRight.Selection.Clear();
            gridLeft.Selection.Clear();

            if (gridLeft.FocusedRow != null) gridLeft.FocusedRow.Focused = false;
            if (gridRight.FocusedRow != null) gridRight.FocusedRow.Focused = false;

            foreach (Row row in rows)
            {
                foreach (Row item in gridLeft.Rows)
                {
                    if (Object.Equals(item.DataObject, row.DataObject) == true)
                    {
                        item.Selected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of btnLeft_Click: it makes the left grid's selected items visible and reselects
        /// them in the right grid.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            IList<Row> rows = new List<Row>(gridLeft.Selection);

            foreach (Row row in rows)
            {
                ColumnItem item = (ColumnItem)row.DataObject;

                item.Visible = true;
                row.Selected = false;
            }

            gridRight.Headers[0].AdjustColumns(false, false);

            gridRight.Selection.Clear();
            gridLeft.Selection.Clear();
            if (gridLeft.FocusedRow != null) gridLeft.FocusedRow.Focused = false;
            if (gridRight.FocusedRow != null) gridRight.FocusedRow.Focused = false;

            foreach (Row row in rows)
            {
                foreach (Row item in gridRight.Rows)
                {
                    if (Object.Equals(item.DataObject, row.DataObject) == true)
                    {
                        item.Selected = true;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Moves each selected right-grid item up one place by swapping VisibleIndex values with
        /// the row above; the sorted hidden column then reorders the list. A neighbour that is
        /// itself selected is left alone. For example, with A=0, B=1, C=2 and only B selected, B
        /// takes 0 and A takes 1.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            List<Row> rows = new List<Row>(gridRight.Selection);

            for (int index = 0; index < rows.Count; index++)
            {
                int visibleChildIndex = rows[index].VisibleChildIndex;
                Row rowDest = visibleChildIndex > 0 ? gridRight.Rows[visibleChildIndex - 1] : null;

                if (rowDest != null && rowDest.Selected == false)
                {
                    ColumnItem itemDest = (ColumnItem)rowDest.DataObject;
                    ColumnItem itemSource = (ColumnItem)rows[index].DataObject;

                    int value = itemDest.VisibleIndex;
                    itemDest.VisibleIndex = itemSource.VisibleIndex;
                    itemSource.VisibleIndex = value;

                }
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            List<Row> rows = new List<Row>(gridRight.Selection);

            // Walks the selection from its end, the reverse of btnUp_Click, so the lowest selected
            // row is handled first.
            for (int index = rows.Count - 1; index >= 0; index--)
            {
                int visibleChildIndex = rows[index].VisibleChildIndex;
                // The last row has no row below it, so it stays where it is.
                Row rowDest = visibleChildIndex < (gridRight.Rows.Count - 1) ? gridRight.Rows[visibleChildIndex + 1] : null;

                if (rowDest != null && rowDest.Selected == false)
                {
                    ColumnItem itemDest = (ColumnItem)rowDest.DataObject;
                    ColumnItem itemSource = (ColumnItem)rows[index].DataObject;

                    int value = itemDest.VisibleIndex;
                    itemDest.VisibleIndex = itemSource.VisibleIndex;
                    itemSource.VisibleIndex = value;

                }
            }
        }

        /// <summary>
        /// Applying before closing is what makes OK keep the edits; Close alone, as in Cancel,
        /// discards them along with the form.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            btnApply_Click(sender, e);
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Copies the edits back to the header: first each item's Visible flag, then each column's
        /// VisibleIndex taken from its row's position in the sorted right grid rather than from the
        /// item's own VisibleIndex value. The form stays open, so Apply can run any number of
        /// times.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {

            foreach (Row row in gridRight.Nodes)
            {
                ColumnItem item = (ColumnItem)row.DataObject;
                item.Column.Visible = item.Visible;
                
            }

            foreach (Row row in gridRight.Rows)
            {
                ColumnItem item = (ColumnItem)row.DataObject;
                item.Column.VisibleIndex = row.VisibleIndex;
            }
        }

        /// <summary>
        /// Wired to the form, both grids and every button, so Escape acts as Cancel and Enter as OK
        /// wherever the focus is.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    btnCancel_Click(sender, EventArgs.Empty);
                    break;
                case Keys.Enter:
                    btnOk_Click(sender, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// Removing the dictionary entry makes the next ShowConfigurator call for this header build
        /// a new form.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _forms.Remove(_header);
        }

    }
}
