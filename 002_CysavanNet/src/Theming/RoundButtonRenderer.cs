using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using System.Drawing.Drawing2D;

namespace Cysavan.Net.Theming
{
    /// <summary>
    /// Provides necessary methods to paint round button control.
    /// </summary>
    /// <seealso cref="RoundButton"/>
    public class RoundButtonRenderer
    {
        private readonly RoundButton.ButtonAppearance _appearance;

        /// <summary>
        /// Creates render subordinated by the specified appearance.
        /// </summary>
        /// <param name="appearance">Subscribed appearance instance.</param>
        public RoundButtonRenderer(RoundButton.ButtonAppearance appearance)
        {
            // The appearance is required. Subclasses may override the Appearance getter.
            if (appearance == null)
            {
                throw new ArgumentNullException("appearance");
            }

            _appearance = appearance;
        }

        /// <summary>
        /// Gets subscribed appearance instance.
        /// </summary>
        public virtual RoundButton.ButtonAppearance Appearance
        {
            get { return _appearance; }
        }

        /// <summary>
        /// Paints button background behind of the border.
        /// </summary>
        /// <param name="button">Source button.</param>
        /// <param name="appearance">Button parent appearance instance.</param>
        /// <param name="graphics">Graphics context to paint upon.</param>
        /// <param name="clipRc">Rectangle inside the graphics context to paint.</param>
        public virtual void DrawBackground(RoundButton button, Appearance appearance, Graphics graphics, Rectangle clipRc)
        {
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }

            if (appearance == null)
            {
                throw new ArgumentNullException("appearance");
            }

            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            // HotChecked counts as hot too, so a checked button still shows the hover glow.
            var isHot = button.State == RoundButton.ButtonState.Hot ||
                         button.State == RoundButton.ButtonState.HotChecked;

            // The whole ClientRectangle is painted; clipRc is not used for the size.
            DrawRoundButtonBackground(appearance, isHot, button.BorderStyle, graphics, button.ClientRectangle);
        }

        /// <summary>
        /// Paints button image.
        /// </summary>
        /// <param name="roundButton">Button to paint upon.</param>
        /// <param name="appearance">Button parent appearance instance.</param>
        /// <param name="image">Image to paint.</param>
        /// <param name="graphics">Graphics context to paint upon.</param>
        /// <param name="rectangle">Rectangle inside the graphics context to paint.</param>
        public virtual void DrawImage(RoundButton roundButton, Appearance appearance, Image image,
            Graphics graphics, Rectangle rectangle)
        {
            // making new area taken by image inside the button
            if (image != null)
            {
                // Empty images and empty target rectangles are skipped before any drawing.
                if (image.Size.Width > 0 && image.Height > 0 && rectangle.Width > 0 && rectangle.Height > 0)
                {
                    var imageRc = rectangle;

                    // if button is pressed, move image area down/right
                    if (roundButton.State == RoundButton.ButtonState.Pressed)
                    {
                        // Only the Pressed state shifts the image, whereas text also shifts for
                        // Checked and HotChecked.
                        imageRc.Offset(1, 1);
                    }

                    if (roundButton.State == RoundButton.ButtonState.Disabled)
                    {
                        // A disabled image is drawn at the rectangle's top-left corner at its own
                        // size, not stretched to the rectangle.
                        ControlPaint.DrawImageDisabled(graphics, image, imageRc.X, imageRc.Y, Color.FromArgb(200, Color.Gray));
                    }
                    else
                    {
                        graphics.DrawImage(image, imageRc);
                    }
                }
            }
        }

