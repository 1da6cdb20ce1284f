using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Internal
{
    /// <summary>
    /// A borderless top-most window that shows an image above other windows without taking the focus:
    /// the dragged column caption, the arrows that point at its drop position and the drop indicators
    /// of rows. The window takes the size of its image; the parts of the image in the transparency key
    /// color are not drawn.
    /// </summary>
    internal class TransparentImageHolder : Form
    {
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        public TransparentImageHolder()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackgroundImageLayout = ImageLayout.None;
            TopMost = true;
            BackColor = Color.Magenta;
            TransparencyKey = Color.Magenta;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
                return cp;
            }
        }

        /// <summary>
        /// Shows the window without activating it.
        /// </summary>
        public void ShowNonActive()
        {
            Visible = true;
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            if (BackgroundImage != null)
            {
                Size = BackgroundImage.Size;
            }
        }
    }
}
