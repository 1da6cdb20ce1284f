/*
 * Draws an integer cell as five colored bullets and lets a left click set the value to the index
 * of the clicked bullet. PaintCell and EditCell lay out the same slots: each slot is as wide as
 * the star_grey resource, and the group is centered in the cell.
 */
using System;
using System.Drawing;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using System.Windows.Forms;
using Cysavan.Net.Demo.Properties;
using System.Drawing.Design;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
	// --
	public class BulletEditor : UITypeEditorEx
	{
		// -- Override GetPaintCellSupported method (should return true)
		public override bool GetPaintCellSupported()
		{
			return true;
		}

		// -- Override PaintCell method
		public override void PaintCell(PaintCellEventArgs e)
		{
			// Clearing the text before PaintAll paints the cell background without the number.
			e.Text = string.Empty;
			e.PaintAll();
			e.Handled = true;

			Rectangle r = e.Cell.VirtualBounds;
			// For example, a cell 100 wide with a star 16 wide gives an indent of (100 - 80) / 2 =
			// 10; a cell narrower than 80 gives a negative indent, which is clamped to 0.
			int indent = (r.Width - 5 * Resources.star_grey.Width) / 2;
			r.X += Math.Max(0, indent);
			r.Width = Resources.star_grey.Width;

			for (int i = 0; i < 5; ++i)
			{
				Image img = null;
				switch (i)
				{
					case 0: 
						img = Resources.bullet_ball_glass_grey;
						break;
					case 1:
						img = Resources.bullet_ball_glass_green;
						break;
					case 2:
						img = Resources.bullet_ball_glass_blue;
						break;
					case 3:
						img = Resources.bullet_ball_glass_yellow;
						break;
					case 4:
						img = Resources.bullet_ball_glass_red;
						break;
				}

				if (img != null)
				{
					Rectangle rr = r;
					// int.Equals(object) is true only for a boxed Int32 of the same value, so the
					// selected bullet fills its slot and the others shrink by 4 pixels on each
					// side.
					if (!i.Equals(e.Cell.Value))
						rr.Inflate(-4, -4);
						
					e.Graphics.DrawImage(img, rr, new Rectangle(new Point(), img.Size), GraphicsUnit.Pixel);
					r.X += r.Width;
				}				
			}

			base.PaintCell(e);
		}

		// -- Override EditCell method
		public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
		{
			StopEditReason stopReason = StopEditReason.Undefined;

			if (cell.Row != null && StartEditReason.LButtonClick.Equals(reason))
			{
				Point p = cell.Row.Grid.PointToClient(Cursor.Position);
				Rectangle r = cell.VirtualBounds;
				int indent = (r.Width - 5 * Resources.star_grey.Width) / 2;
				r.X += Math.Max(0, indent);
				int starWidth = Resources.star_grey.Width;
				
				if ( r.Contains(p) && starWidth > 0 )
				{
					// With indent 10 and star width 16, a click 45 pixels right of the cell's left
					// edge gives (45 - 10) / 16 = 2, the blue bullet.
					cell.Value = (p.X - r.X) / starWidth;
					cell.Invalidate();
				}
	
				// Any left click ends the edit, whether or not it hit a bullet; other start
				// reasons return Undefined.
				stopReason = StopEditReason.UserStop;
			}

			return stopReason;
		}

		// -- 
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}

		// -- 
		public override bool Navigable
		{
			get { return false; }
		}
	}
}
