/*
 * Declares an empty internal class with no members or behaviour.
 */
using Cysavan.Net.Ui;

namespace Cysavan.Net.Filters
{
    internal class TopBottomFilter
    {
    }
}
