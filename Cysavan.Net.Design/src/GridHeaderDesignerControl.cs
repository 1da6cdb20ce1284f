/*
 * Lets a user edit a Grid's headers and their columns. The Component setter copies each header of
 * the given grid into a HeaderInfo row in the left list. A single selected row becomes _header,
 * which fills the column list and both property grids. Adding, removing or dragging columns
 * rebuilds that header's column list from the column rows in their order. HeaderCollection returns
 * the edited copies in row order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
  [ToolboxItem(false)]
  internal partial class GridHeaderDesignerControl: UserControl
  {
    #region class HeaderInfo

    /// <summary>
    /// Wraps one header for the left list. It keeps a display name, a counter for new column names
    /// and the last focused column index, so that selecting the header again restores that focus.
    /// </summary>
    internal class HeaderInfo: INotifyPropertyChanged
    {
      private readonly Header _header;
      private string _name;
      private int _count = 1;
      /// <summary>
      /// Visible index in the column list, written by OnGridColumns_FocusedRowChanged and read back
      /// by UpdateColumns. The default 0 focuses the first column the first time the header is
      /// shown.
      /// </summary>
      private int _selectedColumn;

      /// <summary>
      /// Used by OnAddHeaderClick: a new header starts with no columns.
      /// </summary>
      public HeaderInfo()
      {
        _header = new Header();
      }

      public HeaderInfo(Header header)
      {
        // The grid's header is copied through its SerializationState, so edits land on this copy
        // until HeaderCollection hands it back. Resizing and Configurable, which that state does not
        // carry, are read from the grid's header.
        _header = new Header();
        _header.SerializationState = header.SerializationState;
        // Each column copied here, and each column that OnAddColumn creates, gets _allowIdChangies
        // set.
        foreach (Column column in _header)
          column._allowIdChangies = true;
        ColumnPanelHeight = _header.ColumnPanelHeight;
        GroupPanelHeight = _header.GroupPanelHeight;
        ScrollType = _header.ScrollType;
        Visible = _header.Visible;
        Resizing = header.CanResizeColumns;
        EnableGrouping = _header.GroupingEnabled;
        // Any stretch mode other than All reads as false here, so the setter turns it into None on
        // load.
        StretchColumns = Equals(_header.StretchMode, ColumnStretchMode.All);
        Configurable = header.Configurable;
      }

      public string Name
      {
        get { return _name; }
        set
        {
          _name = value;
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs("Name"));
        }
      }

      public Header Header
      {
        get { return _header; }
      }

      /// <summary>
      /// No range check here; UpdateColumns ignores an index outside the current column rows.
      /// </summary>
      public int SelectedColumn
      {
        get { return _selectedColumn; }
        set { _selectedColumn = value; }
      }

      /// <summary>
      /// Tries "Column N" with a counter that only grows, comparing each candidate with every
      /// column Id. Example: _count is 1 and "Column 1" and "Column 2" exist, so it returns "Column
      /// 3" and leaves _count at 4. Numbers skipped this way are not tried again, and the loop
      /// stops after 10000 retries.
      /// </summary>
      public string BuildColumnName()
      {
        string name = "Column " + (_count++);
        for (int i = 0; i < 10000; i++)
        {
          bool nameUsed = false;
          foreach (Column column in _header)
          {
            nameUsed = Equals(column.Id, name);
            if (nameUsed)
              break;
          }
          if (!nameUsed)
            break;
          name = "Column " + (_count++);
        }
        return name;
      }

      #region Header properties

      /// <summary>
      /// These properties forward straight to the wrapped header, so a write changes the copy at
      /// once.
      /// </summary>
      public int ColumnPanelHeight
      {
        get { return _header.ColumnPanelHeight; }
        set { _header.ColumnPanelHeight = value; }
      }

      public int GroupPanelHeight
      {
        get { return _header.GroupPanelHeight; }
        set { _header.GroupPanelHeight = value; }
      }

      public ColumnScrollType ScrollType
      {
        get { return _header.ScrollType; }
        set { _header.ScrollType = value; }
      }

      public bool Visible
      {
        get { return _header.Visible; }
        set { _header.Visible = value; }
      }

      public bool Resizing
      {
        get { return _header.CanResizeColumns; }
        set { _header.CanResizeColumns = value; }
      }

      public bool EnableGrouping
      {
        get { return _header.GroupingEnabled; }
        set { _header.GroupingEnabled = value; }
      }

      public bool StretchColumns
      {
        // Only All reads as true. Writing false sets None, replacing any other
        // mode.
        get { return _header.StretchMode == ColumnStretchMode.All; }
        set { _header.StretchMode = value ? ColumnStretchMode.All : ColumnStretchMode.None; }
      }

      public bool Configurable
      {
        get { return _header.Configurable; }
        set { _header.Configurable = value; }
      }

      #endregion


      #region INotifyPropertyChanged Members

      /// <summary>
      /// Only the Name setter raises this event; the header property setters do not.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      #endregion
    }

    #endregion

    /// <summary>
    /// Both the header list and the column list are created as this type.
    /// </summary>
    private class DesignGrid: Internal.Licensing.LicensedGrid
    {
    }

    private Grid _grid;
    /// <summary>
    /// HeaderInfo of the one selected header row, or null. UpdateColumns sets it, and every column
    /// edit targets it.
    /// </summary>
    private HeaderInfo _header;

    public GridHeaderDesignerControl()
    {
      InitializeComponent();
      btnHeaderAdd.Image = Resources.icon_add;
      btnHeaderRemove.Image = Resources.icon_delete;
      btnColumnAdd.Image = Resources.icon_add;
      btnColumnRemove.Image = Resources.icon_delete;
      _gridHeaders.Selection.MultipleEnabled = false;
      _gridHeaders.Selection.LassoSelectionEnabled = false;
      // Each list gets one hidden header with a single stretched "Name" column.
      _gridHeaders.Headers.Add(new Header());
      _gridHeaders.Headers[0].Add(new Column("Name"));
      _gridHeaders.Headers[0].Visible = false;
      _gridHeaders.Headers[0].CanResizeColumns = false;
      _gridHeaders.Headers[0]["Name"].Width = 100;
      _gridHeaders.Headers[0].StretchMode = ColumnStretchMode.All;
      _gridHeaders.Highlighting.Enabled = false;

      _gridColumns.Selection.MultipleEnabled = true;
      _gridColumns.Selection.LassoSelectionEnabled = false;
      _gridColumns.Headers.Add(new Header());
      _gridColumns.Headers[0].Add(new Column("Name"));
      _gridColumns.Headers[0].Visible = false;
      _gridColumns.Headers[0].CanResizeColumns = false;
      _gridColumns.Headers[0]["Name"].Width = 100;
      _gridColumns.Headers[0].StretchMode = ColumnStretchMode.All;
      _gridColumns.Highlighting.Enabled = false;
      _gridColumns.Selection.Sorted = true;
      // For a column whose Id differs from its Name, the Name cell shows the Id when the Name is
      // empty, and otherwise the Id with the Name in quotes. Example: Id "Column 3" with Name
      // "Price" is drawn as Column 3, "Price".
      _gridColumns.PaintCell += (sender, e) =>
                                {
                                  if (e.Cell.Column != null && "Name".Equals(e.Cell.Column.Id))
                                  {
                                    Column info = e.Cell.Row.DataObject as Column;
                                    if (info != null && !Equals(info.Id, info.Name))
                                      e.Text = String.IsNullOrEmpty(info.Name)
                                                ? info.Id
                                                : String.Format("{0}, \"{1}\"", info.Id, info.Name);
                                  }
                                };
      // Nothing is selected yet, so _header stays null and the column area and header property
      // grid start disabled.
      UpdateColumns();
      UpdateHeaderSerrings();
    }


    /// <summary>
    /// A null value leaves the header list empty. Otherwise the first header row is selected and
    /// focused.
    /// </summary>
    public Grid Component
    {
      get { return _grid; }
      set
      {
        _grid = value;
        _gridHeaders.Rows.Clear();
        if (value != null)
          foreach (Header header in value.Headers)
            _gridHeaders.Rows.Add(new HeaderInfo(header));
        UpdateHeaderNames();
        if (_gridHeaders.Rows.Count > 0)
        {
          _gridHeaders.Rows[0].Selected = true;
          _gridHeaders.Rows[0].Focused = true;
        }
      }
    }

    /// <summary>
    /// Builds a new list on each read, in header-row order, and skips rows whose data is not a
    /// HeaderInfo. It returns the copies, not the grid's own headers.
    /// </summary>
    public IEnumerable<Header> HeaderCollection
    {
      get
      {
        List<Header> headers = new List<Header>();
        foreach (Row row in _gridHeaders.Rows)
        {
          HeaderInfo info = row.DataObject as HeaderInfo;
          if (info != null)
            headers.Add(info.Header);
        }
        return headers;
      }
    }

    #region Header grid

    /// <summary>
    /// Appends an empty header as the last level and makes it the only selected row.
    /// </summary>
    private void OnAddHeaderClick(object sender, EventArgs e)
    {
      Row row = _gridHeaders.Rows.Add(new HeaderInfo());
      _gridHeaders.Selection.Clear();
      row.Selected = true;
      row.Focused = true;
      UpdateHeaderNames();
      _gridHeaders.Select();
    }

    /// <summary>
    /// After removal, selects the row now at the same index, or the last row if none is there.
    /// Example: removing index 2 of 3 leaves 2 rows, so min(1, 2) selects index 1. Removing the
    /// only row gives -1, so nothing is selected. The refresh calls run even when nothing was
    /// removed.
    /// </summary>
    private void OnRemoveHeaderClick(object sender, EventArgs e)
    {
      if (_gridHeaders.Selection.Count > 0)
      {
        int index = _gridHeaders.Selection[0].VisibleIndex;
        _gridHeaders.Selection[0].Remove();
        index = Math.Min(_gridHeaders.Rows.Count - 1, index);
        if (index >= 0)
        {
          _gridHeaders.Rows[index].Selected = true;
          _gridHeaders.Rows[index].Focused = true;
        }
        UpdateHeaderNames();
      }
      UpdateColumns();
      UpdateHeaderSerrings();
      _gridHeaders.Select();
    }

    /// <summary>
    /// Labels come from row position, so adding or removing a header renumbers the rows. Example:
    /// after removing level 1 of 3, the former level 2 shows "Header, level 1".
    /// </summary>
    private void UpdateHeaderNames()
    {
      for (int i = 0; i < _gridHeaders.Rows.Count; i++)
        _gridHeaders.Rows[i]["Name"].Value = "Header, level " + i;
    }

    private void OnHeadersSelectionChanged(object sender, GridRowEventArgs e)
    {
      UpdateColumns();
      UpdateHeaderSerrings();
    }

    /// <summary>
    /// Delete takes the same path as the remove button.
    /// </summary>
    private void OnGridHeaderKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
        OnRemoveHeaderClick(sender, EventArgs.Empty);
    }

    #endregion

    #region Header property grid

    /// <summary>
    /// Shows the wrapped Header object itself, not the HeaderInfo. It reads _header, so it must run
    /// after UpdateColumns.
    /// </summary>
    private void UpdateHeaderSerrings()
    {
      _propertyHeader.SelectedObject = _header != null ? _header.Header : null;
      _propertyHeader.Enabled = _header != null;
    }

    #endregion

    #region Column grid

    /// <summary>
    /// Takes a header only when exactly one row is selected. Column rows are rebuilt only when that
    /// header changes, so reselecting the same header keeps the current rows and selection. The
    /// saved SelectedColumn is restored only if it falls within the rebuilt rows.
    /// </summary>
    private void UpdateColumns()
    {
      _propertyColumn.SelectedObject = null;
      HeaderInfo info = _gridHeaders.Selection.Count == 1 ? _gridHeaders.Selection[0].DataObject as HeaderInfo : null;
      if (!ReferenceEquals(info, _header))
      {
        _header = info;
        _gridColumns.Rows.Clear();
        if (_header != null)
        {
          foreach (Column column in _header.Header)
            _gridColumns.Rows.Add(column);
          if (_header.SelectedColumn >= 0 && _header.SelectedColumn < _gridColumns.Rows.Count)
          {
            _gridColumns.Selection.Clear();
            _gridColumns.Rows[_header.SelectedColumn].Selected = true;
            _gridColumns.Rows[_header.SelectedColumn].Focused = true;
          }
        }
      }
      _splitContainerColumns.Enabled = _header != null;
    }

    /// <summary>
    /// The new column goes at the end of both the header and the column list, and is then made the
    /// only selection. The column list takes focus even when no header is selected.
    /// </summary>
    private void OnAddColumn(object sender, EventArgs e)
    {
      if (_header != null)
      {
        Column column = new Column(_header.BuildColumnName());
        column._allowIdChangies = true;
        _header.Header.Add(column);
        Row row = _gridColumns.Rows.Add(column);
        _gridColumns.Selection.Clear();
        row.Selected = true;
        row.Focused = true;
      }
      _gridColumns.Select();
    }


    private void OnRemoveColumnClick(object sender, EventArgs e)
    {
      if (_header != null && _gridColumns.Selection.Count > 0)
      {
        int index = _gridColumns.Selection[0].VisibleIndex;
        // Copies the selection first, because removing rows changes the selection while it is
        // being walked.
        foreach (Row row in new List<Row>(_gridColumns.Selection))
          row.Remove();
        index = Math.Min(_gridColumns.Rows.Count - 1, index);
        if (index >= 0)
        {
          _gridColumns.Rows[index].Selected = true;
          _gridColumns.Rows[index].Focused = true;
        }
        // The column rows decide the header's content and order, so the header is cleared and
        // refilled from the remaining rows.
        _header.Header.Clear();
        foreach (Row row in _gridColumns.Rows)
          _header.Header.Add((Column)row.DataObject);
      }
      _gridColumns.Select();
    }

    /// <summary>
    /// After the grid performs the move, the header's columns are rebuilt in row order. Example:
    /// dragging "Column 3" above "Column 1" gives the order Column 3, Column 1, Column 2.
    /// </summary>
    private void OnGridColumnsDropContent(object sender, DragDropContentEventArgs e)
    {
      e.DoMove();
      e.Handled = true;
      if (_header != null)
      {
        _header.Header.Clear();
        foreach (Row row in _gridColumns.Rows)
          _header.Header.Add((Column)row.DataObject);
      }
    }

    private void OnGridColumns_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
        OnRemoveColumnClick(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Shows the focused column in the column property grid and records its index, so that
    /// UpdateColumns can restore it when this header is selected again.
    /// </summary>
    private void OnGridColumns_FocusedRowChanged(object sender, FocusedRowEventArgs e)
    {
      Row row = _gridColumns.FocusedRow;
      _propertyColumn.SelectedObject = row != null ? row.DataObject : null;
      if (row != null && _header != null)
        _header.SelectedColumn = row.VisibleIndex;
    }

    #endregion

  }
}
