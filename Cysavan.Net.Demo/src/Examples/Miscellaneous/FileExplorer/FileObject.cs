/*
 * Represents one file as a read-only leaf in an explorable tree. The constructor captures the
 * name, creation date, size, attributes and parent explorable. The Field attributes publish four
 * of these as Name, Date, Attributes and Size, and Size is shown through SizeCustomFormat.
 */
using System;
using System.IO;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;
using Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    public sealed class FileObject : IExplorable
    {
        #region Construction
        public FileObject(string name, DateTime creationDate, long size, FileAttributes attributes, IExplorable baseExplorable)
        {
            this.name = name;
            this.creationDate = creationDate;
            this.size = size;
            this.attributes = attributes;
            this.baseExplorable = baseExplorable;
        }
        #endregion Construction
		
		#region Fields
		private readonly string name;
		private readonly DateTime creationDate;
		private readonly long size;
		private readonly FileAttributes attributes;
        private readonly IExplorable baseExplorable;
		#endregion Fields

        [Field("Name")]
        public string FileName
        {
            get { return this.name; }
        }
		
		[Field("Date")]
		public DateTime CreationDate
		{
			get { return this.creationDate; }
		}

		[Field("Attributes")]
        public FileAttributes Attributes
        {
            get { return this.attributes; }
        }

		[Format(typeof(SizeCustomFormat))]
		[Field("Size")]
		public long Size
		{
			get { return this.size; }
		}

        /// <summary>
        /// Appends the name directly to the parent's FullName with no separator. For a path like
        /// "dir\file", the parent's FullName must already end with the separator.
        /// </summary>
        public string FullName
        {
            get { return baseExplorable.FullName + this.name; }
        }

        /// <summary>
        /// A file has no children, so it is never expandable.
        /// </summary>
        public bool Expandable
        {
            get { return false; }
        }
    }
}
