/*
 * Two appearance selectors, one for the grid's group panel and one for its group rows. Each reads
 * the grid's theme on every access. When the theme and its renderer set give a grid renderer, that
 * renderer's GroupPanel or GroupRow appearance is used; otherwise the matching default from
 * Preferences.Grid is used. Because nothing is cached, a theme change takes effect on the next
 * read.
 */
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
        internal class GroupPanelAppearanceSelector: AppearanceSelector {
                
                private readonly Grid.Impl _grid;
                
                public GroupPanelAppearanceSelector(Grid.Impl grid) {
                        this._grid = grid;
                }

                protected internal override Appearance InternalAppearance {
                        get {
                                // A missing theme or a missing renderer set both lead to the
                                // Preferences default.
                                var r = _grid.Theme == null || _grid.Theme.Renderers == null ? null : _grid.Theme.Renderers.GridRenderer;
                                return r == null ? Preferences.Grid.GroupPanelAppearance : r.Appearance.GroupPanel;
                        }
                }
        }
        
        internal class GroupRowAppearanceSelector: AppearanceSelector {
                
                private readonly Grid.Impl _grid;
                
                public GroupRowAppearanceSelector(Grid.Impl grid) {
                        this._grid = grid;
                }

                protected internal override Appearance InternalAppearance {
                        get {
                                var r = _grid.Theme == null || _grid.Theme.Renderers == null ? null : _grid.Theme.Renderers.GridRenderer;
                                return r == null ? Preferences.Grid.GroupRowAppearance : r.Appearance.GroupRow;
                        }
                }
        }
}
