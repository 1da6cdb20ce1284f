/*
 * Provides a numeric cell editor that draws small up and down buttons at the right of a cell and
 * changes the value by Step when one is clicked. PaintCell and EditCell compute the same
 * rectangles from the cell's virtual bounds and the system vertical scroll bar width, so a click
 * is tested against the buttons that were drawn. Any other click, or keyboard navigation, falls
 * back to an in-place text editor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
	public class UpDownNumericEditor : UITypeEditorEx
	{
		int step = 1;
		
		public UpDownNumericEditor()
		{
		}
		
		public UpDownNumericEditor(int step)
		{
			this.step = step;
		}
		
		public override bool GetPaintCellSupported ()
		{
			return true;
		}
		
		public int Step { get { return step; } set { step = value; } }
		
		/// <summary>
		/// Paints the requested parts in order. The buttons appear only while the mouse is over the
		/// cell or the grid always shows drop buttons, and the text area shrinks by their width.
		/// Handled is set so default painting is skipped.
		/// </summary>
		public override void PaintCell(PaintCellEventArgs e) {
			if ((e.Parts & PaintPart.Background) == PaintPart.Background) {
				e.PaintBackground();
			}
			if ((e.Parts & PaintPart.Image) == PaintPart.Image) {
				e.PaintImage();
			}
			if ((e.Parts & PaintPart.EditorValue) == PaintPart.EditorValue) {
				e.PaintEditorValue();
			}
			if ((e.Parts & PaintPart.Text) == PaintPart.Text) {
				
				int scrollBarWidth = 0;
				
				Point p = e.Grid.PointToClient(Cursor.Position);
				if (e.Cell.VisibleBounds.Contains(p) || e.Grid.EditInPlace.AlwaysShowDropButtons) {
					scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
				}
				
				bool clickDown = (Control.MouseButtons & MouseButtons.Left) != 0;
				Rectangle textBounds = e.Cell.VirtualBounds;
				textBounds.Width -= scrollBarWidth;
				textBounds = PaintHelper.MeasureHeaderCaptionTextBounds(e.ImageSettings, e.Image, textBounds, e.Grid._impl.IsRightToLeft);
				e.PaintText(e.Text, textBounds);
				
				if (scrollBarWidth > 0) {
					
					textBounds.Width = scrollBarWidth;
					textBounds.X = e.Cell.VirtualBounds.Right - scrollBarWidth;
					// The up button takes the upper half and the down button gets the rest; for
					// example, a 21-pixel cell gives 10 pixels up and 11 down.
					textBounds.Height /= 2;
					ControlPaint.DrawScrollButton(e.Graphics, textBounds, ScrollButton.Up, clickDown && textBounds.Contains(p) ? ButtonState.Pushed : 0);
					
					textBounds.Y += textBounds.Height;
					textBounds.Height = e.Cell.VirtualBounds.Bottom - textBounds.Y;
					ControlPaint.DrawScrollButton(e.Graphics, textBounds, ScrollButton.Down, clickDown && textBounds.Contains(p) ? ButtonState.Pushed : 0);
				}
			}
			if ((e.Parts & PaintPart.Editor) == PaintPart.Editor) {
				e.PaintEditor();
			}
			if ((e.Parts & PaintPart.Selection) == PaintPart.Selection) {
				e.PaintSelection();
			}
			if ((e.Parts & PaintPart.Focus) == PaintPart.Focus) {
				e.PaintCellFocus();
			}
			
			e.Handled = true;
		}
		
		/// <summary>
		/// Returns Undefined for reasons other than a left click or navigation, or when the cell
		/// lacks a row, grid or column.
		/// </summary>
		public override StopEditReason EditCell (IGridEditorService service, Cell cell, StartEditReason reason)
		{
			StopEditReason reasonResult = StopEditReason.Undefined;
			
			if ((cell.Row != null) &&
			    (cell.Row.Grid != null) &&
			    (cell.Column != null)) {
				if (reason == StartEditReason.LButtonClick) {
					Point p = cell.Row.Grid.PointToClient(Cursor.Position);
					int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
					Rectangle buttonUp = cell.VirtualBounds;
					buttonUp.Width = scrollBarWidth;
					buttonUp.X = cell.VirtualBounds.Right - scrollBarWidth;
					buttonUp.Height /= 2;
					if (buttonUp.Contains(p)) {
						// The value passes through Int64 and back to the field's type; for
						// example, 12 with Step 5 becomes 17. A fractional value is rounded to a
						// whole number.
						long value = Convert.ToInt64(cell.Value);
						value += Step;
						cell.Value = Convert.ChangeType(value, cell.DataField.FieldType);
						reasonResult = StopEditReason.UserStop;
					} else {
						Rectangle buttonDown = buttonUp;
						buttonDown.Y += buttonDown.Height;
						buttonDown.Height = cell.VirtualBounds.Bottom - buttonDown.Y;
						if (buttonDown.Contains(p)) {
							long value = Convert.ToInt64(cell.Value);
							value -= Step;
							cell.Value = Convert.ChangeType(value, cell.DataField.FieldType);
							reasonResult = StopEditReason.UserStop;
						} else {
							reasonResult = EditValueInTextEditor (cell, reason, service);
						}
					}
				} else if (reason == StartEditReason.Navigation) {
					reasonResult = EditValueInTextEditor (cell, reason, service);
				}
			}
			
			return reasonResult;
		}
		
		/// <summary>
		/// Opens a text editor over the visible bounds, with the column's alignment and all text
		/// selected. Only Enter or losing focus writes the text back; any other stop reason
		/// discards it.
		/// </summary>
		StopEditReason EditValueInTextEditor (Cell cell, StartEditReason reason, IGridEditorService service)
		{
			StopEditReason stopReason;
			using (var editor = new TextEditor (service)) {
				editor.TextAlign = PaintHelper.TextAlignment (PaintHelper.AutoAlignment (cell.Column.Appearance.CellTextAlignment, cell.DataField));
				editor.Text = cell.Text;
				editor.SelectAll();
				editor.BackColor = cell.Appearance.BackColor;
				Rectangle r = cell.VisibleBounds;
				editor.Size = r.Size;
				stopReason = service.CellEditControl (editor, r, reason);
				switch (stopReason) {
				case StopEditReason.Enter:
				case StopEditReason.KillFocus:
					cell.Text = editor.Text;
					break;
				default:
					break;
				}
				cell.Invalidate ();
			}
			return stopReason;
		}
	}
}
