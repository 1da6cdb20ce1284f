/*
 * Holds English message texts as compile-time constants, separate from the enum-keyed tables in
 * ExceptionManager.
 */
namespace Cysavan.Net.Exceptions
{
    internal class ExceptionMessage
    {
        public const string ReadOnlyAccessor = "Attempt to set a value to the read-only data accessor";
        public const string CannotSetValueWithoutId = "Unable to set a value to the field which does not have a string identifier";
        
    }
}
