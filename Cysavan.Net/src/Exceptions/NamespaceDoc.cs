/*
 * Declares an empty internal class in the exceptions namespace, with no members or code.
 */
namespace Cysavan.Net.Exceptions
{
    internal class NamespaceDoc
    {
    }
}
