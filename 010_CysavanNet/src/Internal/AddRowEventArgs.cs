/*
 * Event data carrying one RowItem, supplied at construction and exposed read-only afterwards.
 */
namespace Cysavan.Net.Internal
{
  using System;

  sealed class AddRowEventArgs : EventArgs
  {
    private readonly RowItem rowItem;
    public AddRowEventArgs(RowItem rowItem)
    {
      this.rowItem = rowItem;
    }
    public RowItem RowItem
    {
      get { return rowItem; }
    }
  }
}
