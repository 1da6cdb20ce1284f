/*
 * Shows the machine's drives as root grid rows and fills folder contents lazily: a row's children
 * are read from disk when it is expanded while it has no children. Expanding a row at the deepest
 * level so far also adds a header for the next level, copied from the first header's columns, so
 * nested rows keep the same columns. Unloaded folders have no children, so the expansion-button
 * handler turns a hidden button back on for items marked Expandable.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using System.ComponentModel;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.FileExplorer
{
    [Example("Miscellaneous", "File explorer", "Description_FileExplorerDemo")]
    public partial class FileExplorerDemo
    {
        public FileExplorerDemo()
        {
            InitializeComponent();
            var drivers = Environment.GetLogicalDrives();
            Row r;
            foreach (var driver in drivers)
            {
                r = grid.Rows.Add(new DriveObject(driver));
                // The comparison ignores case, so the C drive starts expanded whether it is
                // reported as C:\ or c:\.
                if (string.Compare(@"c:\", driver, true) == 0)
                {
                    r.Expanded = true;
                }
            }
        }

        private void grid_RowExpansionChanged( object sender, GridControlRowEventArgs e )
        {
            var dirObject = e.Row == null ? null : e.Row.DataObject as IExplorable;
            if (dirObject != null)
            {
                // Only a row with no children is loaded, so collapsing and re-expanding adds no
                // duplicates; an empty folder is read again on each expansion.
                if (e.Row.Children.Count == 0)
                {
                    var dir = new DirectoryInfo(dirObject.FullName);
                    if (dir.Exists)
                    {
                        // The grid makes a new level's header from its first row (for a folder:
                        // name, path and Expandable, no date or size); it gets the declared columns.
                        if (grid.Headers.Count == e.Row.Level + 1)
                        {
                            // Headers holds one entry per level. For example, expanding a root row
                            // (Level 0) while one header exists gives Count 1 == 0 + 1, so a
                            // level-1 header is added, and a later level-0 expansion finds Count 2
                            // and skips this step.
                            var header = new Header();
                            foreach (var column in grid.Headers[0].Columns)
                            {
                                header.Columns.Add(new Column(column.Id, column.Title, column.Width));
                            }
                            grid.Headers.Add(header);
                        }

                        // Folders are added before files. If listing fails, for example when
                        // access is denied, the exception is swallowed and the row keeps the
                        // children added before the failure.
                        try
                        {
                            foreach (var subDir in dir.GetDirectories("*", SearchOption.TopDirectoryOnly))
                            {
                                e.Row.Add(new DirectoryObject(subDir.Name, dirObject));
                            }

                            foreach (var file in dir.GetFiles("*", SearchOption.TopDirectoryOnly))
                            {
                                e.Row.Add(new FileObject(file.Name, file.CreationTime, file.Length, file.Attributes, dirObject));
                            }
                        }
                        catch {}
                    }
                }
            }
        }

        private void grid_ExpansionButtonState( object sender, GridControlExpansionButtonStateEventArgs e )
        {
            // Only a Hidden state is overridden, so buttons the grid already shows are left alone.
            // The cast requires every row to hold an IExplorable.
            if (e.State == ExpansionButtonState.Hidden)
            {
                var dirObject = (IExplorable)e.Row.DataObject;
                if (dirObject.Expandable)
                {
                    
                    e.State = e.Row.Expanded ? ExpansionButtonState.Expanded : ExpansionButtonState.Collapsed;
                }
            }
        }
    }
}
