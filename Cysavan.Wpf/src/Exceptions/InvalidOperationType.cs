/*
 * Invalid-operation error kinds; CollectionChanged is the only case defined, with the value 0.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum InvalidOperationType
    {
        CollectionChanged
    }
}
