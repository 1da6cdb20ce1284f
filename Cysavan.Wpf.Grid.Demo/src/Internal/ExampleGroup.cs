using System.Collections.Generic;

namespace Cysavan.Wpf.Grid.Demo.Internal
{
    /// <summary>
    /// An class that shows a example item in the examples treeview.
    /// </summary>
    public class ExampleGroup
    {
        private readonly string _name;
        /// <summary>
        /// Created once and never replaced; an empty list means a group with no examples, not a
        /// missing one.
        /// </summary>
        private readonly List<Example> _examples = new List<Example>();

        /// <summary>
        /// Constructs a new instance of the <see cref="ExampleGroup"/> class.
        /// </summary>
        /// <param name="name">The name of the catergorie.</param>
        public ExampleGroup(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Gets the name of the catergorie.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>Gets the examples that are stores within the group.</summary>
        /// <returns>The examples.</returns>
        public List<Example> Examples
        {
            // The list is returned by reference, so callers fill the group by adding to it
            // directly; there is no setter and it is never null.
            get { return _examples; }
        }
    }
}
