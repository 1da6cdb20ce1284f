/*
 * User control filled by a web browser that shows the default documentation page under
 * Program.DocumentationPath, if that file exists.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal {
    public class DefaultDescription : UserControl {
        private IContainer components = null;
        private WebBrowser webBrowser;

        public DefaultDescription() {
            InitializeComponent();
            var path = Path.Combine(Program.DocumentationPath, "Default/index.html");
            // If the file is missing, or building the Uri or setting Url throws, the exception is
            // swallowed and the browser stays blank.
            if (File.Exists(path)) {
                try {
                    webBrowser.Url = new Uri(path);
                }
                catch {
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            webBrowser = new WebBrowser();
            SuspendLayout();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.Size = new System.Drawing.Size(550, 350);
            webBrowser.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(webBrowser);
            Name = "DefaultDescription";
            Size = new System.Drawing.Size(550, 350);
            ResumeLayout(false);
        }
    }
}
