/*
 * Carries the grid, the cell, the UITypeEditor proposed for it and an editable flag; a handler may
 * replace the editor or change the flag, while the grid and cell stay fixed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
	public sealed class GridCellEditableEventArgs : EventArgs
	{
		private readonly Cell _cell;
		private readonly Grid _grid;
		private bool _editable;
		private UITypeEditor _editor;

		internal GridCellEditableEventArgs(Grid grid, Cell cell, UITypeEditor editor, bool editable)
		{
			_grid = grid;
			_cell = cell;
			_editor = editor;
			_editable = editable;
		}

		public Grid Grid { get { return _grid; } }

		public Cell Cell { get { return _cell; } }

		public UITypeEditor Editor { get { return _editor; } set { _editor = value; } }

		public bool Editable { get { return _editable; } set { _editable = value; } }
	}
}
