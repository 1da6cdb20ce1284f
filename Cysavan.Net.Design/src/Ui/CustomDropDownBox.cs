/*
 * An owner-drawn drop-down list that shows Pair entries, each holding a data object and display
 * text. The Collection setter refills Items from the given list, and SelectedObject maps between
 * the selected Pair and its Data. SelectedObjectChanged is raised for selection changes made by
 * the user but not for changes made through SelectedObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
  [ToolboxItem(false)]
  [DefaultEvent("SelectedObjectChanged")]
  internal class CustomDropDownBox : ComboBox
  {
    private IList<Pair> _collection;
    private bool _changing;

    public CustomDropDownBox()
    {
      this.DrawMode = DrawMode.OwnerDrawFixed;

      this.DropDownStyle = ComboBoxStyle.DropDownList;

      this.FlatStyle = FlatStyle.Popup;

      this.FormattingEnabled = true;
    }

    /// <summary>
    /// Fills the item background first, even for index -1 (the edit area with nothing selected),
    /// then draws the item's ToString text within the item bounds, or "(null)" for a null item.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      using (Brush brush = new SolidBrush(e.BackColor))
      {
        e.Graphics.FillRectangle(brush, e.Bounds);
      }

      int i = e.Index;

      if (i < 0 || i >= this.Items.Count)
      {
        return;
      }

      object item = this.Items[i];

      string text = item == null ? "(null)" : item.ToString();

      using (Brush brush = new SolidBrush(e.ForeColor))
      {
        e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<Pair> Collection
    {
      get
      {
        return _collection;
      }
      set
      {
        _collection = value;

        // Assigning a new list clears the existing entries first, and assigning null leaves the
        // box empty.
        this.Items.Clear();

        if (_collection != null)
        {
          foreach (Pair pair in _collection)
          {
            this.Items.Add(pair);
          }
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SelectedObject
    {
      get
      {
        var pair = this.SelectedItem as Pair;

        if (pair == null)
        {
          return null;
        }

        return pair.Data;
      }
      // Selects the first Pair whose Data equals the value, where a null value matches a Pair with
      // null Data; if nothing matches, the current selection stays as it is. The _changing flag
      // stops SelectedObjectChanged from firing while this index change is made.
      set
      {
        for (int i = 0; i < this.Items.Count; i++)
        {
          var pair = this.Items[i] as Pair;

          if (pair != null && Equals(pair.Data, value))
          {
            _changing = true;

            this.SelectedIndex = i;

            _changing = false;

            return;
          }
        }
      }
    }

    public event EventHandler<EventArgs> SelectedObjectChanged;

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);

      if (!_changing && SelectedObjectChanged != null)
      {
        SelectedObjectChanged(this, EventArgs.Empty);
      }
    }

    public class Pair
    {
      private readonly object _data;
      private readonly string _text;

      public Pair(object data, string text)
      {
        _data = data;

        _text = text;
      }

      public object Data
      {
        get
        {
          return _data;
        }
      }

      public string Text
      {
        get
        {
          return _text;
        }
      }

      public override string ToString()
      {
        return _text;
      }
    }
  }
}
