/*
 * Internal argument-error kinds, numbered implicitly from zero in declaration order.
 */
namespace Cysavan.Net.Exceptions
{
    internal enum ArgumentExceptionType
    {
        HeaderHasAlreadyBeenAdded,
        CanNotFocusInvisibleRow,
        CanNotBeOfValueType,
    }
}
