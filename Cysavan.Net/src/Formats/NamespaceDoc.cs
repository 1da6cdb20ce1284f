using System.Runtime.CompilerServices;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Classes and interfaces that allows the developer to change formatting behaiviour of internal data.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
