/*
 * Lets a grid add items to a bound IBindingList through a placeholder row. The handler puts a
 * field-less indicator node under the parent. BeginAddRow asks the list for a new item and takes
 * the node the list handler made for it; EndAddRow or CancelAddRow then finish the add through
 * ListAddNew. While an add is open the indicator is filtered out and the new node carries the
 * add-row flag, and afterwards the flag returns to the indicator. At most one add is open at a
 * time, tracked by _addingNode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl
    {
        internal sealed partial class Impl
        {
            /// <summary>
            /// Keeps an add-new row below the rows of a bound list that allows new items. Starting
            /// a new row adds an item to the list and edits its row; the add is then committed or
            /// cancelled.
            /// </summary>
            internal sealed class BindingListAddHandler : IDisposable
            {
                /// <summary>
                /// The data of the add-new row: it has no fields.
                /// </summary>
                internal sealed class DataIndicatorAccessor : IDataAccessor
                {
                    private readonly BindingListAddHandler _owner;

                    public DataIndicatorAccessor(BindingListAddHandler owner)
                    {
                        _owner = owner;
                    }

                    public IEnumerator<IDataField> GetEnumerator()
                    {
                        yield break;
                    }

                    IEnumerator IEnumerable.GetEnumerator()
                    {
                        return GetEnumerator();
                    }

                    /// <summary>
                    /// Every field lookup gives null and Count is 0, so the indicator row has no
                    /// data. Notifications are off and FieldChanged ignores subscribers, since
                    /// nothing here ever changes.
                    /// </summary>
                    public IDataField this[string id]
                    {
                        get { return null; }
                    }

                    public IDataField this[int index]
                    {
                        get { return null; }
                    }

                    public bool SupportsIdentifiers
                    {
                        get { return false; }
                    }

                    public bool SupportsNotifications
                    {
                        get { return false; }
                    }

                    public IList<IDataField> HierarchicalFields
                    {
                        get { return null; }
                    }

                    public int Count
                    {
                        get { return 0; }
                    }

                    public object DataObject
                    {
                        get { return null; }
                    }

                    public event EventHandler<FieldChangedEventArgs> FieldChanged
                    {
                        add { }
                        remove { }
                    }

                    /// <summary>
                    /// Code holding only the indicator's accessor can start an add through the
                    /// owning handler.
                    /// </summary>
                    public void BeginAddRow()
                    {
                        _owner.BeginAddRow();
                    }
                }

                private readonly GridControl _grid;
                private readonly Node.BindingListHandler _handler;
                private readonly IAddNew _addNew;
                /// <summary>
                /// The placeholder node. It is null when the parent returned no child, and then
                /// BeginAddRow does nothing.
                /// </summary>
                private readonly Node _indicator;
                /// <summary>
                /// The node of the item being added, or null while no add is open.
                /// </summary>
                private Node _addingNode;

                public BindingListAddHandler(GridControl grid, Node parent, Node.BindingListHandler handler, IBindingList list)
                {
                    _grid = grid;
                    _handler = handler;
                    _addNew = new ListAddNew(list);
                    _indicator = parent.AddChild(new DataIndicatorAccessor(this));
                    if (_indicator != null)
                    {
                        _indicator.SetAddDataRowFlag();
                    }
                }

                public void Dispose()
                {
                    // An open add is cancelled first, while the indicator is still in place,
                    // because CancelAddRow shows the indicator again.
                    CancelAddRow();
                    if (_indicator != null && _indicator.Parent != null)
                    {
                        _indicator.Parent.RemoveChild(_indicator);
                    }
                }

                /// <summary>
                /// Adds a new item to the list and starts editing the first column of its row,
                /// which stays last until the add ends; the add-new row hides meanwhile.
                /// </summary>
                public void BeginAddRow()
                {
                    // A second call while an add is open is ignored, so at most one new item is
                    // pending.
                    if (_addingNode != null || _indicator == null)
                    {
                        return;
                    }

                    _addNew.AddNew();
                    // The node is the one the list handler created last, which is the node for the
                    // item AddNew just inserted. If it gives none, _addingNode stays null and the
                    // indicator is left as it was.
                    _addingNode = _handler.LastAddedNode;
                    if (_addingNode == null)
                    {
                        return;
                    }

                    // The indicator hides while the new row carries the add-row flag; EndAddRow
                    // and CancelAddRow undo both.
                    _indicator.Filtered = true;
                    _addingNode.SetAddDataRowFlag();
                    _addingNode.EnsureVisible();

                    var row = _addingNode.Row;
                    // Editing starts only when the row is shown and its header has a visible
                    // column; otherwise the add stays open without an editor.
                    if (row.Visible && row.Header != null && row.Header.VisibleColumns.Count > 0)
                    {
                        row.Focused = true;
                        row.Header.VisibleColumns[0].Focused = true;
                        _grid.BeginEdit();
                    }
                }

                /// <summary>
                /// Takes the new item out of the list again.
                /// </summary>
                public void CancelAddRow()
                {
                    if (_addingNode != null)
                    {
                        // The index is read while the node is still held. If the item is no longer
                        // in the bound list the index is -1, and a list without ICancelAddNew then
                        // has nothing removed.
                        var index = _handler.BoundList.IndexOf(_addingNode.DataAccessor.DataObject);
                        // _addingNode is cleared before the list is touched, so a later call finds
                        // no open add.
                        _addingNode = null;
                        _addNew.CancelNew(index);
                        _indicator.Filtered = false;
                    }
                }

                /// <summary>
                /// Keeps the new item; its row takes its place among the other rows and the add-new
                /// row comes back below them.
                /// </summary>
                public void EndAddRow()
                {
                    if (_addingNode != null)
                    {
                        var node = _addingNode;
                        _addingNode = null;
                        _addNew.EndNew(_handler.BoundList.IndexOf(node.DataAccessor.DataObject));
                        // The flags move back only while the node is still in the tree; the
                        // indicator is shown again either way.
                        if (node.Parent != null)
                        {
                            node.DropAddDataRowFlag();
                            _indicator.SetAddDataRowFlag();
                        }
                        _indicator.Filtered = false;
                    }
                }

                /// <summary>
                /// Adds to a binding list and commits or cancels through it, or removes the item
                /// when the list cannot cancel an add.
                /// </summary>
                private sealed class ListAddNew : IAddNew
                {
                    private readonly IBindingList _list;

                    public ListAddNew(IBindingList list)
                    {
                        _list = list;
                    }

                    public void AddNew()
                    {
                        _list.AddNew();
                    }

                    /// <summary>
                    /// ICancelAddNew is the standard interface for lists that keep track of a
                    /// pending new item, as BindingList&lt;T&gt; does.
                    /// </summary>
                    public bool SupportCancelNew
                    {
                        get { return _list is ICancelAddNew; }
                    }

                    /// <summary>
                    /// Example: a plain IBindingList whose new item sits at index 4 loses it
                    /// through RemoveAt(4); with index -1 nothing is removed.
                    /// </summary>
                    public void CancelNew(int itemIndex)
                    {
                        if (SupportCancelNew)
                            ((ICancelAddNew)_list).CancelNew(itemIndex);
                        else if (itemIndex >= 0)
                            _list.RemoveAt(itemIndex);
                    }

                    /// <summary>
                    /// A list without ICancelAddNew needs no commit: the item AddNew inserted
                    /// simply stays.
                    /// </summary>
                    public void EndNew(int itemIndex)
                    {
                        if (SupportCancelNew)
                            ((ICancelAddNew)_list).EndNew(itemIndex);
                    }
                }
            }
        }
    }
}
