/*
 * Provides a date filter for table rows that also acts as a drop-down property editor and an
 * XML-serializable setting. IsFiltered reads the cell of the bound column and returns true,
 * marking the row as filtered out, unless its date passes the first comparison and, when enabled,
 * the second; only calendar days are compared. EditValue either applies attribute strings staged
 * by ReadXml or shows the nested EditorControl, whose OK button validates the chosen conditions
 * and writes them into the filter. WriteXml emits the staged strings while they are still
 * unapplied, otherwise the live fields, all in invariant culture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Filters {
    /// <summary>
    /// The same instance holds the filter state that EditValue edits and IsFiltered applies, so
    /// editing through the drop-down changes the live filter.
    /// </summary>
    [Serializable, XmlRoot("DateFilter")] public class DateFilter : UITypeEditor, IXmlSerializable, IFilter, IResetable {
        private Column _column;
        private Condition _condition1;
        private Condition _condition2;
        /// <summary>
        /// Optional DateTimePicker custom format; it is null after the parameterless constructor,
        /// and the pickers then keep yyyy-MM-dd.
        /// </summary>
        private readonly string _datePattern;
        /// <summary>
        /// Both comparison dates start at the current time; IsFiltered uses only their date part.
        /// </summary>
        private DateTime _date1 = DateTime.Now;
        private DateTime _date2 = DateTime.Now;
        private bool _date2Enabled;
        /// <summary>
        /// Raw attribute strings staged by ReadXml. While any of them is non-null, the next
        /// EditValue parses them instead of showing the editor, and WriteXml writes them back
        /// unchanged.
        /// </summary>
        private string _deserializedCondition1;
        private string _deserializedCondition2;
        private string _deserializedDate1;
        private string _deserializedDate2;
        private string _deserializedEnableDate2;

        public DateFilter() {
        }

        public DateFilter(string datePattern) {
            _datePattern = datePattern;
        }

        #region IFilter Members

        /// <summary>
        /// Rows with no bound column, no cell, or a value that is not a DateTime return false and
        /// stay visible. A condition of None also lets the row through.
        /// </summary>
        public bool IsFiltered(Row row) {
            if (_column != null) {
                var cell = row[_column.Id];
                object value = cell != null ? cell.Value : null;
                if (value != null && value is DateTime) {
                    bool result = false;
                    DateTime date = (DateTime)value;
                    // result becomes true when the date fails the first condition. The time of day
                    // is dropped on both sides, so Equal matches any time on the same day.
                    switch (_condition1) {
                        case Condition.Greater:
                            result = !(date.Date > _date1.Date);
                            break;
                        case Condition.Less:
                            result = !(date.Date < _date1.Date);
                            break;
                        case Condition.Equal:
                            result = !Equals(date.Date, _date1.Date);
                            break;
                        case Condition.NotEqual:
                            result = Equals(date.Date, _date1.Date);
                            break;
                    }
                    // The second condition is checked only for rows that passed the first, so a
                    // row is kept only if it passes both. Example: Greater than day 10 and Less
                    // than day 20 keeps day 15 (false, then false) and filters day 25 (false, then
                    // true).
                    if (!result && _date2Enabled) {
                        switch (_condition2) {
                            case Condition.Greater:
                                result = !(date.Date > _date2.Date);
                                break;
                            case Condition.Less:
                                result = !(date.Date < _date2.Date);
                                break;
                            case Condition.Equal:
                                result = !Equals(date.Date, _date2.Date);
                                break;
                            case Condition.NotEqual:
                                result = Equals(date.Date, _date2.Date);
                                break;
                        }
                    }
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// The empty accessors discard every handler, so subscribing has no effect and this class
        /// raises no notification.
        /// </summary>
        public event EventHandler<EventArgs> FilterUpdated {
            add { }
            remove { }
        }

        #endregion

        #region IResetable Members

        /// <summary>
        /// The staged strings must be cleared here; otherwise the next EditValue would reapply the
        /// last XML read over the reset state.
        /// </summary>
        public void Reset() {
            _column = null;
            _condition1 = Condition.None;
            _condition2 = Condition.None;
            _date1 = DateTime.Now;
            _date2 = DateTime.Now;
            _date2Enabled = false;
            _deserializedCondition1 = null;
            _deserializedCondition2 = null;
            _deserializedDate1 = null;
            _deserializedDate2 = null;
            _deserializedEnableDate2 = null;
        }

        #endregion

        /// <summary>
        /// Returns this filter after applying staged XML. Otherwise it returns the drop-down's
        /// result, or the incoming value unchanged when no editor service is available.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            // A Column value binds the filter before either branch runs, so a deserialized filter
            // also gets its column here.
            if(value is Column) {
                _column = (Column) value;
            }
            if(_deserializedCondition1 != null || _deserializedCondition2 != null || _deserializedDate1 != null || _deserializedDate2 != null || _deserializedEnableDate2 != null) {
                // Если XML-десериализация была выполнена.
                try {
                    _condition1 = string.IsNullOrEmpty(_deserializedCondition1) ? Condition.None : (Condition) Enum.Parse(typeof (Condition), _deserializedCondition1);
                    _condition2 = string.IsNullOrEmpty(_deserializedCondition2) ? Condition.None : (Condition) Enum.Parse(typeof (Condition), _deserializedCondition2);
                    _date1 = !string.IsNullOrEmpty(_deserializedDate1) ? DateTime.Parse(_deserializedDate1, CultureInfo.InvariantCulture) : DateTime.Now;
                    _date2 = !string.IsNullOrEmpty(_deserializedDate2) ? DateTime.Parse(_deserializedDate2, CultureInfo.InvariantCulture) : DateTime.Now;
                    _date2Enabled = !string.IsNullOrEmpty(_deserializedEnableDate2) && bool.Parse(_deserializedEnableDate2);
                } catch {
                }
                // The staged strings are cleared even after a failed parse, so they are applied at
                // most once and the next call shows the editor.
                _deserializedCondition1 = null;
                _deserializedCondition2 = null;
                _deserializedDate1 = null;
                _deserializedDate2 = null;
                _deserializedEnableDate2 = null;
                return this;
            }
            object valueToReturn = value;
            IWindowsFormsEditorService service = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service != null) {
                // DropDownControl blocks until CloseDropDown is called. EditResult then holds the
                // filter after OK, or the initial value after cancel or Escape.
                using (EditorControl editorControl = new EditorControl(this, service, value)) {
                    service.DropDownControl(editorControl);
                    valueToReturn = editorControl.EditResult;
                }
            } else {
                return valueToReturn;
            }
            return valueToReturn;
        }

        /// <summary>
        /// Reporting DropDown makes the property grid call EditValue with an editor service that
        /// can host EditorControl.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// Only attributes of the current element are read. They are kept as strings and parsed
        /// later in EditValue; Read then moves past the start tag.
        /// </summary>
        public void ReadXml(XmlReader reader) {
            _deserializedDate1 = reader["Date1"];
            _deserializedDate2 = reader["Date2"];
            _deserializedCondition1 = reader["Condition1"];
            _deserializedCondition2 = reader["Condition2"];
            _deserializedEnableDate2 = reader["EnableDate2"];
            reader.Read();
        }

        public void WriteXml(XmlWriter writer) {
            // Staged strings take precedence, so a filter that was read but never edited writes
            // back exactly what it read. Otherwise values are formatted in invariant culture,
            // matching the invariant DateTime.Parse, Enum.Parse and bool.Parse in EditValue.
            writer.WriteAttributeString("Date1", _deserializedDate1 ?? string.Format(CultureInfo.InvariantCulture, "{0}", _date1));
            writer.WriteAttributeString("Date2", _deserializedDate2 ?? string.Format(CultureInfo.InvariantCulture, "{0}", _date2));
            writer.WriteAttributeString("Condition1", _deserializedCondition1 ?? string.Format(CultureInfo.InvariantCulture, "{0}", _condition1));
            writer.WriteAttributeString("Condition2", _deserializedCondition2 ?? string.Format(CultureInfo.InvariantCulture, "{0}", _condition2));
            writer.WriteAttributeString("EnableDate2", _deserializedEnableDate2 ?? string.Format(CultureInfo.InvariantCulture, "{0}", _date2Enabled));
        }

        #endregion

        /// <summary>
        /// None means no comparison was chosen. IsFiltered lets every row through for it, and the
        /// OK button rejects it for an active condition.
        /// </summary>
        private enum Condition {
            None,
            Greater,
            Less,
            Equal,
            NotEqual
        }

        /// <summary>
        /// Drop-down UI that reads the owner's state when constructed and writes it back only after
        /// a successful OK.
        /// </summary>
        private class EditorControl : UserControl {
            private readonly IWindowsFormsEditorService service;
            private readonly DateFilter owner;
            private CheckBox cbAnd;
            private DateTimePicker dpDate1;
            private DateTimePicker dpDate2;
            /// <summary>
            /// Starts as the initial value, so closing with Escape returns that value unchanged;
            /// only OK sets it to the owner.
            /// </summary>
            private object editResult;
            private object _initialValue;
            private RadioButton rbEqual1;
            private RadioButton rbEqual2;
            private RadioButton rbGreater1;
            private RadioButton rbGreater2;
            private RadioButton rbLess1;
            private RadioButton rbLess2;
            private RadioButton rbNotEqual1;
            private RadioButton rbNotEqual2;

            /// <summary>
            /// InitializeComponent must run first, because the rest of the constructor sets
            /// properties on the controls it creates.
            /// </summary>
            public EditorControl(DateFilter owner, IWindowsFormsEditorService service, object initialValue) {
                this.owner = owner;
                this.service = service;
                editResult = initialValue;
                _initialValue = initialValue;
                InitializeComponent();
                // Replaces the yyyy-MM-dd format set in InitializeComponent.
                if (!string.IsNullOrEmpty(owner._datePattern)) {
                    dpDate1.CustomFormat = owner._datePattern;
                    dpDate2.CustomFormat = owner._datePattern;
                }
                // None unchecks every button of the group, so no comparison is preselected.
                switch (owner._condition1) {
                    case Condition.None:
                        rbEqual1.Checked = false;
                        rbGreater1.Checked = false;
                        rbLess1.Checked = false;
                        rbNotEqual1.Checked = false;
                        break;
                    case Condition.Equal:
                        rbEqual1.Checked = true;
                        break;
                    case Condition.Greater:
                        rbGreater1.Checked = true;
                        break;
                    case Condition.Less:
                        rbLess1.Checked = true;
                        break;
                    case Condition.NotEqual:
                        rbNotEqual1.Checked = true;
                        break;
                }
                switch (owner._condition2) {
                    case Condition.None:
                        rbEqual2.Checked = false;
                        rbGreater2.Checked = false;
                        rbLess2.Checked = false;
                        rbNotEqual2.Checked = false;
                        break;
                    case Condition.Equal:
                        rbEqual2.Checked = true;
                        break;
                    case Condition.Greater:
                        rbGreater2.Checked = true;
                        break;
                    case Condition.Less:
                        rbLess2.Checked = true;
                        break;
                    case Condition.NotEqual:
                        rbNotEqual2.Checked = true;
                        break;
                }
                dpDate1.Value = owner._date1;
                dpDate2.Value = owner._date2;
                cbAnd.Checked = owner._date2Enabled;
                // Called directly because assigning cbAnd.Checked raises CheckedChanged only when
                // the value changes. An unchanged false would leave the second group enabled.
                UpdateDate2();
            }

            public object EditResult {
                get { return editResult; }
            }

            /// <summary>
            /// The first set of radio buttons sits on the control and the second inside panel1, and
            /// the separate containers make them two independent groups. Every input shares
            /// OnKeyDown for Escape and Enter.
            /// </summary>
            private void InitializeComponent() {
                rbGreater1 = new RadioButton();
                rbLess1 = new RadioButton();
                rbEqual1 = new RadioButton();
                rbNotEqual1 = new RadioButton();
                cbAnd = new CheckBox();
                dpDate1 = new DateTimePicker();
                dpDate2 = new DateTimePicker();
                rbNotEqual2 = new RadioButton();
                rbEqual2 = new RadioButton();
                rbLess2 = new RadioButton();
                rbGreater2 = new RadioButton();
                Button btnCancel = new Button();
                Button btnOk = new Button();
                Panel panel1 = new Panel();
                panel1.SuspendLayout();
                SuspendLayout();
                // 
                // btnCancel
                // 
                btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
                btnCancel.Location = new Point(131, 1);
                btnCancel.BackgroundImage = Resources.icon_delete;
                btnCancel.BackgroundImageLayout = ImageLayout.Center;
                btnCancel.Name = "btnCancel";
                btnCancel.Size = new Size(24, 23);
                btnCancel.TabIndex = 7;
                btnCancel.UseVisualStyleBackColor = true;
                btnCancel.Click += new EventHandler(btnCancel_Click);
                // 
                // btnOk
                // 
                btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
                btnOk.BackgroundImage = Resources.document_ok;
                btnOk.BackgroundImageLayout = ImageLayout.Center;
                btnOk.Location = new Point(105, 1);
                btnOk.Name = "btnOk";
                btnOk.Size = new Size(24, 23);
                btnOk.TabIndex = 8;
                btnOk.UseVisualStyleBackColor = true;
                btnOk.Click += new EventHandler(btnOk_Click);
                btnOk.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbGreater1
                // 
                rbGreater1.AutoSize = true;
                rbGreater1.Location = new Point(3, 1);
                rbGreater1.Name = "rbGreater1";
                rbGreater1.Size = new Size(31, 17);
                rbGreater1.TabIndex = 0;
                rbGreater1.TabStop = true;
                rbGreater1.Text = ">";
                rbGreater1.UseVisualStyleBackColor = true;
                rbGreater1.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbLess1
                // 
                rbLess1.AutoSize = true;
                rbLess1.Location = new Point(3, 15);
                rbLess1.Name = "rbLess1";
                rbLess1.Size = new Size(31, 17);
                rbLess1.TabIndex = 2;
                rbLess1.TabStop = true;
                rbLess1.Text = "<";
                rbLess1.UseVisualStyleBackColor = true;
                rbLess1.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbEqual1
                // 
                rbEqual1.AutoSize = true;
                rbEqual1.Location = new Point(3, 29);
                rbEqual1.Name = "rbEqual1";
                rbEqual1.Size = new Size(37, 17);
                rbEqual1.TabIndex = 4;
                rbEqual1.TabStop = true;
                rbEqual1.Text = "=";
                rbEqual1.UseVisualStyleBackColor = true;
                rbEqual1.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbNotEqual1
                // 
                rbNotEqual1.AutoSize = true;
                rbNotEqual1.Location = new Point(3, 43);
                rbNotEqual1.Name = "rbNotEqual1";
                rbNotEqual1.Size = new Size(34, 17);
                rbNotEqual1.TabIndex = 9;
                rbNotEqual1.TabStop = true;
                rbNotEqual1.Text = "<>";
                rbNotEqual1.UseVisualStyleBackColor = true;
                rbNotEqual1.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // cbAnd
                // 
                cbAnd.AutoSize = true;
                cbAnd.Location = new Point(17, 66);
                cbAnd.Name = "cbAnd";
                cbAnd.Size = new Size(45, 17);
                cbAnd.TabIndex = 10;
                cbAnd.Text = "И...";
                cbAnd.UseVisualStyleBackColor = true;
                cbAnd.CheckedChanged += new EventHandler(cbAnd_CheckedChanged);
                cbAnd.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // dpDate1
                // 
                dpDate1.CustomFormat = "yyyy-MM-dd";
                dpDate1.Format = DateTimePickerFormat.Custom;
                dpDate1.Location = new Point(47, 30);
                dpDate1.Name = "dpDate1";
                dpDate1.Size = new Size(103, 20);
                dpDate1.TabIndex = 11;
                dpDate1.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // dpDate2
                // 
                dpDate2.CustomFormat = "yyyy-MM-dd";
                dpDate2.Format = DateTimePickerFormat.Custom;
                dpDate2.Location = new Point(48, 30);
                dpDate2.Name = "dpDate2";
                dpDate2.Size = new Size(103, 20);
                dpDate2.TabIndex = 16;
                dpDate2.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbNotEqual2
                // 
                rbNotEqual2.AutoSize = true;
                rbNotEqual2.Location = new Point(3, 43);
                rbNotEqual2.Name = "rbNotEqual2";
                rbNotEqual2.Size = new Size(34, 17);
                rbNotEqual2.TabIndex = 15;
                rbNotEqual2.TabStop = true;
                rbNotEqual2.Text = "<>";
                rbNotEqual2.UseVisualStyleBackColor = true;
                rbNotEqual2.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbEqual2
                // 
                rbEqual2.AutoSize = true;
                rbEqual2.Location = new Point(3, 29);
                rbEqual2.Name = "rbEqual2";
                rbEqual2.Size = new Size(37, 17);
                rbEqual2.TabIndex = 14;
                rbEqual2.TabStop = true;
                rbEqual2.Text = "=";
                rbEqual2.UseVisualStyleBackColor = true;
                rbEqual2.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbLess2
                // 
                rbLess2.AutoSize = true;
                rbLess2.Location = new Point(3, 15);
                rbLess2.Name = "rbLess2";
                rbLess2.Size = new Size(31, 17);
                rbLess2.TabIndex = 13;
                rbLess2.TabStop = true;
                rbLess2.Text = "<";
                rbLess2.UseVisualStyleBackColor = true;
                rbLess2.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // rbGreater2
                // 
                rbGreater2.AutoSize = true;
                rbGreater2.Location = new Point(3, 1);
                rbGreater2.Name = "rbGreater2";
                rbGreater2.Size = new Size(31, 17);
                rbGreater2.TabIndex = 12;
                rbGreater2.TabStop = true;
                rbGreater2.Text = ">";
                rbGreater2.UseVisualStyleBackColor = true;
                rbGreater2.KeyDown += new KeyEventHandler(OnKeyDown);
                // 
                // panel1
                // 
                panel1.Controls.Add(dpDate2);
                panel1.Controls.Add(rbGreater2);
                panel1.Controls.Add(rbNotEqual2);
                panel1.Controls.Add(rbLess2);
                panel1.Controls.Add(rbEqual2);
                panel1.Dock = DockStyle.Bottom;
                panel1.Location = new Point(0, 83);
                panel1.Name = "panel1";
                panel1.Size = new Size(156, 61);
                panel1.TabIndex = 17;
                // 
                // EditorControl
                // 
                AutoScaleDimensions = new SizeF(6F, 13F);
                AutoScaleMode = AutoScaleMode.Font;
                Controls.Add(panel1);
                Controls.Add(dpDate1);
                Controls.Add(cbAnd);
                Controls.Add(rbNotEqual1);
                Controls.Add(btnOk);
                Controls.Add(btnCancel);
                Controls.Add(rbEqual1);
                Controls.Add(rbLess1);
                Controls.Add(rbGreater1);
                Name = "EditorControl";
                Size = new Size(156, 144);
                panel1.ResumeLayout(false);
                panel1.PerformLayout();
                ResumeLayout(false);
                PerformLayout();
            }

            /// <summary>
            /// Escape closes without touching editResult, so the initial value is returned. Enter
            /// goes through the same validation as the OK button.
            /// </summary>
            private void OnKeyDown(object sender, KeyEventArgs e) {
                switch (e.KeyCode) {
                    case Keys.Escape:
                        service.CloseDropDown();
                        return;
                    case Keys.Enter:
                        btnOk_Click(this, EventArgs.Empty);
                        return;
                }
            }

            private void btnCancel_Click(object sender, EventArgs e) {
                editResult = _initialValue;
                service.CloseDropDown();
            }

            private void btnOk_Click(object sender, EventArgs e) {
                // Buttons within a group are mutually exclusive, so the order of these checks
                // matters only when none is checked, which yields None.
                Condition cond1 = Condition.None;
                if (rbEqual1.Checked) {
                    cond1 = Condition.Equal;
                } else if (rbNotEqual1.Checked) {
                    cond1 = Condition.NotEqual;
                } else if (rbGreater1.Checked) {
                    cond1 = Condition.Greater;
                } else if (rbLess1.Checked) {
                    cond1 = Condition.Less;
                }
                Condition cond2 = Condition.None;
                if (rbEqual2.Checked) {
                    cond2 = Condition.Equal;
                } else if (rbNotEqual2.Checked) {
                    cond2 = Condition.NotEqual;
                } else if (rbGreater2.Checked) {
                    cond2 = Condition.Greater;
                } else if (rbLess2.Checked) {
                    cond2 = Condition.Less;
                }
                // The first condition is always required, and the second only when cbAnd is
                // checked. Each group is painted red if it lacks a choice and reset otherwise, and
                // the drop-down stays open. Example: first Greater, cbAnd checked and no second
                // choice reddens only the second group.
                if(cond1 == Condition.None || ((cbAnd.Checked) && (cond2 == Condition.None))) {
                    rbEqual1.ForeColor = Equals(Condition.None, cond1) ? Color.Red : SystemColors.WindowText;
                    rbNotEqual1.ForeColor = Equals(Condition.None, cond1) ? Color.Red : SystemColors.WindowText;
                    rbGreater1.ForeColor = Equals(Condition.None, cond1) ? Color.Red : SystemColors.WindowText;
                    rbLess1.ForeColor = Equals(Condition.None, cond1) ? Color.Red : SystemColors.WindowText;
                    rbEqual2.ForeColor = cbAnd.Checked && Equals(Condition.None, cond2) ? Color.Red : SystemColors.WindowText;
                    rbNotEqual2.ForeColor = cbAnd.Checked && Equals(Condition.None, cond2) ? Color.Red : SystemColors.WindowText;
                    rbGreater2.ForeColor = cbAnd.Checked && Equals(Condition.None, cond2) ? Color.Red : SystemColors.WindowText;
                    rbLess2.ForeColor = cbAnd.Checked && Equals(Condition.None, cond2) ? Color.Red : SystemColors.WindowText;
                    return;
                }
                // Owner state changes only after validation passes. The second condition and date
                // are stored even when cbAnd is off, but IsFiltered then ignores them. Picker
                // values keep their time, which IsFiltered drops.
                owner._condition1 = cond1;
                owner._condition2 = cond2;
                owner._date1 = dpDate1.Value;
                owner._date2 = dpDate2.Value;
                owner._date2Enabled = cbAnd.Checked;
                editResult = owner;
                service.CloseDropDown();
            }

            /// <summary>
            /// The second condition's buttons and date are enabled only while cbAnd is checked, and
            /// they keep their values while disabled.
            /// </summary>
            private void UpdateDate2() {
                rbEqual2.Enabled = cbAnd.Checked;
                rbGreater2.Enabled = cbAnd.Checked;
                rbLess2.Enabled = cbAnd.Checked;
                rbNotEqual2.Enabled = cbAnd.Checked;
                dpDate2.Enabled = cbAnd.Checked;
            }

            private void cbAnd_CheckedChanged(object sender, EventArgs e) {
                UpdateDate2();
            }
        }
    }
}
