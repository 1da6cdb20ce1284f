using System;

namespace Cysavan.Net.Ui
{
	/// <summary>Represents an <see cref="Cell">Cell</see> object that is current invoking</summary>
	public sealed class GridCellEventArgs : EventArgs
	{
		private readonly Cell _cell;
		private readonly Grid _grid;

		public GridCellEventArgs(Grid grid, Cell cell)
		{
			_grid = grid;
			_cell = cell;
		}

		/// <summary>Indicates <see cref="Grid">Grid</see> that fired the event.</summary>
		public Grid Grid { get { return _grid; } }

		/// <summary>Indicates <see cref="Cell">Cell</see> instance for which event was called. The value cannot be null.</summary>
		public Cell Cell { get { return _cell; } }
	}
}