        /// <summary>
        /// Paints button text.
        /// </summary>
        /// <param name="roundButton">Button to paint upon.</param>
        /// <param name="appearance">Button's parent appearance instance.</param>
        /// <param name="text">Text to draw.</param>
        /// <param name="formatFlags">Text drawing format flags.</param>
        /// <param name="rectangle">Rectangle inside the button to paint upon.</param>
        /// <param name="graphics">Graphics context to paint upon.</param>
        public virtual void DrawText(RoundButton roundButton, Appearance appearance, string text,
            TextFormatFlags formatFlags, Graphics graphics, Rectangle rectangle)
        {
            // draw button text
            if (!string.IsNullOrEmpty(text) && rectangle.Width > 0 && rectangle.Height > 0)
            {
                var textRc = rectangle;

                // if button is pressed, move text area down/right
                if (roundButton.State == RoundButton.ButtonState.Pressed ||
                    roundButton.State == RoundButton.ButtonState.Checked ||
                    roundButton.State == RoundButton.ButtonState.HotChecked)
                {
                    textRc.Offset(1, 1);
                }

                // choose text color according button state: if button is disabled, 
                // text is drawn unsaturated, otherwise with the button fore color
                if (roundButton.State == RoundButton.ButtonState.Disabled)
                {
                    var textColor = PaintHelper.AlphaBlend(roundButton.ForeColor, Color.FromArgb(200, Color.Gray));
                    ControlPaint.DrawStringDisabled(graphics, text, roundButton.Font, textColor, textRc, formatFlags);
                }
                else
                {
                    TextRenderer.DrawText(graphics, text, roundButton.Font, textRc, roundButton.ForeColor, formatFlags);
                }
            }
        }

