/*
 * Offers a drop-down in the property grid for choosing which UITypeEditor a property uses.
 * EditValue asks the host for the editor service, shows an EditorPickerControl seeded with the
 * current editor, and reads back the control's CurrentEditor after the drop-down closes. The
 * control fills two tabbed lists from EditorProvider's two editor sets and preselects the entry
 * whose type matches the current editor. A click on either list stores the chosen editor and
 * closes the drop-down through the shared service.
 */
using Cysavan.Net.Quantities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Represents UITypeEditor propert editor which allows to select type of property editor.
    /// </summary>
    public class EditorPicker : UITypeEditor
    {
        #region UITypeEditor

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (svc != null)
            {
                // A value that is not a UITypeEditor counts as having no current editor, so
                // nothing is preselected.
                UITypeEditor current = value as UITypeEditor;
                EditorPickerControl c;
                using (c = new EditorPickerControl(svc, current))
                    svc.DropDownControl(c);
                // The result is read after the using block has disposed the control; it comes from
                // a plain field. If the drop-down closed without a click, it is still the editor
                // that was passed in.
                value = c.CurrentEditor;
            }
            return value;
        }
        #endregion UITypeEditor

        #region EditorPickerControl
        
        internal class EditorPickerControl : System.Windows.Forms.UserControl
        {
            /// <summary>
            /// Starts as the editor passed in and is replaced only by a list click. The first entry
            /// of each list holds a null editor, so clicking it clears the choice.
            /// </summary>
            UITypeEditor _currentEditor;
            readonly IWindowsFormsEditorService _service;
            ListBox _listCysavan;
            ListBox _listSystem;
            TabPage _tabCysavan;
            TabPage _tabSystem;
            TabControl _tabControl;

            public EditorPickerControl(IWindowsFormsEditorService service, UITypeEditor editor)
            {
                _currentEditor = editor;
                _service = service;
                InitializeComponent();

                _listCysavan.DataSource = GetEditors(EditorProvider.CysavanEditors);
                _listSystem.DataSource = GetEditors(EditorProvider.SystemEditors);
                
                // Matching is by exact runtime type, not by instance, so another instance of the
                // same editor class is still found. If both lists hold a match, the System tab
                // wins because its loop runs second.
                for (int i = 0; i < _listCysavan.Items.Count; i++)
                {
                    UITypeEditor e = ((EditorInfo)_listCysavan.Items[i]).Editor;
                    if (editor != null && e != null && Equals(e.GetType(), editor.GetType()))
                    {
                        _listCysavan.SelectedIndex = i;
                        _tabControl.SelectedTab = _tabCysavan;
                        break;
                    }
                }

                for (int i = 0; i < _listSystem.Items.Count; i++)
                {
                    UITypeEditor e = ((EditorInfo)_listSystem.Items[i]).Editor;
                    if (editor != null && e != null && Equals(e.GetType(), editor.GetType()))
                    {
                        _listSystem.SelectedIndex = i;
                        _tabControl.SelectedTab = _tabSystem;
                        break;
                    }
                }
            }

            private void InitializeComponent()
            {
                this._tabCysavan = new System.Windows.Forms.TabPage();
                this._listCysavan = new System.Windows.Forms.ListBox();
                this._tabSystem = new System.Windows.Forms.TabPage();
                this._listSystem = new System.Windows.Forms.ListBox();
                this._tabControl = new System.Windows.Forms.TabControl();
                this._tabControl.SuspendLayout();
                this._tabCysavan.SuspendLayout();
                this._tabSystem.SuspendLayout();
                this.SuspendLayout();
                this._tabControl.Controls.Add(this._tabCysavan);
                this._tabControl.Controls.Add(this._tabSystem);
                this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
                this._tabControl.Location = new System.Drawing.Point(0, 0);
                this._tabControl.Name = "_tabControl";
                this._tabControl.SelectedIndex = 0;
                this._tabControl.Size = new System.Drawing.Size(150, 250);
                this._tabControl.TabIndex = 0;
                this._tabCysavan.Controls.Add(this._listCysavan);
                this._tabCysavan.Location = new System.Drawing.Point(4, 22);
                this._tabCysavan.Name = "_tabCysavan";
                this._tabCysavan.Size = new System.Drawing.Size(142, 224);
                this._tabCysavan.TabIndex = 0;
                this._tabCysavan.Text = "Cysavan";
                this._tabCysavan.UseVisualStyleBackColor = true;
                this._listCysavan.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this._listCysavan.Dock = System.Windows.Forms.DockStyle.Fill;
                this._listCysavan.FormattingEnabled = true;
                this._listCysavan.Location = new System.Drawing.Point(0, 0);
                this._listCysavan.Name = "_listCysavan";
                this._listCysavan.Size = new System.Drawing.Size(142, 221);
                this._listCysavan.TabIndex = 0;
                this._listCysavan.Click += new System.EventHandler(OnCysavanEditorClick);
                this._tabSystem.Controls.Add(this._listSystem);
                this._tabSystem.Location = new System.Drawing.Point(4, 22);
                this._tabSystem.Name = "_tabSystem";
                this._tabSystem.Size = new System.Drawing.Size(142, 224);
                this._tabSystem.TabIndex = 1;
                this._tabSystem.Text = "System";
                this._tabSystem.UseVisualStyleBackColor = true;
                this._listSystem.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this._listSystem.Dock = System.Windows.Forms.DockStyle.Fill;
                this._listSystem.FormattingEnabled = true;
                this._listSystem.Location = new System.Drawing.Point(0, 0);
                this._listSystem.Name = "_listSystem";
                this._listSystem.Size = new System.Drawing.Size(142, 221);
                this._listSystem.TabIndex = 1;
                this._listSystem.Click += new System.EventHandler(OnSystemEditorClick);
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this._tabControl);
                this.MinimumSize = new System.Drawing.Size(150, 200);
                this.Name = "EditorPickerControl";
                this.Size = new System.Drawing.Size(150, 248);
                this._tabControl.ResumeLayout(false);
                this._tabCysavan.ResumeLayout(false);
                this._tabSystem.ResumeLayout(false);
                this.ResumeLayout(false);
            }


            public UITypeEditor CurrentEditor
            {
                get { return _currentEditor; }
            }
            
            class EditorInfo
            {
                readonly UITypeEditor _editor;

                public EditorInfo(UITypeEditor editor)
                {
                    _editor = editor;
                }

                public UITypeEditor Editor
                {
                    get { return _editor; }
                }

                public override string ToString()
                {
                    if (_editor == null)
                        return "<none>";
                    // Displays the editor's type name, keeping only the text after the last '.' or
                    // '+'.
                    string[] values = _editor.GetType().Name.Split(new[] { '.', '+' });
                    return values.Length > 0 ? values[values.Length - 1].Trim() : _editor.GetType().Name;
                }
            }

            private static IList<EditorInfo> GetEditors(IEnumerable<UITypeEditor> editors)
            {
                var list = new List<EditorInfo>();
                if (editors != null)
                {
                    foreach (var editor in editors)
                        list.Add(new EditorInfo(editor));
                    list.Sort((x, y) => string.Compare(x.ToString(), y.ToString()));
                    list.Insert(0, new EditorInfo(null));
                }
                return list;
            }

            private void OnCysavanEditorClick(object sender, EventArgs e)
            {
                EditorInfo info = _listCysavan.SelectedItem as EditorInfo;
                _currentEditor = info == null ? null : info.Editor;
                ClosePicker();
            }

            private void OnSystemEditorClick(object sender, EventArgs e)
            {
                EditorInfo info = _listSystem.SelectedItem as EditorInfo;
                _currentEditor = info == null ? null : info.Editor;
                ClosePicker();
            }

            private void ClosePicker()
            {
                _service.CloseDropDown();
            }
        }
        #endregion EditorPickerControl
    }
}
