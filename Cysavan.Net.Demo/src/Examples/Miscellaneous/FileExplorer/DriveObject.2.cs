/*
 * Wraps a drive path for the file explorer. It exposes a name without backslashes, the path
 * itself, and whether the drive has any top-level entry, computed once in the constructor.
 */
#region

using System.IO;

using Cysavan.Net.Data;

#endregion

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer {
/// <summary> Attaches group related data to a drive string.</summary>
public class DriveObject : IExplorable {
	#region Fields

	private readonly string _drive;

	private readonly bool _expandable;

	private readonly string _frendlyName;

	#endregion

	#region Initialization

	public DriveObject(string drive) {
		_drive = drive;
		// For example, "C:\" becomes "C:".
		_frendlyName = drive.Replace(@"\", "");
		try {
			var dir = new DirectoryInfo(drive);
			// Any exception while reading the drive yields false instead of failing construction.
			_expandable = dir.GetDirectories("*", SearchOption.TopDirectoryOnly).Length > 0
			              || dir.GetFiles("*").Length > 0;
		} catch {
			_expandable = false;
		}
	}

	#endregion

	#region IExplorable Members

	[Field("Name")]
	public string DriveName {
		get { return _frendlyName; }
	}

	public string FullName {
		get { return _drive; }
	}

	public bool Expandable {
		get { return _expandable; }
	}

	#endregion
}
}
