using System;
using Cysavan.Net.Data;
using Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer;
using IO = System.IO;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    public class DriveObject : IExplorable
    {
        /// <summary>
        /// Path str
        /// </summary>
        readonly string drive;
        /// <summary>
        /// States either we can read directory or not
        /// </summary>
        readonly bool expandable;
        /// <summary>
        /// Friendly name
        /// </summary>
        readonly string frendlyName;

        #region Constructor
        /// <summary>
        /// Initializes the DriveObject.
        /// </summary>
        /// <param name="drive">Path to the drive</param>
        public DriveObject(string drive)
        {
            this.drive = drive;
            // Strips backslashes for display, so "C:\" becomes "C:".
            this.frendlyName = drive.Replace(@"\", "");
            // This reads the drive once, inside the constructor. A drive that is not ready or
            // denies access throws here, and it is then treated as not expandable.
            try
            {
                IO.DirectoryInfo info = new IO.DirectoryInfo(drive);
                // Expandable only if the root lists at least one directory or file.
                expandable = info.GetDirectories("*", IO.SearchOption.TopDirectoryOnly).Length > 0 || info.GetFiles("*").Length > 0;
            }
            catch
            {
                expandable = false;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the drive name.
        /// </summary>
        [Field("Name")]
        public string DriveName
        {
            get
            {
                return frendlyName;
            }
        }

        /// <summary>
        /// Gets path string.
        /// </summary>
        public string FullName
        {
            get
            {
                return drive;
            }
        }
        #endregion

        /// <summary>
        /// Fixed at construction and not refreshed if the drive's contents change.
        /// </summary>
        public bool Expandable
        {
            get { return expandable; }
        }
    }
}
