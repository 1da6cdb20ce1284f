/*
 * Shows a feature's Content in a single top-most browser window. ShowForm keeps the open form in
 * the static CurrentForm and reuses it, replacing its page and caption; with none open, it builds
 * a new form centered on the screen under the mouse. Closing the form or any exception in ShowForm
 * clears CurrentForm, so the next call builds a new window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace Cysavan.Net.Design
{
    [ToolboxItem(false)]
    internal class HtmlInfoForm : Form
    {
        private IContainer components;
        private WebBrowser webBrowser1;
        private static HtmlInfoForm CurrentForm;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HtmlInfoForm));
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(1013, 552);
            this.webBrowser1.TabIndex = 0;
            // 
            // HtmlInfoForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1013, 552);
            this.Controls.Add(this.webBrowser1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HtmlInfoForm";
            this.ShowInTaskbar = false;
            this.Text = "Cysavan: Why us?";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        public HtmlInfoForm()
        {
            InitializeComponent();
        }

        public string FilePath
        {
            get { return this.webBrowser1.Url.AbsolutePath; }
            set { this.webBrowser1.Url = new Uri(value); }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Clearing the shared reference here makes the next ShowForm create a new window
            // instead of reusing a closed one.
            CurrentForm = null;
        }

        internal static void ShowForm(FeatureInfo feature)
        {
            try
            {
                // A null feature or empty Content does nothing. Content must parse as an absolute
                // URI; otherwise the Uri constructor throws and the catch below drops CurrentForm.
                if (feature != null && !String.IsNullOrEmpty(feature.Content))
                {
                    HtmlInfoForm form = CurrentForm;

                    if (form != null)
                    {
                        form.Visible = true;
                        form.webBrowser1.Url = new Uri(feature.Content);
                        form.Text = String.Format("Cysavan: {0}", feature.Title);
                        form.BringToFront();
                    }
                    else
                    {
                        form = new HtmlInfoForm();
                        CurrentForm = form;
                        
                        form.StartPosition = FormStartPosition.Manual;

                        // get current screen
                        Screen screen = Screen.PrimaryScreen;

                        // Falls back to the primary screen when no screen's bounds contain the
                        // cursor.
                        foreach (Screen s in Screen.AllScreens)
                        {
                            Rectangle rc = s.Bounds;
                            if (rc.Contains(Cursor.Position))
                            {
                                screen = s;
                                break;
                            }

                        }
                        // Centers within the working area using integer halving. A 1920-wide area
                        // at X=1920 with a form 1029 wide gives 1920 + 891/2 = 2365.
                        form.Location = new Point(screen.WorkingArea.X + (screen.WorkingArea.Width - form.Width) / 2, screen.WorkingArea.Y + (screen.WorkingArea.Height - form.Height) / 2);
                        form.webBrowser1.Url = new Uri(feature.Content);
                        form.Text = String.Format("Cysavan: {0}", feature.Title);
                        form.Show();
                    }
                }
            }
            catch {
                CurrentForm = null;
            }
        }
    }
}
