/*
 * Builds a browsable drive and folder tree in a grid. Each logical drive becomes a top-level row,
 * and c:\ starts expanded. Expanding a row that has no children reads its directory and adds child
 * rows for subdirectories first, then for files. Hierarchy painting shows an expansion button only
 * for expandable items, and cell painting puts each item's shell icon before its name, taking over
 * the default drawing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;
using Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer;
using IO = System.IO;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer {
  [Example("File explorer", "Miscellaneous")]
  public partial class FileExplorerDemoForm : UserControl {
    public FileExplorerDemoForm() {
      InitializeComponent();

      string[] drives = Environment.GetLogicalDrives();

      foreach (var drive in drives) {
        var row = grid.Rows.Add(new DriveObject(drive));

        // The comparison ignores case, so a drive reported as "C:\" also starts expanded.
        if (String.Compare(@"c:\", drive, true) == 0) {
          row.Expanded = true;
        }
      }
    }

    private void OnPaintCell(object sender, PaintCellEventArgs e) {
      if (e.Cell.Column != null && e.Cell.Row != null && e.Cell.Column.Id == "Name") {
        IExplorable item = (IExplorable)e.Cell.Row.DataObject;

        // The icon lives only inside this block, so PaintAll must draw it here, and Handled
        // prevents a second default paint.
        using (Image image = item != null ? GetIcon(item.FullName) : null) {
          e.Image = image;
          e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
          e.TextSettings.Padding = new Padding(6, 0, 0, 0);
          e.PaintAll();
          e.Handled = true;
        }
      }
    }

    private void OnPaintHierarchy(object sender, PaintHierarchyEventArgs e) {
      var item = e.Row != null ? (IExplorable)e.Row.DataObject : null;

      if (item != null) {
        if (item.Expandable) {
          e.Parts |= PaintPart.ExpansionButton;
        }
        else {
          // XOR flips the button bit, and the AND with the old value clears it whether or not it
          // was set. For example, Button|X becomes X.
          e.Parts &= e.Parts ^ PaintPart.ExpansionButton;
        }
      }
    }

    void OnRowExpansionChanged(object sender, GridRowEventArgs e) {
      var item = e.Row != null ? (e.Row.DataObject as IExplorable) : null;

      // Rows that already have children are not read again; a path that is not an existing
      // directory adds nothing.
      if (item != null && e.Row.Children.Count == 0) {
        IO.DirectoryInfo parent = new IO.DirectoryInfo(item.FullName);

        if (parent.Exists) {
          // Any exception stops the listing silently, and rows added before it remain.
          try {
            foreach (IO.DirectoryInfo directory in parent.GetDirectories("*", IO.SearchOption.TopDirectoryOnly)) {
              e.Row.Add(new DirectoryObject(directory.Name, item));
            }

            foreach (IO.FileInfo file in parent.GetFiles("*", IO.SearchOption.TopDirectoryOnly)) {
              e.Row.Add(new FileObject(file.Name, file.CreationTime, file.Length, file.Attributes, item));
            }
          }
          catch {
          }
        }
      }
    }

    private static Image GetIcon(string path) {
      Image result = null;
      NativeMethods.SHFILEINFO shinfo;
      shinfo = new NativeMethods.SHFILEINFO();

      if (NativeMethods.SHGetFileInfo(path, 0, ref shinfo, Marshal.SizeOf(shinfo), 0x101).ToInt32() != 0 
       && shinfo.hIcon.ToInt32() != 0) {
        using (Icon icon = Icon.FromHandle(shinfo.hIcon)) {
          result = icon.ToBitmap();
          // The bitmap is a copy, so the shell's icon handle is destroyed here because
          // Icon.FromHandle does not free it.
          NativeMethods.DestroyIcon(shinfo.hIcon);
        }
      }
      return result;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
