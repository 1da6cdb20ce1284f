using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using Cysavan.Net.Internal.EditInPlace;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents traditional button that stores a color.
	/// Button design depends on the hovering state - it changes on mouse moves.
	/// A color can be supplied only from the suitable UI type editor.
	/// </summary>
	[ToolboxItem(false)]
	public class ColorButton : Button
	{
		Color color;
		bool editing;
		Border3DStyle borderStyle = Border3DStyle.RaisedInner;
		public ColorButton()
		{
			// Double buffering keeps the frequent hover repaints from flickering.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}
		/// <summary>
		/// Gets or sets a color contained in this button.
		/// </summary>
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				if (!Color.Equals(color, value))
				{
					color = value;
					this.Invalidate(false);
				}
			}
		}
		/// <summary>
		/// Gets or sets a border style for this button.
		/// </summary>
		public Border3DStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				if (!Border3DStyle.Equals(borderStyle, value))
				{
					borderStyle = value;
					this.Invalidate(false);
				}
			}
		}
		/// <summary>
		/// Occurs when color of this button is changed.
		/// </summary>
		public event EventHandler<EventArgs> ColorChanged;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, borderStyle, Border3DSide.All);
			Rectangle clientRectangle = ClientRectangle;
			// Hovering is read from the cursor at paint time, which is why mouse enter and leave
			// only invalidate.
			bool hovering = clientRectangle.Contains(PointToClient(Cursor.Position));
			Rectangle arrowRectangle= this.ClientRectangle;
			Rectangle rightPart=Rectangle.Empty;
			if (hovering || editing)
			{
				rightPart = this.ClientRectangle;
				// The drop-down part is square, sized by the smaller side. For example, a 60×20
				// button gets a 20 px part at X 40.
				int comboBoxWidth = Math.Min(rightPart.Height, rightPart.Right - rightPart.Left);
				rightPart.X = rightPart.Right - comboBoxWidth;
				rightPart.Width = comboBoxWidth;
			}
			arrowRectangle.Width -= rightPart.Width;
			arrowRectangle.Inflate(-2, -2);
			// DrawRectangle paints one pixel past the given width and height, so the swatch
			// shrinks by one for its outline to fit.
			arrowRectangle.Width -= 1;
			arrowRectangle.Height -= 1;
			using (Brush fillBrush = new SolidBrush(color))
			{
				e.Graphics.FillRectangle(fillBrush, arrowRectangle);
			}
			e.Graphics.DrawRectangle(Pens.Black, arrowRectangle);
			if (hovering || editing)
			{
				rightPart.Inflate(0, -2);
				rightPart.Width -= 3;
				rightPart.Height -= 1;
				// Drawn pushed while the colour editor is open.
				ControlPaint.DrawComboButton(e.Graphics, rightPart, editing ? ButtonState.Pushed : ButtonState.Normal);
			}
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.Invalidate(false);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.Invalidate(false);
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Get and use a color editor.
			UITypeEditor editor = TypeDescriptor.GetEditor(typeof(Color), typeof(UITypeEditor)) as UITypeEditor;
			if (editor!=null)
			{
				this.Invalidate(false);
				using(WindowsFormsEditorService editorService=new WindowsFormsEditorService(this, editor))
				{
					// Set for the duration of the modal edit so repaints show the pushed
					// drop-down.
					editing = true;
					object value = editor.EditValue(editorService, this.color);
					if (value!=null && value is Color)
					{
						// ColorChanged fires only here and only when the picked colour differs.
						// Setting Color directly never raises it.
						bool reset = !object.Equals(color, value);
						color = (Color)value;
						// Fire events.
						if (reset && ColorChanged!=null)
						{
							ColorChanged(this, EventArgs.Empty);
						}
					}
					editing = false;
				}
				this.Invalidate(false);
			}
		}
	}
}
