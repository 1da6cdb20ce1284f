using System.Collections;
using System.ComponentModel;

namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding
{
    /// <summary>
    /// Allows a single gird to display more than one list.
    /// </summary>
    public class MultipleDataSources : IListSource
    {
        /// <summary>
        /// Collection of lists.
        /// </summary>
        private readonly IList _sources;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleDataSources"/> class.
        /// </summary>
        /// <param name="sources">Source lists.</param>
        public MultipleDataSources(IList[] sources)
        {
            // The array is stored as given, not copied, so changes made to it later through the
            // caller's reference show up in GetList.
            _sources = sources;
        }

        #region IListSource Members

        /// <summary>
        /// Returns collection of lists.
        /// </summary>
        /// <returns>Collection of lists.</returns>
        public IList GetList()
        {
            // Returns the array of lists, not a single list. Because ContainsListCollection is
            // true, binding code treats each element as a separate list.
            return _sources;
        }

        /// <summary>
        /// Always returns 'True'.
        /// </summary>
        public bool ContainsListCollection => true;

        #endregion IListSource Members
    }
}
