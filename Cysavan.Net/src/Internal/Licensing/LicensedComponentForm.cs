using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Internal.Licensing
{
    // The licence refusal dialog: shows the message it is given; the caller sets the caption.
    internal sealed class LicensedComponentForm : Form
    {
        private Label _lblMessage;
        private Button _btnOk;

        public LicensedComponentForm(string message)
        {
            InitializeComponent();
            _lblMessage.Text = message;
        }

        private void InitializeComponent()
        {
            _lblMessage = new Label();
            _btnOk = new Button();
            SuspendLayout();
            // 
            // _lblMessage
            // 
            _lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _lblMessage.Location = new Point(12, 12);
            _lblMessage.Name = "_lblMessage";
            _lblMessage.Size = new Size(356, 82);
            _lblMessage.TabIndex = 0;
            _lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // _btnOk
            // 
            _btnOk.Anchor = AnchorStyles.Bottom;
            _btnOk.DialogResult = DialogResult.OK;
            _btnOk.Location = new Point(152, 104);
            _btnOk.Name = "_btnOk";
            _btnOk.Size = new Size(75, 23);
            _btnOk.TabIndex = 1;
            _btnOk.Text = "OK";
            _btnOk.UseVisualStyleBackColor = true;
            // 
            // LicensedComponentForm
            // 
            AcceptButton = _btnOk;
            CancelButton = _btnOk;
            ClientSize = new Size(380, 139);
            Controls.Add(_lblMessage);
            Controls.Add(_btnOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicensedComponentForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
