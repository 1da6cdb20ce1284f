using System;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// Specifies that the property describes the identifier of a data object field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class FieldAttribute : Attribute
    {
        private readonly string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldAttribute"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public FieldAttribute(string id)
        {
            // The value is stored as given, so a null identifier is not rejected here.
            this.id = id;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Id
        {
            get { return id; }
        }
    }
}
