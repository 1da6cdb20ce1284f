/*
 * Draws a cell's integer value as a row of five star images and, on a mouse-click edit, sets that
 * value from the click's horizontal offset measured in star widths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Properties;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
	public class RatingEditor : UITypeEditorEx
	{
		#region Public
		public override bool GetPaintCellSupported()
		{
			return true;
		}

		public override void PaintCell(PaintCellEventArgs e)
		{
			e.Text = String.Empty;

			e.PaintAll();
			e.Handled = true;

			Rectangle bounds = e.Cell.VirtualBounds;
			bounds.Width = Resources.star_grey.Width;
			for (int i = 0; i < 5; i++)
			{
				int num = (int)e.Cell.Value;
				// A star stays yellow up to and including index num, so a value of 2 lights three
				// stars and a value of 0 lights one.
				Image image = i > num ? Resources.star_grey : Resources.star_yellow;
				
				e.Graphics.DrawImage(image, bounds);

				bounds.X += bounds.Width;
			}
		}
		public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
		{
			StopEditReason ret = StopEditReason.EndEditAndJumpToNextCell;
			if (cell.Row != null && reason.Equals(StartEditReason.MouseClick))
			{
				Point point = cell.Row.Grid.PointToClient(Cursor.Position);
				Rectangle bounds = cell.VirtualBounds;
				int width = Resources.star_grey.Width;
				if (bounds.Contains(point) && width > 0)
				{
					// If a star were 16 pixels wide, a click 40 pixels into the cell would give 40
					// / 16 = 2.
					cell.Value = (point.X - bounds.X) / width;
					cell.Invalidate();
				}
				ret = StopEditReason.SelectNextPointedCellAndEdit;
			}
			return ret;
		}

		public override Boolean Navigable
		{
			get
			{
				return false;
			}
		}
		#endregion Public
	}
}
