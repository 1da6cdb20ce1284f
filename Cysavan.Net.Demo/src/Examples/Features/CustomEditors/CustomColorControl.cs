/*
 * A drop-down color picker for a Windows Forms editor service. It fills a grid with one row for
 * each known color that is neither a system color nor empty, each wrapped in a ColorDataObject
 * with an editable opacity and a fixed color. The two-argument constructor selects the row whose
 * RGB matches the incoming color and moves that color's alpha into the row's opacity. Return, a
 * double-click, or a click in the "select" column combines the row's opacity and color into
 * EditingColor and closes the drop-down. Escape closes it without changing EditingColor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Properties;
using Field = Cysavan.Net.Data.FieldAttribute;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    public class CustomColorControl : UserControl
    {
        #region Nested declarations.

        /// <summary>
        /// Represents a color data object.
        /// </summary>
        public class ColorDataObject
        {
            /// <summary>
            /// The color is fixed at construction, but opacity is kept apart from it so the grid's
            /// trackbar editor can change it on its own.
            /// </summary>
            private readonly Color color;
            private int opacity;

            /// <summary>
            /// Initializes a new instance of the <see cref="ColorDataObject" /> class.
            /// </summary>
            public ColorDataObject(Color color)
            {
                this.color = color;
                // Opacity starts from the color's alpha, for example 255 for an opaque named
                // color.
                this.opacity = color.A;
            }

            /// <summary>
            /// Gets or sets a value of opacity (0...255).
            /// </summary>
            [Field("opacity")]
            public int Opacity
            {
                get { return opacity; }
                // No range check is made here; ApplyColor later passes this value to
                // Color.FromArgb, which rejects values outside 0..255.
                set { opacity = value; }
            }

            /// <summary>
            /// Gets a color.
            /// </summary>
            [Field("color")]
            public Color Color
            {
                get { return color; }
            }
        }

        #endregion

        #region Fields.

        /// <summary>
        /// Null when the parameterless constructor is used alone; the key, click and double-click
        /// handlers then do not close anything.
        /// </summary>
        private readonly System.Windows.Forms.Design.IWindowsFormsEditorService service;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the last applied color, which is the result read back through EditingColor once
        /// the drop-down has closed.
        /// </summary>
        private Color editingColor;
        private Grid grid1;

        #endregion

        #region Constructors and destructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomColorControl" /> class.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="editingColor">The initial color.</param>
        public CustomColorControl(System.Windows.Forms.Design.IWindowsFormsEditorService service,
                                  Color editingColor)
            : this()
        {
            this.service = service;
            this.editingColor = editingColor;

            // Rows match on R, G and B only, so a half-transparent red (A=128) still matches the
            // Red row and carries 128 into its opacity. The loop breaks at the first match, so
            // when several known colors share the same RGB, only the earliest row is selected. If
            // nothing matches, no row is selected.
            foreach (Row row in grid1.Rows)
            {
                ColorDataObject item = (ColorDataObject) row.DataObject;

                // Select the initial color.
                if (item.Color.R == editingColor.R && 
                    item.Color.G == editingColor.G &&
                    item.Color.B == editingColor.B)
                {
                    // The alpha is written before the row is selected so the opacity cell already
                    // shows the incoming value.
                    item.Opacity = editingColor.A;

                    grid1.Selection.Clear();
                    row.Selected = true;
                    row.Focused = true;
                    row.EnsureVisible();
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomColorControl" /> class.
        /// </summary>
        public CustomColorControl()
        {
            // Must run before the editor assignments below, because it creates grid1 and the
            // "opacity" and "color" columns they look up.
            InitializeComponent();

            // Custom editor.
            grid1.Headers[0]["opacity"].Editor =
                new CustomTrackBarEditor(255);
            // Color list editor.
            grid1.Headers[0]["color"].Editor = 
                (System.Drawing.Design.UITypeEditor)
                    TypeDescriptor.GetEditor(
                        typeof(Color), typeof(System.Drawing.Design.UITypeEditor));

            // Fill the grid with colors.
            foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor)))
            {
                // Enum.GetValues also returns the system colors such as control and window colors;
                // the check below keeps only named colors.
                Color c = Color.FromKnownColor(kc);
                if (!c.IsSystemColor && !c.IsEmpty)
                    grid1.Rows.Add(new ColorDataObject(c));
            }
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Gets the editing color with opacity.
        /// </summary>
        public Color EditingColor
        {
            // Not updated by editing the grid directly; it changes only through ApplyColor or this
            // setter.
            get { return editingColor; }
            set { editingColor = value; }
        }

        #endregion

        #region Event handlers.

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            // For the "select" column, a check image is shown while the mouse pointer is inside
            // the cell and a grey bullet otherwise. PointToClient turns the screen cursor position
            // into grid coordinates before it is compared with the cell's VirtualBounds.
            if (e.Cell.Row != null && e.Cell.Column != null &&
                e.Cell.Column.Id == "select")
            {
                Point point = grid1.PointToClient(Cursor.Position);
                Rectangle bounds = e.Cell.VirtualBounds;

                Image image = bounds.Contains(point) ? 
                        Resources.check : Resources.bullet_square_grey;

                e.Image = image;
                e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// Repainting the "select" cell on both enter and leave reruns OnPaintCell, so the hover
        /// image switches as the pointer moves across cells.
        /// </summary>
        private void OnCellEnterOrLeave(object sender, GridCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null &&
                e.Cell.Column.Id == "select")
            {
                e.Cell.Invalidate();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (service != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        // The color is applied before closing, so EditingColor already holds the
                        // new value once the drop-down is gone.
                        ApplyColor(grid1.FocusedRow);
                        service.CloseDropDown();
                        break;

                    // Close the control without changes.
                    case Keys.Escape:
                        service.CloseDropDown();
                        break;
                }
            }
        }

        /// <summary>
        /// A click in any column selects and focuses its row; only a click in the "select" column
        /// with a service present also applies the color and closes.
        /// </summary>
        private void OnCellClick(object sender, GridCellEventArgs e)
        {
            // Select the clicked row.
            if (e.Cell.Row != null)
            {
                e.Cell.Row.Grid.Selection.Clear();
                e.Cell.Row.Selected = true;
                e.Cell.Row.Focused = true;
            }

            // Apply the clicked color.
            if (e.Cell.Row != null && e.Cell.Column != null &&
                e.Cell.Column.Id == "select" && service != null)
            {
                ApplyColor(e.Cell.Row);
                service.CloseDropDown();
            }
        }
        
        /// <summary>
        /// A null row leaves editingColor unchanged. For example, opacity 128 on the Red row gives
        /// Color.FromArgb(128, Red) = ARGB(128, 255, 0, 0). The casts require the cells to hold an
        /// int and a Color.
        /// </summary>
        private void ApplyColor(Row row)
        {
            if (row != null)
            {
                int opacity = (int) row["opacity"].Value;
                Color color = (Color) row["color"].Value;
                
                color = Color.FromArgb(opacity, color);
                editingColor = color;
            }
        }

        /// <summary>
        /// Applies the color even without a service, but closes the drop-down only when one is
        /// present.
        /// </summary>
        private void OnDblClick(object sender, EventArgs e)
        {
            ApplyColor(grid1.FocusedRow);
            if (service != null)
                service.CloseDropDown();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed and unmanaged resources
        ///     should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            this.grid1 = new Cysavan.Net.Ui.Grid();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.BackColor = System.Drawing.SystemColors.Window;
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.EditInPlace.HotFrameEnabled = false;
            column1.Editable = true;
            column1.Id = "opacity";
            column1.Name = "Opacity";
            column1.Width = 163;
            column2.Id = "color";
            column2.Name = "Color";
            column2.Width = 147;
            column3.Id = "select";
            column3.Name = "Select";
            column3.Width = 51;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            this.grid1.Headers.Add(header1);
            this.grid1.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideAlways;
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Name = "grid1";
            this.grid1.Selection.MultipleEnabled = false;
            this.grid1.Size = new System.Drawing.Size(384, 182);
            this.grid1.TabIndex = 0;
            this.grid1.Text = "grid1";
            this.grid1.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.grid1.CellLeave += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellEnterOrLeave);
            this.grid1.CellEnter += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellEnterOrLeave);
            this.grid1.DoubleClick += new System.EventHandler(this.OnDblClick);
            this.grid1.CellClicked += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellClick);
            // 
            // CustomColorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid1);
            this.Name = "CustomColorControl";
            this.Size = new System.Drawing.Size(384, 182);
            this.ResumeLayout(false);

        }
    }
}