        /// <summary>
        /// Paints round button border, background and shader.
        /// </summary>
        /// <param name="appearance"><see cref="Appearance"/> appearance instance.</param>
        /// <param name="drawHot">Flag specifying whether to paint hot shade on the button.</param>
        /// <param name="borderStyle">Border style of the button.</param>
        /// <param name="g2">Graphics instance to be painted upon.</param>
        /// <param name="buttonRc">Button invocation rectangle.</param>
        public static void DrawRoundButtonBackground(Appearance appearance, bool drawHot, BorderStyle borderStyle,
            Graphics g2, Rectangle buttonRc)
        {
            // The ellipse is one pixel smaller than the bitmap so its right and bottom edges stay
            // inside it. Painting starts at 0,0 and the result is drawn onto g2 at 0,0, so the
            // location of buttonRc is not used.
            var ellRc = new Rectangle(0, 0, buttonRc.Width - 1, buttonRc.Height - 1);
            var lightColor = ControlPaint.Light(appearance.BackColor);
            var darkColor = ControlPaint.Dark(appearance.BackColor);
            using (var bmp = new Bitmap((ellRc.Width + 1), (ellRc.Height + 1)))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    // store original smoothing mode and set new high-q smoothing mode
                    var origSmoothing = g.SmoothingMode;
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    // painting shadow
                    var drawRc = ellRc;
                    // fill downwards round rect
                    if (borderStyle != BorderStyle.None)
                    {
                        // drawRc is shrunk only to compute the gradient angle; the shadow itself
                        // fills the full ellRc.
                        drawRc.Inflate(-1, -1);
                        using (var brush = new LinearGradientBrush(ellRc, lightColor, darkColor, GetLightAngle(50.0f, drawRc)))
                        {
                            var colorBlend = new Blend();
                            colorBlend.Positions = new[] { 0f, .2f, .4f, .6f, .8f, 1f };
                            // The shadow stays fully light for the first 40 percent, except for a
                            // little darkening from 20 percent on, and is fully dark from 80
                            // percent onward.
                            colorBlend.Factors = new[] { 0f, 0f, .2f, .4f, 1f, 1f };
                            brush.Blend = colorBlend;
                            g.FillEllipse(brush, ellRc);
                        }
                    }

                    // setting normal borders
                    if (borderStyle == BorderStyle.FixedSingle)
                    {
                        // The main fill is inset by 1 or 2 pixels so the shadow ring remains
                        // visible as the border. With no border, the fill covers the whole
                        // ellipse.
                        ellRc.Inflate(-1, -1);
                    }
                    else if (borderStyle == BorderStyle.Fixed3D)
                    {
                        ellRc.Inflate(-2, -2);
                    }

                    // filling with main color
                    using (var brush = new SolidBrush(appearance.BackColor))
                    {
                        g.FillEllipse(brush, ellRc);
                    }

                    if (drawHot)
                    {
                        // build graphics path scaled twice
                        using (var ellGp = new GraphicsPath())
                        {
                            var bigRc = ellRc;
                            // Doubling the height puts the centre of the path gradient on the
                            // bottom edge of ellRc, so the glow is brightest at the bottom of the
                            // button.
                            bigRc.Height *= 2;
                            ellGp.AddEllipse(bigRc);

                            // draw path gradient on that
                            using (var pathBrush = new PathGradientBrush(ellGp))
                            {
                                pathBrush.SurroundColors = new[] { appearance.BackColor };
                                pathBrush.CenterColor = ControlPaint.Light(ControlPaint.LightLight(appearance.BackColor));
                                g.FillEllipse(pathBrush, ellRc);
                            }
                        }
                    }

                    // making glass for round
                    var glassRc = ellRc;
                    // The glass covers the top two-thirds of the ellipse. For example, ellRc at
                    // x=2, y=2 with size 96x96 gives glassRc height 64, and the highlight prec
                    // becomes X=15, Y=10, width 72, height 48.
                    glassRc.Height = glassRc.Height * 2 / 3;
                    var prec = glassRc;
                    prec.X += (int)(prec.Width * .125);
                    prec.Width = glassRc.Width - 2 * (prec.X - glassRc.X);
                    prec.Y += (int)(prec.Height * .125);
                    prec.Height = (int)(prec.Height * .75);
                    prec.X += 1;

                    // range is the highlight height, used as the divisor of the fade.
                    var range = prec.Height;

                    // paint translucent round on the glass
                    if (glassRc.Width > 0 && glassRc.Height > 0)
                    {
                        using (var glassBmp = new Bitmap(glassRc.Width, glassRc.Height))
                        {
                            using (var glassG = Graphics.FromImage(glassBmp))
                            {
                                // copy contents to the glass
                                glassG.DrawImage(bmp,
                                                 new Rectangle(ellRc.X, ellRc.Y, glassRc.Width, glassRc.Height), 0, 0,
                                                 glassRc.Width, glassRc.Height,
                                                 GraphicsUnit.Pixel);

                                using (var whiteBrush = new SolidBrush(Color.White))
                                {
                                    glassG.SmoothingMode = SmoothingMode.HighQuality;
                                    glassG.FillEllipse(whiteBrush, new Rectangle(prec.X, prec.Y, prec.Width, prec.Height));

                                    // smooth to translucenting
                                    for (var x = 0; x < glassBmp.Width; x++)
                                    {
                                        for (var y = 0; y <= prec.Height; y++)
                                        {
                                            // The bounds check keeps GetPixel and SetPixel inside
                                            // the glass bitmap, because prec.Y plus prec.Height
                                            // can reach past its bottom edge.
                                            if (x >= 0 && x < glassBmp.Width && (y + prec.Y >= 0) &&
                                                (y + prec.Y < glassBmp.Height))
                                            {
                                                var c = glassBmp.GetPixel(x, y + prec.Y);
                                                // Only pixels covered by the white highlight are
                                                // faded; transparent pixels keep an alpha of zero.
                                                if (c.A > 0)
                                                {
                                                    // Alpha falls linearly from 205 on the top row to 0
                                                    // at y equal to range. With range 48, row 24 gets
                                                    // alpha 102.
                                                    var alpha = (range - y)*205/range;
                                                    glassBmp.SetPixel(x, y + prec.Y, Color.FromArgb(alpha, c));
                                                }
                                            }
                                        }
                                    }
                                }

                                // draw round glass
                                g.DrawImage(glassBmp, new Rectangle(0, 0, glassRc.Width, glassRc.Height), ellRc.X, ellRc.Y,
                                            glassRc.Width, glassRc.Height,
                                            GraphicsUnit.Pixel);
                            }
                        }
                    }
                    // The smoothing mode is restored before the bitmap is copied onto g2.
                    g.SmoothingMode = origSmoothing;
                    g2.DrawImage(bmp, 0, 0);
                }
            }
        }

        /// <summary>
        /// Calculates light angle with increased non-linearity.
        /// </summary>
        /// <param name="angle">LineareBrush beginning angle.</param>
        /// <param name="rc">Painted rectangle.</param>
        /// <returns>Linear angle. </returns>
        private static float GetLightAngle(float angle, Rectangle rc)
        {
            // A square gives the base angle unchanged; a taller shape lowers it and a wider shape
            // raises it. For example, angle 50 with a 50x100 rectangle gives form 0.5 and a result
            // of 42.5, while 100x50 gives form -1 and a result of 65.
            var form = 1.0f - ((float)rc.Width) / rc.Height;
            var angl = angle - 15 * form;
            return angl;
        }
    }
}
