/*
 * Category label strings declared as const, so each use copies the literal into the calling code
 * when it is compiled rather than reading this class at run time.
 */
namespace Cysavan.Wpf.Internal
{
    static class Constants
    {
        public const string DesignWpfGridAppearanceCategory = "GridControl appearance";

        public const string DesignWpfGridSettingsCategory = "GridCotrol settings";

        public const string DesignWpfGridTemplatesCategory = "GridControl templates";

        public const string DesignWpfGridHeaderCategory = "WPF Grid header";

        public const string DesignWpfGridColumnCategory = "WPF Grid column";

        public const string DesignWpfGridBehaviourCategory = "WPF Grid behaviour";

        public const string DesignWpfGridSelectionCategory = "WPF Grid selection";
        
        /// <summary>
        /// Unlike the other labels, this one is the generic word Common and does not mention the
        /// grid.
        /// </summary>
        public const string DesignWpfGridDataCategory = "Common";
    }
}
