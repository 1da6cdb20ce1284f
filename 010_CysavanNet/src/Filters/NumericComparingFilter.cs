/*
 * Provides a drop-down property editor in which the user picks a comparison condition and types a
 * number, and produces an IFilter that tests a column's numeric cell values against them.
 * EditValue either rebuilds the filter directly from values left by ReadXml, or shows the nested
 * NumericComparingEditor and returns the filter that editor holds once the drop-down closes. The
 * editor writes the accepted text and condition back into this instance's fields. WriteXml
 * persists those fields, and the next editor session starts from them. Reset clears all of that
 * shared state.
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

namespace Cysavan.Net.Filters {
  [Serializable]
  [XmlRoot("NumericComparingFilter")]
  public class NumericComparingFilter : UITypeEditor, IXmlSerializable, IResetable {
    /// <summary>
    /// Column last passed to EditValue. It is kept for later calls whose value is not a Column, and
    /// the editor uses it to build filters.
    /// </summary>
    private Column _column;
    private Condition _condition;
    /// <summary>
    /// Raw attribute values stored by ReadXml. While either is non-null, EditValue consumes them
    /// instead of opening the drop-down, and WriteXml writes them in preference to the live state.
    /// </summary>
    private string _deserializedText;
    private string _deserializedCondition;
    private string _text = string.Empty;

    public override bool IsDropDownResizable {
      get { return false; }
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      IFilter resultFilter = null;
      if (value is Column) {
        _column = (Column) value;
      }
      decimal converted;
      // Deserialized path: the pending values are applied once and then cleared, so the next call
      // opens the drop-down. Here the text is parsed with the invariant culture, whereas the
      // editor parses with the current culture.
      if (_deserializedCondition != null || _deserializedText != null) {
        _text = _deserializedText ?? string.Empty;
        // Enum.Parse throws for a name that is not a Condition member.
        _condition = string.IsNullOrEmpty(_deserializedCondition) ? Condition.None : (Condition) Enum.Parse(typeof (Condition), _deserializedCondition);

        _deserializedCondition = null;
        _deserializedText = null;
        // A filter is built only when the text parses and a condition is set. For example, text
        // "12.5" with condition "Greater" yields a Filter comparing against 12.5.
        if (!string.IsNullOrEmpty(_text) && decimal.TryParse(_text, NumberStyles.Number, CultureInfo.InvariantCulture, out converted) && !Equals(Condition.None, _condition)) {
          return new Filter(_column, _condition, converted);
        }
        return null;
      }
      // Without an editor service the method returns null.
      IWindowsFormsEditorService service = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service != null) {
        NumericComparingEditor editor;
        // The column's current filter is passed in so that the editor can fall back to it.
        using (editor = new NumericComparingEditor(this, service, _column != null ? _column.impl.Filter : null)) {
          service.DropDownControl(editor);
        }
        // DropDownControl returns only after the drop-down closes, so the editor's result is final
        // here.
        resultFilter = editor.Filter;
      }
      return resultFilter;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.DropDown;
    }

    public void Reset() {
      _column = null;
      _condition = Condition.None;
      _text = string.Empty;
      _deserializedText = null;
      _deserializedCondition = null;
    }

    public XmlSchema GetSchema() {
      return null;
    }

    public void ReadXml(XmlReader reader) {
      // An attribute missing from the element yields null, which leaves that part unset.
      _deserializedText = reader[BabelEncrypt.DecryptString("", 61797)];
      _deserializedCondition = reader[BabelEncrypt.DecryptString("", 59536)];
      // Advances past the element so the caller's reader is positioned after it.
      reader.Read();
    }

    public void WriteXml(XmlWriter writer) {
      if (_text != null) {
        writer.WriteAttributeString(BabelEncrypt.DecryptString("", 61797), _deserializedText ?? _text);
      }
      writer.WriteAttributeString(BabelEncrypt.DecryptString("", 59536), _deserializedCondition ?? string.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 60060), _condition));
    }

    private enum Condition {
      None,
      Greater,
      GreaterOrEqual,
      Less,
      LessOrEqual,
      Equal,
      NotEqual,
    }

    /// <summary>
    /// Fixed comparison for one column. IsFiltered returns true for rows that fail the named
    /// condition, so each case below is the negation of its name.
    /// </summary>
    private class Filter : IFilter {
      private readonly Column column;
      private readonly decimal filterValue;
      private readonly Condition condition;

      public Filter(Column column, Condition condition, decimal value) {
        this.column = column;
        filterValue = value;
        this.condition = condition;
      }

      public bool IsFiltered(Row row) {
        if (column != null) {
          Cell cell = row[column.Id];
          object value = cell == null ? null : cell.Value;
          decimal? numeric = null;
          if (value is decimal) {
            numeric = (decimal) value;
          } else if ((value != null) && value.GetType().IsPrimitive) {
            object converted = Convert.ChangeType(value, typeof (decimal));
            if (converted != null)
              numeric = (decimal) converted;
          }
          if (numeric != null) {
            switch (condition) {
              case Condition.None:
                return false;
              case Condition.Equal:
                return numeric.Value != filterValue;
              case Condition.NotEqual:
                return numeric.Value == filterValue;
              case Condition.Greater:
                // Greater with a filter value of 10: a cell holding 10 gives 10 <= 10, so the row
                // is filtered.
                return numeric.Value <= filterValue;
              case Condition.GreaterOrEqual:
                return numeric.Value < filterValue;
              case Condition.Less:
                return numeric.Value >= filterValue;
              case Condition.LessOrEqual:
                return numeric.Value > filterValue;
            }
          }
          // Once a column is set, rows with a missing or non-numeric cell are always filtered.
          return true;
        }
        // Without a column, no row is filtered.
        return false;
      }

      /// <summary>
      /// Handlers are not stored; the filter's fields are readonly and do not change after
      /// construction.
      /// </summary>
      public event EventHandler<EventArgs> FilterUpdated {
        add { }
        remove { }
      }
    }

    /// <summary>
    /// Drop-down content. Its Filter property is what EditValue returns after the drop-down closes.
    /// </summary>
    private class NumericComparingEditor : UserControl {
      private IFilter filter;
      /// <summary>
      /// Fallback result when the drop-down closes without an accepted choice. It starts as the
      /// column's current filter.
      /// </summary>
      private IFilter defaultFilter;
      private readonly NumericComparingFilter owner;
      private readonly IWindowsFormsEditorService service;
      private IFilter _currentFilter;
      private RadioButton rbEqual;
      private RadioButton rbGreater;
      private RadioButton rbGreaterOrEqual;
      private RadioButton rbLess;
      private RadioButton rbLessOrEqual;
      private RadioButton rbNotEqual;
      private TextBoxEx tbValue;

      public NumericComparingEditor(NumericComparingFilter owner, IWindowsFormsEditorService service, IFilter currentFilter) {
        _currentFilter = currentFilter;
        this.owner = owner;
        this.service = service;
        defaultFilter = owner._column != null ? owner._column.impl.Filter : null;
        InitializeComponent();
        // Restores the last accepted text and condition from the owner.
        tbValue.Text = owner._text;
        switch (owner._condition) {
          case Condition.None:
            rbEqual.Checked = false;
            rbGreater.Checked = false;
            rbGreaterOrEqual.Checked = false;
            rbLess.Checked = false;
            rbLessOrEqual.Checked = false;
            rbNotEqual.Checked = false;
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
        }
      }

      public IFilter Filter {
        get { return filter; }
      }

      /// <summary>
      /// Runs when the drop-down is torn down. If no result was set, the fallback becomes the
      /// result.
      /// </summary>
      protected override void OnHandleDestroyed(EventArgs e) {
        if (filter == null) {
          filter = defaultFilter;
        }
        base.OnHandleDestroyed(e);
      }

      /// <summary>
      /// Builds six radio buttons, the value box and two image buttons, and routes every control's
      /// KeyDown to OnKeyDown.
      /// </summary>
      private void InitializeComponent() {
        rbGreater = new RadioButton();
        rbGreaterOrEqual = new RadioButton();
        rbLess = new RadioButton();
        rbLessOrEqual = new RadioButton();
        rbEqual = new RadioButton();
        rbNotEqual = new RadioButton();
        tbValue = new TextBoxEx();
        Button btnOk = new Button();
        Button btnCancel = new Button();
        SuspendLayout();
        // 
        // rbGreater
        // 
        rbGreater.AutoSize = true;
        rbGreater.Location = new Point(3, 1);
        rbGreater.Name = BabelEncrypt.DecryptString("", 60991);
        rbGreater.Size = new Size(31, 17);
        rbGreater.TabIndex = 0;
        rbGreater.TabStop = true;
        rbGreater.Text = BabelEncrypt.DecryptString("", 61430);
        rbGreater.UseVisualStyleBackColor = true;
        rbGreater.KeyDown += OnKeyDown;
        // 
        // rbGreaterOrEqual
        // 
        rbGreaterOrEqual.AutoSize = true;
        rbGreaterOrEqual.Location = new Point(3, 16);
        rbGreaterOrEqual.Name = BabelEncrypt.DecryptString("", 63464);
        rbGreaterOrEqual.Size = new Size(37, 17);
        rbGreaterOrEqual.TabIndex = 1;
        rbGreaterOrEqual.TabStop = true;
        rbGreaterOrEqual.Text = BabelEncrypt.DecryptString("", 61771);
        rbGreaterOrEqual.UseVisualStyleBackColor = true;
        rbGreaterOrEqual.KeyDown += OnKeyDown;
        // 
        // rbLess
        // 
        rbLess.AutoSize = true;
        rbLess.Location = new Point(3, 31);
        rbLess.Name = BabelEncrypt.DecryptString("", 57718);
        rbLess.Size = new Size(31, 17);
        rbLess.TabIndex = 2;
        rbLess.TabStop = true;
        rbLess.Text = BabelEncrypt.DecryptString("", 62725);
        rbLess.UseVisualStyleBackColor = true;
        rbLess.KeyDown += OnKeyDown;
        // 
        // rbLessOrEqual
        // 
        rbLessOrEqual.AutoSize = true;
        rbLessOrEqual.Location = new Point(3, 46);
        rbLessOrEqual.Name = BabelEncrypt.DecryptString("", 60138);
        rbLessOrEqual.Size = new Size(37, 17);
        rbLessOrEqual.TabIndex = 3;
        rbLessOrEqual.TabStop = true;
        rbLessOrEqual.Text = BabelEncrypt.DecryptString("", 62367);
        rbLessOrEqual.UseVisualStyleBackColor = true;
        rbLessOrEqual.KeyDown += OnKeyDown;
        // 
        // rbEqual
        // 
        rbEqual.AutoSize = true;
        rbEqual.Location = new Point(3, 61);
        rbEqual.Name = BabelEncrypt.DecryptString("", 57502);
        rbEqual.Size = new Size(37, 17);
        rbEqual.TabIndex = 4;
        rbEqual.TabStop = true;
        rbEqual.Text = BabelEncrypt.DecryptString("", 59240);
        rbEqual.UseVisualStyleBackColor = true;
        rbEqual.KeyDown += OnKeyDown;
        // 
        // rbNotEqual
        // 
        rbNotEqual.AutoSize = true;
        rbNotEqual.Location = new Point(3, 76);
        rbNotEqual.Name = BabelEncrypt.DecryptString("", 58799);
        rbNotEqual.Size = new Size(34, 17);
        rbNotEqual.TabIndex = 5;
        rbNotEqual.TabStop = true;
        rbNotEqual.Text = BabelEncrypt.DecryptString("", 61177);
        rbNotEqual.UseVisualStyleBackColor = true;
        rbNotEqual.KeyDown += OnKeyDown;
        // 
        // tbValue
        // 
        tbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tbValue.Location = new Point(46, 45);
        tbValue.Name = BabelEncrypt.DecryptString("", 61048);
        tbValue.Size = new Size(114, 20);
        tbValue.TabIndex = 6;
        tbValue.KeyDown += OnKeyDown;
        // 
        // btnOk
        // 
        btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnOk.BackgroundImage = Resources.icon_delete;
        btnOk.BackgroundImageLayout = ImageLayout.Center;
        btnOk.Location = new Point(138, 3);
        btnOk.Name = BabelEncrypt.DecryptString("", 63034);
        btnOk.Size = new Size(23, 23);
        btnOk.TabIndex = 7;
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += btnCancel_Click;
        btnOk.KeyDown += OnKeyDown;
        // 
        // btnCancel
        // 
        btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnCancel.BackgroundImage = Resources.document_ok;
        btnCancel.BackgroundImageLayout = ImageLayout.Center;
        btnCancel.Location = new Point(112, 3);
        btnCancel.Name = BabelEncrypt.DecryptString("", 61652);
        btnCancel.Size = new Size(23, 23);
        btnCancel.TabIndex = 8;
        btnCancel.UseVisualStyleBackColor = true;
        btnCancel.Click += btnOk_Click;
        btnCancel.KeyDown += OnKeyDown;
        // 
        // NumericComparingEditor
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(btnCancel);
        Controls.Add(btnOk);
        Controls.Add(tbValue);
        Controls.Add(rbNotEqual);
        Controls.Add(rbEqual);
        Controls.Add(rbLessOrEqual);
        Controls.Add(rbLess);
        Controls.Add(rbGreaterOrEqual);
        Controls.Add(rbGreater);
        Name = BabelEncrypt.DecryptString("", 59175);
        Size = new Size(164, 95);
        ResumeLayout(false);
        PerformLayout();
      }

      private void OnKeyDown(object sender, KeyEventArgs e) {
        switch (e.KeyCode) {
          case Keys.Escape:
            // Escape returns the fallback filter and closes the drop-down.
            filter = defaultFilter;
            service.CloseDropDown();
            break;
          case Keys.Return:
            // Return closes the drop-down only when ApplyFilter accepts the input.
            ApplyFilter();
            break;
        }
      }

      private void btnOk_Click(object sender, EventArgs e) {
        ApplyFilter();
      }

      /// <summary>
      /// The first checked radio button in this order decides the condition. The trimmed text goes
      /// through two substitutions and is then parsed with the current culture.
      /// </summary>
      private void ApplyFilter() {
        Condition condition = Condition.None;
        if (rbEqual.Checked) {
          condition = Condition.Equal;
        } else if (rbNotEqual.Checked) {
          condition = Condition.NotEqual;
        } else if (rbGreater.Checked) {
          condition = Condition.Greater;
        } else if (rbGreaterOrEqual.Checked) {
          condition = Condition.GreaterOrEqual;
        } else if (rbLess.Checked) {
          condition = Condition.Less;
        } else if (rbLessOrEqual.Checked) {
          condition = Condition.LessOrEqual;
        }
        string value = tbValue.Text.Trim();
        value = value.Replace(BabelEncrypt.DecryptString("", 60457), BabelEncrypt.DecryptString("", 60991));
        value = value.Replace(BabelEncrypt.DecryptString("", 59975), "");
        decimal? converted = null;
        decimal numeric;
        if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out numeric)) {
          converted = numeric;
        }
        if (converted != null && !Equals(Condition.None, condition)) {
          owner._text = tbValue.Text;
          owner._condition = condition;
          // Without a column no Filter is built, so null is returned even though the owner's text
          // and condition were updated.
          filter = owner._column != null ? new Filter(owner._column, condition, converted.Value) : null;
          service.CloseDropDown();
        } else {
          // The radio buttons turn red only when none is checked, and the box turns red only when
          // parsing failed. For example, a checked condition with text "abc" highlights just the
          // box, and the drop-down stays open.
          rbEqual.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          rbNotEqual.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          rbGreater.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          rbGreaterOrEqual.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          rbLess.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          rbLessOrEqual.ForeColor = Equals(Condition.None, condition) ? Color.Red : SystemColors.WindowText;
          tbValue.BackColor = converted == null ? Color.Red : SystemColors.Window;
        }
      }

      /// <summary>
      /// Returns the filter that was active when the drop-down opened. defaultFilter is cleared so
      /// OnHandleDestroyed has nothing else to substitute.
      /// </summary>
      private void btnCancel_Click(object sender, EventArgs e) {
        filter = _currentFilter;
        defaultFilter = null;
        service.CloseDropDown();
      }
    }
  }
}
