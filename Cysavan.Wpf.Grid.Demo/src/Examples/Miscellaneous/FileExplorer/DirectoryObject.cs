/*
 * Describes one folder under a parent IExplorable. Its path is the parent's FullName with this
 * folder's name appended. Whether it is expandable is decided once, at construction, by listing
 * the folder.
 */
using System.IO;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
    /// <summary>
    /// A folder in the file explorer; its children are read when its row is first expanded.
    /// </summary>
    internal class DirectoryObject : IExplorable
    {
        #region Constructor

        public DirectoryObject(string name, IExplorable baseExplorable)
        {
            this._name = name;
            this._baseExplorable = baseExplorable;
            try
            {
                // The parent's FullName ends with a backslash, so plain concatenation gives a
                // path, such as "C:\" plus "Temp".
                var directoryInfo = new DirectoryInfo(baseExplorable.FullName + name);
                // The || skips listing files once a subfolder is found.
                this._expandable = directoryInfo.GetDirectories("*", SearchOption.TopDirectoryOnly).Length > 0
                                   || directoryInfo.GetFiles("*").Length > 0;
            }
            catch
            {
                // Any failure, such as denied access, leaves the folder unexpandable instead of
                // throwing.
                this._expandable = false;
            }
        }

        #endregion

        #region Properties

        [Field("IdName")]
        public string DirectoryName
        {
            get { return this._name; }
        }

        #endregion

        #region IExplorable

        public string FullName
        {
            // The trailing backslash lets each child append its own name directly.
            get { return this._baseExplorable.FullName + this._name + @"\"; }
        }

        public bool Expandable
        {
            get { return this._expandable; }
        }

        #endregion

        #region Fields

        private readonly IExplorable _baseExplorable;
        private readonly bool _expandable;
        private readonly string _name;

        #endregion
    }
}
