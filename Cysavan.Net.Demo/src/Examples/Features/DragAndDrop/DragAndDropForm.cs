/*
 * Fills both grids with 100 rows each and routes both grids' drag events to one set of handlers,
 * which decide by the source or target grid which side's checkboxes apply. Dragging out turns the
 * dragged rows into tab-separated text lines; dropping text that carries no grid content parses
 * those lines back into copied rows. The checkbox and radio handlers switch each grid's drag, drop
 * and drop mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Features.DragAndDrop
{
	[Example("Drag & drop", "Features")]
	public partial class DragAndDropForm : UserControl
	{
		public DragAndDropForm()
		{
			InitializeComponent();

			for (int i = 0; i < 100; i++)
			{
				// The third value cycles 0 to 4; for i = 7 the row gets ("Item 7", 7, 2).
				grid1.Rows.Add(new DataObject("Item " + i, i, i % 5));
			}
			for (int i = 0; i < 100; i++)
			{
				grid2.Rows.Add(new DataObject("Item " + i, i, i % 5));
			}
		}

		private void grid_DragBegin(object sender, DragContentBeginEventArgs e)
		{
			// && binds tighter than ||, so each grid is checked only against its own export box.
			if (e.Source == grid1 && this.cbLeftExport.Checked || e.Source == grid2 && this.cbRightExport.Checked)
			{
				StringBuilder sb1 = new StringBuilder();
				foreach (Row row in e.Content)
				{
					// A line break goes only between rows, and AppendLine uses
					// Environment.NewLine, the separator the drop handler splits on.
					if (sb1.Length > 0) sb1.AppendLine();
					StringBuilder sb2 = new StringBuilder();
					foreach (Column col in row.Header)
					{
						if (sb2.Length > 0) sb2.Append("\t");
						// Cells follow the row header's column order and are read by column Id.
						sb2.Append(row[col.Id].Text);
					}
					sb1.Append(sb2);
				}
				// Set clipboard data
				e.Data = sb1.ToString();
			}
		}
		private void grid_DragOverContent(object sender, DragContentEventArgs e)
		{
			if (e.TargetGrid == grid1 && this.cbLeftImport.Checked || e.TargetGrid == grid2 && this.cbRightImport.Checked)
			{
				// No new content allowed on Drop action
				if (e.Content == null)
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
		}
		private void grid_DragDropContent(object sender, DragDropContentEventArgs e)
		{
			if (e.Content == null)
			{
				// Get data, which should be set along clipboard's Copy action
				string text = e.Data.GetData(typeof(string)) as string;
				if (!String.IsNullOrEmpty(text))
				{
					// Blank lines are dropped, but cells split with None so an empty cell keeps
					// its position.
					string[] rows = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string row in rows)
					{
						string[] cols = row.Split(new string[] { "\t" }, StringSplitOptions.None);
						e.DoCopy((object[])cols);
					}
					// Set only when the text was non-empty.
					e.Handled = true;
				}
			}
		}

		private void cbLeftDrag_CheckedChanged(object sender, EventArgs e)
		{
			grid1.DragAndDrop.Enabled = cbLeftDrag.Checked;
		}
		private void cbLeftDrop_CheckedChanged(object sender, EventArgs e)
		{
			grid1.AllowDrop = cbLeftDrop.Checked;
		}
		private void rbLeftGrid_ModeChanged(object sender, EventArgs e)
		{
			// Flat stays when neither other button is checked; the handler runs for both the
			// cleared and the newly checked button and sets the same mode.
			GridDropMode mode = GridDropMode.Flat;
			if (this.rbLeftFlatAndHierarchy.Checked)
			{
				mode = GridDropMode.FlatAndAsChild;
			}
			else if (this.rbLeftHierarchy.Checked)
			{
				mode = GridDropMode.AsChild;
			}
			grid1.DragAndDrop.DropMode = mode;
		}
		private void cbRightDrag_CheckedChanged(object sender, EventArgs e)
		{
			grid2.DragAndDrop.Enabled = cbRightDrag.Checked;
		}
		private void cbRightDrop_CheckedChanged(object sender, EventArgs e)
		{
			grid2.AllowDrop = cbRightDrop.Checked;
		}
		private void rbRightGrid_ModeChanged(object sender, EventArgs e)
		{
			GridDropMode mode = GridDropMode.Flat;
			if (this.rbRightFlatAndHierarchy.Checked)
			{
				mode = GridDropMode.FlatAndAsChild;
			}
			else if (this.rbRightHierarchy.Checked)
			{
				mode = GridDropMode.AsChild;
			}
			grid2.DragAndDrop.DropMode = mode;
		}
	}
}
