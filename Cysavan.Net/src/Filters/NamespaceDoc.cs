namespace Cysavan.Net.Filters
{
  /// <summary>
  /// <strong>Cysavan.Net.Filters</strong> are classes with types extended from both 
  /// <see cref="Cysavan.Net.Ui.IFilter">Cysavan.Net.Ui.IFilter</see> 
  /// and <see cref="System.Drawing.Design.UITypeEditor">
  /// System.Drawing.Design.UITypeEditor</see>. 
  /// This provides support for both designer button showing up in Properties value window 
  /// and for filter functionality in <see cref="Cysavan.Net.Ui.Grid">Cysavan.Net.Ui.Grid</see> control.
  /// </summary>
  class NamespaceDoc
  {
  }
}
