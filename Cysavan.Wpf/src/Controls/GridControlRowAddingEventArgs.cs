using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The argument type of the grid's row-adding handler field (GridControl.cs); no event of the
    /// grid raises it.
    /// </summary>
    public sealed class GridControlRowAddingEventArgs : EventArgs
    {
    }
}
