/*
 * Builds the navigation list of demo examples and switches the shown example when the focused row
 * changes. The constructor sets up a single hidden, sorted column. It then scans the assembly for
 * Control subclasses that carry an ExampleAttribute and files each one under a group row, with its
 * ExampleInfo stored in the row's Tag. Group rows are level 0 and example rows level 1, which the
 * paint and hover handlers use to style them. Holder must be set before any row gets focus, since
 * the focus handler loads examples into it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using System.Reflection;
using Cysavan.Net.Theming;
using System.Drawing;

namespace Cysavan.Net.Demo.Internal
{
    public partial class ExamplesList : UserControl
    {
        public ExamplesList()
        {
            InitializeComponent();
            grid.PaintRow += OnPaintRow;
            grid.PaintCell += OnPaintCell;
            grid.CellEnter += OnCellEnter;
            grid.CellLeave += OnCellLeave;
            grid.FocusedRowChanged += OnFocusedRowChanged;
            grid.Selection.MultipleEnabled = false;
            grid.Headers.Add(new Header());
            grid.Headers[0].Add(new Column("0"));
            grid.Headers[0]["0"].SortDirection = SortDirection.Ascending;
            grid.Headers[0].Visible = false;
            grid.Headers[0]["0"].Resizable = false;
            grid.Headers[0].StretchMode = ColumnStretchMode.All;
            // Maps a group name to its top-level row, so each group gets one row however many
            // examples share it.
            Dictionary<string, Row> groups = new Dictionary<string, Row>();
            foreach (var type in typeof(MainForm).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(Control)))
                {
                    // Inherited attributes are not read, and only the first attribute on a type is
                    // used.
                    ExampleAttribute[] attributes = (ExampleAttribute[])type.GetCustomAttributes(typeof(ExampleAttribute), false);
                    if (attributes.Length > 0)
                    {
                        Row groupRow;
                        if (!groups.TryGetValue(attributes[0].Group, out groupRow))
                        {
                            groupRow = grid.Rows.Add(new string[] { attributes[0].Group });
                            groups.Add(attributes[0].Group, groupRow);
                        }
                        // OnFocusedRowChanged reads this Tag back; group rows get no Tag.
                        groupRow.Add(new string[] { attributes[0].Name }).Tag = new ExampleInfo(attributes[0], type);
                        groupRow.Expanded = true;
                    }
                }
            }
        }

        private void OnCellLeave(object sender, GridCellEventArgs e)
        {
            // Repaints the cell being left, so the hover tint drawn in OnPaintCell is cleared.
            e.Cell.Invalidate();
        }

        private void OnPaintRow(object sender, PaintRowEventArgs e)
        {
            switch (e.Row.Level)
            {
                case 0:
                    e.Appearance.BackColor = Color.FromArgb(217, 235, 254);
                    e.Appearance.GradientEnabled = true;
                    e.Appearance.GradientDirection = GradientDirection.ToRight;
                    e.Appearance.GradientEndBackColor = Color.FromArgb(179, 209, 238);
                    break;
                case 1:
                    e.Appearance.BackColor = Color.FromArgb(254, 250, 241);
                    e.Appearance.GradientEnabled = true;
                    e.Appearance.GradientDirection = GradientDirection.ToRight;
                    e.Appearance.GradientEndBackColor = Color.FromArgb(252, 237, 210);
                    break;
            }
        }

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            if (e.Cell.Row.Level > 0)
            {
                // Tints an example cell while the mouse is over it, checking the live cursor
                // position at paint time.
                if (e.Cell.VisibleBounds.Contains(e.Grid.PointToClient(Cursor.Position)))
                {
                    PaintHelper.AlphaBlend(e.Appearance, Color.FromArgb(150, 217, 235, 254));
                }
            }
        }

        private void OnCellEnter(object sender, GridCellEventArgs e)
        {
            if (e.Cell != null && e.Cell.Row != null && e.Cell.Row.Level > 0)
            {
                // Example cells flash a 200 ms highlight in the same tint as the hover colour when
                // entered; group rows are skipped by the level check.
                e.Cell.Highlight(TimeSpan.FromMilliseconds(200), Color.FromArgb(150, 217, 235, 254));
            }
        }

        public ExampleHolder Holder
        {
            get { return _holder; }
            set { _holder = value; }
        }

        private void OnFocusedRowChanged(object sender, FocusedRowEventArgs e)
        {
            if (e.NewFocusedRow != null)
            {
                // Group rows have a null Tag, which leads to the default description below.
                ExampleInfo info = (ExampleInfo)e.NewFocusedRow.Tag;

                if (info != null)
                {
                    // Forces a garbage collection before each switch to another example.
                    GC.Collect();
                    // With Ctrl held, the example opens in its own window and the main holder
                    // falls back to the default description.
                    if ((ModifierKeys & Keys.Control) != 0)
                    {
                        FormExampleHolder form = new FormExampleHolder();
                        form.Text = string.Format("Cysavan: {0}", info.MetaData.Name);
                        form.SetControl(info.ExampleType);
                        form.Show(this);
                        _holder.SetControl(new DefaultDescription());
                    }
                    else
                    {
                        _holder.SetControl(info.ExampleType);
                    }
                }
                else
                {
                    _holder.SetControl(new DefaultDescription());
                }
            }
            else
                if (e.Grid.Selection.Count == 0)
                {
                    _holder.SetControl(new DefaultDescription());
                }
        }
    }
}
