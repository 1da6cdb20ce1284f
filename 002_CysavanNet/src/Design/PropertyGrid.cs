/*
 * Shows an object's browsable fields as Name/Value rows in a grid, with nested child rows under
 * fields whose type converter is an ExpandableObjectConverter. Setting SelectedObject clears the
 * grid and rebuilds it through recursive PopulateNode calls. The constructor turns off
 * highlighting and makes the header's columns editable once the designer setup has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Cysavan.Net.Ui;
using Cysavan.Net.Data;

namespace Cysavan.Net.Design
{
	[ToolboxItem(false)]
	public class PropertyGrid : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		private Cysavan.Net.Ui.Grid grid;
		private object selectedObject;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			Cysavan.Net.Ui.Appearance appearance2 = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(253, 252, 242), true, System.Drawing.Color.FromArgb(248, 242, 203), Cysavan.Net.Ui.GradientDirection.Horizontal);
			Cysavan.Net.Ui.Appearance appearance3 = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(254, 253, 245), true, System.Drawing.Color.FromArgb(249, 244, 210), Cysavan.Net.Ui.GradientDirection.Horizontal);
			Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
			this.grid = new Cysavan.Net.Ui.Grid();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.Appearance.EvenRows = appearance2;
			this.grid.Appearance.OddRows = appearance3;
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			header2.Columns.Add(new Cysavan.Net.Ui.Column("Name", "Name", 166, new Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleLeft), true));
			header2.Columns.Add(new Cysavan.Net.Ui.Column("Value", "Value", 183, new Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleLeft), true));
			this.grid.Headers.Add(header2);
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
		#endregion

		public PropertyGrid()
		{
			InitializeComponent();

			grid.Highlighting.Enabled = false;
			// Only the first header's columns are made editable; if there is no header, nothing is
			// changed.
			Cysavan.Net.Ui.Header header = (grid.Headers.Count > 0) ? grid.Headers[0] : null;
			if(header != null)
			{
				foreach(Column col in header.Columns) col.Editable = true;
			}
		}


		public object SelectedObject 
		{
			get 
			{
				return selectedObject;
			}
			set 
			{
				// Assigning an equal object keeps the existing rows, so the grid is rebuilt only
				// when the selection actually changes.
				if(!Object.Equals(selectedObject, value))
				{
					selectedObject = value;
					grid.Rows.Clear();
					if(selectedObject != null)
					{
						PopulateNode(null, value);
					}
				}
			}
		}

		private void PopulateNode(Row parentRow, object value)
		{
			// Rows for value's fields go under parentRow, or at the top level when parentRow is
			// null.
			if(selectedObject != null)
			{
				DataObjectAccessor accessor = new DataObjectAccessor(value);

				foreach(IDataField field in accessor)
				{
					if(field.Browsable)
					{
						Row row = (parentRow != null) ? parentRow.Add(new PropertyAccessor(field)) : grid.Rows.Add(new PropertyAccessor(field));
						row.Expanded = false;
						TypeConverter converter = TypeDescriptor.GetConverter(field.FieldType);
						bool expand = converter is ExpandableObjectConverter;
						object obj = field.Value;
						// A null nested value gets no child rows.
						if(expand && obj != null)
						{
							PopulateNode(row, obj);
						}

					}
				}
			}
		}
	}
}
