namespace Cysavan.Net.Editors
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using Cysavan.Net.Formats;

    /// <summary>
    /// Implements a UI editor for <see cref="StringFormat"/> instances.
    /// </summary>
    public class FormatEditor : UITypeEditor
    {
        /// <inheritdoc />
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Access the Property Browser's UI display service, and create a FormatEditorControl 
            // dropdown instance we'll use to actually display the editing interface to the user
            var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // Without the editor service no drop-down can be shown, so the incoming value is
            // returned unchanged.
            if (edSvc != null)
            {
                // A value that is not a StringFormat, or is null, opens the editor with all three
                // boxes empty.
                var curFormat = value as StringFormat;
                FormatEditorControl editorCtrl;
                // The control is disposed before its properties are read, which works because
                // DestroyHandle copies the box texts into fields that outlive disposal.
                using (editorCtrl = new FormatEditorControl(edSvc, curFormat?.Prefix, curFormat?.FormatString, curFormat?.Suffix))
                {
                    // Display the dropdown
                    edSvc.DropDownControl(editorCtrl);
                }
                // When the dropdown closes, return the updated format
                if (editorCtrl.Success)
                {
                    // Clearing all three parts yields null rather than an empty StringFormat, so
                    // the property can go back to having no format.
                    if (string.IsNullOrEmpty(editorCtrl.Format) && string.IsNullOrEmpty(editorCtrl.Prefix) && string.IsNullOrEmpty(editorCtrl.Suffix))
                        value = null;
                    else
                    {
                        // The constructor takes the format first, then prefix and suffix, an order
                        // that differs from the editor control's own parameters.
                        value = new StringFormat(editorCtrl.Format, editorCtrl.Prefix, editorCtrl.Suffix);
                    }
                }
            }
            // On cancel (Success false) the original value comes back, so the property is left as
            // it was.
            return value;
        }

        /// <inheritdoc />
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the property grid show an arrow button and host the control below the
            // property row.
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Provides the actual UI to be displayed within the property browser
        /// </summary>
        private class FormatEditorControl : UserControl
        {
            /// <summary>
            /// Provides a references to the <see cref="IWindowsFormsEditorService"/> instance that can be used to close the dropdown (as needed).
            /// </summary>
            private readonly IWindowsFormsEditorService _service;
            /// <summary>
            /// Indicates the <see cref="Label.Text"/>
            /// </summary>
            private readonly string _text;
            /// <summary>
            /// Indicates the format
            /// </summary>
            private string _format;
            /// <summary>
            /// The preview label holds no summary; it shows either the placeholder text or the
            /// composed pattern.
            /// </summary>
            private Label _label;
            /// <summary>
            /// Indicates the prefix.
            /// </summary>
            private string _prefix;

            /// <summary>
            /// Indicates the suffix.
            /// </summary>
            private string _suffix;

            /// <summary>
            /// Windows Form designer generated field.
            /// </summary>
            private System.Windows.Forms.TextBox _tbFormat;

            /// <summary>
            /// Windows Form designer generated field.
            /// </summary>
            private System.Windows.Forms.TextBox _tbPrefix;

            /// <summary>
            /// Windows Form designer generated field.
            /// </summary>
            private System.Windows.Forms.TextBox _tbSuffix;

            /// <summary>
            /// Indicates the success.
            /// </summary>
            private bool _success = true;

            /// <summary>
            /// Initializes a new instance of the <see cref="FormatEditorControl"/> class.
            /// </summary>
            /// <param name="service">The service.</param>
            /// <param name="prefix">The prefix.</param>
            /// <param name="format">The format.</param>
            /// <param name="suffix">The suffix.</param>
            public FormatEditorControl(IWindowsFormsEditorService service, string prefix, string format, string suffix)
            {
                // The fields are set before InitializeComponent so that the values are already
                // there when the text boxes are filled below.
                _prefix = prefix;
                _format = format;
                _suffix = suffix;
                _service = service;
                // Create the main UI for this control (which will be the only thing displayed at runtime)
                InitializeComponent();
                // Tab, Escape and Return would otherwise be consumed by dialog navigation or by
                // the drop-down host and never reach the KeyDown handlers.
                _tbPrefix.PreviewKeyDown += OnKeyProcessing;
                _tbFormat.PreviewKeyDown += OnKeyProcessing;
                _tbSuffix.PreviewKeyDown += OnKeyProcessing;
                // Setting Text raises TextChanged, which reads all three boxes; they already exist
                // at this point, so partial state is harmless.
                _tbPrefix.Text = _prefix ?? string.Empty;
                _tbFormat.Text = _format ?? string.Empty;
                _tbSuffix.Text = _suffix ?? string.Empty;
                // The label text set by the designer is kept as the placeholder that the preview
                // goes back to when all boxes are empty.
                _text = _label.Text;
                // A direct call refreshes the preview even when none of the assignments above
                // changed any text and so raised no event.
                OnTextChanged(this, EventArgs.Empty);
            }

            /// <summary>
            /// <c>true</c>, if Success is set; otherwise <c>false</c>.
            /// </summary>
            public bool Success
            {
                // This starts as true, so closing the drop-down by clicking elsewhere counts as
                // accepting the typed values.
                get { return _success; }
            }

            /// <summary>
            /// Gets the prefix.
            /// </summary>
            /// <returns> The <see cref="string" />. </returns>
            public string Prefix
            {
                // The getters return the copies made in DestroyHandle, which are valid only after
                // the drop-down has closed.
                get { return _prefix; }
            }

            /// <summary>
            /// Gets the format.
            /// </summary>
            public string Format
            {
                get { return _format; }
            }

            /// <summary>
            /// Gets the suffix.
            /// </summary>
            /// <returns> The <see cref="string" />. </returns>
            public string Suffix
            {
                get { return _suffix; }
            }

            /// <summary>
            /// Handles the PreviewKeyDown event of the text boxes.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="PreviewKeyDownEventArgs" /> instance containing the event data.</param>
            private static void OnKeyProcessing(object sender, PreviewKeyDownEventArgs e)
            {
                // Marking these as input keys sends them to the box's KeyDown handler instead of
                // being handled as dialog keys.
                if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
                    e.IsInputKey = true;
            }

            #region Component Designer generated code
            /// <summary>
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this._tbPrefix = new System.Windows.Forms.TextBox();
                this._tbFormat = new System.Windows.Forms.TextBox();
                this._tbSuffix = new System.Windows.Forms.TextBox();
                this._label = new System.Windows.Forms.Label();
                var label1 = new System.Windows.Forms.Label();
                var label2 = new System.Windows.Forms.Label();
                var label3 = new System.Windows.Forms.Label();
                this.SuspendLayout();
                // 
                // label1
                // 
                label1.AutoSize = true;
                label1.Location = new System.Drawing.Point(5, 6);
                label1.Name = "label1";
                label1.Size = new System.Drawing.Size(36, 13);
                label1.TabIndex = 0;
                label1.Text = "Prefix:";
                // 
                // label2
                // 
                label2.AutoSize = true;
                label2.Location = new System.Drawing.Point(5, 28);
                label2.Name = "label2";
                label2.Size = new System.Drawing.Size(42, 13);
                label2.TabIndex = 1;
                label2.Text = "Format:";
                // 
                // label3
                // 
                label3.AutoSize = true;
                label3.Location = new System.Drawing.Point(5, 50);
                label3.Name = "label3";
                label3.Size = new System.Drawing.Size(36, 13);
                label3.TabIndex = 2;
                label3.Text = "Suffix:";
                // 
                // _tbPrefix
                // 
                this._tbPrefix.Location = new System.Drawing.Point(49, 4);
                this._tbPrefix.Name = "_tbPrefix";
                this._tbPrefix.Size = new System.Drawing.Size(81, 20);
                this._tbPrefix.TabIndex = 3;
                this._tbPrefix.TextChanged += this.OnTextChanged;
                this._tbPrefix.KeyDown += this.tbPrefix_KeyDown;
                // 
                // _tbFormat
                // 
                this._tbFormat.Location = new System.Drawing.Point(49, 25);
                this._tbFormat.Name = "_tbFormat";
                this._tbFormat.Size = new System.Drawing.Size(81, 20);
                this._tbFormat.TabIndex = 4;
                this._tbFormat.TextChanged += this.OnTextChanged;
                this._tbFormat.KeyDown += this.tbFormat_KeyDown;
                // 
                // _tbSuffix
                // 
                this._tbSuffix.Location = new System.Drawing.Point(49, 46);
                this._tbSuffix.Name = "_tbSuffix";
                this._tbSuffix.Size = new System.Drawing.Size(81, 20);
                this._tbSuffix.TabIndex = 5;
                this._tbSuffix.TextChanged += this.OnTextChanged;
                this._tbSuffix.KeyDown += this.tbSuffix_KeyDown;
                // 
                // _label
                // 
                this._label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                this._label.Location = new System.Drawing.Point(4, 72);
                this._label.Name = "_label";
                this._label.Size = new System.Drawing.Size(127, 23);
                this._label.TabIndex = 6;
                this._label.Text = "prefix {0:format} suffix";
                // 
                // FormatEditorControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this._label);
                this.Controls.Add(this._tbSuffix);
                this.Controls.Add(this._tbFormat);
                this.Controls.Add(this._tbPrefix);
                this.Controls.Add(label3);
                this.Controls.Add(label2);
                this.Controls.Add(label1);
                this.Name = "FormatEditorControl";
                this.Size = new System.Drawing.Size(137, 101);
                this.ResumeLayout(false);
                this.PerformLayout();
            }
            #endregion

            /// <summary>
            /// Handles the <see cref="Control.TextChanged" /> event.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
            private void OnTextChanged(object sender, EventArgs e)
            {
                // Null-or-empty checks keep the preview on the placeholder when nothing has been
                // typed, instead of showing a bare "{0:}".
                if (string.IsNullOrEmpty(_tbPrefix.Text) && string.IsNullOrEmpty(_tbFormat.Text) && string.IsNullOrEmpty(_tbSuffix.Text))
                {
                    _label.Text = _text;
                    return;
                }
                // Doubled braces emit literal ones, so prefix "$", format "N2" and suffix " USD"
                // preview as "${0:N2} USD".
                _label.Text = string.Format("{0}{{0:{1}}}{2}", _tbPrefix.Text, _tbFormat.Text, _tbSuffix.Text);
            }

            /// <summary>
            /// Handles the KeyDown event of the tbPrefix control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
            private void tbPrefix_KeyDown(object sender, KeyEventArgs e)
            {
                // Tab and Return move focus along Prefix, then Format, then Suffix; only the
                // Suffix box commits.
                switch (e.KeyCode)
                {

                    case Keys.Escape:
                        Cancel();
                        break;

                    case Keys.Tab:
                    case Keys.Return:
                        // The preview is refreshed explicitly before focus moves on.
                        OnTextChanged(this, EventArgs.Empty);
                        _tbFormat.Select();
                        break;
                }
            }

            /// <summary>
            /// Handles the KeyDown event of the tbFormat control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
            private void tbFormat_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {

                    case Keys.Escape:
                        Cancel();
                        break;

                    case Keys.Tab:
                    case Keys.Return:
                        OnTextChanged(this, EventArgs.Empty);
                        _tbSuffix.Select();
                        break;
                }
            }

            /// <summary>
            /// Handles the KeyDown event of the tbSuffix control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
            private void tbSuffix_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        Cancel();
                        break;

                    case Keys.Tab:
                    case Keys.Return:
                        // Tab or Return in the last box closes the drop-down as accepted.
                        Apply();
                        break;
                }
            }

            /// <summary>
            /// Cancels data input.
            /// </summary>
            private void Cancel()
            {
                // _success must be set before the drop-down closes, because EditValue reads
                // Success right after DropDownControl returns.
                _success = false;
                _service.CloseDropDown();
            }

            /// <summary>
            /// Applies the changed data.
            /// </summary>
            private void Apply()
            {
                _success = true;
                _service.CloseDropDown();
            }

            /// <summary>
            /// Overridden to store the entered values before the handle is destroyed.
            /// </summary>
            protected override void DestroyHandle()
            {
                // The texts are captured here, while the boxes still exist, so Prefix, Format and
                // Suffix keep returning them after disposal.
                _prefix = _tbPrefix.Text;
                _format = _tbFormat.Text;
                _suffix = _tbSuffix.Text;
                base.DestroyHandle();
            }
        }
    }
}
