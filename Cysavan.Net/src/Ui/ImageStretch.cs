namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies how an image is stretched to its bounds.
    /// </summary>
    public enum ImageStretch
    {
        /// <summary>
        /// The image keeps its own size.
        /// </summary>
        NotSet,
        /// <summary>
        /// The image is stretched horizontally and vertically.
        /// </summary>
        Both,
        /// <summary>
        /// The image is stretched horizontally.
        /// </summary>
        Horizontal,
        /// <summary>
        /// The image is stretched vertically.
        /// </summary>
        Vertical,
        /// <summary>
        /// The image is scaled to fit the bounds keeping its aspect ratio.
        /// </summary>
        BestFit
    }
}
