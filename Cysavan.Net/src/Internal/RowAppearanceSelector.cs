/*
 * Chooses the even or odd row appearance each time it is read. It takes it from the grid theme's
 * GridRenderer when the theme, its Renderers and that renderer all exist, and otherwise from the
 * Preferences.Grid defaults.
 */
using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal class RowAppearanceSelector : AppearanceSelector {
  private readonly Boolean _even;
  private readonly Ui.Grid.Impl _grid;

  public RowAppearanceSelector(Ui.Grid.Impl grid, Boolean even) {
    this._grid = grid;
    this._even = even;
  }

  protected internal override Appearance InternalAppearance
  {
    get
    {
      var renderer = _grid.Theme != null && _grid.Theme.Renderers != null ? _grid.Theme.Renderers.GridRenderer : null;
      if (_even)
      {
        if (renderer == null) return Preferences.Grid.EvenRowsAppearance;
        return renderer.Appearance.EvenRow;
      } else {
        if (renderer == null) return Preferences.Grid.OddRowsAppearance;
        return renderer.Appearance.OddRow;
      }
    }
  }
}
}
