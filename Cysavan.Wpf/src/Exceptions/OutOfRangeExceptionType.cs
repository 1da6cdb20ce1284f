/*
 * Out-of-range error kinds that keep focus positions apart from plain indexes.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum OutOfRangeExceptionType
    {
        FocusOutOfRange,
        IndexOutOfRange,
    }
}
