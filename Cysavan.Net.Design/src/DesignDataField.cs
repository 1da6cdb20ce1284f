/*
 * Supplies a design-time IDataField for one column id. Index and Readonly are looked up in the
 * accessor's current row header on every read, most other members return fixed placeholder values,
 * and Value returns a "row,column" position string rather than real data.
 */
using Cysavan.Net.Data;
using Cysavan.Net.Ui;


namespace Cysavan.Net.Design
{
  internal class DesignDataField : IDataField
  {
    private readonly Grid grid;
    private readonly string id;
    private readonly DesignDataAccessor accessor;

    public DesignDataField(DesignDataAccessor accessor, Grid grid, string id)
    {
      this.accessor = accessor;
      this.grid = grid;
      this.id = id;
    }

    public string Id
    {
      get { return id; }
    }

    /// <summary>
    /// Returns -1 when the row has no header or the header has no column with this id; otherwise it
    /// returns that column's position. It is read fresh on each call, so header changes show at
    /// once.
    /// </summary>
    public int Index
    {
      get
      {
        Header header = accessor.Row.Header;

        Column column = header == null ? null : header[id];

        if (column == null)
        {
          return -1;
        }

        return column.Index;
      }
    }

    public string DisplayName
    {
      get { return string.Empty; }
    }

    public string Description
    {
      get { return string.Empty; }
    }

    public Formats.IFormat Format
    {
      get { return null; }
    }

    public bool Browsable
    {
      get { return true; }
    }

    public bool Bindable
    {
      get { return true; }
    }

    /// <summary>
    /// A field whose column is missing counts as read-only, so only columns that are present and
    /// marked Editable can be edited.
    /// </summary>
    public bool Readonly
    {
      get
      {
        Header header = accessor.Row.Header;

        Column column = header == null ? null : header[id];

        return column == null || !column.Editable;
      }
    }

    public System.Drawing.Design.UITypeEditor Editor
    {
      get { return null; }
    }

    public System.Type FieldType
    {
      get { return typeof(object); }
    }

    public IDataAccessor DataAccessor
    {
      get { return accessor; }
    }

    /// <summary>
    /// For visible row 2 and column index 3 the value is "2,3", and a missing column gives "2,-1".
    /// The setter ignores anything assigned to it.
    /// </summary>
    public object Value
    {
      get { return string.Format("{0},{1}", accessor.Row.VisibleIndex, Index); }
      set { }
    }

    public bool IsComposite
    {
      get { return false; }
    }

    public bool IsHierarchical
    {
      get { return false; }
    }

    public void NotifyUpdate()
    {
      
    }
  }
}
