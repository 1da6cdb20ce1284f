namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies when the expansion buttons of rows are shown.
    /// </summary>
    public enum ExpansionButtonBehaviour
    {
        /// <summary>
        /// The button is shown only for rows that have children.
        /// </summary>
        HideWhenNoChildren,
        /// <summary>
        /// The button is always shown.
        /// </summary>
        ShowAlways,
        /// <summary>
        /// The button is shown when the mouse pointer is over the row.
        /// </summary>
        ShowHover,
        /// <summary>
        /// The button is never shown.
        /// </summary>
        HideAlways
    }
}
