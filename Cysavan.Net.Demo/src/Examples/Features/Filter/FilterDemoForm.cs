using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.Filter {
    [Example("Custom filter", "Features", "//content/Filter")]
    public partial class FilterDemoForm : UserControl {

        /**
          * This example demonstrates how to setup a custom filter.
          */
        private readonly Cysavan.Net.Ui.Filter filter;
        private readonly Random random = new Random();

        /// <summary>
        /// Null when the box holds no parsable integer. Then every cell counts as matched and
        /// nothing is highlighted.
        /// </summary>
        private int? matchValue;

        public FilterDemoForm() {
            InitializeComponent();

            for(int i = 0; i < 100; ++i) {
                Row root = grid.Rows.Add(new RootDataObject(string.Format("Node {0}: To expand the node double click on the row.", grid.Nodes.Count)));
                for(int j = 0; j < 10; ++j) {
                    root.Add(new DataObject(random));
                }
            }

            grid.Rows.ExpandAll();
            // Read before the filter is attached, so this is the unfiltered count. The filter must
            // exist before tbFilter.Text is set, because that raises OnFilterUpdated, which calls
            // NotifyUpdate.
            lbTotalRows.Text = grid.Rows.Count.ToString();

            // create the filter and specify the callback method
            filter = new Cysavan.Net.Ui.Filter(IsFiltered);

            // specify the filter
            grid.Filter = filter;

            // there is a predefined value that would match some of the editors
            tbFilter.Text = "12";            
        }

        private void grid_PaintCell(object sender, PaintCellEventArgs e) {
            // Only child cells are tinted, and only while a match value is set. Without that check
            // IsMatched would pass every cell.
            if(e.Cell.Row != null 
                && e.Cell.Column != null
                && e.Cell.Row.Level == 1
                && matchValue != null
                && IsMatched(e.Cell)) {
                // Both gradient ends get the same alpha-100 blend, so the gradient keeps its
                // shape.
                e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(100, Color.Navy));
                e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(100, Color.Navy));
            }
        }

        private void OnExpandAllRows(object sender, EventArgs e) {
            grid.Rows.ExpandAll();
        }

        private void OnCollapseAllRows(object sender, EventArgs e) {
            grid.Rows.CollapseAll();
        }

        // this method is used to check whether a row is filtered
        private bool IsFiltered(Row row) {
            bool isFiltered;
            if(row.Level == 0) {
                if(this.cbFilterRootRows.Checked) {
                    // a root row is filtered when all of its children are filtered
                    isFiltered = true;
                    // Starts true, so a root with no children is hidden. The first child that is
                    // not filtered keeps the root.
                    foreach(Row child in row.Children) {
                        isFiltered = IsChildFiltered(child);
                        if(!isFiltered) {
                            break;
                        }
                    }
                } else {
                    isFiltered = false;
                }
            } else {
                isFiltered = IsChildFiltered(row);
            }
            return isFiltered;
        }

        // returns true if no visible cell of a child row is matched by the filter
        private bool IsChildFiltered(Row row) {
            // With no visible columns the loop never runs and the row is kept.
            bool isFiltered = false;
            foreach(Column column in grid.Headers[1].VisibleColumns) {
                // Rows below level 1 get a null cell, which IsMatched treats as matched.
                var cell = row.Level == 1 ? row[column.Id] : null;
                isFiltered = !IsMatched(cell);
                if(!isFiltered) {
                    break;
                }
            }
            return isFiltered;
        }

        // this method is used to decide whether a cell is matched with the current filter
        private bool IsMatched(Cell cell) {
            bool match = true;
            // int.Equals(object) is true only for a boxed Int32 of the same value, so a long 12 or
            // the string "12" does not match.
            if(cell != null && matchValue != null)
                match = matchValue.Value.Equals(cell.Value);
            return match;
        }

        private void OnFilterUpdated(object sender, EventArgs e) {
            // updates the match value
            matchValue = null;
            int parsedValue;
            // NumberStyles.Number accepts surrounding spaces, a sign and the culture's group
            // separators, so "1,200" gives 1200 under an English culture.
            if(!string.IsNullOrEmpty(tbFilter.Text)
                && int.TryParse(tbFilter.Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out parsedValue)) {
                matchValue = parsedValue;
            }
            filter.NotifyUpdate();

            // updates the statistics
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }

        private void OnEnableHeadersChanged(object sender, EventArgs e) {
            grid.Headers[1].Visible = cbEnableHeaders.Checked;
        }

        private void OnFilterRootRows(object sender, EventArgs e) {
            // The match value is unchanged. Only the root-row rule differs, so the filter is
            // re-run without parsing.
            filter.NotifyUpdate();

            // updates the statistics
            lbVisibleRows.Text = grid.Rows.Count.ToString();
        }
    }
}
