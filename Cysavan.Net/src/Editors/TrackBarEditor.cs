/*
 * Shows an integer cell as a sunken track with a thumb, and on a left click edits it with a
 * TrackBar bounded by the constructor's minimum and maximum. PaintCell blanks the cell text,
 * paints the cell normally, then draws the track over it. EditCell hosts the TrackBar through the
 * grid editor service and writes the value back, converted to the field's type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using Visu = System.Windows.Forms.VisualStyles;

namespace Cysavan.Net.Editors
{
	public class TrackBarEditor : UITypeEditorEx
	{
		private readonly int _minValue;
		private readonly int _maxValue;

		public TrackBarEditor(int minValue, int maxValue)
		{
			// Requiring minValue below maxValue keeps the range used to place the thumb in
			// PaintCell nonzero.
			if (minValue >= maxValue)
			{
				throw new ArgumentException("The minValue must be less than maxValue");
			}
			_minValue = minValue;
			_maxValue = maxValue;
		}

		public int MinValue
		{
			get { return _minValue; }
		}

		public int MaxValue
		{
			get { return _maxValue; }
		}

		public override bool GetPaintCellSupported()
		{
			return true;
		}

		public override void PaintCell(PaintCellEventArgs e)
		{
			e.Text = string.Empty;
			e.PaintAll();
			e.Handled = true;

			Rectangle cellBounds = e.Cell.VisibleBounds;
			// Shrinks the drawing area by 4 pixels on each side, leaving the height unchanged.
			cellBounds.Inflate(-4, 0);

			// The cell value is converted to int, as in EditCell.
			int value = Convert.ToInt32(e.Cell.Value);

			int range = (_maxValue - _minValue);
			if (range > 0)
			{
				Rectangle track =
					new Rectangle(cellBounds.X, cellBounds.Y + cellBounds.Height/2 - 3, cellBounds.Width, 4);
				// The thumb's x is the left edge plus the value's share of the width less 4. For a
				// 104-pixel area, a range of 0 to 100 and a value of 50, it is X + 50*100/100 = X
				// + 50.
				Rectangle pointer = new Rectangle(cellBounds.X + (value - _minValue)*(cellBounds.Width - 4)/range, cellBounds.Y + 3, 5,
				                                  cellBounds.Height - 6);
				ControlPaint.DrawBorder3D(e.Graphics, track, Border3DStyle.SunkenInner);
				// Uses the themed hot thumb when visual styles are on, and a plain button face
				// otherwise.
				if (Application.RenderWithVisualStyles)
				{
					var renderer =
						new Visu.VisualStyleRenderer(Visu.VisualStyleElement.TrackBar.ThumbBottom.Hot);
					renderer.DrawBackground(e.Graphics, pointer);
				}
				else
				{
					ControlPaint.DrawButton(e.Graphics, pointer, ButtonState.Normal);
				}
			}
		}

		public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
		{
			StopEditReason result = StopEditReason.Undefined;
			// Only a left-button click on a cell that has a row starts editing. Otherwise
			// Undefined is returned and the value is left untouched.
			if (cell.Row != null &&
			    Equals(StartEditReason.LButtonClick, reason))
			{
				cell.EnsureVisible();
				using (TrackBar trackBar = new TrackBar())
				{
					trackBar.TabStop = true;
					trackBar.BackColor = cell.Appearance.BackColor;
					trackBar.TickStyle = TickStyle.None;
					trackBar.Minimum = _minValue;
					trackBar.Maximum = _maxValue;
					int value = Convert.ToInt32(cell.Value);
					// The value is clamped because TrackBar.Value rejects values outside Minimum
					// to Maximum. For example, 150 with a range of 0 to 100 becomes 100.
					value = Math.Max(trackBar.Minimum, value);
					value = Math.Min(trackBar.Maximum, value);
					trackBar.Value = value;
					// Releasing the mouse ends the edit with UserStop.
					trackBar.MouseUp += (sender, e) => service.CloseCellControl(StopEditReason.UserStop);
					result = service.CellEditControl(trackBar, cell.VirtualBounds, reason);
					// Any stop except Escape commits the TrackBar value, converted to the data
					// field's type, before the TrackBar is disposed.
					if (result != StopEditReason.Escape)
					{
						cell.Value = Convert.ChangeType(trackBar.Value, cell.DataField.FieldType);
					}
				}
			}
			return result;
		}

		public override bool Navigable
		{
			get { return false; }
		}
	}
}
