using System;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Internal
{
	internal static class Helper
	{
		/// <summary>
		/// The width taken left of the cells of a row at a level: one expansion button per level,
		/// the row's own included, so level -1 gets none. The row selector is not included. No
		/// indent is kept while the expansion buttons are disabled.
		/// </summary>
		public static double HierarchicalIndent(GridControl grid, int level)
		{
			if (grid == null || !grid.SettingsExpansionButtonEnabled)
			{
				return 0;
			}

			return grid.SettingsExpansionButtonWidth * Math.Max(0, level + 1);
		}
	}
}
