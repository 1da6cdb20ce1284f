/*
 * Draws a checkbox with its own box and tick. The constructor turns on user painting, and OnPaint
 * fills a small square with a dark vertical gradient and outlines it in gray. When the box is
 * checked, OnPaint also fills a tick-shaped polygon: orange when enabled and gray when disabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    [ToolboxItem(false)]
    class CustomCheckBox : CheckBox
    {

        public CustomCheckBox()
            : base()
        {
            InitializeComponent();
            // These styles hand the drawing to OnPaint, and AllPaintingInWmPaint skips the
            // separate background-erase step.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
     
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var oldSmoothing = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // The box is a square with sides of Height minus 7, placed 3 pixels below the top; at
            // a Height of 20 it is 13 by 13 at (0,3).
            var rect = new Rectangle(0, 3, this.Height - 7, this.Height - 7);
            using (Brush b = new LinearGradientBrush(rect, Color.FromArgb(40, 40, 40), Color.FromArgb(67, 67, 67), LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(b, rect);

            e.Graphics.DrawRectangle(Pens.Gray, rect);

            if (Checked == true)
            {
                Brush brush;

                if( Enabled == false )
                    brush = new SolidBrush( Color.Gray );
                else
                    brush = new LinearGradientBrush( rect, Color.FromArgb( 239, 171, 17 ), Color.FromArgb( 239, 171, 17 ), LinearGradientMode.Vertical );

                // The using disposes whichever brush was chosen, and the tick's points are fixed,
                // so they do not scale with Height.
                using ( brush )
                    e.Graphics.FillPolygon( brush, new Point[]
                        { 
                            new Point(1,8),
                            new Point(5,12),
                            new Point(10,4),
                            new Point(4,9),
                            new Point(1,8)
                        });
            }

            // Restoring the saved mode leaves the Graphics as it was for any later drawing.
            e.Graphics.SmoothingMode = oldSmoothing;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
