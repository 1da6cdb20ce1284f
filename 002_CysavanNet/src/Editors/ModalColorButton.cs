/*
 * A button that shows and edits one color. Clicking opens a full color dialog seeded with the
 * current value, and a confirmed, different choice is stored and raises ColorChanged. Painting
 * draws a 3D border in the chosen style and an inset swatch of the color, outlined black when
 * enabled and gray when disabled. Setting Color or BorderStyle from code only repaints and never
 * raises ColorChanged.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

namespace Cysavan.Net.Editors
{
	internal class ModalColorButton : Button
	{
		private Color color;
		private EventHandler<EventArgs> colorChanged;
		private Border3DStyle borderStyle = Border3DStyle.RaisedInner;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ModalColorButton()
		{
		  // This call is required by the Windows.Forms Designer.
		  InitializeComponent();
		}

        protected override void OnClick(EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = color;
                dlg.FullOpen = true;
                // ColorChanged fires only when the user confirms with OK and picks a color that
                // differs from the current one; cancelling or picking the same color leaves the
                // state and subscribers untouched.
                if (dlg.ShowDialog(this) == DialogResult.OK && !color.Equals(dlg.Color))
                {
                    color = dlg.Color;
                    if (colorChanged != null)
                    {
                        colorChanged(this, EventArgs.Empty);
                    }
                }
                // Repaints after every dialog, confirmed or not; false limits invalidation to this
                // control, not its children.
                Invalidate(false);
            }
            base.OnClick(e);
        }

	    public Border3DStyle BorderStyle
	    {
	        get
	        { 
                return borderStyle;
            }
	        set
	        {
                if (!borderStyle.Equals(value))
	            {
	                borderStyle = value;
	                Invalidate(false);
	            }
	        }
	    }

	    public Color Color
	    {
	        get
	        { 
                return color;
            }
	        set
	        {
	            if (!color.Equals(value))
	            {
	                color = value;
                    Invalidate();
	            }
	        }
	    }

		public event EventHandler<EventArgs> ColorChanged
		{
			add
			{
				EventHandler<EventArgs> evt = colorChanged;
				// Lock-free add: each pass combines against a snapshot and retries if another
				// thread replaced the delegate between the read and CompareExchange, so no
				// concurrent subscription is lost.
				for (;;)
				{
					EventHandler<EventArgs> localEvt = evt;
					EventHandler<EventArgs> newEvt = (EventHandler<EventArgs>) Delegate.Combine(localEvt, value);
					evt = Interlocked.CompareExchange(ref colorChanged, newEvt, localEvt);
					if ((object)evt == (object)localEvt)
						break;
				}
			}
			remove
			{
				EventHandler<EventArgs> evt = colorChanged;
				for (;;)
				{
					EventHandler<EventArgs> localEvt = evt;
					EventHandler<EventArgs> newEvt = (EventHandler<EventArgs>) Delegate.Remove(localEvt, value);
					evt = Interlocked.CompareExchange(ref colorChanged, newEvt, localEvt);
					if ((object)evt == (object)localEvt)
						break;
				}
			}
		}


        protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, borderStyle, Border3DSide.All);
			Rectangle rect = ClientRectangle;
			// Insets the swatch 2 pixels inside the 3D border, then shrinks it by one more because
			// DrawRectangle outlines one pixel past Width and Height; e.g. a 40x20 client area
			// gives a 35x15 rectangle at (2,2) whose outline ends at pixels 37 and 17.
			rect.Inflate(-2, -2);
			rect.Width -= 1;
			rect.Height -= 1;
			using (Brush brush = new SolidBrush(color))
			{
			  e.Graphics.FillRectangle(brush, rect);
			}
			e.Graphics.DrawRectangle(Enabled ? Pens.Black : Pens.Gray, rect);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		  this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
