using System;
using System.ComponentModel;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a menu item that shows the header configurator form.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolStripGridHeaderConfigurator : ToolStripMenuItem
	{   
		readonly Header _header;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripGridHeaderConfigurator"/> class.		
		/// </summary>
		/// <param name="header">Header control.</param>
		public ToolStripGridHeaderConfigurator(Header header)
			: base("Configure Header...")
		{
			this._header = header;
			this.Image = Resources.icon_gears;
		}

		/// <summary>
		/// Gets the associated header.
		/// </summary>
		public Header Header 
		{
			get { return this._header; }
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			ColumnConfiguratorForm.ShowConfigurator(this._header);
		}
	}
}
