using System;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// Pane for the fixed columns at the left of a row; they do not scroll. Under Stretch it shows
	/// every column, and the scrollable pane shows none.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class RowFixedPane : RowBaseCellPaneControl
	{
		public RowFixedPane(RowControl rowControl)
			: base(rowControl)
		{ }

		protected override IScrollInfo ScrollInfo
		{
			get { return null; }
		}

		protected override int StartColumnIndex
		{
			get { return 0; }
		}

		protected override int EndColumnIndex
		{
			get
			{
				var n = RowControl.Node;
				if (n == null) return 0;

				var h = n.Header;
				if (h == null) return 0;

				if (h.ScrollType == ColumnScrollType.Stretch) return h.VisibleColumns.Count;

				return Math.Min(h.FixedColumns.Count, h.VisibleColumns.Count);
			}
		}
	}
}
