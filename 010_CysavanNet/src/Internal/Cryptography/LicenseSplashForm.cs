/*
 * Borderless modal dialog showing the current license key and two host names, kept centred over
 * the process's main window by a one-second timer. Closing it calls Application.Exit, ending the
 * application's message loops.
 */
namespace Cysavan.Net.Internal.Cryptography
{
  public class LicenseSplashForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Timer refreshTimer;
    /// <summary>
    /// Captured once at construction; zero when the process has no main window, and the form then
    /// stays at its default position.
    /// </summary>
    private System.IntPtr mainWindowHandle;
    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.Label keyLabel;

    private System.Windows.Forms.Button closeButton;

    private System.Windows.Forms.Label titleLabel;

    private System.Windows.Forms.Label messageLabel;

    private System.Windows.Forms.Label hintLabel;

    private System.Windows.Forms.Label hostsLabel;

    private System.Windows.Forms.Label keyCaptionLabel;

    private System.Windows.Forms.Label footerLabel;
    
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="GetWindowRect", SetLastError=true)]
    private static extern bool GetWindowRect([System.Runtime.InteropServices.InAttribute()] System.IntPtr window, out LicenseSplashForm.RECT rect);
    
    /// <summary>
    /// The label texts set by InitializeComponent are format strings; host1 fills {0} and host2
    /// fills {1} in the message and hosts labels.
    /// </summary>
    public LicenseSplashForm(string host1, string host2) : 
            this()
    {
      messageLabel.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, messageLabel.Text, host1, host2);
      hostsLabel.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, hostsLabel.Text, host1, host2);
    }
    
    /// <summary>
    /// The timer is created before InitializeComponent; the key label shows the current license
    /// key, or nothing when none is set.
    /// </summary>
    public LicenseSplashForm()
    {
      refreshTimer = new System.Windows.Forms.Timer();
      InitializeComponent();
      mainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
      Cysavan.Net.Internal.Licensing.ComponentLicense license = LicenseContext.CurrentLicense;
      keyLabel.Text = ((license != null) 
                        ? license.Key : string.Empty);
      refreshTimer.Interval = 1000;
      refreshTimer.Tick += new System.EventHandler(OnRefreshTimerTick);
      refreshTimer.Start();
      this.CenterOnMainWindow();
    }
    
    /// <summary>
    /// Centres the form over the main window's screen rectangle. Example: a window at
    /// (100,100)-(900,700) is 800×600 with centre (500,400); a 553×271 form goes to (224,265) after
    /// integer halving. The TopMost toggle pulls the form to the front without leaving it always on
    /// top.
    /// </summary>
    private void CenterOnMainWindow()
    {
      System.Diagnostics.ProcessModule module = System.Diagnostics.Process.GetCurrentProcess().MainModule;
      LicenseSplashForm.RECT rect;
      if (((System.IntPtr)mainWindowHandle).ToInt32() != 0 && GetWindowRect(mainWindowHandle, out rect))
      {
        System.Drawing.Rectangle bounds =  new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        // Skips rectangles with no width or height.
        if ((bounds.Width > 0)
                    && (bounds.Height > 0))
        {
          System.Drawing.Point center =  new System.Drawing.Point(bounds.Left + (bounds.Width / 2), bounds.Top + (bounds.Height / 2));
          System.Drawing.Point location =  new System.Drawing.Point(center.X - (Width / 2), center.Y - (Height / 2));
          TopMost = true;
          Location = location;
          Focus();
          BringToFront();
          TopMost = false;
        }
      }
    }
    
    private void OnCloseButtonClick(object sender, System.EventArgs e)
    {
      Close();
    }
    
    /// <summary>
    /// Paints a vertical dark-grey gradient and a 2-pixel orange border; the rectangle is shrunk by
    /// one pixel so the right and bottom edges fall inside the client area, and the previous
    /// smoothing mode is restored afterwards.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
      System.Drawing.Color topColor = System.Drawing.Color.FromArgb(255, 32, 32, 32);
      System.Drawing.Color bottomColor = System.Drawing.Color.FromArgb(255, 74, 74, 74);
      System.Drawing.Drawing2D.SmoothingMode previousMode = e.Graphics.SmoothingMode;
      e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      using (System.Drawing.Drawing2D.LinearGradientBrush brush =  new System.Drawing.Drawing2D.LinearGradientBrush( new System.Drawing.Point(0, 0),  new System.Drawing.Point(0, ClientRectangle.Height), topColor, bottomColor))
      {
        e.Graphics.FillRectangle(brush, ClientRectangle);
      }
      System.Drawing.Rectangle border = ClientRectangle;
      border.Height -= 1;
      border.Width -= 1;
      using (System.Drawing.Brush borderBrush =  new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 239, 171, 17)))
      {
        using (System.Drawing.Pen pen =  new System.Drawing.Pen(borderBrush, 2))
        {
          e.Graphics.DrawRectangle(pen, border);
        }
      }
      e.Graphics.SmoothingMode = previousMode;
    }
    
    /// <summary>
    /// Exits every message loop of the application, not just this dialog.
    /// </summary>
    protected override void OnClosed(System.EventArgs e)
    {
      base.OnClosed(e);
      System.Windows.Forms.Application.Exit();
    }
    
    /// <summary>
    /// Also disposes the refresh timer, which is not added to components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if ((disposing && (components != null)))
      {
        components.Dispose();
      }
      if ((disposing
                  && (refreshTimer != null)))
      {
        refreshTimer.Dispose();
        refreshTimer = null;
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Builds and places the labels and close button; texts and names come from LicenseContext, and
    /// the form is borderless and topmost.
    /// </summary>
    private void InitializeComponent()
    {
      keyLabel = new System.Windows.Forms.Label();
      closeButton = new System.Windows.Forms.Button();
      titleLabel = new System.Windows.Forms.Label();
      messageLabel = new System.Windows.Forms.Label();
      hintLabel = new System.Windows.Forms.Label();
      hostsLabel = new System.Windows.Forms.Label();
      keyCaptionLabel = new System.Windows.Forms.Label();
      footerLabel = new System.Windows.Forms.Label();
      SuspendLayout();
      keyLabel.AutoSize = true;
      keyLabel.BackColor = System.Drawing.Color.Transparent;
      keyLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      keyLabel.Location = new System.Drawing.Point(9, 98);
      keyLabel.Name = LicenseContext.KeyLabelName;
      keyLabel.Size = new System.Drawing.Size(40, 13);
      keyLabel.TabIndex = 2;
      keyLabel.Text = LicenseContext.KeyLabelText;
      closeButton.BackColor = System.Drawing.Color.FromArgb(74, 74, 74);
      closeButton.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      closeButton.Location = new System.Drawing.Point(423, 236);
      closeButton.Name = LicenseContext.CloseButtonName;
      closeButton.Size = new System.Drawing.Size(118, 23);
      closeButton.TabIndex = 3;
      closeButton.Text = LicenseContext.CloseButtonText;
      closeButton.UseVisualStyleBackColor = false;
      closeButton.Click += new System.EventHandler(OnCloseButtonClick);
      titleLabel.AutoSize = true;
      titleLabel.BackColor = System.Drawing.Color.Transparent;
      titleLabel.Font = new System.Drawing.Font("Georgia", 16, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      titleLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      titleLabel.Location = new System.Drawing.Point(138, 9);
      titleLabel.Name = LicenseContext.TitleLabelName;
      titleLabel.Size = new System.Drawing.Size(255, 26);
      titleLabel.TabIndex = 4;
      titleLabel.Text = LicenseContext.TitleLabelText;
      messageLabel.BackColor = System.Drawing.Color.Transparent;
      messageLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      messageLabel.Location = new System.Drawing.Point(12, 47);
      messageLabel.Name = LicenseContext.MessageLabelName;
      messageLabel.Size = new System.Drawing.Size(514, 38);
      messageLabel.TabIndex = 5;
      messageLabel.Text = LicenseContext.MessageLabelText;
      messageLabel.UseCompatibleTextRendering = true;
      hintLabel.BackColor = System.Drawing.Color.Transparent;
      hintLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      hintLabel.Location = new System.Drawing.Point(12, 124);
      hintLabel.Name = LicenseContext.HintLabelName;
      hintLabel.Size = new System.Drawing.Size(514, 38);
      hintLabel.TabIndex = 7;
      hintLabel.Text = LicenseContext.HintLabelText;
      hintLabel.UseCompatibleTextRendering = true;
      hostsLabel.BackColor = System.Drawing.Color.Transparent;
      hostsLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      hostsLabel.Location = new System.Drawing.Point(12, 170);
      hostsLabel.Name = LicenseContext.HostsLabelName;
      hostsLabel.Size = new System.Drawing.Size(538, 30);
      hostsLabel.TabIndex = 8;
      hostsLabel.Text = LicenseContext.HostsLabelText;
      hostsLabel.UseCompatibleTextRendering = true;
      keyCaptionLabel.BackColor = System.Drawing.Color.Transparent;
      keyCaptionLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      keyCaptionLabel.Location = new System.Drawing.Point(12, 85);
      keyCaptionLabel.Name = LicenseContext.KeyCaptionLabelName;
      keyCaptionLabel.Size = new System.Drawing.Size(73, 13);
      keyCaptionLabel.TabIndex = 9;
      keyCaptionLabel.Text = LicenseContext.KeyCaptionLabelText;
      keyCaptionLabel.UseCompatibleTextRendering = true;
      footerLabel.BackColor = System.Drawing.Color.Transparent;
      footerLabel.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
      footerLabel.Location = new System.Drawing.Point(12, 208);
      footerLabel.Name = LicenseContext.FooterLabelName;
      footerLabel.Size = new System.Drawing.Size(538, 15);
      footerLabel.TabIndex = 10;
      footerLabel.Text = LicenseContext.FooterLabelText;
      footerLabel.UseCompatibleTextRendering = true;
      AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(553, 271);
      Controls.Add(footerLabel);
      Controls.Add(keyCaptionLabel);
      Controls.Add(hostsLabel);
      Controls.Add(hintLabel);
      Controls.Add(messageLabel);
      Controls.Add(titleLabel);
      Controls.Add(closeButton);
      Controls.Add(keyLabel);
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      Name = LicenseContext.FormName;
      Text = LicenseContext.FormName;
      TopMost = true;
      ResumeLayout(false);
      PerformLayout();
    }
    
    /// <summary>
    /// Re-centres every second so the dialog follows the main window when it moves.
    /// </summary>
    private void OnRefreshTimerTick(object sender, System.EventArgs e)
    {
      this.CenterOnMainWindow();
      refreshTimer.Start();
    }
    
    /// <summary>
    /// Field order matches the Win32 RECT that GetWindowRect fills; sequential layout is the
    /// default for C# structs.
    /// </summary>
    public struct RECT
    {
      public int Left;
      
      public int Top;
      
      public int Right;
      
      public int Bottom;
    }
  }
}
