using System;

namespace Cysavan.Net.Theming
{
    /// <summary>
    /// Represent an empty class containing the XML documentation (to display on the Object Browser)
    /// only for the namespace.
    /// </summary>
    /// <remarks>
    /// .NET Framework has no standard way (attribute) to document a namespace. This is a solution,
    /// but it implies the definition of a dummy class that should be avoided somewhere else.
    /// </remarks>
    class NamespaceDoc
    {
    }
}
