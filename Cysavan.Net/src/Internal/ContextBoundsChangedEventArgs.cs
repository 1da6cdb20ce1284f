/*
 * Event data pairing a RowCollection with a Rectangle of bounds, both fixed by the constructor and
 * exposed through read-only properties.
 */
namespace Cysavan.Net.Internal {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Cysavan.Net.Ui;

	internal class ContextBoundsChangedEventArgs : EventArgs {
		readonly private Rectangle bounds;
		readonly private RowCollection rowCollection;

		public ContextBoundsChangedEventArgs(RowCollection rowCollection, Rectangle bounds) {
			this.rowCollection = rowCollection;
			this.bounds = bounds;
		}

		public RowCollection RowCollection {
			get {
				return this.rowCollection;
			}
		}

		public Rectangle Bounds {
			get {
				return this.bounds;
			}
		}

	}
}
