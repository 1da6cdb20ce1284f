/*
 * Shows a grid of named colors so a property editor can pick one and set its alpha. The
 * parameterless constructor builds the columns and adds one ColorDataObject row per non-system
 * known color. The service constructor then finds the row whose RGB matches the incoming color,
 * copies that color's alpha into the row's opacity and selects it. Return, a click in the select
 * column or a double-click call ApplyColor, which merges the row's opacity and color into
 * editingColor and then closes the drop-down; Escape closes it without applying. The select column
 * shows a check image only while the mouse is over that cell.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;

    using Cysavan.Net.Data;
    using Cysavan.Net.Demo.Properties;
    using Cysavan.Net.Ui;

    /// <summary>
    /// Drop down control
    /// </summary>
    public class CustomColorControl : UserControl
    {
        /// <summary>
        /// Color data object
        /// </summary>
        public class ColorDataObject
        {
            /// <summary>
            /// The color is fixed once built; only the opacity can change afterwards.
            /// </summary>
            private readonly Color color;
            private int opacity;

            public ColorDataObject(Color color)
            {
                this.color = color;
                // Opacity starts at the color's own alpha, which is 255 for most named colors and
                // 0 for Transparent.
                this.opacity = color.A;
            }

            /// <summary>
            /// The field name matches the column Id "opacity", which ApplyColor reads back through
            /// row["opacity"].
            /// </summary>
            [Field("opacity")]
            public int Opacity
            {
                get
                {
                    return this.opacity;
                }

                set
                {
                    this.opacity = value;
                }
            }

            [Field("color")]
            public Color Color
            {
                get
                {
                    return this.color;
                }
            }
        }

        private readonly IWindowsFormsEditorService service;
        private Color editingColor;
        private Grid grid1;
        private IContainer components = null;

        /// <summary>
        /// The chained this() call runs first, so the grid is already filled when the matching loop
        /// runs.
        /// </summary>
        public CustomColorControl(IWindowsFormsEditorService service, Color editingColor)
            : this()
        {
            this.service = service;
            this.editingColor = editingColor;
            foreach (Row row in this.grid1.Rows)
            {
                ColorDataObject colorDataObject = (ColorDataObject)row.DataObject;
                // Alpha is ignored when matching. An editing color of (128, 255, 0, 0) matches the
                // Red row, which then gets opacity 128. Known colors with the same RGB, such as
                // Aqua and Cyan, resolve to the first one found because of the break. If no row
                // matches, nothing is selected.
                if (colorDataObject.Color.R == editingColor.R && colorDataObject.Color.G == editingColor.G
                    && colorDataObject.Color.B == editingColor.B)
                {
                    colorDataObject.Opacity = editingColor.A;
                    // Clearing first leaves the matched row as the only selected one.
                    this.grid1.Selection.Clear();
                    row.Selected = true;
                    row.Focused = true;
                    row.EnsureVisible();
                    break;
                }
            }
        }

        public CustomColorControl()
        {
            this.InitializeComponent();
            // слайдер для прозрачности
            this.grid1.Headers[0]["opacity"].Editor = new CustomTrackBarEditor(255);

            // редактор встроенного цвета
            this.grid1.Headers[0]["color"].Editor = (UITypeEditor)TypeDescriptor.GetEditor(typeof(Color), typeof(UITypeEditor));

            // заполняем грид различными цветами
            foreach (KnownColor knownColor in Enum.GetValues(typeof(KnownColor)))
            {
                Color color = Color.FromKnownColor(knownColor);
                // This drops system colors such as Control and Window, and any empty color, so
                // only named colors with fixed values fill the grid.
                if (!color.IsSystemColor && !color.IsEmpty)
                {
                    this.grid1.Rows.Add(new ColorDataObject(color));
                }
            }
        }

        /// <summary>
        /// Current color
        /// </summary>
        public Color EditingColor
        {
            get
            {
                return this.editingColor;
            }

            set
            {
                this.editingColor = value;
            }
        }

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null)
            {
                if (e.Cell.Column.Id == "select")
                {
                    // Cursor.Position is in screen coordinates, so it is converted to grid client
                    // coordinates before being compared with the cell bounds.
                    Point mousePoint = this.grid1.PointToClient(Cursor.Position);
                    Image image;
                    if (e.Cell.VirtualBounds.Contains(mousePoint))
                    {
                        image = Resources.check;
                    }
                    else
                    {
                        image = Resources.bullet_square_grey;
                    }

                    e.Image = image;
                    e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
                }
            }
        }

        private void OnCellEnterOrLeave(object sender, GridCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Column != null)
            {
                if (e.Cell.Column.Id == "select")
                {
                    // The image depends on where the mouse is, so the cell must be repainted when
                    // the mouse enters or leaves it; otherwise the old image stays.
                    e.Cell.Invalidate();
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Without an editor service, as with the parameterless constructor, keys are ignored.
            if (this.service != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        {
                            // Return commits the focused row, which need not be in the select
                            // column.
                            this.ApplyColor(this.grid1.FocusedRow);
                            this.service.CloseDropDown();
                            break;
                        }

                    case Keys.Escape:
                        {
                            this.service.CloseDropDown();
                            break;
                        }
                }
            }
        }

        private void OnCellClick(object sender, GridCellEventArgs e)
        {
            // A click anywhere focuses the row, but only a click in the select column commits it.
            if (e.Cell.Row != null)
            {
                e.Cell.Row.Grid.Selection.Clear();
                e.Cell.Row.Selected = true;
                e.Cell.Row.Focused = true;
            }

            if (e.Cell.Row != null && e.Cell.Column != null)
            {
                if (e.Cell.Column.Id == "select")
                {
                    if (this.service != null)
                    {
                        this.ApplyColor(e.Cell.Row);
                        this.service.CloseDropDown();
                    }
                }
            }
        }

        private void ApplyColor(Row row)
        {
            if (row != null)
            {
                int opacity = (int)row["opacity"].Value;
                Color color = (Color)row["color"].Value;
                // The row's opacity replaces the color's alpha: opacity 128 on Red gives (128,
                // 255, 0, 0). Color.FromArgb throws if the opacity is outside 0–255.
                color = Color.FromArgb(opacity, color);
                this.editingColor = color;
            }
        }

        private void OnDblClick(object sender, EventArgs e)
        {
            // The color is applied even without a service; only closing the drop-down needs one.
            ApplyColor(this.grid1.FocusedRow);
            if (service != null)
            {
                service.CloseDropDown();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Header header1 = new Cysavan.Net.Ui.Header();
            Column column1 = new Cysavan.Net.Ui.Column();
            Column column2 = new Cysavan.Net.Ui.Column();
            Column column3 = new Cysavan.Net.Ui.Column();
            this.grid1 = new Grid();
            ((System.ComponentModel.ISupportInitialize)(this.grid1)).BeginInit();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.BackColor = System.Drawing.Color.White;
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.EditInPlace.HotFrameEnabled = false;
            this.grid1.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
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
            this.grid1.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Name = "grid1";
            this.grid1.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid1.Selection.MultipleEnabled = false;
            this.grid1.Size = new System.Drawing.Size(384, 182);
            this.grid1.TabIndex = 0;
            this.grid1.Text = "grid1";
            this.grid1.Theme = Cysavan.Net.Theming.Theme.Chrome;
            this.grid1.CellEnter += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellEnterOrLeave);
            this.grid1.DoubleClick += new System.EventHandler(this.OnDblClick);
            this.grid1.CellLeave += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellEnterOrLeave);
            this.grid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.grid1.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid1.CellClicked += new System.EventHandler<Cysavan.Net.Ui.GridCellEventArgs>(this.OnCellClick);
            // 
            // CustomColorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid1);
            this.Name = "CustomColorControl";
            this.Size = new System.Drawing.Size(384, 182);
            ((System.ComponentModel.ISupportInitialize)(this.grid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
