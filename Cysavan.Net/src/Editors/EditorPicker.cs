/*
 * Lets the user choose a UITypeEditor for a value from a drop-down with two tabs, one listing
 * EditorProvider's Cysavan editors and one its System editors. EditValue shows an
 * EditorPickerControl seeded with the current editor. Clicking an entry stores that editor, or
 * null for the [None] entry, and closes the drop-down. EditValue then returns whatever the control
 * holds, which is the original editor if nothing was clicked.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;

namespace Cysavan.Net.Editors
{
    public class EditorPicker : UITypeEditor
    {
        public EditorPicker()
        {

        }

        public override UITypeEditorEditStyle GetEditStyle(global::System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// A value that is not a UITypeEditor is treated as no editor; without the editor service,
        /// value is returned untouched.
        /// </summary>
        public override object EditValue(global::System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service != null)
            {
                UITypeEditor editor = value as UITypeEditor;
                EditorPickerControl control;
                using (control = new EditorPickerControl(service, editor))
                {
                    service.DropDownControl(control);
                }

                // Read after disposal because CurrentEditor only returns a field, set by the click
                // handlers while the drop-down was shown.
                value = control.CurrentEditor;
            }
            return value;
        }

        /// <summary>
        /// Two-tab list UI that holds the chosen editor and closes the drop-down through the
        /// service as soon as an entry is clicked.
        /// </summary>
        internal class EditorPickerControl : UserControl
        {
            // Fields
            private UITypeEditor _currentEditor;
            private readonly IWindowsFormsEditorService _service;
            private ListBox _listCysavan;
            private ListBox _listSystem;
            private TabPage _tabCysavan;
            private TabPage _tabSystem;
            private TabControl _tabControl;

            // Methods
            public EditorPickerControl(IWindowsFormsEditorService service, UITypeEditor editor)
            {
                // Starts as the incoming editor so closing without a click hands it back
                // unchanged.
                _currentEditor = editor;
                _service = service;
                this.InitializeComponent();

                _listCysavan.DataSource = GetEditors(EditorProvider.CysavanEditors);
                _listSystem.DataSource = GetEditors(EditorProvider.SystemEditors);

                // Preselects the entry whose editor has exactly the same runtime type as the
                // current one. The System search runs second, so if both lists hold that type, the
                // System tab ends up selected.
                for (int i = 0; i < _listCysavan.Items.Count; i++)
                {
                    var ed = ((EditorInfo)_listCysavan.Items[i]).Editor;
                    if (editor != null && ed != null && object.Equals(ed.GetType(), editor.GetType()))
                    {
                        _listCysavan.SelectedIndex = i;
                        _tabControl.SelectedTab = _tabCysavan;
                        break;
                    }
                }

                for (int i = 0; i < _listSystem.Items.Count; i++)
                {
                    var ed = ((EditorInfo)_listSystem.Items[i]).Editor;
                    if (editor != null && ed != null && object.Equals(ed.GetType(), editor.GetType()))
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
                // 
                // _tabControl
                // 
                this._tabControl.Controls.Add(this._tabCysavan);
                this._tabControl.Controls.Add(this._tabSystem);
                this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
                this._tabControl.Location = new System.Drawing.Point(0, 0);
                this._tabControl.Name = "_tabControl";
                this._tabControl.SelectedIndex = 0;
                this._tabControl.Size = new System.Drawing.Size(150, 250);
                this._tabControl.TabIndex = 0;
                // 
                // _tabCysavan
                // 
                this._tabCysavan.Controls.Add(this._listCysavan);
                this._tabCysavan.Location = new System.Drawing.Point(4, 22);
                this._tabCysavan.Name = "_tabCysavan";
                this._tabCysavan.Size = new System.Drawing.Size(142, 224);
                this._tabCysavan.TabIndex = 0;
                this._tabCysavan.Text = "Cysavan";
                this._tabCysavan.UseVisualStyleBackColor = true;
                // 
                // _listCysavan
                // 
                this._listCysavan.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this._listCysavan.Dock = System.Windows.Forms.DockStyle.Fill;
                this._listCysavan.FormattingEnabled = true;
                this._listCysavan.Location = new System.Drawing.Point(0, 0);
                this._listCysavan.Name = "_listCysavan";
                this._listCysavan.Size = new System.Drawing.Size(142, 221);
                this._listCysavan.TabIndex = 0;
                this._listCysavan.Click += new System.EventHandler(this.OnCysavanEditorClick);
                // 
                // _tabSystem
                // 
                this._tabSystem.Controls.Add(this._listSystem);
                this._tabSystem.Location = new System.Drawing.Point(4, 22);
                this._tabSystem.Name = "_tabSystem";
                this._tabSystem.Size = new System.Drawing.Size(142, 224);
                this._tabSystem.TabIndex = 1;
                this._tabSystem.Text = "System";
                this._tabSystem.UseVisualStyleBackColor = true;
                // 
                // _listSystem
                // 
                this._listSystem.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this._listSystem.Dock = System.Windows.Forms.DockStyle.Fill;
                this._listSystem.FormattingEnabled = true;
                this._listSystem.Location = new System.Drawing.Point(0, 0);
                this._listSystem.Name = "_listSystem";
                this._listSystem.Size = new System.Drawing.Size(142, 221);
                this._listSystem.TabIndex = 1;
                this._listSystem.Click += new System.EventHandler(this.OnSystemEditorClick);
                // 
                // EditorPickerControl
                // 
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

            // Properties
            public UITypeEditor CurrentEditor
            {
                get { return _currentEditor; }
            }

            // Privates calls
            private static IList<EditorInfo> GetEditors(IEnumerable<UITypeEditor> editors)
            {
                // Entries are sorted by displayed name and a [None] entry is put first; a null
                // source gives an empty list with no [None] entry.
                var list = new List<EditorInfo>();
                if (editors != null)
                {
                    foreach (var editor in editors)
                    {
                        list.Add(new EditorInfo(editor));
                    }
                    list.Sort((x, y) => string.Compare(x.ToString(), y.ToString()));
                    list.Insert(0, new EditorInfo(null));
                }
                return list;
            }

            // Events
            private void OnCysavanEditorClick(object sender, EventArgs e)
            {
                // Picking the [None] entry sets the current editor to null before closing.
                var info = _listCysavan.SelectedItem as EditorInfo;
                _currentEditor = info != null ? info.Editor : null;
                this.ClosePicker();
            }

            private void OnSystemEditorClick(object sender, EventArgs e)
            {
                var info = _listSystem.SelectedItem as EditorInfo;
                _currentEditor = info != null ? info.Editor : null;
                this.ClosePicker();
            }

            private void ClosePicker()
            {
                _service.CloseDropDown();
            }

            // Nested Types
            private class EditorInfo
            {
                // Fields
                private readonly UITypeEditor _editor;

                // Methods
                public EditorInfo(UITypeEditor editor)
                {
                    this._editor = editor;
                }

                /// <summary>
                /// Shows [None] for a null editor, otherwise the part of the editor's type name
                /// after its last '.' or '+'.
                /// </summary>
                public override string ToString()
                {
                    if (_editor == null)
                    {
                        return "[None]";
                    }
                    string[] items = this._editor.GetType().Name.Split(new char[] { '.', '+' });
                    if (items.Length > 0)
                    {
                        return items[items.Length - 1].Trim();
                    }
                    return this._editor.GetType().Name;
                }

                // Properties
                public UITypeEditor Editor
                {
                    get { return this._editor; }
                }
            }
        }
    }
}
