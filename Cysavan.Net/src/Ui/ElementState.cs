namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies the state of a painted element.
    /// </summary>
    public enum ElementState
    {
        /// <summary>
        /// The element is in its normal state.
        /// </summary>
        Normal,
        /// <summary>
        /// The mouse pointer is over the element.
        /// </summary>
        Hover,
        /// <summary>
        /// The element is pressed.
        /// </summary>
        Active,
        /// <summary>
        /// The element is disabled.
        /// </summary>
        Disabled
    }
}
