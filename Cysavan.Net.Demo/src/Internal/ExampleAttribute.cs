using System;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// Attribute for binding examples and routing. The demo application builds its structure
    /// automatically by detecting this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ExampleAttribute : Attribute
    {
        /// <summary>
        /// At most one per class and not inherited, so a subclass of an example is not listed
        /// unless it carries its own attribute.
        /// </summary>
        private readonly string name;
        private readonly string group;
        private readonly string contentDoc;

        public ExampleAttribute(string name, string group, string contentDoc)
        {
            this.name = name;
            this.group = group;
            this.contentDoc = contentDoc;
        }

        /// <summary>
        /// Leaves ContentDoc null.
        /// </summary>
        public ExampleAttribute(string name, string group)
            : this(name, group, null)
        {
        }

        /// <summary>
        /// Returns a name of this example
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns a group of this example
        /// </summary>
        public string Group
        {
            get { return group; }
        }
        
        /// <summary>
        /// Returns document path
        /// </summary>
        public string ContentDoc
        {
            get { return contentDoc; }
        }
    }
}
