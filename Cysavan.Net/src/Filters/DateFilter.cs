/*
 * A date-column filter that is also a drop-down property editor and is XML-serializable.
 * IsFiltered hides rows whose DateTime cell fails one comparison against _date1, or, when the
 * second condition is enabled, a second comparison against _date2, looking only at the calendar
 * day. EditValue shows the nested EditorControl, which reads the filter's fields into radio
 * buttons and pickers and writes them back on OK. ReadXml only stores the raw attribute strings,
 * and the next EditValue call turns them into typed fields. Until then, WriteXml writes those raw
 * strings back unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Ui;
using Cysavan.Net.Filters;

namespace Cysavan.Net.Filters
{
  [XmlRoot("DateFilter")]
  [Serializable()]
  public class DateFilter : UITypeEditor, IFilter, IXmlSerializable
  {
    /// <summary>
    /// None means no comparison is made, so that condition never filters a row.
    /// </summary>
    private enum Condition
    {
      None,
      Greater,
      Less,
      Equal,
      NotEqual
    }

    /// <summary>
    /// The column whose cell IsFiltered reads; it is set only when EditValue receives a Column.
    /// </summary>
    private Column _column;
    private Condition _condition1 = Condition.None;
    private Condition _condition2 = Condition.None;
    private DateTime _date1 = DateTime.Now;
    private DateTime _date2 = DateTime.Now;
    /// <summary>
    /// Gates the second comparison in IsFiltered; _condition2 and _date2 are ignored while it is
    /// false.
    /// </summary>
    private bool _date2Enabled;
    /// <summary>
    /// Set only by the constructor; when null or empty, the pickers keep their designer format.
    /// </summary>
    private readonly string _datePattern;

    /// <summary>
    /// These five raw attribute strings are filled by ReadXml and stay non-null only until the next
    /// EditValue call applies and clears them.
    /// </summary>
    private string _deserializedCondition1;
    private string _deserializedCondition2;
    private string _deserializedDate1;
    private string _deserializedDate2;
    private string _deserializedEnableDate2;

    public DateFilter()
    {
    }

    public DateFilter(string datePattern)
    {
      _datePattern = datePattern;
    }

    #region Implementation of IFilter

    /// <summary>
    /// Returns true when the row should be hidden, so the conditions describe what is kept. For
    /// example, with Greater, a row on the same day as _date1 is hidden and a row on the next day
    /// is kept.
    /// </summary>
    public bool IsFiltered(Row row)
    {
      // With no column assigned, every row is kept.
      if (_column == null) return false;

      Cell cell = row[_column.Id];
      object value = cell != null ? cell.Value : null;
      // A missing cell, a null value or any value that is not a DateTime is never hidden.
      if (value != null && value is DateTime)
      {
        bool filtered = false;
        DateTime date = (DateTime) value;
        switch (_condition1)
        {
          case Condition.Greater:
            filtered = date.Date <= _date1.Date;
            break;
          case Condition.Less:
            filtered = date.Date >= _date1.Date;
            break;
          case Condition.Equal:
            filtered = !Object.Equals(date.Date, _date1.Date);
            break;
          case Condition.NotEqual:
            filtered = Object.Equals(date.Date, _date1.Date);
            break;
        }
        // The second condition is checked only while the row is still kept, so a row must pass
        // both conditions (AND) to stay visible.
        if (!filtered && _date2Enabled)
        {
          switch (_condition2)
          {
            case Condition.Greater:
              filtered = date.Date <= _date2.Date;
              break;
            case Condition.Less:
              filtered = date.Date >= _date2.Date;
              break;
            case Condition.Equal:
              filtered = !Object.Equals(date.Date, _date2.Date);
              break;
            case Condition.NotEqual:
              filtered = Object.Equals(date.Date, _date2.Date);
              break;
          }
        }
        return filtered;
      }
      return false;
    }

    // Not required for this particular implementation
    public event EventHandler<EventArgs> FilterUpdated
    {
      // Handlers are thrown away, and the event is never raised.
      add { }
      remove { }
    }

    #endregion

    #region Implementation of UITypeEditor

    /// <summary>
    /// This has two modes: if attributes are pending from ReadXml, they are applied and the filter
    /// itself is returned without any UI; otherwise the drop-down editor is shown.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context,
                                     IServiceProvider provider,
                                     object value)
    {
      if (value is Column)
      {
        _column = (Column) value;
      }
      // Have we been deserialized?
      if (_deserializedCondition1 != null ||
          _deserializedCondition2 != null ||
          _deserializedDate1 != null ||
          _deserializedDate2 != null ||
          _deserializedEnableDate2 != null)
      {
        // If a parse throws, fields assigned before it keep their new values, and the rest keep
        // their earlier values.
        try
        {
          // Condition names are parsed case-sensitively. A missing or empty attribute gives None,
          // and a missing date gives the current time.
          _condition1 = _deserializedCondition1 != null && _deserializedCondition1.Length > 0
                          ? (Condition) Enum.Parse(typeof (Condition), _deserializedCondition1, false)
                          : Condition.None;
          _condition2 = _deserializedCondition2 != null && _deserializedCondition2.Length > 0
                          ? (Condition) Enum.Parse(typeof (Condition), _deserializedCondition2, false)
                          : Condition.None;
          _date1 = _deserializedDate1 != null && _deserializedDate1.Length > 0
                     ? DateTime.Parse(_deserializedDate1, CultureInfo.InvariantCulture)
                     : DateTime.Now;
          _date2 = _deserializedDate2 != null && _deserializedDate2.Length > 0
                     ? DateTime.Parse(_deserializedDate2, CultureInfo.InvariantCulture)
                     : DateTime.Now;
          _date2Enabled = _deserializedEnableDate2 != null &&
                          _deserializedEnableDate2.Length > 0 &&
                          bool.Parse(_deserializedEnableDate2);
        }
        catch
        {
        }

        // Clearing these makes the next EditValue call open the editor, and makes WriteXml fall
        // back to the typed fields.
        _deserializedCondition1 = null;
        _deserializedCondition2 = null;
        _deserializedDate1 = null;
        _deserializedDate2 = null;
        _deserializedEnableDate2 = null;

        return this;
      }

      object result = value;
      // Without an editor service, the incoming value is returned unchanged and no UI is shown.
      IWindowsFormsEditorService service =
        provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service != null)
      {
        // DropDownControl does not return until CloseDropDown is called, so EditResult is read
        // after the user has finished, and the editor is then disposed.
        using (EditorControl editor = new EditorControl(this, service, value))
        {
          service.DropDownControl(editor);
          result = editor.EditResult;
        }
      }
      else
      {
        return result;
      }
      return result;
    }

    /// <summary>
    /// DropDown style shows a drop-down arrow in the property grid, which matches the
    /// DropDownControl call in EditValue.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    #endregion

    #region Implementation of IXmlSerializable

    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// The reader's indexer reads attributes by name and gives null for absent ones, so missing
    /// attributes fall back to defaults in EditValue.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      _deserializedDate1 = reader[BabelEncrypt.DecryptString("",62336)];
      _deserializedDate2 = reader[BabelEncrypt.DecryptString("",60798)];
      _deserializedCondition1 = reader[BabelEncrypt.DecryptString("",57635)];
      _deserializedCondition2 = reader[BabelEncrypt.DecryptString("",61521)];
      _deserializedEnableDate2 = reader[BabelEncrypt.DecryptString("",62088)];
      // Moves the reader past the element so the caller continues with the next node.
      reader.Read();
    }

    /// <summary>
    /// It uses the same attribute names as ReadXml. A pending raw string takes precedence over the
    /// typed field, so a filter that is read and then written without being edited round-trips its
    /// input.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      writer.WriteAttributeString(BabelEncrypt.DecryptString("",62336), _deserializedDate1 ?? String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("",61546), _date1));
      writer.WriteAttributeString(BabelEncrypt.DecryptString("",60798), _deserializedDate2 ?? String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("",61546), _date2));
      writer.WriteAttributeString(BabelEncrypt.DecryptString("",57635), _deserializedCondition1 ?? String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("",61546), _condition1));
      writer.WriteAttributeString(BabelEncrypt.DecryptString("",61521), _deserializedCondition2 ?? String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("",61546), _condition2));
      writer.WriteAttributeString(BabelEncrypt.DecryptString("",62088), _deserializedEnableDate2 ?? String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("",61546), _date2Enabled));
    }

    #endregion

    /// <summary>
    /// The nested class reads and writes the owner's private fields directly. It commits them only
    /// on OK and resets them on the delete button.
    /// </summary>
    private class EditorControl : UserControl
    {
      private readonly DateFilter owner;
      private readonly IWindowsFormsEditorService service;
      private CheckBox cbAnd;
      private DateTimePicker dpDate1;
      private DateTimePicker dpDate2;
      /// <summary>
      /// Starts as the value passed to EditValue, so closing with Escape returns that value
      /// unchanged.
      /// </summary>
      private object editResult;
      private RadioButton rbEqual1;
      private RadioButton rbEqual2;
      private RadioButton rbGreater1;
      private RadioButton rbGreater2;
      private RadioButton rbLess1;
      private RadioButton rbLess2;
      private RadioButton rbNotEqual1;
      private RadioButton rbNotEqual2;

      public EditorControl(DateFilter owner, IWindowsFormsEditorService service, object initialValue)
      {
        this.owner = owner;
        this.service = service;
        editResult = initialValue;
        InitializeComponent();
        if (!String.IsNullOrEmpty(owner._datePattern))
        {
          dpDate1.CustomFormat = owner._datePattern;
          dpDate2.CustomFormat = owner._datePattern;
        }
        // Each condition group lives in its own container (the control itself and panel1), so the
        // two radio groups are mutually exclusive only within themselves.
        switch (owner._condition1)
        {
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
        switch (owner._condition2)
        {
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
        // It is called explicitly because setting cbAnd.Checked raises CheckedChanged only when
        // the value changes. For example, when _date2Enabled is false, the event would not fire,
        // and the second group would be left enabled.
        UpdateDate2();
      }

      #region EditResult

      public object EditResult
      {
        get { return editResult; }
      }

      #endregion

      #region Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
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
        var button1 = new Button();
        var btnOk = new Button();
        var panel1 = new Panel();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // button1
        // 
        button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        button1.Location = new Point(131, 1);
        button1.BackgroundImage = Cysavan.Net.Resources.icon_delete;
        button1.BackgroundImageLayout = ImageLayout.Center;
        button1.Name = BabelEncrypt.DecryptString("",63484);
        button1.Size = new Size(24, 23);
        button1.TabIndex = 7;
        button1.UseVisualStyleBackColor = true;
        button1.Click += btnCancel_Click;
        // 
        // btnOk
        // 
        btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnOk.BackgroundImage = Cysavan.Net.Resources.document_ok;
        btnOk.BackgroundImageLayout = ImageLayout.Center;
        btnOk.Location = new Point(105, 1);
        btnOk.Name = BabelEncrypt.DecryptString("",61852);
        btnOk.Size = new Size(24, 23);
        btnOk.TabIndex = 8;
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += btnOk_Click;
        btnOk.KeyDown += OnKeyDown;
        // 
        // rbGreater1
        // 
        rbGreater1.AutoSize = true;
        rbGreater1.Location = new Point(3, 1);
        rbGreater1.Name = BabelEncrypt.DecryptString("",58411);
        rbGreater1.Size = new Size(31, 17);
        rbGreater1.TabIndex = 0;
        rbGreater1.TabStop = true;
        rbGreater1.Text = BabelEncrypt.DecryptString("",60715);
        rbGreater1.UseVisualStyleBackColor = true;
        rbGreater1.KeyDown += OnKeyDown;
        // 
        // rbLess1
        // 
        rbLess1.AutoSize = true;
        rbLess1.Location = new Point(3, 15);
        rbLess1.Name = BabelEncrypt.DecryptString("",63659);
        rbLess1.Size = new Size(31, 17);
        rbLess1.TabIndex = 2;
        rbLess1.TabStop = true;
        rbLess1.Text = BabelEncrypt.DecryptString("",59880);
        rbLess1.UseVisualStyleBackColor = true;
        rbLess1.KeyDown += OnKeyDown;
        // 
        // rbEqual1
        // 
        rbEqual1.AutoSize = true;
        rbEqual1.Location = new Point(3, 29);
        rbEqual1.Name = BabelEncrypt.DecryptString("",62244);
        rbEqual1.Size = new Size(37, 17);
        rbEqual1.TabIndex = 4;
        rbEqual1.TabStop = true;
        rbEqual1.Text = BabelEncrypt.DecryptString("",61105);
        rbEqual1.UseVisualStyleBackColor = true;
        rbEqual1.KeyDown += OnKeyDown;
        // 
        // rbNotEqual1
        // 
        rbNotEqual1.AutoSize = true;
        rbNotEqual1.Location = new Point(3, 43);
        rbNotEqual1.Name = BabelEncrypt.DecryptString("",59961);
        rbNotEqual1.Size = new Size(34, 17);
        rbNotEqual1.TabIndex = 9;
        rbNotEqual1.TabStop = true;
        rbNotEqual1.Text = BabelEncrypt.DecryptString("",59489);
        rbNotEqual1.UseVisualStyleBackColor = true;
        rbNotEqual1.KeyDown += OnKeyDown;
        // 
        // cbAnd
        // 
        cbAnd.AutoSize = true;
        cbAnd.Location = new Point(17, 66);
        cbAnd.Name = BabelEncrypt.DecryptString("",57874);
        cbAnd.Size = new Size(45, 17);
        cbAnd.TabIndex = 10;
        cbAnd.Text = BabelEncrypt.DecryptString("",62245);
        cbAnd.UseVisualStyleBackColor = true;
        cbAnd.CheckedChanged += cbAnd_CheckedChanged;
        cbAnd.KeyDown += OnKeyDown;
        // 
        // dpDate1
        // 
        dpDate1.CustomFormat = BabelEncrypt.DecryptString("",58314);
        dpDate1.Format = DateTimePickerFormat.Custom;
        dpDate1.Location = new Point(47, 30);
        dpDate1.Name = BabelEncrypt.DecryptString("",60377);
        dpDate1.Size = new Size(103, 20);
        dpDate1.TabIndex = 11;
        dpDate1.KeyDown += OnKeyDown;
        // 
        // dpDate2
        // 
        dpDate2.CustomFormat = BabelEncrypt.DecryptString("",58314);
        dpDate2.Format = DateTimePickerFormat.Custom;
        dpDate2.Location = new Point(48, 30);
        dpDate2.Name = BabelEncrypt.DecryptString("",60178);
        dpDate2.Size = new Size(103, 20);
        dpDate2.TabIndex = 16;
        dpDate2.KeyDown += OnKeyDown;
        // 
        // rbNotEqual2
        // 
        rbNotEqual2.AutoSize = true;
        rbNotEqual2.Location = new Point(3, 43);
        rbNotEqual2.Name = BabelEncrypt.DecryptString("",60281);
        rbNotEqual2.Size = new Size(34, 17);
        rbNotEqual2.TabIndex = 15;
        rbNotEqual2.TabStop = true;
        rbNotEqual2.Text = BabelEncrypt.DecryptString("",59489);
        rbNotEqual2.UseVisualStyleBackColor = true;
        rbNotEqual2.KeyDown += OnKeyDown;
        // 
        // rbEqual2
        // 
        rbEqual2.AutoSize = true;
        rbEqual2.Location = new Point(3, 29);
        rbEqual2.Name = BabelEncrypt.DecryptString("",58352);
        rbEqual2.Size = new Size(37, 17);
        rbEqual2.TabIndex = 14;
        rbEqual2.TabStop = true;
        rbEqual2.Text = BabelEncrypt.DecryptString("",61105);
        rbEqual2.UseVisualStyleBackColor = true;
        rbEqual2.KeyDown += OnKeyDown;
        // 
        // rbLess2
        // 
        rbLess2.AutoSize = true;
        rbLess2.Location = new Point(3, 15);
        rbLess2.Name = BabelEncrypt.DecryptString("",59146);
        rbLess2.Size = new Size(31, 17);
        rbLess2.TabIndex = 13;
        rbLess2.TabStop = true;
        rbLess2.Text = BabelEncrypt.DecryptString("",59880);
        rbLess2.UseVisualStyleBackColor = true;
        rbLess2.KeyDown += OnKeyDown;
        // 
        // rbGreater2
        // 
        rbGreater2.AutoSize = true;
        rbGreater2.Location = new Point(3, 1);
        rbGreater2.Name = BabelEncrypt.DecryptString("",60395);
        rbGreater2.Size = new Size(31, 17);
        rbGreater2.TabIndex = 12;
        rbGreater2.TabStop = true;
        rbGreater2.Text = BabelEncrypt.DecryptString("",60715);
        rbGreater2.UseVisualStyleBackColor = true;
        rbGreater2.KeyDown += OnKeyDown;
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
        panel1.Name = BabelEncrypt.DecryptString("",59618);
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
        Controls.Add(button1);
        Controls.Add(rbEqual1);
        Controls.Add(rbLess1);
        Controls.Add(rbGreater1);
        Name = BabelEncrypt.DecryptString("",63334);
        Size = new Size(156, 144);
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
      }

      #endregion

      /// <summary>
      /// Escape closes without touching the owner, and Return runs the same validation and commit
      /// as the OK button.
      /// </summary>
      private void OnKeyDown(object sender, KeyEventArgs e)
      {
        switch (e.KeyCode)
        {
          case Keys.Escape:
            service.CloseDropDown();
            break;
          case Keys.Return:
            btnOk_Click(this, EventArgs.Empty);
            break;
        }
      }

      /// <summary>
      /// Resets the owner to its defaults, so IsFiltered then keeps every row. The edit result ends
      /// as null.
      /// </summary>
      private void btnCancel_Click(object sender, EventArgs e)
      {
        owner._condition1 = Condition.None;
        owner._condition2 = Condition.None;
        owner._date1 = DateTime.Now;
        owner._date2 = DateTime.Now;
        owner._date2Enabled = false;
        editResult = owner;
        editResult = null;
        service.CloseDropDown();
      }

      private void btnOk_Click(object sender, EventArgs e)
      {
        // Within a group, at most one radio button is checked, so the order of the checks only
        // sets which one is tested first.
        Condition condition1 = Condition.None;
        if (rbEqual1.Checked)
        {
          condition1 = Condition.Equal;
        }
        else if (rbNotEqual1.Checked)
        {
          condition1 = Condition.NotEqual;
        }
        else if (rbGreater1.Checked)
        {
          condition1 = Condition.Greater;
        }
        else if (rbLess1.Checked)
        {
          condition1 = Condition.Less;
        }
        Condition condition2 = Condition.None;
        if (rbEqual2.Checked)
        {
          condition2 = Condition.Equal;
        }
        else if (rbNotEqual2.Checked)
        {
          condition2 = Condition.NotEqual;
        }
        else if (rbGreater2.Checked)
        {
          condition2 = Condition.Greater;
        }
        else if (rbLess2.Checked)
        {
          condition2 = Condition.Less;
        }
        // The first condition is always required, and the second only when cbAnd is checked. On
        // failure, the missing group turns red, and the drop-down stays open because CloseDropDown
        // is not reached.
        if (condition1 == Condition.None || (cbAnd.Checked && condition2 == Condition.None))
        {
          rbEqual1.ForeColor = Object.Equals(Condition.None, condition1) ? Color.Red : SystemColors.WindowText;
          rbNotEqual1.ForeColor = Object.Equals(Condition.None, condition1) ? Color.Red : SystemColors.WindowText;
          rbGreater1.ForeColor = Object.Equals(Condition.None, condition1) ? Color.Red : SystemColors.WindowText;
          rbLess1.ForeColor = Object.Equals(Condition.None, condition1) ? Color.Red : SystemColors.WindowText;
          rbEqual2.ForeColor = cbAnd.Checked && Object.Equals(Condition.None, condition2) ? Color.Red : SystemColors.WindowText;
          rbNotEqual2.ForeColor = cbAnd.Checked && Object.Equals(Condition.None, condition2) ? Color.Red : SystemColors.WindowText;
          rbGreater2.ForeColor = cbAnd.Checked && Object.Equals(Condition.None, condition2) ? Color.Red : SystemColors.WindowText;
          rbLess2.ForeColor = cbAnd.Checked && Object.Equals(Condition.None, condition2) ? Color.Red : SystemColors.WindowText;
          return;
        }
        // A second condition or date is stored even when cbAnd is unchecked, and _date2Enabled
        // keeps it from being used.
        owner._condition1 = condition1;
        owner._condition2 = condition2;
        owner._date1 = dpDate1.Value;
        owner._date2 = dpDate2.Value;
        owner._date2Enabled = cbAnd.Checked;
        // Returning the filter instance makes EditValue assign this filter as the property's
        // value.
        editResult = owner;
        service.CloseDropDown();
      }

      /// <summary>
      /// Enables the second condition's controls only while cbAnd is checked.
      /// </summary>
      private void UpdateDate2()
      {
        rbEqual2.Enabled = cbAnd.Checked;
        rbGreater2.Enabled = cbAnd.Checked;
        rbLess2.Enabled = cbAnd.Checked;
        rbNotEqual2.Enabled = cbAnd.Checked;
        dpDate2.Enabled = cbAnd.Checked;
      }

      private void cbAnd_CheckedChanged(object sender, EventArgs e)
      {
        UpdateDate2();
      }
    }
  }
}
