/*
 * Owns one PropertyContainer of Header values, created with the object and handed out, still
 * mutable, through ChildrenHeaders.
 */
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal class PropertyRows {
  private readonly PropertyContainer<Header> childrenHeaders = new PropertyContainer<Header>();

  public PropertyRows() {
  }

  public PropertyContainer<Header> ChildrenHeaders {
    get { return childrenHeaders; }
  }
}
}
