namespace Cysavan.Net.Demo.Internal
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Properties;
    using Ui;

    /// <summary>
    /// Panel showing the description of an example with a help button
    /// </summary>
    public class ExampleDescription : Panel
    {
        private string _helpFile;
        private string _helpTitle;

        private RoundButton btnHelp;
        /// <summary>
        /// The panel's Text property reads and writes this box, so Text works only after
        /// InitializeComponent has run.
        /// </summary>
        private FlatTextBox tbHint;
        private IContainer components = null;

        /// <summary>
        /// Creates new instance of <c>ExampleDescription</c>
        /// </summary>
        public ExampleDescription()
        {
            InitializeComponent();

            // Double buffering, with all painting done in WM_PAINT, reduces flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <inheritdoc />
        protected override CreateParams CreateParams
        {
            get
            {
                var param = base.CreateParams;
                // Clears one window-style bit and assigns ExStyle outright, which discards any
                // extended style bits the base class set.
                param.Style &= (~0x00800000);
                param.ExStyle = 0x20000;
                return param;
            }
        }

        void OnBtnHelpClick(object sender, EventArgs e)
        {
            // Help opens only when HelpFile is set; a missing title is passed as empty.
            if (!string.IsNullOrEmpty(_helpFile))
            {
                ContentBrowser.Show(_helpTitle ?? string.Empty, _helpFile);
            }
        }

        /// <summary>
        /// Gets or sets the help window title.
        /// </summary>
        public string HelpTitle { get => _helpTitle; set => _helpTitle = value; }

        /// <summary>
        /// Gets or sets the help file uri.
        /// </summary>
        public string HelpFile { get => _helpFile; set => _helpFile = value; }

        /// <summary>
        /// Gets or sets the description text.
        /// </summary>
        [Browsable(true)]
        public override string Text { get => tbHint.Text; set => tbHint.Text = value; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            btnHelp = new RoundButton();
            tbHint = new FlatTextBox();
            SuspendLayout();
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnHelp.Image = Resources.question;
            btnHelp.Location = new System.Drawing.Point(818, 0);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(51, 51);
            btnHelp.TabIndex = 0;
            btnHelp.Click += OnBtnHelpClick;
            // 
            // tbHint
            // 
            tbHint.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbHint.BorderStyle = BorderStyle.None;
            tbHint.Location = new System.Drawing.Point(0, 3);
            tbHint.Name = "tbHint";
            tbHint.Size = new System.Drawing.Size(815, 48);
            tbHint.TabIndex = 1;
            tbHint.Text = "";
            // 
            // ExampleDescription
            // 
            Controls.Add(tbHint);
            Controls.Add(btnHelp);
            Size = new System.Drawing.Size(875, 51);
            ResumeLayout(false);
        }
    }
}
