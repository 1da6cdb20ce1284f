/*
 * General exception kinds; NotSupported is the single member and has the value 0.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum ExceptionType
    {
        NotSupported
    }
}
