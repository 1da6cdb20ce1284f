/*
 * Provides a drop-down editor where a user picks a comparison operator and a number, and turns
 * that choice into a row filter for one column. EditValue works in one of two ways. It can rebuild
 * a Filter from attributes that ReadXml stored, without showing any UI. Otherwise it shows
 * NumericComparingEditor in the editor service's drop-down and returns whatever filter that
 * control settled on. The editor reads and writes the owner's _text and _condition, so the last
 * accepted choice is shown again next time and is what WriteXml saves.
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
using Cysavan.Net.Internal;
using Cysavan.Net.Ui;
using IFilter = Cysavan.Net.Ui.IFilter;

namespace Cysavan.Net.Filters
{
    [Serializable]
    [XmlRoot("NumericComparingFilter")]
    public class NumericComparingFilter : UITypeEditor, IXmlSerializable
    {
        /// <summary>
        /// None means no operator was chosen, and no Filter is ever built with it. The member names
        /// are written to XML and parsed back, so renaming a member changes the saved format.
        /// </summary>
        private enum Condition
        {
            None,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual,
            Equal,
            NotEqual
        }

        /// <summary>
        /// All fields are readonly and FilterUpdated ignores subscribers, so a Filter never reports
        /// a change; a new instance is built for every new choice.
        /// </summary>
        private class Filter : IFilter
        {
            private readonly Column column;
            private readonly Condition condition;
            private readonly decimal filterValue;

            public Filter(Column column, Condition condition, decimal value)
            {
                this.column = column;
                filterValue = value;
                this.condition = condition;
            }

            #region Implementation of IFilter

            /// <summary>
            /// True means the row is filtered out, so each case returns the negation of its
            /// condition. With Greater and filterValue 10, a cell of 12 gives 12 &lt;= 10, which is
            /// false, so the row stays. Missing, null or non-numeric cells yield no value and fall
            /// through to true, so they are filtered out. With no column, nothing is filtered out.
            /// </summary>
            public bool IsFiltered(Row row)
            {
                if (column != null)
                {
                    var cell = row[column.Id];
                    var cellValue = cell != null ? cell.Value : null;
                    decimal? value = default(decimal?);

                    if (cellValue is decimal)
                    {
                        value = (decimal?)cellValue;
                    }
                    else if (cellValue != null && cellValue.GetType().IsPrimitive)
                    {
                        // Primitives such as int, double or bool are converted, with bool becoming
                        // 1 or 0. Convert.ChangeType throws for primitives that have no decimal
                        // conversion, such as char, and for doubles outside decimal range, and
                        // that exception leaves this method.
                        var decimalValue = Convert.ChangeType(cellValue, typeof(decimal));
                        if (decimalValue != null)
                            value = (decimal)decimalValue;
                    }

                    if (value.HasValue)
                    {
                        switch (condition)
                        {
                            // None keeps every numeric row.
                            case Condition.None:
                                return false;
                            case Condition.Equal:
                                return value.Value != filterValue;
                            case Condition.NotEqual:
                                return value.Value == filterValue;
                            case Condition.Greater:
                                return value.Value <= filterValue;
                            case Condition.GreaterOrEqual:
                                return value.Value < filterValue;
                            case Condition.Less:
                                return value.Value >= filterValue;
                            case Condition.LessOrEqual:
                                return value.Value > filterValue;
                        }
                    }
                    return true;
                }
                return false;
            }

            public event EventHandler<EventArgs> FilterUpdated
            {
                add { }
                remove { }
            }

            #endregion
        }

        /// <summary>
        /// Drop-down control with six operator radio buttons, a value box, and OK and Cancel
        /// buttons. Its Filter property is the result that EditValue reads after the drop-down
        /// closes.
        /// </summary>
        private class NumericComparingEditor : UserControl
        {
            /// <summary>
            /// Stays null until ApplyFilter, Escape, Cancel or handle destruction sets it.
            /// </summary>
            private IFilter filter;
            /// <summary>
            /// The column's filter when the editor opened; it becomes the result whenever the user
            /// leaves without applying a new one.
            /// </summary>
            private IFilter defaultFilter;
            private readonly NumericComparingFilter owner;
            private readonly IWindowsFormsEditorService service;
            private RadioButton rbEqual;
            private RadioButton rbGreater;
            private RadioButton rbGreaterOrEqual;
            private RadioButton rbLess;
            private RadioButton rbLessOrEqual;
            private RadioButton rbNotEqual;
            private TextBoxEx tbValue;

            public NumericComparingEditor(NumericComparingFilter owner, IWindowsFormsEditorService service)
            {
                this.owner = owner;
                this.service = service;
                defaultFilter = owner._column != null ? owner._column.impl.Filter : null;
                InitializeComponent();
                tbValue.Text = owner._text;
                // For None every button is cleared, so the user must pick an operator before
                // ApplyFilter accepts the input.
                switch (owner._condition)
                {
                    case Condition.None:
                        {
                            rbEqual.Checked = false;
                            rbGreater.Checked = false;
                            rbGreaterOrEqual.Checked = false;
                            rbLess.Checked = false;
                            rbLessOrEqual.Checked = false;
                            rbNotEqual.Checked = false;
                        }
                        break;
                    case Condition.Equal:
                        rbEqual.Checked = true;
                        break;
                    case Condition.Greater:
                        rbGreater.Checked = true;
                        break;
                    case Condition.GreaterOrEqual:
                        rbGreaterOrEqual.Checked = true;
                        break;
                    case Condition.Less:
                        rbLess.Checked = true;
                        break;
                    case Condition.LessOrEqual:
                        rbLessOrEqual.Checked = true;
                        break;
                    case Condition.NotEqual:
                        rbNotEqual.Checked = true;
                        break;
                    default:
                        break;
                }
            }

            public IFilter Filter
            {
                get { return filter; }
            }

            /// <summary>
            /// Disposing the control in EditValue's using block destroys its handle and brings
            /// execution here. If nothing was applied, the filter from opening time becomes the
            /// result, so closing the drop-down without OK or Cancel keeps the old filter.
            /// </summary>
            protected override void OnHandleDestroyed(EventArgs e)
            {
                if (filter == null)
                {
                    filter = defaultFilter;
                }
                base.OnHandleDestroyed(e);
            }

            /// <summary>
            /// Every focusable control gets OnKeyDown, so Enter and Escape work wherever the focus
            /// is.
            /// </summary>
            private void InitializeComponent()
            {
                this.rbGreater = new RadioButton();
                this.rbGreaterOrEqual = new RadioButton();
                this.rbLess = new RadioButton();
                this.rbLessOrEqual = new RadioButton();
                this.rbEqual = new RadioButton();
                this.rbNotEqual = new RadioButton();
                this.tbValue = new TextBoxEx();
                var btnCancel = new Button();
                var btnOk = new Button();
                this.SuspendLayout();
                // 
                // rbGreater
                // 
                this.rbGreater.AutoSize = true;
                this.rbGreater.Location = new System.Drawing.Point(3, 1);
                this.rbGreater.Name = "rbGreater";
                this.rbGreater.Size = new System.Drawing.Size(31, 17);
                this.rbGreater.TabIndex = 0;
                this.rbGreater.TabStop = true;
                this.rbGreater.Text = ">";
                this.rbGreater.UseVisualStyleBackColor = true;
                rbGreater.KeyDown += OnKeyDown;
                // 
                // rbGreaterOrEqual
                // 
                this.rbGreaterOrEqual.AutoSize = true;
                this.rbGreaterOrEqual.Location = new System.Drawing.Point(3, 16);
                this.rbGreaterOrEqual.Name = "rbGreaterOrEqual";
                this.rbGreaterOrEqual.Size = new System.Drawing.Size(37, 17);
                this.rbGreaterOrEqual.TabIndex = 1;
                this.rbGreaterOrEqual.TabStop = true;
                this.rbGreaterOrEqual.Text = ">=";
                this.rbGreaterOrEqual.UseVisualStyleBackColor = true;
                rbGreaterOrEqual.KeyDown += OnKeyDown;
                // 
                // rbLess
                // 
                this.rbLess.AutoSize = true;
                this.rbLess.Location = new System.Drawing.Point(3, 31);
                this.rbLess.Name = "rbLess";
                this.rbLess.Size = new System.Drawing.Size(31, 17);
                this.rbLess.TabIndex = 2;
                this.rbLess.TabStop = true;
                this.rbLess.Text = "<";
                this.rbLess.UseVisualStyleBackColor = true;
                rbLess.KeyDown += OnKeyDown;
                // 
                // rbLessOrEqual
                // 
                this.rbLessOrEqual.AutoSize = true;
                this.rbLessOrEqual.Location = new System.Drawing.Point(3, 46);
                this.rbLessOrEqual.Name = "rbLessOrEqual";
                this.rbLessOrEqual.Size = new System.Drawing.Size(37, 17);
                this.rbLessOrEqual.TabIndex = 3;
                this.rbLessOrEqual.TabStop = true;
                this.rbLessOrEqual.Text = "<=";
                this.rbLessOrEqual.UseVisualStyleBackColor = true;
                rbLessOrEqual.KeyDown += OnKeyDown;
                // 
                // rbEqual
                // 
                this.rbEqual.AutoSize = true;
                this.rbEqual.Location = new System.Drawing.Point(3, 61);
                this.rbEqual.Name = "rbEqual";
                this.rbEqual.Size = new System.Drawing.Size(37, 17);
                this.rbEqual.TabIndex = 4;
                this.rbEqual.TabStop = true;
                this.rbEqual.Text = "==";
                this.rbEqual.UseVisualStyleBackColor = true;
                rbEqual.KeyDown += OnKeyDown;
                // 
                // rbNotEqual
                // 
                this.rbNotEqual.AutoSize = true;
                this.rbNotEqual.Location = new System.Drawing.Point(3, 76);
                this.rbNotEqual.Name = "rbNotEqual";
                this.rbNotEqual.Size = new System.Drawing.Size(34, 17);
                this.rbNotEqual.TabIndex = 5;
                this.rbNotEqual.TabStop = true;
                this.rbNotEqual.Text = "!=";
                this.rbNotEqual.UseVisualStyleBackColor = true;
                rbNotEqual.KeyDown += OnKeyDown;
                // 
                // tbValue
                // 
                this.tbValue.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) 
                            | AnchorStyles.Right)));
                this.tbValue.Location = new System.Drawing.Point(46, 45);
                this.tbValue.Name = "tbValue";
                this.tbValue.Size = new System.Drawing.Size(114, 20);
                this.tbValue.TabIndex = 6;
                this.tbValue.KeyDown += OnKeyDown;
                // 
                // btnCancel
                // 
                btnCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
                btnCancel.BackgroundImage = global::Cysavan.Net.Resources.icon_delete;
                btnCancel.BackgroundImageLayout = ImageLayout.Center;
                btnCancel.Location = new System.Drawing.Point(138, 3);
                btnCancel.Name = "btnCancel";
                btnCancel.Size = new System.Drawing.Size(23, 23);
                btnCancel.TabIndex = 7;
                btnCancel.UseVisualStyleBackColor = true;
                btnCancel.Click += btnCancel_Click;
                btnCancel.KeyDown += OnKeyDown;
                // 
                // btnOk
                // 
                btnOk.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
                btnOk.BackgroundImage = global::Cysavan.Net.Resources.document_ok;
                btnOk.BackgroundImageLayout = ImageLayout.Center;
                btnOk.Location = new System.Drawing.Point(112, 3);
                btnOk.Name = "btnOk";
                btnOk.Size = new System.Drawing.Size(23, 23);
                btnOk.TabIndex = 8;
                btnOk.UseVisualStyleBackColor = true;
                btnOk.Click += btnOk_Click;
                btnOk.KeyDown += OnKeyDown;
                // 
                // NumericComparingEditor
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = AutoScaleMode.Font;
                this.Controls.Add(btnOk);
                this.Controls.Add(btnCancel);
                this.Controls.Add(this.tbValue);
                this.Controls.Add(this.rbNotEqual);
                this.Controls.Add(this.rbEqual);
                this.Controls.Add(this.rbLessOrEqual);
                this.Controls.Add(this.rbLess);
                this.Controls.Add(this.rbGreaterOrEqual);
                this.Controls.Add(this.rbGreater);
                this.Name = "NumericComparingEditor";
                this.Size = new System.Drawing.Size(164, 95);
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            /// <summary>
            /// Escape restores the filter that was active on opening and closes the drop-down.
            /// Enter acts like OK, which closes only when the input is valid.
            /// </summary>
            private void OnKeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        filter = defaultFilter;
                        service.CloseDropDown();
                        break;
                    case Keys.Enter:
                        ApplyFilter();
                        break;
                }
            }

            private void btnOk_Click(object sender, EventArgs e)
            {
                ApplyFilter();
            }

            /// <summary>
            /// Accepts only when an operator is checked and the text parses as a number. Otherwise
            /// the drop-down stays open and the missing part is marked red: the radio buttons when
            /// no operator is chosen, the text box when the number does not parse.
            /// </summary>
            private void ApplyFilter()
            {
                var filterCondition = Condition.None;
                if (rbEqual.Checked)
                {
                    filterCondition = Condition.Equal;
                }
                else if (rbNotEqual.Checked)
                {
                    filterCondition = Condition.NotEqual;
                }
                else if (rbGreater.Checked)
                {
                    filterCondition = Condition.Greater;
                }
                else if (rbGreaterOrEqual.Checked)
                {
                    filterCondition = Condition.GreaterOrEqual;
                }
                else if (rbLess.Checked)
                {
                    filterCondition = Condition.Less;
                }
                else if (rbLessOrEqual.Checked)
                {
                    filterCondition = Condition.LessOrEqual;
                }
                var textValue = tbValue.Text.Trim();
                // The invariant decimal separator becomes the current culture's, and group
                // separators are then removed. Under a comma-decimal culture, both 1.5 and 1,5
                // parse as 1.5. Under a culture with a period decimal and comma groups, 1,234.5
                // becomes 1234.5.
                textValue = textValue.Replace(NumberFormatInfo.InvariantInfo.NumberDecimalSeparator,
                                              CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                textValue = textValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, String.Empty);
                decimal? value = default(decimal?);
                decimal filterValue;
                if (decimal.TryParse(textValue, NumberStyles.Number,
                                     CultureInfo.CurrentCulture, out filterValue))
                {
                    value = filterValue;
                }
                if (value.HasValue && !Equals(Condition.None, filterCondition))
                {
                    // The raw text, not the normalized text, is stored on the owner. It is shown
                    // unchanged when the editor reopens and is what WriteXml writes.
                    owner._text = tbValue.Text;
                    owner._condition = filterCondition;
                    // Without a column the result is null, even though the text and condition were
                    // saved on the owner.
                    filter = owner._column != null
                                 ? new Filter(owner._column, filterCondition, value.Value)
                                 : null;
                    service.CloseDropDown();
                }
                else
                {
                    rbEqual.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    rbNotEqual.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    rbGreater.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    rbGreaterOrEqual.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    rbLess.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    rbLessOrEqual.ForeColor = Equals(Condition.None, filterCondition) ? Color.Red : SystemColors.WindowText;
                    tbValue.BackColor = !value.HasValue ? Color.Red : SystemColors.Window;
                }
            }

            /// <summary>
            /// Cancel clears both the stored choice and the fallback, so OnHandleDestroyed cannot
            /// bring back the old filter and the result stays null.
            /// </summary>
            private void btnCancel_Click(object sender, EventArgs e)
            {
                owner._text = string.Empty;
                owner._condition = Condition.None;
                filter = null;
                defaultFilter = null;
                service.CloseDropDown();
            }
        }

        /// <summary>
        /// Taken from the value passed to EditValue; both the editor and the built Filter use this
        /// column.
        /// </summary>
        private Column _column;

        private Condition _condition;
        /// <summary>
        /// Attributes stored by ReadXml and held until the next EditValue consumes them. While set,
        /// they take priority over the live values in WriteXml.
        /// </summary>
        private string _deserializedText;
        private string _deserializedCondition;
        private string _text = string.Empty;

        public NumericComparingFilter()
        {
        }


        public override bool IsDropDownResizable
        {
            get { return false; }
        }

        /// <summary>
        /// The Column value is recorded first, because both paths need it. Pending deserialized
        /// attributes are consumed once and turned into a Filter without UI, parsed with the
        /// invariant culture. For example, Text 2.5 with Condition Less gives a Filter that filters
        /// out values of 2.5 and above. Empty text, unparsable text or None gives null, and an
        /// unknown Condition name makes Enum.Parse throw.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IFilter filter = null;
            if (value is Column)
            {
                _column = (Column)value;
            }

            decimal parsedValue;
            if (_deserializedCondition != null || _deserializedText != null)
            {
                _text = _deserializedText ?? String.Empty;
                _condition = !string.IsNullOrEmpty(_deserializedCondition)
                                 ? (Condition)Enum.Parse(typeof(Condition), _deserializedCondition)
                                 : Condition.None;
                _deserializedCondition = null;
                _deserializedText = null;

                return !String.IsNullOrEmpty(_text)
                       && decimal.TryParse(_text, NumberStyles.Number,
                                           CultureInfo.InvariantCulture, out parsedValue)
                       && !Equals(Condition.None, _condition)
                           ? new Filter(_column, _condition, parsedValue)
                           : null;
            }

            // DropDownControl blocks until the drop-down closes. The using block then disposes the
            // editor, whose Filter is still read afterwards. Without an editor service the result
            // is null.
            var svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (svc != null)
            {
                NumericComparingEditor editor;
                using (editor = new NumericComparingEditor(this, svc))
                {
                    svc.DropDownControl(editor);
                }
                filter = editor.Filter;
            }
            return filter;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        #region Implementation of IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Only stores the two attributes, which take effect on the next EditValue. Read then
        /// advances past the current node.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            _deserializedText = reader["Text"];
            _deserializedCondition = reader["Condition"];
            reader.Read();
        }

        /// <summary>
        /// The condition is written as its enum name, the form that Enum.Parse in EditValue
        /// expects.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (_text != null)
                writer.WriteAttributeString("Text", _deserializedText ?? _text);
            writer.WriteAttributeString("Condition", _deserializedCondition ?? String.Format(CultureInfo.InvariantCulture, "{0:G}", _condition));
        }

        #endregion
    }
}
