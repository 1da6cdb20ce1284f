/*
 * Describes one file as a read-only record: every value is fixed by the constructor and exposed
 * through getters, several tagged with Field attributes, with Size also carrying a Format
 * attribute that names SizeCustomFormat. The parent explorable passed in supplies the path prefix
 * for FullName.
 */
using System;
using System.IO;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
  public sealed class FileObject : IExplorable
  {
    private readonly FileAttributes _attributes;
    private readonly IExplorable _baseExplorable;
    private readonly DateTime _creationDate;
    private readonly string _name;
    private readonly long _size;

    public FileObject(string name, DateTime creationDate, long size, FileAttributes attributes, IExplorable baseExplorable)
    {
      _name = name;
      _creationDate = creationDate;
      _size = size;
      _attributes = attributes;
      _baseExplorable = baseExplorable;
    }

    [Field("Name")]
    public string FileName
    {
      get { return _name; }
    }

    [Field("Date")]
    public DateTime CreationDate
    {
      get { return _creationDate; }
    }

    [Field("Attributes")]
    public FileAttributes Attributes
    {
      get { return _attributes; }
    }

    [Field("Size")]
    [Format(typeof(SizeCustomFormat))]
    public long Size
    {
      get { return _size; }
    }

    public string FullName
    {
      // Plain concatenation with no separator added, so a parent FullName of "C:\docs\" and the
      // name "a.txt" give "C:\docs\a.txt".
      get { return _baseExplorable.FullName + _name; }
    }

    public bool Expandable
    {
      // A file has no children, so it never offers expansion.
      get { return false; }
    }
  }
}
