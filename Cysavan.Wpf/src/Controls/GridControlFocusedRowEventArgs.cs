using System;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The argument type of the grid's focused-row handler field (GridControl.cs); no event of the
    /// grid raises it.
    /// </summary>
    public sealed class GridControlFocusedRowEventArgs : EventArgs
    {
    }
}
