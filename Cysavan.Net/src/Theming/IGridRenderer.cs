using System.Drawing;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Theming
{
	/// <summary>
	/// Draws the themed parts of the <see cref="Grid"/>.
	/// </summary>
	public interface IGridRenderer
	{
		/// <summary>
		/// Gets the appearance of the grid in the theme.
		/// </summary>
		Grid.ThemeAppearance Appearance { get; }

		/// <summary>
		/// Draws the background of a column caption.
		/// </summary>
		/// <param name="grid">The grid that owns the column.</param>
		/// <param name="appearance">Appearance of the column caption.</param>
		/// <param name="state">State of the column caption.</param>
		/// <param name="visibleBounds">Visible bounds of the column caption.</param>
		/// <param name="virtualBounds">Bounds of the column caption as if it were not clipped.</param>
		/// <param name="graphics">The surface to draw on.</param>
		void DrawColumnBackground(Grid grid, Appearance appearance, ElementState state,
			Rectangle visibleBounds, Rectangle virtualBounds, Graphics graphics);

		/// <summary>
		/// Draws the background of a row selector.
		/// </summary>
		/// <param name="grid">The grid that owns the row.</param>
		/// <param name="appearance">Appearance of the row selector.</param>
		/// <param name="state">State of the row selector.</param>
		/// <param name="bounds">Bounds of the row selector.</param>
		/// <param name="graphics">The surface to draw on.</param>
		void DrawRowSelectorBackground(Grid grid, Appearance appearance, ElementState state,
			Rectangle bounds, Graphics graphics);

		/// <summary>
		/// Creates a new <see cref="IGridRenderer"/> that is a copy of the current instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		IGridRenderer Clone();
	}
}
