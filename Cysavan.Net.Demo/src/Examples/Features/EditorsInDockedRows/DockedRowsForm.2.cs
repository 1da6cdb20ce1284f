/*
 * Fills a two-level grid with random data to show child rows docked to the top and bottom of each
 * group. The constructor builds the rows. InitializeComponent routes the grid's PaintRow,
 * PaintCell, CellEditor and CellEndEdit events to the handlers here. A top-docked child row gets
 * editors built from its ordinary siblings' values. Ordinary children are highlighted by
 * comparison with their parent's first child. Each finished edit repaints the whole grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Cysavan.Net.Editors;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.EditorsInDockedRows
{
    [Example("Editors in docked rows", "Features")]
    public partial class DockedRowsForm : UserControl
    {
        public DockedRowsForm()
        {
            InitializeComponent();

            var r = new Random();
            for (int n = 0; n < 10; n++)
            {
                // Each top-level row gets five random values from 0 to 9999, one for each column
                // of the five-column parent header.
                var row = grid.Rows.Add(new object[] { r.Next(10000), r.Next(10000), r.Next(10000), r.Next(10000), r.Next(10000) });
                // Random.Next's upper bound is exclusive, so products run from "Product 1" to
                // "Product 9" and the last column from 0 to 999, within the 0–1000 track bar range
                // used in OnCellEditor.
                for (int i = 0; i < 5; i++)
                    row.Add(new object[] { r.Next(10000), "Product " + r.Next(1, 10), r.Next(10000), r.Next(1000) });

                // Columns 0, 1 and 3 are copied from randomly chosen existing children, so each
                // value matches at least one ordinary child. Count is 5 here, so Next(4) picks an
                // index from 0 to 3.
                var startsWith = row.Add(new object[] {
                    row.Children[r.Next(row.Children.Count - 1)][0].Value,
                    row.Children[r.Next(row.Children.Count - 1)][1].Value, 
                    r.Next(10000), 
                    row.Children[r.Next(row.Children.Count - 1)][3].Value });

                startsWith.Dock = RowDockStyle.Top;
                // An empty row with no values, which OnPaintRow fills with a green gradient and a
                // caption.
                var endsWith = row.Add(new object());
                endsWith.Dock = RowDockStyle.Bottom;
            }
            // The first top-level row is also docked. Its level is 0, so OnCellEditor gives it no
            // custom editor, but OnPaintRow still draws its caption.
            grid.Rows[0].Dock = RowDockStyle.Top;

            // Header 0 holds the parent columns and header 1 the child columns.
            grid.Headers[0][1].SortDirection = SortDirection.Ascending;
            grid.Headers[1][3].SortDirection = SortDirection.Ascending;
            grid.Headers[1][2].SortDirection = SortDirection.Descending;

            grid.Nodes[3].Expanded = true;
            grid.Nodes[8].Expanded = true;
        }

        void OnPaintRow(object sender, PaintRowEventArgs e)
        {
            // PaintAll draws the row normally first. The caption then goes into the area from the
            // right edge of cell 3's visible bounds to the row's right edge.
            if (e.Row.Dock == RowDockStyle.Top)
            {
                e.PaintAll();
                e.Handled = true;
                using (var f = new System.Drawing.StringFormat())
                {
                    f.Alignment = System.Drawing.StringAlignment.Center;
                    f.LineAlignment = System.Drawing.StringAlignment.Center;

                    var bounds = e.Row.Bounds;
                    bounds.X = e.Row[3].VisibleBounds.Right;
                    bounds.Width = e.Row.Bounds.Right - bounds.X;

                    e.Graphics.DrawString("This row is docked to the top", e.Font, System.Drawing.SystemBrushes.InfoText, bounds, f);
                }
            }
            if (e.Row.Dock == RowDockStyle.Bottom)
            {
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(211, 243, 209);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(181, 241, 185);
                e.Appearance.GradientDirection = GradientDirection.Vertical;

                // Grid lines are removed before PaintAll so the bottom row draws as one gradient
                // band, with its caption centred over the whole row.
                e.Parts = e.Parts & ~(PaintPart.HorizontalLines | PaintPart.VerticalLines);
                e.PaintAll();
                e.Handled = true;
                using (var f = new System.Drawing.StringFormat())
                {
                    f.Alignment = System.Drawing.StringAlignment.Center;
                    f.LineAlignment = System.Drawing.StringAlignment.Center;

                    e.Graphics.DrawString("This row is docked to the bottom", e.Font, System.Drawing.SystemBrushes.InfoText, e.Row.Bounds, f);
                }
            }
        }

        void OnCellEndEdit(object sender, GridCellEndEditEventArgs e)
        {
            // Highlighting in OnCustomPaint depends on values in other rows, so the whole grid is
            // repainted, not just the edited cell.
            e.Grid.Invalidate(false);
        }

        void OnCellEditor(object sender, GridCellEditableEventArgs e)
        {
            // The incoming editor is kept unless one of the branches below replaces it.
            UITypeEditor editor = e.Editor;
            if (e.Cell.Row.Dock == RowDockStyle.Top)
            {
                if (e.Cell.Row.Level == 1)
                {
                    if (e.Cell.Column.Index == 0)
                    {
                        // Builds a list of distinct ids from ordinary siblings only; for example,
                        // ids 12, 40, 12 give [12, 40]. The Dock check keeps this row and the
                        // empty bottom row out of the list.
                        var ids = new List<int>();
                        foreach (var childRow in e.Cell.Row.Parent.Children)
                        {
                            if (childRow.Dock == RowDockStyle.None)
                            {
                                var myId = (int)childRow[e.Cell.Column.Id].Value;
                                if (!ids.Contains(myId))
                                    ids.Add(myId);                                
                            }
                        }
                        editor = new EnumerableEditor(ids);
                    }
                    if (e.Cell.Column.Index == 1)
                    {
                        var products = new List<string>();
                        foreach (var childRow in e.Cell.Row.Parent.Children)
                        {
                            if (childRow.Dock == RowDockStyle.None)
                            {
                                var product = (string)childRow[e.Cell.Column.Id].Value;
                                if (!products.Contains(product))
                                    products.Add(product);
                            }
                        }
                        editor = new EnumerableEditor(products, true);
                    }
                    else
                    if (e.Cell.Column.Index == 3)
                    {
                        editor = new TrackBarEditor(0, 1000);
                    }
                }
            }
            e.Editor = editor;
            // A cell is editable only when it ends up with an editor; if the incoming editor was
            // null and no branch set one, the cell is read-only.
            e.Editable = editor != null;
        }

        void OnCustomPaint(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row != null && e.Cell.Row.Dock == RowDockStyle.Bottom)
            {
                // Matches OnPaintRow, so the bottom row's cells also draw without grid lines.
                e.Parts = e.Parts & ~(PaintPart.HorizontalLines | PaintPart.VerticalLines);
            }
            if (e.Cell.Row != null && e.Cell.Row.Dock == RowDockStyle.Top)
            {
                e.Appearance.BackColor = System.Drawing.Color.FromArgb(254, 206, 206);
                e.Appearance.GradientEnabled = true;
                e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(254, 176, 176);
                e.Appearance.GradientDirection = GradientDirection.Vertical;
            }
            if (e.Cell.Row != null && e.Cell.Column != null && e.Cell.Row.Dock == RowDockStyle.None && e.Cell.Row.Level == 1)
            {
                // The reference is the value in the same column of the parent's first child.
                var topRowValue = e.Cell.Row.Parent.Children[0][e.Cell.Column.Id].Value;
                var coloredce = false;

                if (object.Equals(topRowValue, e.Cell.Value) && e.Cell.Column.Index == 0)
                    coloredce = true;
                if (object.Equals(topRowValue, e.Cell.Value) && e.Cell.Column.Index == 1)
                    coloredce = true;
                // Column 3 highlights when the reference is larger; for example, a reference of
                // 500 highlights a cell holding 320 but not one holding 700. Column 2 is never
                // highlighted.
                if (e.Cell.Column.Index == 3)
                {
                    if ((int)topRowValue > (int)e.Cell.Value)
                        coloredce = true;
                }
                if (coloredce)
                {
                    e.Appearance.BackColor = System.Drawing.Color.FromArgb(211, 209, 243);
                    e.Appearance.GradientEnabled = true;
                    e.Appearance.GradientEndBackColor = System.Drawing.Color.FromArgb(181, 185, 241);
                    e.Appearance.GradientDirection = GradientDirection.Vertical;
                }
            }
        }
    }
}
