namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies the direction of a gradient.
    /// </summary>
    public enum GradientDirection
    {
        /// <summary>
        /// From top to bottom.
        /// </summary>
        Vertical,
        /// <summary>
        /// From left to right.
        /// </summary>
        ToRight
    }
}
