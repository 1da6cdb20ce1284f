/*
 * Internal out-of-range kinds: FocusOutOfRange is zero, IndexOutOfRange is one.
 */
namespace Cysavan.Net.Exceptions
{
    internal enum OutOfRangeExceptionType
    {
        FocusOutOfRange,
        IndexOutOfRange,
    }
}
