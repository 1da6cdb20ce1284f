using System;

namespace Cysavan.Net.Ui
{
	/// <summary>Represents an argument for common events that invoke for a <see cref="Column">Column</see> object.</summary>
	public sealed class GridColumnEventArgs : EventArgs
	{
		private readonly Column _column;
		private readonly Grid _grid;

		public GridColumnEventArgs(Grid grid, Column column)
		{
			_grid = grid;
			_column = column;
		}

		/// <summary>Indicates <see cref="Grid">Grid</see> that fired the event.</summary>
		public Grid Grid { get { return _grid; } }
		/// <summary>Indicates <see cref="Column">Column</see> instance for which event was called.</summary>
		public Column Column { get { return _column; } }

	}
}
