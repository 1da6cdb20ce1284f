using System;
using System.Collections;
using System.Collections.Generic;

namespace Cysavan.Net.Internal {
/// <summary>
/// Removal arguments
/// </summary>
internal sealed class RemoveRowEventArgs : EventArgs {
  private readonly Int32 count;
  private readonly Int32 index;
  private readonly Node node;
  private readonly IList<Node> nodes;

  public RemoveRowEventArgs(Int32 index, Int32 count, Node node, IList<Node> nodes) {
    this.index = index;
    this.count = count;
    this.node = node;
    this.nodes = nodes;
  }

  /// <summary>
  /// Index of removal
  /// </summary>
  public Int32 Index {
    get { return index; }
  }

  /// <summary>
  /// How many nodes
  /// </summary>
  public Int32 Count {
    get { return count; }
  }

  /// <summary>
  /// Parent node
  /// </summary>
  public Node Node {
    get { return node; }
  }

  /// <summary>
  /// Nodes;
  /// </summary>
  public IList<Node> Nodes {
    get { return nodes; }
  }
}
}
