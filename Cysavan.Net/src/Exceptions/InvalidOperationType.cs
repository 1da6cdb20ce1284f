/*
 * Internal invalid-operation kinds; its single member has the implicit value zero.
 */
namespace Cysavan.Net.Exceptions
{
    internal enum InvalidOperationType
    {
        CollectionChanged,
    }
}
