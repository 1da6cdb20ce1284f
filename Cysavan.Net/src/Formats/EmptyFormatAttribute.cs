/*
 * Attribute that gives a property the shared EmptyFormat instance, so its value renders as an
 * empty string and input is never parsed.
 */
using System;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Aplies empty format to a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class EmptyFormatAttribute : FormatBaseAttribute
    {
        public EmptyFormatAttribute()
        {}

        #region Overrides of FormatBaseAttribute

        public override IFormat Format
        {
            get { return EmptyFormat.Instance; }
        }

        #endregion
    }
}
