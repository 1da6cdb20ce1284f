/*
 * Represents one file as a leaf entry of the explorer hierarchy, with all values fixed at
 * construction. The Field attributes tie each property to a column id. Size is shown through
 * SizeCustomConverter, and FullName is built from the parent entry passed in as baseExplorable.
 */
using System;
using System.IO;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
    internal class FileObject : IExplorable
    {
        #region Constructor

        public FileObject(string name, DateTime creationDate, long size, FileAttributes attributes, IExplorable baseExplorable)
        {
            this._name = name;
            this._creationDate = creationDate;
            this._size = size;
            this._attributes = attributes;
            this._baseExplorable = baseExplorable;
        }

        #endregion


        #region Properties

        [Field("IdName")]
        public string FileName
        {
            get { return this._name; }
        }

        [Field("IdDate")]
        public DateTime CreationDate
        {
            get { return this._creationDate; }
        }

        [Field("Attributes")]
        public FileAttributes Attributes
        {
            get { return this._attributes; }
        }

        [Field("IdSize")]
        [Converter(typeof (SizeCustomConverter))]
        public long Size
        {
            get { return this._size; }
        }

        #endregion

        #region IExplorable

        public string FullName
        {
            // No separator is inserted, so the parent's FullName must already end with one:
            // "C:\Docs\" plus "a.txt" gives "C:\Docs\a.txt". A null parent makes this throw.
            get { return this._baseExplorable.FullName + this._name; }
        }

        public bool Expandable
        {
            // A file has no children, so this entry is never expandable.
            get { return false; }
        }

        #endregion

        #region Fields

        private readonly string _name;
        private readonly DateTime _creationDate;
        private readonly long _size;
        private readonly FileAttributes _attributes;
        /// <summary>
        /// Parent entry; only FullName reads it.
        /// </summary>
        private readonly IExplorable _baseExplorable;

        #endregion
    }
}
