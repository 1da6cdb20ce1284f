using System;
using System.ComponentModel;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a menu item that clears all sorting.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolStripGridRemoveSort : ToolStripMenuItem
	{   
		readonly Header _header;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripGridRemoveSort"/> class.		
		/// </summary>
		/// <param name="header">Header control.</param>
		public ToolStripGridRemoveSort(Header header)
			: base("Remove Sorting")
		{
			this._header = header;
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			_header.SortedColumns.Clear();
		}

		/// <summary>
		/// Gets the associated header.
		/// </summary>
		public Header Header 
		{
			get { return this._header; }
		}
	}
}
