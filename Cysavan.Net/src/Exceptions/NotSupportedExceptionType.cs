/*
 * Internal not-supported error kinds; values follow declaration order from zero.
 */
namespace Cysavan.Net.Exceptions
{
    internal enum NotSupportedExceptionType
    {
        CanNotSubscribeInEventHandler,
        AccessorNotSupportId,
        AccessorNotSupportIndexId,
        ReadOnlyAccessor,
        CollectionOfIList,
    }
}
