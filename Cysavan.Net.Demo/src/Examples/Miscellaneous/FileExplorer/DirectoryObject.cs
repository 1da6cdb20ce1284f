/*
 * Directory entry whose full path is the parent's FullName plus its name and a backslash; whether
 * it can be expanded is decided once, at construction, by looking for any subdirectory or file.
 */
using System.IO;
using Cysavan.Net.Data;
using Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer;

internal class DirectoryObject : IExplorable
{
    private readonly IExplorable baseExplorable;
    private readonly string name;
    private readonly bool expandable;

    public DirectoryObject(string name, IExplorable baseExplorable)
    {
        this.name = name;
        this.baseExplorable = baseExplorable;

        try
        {
            var di = new DirectoryInfo(baseExplorable.FullName + name);
            expandable = di.GetDirectories("*", SearchOption.TopDirectoryOnly).Length > 0 ||
                         di.GetFiles("*").Length > 0;
        }
        catch
        {
            // Any error while reading the directory, such as denied access, marks it as not
            // expandable instead of throwing.
            expandable = false;
        }
    }
  
    [Field("Name")]
    public string DirectoryName => name;

    public string FullName => baseExplorable.FullName + name + "\\";

    public bool Expandable => expandable;
}
