using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// A window showing one help page of the demo.
    /// </summary>
    public class ContentBrowser : Form
    {
        private IContainer components = null;
        private WebBrowser webBrowser;

        public ContentBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens a help page in a new window.
        /// </summary>
        /// <param name="title">The window title.</param>
        /// <param name="helpFile">The page path relative to <see cref="Program.DocumentationPath"/>,
        /// e.g. "Performance/RealtimeUpdates/index.html".</param>
        public static void Show(string title, string helpFile)
        {
            ContentBrowser browser = new ContentBrowser();
            browser.Text = title;
            var path = Path.Combine(Program.DocumentationPath, helpFile);
            // A missing page leaves the window blank, as DefaultDescription does.
            if (File.Exists(path))
            {
                try
                {
                    browser.webBrowser.Url = new Uri(path);
                }
                catch
                {
                }
            }
            browser.Show();
        }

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
            webBrowser = new WebBrowser();
            SuspendLayout();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.Size = new System.Drawing.Size(640, 480);
            webBrowser.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(640, 480);
            Controls.Add(webBrowser);
            Name = "ContentBrowser";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
