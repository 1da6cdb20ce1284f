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
        Disabled,
        /// <summary>
        /// The mouse pointer is over the element; the same as Hover.
        /// </summary>
        Hot = Hover,
        /// <summary>
        /// The mouse pointer is over the element; the same as Hover.
        /// </summary>
        Highlighted = Hover,
        /// <summary>
        /// The element is pressed; the same as Active.
        /// </summary>
        Pressed = Active
    }
}
