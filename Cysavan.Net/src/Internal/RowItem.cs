/*
 * Pairs a grid node with a row index that starts at -1.
 */
using System;

namespace Cysavan.Net.Internal {
	internal sealed class RowItem {
		internal readonly Node Node;
		internal int Index = -1;

		public RowItem(Node node) {
			Node = node;
		}
	}
}
