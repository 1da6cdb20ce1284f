using System;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Utils
{
    /// <summary>
    /// A row filter that asks a delegate whether each row is filtered (hidden).
    /// </summary>
    public sealed class Filter : IFilter
    {
        public delegate bool FilterMethodDelegate(Row row);

        private readonly FilterMethodDelegate _method;

        public Filter(FilterMethodDelegate method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            _method = method;
        }

        public bool IsFiltered(Row row)
        {
            return _method(row);
        }
    }
}
