namespace Cysavan.Net.Theming {
  using System;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using Cysavan.Net.Ui;
  using Appearance = Cysavan.Net.Ui.Appearance;

  /// <summary>
  /// <para>RoundButtonRenderer class is a theme renderer for <see cref="RoundButton"/> controls.</para>
  /// </summary>
  public class RoundButtonRenderer : IRoundButtonRenderer {
    /// <summary>
    /// <para>Represents the appearance of a component.</para>
    /// </summary>
    private readonly RoundButton.ButtonAppearance _appearance;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="RoundButtonRenderer"/> class.</para>
    /// </summary>
    /// <param name="appearance"><para>A button appearance that determines the appearance of a component.</para></param>
    /// <exception cref="System.ArgumentNullException"><para>appearance cannot be null.</para></exception>
    public RoundButtonRenderer(RoundButton.ButtonAppearance appearance) {
      if (appearance == null)
        throw new ArgumentNullException("appearance");

      _appearance = appearance;
    }

    /// <summary>
    /// <para>Gets the button appearance that determines the appearance of the renderer.</para>
    /// </summary>
    public virtual RoundButton.ButtonAppearance Appearance {
      get { return _appearance; }
    }

    /// <summary>
    /// <para>Draws the background of the specified button using the specified Graphics.</para>
    /// </summary>
    /// <param name="button"><para>The <see cref="RoundButton"/> instance to draw the background for.</para></param>
    /// <param name="appearance"><para>An appearance that determines the appearance of the button.</para></param>
    /// <param name="graphics"><para>The <see cref="T:System.Drawing.Graphics"/> instance to use for the button background.</para></param>
    /// <param name="clipRc"><para>The <see cref="Rectangle"/> that represents the area available for the button.</para></param>
    public virtual void DrawBackground(RoundButton button, Appearance appearance, Graphics graphics, Rectangle clipRc) {
      if (button == null)
        throw new ArgumentNullException("button");

      if (appearance == null)
        throw new ArgumentNullException("appearance");

      if (graphics == null)
        throw new ArgumentNullException("graphics");

      bool drawHot = (button.State == RoundButton.ButtonState.Hot || button.State == RoundButton.ButtonState.HotChecked);

      DrawRoundButtonBackground(appearance, drawHot, button.BorderStyle, graphics, button.ClientRectangle);
    }

    /// <summary>
    /// <para>Draws the image of the specified button using the specified Graphics within the specified
    /// rectangle.</para>
    /// </summary>
    /// <param name="roundButton"><para>The <see cref="RoundButton"/> instance to draw the image for.</para></param>
    /// <param name="appearance"><para>An appearance that determines the appearance of the button.</para></param>
    /// <param name="image"><para>The <see cref="Image"/> to use as the image of the button.</para></param>
    /// <param name="graphics"><para>The <see cref="T:System.Drawing.Graphics"/> instance to use to draw the button image.</para></param>
    /// <param name="rectangle"><para>The <see cref="Rectangle"/> that specifies the location and size of the button.</para></param>
    public virtual void DrawImage(RoundButton roundButton, Appearance appearance, Image image, Graphics graphics, Rectangle rectangle) {
      if (image != null) {
        if (image.Size.Width > 0 && image.Height > 0 && rectangle.Width > 0 && rectangle.Height > 0) {
          Rectangle imageRc = rectangle;
          if (roundButton.State == RoundButton.ButtonState.Pressed) {
            imageRc.Offset(1, 1);
          }

          if (imageRc.Width > 0 && imageRc.Height > 0) {
            if (roundButton.State == RoundButton.ButtonState.Disabled) {
              ControlPaint.DrawImageDisabled(graphics, image, imageRc.X, imageRc.Y, Color.FromArgb(200, Color.Gray));
            }
            else {
              graphics.DrawImage(image, imageRc);
            }
          }
        }
      }
    }

