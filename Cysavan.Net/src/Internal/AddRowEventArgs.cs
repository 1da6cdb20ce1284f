/*
 * Event data carrying one RowItem, fixed by the constructor and read through RowItem.
 */
namespace Cysavan.Net.Internal {
	using System;

	internal sealed class AddRowEventArgs : System.EventArgs {
		readonly private RowItem rowItem;
		public AddRowEventArgs(RowItem rowItem) {
			this.rowItem = rowItem;
		}

		public RowItem RowItem {
			get {
				return this.rowItem;
			}
		}

	}
}
