using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Gives access to the scroll positions of the grid.
    /// </summary>
    public interface IScrollManager
    {
        /// <summary>
        /// Gets or sets the horizontal scroll position.
        /// </summary>
        int HorizontalPosition { get; set; }

        /// <summary>
        /// Gets or sets the vertical scroll position (the index of the first visible row).
        /// </summary>
        int VerticalPosition { get; set; }

        /// <summary>
        /// Gets the largest vertical scroll position.
        /// </summary>
        int VerticalMaxRange { get; }

        /// <summary>
        /// Occurs when the horizontal scroll position changes.
        /// </summary>
        event EventHandler<ScrollChangeEventArgs> HorizontalScrollChanged;

        /// <summary>
        /// Occurs when the vertical scroll position changes.
        /// </summary>
        event EventHandler<ScrollChangeEventArgs> VerticalScrollChanged;
    }
}
