/*
 * Lets a user pick, in a drop-down of check boxes, which distinct texts of a grid column stay
 * visible, and the same object then acts as the filter. EditValue walks the column's rows through
 * PopulateRecursively into two maps: cell value to trimmed text, and text to a ValueInfo holding a
 * check state and raw value. It hands those same map instances to the nested EditorControl, whose
 * edits write straight back into them. IsFiltered reads the maps, so it hides nothing until
 * EditValue has run. Checked entries round-trip through XML, and on load they wait in
 * _deserializedStrings until the next EditValue call.
 */
namespace Cysavan.Net.Filters
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Globalization;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using System.Xml.Schema;
  using System.Xml.Serialization;

  using Cysavan.Net.Editors;
  using Cysavan.Net.Ui;

  [Serializable, XmlRoot("ValueEqualityCheckBoxFilter")]
  public class ValueEqualityCheckBoxFilter : UITypeEditor, IXmlSerializable, IFilter
  {
    #region Private members
    /// <summary>
    /// Set from the Column passed to EditValue and kept afterwards; IsFiltered and
    /// PopulateRecursively read cells through its Id.
    /// </summary>
    private Column _column;
    /// <summary>
    /// Last size of the drop-down, reused at the next opening so a user resize is kept.
    /// </summary>
    private Size? _size;

    /// <summary>
    /// Cell value to trimmed display text; only the first row with a given value adds an entry.
    /// </summary>
    private Dictionary<object, string> _values;
    /// <summary>
    /// Display text to check state; several values shown with equal text share one entry here.
    /// </summary>
    private Dictionary<string, ValueInfo> _stringValues;
    /// <summary>
    /// Item strings read by ReadXml, held until EditValue can match them against live values and
    /// then cleared.
    /// </summary>
    private List<string> _deserializedStrings;

    /// <summary>
    /// Raised by the nested EditorControl through UpdateFilter, which as a nested class can reach
    /// this private field.
    /// </summary>
    private event EventHandler<EventArgs> filterUpdated;
    #endregion

    #region Construction
    public ValueEqualityCheckBoxFilter()
    {
    }
    #endregion

    #region Overridden members
    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }
    #endregion

    #region IFilter implementation
    /// <summary>
    /// Hides a row only when its cell value maps to a text whose box is unchecked. With no column
    /// or no collected values nothing is hidden. A row lacking a cell for the column is hidden,
    /// while a null value or a value that was never collected is kept. Example: value 7 shown as
    /// "7" with "7" unchecked gives true.
    /// </summary>
    public bool IsFiltered(Row row)
    {
      if (_column != null && _values != null && _values.Count > 0)
      {
        Cell cell = row[_column.Id];
        if (cell != null)
        {
          object value = cell.Value;
          if (value != null)
          {
            string s;
            if (_values.TryGetValue(value, out s))
            {
              ValueInfo info;
              if (_stringValues.TryGetValue(s, out info))
              {
                return !info.IsChecked;
              }
            }
          }
          return false;
        }
        return true;
      }
      return false;
    }

    public event EventHandler<EventArgs> FilterUpdated
    {
      add
      {
        this.filterUpdated += value;
      }
      remove
      {
        this.filterUpdated -= value;
      }
    }
    #endregion

    #region UITypeEditor implementation
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// Rebuilds both maps from the grid on every call, so values added since the last call appear.
    /// Returns this at once when saved item strings are pending, otherwise the EditorControl's
    /// Filter after the drop-down closes; without an editor service or grid it returns null.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IFilter result = null;
      if (value is Column)
      {
        _column = (Column) value;
      }

      IWindowsFormsEditorService service = 
        provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service != null)
      {
        Header header = _column != null ? _column.Header : null;
        Grid grid = (header != null) ? header.Grid : null;
        if (grid != null)
        {
          Dictionary<object, string> values = new Dictionary<object, string>();
          Dictionary<string, ValueInfo> strings = new Dictionary<string, ValueInfo>();
          foreach (Row row in grid.Nodes)
          {
            // Passes header.Level so only rows at the column's own level give values, while group
            // rows are walked through.
            this.PopulateRecursively(header.Level, row, values, strings);
          }

          // The new maps replace the old ones only after collection, because PopulateRecursively
          // reads the old ones to carry check states over.
          this._values = values;
          this._stringValues = strings;

          // After ReadXml the saved strings decide the check states, and the drop-down is skipped
          // for this call.
          if (_deserializedStrings != null)
          {
            foreach (KeyValuePair<string, ValueInfo> item in _stringValues)
            {
              bool value2 = false;
              // Same "<#value#>" shape that WriteXml emits, formatted with the invariant culture
              // so numbers match across locales; raw value 12 gives "<#12#>".
              string s = string.Format(CultureInfo.InvariantCulture, "<#{0}#>", item.Value.RawValue);
              foreach (string text in _deserializedStrings)
              {
                if (Equals(s, text))
                {
                  value2 = true;
                  break;
                }
              }

              // Entries not named in the saved list end up unchecked, so their rows are hidden.
              item.Value.IsChecked = value2;
            }

            // Cleared so the next EditValue call opens the drop-down normally.
            _deserializedStrings = null;
            return this;
          }

          // The control gets the same map instances as the fields, so changes made in it alter
          // this filter's state directly.
          using (EditorControl ec = new EditorControl(this, service, this._values, strings))
          {
            if (this._size != null)
            {
              ec.Size = _size.Value;
            }
            else
            {
              // First opening is at least 165 wide: a 100-wide column gives 165, a 200-wide one
              // gives 200.
              ec.Width = Math.Max(165, _column.Width);
            }

            if (grid.Theme != null)
            {
              ec.Grid.Theme = grid.Theme;
            }

            // Blocks until the drop-down closes; the size is read afterwards to keep any user
            // resize.
            service.DropDownControl(ec);
            _size = ec.Size;

            result = ec.Filter;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Walks the row tree: group rows recurse into their children, rows at the target level
    /// contribute their cell, and other rows recurse into their children when they have any.
    /// </summary>
    private void PopulateRecursively(int level, Row row, IDictionary<object, string> objectValues, IDictionary<string, ValueInfo> stringValues)
    {
      if (row.IsGroup)
      {
        foreach (Row r in row.Children)
        {
          this.PopulateRecursively(level, r, objectValues, stringValues);
        }
      }
      else if (row.Level == level && objectValues != null)
      {
        Cell cell = row[_column.Id];
        if (cell != null)
        {
          object value = cell.Value;
          // Values already collected are skipped, so for each value the first row's text wins.
          if (value != null && ! objectValues.ContainsKey(value))
          {
            string s = cell.Text;
            s = s != null ? s.Trim() : null;
            // Blank or whitespace-only texts are left out, so such values get no check box and
            // IsFiltered keeps their rows.
            if (! string.IsNullOrEmpty(s))
            {
              // checked by default
              bool status = true;

              // content was modified?
              string s2;
              ValueInfo info;
              // Looks in the maps from the previous EditValue call so a known value keeps its
              // earlier check state, while new values start checked.
              if (_values != null && _values.TryGetValue(value, out s2) &&
                _stringValues != null && _stringValues.TryGetValue(s2, out info))
              {
                status = info.IsChecked;
              }

              // assign and continue
              info = new ValueInfo(status, value);
              objectValues.Add(value, s);
              // values shown with the same text share one entry
              stringValues[s] = info;
            }
          }
        }
      }
      else if (row.Children != null)
      {
        foreach (Row r in row.Children)
        {
          this.PopulateRecursively(level, r, objectValues, stringValues);
        }
      }
    }
    #endregion

    #region IXmlSerializable implementation
    public XmlSchema GetSchema()
    {
      return null;
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"),
     SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public void ReadXml(System.Xml.XmlReader reader)
    {
      // Cleared first so an empty element leaves no stale strings behind.
      _deserializedStrings = null;

      reader.MoveToContent();
      bool isEmpty = reader.IsEmptyElement;
      reader.ReadStartElement();

      if (! isEmpty)
      {
        this._deserializedStrings = new List<string>();
        // Reads consecutive Item elements until the wrapper's end tag; ReadElementString consumes
        // each one in turn.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
          _deserializedStrings.Add(reader.ReadElementString("Item"));
        }
        reader.ReadEndElement();
      }
    }

    /// <summary>
    /// Writes one Item per checked entry. Before any EditValue call the maps are null, so strings
    /// loaded by ReadXml are written back unchanged and a loaded filter survives a save.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      if (_stringValues != null)
      {
        foreach (KeyValuePair<string, ValueInfo> item in _stringValues)
        {
          if (item.Value.IsChecked && item.Value != null)
          {
            writer.WriteStartElement("Item");
            writer.WriteValue(string.Format(CultureInfo.InvariantCulture, "<#{0}#>", item.Value.RawValue));
            writer.WriteEndElement();
          }
        }
      }
      else if (_deserializedStrings != null)
      {
        foreach (string text in _deserializedStrings)
        {
          writer.WriteElementString("Item", text);
        }
      }
    }
    #endregion

    /// <summary>
    /// Drop-down body: a two-column grid of check box and text, plus buttons to check, uncheck or
    /// flip rows and to apply or close. EditValue reads its Filter after the drop-down returns.
    /// </summary>
    private class EditorControl : UserControl
    {
      #region Constants
      private const string columnCheckBox = "cb";
      private const string columnName = "name";
      #endregion

      #region Private members
      private readonly IDictionary<object, string> dico;
      private readonly IDictionary<string, ValueInfo> _dicoStrings;
      private readonly IDictionary<object, string> dicoCopy = new Dictionary<object, string>();
      /// <summary>
      /// Snapshot taken in the constructor; Escape and the close button rebuild the live text map
      /// from it, copying each ValueInfo so the snapshot is not changed by later edits.
      /// </summary>
      private readonly IDictionary<string, ValueInfo> _dicoStringsCopy = new Dictionary<string, ValueInfo>();

      private readonly IWindowsFormsEditorService service;
      private readonly ValueEqualityCheckBoxFilter owner;
      /// <summary>
      /// While set, the grid's RowUpdated handler does nothing.
      /// </summary>
      private bool updating = false;
      private IFilter filter;
      /// <summary>
      /// Set by Escape or the close button so OnHandleDestroyed does not write the grid's boxes
      /// back over the restored state.
      /// </summary>
      private bool cancelled;

      private Button btnAdd;
      private Button btnApply;
      private Button btnClose;
      private Button btnRemove;
      private Button btnToggle;
      private Grid grid;
      private Panel panel1;
      #endregion

      public EditorControl(ValueEqualityCheckBoxFilter owner, IWindowsFormsEditorService service, IDictionary<object, string> dico, IDictionary<string, ValueInfo> dicoStrings)
      {
        this.owner = owner;
        this.dico = dico;
        foreach (KeyValuePair<object, string> item in this.dico)
        {
          this.dicoCopy.Add(item.Key, item.Value);
        }
        this._dicoStrings = dicoStrings;
        foreach (KeyValuePair<string, ValueInfo> item in dicoStrings)
        {
          // New ValueInfo objects, because the originals are the ones the grid edits will change.
          _dicoStringsCopy.Add(item.Key, new ValueInfo(item.Value.IsChecked, item.Value.RawValue));
        }
        this.service = service;

        this.InitializeComponent();

        string[] s = new string[dicoStrings.Keys.Count];
        this._dicoStrings.Keys.CopyTo(s, 0);
        List<string> list = new List<string>(s);
        // Each text is looked up as a key of the value map. When both lookups lead to comparable
        // raw values, those decide the order; otherwise the texts are compared with
        // string.CompareTo, which uses the current culture.
        list.Sort(delegate(string x, string y)
        {
          ValueInfo ix = null;
          ValueInfo iy = null;
          string px;
          if (dico.TryGetValue(x, out px))
          {
            _dicoStrings.TryGetValue(px, out ix);
          }
          string py;
          if (dico.TryGetValue(y, out py))
          {
            _dicoStrings.TryGetValue(py, out iy);
          }

          if (ix != null && ix.RawValue is IComparable && iy != null && iy.RawValue is IComparable)
          {
            return ((IComparable) ix.RawValue).CompareTo(iy.RawValue);
          }
          else
          {
            return x.CompareTo(y);
          }
        });

        // Hidden header with a 16-wide editable check box column "cb" and a text column "name";
        // the constants columnCheckBox and columnName refer to these same columns later.
        this.grid.Headers.Add(new Header());
        this.grid.Headers[0].Add(new Column("cb", "", 16));
        this.grid.Headers[0].Add(new Column("name"));
        this.grid.Headers[0].Visible = false;
        
        this.grid.Headers[0][0].Editable = true;
        this.grid.Headers[0][0].Editor = new CheckBoxEditor();
        this.grid.Headers[0][1].Resizable = false;
        this.grid.Headers[0].StretchMode = ColumnStretchMode.All;

        this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;

        foreach (string s2 in list)
        {
          this.grid.Rows.Add(new object[] { this._dicoStrings[s2].IsChecked, s2 });
        }

        // Each row edit writes the check boxes back and raises FilterUpdated, so the grid
        // refilters while the drop-down is still open.
        this.grid.RowUpdated += delegate(object sender, GridRowUpdateEventArgs e)
        {
          if (!updating)
          {
            this.UpdateDicoValues();
            this.UpdateFilter();
          }
        };
      }

      public IFilter Filter
      {
        get
        {
          return filter;
        }
      }

      /// <summary>
      /// Runs when the control is torn down after the drop-down closes; unless the edit was
      /// cancelled, the boxes are written back and FilterUpdated is raised.
      /// </summary>
      protected override void OnHandleDestroyed(EventArgs e)
      {
        if (!cancelled)
        {
          this.updating = true;
          this.UpdateDicoValues();
          this.updating = false;
          this.UpdateFilter();
        }

        base.OnHandleDestroyed(e);
      }


      private void InitializeComponent()
      {
          this.panel1 = new System.Windows.Forms.Panel();
          this.btnApply = new System.Windows.Forms.Button();
          this.btnClose = new System.Windows.Forms.Button();
          this.btnRemove = new System.Windows.Forms.Button();
          this.btnToggle = new System.Windows.Forms.Button();
          this.btnAdd = new System.Windows.Forms.Button();
          this.grid = new Cysavan.Net.Ui.Grid();
          this.panel1.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
          this.SuspendLayout();
          // 
          // panel1
          // 
          this.panel1.Controls.Add(this.btnClose);
          this.panel1.Controls.Add(this.btnApply);
          this.panel1.Controls.Add(this.btnRemove);
          this.panel1.Controls.Add(this.btnToggle);
          this.panel1.Controls.Add(this.btnAdd);
          this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
          this.panel1.Location = new System.Drawing.Point(0, 0);
          this.panel1.Name = "panel1";
          this.panel1.Size = new System.Drawing.Size(217, 31);
          this.panel1.TabIndex = 0;
          // 
          // btnApply
          // 
          this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnApply.BackgroundImage = Cysavan.Net.Resources.document_ok;
          this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
          this.btnApply.Location = new System.Drawing.Point(165, 3);
          this.btnApply.Name = "btnApply";
          this.btnApply.Size = new System.Drawing.Size(23, 23);
          this.btnApply.TabIndex = 3;
          this.btnApply.UseVisualStyleBackColor = true;
          this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
          this.btnApply.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // btnClose
          // 
          this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.btnClose.BackgroundImage = Cysavan.Net.Resources.icon_delete;
          this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
          this.btnClose.Location = new System.Drawing.Point(191, 3);
          this.btnClose.Name = "btnClose";
          this.btnClose.Size = new System.Drawing.Size(23, 23);
          this.btnClose.TabIndex = 4;
          this.btnClose.UseVisualStyleBackColor = true;
          this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
          this.btnClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // btnRemove
          // 
          this.btnRemove.BackgroundImage = Cysavan.Net.Resources.icon_filter_delete;
          this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
          this.btnRemove.Location = new System.Drawing.Point(57, 3);
          this.btnRemove.Name = "btnRemove";
          this.btnRemove.Size = new System.Drawing.Size(23, 23);
          this.btnRemove.TabIndex = 2;
          this.btnRemove.UseVisualStyleBackColor = true;
          this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
          this.btnRemove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // btnToggle
          // 
          this.btnToggle.BackgroundImage = Cysavan.Net.Resources.recycle_preferences;
          this.btnToggle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
          this.btnToggle.Location = new System.Drawing.Point(30, 3);
          this.btnToggle.Name = "btnToggle";
          this.btnToggle.Size = new System.Drawing.Size(23, 23);
          this.btnToggle.TabIndex = 1;
          this.btnToggle.UseVisualStyleBackColor = true;
          this.btnToggle.Click += new System.EventHandler(this.btnToggle_Click);
          this.btnToggle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // btnAdd
          // 
          this.btnAdd.BackgroundImage = Cysavan.Net.Resources.icon_filter_add;
          this.btnAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
          this.btnAdd.Location = new System.Drawing.Point(3, 3);
          this.btnAdd.Name = "btnAdd";
          this.btnAdd.Size = new System.Drawing.Size(23, 23);
          this.btnAdd.TabIndex = 0;
          this.btnAdd.UseVisualStyleBackColor = true;
          this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
          this.btnAdd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // grid
          // 
          this.grid.BackColor = System.Drawing.SystemColors.Window;
          this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
          this.grid.Location = new System.Drawing.Point(0, 0);
          this.grid.Name = "grid";
          this.grid.TabIndex = 0;
          this.grid.Selection.Enabled = false;
          this.grid.FocusSettings.Color = System.Drawing.Color.Transparent;
          this.grid.Highlighting.Enabled = false;
          this.grid.EditInPlace.HotFrameEnabled = false;
          this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
          // 
          // EditorControl
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this.grid);
          this.Controls.Add(this.panel1);
          this.Name = "EditorControl";
          this.Size = new System.Drawing.Size(217, 180);
          this.panel1.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
          this.ResumeLayout(false);

      }

      /// <summary>
      /// Escape restores the opening check states, and Enter just closes, leaving OnHandleDestroyed
      /// to commit the boxes.
      /// </summary>
      private void On_KeyDown(object sender, KeyEventArgs e)
      {
        switch (e.KeyCode)
        {
          case Keys.Escape:
            this.cancelled = true;
            this._dicoStrings.Clear();
            foreach (KeyValuePair<string, ValueInfo> item in this._dicoStringsCopy)
            {
              this._dicoStrings.Add(item.Key, new ValueInfo(item.Value.IsChecked, item.Value.RawValue));
            }
            // Keeps this filter when the column's impl already holds a filter, otherwise reports
            // none.
            this.filter = (this.owner._column != null && this.owner._column.impl.Filter != null) ? this.owner : null;
            this.service.CloseDropDown();
            break;
          case Keys.Enter:
            this.service.CloseDropDown();
            break;
        }
      }

      private void btnClose_Click(object sender, EventArgs e)
      {
        this.cancelled = true;
        this._dicoStrings.Clear();
        foreach (KeyValuePair<string, ValueInfo> item in this._dicoStringsCopy)
        {
          this._dicoStrings.Add(item.Key, new ValueInfo(item.Value.IsChecked, item.Value.RawValue));
        }
        // Unlike Escape, the close button always reports no filter, so EditValue returns null even
        // though the opening check states were restored.
        this.filter = null;
        this.service.CloseDropDown();
      }

      private void btnApply_Click(object sender, EventArgs e)
      {
        this.service.CloseDropDown();
      }

      private void btnToggle_Click(object sender, EventArgs e)
      {
        // Acts on the selected rows when there are any, otherwise on every row.
        foreach (Row row in (grid.Selection.Count > 0) ? (IEnumerable<Row>)grid.Selection : grid.Rows)
        {
          // Only a box that is exactly false becomes true; a true or null box becomes false.
          bool b = object.Equals(false, row[columnCheckBox].Value);
          row[columnCheckBox].Value = b;

          object obj = row[columnName].Value;
          string s;
          ValueInfo info;
          // The text is used as a key into the value map; when that lookup fails, UpdateDicoValues
          // below still copies the grid state.
          if (obj != null && dico.TryGetValue(obj, out s) &&
            _dicoStrings.TryGetValue(s, out info))
          {
            info.IsChecked = b;
          }
        }

        // Writes back and raises FilterUpdated once after the whole batch.
        this.updating = true;
        this.UpdateDicoValues();
        this.updating = false;
        this.UpdateFilter();
      }

      private void btnRemove_Click(object sender, EventArgs e)
      {
        foreach (Row row in (grid.Selection.Count > 0) ? (IEnumerable<Row>)grid.Selection : grid.Rows)
        {
          row[columnCheckBox].Value = false;
          object obj = row[columnName].Value;
          string s;
          ValueInfo info;
          if (obj != null && dico.TryGetValue(obj, out s) &&
            _dicoStrings.TryGetValue(s, out info))
          {
            info.IsChecked = false;
          }
        }

        this.updating = true;
        this.UpdateDicoValues();
        this.updating = false;
        this.UpdateFilter();
      }

      private void btnAdd_Click(object sender, EventArgs e)
      {
        foreach (Row row in (grid.Selection.Count > 0) ? (IEnumerable<Row>)grid.Selection : grid.Rows)
        {
          row[columnCheckBox].Value = true;
          object obj = row[columnName].Value;
          string s;
          ValueInfo info;
          if (obj != null && dico.TryGetValue(obj, out s) &&
            _dicoStrings.TryGetValue(s, out info))
          {
            info.IsChecked = true;
          }
        }

        this.updating = true;
        this.UpdateDicoValues();
        this.updating = false;
        this.UpdateFilter();
      }

      /// <summary>
      /// Copies each row's box into the ValueInfo for its text. The bool cast relies on every row's
      /// box holding a bool, as the constructor and buttons set it. Any non-empty value map makes
      /// the owner the filter.
      /// </summary>
      private void UpdateDicoValues()
      {
        foreach (Row row in this.grid.Rows)
        {
          string s = (string) row[columnName].Value;
          bool b = (bool) row[columnCheckBox].Value;

          if (s != null && _dicoStrings.ContainsKey(s))
          {
            _dicoStrings[s].IsChecked = b;
          }
        }

        this.filter = (dico != null && dico.Count > 0) ? owner : null;
      }

      public Grid Grid
      {
        get
        {
          return grid;
        }
      }

      /// <summary>
      /// Raises the owner's event with the owner as sender, since listeners subscribed through the
      /// owner's FilterUpdated.
      /// </summary>
      private void UpdateFilter()
      {
        EventHandler<EventArgs> handler = this.owner.filterUpdated;
        if (handler != null)
        {
          handler(this.owner, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Mutable check state plus the raw cell value last collected for a text; the raw value is what
    /// gets saved to XML.
    /// </summary>
    private class ValueInfo
    {
      private bool _isChecked;
      private object _rawValue;

      public ValueInfo(bool isChecked, object rawValue)
      {
        this._isChecked = isChecked;
        this._rawValue = rawValue;
      }

      public bool IsChecked
      {
        get
        {
          return this._isChecked;
        }
        set
        {
          this._isChecked = value;
        }
      }

      public object RawValue
      {
        get
        {
          return this._rawValue;
        }
        set
        {
          this._rawValue = value;
        }
      }

      public override string ToString()
      {
        return string.Format(
          "{0} ({1})",
          this._rawValue != null ? this._rawValue.ToString() : string.Empty,
          IsChecked);
      }
    }
  }
}
