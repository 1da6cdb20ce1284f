/*
 * Exposes one ArrayList through IListSource and reports it as a collection of lists, so a binder
 * reads each item as its own source.
 */
using System.Collections;
using System.ComponentModel;

namespace Cysavan.Net.Demo.Examples.DataBinding.BindingToMultipleSources
{
    public class MultipleDataSources : IListSource
    {
        readonly IList _listSource = new ArrayList();

        public IList GetList()
        {
            return _listSource;
        }

        public bool ContainsListCollection
        {
            get
            {
                return true;
            }
        }
    }
}
