namespace Cysavan.Net.Threading
{
    /// <summary>
    /// Provides types given most common thread-safe operations on grid.
    /// </summary>
    class NamespaceDoc {}
}
