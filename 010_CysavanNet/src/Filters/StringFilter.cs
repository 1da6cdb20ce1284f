/*
 * Acts both as a drop-down editor and as the filter itself. EditValue shows a borderless text box
 * in which each change updates the match text and raises FilterUpdated. It returns this instance
 * when the trimmed text is non-empty. IsFiltered hides rows whose cell text lacks that text,
 * ignoring case. ReadXml stores a pending value that the next EditValue applies without showing
 * the drop-down.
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

namespace Cysavan.Net.Filters {
  [Serializable]
  [XmlRoot("StringFilter")]
  public class StringFilter : UITypeEditor, IXmlSerializable, IFilter, IResetable {
    /// <summary>
    /// Trimmed lower-case copy of _text used for matching. It is reassigned wherever _text changes.
    /// </summary>
    private string _lowerText = string.Empty;
    private string _text = string.Empty;
    private Column _column = null;
    /// <summary>
    /// Height from the previous drop-down, so a resized box keeps its height next time.
    /// </summary>
    private Size? _size = null;
    private string _deserializedString;

    public StringFilter() {
    }

    public bool IsFiltered(Row row) {
      if (_column != null) {
        Cell cell = row[_column.Id];
        string value = cell == null ? null : cell.Text;

        // Empty filter text or empty cell text keeps the row. For example, filter "ab" keeps "CAB"
        // and filters out "xyz". Whitespace-only text trims to empty, which Contains always
        // matches.
        return !string.IsNullOrEmpty(_text) && !string.IsNullOrEmpty(value) && !value.ToLower().Contains(_lowerText);
      }
      return false;
    }

    public event EventHandler<EventArgs> FilterUpdated;

    private class CustomTextBox : TextBox {
      public CustomTextBox() {
      }

      protected override CreateParams CreateParams {
        get {
          var parameters = base.CreateParams;
          parameters.Style = parameters.Style & ~0x00800000; // Remove border
          parameters.ExStyle = 0;
          return parameters;
        }
      }

      protected override void OnKeyPress(KeyPressEventArgs e) {
        // Enter and Escape are marked handled here; KeyDown still acts on them.
        if (e.KeyChar == '\r' || e.KeyChar == 27) {
          e.Handled = true;
        }
        base.OnKeyPress(e);
      }
    }

    public void Reset() {
      _lowerText = string.Empty;
      _text = string.Empty;
      _deserializedString = null;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      if (value is Column) {
        _column = (Column) value;
      }
      IWindowsFormsEditorService service = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service != null) {
        using (TextBox control = new CustomTextBox()) {
          string prevValue = _text;
          control.Text = _text;
          // Pending deserialized text is applied and the instance returned without opening the
          // drop-down.
          if (_deserializedString != null) {
            _text = _deserializedString;
            _lowerText = _text.Trim().ToLower();
            _deserializedString = null;
            return this;
          }
          control.TextChanged += (e, f) => {
            _text = control.Text;
            _lowerText = _text.Trim().ToLower();
            OnFilterChanged();
          };
          control.KeyDown += (sender, e) => {
            switch (e.KeyCode) {
              case Keys.Escape:
                service.CloseDropDown();
                // Escape restores the text from when the drop-down opened and notifies listeners
                // again.
                _text = prevValue;
                _lowerText = _text.Trim().ToLower();
                OnFilterChanged();
                break;
              case Keys.Return:
                service.CloseDropDown();
                break;
            }
          };
          control.Width = _column != null ? _column.Width : control.Width;
          if (_size != null) {
            control.Size = new Size(control.Width, _size.Value.Height);
          }
          service.DropDownControl(control);
          _size = control.Size;
        }
      }
      // Null when the trimmed text is empty, so whitespace-only input clears the filter.
      return string.IsNullOrEmpty(_lowerText) ? null : this;
    }

    private void OnFilterChanged() {
      if (FilterUpdated != null) {
        FilterUpdated(this, EventArgs.Empty);
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.DropDown;
    }

    public XmlSchema GetSchema() {
      return null;
    }

    public void ReadXml(XmlReader reader) {
      _deserializedString = reader[BabelEncrypt.DecryptString("", 61797)];
      // An empty attribute counts as absent, so EditValue opens the drop-down normally.
      if (string.IsNullOrEmpty(_deserializedString)) {
        _deserializedString = null;
      }
      reader.Read();
    }

    public void WriteXml(XmlWriter writer) {
      if (_text != null) {
        writer.WriteAttributeString(BabelEncrypt.DecryptString("", 61797), _deserializedString ?? _text);
      }
    }
  }
}
