/*
 * Acts both as the drop-down editor and as the filter it produces. EditValue shows a borderless
 * text box sized to the column. Every keystroke updates the search text and raises FilterUpdated,
 * so rows can be filtered again while the user types. IsFiltered then filters out rows whose cell
 * text does not contain that text, ignoring case. Text read by ReadXml is applied on the next
 * EditValue without opening the drop-down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Ui;
using IFilter = Cysavan.Net.Ui.IFilter;

namespace Cysavan.Net.Filters
{
   [Serializable]
    [XmlRoot("StringFilter")]
    public class StringFilter : UITypeEditor, IFilter, IXmlSerializable
    {
        private Column _column;
        /// <summary>
        /// Trimmed, lower-cased copy of _text used for matching; every assignment to _text updates
        /// it as well.
        /// </summary>
        private string _lowerText = string.Empty;
        private string _text = string.Empty;
        /// <summary>
        /// Size of the drop-down after the last edit. Only its height is reused, because the width
        /// always follows the column.
        /// </summary>
        private Size? _size;
        private string _deserializedString;

        public StringFilter()
        { }

        /// <summary>
        /// A row is filtered out only when filter text is set, the cell has text, and the
        /// lower-cased cell text does not contain _lowerText. For example, the filter " Ab "
        /// becomes "ab", so "CAB" stays and "xyz" is filtered out. Empty cells are never filtered
        /// out, and filter text of only spaces matches every cell because it trims to an empty
        /// string.
        /// </summary>
        public bool IsFiltered(Row row)
        {
            if (_column != null)
            {
                var cell = row[_column.Id];
                var cellValue = cell != null ? cell.Text : null;
                return !string.IsNullOrEmpty(_text)
                    && !string.IsNullOrEmpty(cellValue)
                    && !cellValue.ToLower().Contains(_lowerText);
            }
            return false;
        }

        public event EventHandler<EventArgs> FilterUpdated;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is Column)
            {
                _column = (Column)value;
            }

            var service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service != null)
            {
                using (var control = new CustomTextBox())
                {
                    // Kept so that Escape can undo the live edits made while the drop-down was
                    // open.
                    var prevValue = _text;
                    control.Text = _text;

                    // Pending deserialized text is applied without showing the control, which the
                    // using block then disposes.
                    if (_deserializedString != null)
                    {
                        _text = _deserializedString;
                        _lowerText = _text.Trim().ToLower();
                        _deserializedString = null;
                        return this;
                    }

                    control.TextChanged += (sender, e) =>
                        {
                            _text = control.Text;
                            _lowerText = _text.Trim().ToLower();
                            OnFilterChanged();
                        };
                    control.KeyDown += (sender, e) =>
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Escape:
                                {
                                    service.CloseDropDown();
                                    _text = prevValue;
                                    _lowerText = _text.Trim().ToLower();
                                    OnFilterChanged();
                                }
                                break;
                            case Keys.Enter:
                                {
                                    service.CloseDropDown();
                                }
                                break;
                        }
                    };
                    // Without a column, the text box keeps its default width.
                    control.Width = _column != null ? _column.Width : control.Width;
                    if (_size.HasValue)
                    {
                        control.Size = new Size(control.Width, _size.Value.Height);
                    }
                    service.DropDownControl(control);
                    _size = control.Size;
                }
            }
            // An empty or whitespace-only search returns null instead of this filter.
            return string.IsNullOrEmpty(_lowerText) ? null : this;
        }

        private void OnFilterChanged()
        {
            if (FilterUpdated != null)
            {
                FilterUpdated(this, EventArgs.Empty);
            }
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

        public void ReadXml(XmlReader reader)
        {
            _deserializedString = reader["Text"];
            // An empty attribute counts as no saved text, so EditValue opens the drop-down instead
            // of applying it silently.
            if (string.IsNullOrEmpty(_deserializedString))
            {
                _deserializedString = null;
            }
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (_text != null)
                writer.WriteAttributeString("Text", _deserializedString ?? _text);
        }

        #endregion

        class CustomTextBox : TextBox
        {
            private const int WS_BORDER = 0x00800000;

            public CustomTextBox()
            {
            }

            /// <summary>
            /// Removes the border style and clears all extended styles, so the box draws without a
            /// frame inside the drop-down.
            /// </summary>
            protected override CreateParams CreateParams
            {
                get
                {
                    var createParams = base.CreateParams;
                    createParams.Style &= ~WS_BORDER;
                    createParams.ExStyle = 0;
                    return createParams;
                }
            }

            /// <summary>
            /// Marks the Enter and Escape characters as handled, since the KeyDown handler in
            /// EditValue already acts on those keys. The text box therefore does not process them
            /// as input.
            /// </summary>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                if (e.KeyChar == '\r' || (int)e.KeyChar == 27)
                    e.Handled = true;
                base.OnKeyPress(e);
            }
        }
    }

}
