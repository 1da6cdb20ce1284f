/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Cysavan.Net.Ui
{
    internal class NamespaceDoc
    {
    }
}
