/*
 * Shows a single-choice list of the distinct values a grid column holds, led by an entry for all
 * values, and filters the column to the value picked. Setting Column scans the rows that pass the
 * grid's filter, collects and sorts their values, and reselects the value saved in Column.Tag.
 * Picking a row stores its raw value in Column.Tag, sets an EqualityFilter (or none for the all
 * entry) and closes the editor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Cysavan.Wpf.Controls;
using Action = System.Action;
using Binding = System.Windows.Data.Binding;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Cysavan.Wpf.Properties;

namespace Cysavan.Wpf.Filters
{
    public partial class ValueListFilterControl
    {
        /// <summary>
        /// True while the list selection is set from code; OnGridRowSelectionChanged ignores
        /// selection changes while it is set.
        /// </summary>
        private bool _suspendUpdates;

        public ValueListFilterControl()
        {
            InitializeComponent();
        }

        #region private classes

        /// <summary>
        /// One list entry, holding the raw cell value used for matching and the cell text shown.
        /// ToString returns the text, so a null text shows as empty.
        /// </summary>
        private class FilteredValue
        {
            private readonly string _text;
            private readonly object _value;

            public FilteredValue(object value, string text)
            {
                _value = value;
                _text = text;
            }

            public object Value
            {
                get { return _value; }
            }

            public string Text
            {
                get { return _text; }
            }

            public override string ToString()
            {
                return string.Format("{0}", _text);
            }
        }

        /// <summary>
        /// Reports every row whose cell value differs from the chosen value, so only matching rows
        /// pass. A null value or a null column reports no row.
        /// </summary>
        private class EqualityFilter : IFilter
        {
            private readonly Column _column;
            private readonly object _value;

            public EqualityFilter(object value, Column column)
            {
                _value = value;
                _column = column;
            }

            #region Implementation of IFilter

            public bool IsFiltered(Row row)
            {
                if (_column != null)
                {
                    object value = _value;
                    if (value != null)
                    {
                        Cell cell = row[_column.Id];
                        object other = cell == null ? null : cell.Value;

                        if (_value != null)
                        {
                            // Equals uses the value's own Equals, so boxed numbers of different
                            // types, such as int 5 and long 5, count as different.
                            return !Equals(_value, other);
                        }
                        return false;
                    }
                }
                return false;
            }

            #endregion
        }

        #endregion

        #region DependencyProperty Column

        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(Column), typeof(ValueListFilterControl),
            new FrameworkPropertyMetadata(null, OnChangeColumn));

        /// <summary>
        /// Builds the value list from the new column's grid. With no column, header or grid, the
        /// list holds only the all entry.
        /// </summary>
        private static void OnChangeColumn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ValueListFilterControl) d;
            var newColumn = (Column)e.NewValue;
            GridControl grid = newColumn != null && newColumn.Header != null ? newColumn.Header.Grid : null;
            // Keyed by the raw value, so each value appears once and keeps the text of the first
            // cell found with it.
            var values = new Dictionary<object, FilteredValue>();
            if (grid != null)
            {
                foreach (Row row in grid.Nodes)
                {
                    Row incapsulated = row;
                    bool isGroup = false;
                    // Follows first children down to the first non-group row. All non-group rows
                    // under the group row are then read in place of it.
                    while (incapsulated != null && incapsulated.IsGroup)
                    {
                        isGroup = true;
                        incapsulated = incapsulated.Children.Count > 0 ? incapsulated.Children[0] : null;
                    }
                    if (incapsulated != null)
                    {
                        // For a group row, every leaf below it that passes the grid filter adds
                        // its value; a plain row adds its own value if it passes.
                        if (isGroup)
                        {
                            foreach (Row enumerateRow in GetLeaves(row))
                            {
                                if (enumerateRow.Grid.Filter == null || !enumerateRow.Grid.Filter.IsFiltered(enumerateRow))
                                {
                                    Cell cell = enumerateRow[newColumn.Id];
                                    var value = cell == null ? null : cell.Value;
                                    if (value != null && !values.ContainsKey(value))
                                    {
                                        var elem = new FilteredValue(value, cell.Text);
                                        values.Add(value, elem);
                                    }
                                }
                            }
                        }
                        else if (incapsulated != null)
                        {
                            if (row.Grid.Filter == null || !row.Grid.Filter.IsFiltered(row))
                            {
                                Cell cell = row[newColumn.Id];
                                var value = cell == null ? null : cell.Value;
                                if (value != null && !values.ContainsKey(value))
                                {
                                    var elem = new FilteredValue(value, cell.Text);
                                    values.Add(value, elem);
                                }
                            }
                        }
                    }
                }
            }

            var sorted = new List<FilteredValue>(values.Values);
            // Values of the same comparable type sort by their own order, so 9 comes before 10.
            // Values of different types, or without IComparable, sort by ordinal text, where "10"
            // comes before "9".
            sorted.Sort((x, y) =>
            {
                if (x.Value.GetType() == y.Value.GetType())
                {
                    if (x.Value is IComparable)
                    {
                        return ((IComparable)x.Value).CompareTo(y.Value);
                    }
                }
                return string.Compare(x.Text, y.Text, StringComparison.Ordinal);
            });
            // The all entry has a null value, which OnGridRowSelectionChanged turns into no
            // filter.
            sorted.Insert(0, new FilteredValue(null, Properties.Resources.Filter_All));
            control.grid.ItemsSource = sorted;
            if (sorted.Count > 0)
            {
                control._suspendUpdates = true;

                // Column.Tag holds the raw value picked last time, and its row is selected again.
                // If no row's value equals it, nothing stays selected.
                object tag = control.Column == null ? null : control.Column.Tag;
                if (tag != null)
                {
                    control.grid.Selection.Clear();
                    foreach (Row row in control.grid.Rows)
                    {
                        if (Equals(((FilteredValue)row.DataObject).Value, tag))
                        {
                            row.Selected = true;
                            break;
                        }
                    }
                }
                else
                {
                    // With no saved value, the all entry at index 0 is selected.
                    control.grid.Selection.Clear();
                    control.grid.Rows[0].Selected = true;
                }

                control._suspendUpdates = false;
            }
        }

        /// <summary>
        /// Yields the non-group rows below a group, depth first in child order, descending through
        /// nested groups.
        /// </summary>
        private static IEnumerable<Row> GetLeaves(Row group)
        {
            foreach (Row child in group.Children)
            {
                if (child.IsGroup)
                {
                    foreach (Row leaf in GetLeaves(child))
                    {
                        yield return leaf;
                    }
                }
                else
                {
                    yield return child;
                }
            }
        }

        public Column Column
        {
            get { return (Column)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        #endregion

        #region Events overriddes

        /// <summary>
        /// Sets the list up for single selection without lasso, focus or blinking, and hides the
        /// first header. It runs on every parent change, applying the same settings each time.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            grid.SettingsSelection.Enabled = true;
            grid.SettingsSelection.MultipleEnabled = false;
            grid.SettingsSelection.LassoEnabled = false;
            grid.SettingsFocus.Enabled = false;
            grid.SettingsBlinking.Enabled = false;
            grid.Headers[0].Visible = false;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Removes the filter and forgets the saved value, so the next list opens on the all entry.
        /// </summary>
        private void OnRemoveFilterMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Column != null)
            {
                Column.Filter = null;
                Column.Tag = null;
                Column.CloseFilter();
            }
        }

        private void OnCloseWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            Column.CloseFilter();
        }

        /// <summary>
        /// A pick made by the user: the all entry clears the filter, any other value keeps only
        /// rows equal to it, and the editor closes at once.
        /// </summary>
        private void OnGridRowSelectionChanged(object sender, GridControlRowEventArgs e)
        {
            if (!_suspendUpdates)
            {
                _suspendUpdates = true;
                if (Column != null)
                {
                    Column.Tag = ((FilteredValue)e.Row.DataObject).Value;
                    Column.Filter = Column.Tag == null ? null : new EqualityFilter(Column.Tag, Column);
                    Column.CloseFilter();
                }
                _suspendUpdates = false;
            }
        }

        #endregion
    }
}
