/*
 * Builds a demo grid of ten random top-level rows, each with five data children, one child docked
 * to the top and one docked to the bottom, then styles the docked rows and gives the top-docked
 * children custom editors through grid events. PaintRow draws captions on docked rows. PaintCell
 * colours them and highlights data children against a sibling's values. CellEditor picks drop-down
 * or track-bar editors, and CellEndEdit repaints so the highlights follow an edit.
 */
using Cysavan.Net.Ui;
using System;
using Cysavan.Net.Demo.Internal;
using System.Collections.Generic;
using Cysavan.Net.Editors;
using System.Collections;

namespace Cysavan.Net.Demo.Examples.Features.EditorsInDockedRows
{
    [Example("Editors in docked rows", "Features", "//content/EditorsInDockedRows")]
    public class DockedRowsForm : System.Windows.Forms.UserControl
    {

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Header1 has five columns and header2 has four, matching the five values of each
        /// top-level row and the four of each child row. The second header reuses the Ids "Column
        /// 0" to "Column 3", which the handlers use to look up cells.
        /// </summary>
        private void InitializeComponent()
        {
            Cysavan.Net.Ui.Header header1 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column21 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column22 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column23 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column24 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column25 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Header header2 = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column column26 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column27 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column28 = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column column29 = new Cysavan.Net.Ui.Column();
            this.grid = new Cysavan.Net.Ui.Grid();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // Column 1
            // 
            column21.Id = "Column 0";
            column21.Name = "Column 0";
            column21.Width = 80;
            // 
            // Column 2
            // 
            column22.Id = "Column 1";
            column22.Name = "Column 1";
            column22.Width = 80;
            // 
            // Column 3
            // 
            column23.Id = "Column 2";
            column23.Name = "Column 2";
            column23.Width = 80;
            // 
            // Column 4
            // 
            column24.Id = "Column 3";
            column24.Name = "Column 3";
            column24.Width = 80;
            // 
            // Column 5
            // 
            column25.Id = "Column 4";
            column25.Name = "Column 4";
            column25.Width = 80;
            header1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.AliceBlue, true, System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(234)))), ((int)(((byte)(254))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header1.Columns.Add(column21);
            header1.Columns.Add(column22);
            header1.Columns.Add(column23);
            header1.Columns.Add(column24);
            header1.Columns.Add(column25);
            // 
            // Column 1
            // 
            column26.Id = "Column 0";
            column26.Name = "Column 0";
            column26.Width = 90;
            // 
            // Column 2
            // 
            column27.Id = "Column 1";
            column27.Name = "Column 1";
            column27.Width = 90;
            // 
            // Column 3
            // 
            column28.Id = "Column 2";
            column28.Name = "Column 2";
            column28.Width = 90;
            // 
            // Column 4
            // 
            column29.Id = "Column 3";
            column29.Name = "Column 3";
            column29.Width = 115;
            header2.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(System.Drawing.SystemColors.ControlText, System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(203)))), ((int)(((byte)(120))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(186)))), ((int)(((byte)(75))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(231)))), ((int)(((byte)(200))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(241)))), ((int)(((byte)(219))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(231)))), ((int)(((byte)(200))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            header2.Columns.Add(column26);
            header2.Columns.Add(column27);
            header2.Columns.Add(column28);
            header2.Columns.Add(column29);
            this.grid.Headers.Add(header1);
            this.grid.Headers.Add(header2);
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.RowSelector.Appearance = new Cysavan.Net.Ui.Appearance(System.Drawing.Color.Black, System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(233)))), ((int)(((byte)(254))))), true, System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(211)))), ((int)(((byte)(253))))), Cysavan.Net.Ui.GradientDirection.Vertical);
            this.grid.RowSelector.Visible = true;
            this.grid.Size = new System.Drawing.Size(617, 402);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid1";
            // 
            // DockedRowsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "DockedRowsForm";
            this.Size = new System.Drawing.Size(617, 402);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private Cysavan.Net.Ui.Grid grid;

        public DockedRowsForm()
        {
            InitializeComponent();
            this.grid.Headers[1][1].Appearance.CellTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.grid.EditInPlace.AlwaysShowDropButtons = true;
            grid.PaintCell += OnCustomPaint;
            grid.CellEditor += OnCellEditor;
            grid.CellEndEdit += OnCellEndEdit;
            grid.PaintRow += OnPaintRow;
            Random random = new Random();
            // Each pass adds one top-level row of five ints below 10000 and seven children: five
            // data rows, one top-docked row and one bottom-docked row.
            for (int x = 0; x < 10; x++)
            {
                Row dataRow = grid.Rows.Add((IList)new object[] { random.Next(10000), random.Next(10000), random.Next(10000), random.Next(10000), random.Next(10000) });
                for (int i = 0; i < 5; i++)
                    dataRow.Add((IList)new object[] { random.Next(10000), "Product " + random.Next(1, 10), random.Next(10000), random.Next(1000) });
                // The array is built before Add runs, so Children.Count is still 5 and Next(5)
                // picks one of the five data children, index 0 to 4. Columns 0, 1 and 3 copy a
                // random child's value, and column 2 gets a fresh number.
                Row viewBottomExpRow = dataRow.Add((IList)new object[] { dataRow.Children[random.Next(dataRow.Children.Count - 1)][0].Value, 
                                                                            dataRow.Children[random.Next(dataRow.Children.Count - 1)][1].Value,
                                                                            random.Next(10000), 
                                                                            dataRow.Children[random.Next(dataRow.Children.Count - 1)][3].Value,
                                                                          });
                viewBottomExpRow.Dock = RowDockStyle.Top;
                var bottom = dataRow.Add(new object());
                bottom.Dock = RowDockStyle.Bottom;
            }
            this.grid.Rows[0].Dock = RowDockStyle.Top;
            var header = grid.Headers[0];
            header[1].SortDirection = Net.Ui.SortDirection.Ascending;
            var hr2 = grid.Headers[1];
            hr2[3].SortDirection = SortDirection.Ascending;
            hr2[2].SortDirection = SortDirection.Descending;
            grid.Nodes[3].Expanded = true;
            grid.Nodes[8].Expanded = true; 
        }

        /// <summary>
        /// Top-docked rows are painted in full and then get a caption in the space right of cell 3.
        /// Bottom-docked rows get a green vertical gradient with their text part removed before
        /// painting, and a caption centred over the whole row.
        /// </summary>
        static void OnPaintRow(object sender, PaintRowEventArgs e)
        {
            if (e.Row.Dock == RowDockStyle.Top)
            {
                e.PaintAll();
                e.Handled = true;
                using (var format = new System.Drawing.StringFormat())
                {
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    format.LineAlignment = System.Drawing.StringAlignment.Center;
                    var rect = e.Row.Bounds;
                    // Cell 3 is the last of the four child columns, so on docked children the
                    // caption fills the width past the columns; on the docked top-level row the
                    // rectangle also covers the fifth column.
                    var beforBound = e.Row[3].VisibleBounds;
                    rect.X = beforBound.Right;
                    rect.Width = e.Row.Bounds.Right - rect.X;
                    e.Graphics.DrawString("This row is docked to the top", e.Font, System.Drawing.SystemBrushes.InfoText, rect, format);

                }
            }

            if (e.Row.Dock == RowDockStyle.Bottom)
            {
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(0xd3, 0xf3, 0xd1);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(0xb5, 0xf1, 0xb9);
                e.Appearance.GradientDirection = GradientDirection.Vertical;
                e.Parts = e.Parts & ~PaintPart.Text;
                e.PaintAll();
                e.Handled = true;
                using (var format = new System.Drawing.StringFormat())
                {
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    format.LineAlignment = System.Drawing.StringAlignment.Center;
                    e.Graphics.DrawString("This row is docked to the bottom", e.Font, System.Drawing.SystemBrushes.InfoText, (System.Drawing.RectangleF)e.Row.Bounds, format);

                }
            }

        }

        /// <summary>
        /// Repaints the whole grid because each data child's highlight depends on a sibling row's
        /// value, so editing one cell can change the colour of others.
        /// </summary>
        static void OnCellEndEdit(object sender, GridCellEndEditEventArgs e)
        {
            e.Grid.Invalidate(false);
        }

        static void OnCellEditor(object sender, GridCellEditableEventArgs e)
        {
            System.Drawing.Design.UITypeEditor editor = e.Editor;
            if (e.Cell.Row.Dock == RowDockStyle.Top && e.Cell.Row.Level == 1)
            {
                if (e.Cell.Column.Index == 0)
                {
                    // Lists the distinct column-0 values of undocked siblings, which leaves out
                    // the edited row and the bottom row built from a plain object. The (int) cast
                    // relies on the ints the constructor put in this column.
                    List<int> collection = new List<int>();
                    foreach (Row row in e.Cell.Row.Parent.Children)
                    {
                        if (row.Dock == RowDockStyle.None)
                        {
                            int val = (int)row[e.Cell.Column.Id].Value;
                            if (!collection.Contains(val)) collection.Add(val);
                        }
                    }
                    editor = new EnumerableEditor(collection);
                }

                // Column 1 lists distinct product names the same way. Column 3 gets a track bar
                // from 0 to 1000; any other column keeps the editor the grid proposed.
                if (e.Cell.Column.Index == 1)
                {
                    List<string> collection = new List<string>();
                    foreach (Row row in e.Cell.Row.Parent.Children)
                    {
                        if (row.Dock == RowDockStyle.None)
                        {
                            string val = (string)row[e.Cell.Column.Id].Value;
                            if (!collection.Contains(val)) collection.Add(val);
                        }
                    }
                    editor = new EnumerableEditor(collection, true);
                }
                else if (e.Cell.Column.Index == 3)
                {
                    editor = new TrackBarEditor(0, 1000);
                }
            }
            e.Editor = editor;
        }

        /// <summary>
        /// Bottom-docked cells lose their text part, and top-docked cells get a red vertical
        /// gradient. Undocked level-1 cells are compared with the same column, by Id, of the
        /// parent's first child. The Row and Column null checks skip cells without them.
        /// </summary>
        static void OnCustomPaint(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Row.Dock == RowDockStyle.Bottom)
            {
                e.Parts = e.Parts & ~PaintPart.Text;
            }
            if (e.Cell.Row != null && e.Cell.Row.Dock == RowDockStyle.Top)
            {
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(0xfe, 0xce, 0xce);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(0xfe, 0xb0, 0xb0);
                e.Appearance.GradientDirection = GradientDirection.Vertical;
            }
            if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Dock == RowDockStyle.None && e.Cell.Row.Level == 1)
            {
                object docedVal = e.Cell.Row.Parent.Children[0][e.Cell.Column.Id].Value;
                bool signal = false;
                // Columns 0 and 1 highlight on equality through object.Equals, so boxed ints
                // compare by value. Column 3 highlights when the cell is below the reference: with
                // a reference of 500, 320 turns green and 700 does not. Column 2 is never
                // highlighted.
                if (object.Equals(docedVal, e.Cell.Value) && e.Cell.Column.Index == 0)
                {
                    signal = true;
                }
                if (object.Equals(docedVal, e.Cell.Value) && e.Cell.Column.Index == 1)
                {
                    signal = true;
                }
                if (e.Cell.Column.Index == 3 && (int)docedVal > (int)e.Cell.Value)
                    signal = true;
                if (signal)
                {
                    e.Appearance.BackColor = System.Drawing.Color.FromArgb(0xd3, 0xf3, 0xd1);
                    e.Appearance.GradientEnabled = true;
                    e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(0xb5, 0xf1, 0xb9);
                    e.Appearance.GradientDirection = GradientDirection.Vertical;
                }
            }
        }



    }
}
