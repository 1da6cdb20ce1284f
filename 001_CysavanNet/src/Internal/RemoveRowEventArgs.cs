/*
 * Event data that carries an index, a count, one Node and a list of Nodes exactly as passed to the
 * constructor, with read-only accessors; nothing is validated, and the list reference is stored as
 * given.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Net.Internal {
	internal sealed class RemoveRowEventArgs : EventArgs {
		
		private readonly int count;
		private readonly int index;
		private readonly Node node;
		private readonly IList<Node> nodes;
		
		public RemoveRowEventArgs(int index, int count, Node node, IList<Node> nodes) {
			this.index = index;
			this.count = count;
			this.node = node;
			this.nodes = nodes;
		}
		
		public int Index {
			get { return this.index; }
		}
		
		public int Count {
			get { return this.count; }
		}
		
		public Node Node {
			get { return this.node; }
		}
		
		public IList<Node> Nodes {
			get { return this.nodes; }
		}
	}
}
