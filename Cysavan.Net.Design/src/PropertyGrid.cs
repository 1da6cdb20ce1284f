/*
 * Two-column Name/Value tree that lists an object's browsable fields as grid rows. Setting
 * SelectedObject clears the rows and calls PopulateNode. PopulateNode adds one PropertyAccessor
 * row per browsable field. It recurses into non-null values whose type converter is an
 * ExpandableObjectConverter, so nested objects appear as collapsed child rows. The constructor
 * turns highlighting off and makes every column editable.
 */
using System.ComponentModel;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    [ToolboxItem(false)]
    internal class PropertyGrid : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Empty sealed subclass of LicensedGrid that serves as the concrete grid type for this
        /// control.
        /// </summary>
        private sealed class DesignGrid : Cysavan.Net.Internal.Licensing.LicensedGrid
        {
        }

        private System.ComponentModel.IContainer components;
        private DesignGrid grid;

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
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            this.grid = new DesignGrid();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(252)))), ((int)(((byte)(242))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(242)))), ((int)(((byte)(203))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            this.grid.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(253)))), ((int)(((byte)(245))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(244)))), ((int)(((byte)(210))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            header1.Columns.Add(new Cysavan.Net.Ui.Column("Name", "Name", 166, new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleLeft), true));
            header1.Columns.Add(new Cysavan.Net.Ui.Column("Value", "Value", 183, new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleLeft), true));
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.EnableHierarchicalLines = false;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(400, 286);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid1";
            // 
            // PropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "PropertyGrid";
            this.Size = new System.Drawing.Size(400, 286);
            this.ResumeLayout(false);
        }
        public PropertyGrid()
        {
            this.InitializeComponent();

            this.grid.Highlighting.Enabled = false;

            // Handles an empty header list, though InitializeComponent adds one header holding the
            // Name and Value columns.
            var header = this.grid.Headers.Count > 0 ? this.grid.Headers[0] : null;
            if (header != null)
            {
                foreach (Column column in header.Columns)
                {
                    column.Editable = true;
                }                
            }
        }

        private object selectedObject;

        public object SelectedObject
        {
            get
            {
                return this.selectedObject;
            }
            set
            {
                // Assigning an object equal to the current one keeps the existing rows and their
                // expanded state. A different object rebuilds the tree from scratch, and null
                // leaves the grid empty.
                if (!System.Object.Equals(this.selectedObject, value))
                {
                    this.selectedObject = value;
                    this.grid.Rows.Clear();

                    if (this.selectedObject != null)
                    {
                        this.PopulateNode(null, value);
                    }
                }
            }
        }

        /// <summary>
        /// Adds rows under parentRow, or at the top level when parentRow is null, and recurses with
        /// each added row as the new parent.
        /// </summary>
        private void PopulateNode(Row parentRow, System.Object value)
        {
            // Tests the current selection, not value, so every level is skipped when nothing is
            // selected.
            if (this.selectedObject != null)
            {
                var accessor = new DataObjectAccessor(value);

                foreach (var field in accessor)
                {
                    if (field.Browsable)
                    {
                        Row row = parentRow != null 
                            ? parentRow.Add(new PropertyAccessor(field))
                            : this.grid.Rows.Add(new PropertyAccessor(field));
                        
                        // Rows start collapsed, so nested fields stay hidden until the row is
                        // expanded.
                        row.Expanded = false;

                        // The decision uses the field's declared type. Converters derived from
                        // ExpandableObjectConverter, such as ExpandableConverter, also qualify. A
                        // null value still gets a row but no children.
                        var converter = System.ComponentModel.TypeDescriptor.GetConverter(field.FieldType);
                        var expandable = converter is System.ComponentModel.ExpandableObjectConverter;
                        var propValue = field.Value;
                        if (expandable && (propValue != null))
                        {
                            this.PopulateNode(row, propValue);
                        }
                    }
                }
            }
        }
    }
}
