/*
 * Fills a grid with 10,000 rows of random integers and lets the user find cells whose text starts
 * with a wildcard pattern. Typing in the filter box turns * and ? into regex syntax, clears the
 * focus and searches forward from the top. PaintCell tints every matching cell orange. The grid's
 * focused row and column act as the search cursor. FindNext and FindPrev scan row by row over
 * visible columns, starting just after or before that cursor. They focus the first match, so each
 * call continues from the previous one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.ContentSearch
{
    [Example("Content search", "Miscellaneous", "//content/ContentSearch")]
    public partial class ContentSearchDemoForm : UserControl
    {
        #region Constructor
        readonly Random random = new Random();
        /// <summary>
        /// Initializes the ContentSearch Form.
        /// </summary>
        public ContentSearchDemoForm()
        {
            InitializeComponent();

            for (int i = 0; i < 10000; ++i)
            {
                int[] items = new int[grid.Headers[0].Columns.Count];
                for (int j = 0; j < grid.Headers[0].Columns.Count; ++j)
                    items[j] = random.Next() % (10000 * items.Length / 10);
                grid.Rows.Add(items);
            }
        }
        #endregion

        private void grid_PaintCell(object sender, PaintCellEventArgs e)
        {
            if (IsMatch(e.Cell))
            {
                // A translucent orange (alpha 100) is blended into both gradient ends, so a match
                // keeps the row's gradient and only shifts its colour.
                e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(100, Color.Orange));
                e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(100, Color.Orange));

            }
        }

        #region Private data
        /// <summary>
        /// Regular expression string
        /// </summary>
        private string regExpression;
        #endregion

        private void OnFilterUpdated(object sender, EventArgs e)
        {
            // Example: "1*5?" becomes "1.*5.". Other regex characters pass through unchanged.
            regExpression = tbFilter.Text;
            regExpression = regExpression.Replace("*", ".*");
            regExpression = regExpression.Replace("?", ".");
            // With no focused cell, FindNext starts at the first row and first visible column.
            grid.FocusedRow = null;
            grid.Headers[0].FocusedColumn = null;
            Cell cell = FindNext();
            if (cell != null)
                cell.EnsureVisible();
            // Repaints the whole grid so PaintCell reapplies highlighting for the new pattern.
            grid.Invalidate(false);
        }

        private Cell FindNext()
        {
            Header header = grid.Headers[0];
            Row row = grid.FocusedRow;
            Column column = header.FocusedColumn;

            if (row != null && column != null)
            {
                // Steps one cell past the focus; from the last visible column it wraps to the
                // first column of the next visible row.
                if (column.VisibleIndex == header.VisibleColumns.Count - 1)
                {
                    column = (header.VisibleColumns[0]);
                    row = row.NextVisible;
                }
                else
                    column = header.VisibleColumns[column.VisibleIndex + 1];
            }
            else
            {
                row = grid.Rows[0];
                column = header.VisibleColumns[0];
            }
            Cell foundCell = null;
            if (row != null && column != null)
            {
                // The search does not wrap to the top: once the last row is passed, null is
                // returned and the focus stays where it was.
                for (int i = row.VisibleIndex; i < grid.Rows.Count && foundCell == null; ++i)
                {
                    row = grid.Rows[i];
                    for (int j = column.VisibleIndex; j < header.VisibleColumns.Count; ++j)
                    {
                        column = header.VisibleColumns[j];
                        // Cells are indexed by the column's Index, while the scan order follows
                        // VisibleIndex.
                        Cell cell = row[column.Index];
                        if (IsMatch(cell))
                        {
                            // Focusing the match moves the cursor, so the next search begins after
                            // this cell.
                            cell.Focused = true;
                            cell.EnsureVisible();
                            return cell;
                        }
                    }
                    // Only the starting row begins mid-row; every later row is scanned from its
                    // first visible column.
                    column = header.VisibleColumns[0];
                }
            }
            return null;
        }

        private Cell FindPrev()
        {
            Header header = grid.Headers[0];
            Row row = grid.FocusedRow;
            Column column = header.FocusedColumn;

            if (row != null && column != null)
            {
                if (column.VisibleIndex == 0)
                {
                    column = (header.VisibleColumns[header.VisibleColumns.Count - 1]);
                    row = row.PrevVisible;
                }
                else
                    column = header.VisibleColumns[column.VisibleIndex - 1];
            }
            else
            {
                // With no focus, the backward scan starts at the last row's last visible column.
                row = grid.Rows[grid.Rows.Count - 1];
                column = header.VisibleColumns[header.VisibleColumns.Count - 1];
            }
            Cell foundCell = null;
            if (row != null && column != null)
            {
                for (int i = row.VisibleIndex; i >= 0 && foundCell == null; --i)
                {
                    row = grid.Rows[i];
                    for (int j = column.VisibleIndex; j >= 0; --j)
                    {
                        column = header.VisibleColumns[j];
                        Cell cell = row[column.Index];
                        if (IsMatch(cell))
                        {
                            cell.Focused = true;
                            cell.EnsureVisible();
                            return cell;
                        }
                    }
                    // Every earlier row is scanned from its last visible column down to the first.
                    column = header.VisibleColumns[header.VisibleColumns.Count - 1];
                }
            }
            return null;
        }

        private bool IsMatch(Cell cell)
        {
            // A null or empty pattern matches nothing, so clearing the box removes every
            // highlight.
            if (!string.IsNullOrEmpty(regExpression) && cell != null && cell.Row != null && cell.Column != null)
            {
                try
                {
                    // The pattern is anchored only at the start, so "12" matches "1234";
                    // IgnoreCase ignores letter case and Singleline lets "." cross newlines.
                    return Regex.IsMatch(cell.Text, "^" + regExpression, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                }
                catch
                {
                    // An invalid pattern such as "(" throws on parsing and is treated as no match.
                    return false;
                }
            }
            return false;
        }

        private void OnFindNext(object sender, EventArgs e)
        {
            Cell cell = FindNext();
            if (cell != null)
                cell.EnsureVisible();
        }

        private void OnFindPrev(object sender, EventArgs e)
        {
            Cell cell = FindPrev();
            if (cell != null)
                cell.EnsureVisible();
        }

        /// <summary>
        /// Focuses the last visible cell of the last row; if it does not match, FindPrev starts
        /// from the cell before it.
        /// </summary>
        private void OnFindLast(object sender, EventArgs e)
        {
            Header header = grid.Headers[0];
            Cell cell = grid.Rows[grid.Rows.Count - 1][header.VisibleColumns[header.VisibleColumns.Count - 1].Index];
            cell.Focused = true;
            cell.EnsureVisible();
            if (!IsMatch(cell))
            {
                cell = FindPrev();
                if (cell != null)
                {
                    cell.Focused = true;
                    cell.EnsureVisible();
                }
            }
        }

        private void OnFindFirst(object sender, EventArgs e)
        {
            // Takes cell index 0 directly rather than the first visible column; if it does not
            // match, FindNext starts from the cell after it.
            Cell cell = grid.Rows[0][0];
            cell.Focused = true;
            cell.EnsureVisible();
            if (!IsMatch(cell))
            {
                cell = FindNext();
                if (cell != null)
                {
                    cell.Focused = true;
                    cell.EnsureVisible();
                }
            }
        }
    }
}