    /// <summary>
    /// <para>Draws the text of the specified roundButton using the specified <see cref="Graphics"/> within the
    /// specified rectangle, applying the text formatting indicated by the specified <see cref="TextFormatFlags"/>.</para>
    /// </summary>
    /// <param name="roundButton"><para>The <see cref="RoundButton"/> instance to draw the text for.</para></param>
    /// <param name="appearance"><para>An appearance that determines the appearance of the roundButton.</para></param>
    /// <param name="text"><para>The string of characters to draw.</para></param>
    /// <param name="formatFlags"><para>The <see cref="TextFormatFlags"/> to apply to the text.</para></param>
    /// <param name="graphics"><para>The <see cref="T:System.Drawing.Graphics"/> instance to use to draw the text.</para></param>
    /// <param name="rectangle"><para>The <see cref="Rectangle"/> that specifies the location and size of the roundButton.</para></param>
    public virtual void DrawText(RoundButton roundButton, Appearance appearance, string text, TextFormatFlags formatFlags, Graphics graphics, Rectangle rectangle) {
      if (!String.IsNullOrEmpty(text) && rectangle.Width > 0 && rectangle.Height > 0) {
        Rectangle textRc = rectangle;
        if (roundButton.State == RoundButton.ButtonState.Pressed || roundButton.State == RoundButton.ButtonState.Checked || roundButton.State == RoundButton.ButtonState.HotChecked) {
          textRc.Offset(1, 1);
        }

        if (roundButton.State == RoundButton.ButtonState.Disabled) {
          Color foreColor = PaintHelper.AlphaBlend(roundButton.ForeColor, Color.FromArgb(200, Color.Gray));
          ControlPaint.DrawStringDisabled(graphics, text, roundButton.Font, foreColor, textRc, formatFlags);
        }
        else {
          TextRenderer.DrawText(graphics, text, roundButton.Font, textRc, roundButton.ForeColor, formatFlags);
        }
      }
    }

    /// <summary>
    /// <para>Creates a new <see cref="IRoundButtonRenderer" /> that is a copy of the current instance.</para>
    /// </summary>
    /// <returns>A new <see cref="IRoundButtonRenderer" /> that is a copy of this instance.</returns>
    public IRoundButtonRenderer Clone() {
      return new RoundButtonRenderer(new RoundButton.ButtonAppearance(Appearance));
    }

