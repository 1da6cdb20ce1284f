using System;
using System.ComponentModel;
using Cysavan.Net.Internal;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a menu item associated with a grid column in a configurator.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolStripGridColumn : ToolStripMenuItem
	{   
		readonly Column _column;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripGridColumn"/> class.		
		/// </summary>
		/// <param name="column">Grid column.</param>
		public ToolStripGridColumn(Column column)
			: base(column.Name)
		{
			this._column = column;
			this.Checked = column.Visible;
			this.CheckOnClick = true;
		}

		/// <summary>
		/// Gets the associated column.
		/// </summary>
		public Column Column 
		{
			get { return this._column; }
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			this._column.Visible = this.Checked;
		}
	}
}
