using System;
using System.ComponentModel;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a menu item that enables the group box panel.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolStripGridGroupBoxPanel : ToolStripMenuItem
	{   
		readonly Header _header;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripGridGroupBoxPanel"/> class.		
		/// </summary>
		/// <param name="header">Header control.</param>
		public ToolStripGridGroupBoxPanel(Header header)
			: base("Show Group By Box")
		{
			this._header = header;
			this.Checked = header.GroupingEnabled && header.GroupPanelHeight > 0;
			this.CheckOnClick = true;		
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			
			if (_header.GroupingEnabled)
				_header.GroupPanelHeight = Checked ? Math.Max(_header.GroupPanelHeight, Preferences.Grid.GroupPanelHeight) : 0;	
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
