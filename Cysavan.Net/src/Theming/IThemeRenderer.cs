namespace Cysavan.Net.Theming
{
	/// <summary>
	/// Offers the renderers of all controls of the framework for one theme.
	/// </summary>
	public interface IThemeRenderer
	{
		/// <summary>
		/// Gets the renderer of the grid.
		/// </summary>
		IGridRenderer GridRenderer { get; }

		/// <summary>
		/// Gets the renderer of the round button.
		/// </summary>
		IRoundButtonRenderer RoundButtonRenderer { get; }

		/// <summary>
		/// Creates a new <see cref="IThemeRenderer"/> that is a copy of the current instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		IThemeRenderer Clone();
	}
}
