/*
 * Not-supported error kinds, implicitly numbered 0 to 4 in declaration order.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum NotSupportedExceptionType
    {
        CanNotSubscribeInEventHandler,
        AccessorNotSupportId,
        AccessorNotSupportIndexId,
        ReadOnlyAccessor,
        CollectionOfIList,
    }
}
