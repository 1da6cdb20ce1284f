/*
 * A lazy-loading file-system browser built on a hierarchical grid. The constructor adds one row
 * per logical drive and marks the c:\ drive expanded. When a row with no children is expanded, its
 * top-level directories and then its files are added as child rows, so a row is read from disk
 * only once its children exist. OnPaintHierarchy shows an expansion button only for items that
 * report Expandable, and OnPaintCell draws each item's shell icon beside its name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    [Internal.Example("File explorer", "Miscellaneous", "//content/FileExplorer")]
    public class FileExplorerDemoForm : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Grid grid;

        public FileExplorerDemoForm()
        {
            InitializeComponent();

            string[] path = Environment.GetLogicalDrives();
            foreach (string p in path)
            {
                Row row = grid.Rows.Add(new DriveObject(p));

                // The comparison ignores case, so "C:\" matches as well.
                if (string.Compare("c:\\", p, true) == 0)
                    row.Expanded = true;
            }
        }

        #region Event handlers.

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Column != null && e.Cell.Row != null
                    && e.Cell.Column.Id == "Name")
            {
                IExplorable ie = (IExplorable) e.Cell.Row.DataObject;
                // The icon is fetched anew on every paint and disposed at the end of the using
                // block. PaintAll therefore has to draw it inside the block, and Handled stops the
                // grid from painting the cell again with an image that is already disposed.
                using (Image image = (ie != null) ? GetIcon(ie.FullName) : null)
                {
                    e.Image = image;
                    e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
                    e.TextSettings.Padding =
                        new System.Windows.Forms.Padding(6, 0, 0, 0);

                    e.PaintAll();
                    e.Handled = true;
                }
            }
        }

        private void OnPaintHierarchy(object sender, PaintHierarchyEventArgs e)
        {
            IExplorable exp = (e.Row != null) ? 
                (IExplorable) e.Row.DataObject : null;

            // File cannot be expanded.
            if (exp != null)
            {
                // Parts ^ ExpansionButton flips the button bit, and ANDing with the old Parts
                // clears it either way. For example, Parts = Button|X gives X, and Parts = X gives
                // (X|Button) & X = X.
                if (exp.Expandable)
                    e.Parts |= PaintPart.ExpansionButton;
                else
                    e.Parts &= e.Parts ^ PaintPart.ExpansionButton;
            }
        }

        private void OnRowExpansionChanged(object sender, GridRowEventArgs e)
        {
            IExplorable exp = (e.Row != null)
                                  ? e.Row.DataObject as IExplorable : null;
            
            // Explorable.
            if (exp != null && e.Row.Children.Count == 0)
            {
                DirectoryInfo di = new DirectoryInfo(exp.FullName);
                // File rows fail this check because no directory exists at their path, so
                // expanding them adds nothing.
                if (di.Exists)
                {
                    // Any exception, such as an access error on a protected directory, ends the
                    // listing; rows added before the failure stay in place.
                    try
                    {
                        // Add directories.
                        foreach (DirectoryInfo d in di.GetDirectories("*",
                                                                      SearchOption.TopDirectoryOnly))
                        {
                            e.Row.Add(new DirectoryObject(d.Name, exp));
                        }

                        // Add files.
                        foreach (FileInfo f in di.GetFiles("*",
                                                           SearchOption.TopDirectoryOnly))
                        {
                            e.Row.Add(new FileObject(
                                           f.Name, f.CreationTime, f.Length, f.Attributes, exp));
                        }
                    }
                    catch { }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns a managed bitmap of the shell icon for the path, or null when the shell reports
        /// failure or gives no icon handle.
        /// </summary>
        private static Image GetIcon(string path)
        {
            Image image = null;
            NativeMethods.SHFILEINFO sh = new NativeMethods.SHFILEINFO();

            // Get the first icon.
            IntPtr size = NativeMethods.SHGetFileInfo(
                                    path, 0, ref sh,
                                    Marshal.SizeOf(sh), 0x100 | 0x1);
                    
            if (size.ToInt32() != 0 && sh.hIcon.ToInt32() != 0)
            {
                // Clone the image.
                using (Icon icon = Icon.FromHandle(sh.hIcon))
                {
                    // ToBitmap copies the icon into a new Bitmap, so the native handle can be
                    // released. Icon.FromHandle does not own it, so DestroyIcon has to free it
                    // explicitly.
                    image = icon.ToBitmap();
                    NativeMethods.DestroyIcon(sh.hIcon);
                }
            }

            return image;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed and unmanaged resources
        ///     should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column1 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column2 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column3 = new Cysavan.Net.Ui.Column();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            column1.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column1.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column1.Id = "Name";
            column1.Name = "Name";
            column1.Width = 265;
            column2.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column2.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            column2.Id = "Date";
            column2.Name = "Creation date";
            column2.Width = 90;
            column3.Appearance.CaptionTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column3.Id = "Size";
            column3.Name = "Size";
            column3.Width = 81;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            this.grid.Headers.Add(header1);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.ShowAlways;
            this.grid.Highlighting.Interval = System.TimeSpan.Parse("00:00:01");
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(715, 468);
            this.grid.TabIndex = 2;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid.PaintHierarchy += new System.EventHandler<Cysavan.Net.Ui.PaintHierarchyEventArgs>(this.OnPaintHierarchy);
            this.grid.RowExpansionChanged += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.OnRowExpansionChanged);
            // 
            // FileExplorerDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "FileExplorerDemoForm";
            this.Size = new System.Drawing.Size(715, 468);
            this.ResumeLayout(false);

        }
    }
}
