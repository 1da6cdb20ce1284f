/*
 * Offers a drop-down list of a grid column's distinct texts plus "(All)", and turns the pick into
 * a filter object that keeps only rows whose cell equals the value behind that text. EditValue
 * collects texts through PopulateRecursively and shows them in a ListBox. The chosen text is
 * remembered in _selectedText, which is also what the XML attribute "text" stores. A text loaded
 * by ReadXml becomes the preselected item at the next EditValue call.
 */
namespace Cysavan.Net.Filters
{
  using System;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Windows.Forms.Design;
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using Cysavan.Net.Ui;
  using System.Xml.Schema;

  [Serializable, XmlRoot("ValueEqualityDropdownFilter")]
  public class ValueEqualityDropdownFilter : UITypeEditor, IXmlSerializable
  {
    #region Private members
    private Column _column;
    private string _selectedText;
    private string _deserializedText;
    private Size? _size;
    #endregion

    #region Class Filter
    /// <summary>
    /// Rows at or below the header's level whose cell value differs from _value are hidden, while
    /// rows above that level or without a cell stay visible. FilterUpdated does nothing because
    /// both fields are readonly.
    /// </summary>
    private class Filter : IFilter
    {
      private readonly Column _column;
      private readonly object _value;

      public Filter(Column column, object value)
      {
        _column = column;
        _value = value;
      }

      #region IFilter implementation
      public bool IsFiltered(Row row)
      {
        if (_column != null && _column.Header != null && row.Level >= _column.Header.Level)
        {
          Cell cell = row[_column.Id];
          if (cell != null)
          {
            return ! Equals(cell.Value, _value);
          }
        }
        return false;
      }

      public event EventHandler<EventArgs> FilterUpdated
      {
        add
        {
        }
        remove
        {
        }
      }
      #endregion
    }
    #endregion

    #region Construction
    public ValueEqualityDropdownFilter()
    {
    }
    #endregion

    #region Overridden members
    /// <summary>
    /// Returns a new Filter when the chosen text is among the texts just collected, else null. That
    /// includes choosing "(All)", a text that has left the grid, or a missing service or grid.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      Dictionary<string, object> dico = new Dictionary<string, object>();

      if (value is Column)
      {
        _column = (Column) value;
      }

      IWindowsFormsEditorService service = provider.GetService(
        typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service != null)
      {
        Header header = _column != null ? _column.Header : null;
        Grid grid = header != null ? header.Grid : null;
        if (grid != null)
        {
          foreach (Row row in grid.Nodes)
          {
            this.PopulateRecursively(header.Level, row, dico);
          }

          // The loaded text is used once as the preselection, then dropped so later calls follow
          // the user's pick.
          if (_deserializedText != null)
          {
            _selectedText = _deserializedText;
            _deserializedText = null;
          }

          using (ListBox lb = new ListBox())
          {
            string[] s = new string[dico.Keys.Count];
            dico.Keys.CopyTo(s, 0);
            
            List<string> list = new List<string>(s);
            list.Sort(delegate(string x, string y)
            {
              return string.CompareOrdinal(x, y);
            });

            lb.Items.AddRange(list.ToArray());
            lb.Items.Insert(0, "(All)");
            // If the remembered text is no longer listed, the selection falls back to "(All)" at
            // index 0.
            lb.SelectedItem = _selectedText;
            if (lb.SelectedItem == null)
            {
              lb.SelectedIndex = 0;
            }

            // Hooked after the initial selection so setting it does not close the drop-down at
            // once; any later pick closes it.
            lb.SelectedIndexChanged += delegate
            {
              if (lb.SelectedIndex >= 0)
              {
                if (lb.SelectedIndex > 0)
                {
                  _selectedText = lb.SelectedItem as string;
                }
                else
                {
                  _selectedText = null;
                }
                service.CloseDropDown();
              }
            };
            
            if (this._size != null)
            {
              lb.Size = _size.Value;
            }
            else
            {
              lb.Width = _column.Width;
            }

            service.DropDownControl(lb);
            this._size = lb.Size;
          }
        }
      }

      object newvalue;
      if (_column != null && ! string.IsNullOrEmpty(_selectedText) &&
        dico.TryGetValue(_selectedText, out newvalue))
      {
        return new Filter(_column, newvalue);
      }
      return null;
    }

    private void PopulateRecursively(int level, Row row, IDictionary<string, object> dico)
    {
      if (row.IsGroup)
      {
        foreach (Row r in row.Children)
        {
          this.PopulateRecursively(level, r, dico);
        }
      }
      else if (row.Level == level && dico != null)
      {
        Cell cell = row[_column.Id];
        if (cell != null)
        {
          string s = cell.Text;
          s = s != null ? s.Trim() : null;
          // Keyed by trimmed text, and the first row wins: if two values are both shown as "A",
          // the filter matches only the first one's value.
          if (! string.IsNullOrEmpty(s) && ! dico.ContainsKey(s))
          {
            dico.Add(s, cell.Value);
          }
        }
      }
      else if (row.Children != null)
      {
        foreach (Row r in row.Children)
        {
          this.PopulateRecursively(level, r, dico);
        }
      }
    }

    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }
    #endregion

    #region IXmlSerializable implementation
    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
      _deserializedText = reader["text"];
      if (string.IsNullOrEmpty(_deserializedText))
      {
        _deserializedText = null;
      }
      reader.Read();
    }

    /// <summary>
    /// Prefers a loaded text that has not yet been applied, so a filter that is read and saved
    /// without being opened keeps its text.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      if (_selectedText != null || _deserializedText != null)
      {
        writer.WriteAttributeString("text", _deserializedText ?? _selectedText);
      }
    }
    #endregion
  }
}