    /// <summary>
    /// <para>Draws default background using specified graphics and rectangle.</para>
    /// </summary>
    /// <param name="appearance"><para>An appearance that determines the appearance of the roundButton.</para></param>
    /// <param name="drawHot"><para>Indicates a need to draw mouse hot state.</para></param>
    /// <param name="borderStyle"><para>Specifies the border style for the control.</para></param>
    /// <param name="g2"><para>The <see cref="T:Graphics"/> instance to use for the control background.</para></param>
    /// <param name="buttonRc"><para>The <see cref="Rectangle"/> that represents the area available for the button.</para></param>
    public static void DrawRoundButtonBackground(Appearance appearance, bool drawHot, BorderStyle borderStyle, Graphics g2, Rectangle buttonRc) {
      Rectangle rc = new Rectangle(0, 0, buttonRc.Width - 1, buttonRc.Height - 1);
      Color backColor = ControlPaint.Light(appearance.BackColor);
      Color foreColor = ControlPaint.Dark(appearance.BackColor);
      using (Bitmap bitmap = new Bitmap(rc.Width+1, rc.Height+1))
      using (Graphics g1 = Graphics.FromImage(bitmap)) {
        SmoothingMode oldSmoothingMode = g1.SmoothingMode;
        g1.SmoothingMode = SmoothingMode.AntiAlias;
        Rectangle gradientRc = rc;
        if (!Equals(borderStyle, BorderStyle.None)) {
          gradientRc.Inflate(-1, -1);
          using (LinearGradientBrush brush = new LinearGradientBrush(rc, backColor, foreColor, GetLightAngle(50, gradientRc))) {
            Blend blend = new Blend();
            blend.Positions = new float[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1.0f };
            blend.Factors = new float[] { 0.0f, 0.0f, 0.2f, 0.4f, 1f, 1f };
            brush.Blend = blend;
            g1.FillEllipse(brush, rc);
          }
        }

        if (Equals(borderStyle, BorderStyle.FixedSingle)) {
          rc.Inflate(-1, -1);
        }
        else if (Equals(borderStyle, BorderStyle.Fixed3D)) {
          rc.Inflate(-2, -2);
        }

        using (SolidBrush backColorBrush = new SolidBrush(appearance.BackColor)) {
          g1.FillEllipse(backColorBrush, rc);
        }

        if (drawHot) {
          using (GraphicsPath graphicsPath = new GraphicsPath()) {
            Rectangle ellRc = rc;
            ellRc.Height *= 2;
            graphicsPath.AddEllipse(ellRc);
            using (PathGradientBrush aeroBrush = new PathGradientBrush(graphicsPath)) {
              aeroBrush.SurroundColors = new[] { appearance.BackColor };
              aeroBrush.CenterColor = ControlPaint.Light(ControlPaint.LightLight(appearance.BackColor));
              g1.FillEllipse(aeroBrush, rc);
            }
          }
        }

        {
          Rectangle reflectionRc = rc;
          reflectionRc.Height = reflectionRc.Height * 2 / 3;
          Rectangle ellRc = reflectionRc;
          ellRc.X = (int)(ellRc.X + ellRc.Width * 0.125);
          ellRc.Width = reflectionRc.Width - 2 * (ellRc.X - reflectionRc.X);
          ellRc.Y = (int)(ellRc.Y + ellRc.Height * 0.125);
          ellRc.Height = (int)(ellRc.Height * 0.75);
          ellRc.X += 1;

          int alphaMul = ellRc.Height;
          if (reflectionRc.Width > 0 && reflectionRc.Height > 0) {
            using (Bitmap helpBitmap = new Bitmap(reflectionRc.Width, reflectionRc.Height))
            using (Graphics g3 = Graphics.FromImage(helpBitmap)) {
              g3.DrawImage(bitmap, new Rectangle(rc.X, rc.Y, reflectionRc.Width, reflectionRc.Height), 0, 0, reflectionRc.Width, reflectionRc.Height, GraphicsUnit.Pixel);
              using (SolidBrush reflectionBrush = new SolidBrush(Color.White)) {
                g3.SmoothingMode = SmoothingMode.HighQuality;
                g3.FillEllipse(reflectionBrush, new Rectangle(ellRc.X, ellRc.Y, ellRc.Width, ellRc.Height));
                for (int x = 0; x < helpBitmap.Width; x++)
                  for (int y = 0; y <= ellRc.Height; y++) {
                    if (x >= 0 && x < helpBitmap.Width && y + ellRc.Y >= 0 && y + ellRc.Y < helpBitmap.Height) {
                      Color color = helpBitmap.GetPixel(x, y + ellRc.Y);
                      if (color.A > 0) {
                        int A = ((alphaMul - y) * (255 - 50)) / alphaMul;
                        helpBitmap.SetPixel(x, y + ellRc.Y, Color.FromArgb(A, color));
                      }
                    }
                  }
              }

              g1.DrawImage(helpBitmap, new Rectangle(0, 0, reflectionRc.Width, reflectionRc.Height), rc.X, rc.Y, reflectionRc.Width, reflectionRc.Height, GraphicsUnit.Pixel);
            }
          }

          g1.SmoothingMode = oldSmoothingMode;

          g2.DrawImage(bitmap, 0, 0);
        }
      }
    }

    /// <summary>
    /// <para>Gets a light angle for gradient controls.</para>
    /// </summary>
    /// <param name="angle"><para>The default light angle.</para></param>
    /// <param name="rc"><para>Control rectangle.</para></param>
    private static float GetLightAngle(float angle, Rectangle rc) {
      float koef = 1f - ((float)rc.Width / (float)rc.Height);
      float res = angle - 15 * koef;
      return res;
    }
  }
}
