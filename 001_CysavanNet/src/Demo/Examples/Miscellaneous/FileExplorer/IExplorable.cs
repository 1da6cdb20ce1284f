namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    /// <summary>
    /// An entry of the explorer tree: a drive, a directory or a file.
    /// </summary>
    public interface IExplorable
    {
        /// <summary>
        /// Gets the full path of the entry. A drive or directory path ends with a backslash.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets whether the entry has children to show.
        /// </summary>
        bool Expandable { get; }
    }
}
