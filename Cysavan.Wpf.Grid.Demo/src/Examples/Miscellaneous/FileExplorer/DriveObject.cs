using System.IO;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
    /// <summary>
    /// A drive at the top of the file explorer.
    /// </summary>
    internal class DriveObject : IExplorable
    {
        #region Constructor

        public DriveObject(string drive)
        {
            this._drive = drive;
            // Backslashes are stripped for display, so "C:\" shows as "C:".
            this._friendlyName = drive.Replace(@"\", "");
            try
            {
                var dir = new DirectoryInfo(drive);
                this._expandable = dir.GetDirectories("*", SearchOption.TopDirectoryOnly).Length > 0
                                   || dir.GetFiles("*").Length > 0;
            }
            catch
            {
                // A drive that cannot be read, such as an empty card reader, gets no button.
                this._expandable = false;
            }
        }

        #endregion

        #region Properties

        [Field("IdName")]
        public string DriveName
        {
            get { return this._friendlyName; }
        }

        #endregion

        #region IExplorable

        public string FullName
        {
            get { return this._drive; }
        }

        public bool Expandable
        {
            get { return this._expandable; }
        }

        #endregion

        #region Fields

        private readonly string _drive;
        private readonly bool _expandable;
        private readonly string _friendlyName;

        #endregion
    }
}
