using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// A window of its own that holds one example (opened from the examples list with Ctrl held).
    /// </summary>
    public class FormExampleHolder : Form
    {
        private IContainer components = null;
        private ExampleHolder exampleHolder;

        public FormExampleHolder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the example of the given type in this window.
        /// </summary>
        /// <param name="controlType">A control type to hold.</param>
        public void SetControl(Type controlType)
        {
            exampleHolder.SetControl(controlType);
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
            exampleHolder = new ExampleHolder();
            SuspendLayout();
            exampleHolder.Dock = DockStyle.Fill;
            exampleHolder.Location = new System.Drawing.Point(0, 0);
            exampleHolder.Name = "exampleHolder";
            exampleHolder.Size = new System.Drawing.Size(894, 650);
            exampleHolder.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(894, 650);
            Controls.Add(exampleHolder);
            Name = "FormExampleHolder";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
