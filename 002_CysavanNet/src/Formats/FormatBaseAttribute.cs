namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Represents tge class for customizable Format attribute.
    /// </summary>
    public abstract class FormatBaseAttribute : System.Attribute
    {

        #region Abstract members
        /// <summary>
        /// Overridden by derived classes. Returns Format object.
        /// </summary>
        public abstract IFormat Format { get; }
        #endregion

    }


}
