/*
 * A button that shows a color swatch and, when clicked, opens the editor registered for Color
 * through TypeDescriptor so the user can pick a new color. Painting draws a 3D border, fills the
 * client area with the swatch, and adds a combo-style arrow on the right while the cursor is over
 * the button or the editor is open. Mouse enter and leave repaint the button so the arrow appears
 * and disappears. The editing flag is true only while the editor runs, and it makes the arrow draw
 * pushed.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace Cysavan.Net.Ui {	
	[ToolboxItem(false)]
	public class ColorButton : Button {
		public ColorButton(){
			this.SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,true);
		}
		private Color color = Color.Empty;

		public Color Color {
			get { return color; }
			set { 
				// Repaints only on a real change.
				if(!Equals(color, value)){
					color = value;
					this.Invalidate(false);
				}
			}
		}

		private Border3DStyle borderStyle = Border3DStyle.RaisedInner;

		public Border3DStyle BorderStyle {
			get { return borderStyle; }
			set { 
				if(!Equals(borderStyle, value)){
					borderStyle = value;
					this.Invalidate(false);
				}
			}
		}
		private bool editing;
		public event EventHandler<EventArgs> ColorChanged;
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			#region DrawBorder3D
			if(this.ClientRectangle.Width > 0 && this.ClientRectangle.Height > 0){
				ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, borderStyle, Border3DSide.All);
			}
			#endregion
			// Hover is read from the live cursor position, so the repaints from mouse enter and
			// leave show the current state.
			bool horover = this.ClientRectangle.Contains(this.PointToClient(Cursor.Position));
			Rectangle colorRectangle = this.ClientRectangle;
			Rectangle arrowRectangle = Rectangle.Empty;

			if(horover || editing){
				#region DrawArrow
				arrowRectangle = this.ClientRectangle;
				// The arrow is a square whose side is the smaller of height and width; an 80x20
				// client gives a 20x20 arrow at X=60.
				int size = Math.Min(arrowRectangle.Height, arrowRectangle.Right - arrowRectangle.Left);
				arrowRectangle.X = arrowRectangle.Right - size;
				arrowRectangle.Width = size;
				#endregion
			}


			colorRectangle.Width -= arrowRectangle.Width;
			// Shrinking by one more pixel keeps DrawRectangle's outline inside the inset; a 60x20
			// area becomes 56x16, then 55x15.
			colorRectangle.Inflate(-2,-2);
			colorRectangle.Width -= 1;
			colorRectangle.Height -= 1;
			using (Brush brush = new SolidBrush(color)) {
				e.Graphics.FillRectangle(brush, colorRectangle);
			}
			e.Graphics.DrawRectangle(Pens.Black, colorRectangle);

			if(horover || editing){
				arrowRectangle.Inflate(0,-2);
				arrowRectangle.Width -= 3;
				arrowRectangle.Height -= 1;
				
				if(arrowRectangle.Width > 0 && arrowRectangle.Height > 0) {
					ControlPaint.DrawComboButton(e.Graphics,arrowRectangle,editing ? ButtonState.Pushed : ButtonState.Normal);
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			this.Invalidate(false);
		}
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			this.Invalidate(false);
		}
		protected override void OnMouseClick(MouseEventArgs e) {
			UITypeEditor editor = TypeDescriptor.GetEditor(typeof(Color),typeof(UITypeEditor)) as UITypeEditor;
			if(editor != null){
				Invalidate(false);
				using(var edserv = new Internal.EditInPlace.WindowsFormsEditorService(this,editor)){
					editing = true;
					// EditValue returns only when the editor closes. The field is set directly
					// rather than through the property, so the Invalidate after the using block
					// does the repaint. ColorChanged fires only when the value differs.
					object e2 = editor.EditValue(edserv,color);
					if(e2 != null && e2 is Color){
						bool changed = !Equals(color,e2);
						color = (Color)e2;
						if(changed && ColorChanged != null){
							ColorChanged(this,EventArgs.Empty);
						}
					}
					editing = false;
				}
				Invalidate(false);
			}
		}
	}
}
