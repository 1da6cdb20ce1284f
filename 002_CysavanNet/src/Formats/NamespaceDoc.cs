namespace Cysavan.Net.Formats
{
    /// <summary>
    /// This class is used by NDoc to provide namespace summaries.
    /// </summary>
    /// <exclude />
    internal class NamespaceDoc
    {
    }
}
