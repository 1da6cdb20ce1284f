using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Selects the column panel appearance of the grid's theme, or the preferences' one when the
	/// grid has no theme renderer.
	/// </summary>
	internal class ColumnPanelAppearanceSelector : AppearanceSelector
	{
		private readonly Grid.Impl _grid;

		public ColumnPanelAppearanceSelector(Grid.Impl grid)
		{
			this._grid = grid;
		}

		protected internal override Appearance InternalAppearance
		{
			get
			{
				var r = _grid.Theme == null || _grid.Theme.Renderers == null ? null : _grid.Theme.Renderers.GridRenderer;
				return r == null ? Preferences.Grid.ColumnPanelAppearance : r.Appearance.ColumnNormal;
			}
		}
	}
}
