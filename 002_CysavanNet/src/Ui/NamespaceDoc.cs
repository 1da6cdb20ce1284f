/*
 * Declares an empty internal class with no members in the Ui namespace.
 */
namespace Cysavan.Net.Ui
{
    class NamespaceDoc
    {
    }
}
