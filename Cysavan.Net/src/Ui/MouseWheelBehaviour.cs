namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies what the mouse wheel does in the grid.
    /// </summary>
    public enum MouseWheelBehaviour
    {
        /// <summary>
        /// The mouse wheel does nothing.
        /// </summary>
        None,
        /// <summary>
        /// The mouse wheel scrolls the rows.
        /// </summary>
        Scroll,
        /// <summary>
        /// The mouse wheel moves the focus.
        /// </summary>
        MoveFocus,
        /// <summary>
        /// The mouse wheel moves the focus and the selection.
        /// </summary>
        MoveFocusAndSelection
    }
}
