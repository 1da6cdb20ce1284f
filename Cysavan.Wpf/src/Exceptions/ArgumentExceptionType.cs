/*
 * Argument error kinds, implicitly numbered 0 to 2 in declaration order.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum ArgumentExceptionType
    {
        HeaderHasAlreadyBeenAdded,
        CanNotFocusInvisibleRow,
        CanNotBeOfValueType
    }
}
