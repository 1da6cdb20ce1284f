using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Navigation object of a <see cref="GridControl"/>, returned by
    /// <see cref="GridControl.Navigation"/>. The keyboard navigation itself runs in the grid's
    /// internal navigation, configured by <see cref="GridControlNavigationSettings"/>.
    /// </summary>
    public sealed class GridControlNavigation
    {
        internal GridControlNavigation()
        {
        }
    }
}
