/*
 * Describes one directory under a parent IExplorable. Its path is the parent's FullName followed
 * by the name. The constructor checks once whether the directory has any subdirectory or file and
 * stores the result. Any exception during that check, such as denied access, makes it not
 * expandable.
 */
using System.IO;

using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer;

internal class DirectoryObject : IExplorable
{
    #region Constructor, destructor, initialization

    public DirectoryObject(string name, IExplorable baseExplorable)
    {
        _name = name;
        _baseExplorable = baseExplorable;
        try
        {
            // The parent's FullName ends with a backslash, so appending the name forms a valid
            // path.
            DirectoryInfo directoryInfo = new DirectoryInfo(baseExplorable.FullName + name);
            _expandable = directoryInfo.GetDirectories("*", SearchOption.TopDirectoryOnly).Length > 0 || directoryInfo.GetFiles("*").Length > 0;
        }
        catch
        {
            _expandable = false;
        }
    }
    #endregion

    #region Public properties

    [Field("Name")]
    public string DirectoryName
    {
        get { return _name; }
    }

    public string FullName
    {
        // The trailing backslash lets children append their own names directly.
        get { return _baseExplorable.FullName + _name + @"\"; }
    }

    public bool Expandable
    {
        get { return _expandable; }
    }
    #endregion

    #region Fields

    private readonly IExplorable _baseExplorable;
    private readonly bool _expandable;
    private readonly string _name;
    #endregion
}
