using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Cysavan.Net.Design
{
  public class ColumnCollectionEditor : CollectionEditor
  {
    public ColumnCollectionEditor() : base(typeof (List<Ui.Column>))
    {
    }

    private Ui.Header.ColumnCollection columnCollection;

    private readonly List<string> issuedIds = new List<string>();

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Kept only while this edit runs, so CreateInstance can pick unused names. It is reset after
      // the dialog closes.
      issuedIds.Clear();
      columnCollection = value is Ui.Header.ColumnCollection ? (Ui.Header.ColumnCollection) value : null;
      object retval= base.EditValue(context, provider, value);
      // Context can be null when the editor runs without a descriptor context.
      if (Context != null)
      {
        Context.OnComponentChanged();
      }
      columnCollection = null;
      return retval;
    }

    protected override Type[] CreateNewItemTypes()
    {
      return new[] {typeof (Ui.Column)};
    }

    protected override object CreateInstance(Type itemType)
    {
      // Naming starts at the current count. With 3 columns the first try is "Column 3", then
      // "Column 4" if that id exists, and so on.
      int index = columnCollection != null ? columnCollection.Count : 0;

      string id = "Column " + index;

      if (columnCollection != null)
      {
        // Gives up after 1000 tries and uses the last candidate without checking it again.
        for (int i = 0; i < 1000; i++)
        {
          bool exists = issuedIds.Contains(id);
          foreach (Ui.Column column in columnCollection)
          {
            if (Equals(id, column.Id))
            {
              exists = true;
              break;
            }
          }

          if (!exists)
          {
            break;
          }

          index++;

          id = "Column " + index;
        }
      }

      issuedIds.Add(id);
      return new Ui.Column(id);
    }

    protected override object SetItems(object editValue, object[] value)
    {
      // This function is called after the user closes
      // the dialog box. It is passed the edit value (the object
      // returned by GetItems) and the array of objects created
      // by the end user. The function returns an object of the
      // appropriate type to be set as the property value.

      Ui.Header.ColumnCollection c = editValue as Ui.Header.ColumnCollection;

      if (c != null)
      {
        // Picks up the edited collection when EditValue was not given a ColumnCollection.
        if (columnCollection == null)
        {
          columnCollection = c;
        }

        // The same instance is refilled in dialog order and returned, so the property keeps its
        // reference.
        c.Clear();

        foreach (Ui.Column e in value)
        {
          c.Add(e);
        }
      }

      return c;
    }

    // Return an array of objects to initialize the editor.
    protected override object[] GetItems(object editValue)
    {
      Ui.Header.ColumnCollection c = editValue as Ui.Header.ColumnCollection;

      object[] retval = new object[0];

      if (c != null)
      {
        if (columnCollection == null)
        {
          columnCollection = c;
        }

        retval = new object[c.Count];

        int i = 0;

        foreach (Ui.Column e in (Ui.Header.ColumnCollection) c)
        {
          retval[i++] = e;
        }
      }

      return retval;
    }
  }
}
