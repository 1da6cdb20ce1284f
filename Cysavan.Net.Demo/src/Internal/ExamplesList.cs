/*
 * Navigation list that scans the demo assembly for Control subclasses carrying ExampleAttribute.
 * It shows them in a grid with one top-level row per group and each example as a child row.
 * Selecting an example row asks Holder to show its content document, or the example type when it
 * has no document. A group row, or an emptied selection, shows the main content page. Holder must
 * be set before any selection happens, because the handler calls it directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Internal {
    public partial class ExamplesList : UserControl {
        private ExampleHolder holder;

        public ExamplesList() {
            InitializeComponent();
            grid.SelectionChanged += OnRowSelectionChanged;
            grid.Selection.MultipleEnabled = false;
            grid.Headers.Add(new Header());
            grid.Headers.Add(new Header());
            grid.Headers[0].Add(new Column("0"));
            grid.Headers[0]["0"].SortDirection = SortDirection.Ascending;
            grid.Headers[0].Visible = false;
            grid.Headers[1].Add(new Column("0"));
            grid.Headers[1]["0"].SortDirection = SortDirection.Ascending;
            grid.Headers[1].Visible = false;
            // Maps each group name to its top-level row, so examples in the same group share one
            // parent. For example, two "Features" examples produce one "Features" row with two
            // children.
            Dictionary<string, Row> groups = new Dictionary<string, Row>();
            foreach (Type type in typeof(MainForm).Assembly.GetTypes()) {
                if (type.IsSubclassOf(typeof(Control))) {
                    // Only the first ExampleAttribute is used, and the false argument skips
                    // attributes inherited from base classes.
                    ExampleAttribute[] attrs = (ExampleAttribute[])type.GetCustomAttributes(typeof(ExampleAttribute), false);
                    if (attrs.Length > 0) {
                        Row row;
                        if (!groups.TryGetValue(attrs[0].Group, out row)) {
                            row = grid.Rows.Add(new string[] { attrs[0].Group });
                            groups.Add(attrs[0].Group, row);
                        }
                        // Only these child rows get a Tag. OnRowSelectionChanged relies on this: a
                        // null Tag marks a group row.
                        row.Add(new string[] { attrs[0].Name }).Tag = new ExampleInfo(attrs[0], type);
                        row.Expanded = true;
                    }
                }
            }
            grid.Headers[0].AdjustColumns(false, false);
            grid.Headers[1].AdjustColumns(false, false);

            grid.Headers[0].Appearance.EvenRows.BackColor = Color.FromArgb(0xD9, 0xEB, 0xFE);
            grid.Headers[0].Appearance.EvenRows.GradientEnabled = true;
            grid.Headers[0].Appearance.EvenRows.GradientDirection = GradientDirection.Vertical;
            grid.Headers[0].Appearance.EvenRows.GradientEndBackColor = Color.FromArgb(0xB3, 0xD1, 0xEE);
            grid.Headers[0].Appearance.OddRows.BackColor = Color.FromArgb(0xD9, 0xEB, 0xFE);
            grid.Headers[0].Appearance.OddRows.GradientEnabled = true;
            grid.Headers[0].Appearance.OddRows.GradientDirection = GradientDirection.Vertical;
            grid.Headers[0].Appearance.OddRows.GradientEndBackColor = Color.FromArgb(0xB3, 0xD1, 0xEE);

            grid.Headers[1].Appearance.EvenRows.BackColor = Color.FromArgb(0xFE, 0xFA, 0xF1);
            grid.Headers[1].Appearance.EvenRows.GradientEnabled = true;
            grid.Headers[1].Appearance.EvenRows.GradientDirection = GradientDirection.Vertical;
            grid.Headers[1].Appearance.EvenRows.GradientEndBackColor = Color.FromArgb(0xFC, 0xED, 0xD2);
            grid.Headers[1].Appearance.OddRows.BackColor = Color.FromArgb(0xFE, 0xFA, 0xF1);
            grid.Headers[1].Appearance.OddRows.GradientEnabled = true;
            grid.Headers[1].Appearance.OddRows.GradientDirection = GradientDirection.Vertical;
            grid.Headers[1].Appearance.OddRows.GradientEndBackColor = Color.FromArgb(0xFC, 0xED, 0xD2);
        }

        public ExampleHolder Holder {
            get { return holder; }
            set { holder = value; }
        }

        private void OnRowSelectionChanged(object sender, GridRowEventArgs e) {
            if (e.Row.Selected) {
                ExampleInfo ei = (ExampleInfo)e.Row.Tag;
                if (ei != null) {
                    GC.Collect();
                    // The content viewer gets the info and the holder along with the document
                    // path. Without a document, the holder receives the example's type directly.
                    if (!string.IsNullOrEmpty(ei.MetaData.ContentDoc)) {
                        holder.SetControl(new ContentViewer(ei.MetaData.ContentDoc, ei, holder));
                    } else {
                        holder.SetControl(ei.ExampleType);
                    }
                } else {
                    holder.SetControl(new ContentViewer("//content/main", null, holder));
                }
            } else {
                // A deselect while another row is still selected changes nothing. Only an empty
                // selection returns to the main page.
                if (e.Grid.Selection.Count == 0) {
                    holder.SetControl(new ContentViewer("//content/main", null, holder));
                }
            }
        }
    }
}
