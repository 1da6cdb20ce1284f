using System;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Base class that any kind of format attribute must inherits.
    /// </summary>
    public abstract class FormatBaseAttribute : Attribute
    {
        /// <summary>
        /// Gets the instance associated with this attribute
        /// </summary>
        public abstract IFormat Format { get; }
    }
}
