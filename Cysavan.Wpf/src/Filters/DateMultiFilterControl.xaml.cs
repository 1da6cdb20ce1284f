/*
 * Edits a date filter for one grid column through two date pickers, two comparison conditions and
 * a check box that turns the second condition on. Each change the user makes is saved as a
 * FilterInfo snapshot in Column.Tag and turned into a PatternFilter on Column.Filter. Assigning a
 * column restores the controls from that snapshot. The _suspendUpdates flag keeps control writes
 * made during a restore or a save from re-entering the save path.
 */
using System;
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

namespace Cysavan.Wpf.Filters
{
    /// <summary>
    /// Interaction logic for DateMultiFilterControl.xaml
    /// </summary>
    public partial class DateMultiFilterControl
    {
        /// <summary>
        /// Set while the control writes its own controls or saves state; the change callbacks and
        /// event handlers skip their work while it is true.
        /// </summary>
        private bool _suspendUpdates;

        public DateMultiFilterControl()
        {
            InitializeComponent();
        }

        #region Private classes

        /// <summary>
        /// Row predicate built from the editor state. IsFiltered returns true for a row whose date
        /// fails the first condition or, when enabled, the second, so a row passes only when it
        /// meets both.
        /// </summary>
        private class PatternFilter : IFilter
        {
            private readonly FilterCondition _condition1;
            private readonly FilterCondition _condition2;
            private readonly bool _enableCondition2;
            private DateTime? _date1;
            private DateTime? _date2;
            private readonly Column _column;

            public PatternFilter(FilterCondition condition1, FilterCondition condition2, bool enableCondition2, DateTime? date1, DateTime? date2, Column column)
            {
                _condition1 = condition1;
                _condition2 = condition2;
                _enableCondition2 = enableCondition2;
                _date1 = date1;
                _date2 = date2;
                _column = column;
            }

            #region Implementation of IFilter

            /// <summary>
            /// Only the date part is compared, so times of day are ignored. A cell that is empty or
            /// holds no DateTime, or a missing first date, leaves result true. With no column, no
            /// row is reported.
            /// </summary>
            public bool IsFiltered(Row row)
            {
                if (_column != null)
                {
                    bool result = true;

                    Cell cell = row[_column.Id];
                    object value = cell != null ? cell.Value : null;
                    if (value is DateTime && _date1.HasValue)
                    {
                        result = false;
                        DateTime dateTime = (DateTime) value;
                        DateTime v = dateTime.Date;
                        // Each case stores the negation of the named test: Less reports rows on or
                        // after the date, and Equal reports rows on any other day.
                        switch (_condition1)
                        {
                            case FilterCondition.Less:
                                result = v >= _date1.Value.Date;
                                break;
                            case FilterCondition.LessOrEqual:
                                result = v > _date1.Value.Date;
                                break;
                            case FilterCondition.Greater:
                                result = v <= _date1.Value.Date;
                                break;
                            case FilterCondition.GreaterOrEqual:
                                result = v < _date1.Value.Date;
                                break;
                            case FilterCondition.Equal:
                                result = !Equals(v, _date1.Value.Date);
                                break;
                            case FilterCondition.NotEqual:
                                result = Equals(v, _date1.Value.Date);
                                break;
                        }
                        // OR-ing keeps a row only if it also meets the second condition. Example:
                        // with Greater than day 10 and Less than day 20, day 15 gives false |
                        // false = false and passes, while day 25 gives false | true and is
                        // reported. A missing second date skips this step.
                        if (_enableCondition2 && _date2.HasValue)
                        {
                            switch (_condition2)
                            {
                                case FilterCondition.Less:
                                    result |= v >= _date2.Value.Date;
                                    break;
                                case FilterCondition.LessOrEqual:
                                    result |= v > _date2.Value.Date;
                                    break;
                                case FilterCondition.Greater:
                                    result |= v <= _date2.Value.Date;
                                    break;
                                case FilterCondition.GreaterOrEqual:
                                    result |= v < _date2.Value.Date;
                                    break;
                                case FilterCondition.Equal:
                                    result |= !Equals(v, _date2.Value.Date);
                                    break;
                                case FilterCondition.NotEqual:
                                    result |= Equals(v, _date2.Value.Date);
                                    break;
                            }
                        }
                    }
                    return result;
                }
                return false;
            }

            #endregion
        }

        /// <summary>
        /// Snapshot of the editor state kept in Column.Tag, so reopening the editor for a column
        /// shows the last conditions and dates.
        /// </summary>
        private class FilterInfo
        {
            public FilterInfo(FilterCondition condition1, FilterCondition condition2, bool enableCondition2, DateTime? pattern1, DateTime? pattern2)
            {
                Condition1 = condition1;
                Condition2 = condition2;
                EnableCondition2 = enableCondition2;
                Pattern1 = pattern1;
                Pattern2 = pattern2;
            }

            public FilterCondition Condition1 { get; private set; }
            public FilterCondition Condition2 { get; private set; }
            public bool EnableCondition2 { get; private set; }
            public DateTime? Pattern1 { get; private set; }
            public DateTime? Pattern2 { get; private set; }
        }

        #endregion

        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(Column), typeof(DateMultiFilterControl), 
            new FrameworkPropertyMetadata(null, OnChangeColumn));

        /// <summary>
        /// Restores the controls for a newly set column with updates suspended, so the writes below
        /// neither replace the saved tag nor rebuild the filter. Column.Filter is left as it is.
        /// </summary>
        private static void OnChangeColumn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DateMultiFilterControl)d;
            control._suspendUpdates = true;
            if (control.Column != null)
            {
                // Column.Tag must be null or a FilterInfo here; any other type makes the cast
                // throw.
                var tag = (FilterInfo) control.Column.Tag;

                if (tag != null)
                {
                    control.datePicker1.SelectedDate = tag.Pattern1;
                    control.Condition1 = tag.Condition1;
                    control.cbAnd.IsChecked = tag.EnableCondition2;
                    control.datePicker2.SelectedDate = tag.Pattern2;
                    control.Condition2 = tag.Condition2;
                }
                else
                {
                    // With no saved state, both conditions return to their default Less, the
                    // second condition is turned off and both pickers show today.
                    control.ClearValue(Condition1Property);
                    control.ClearValue(Condition2Property);
                    control.cbAnd.IsChecked = false;
                    control.datePicker1.SelectedDate = DateTime.Now;
                    control.datePicker2.SelectedDate = DateTime.Now;
                }
            }
            control._suspendUpdates = false;
        }

        public Column Column
        {
            get { return (Column)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        /// <summary>
        /// Two-way by default so a selector in the markup can write to it; changes go through
        /// OnChangeCondition1.
        /// </summary>
        internal static readonly DependencyProperty Condition1Property = DependencyProperty.Register("Condition1", typeof(FilterCondition), typeof(DateMultiFilterControl),
            new FrameworkPropertyMetadata(FilterCondition.Less, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnChangeCondition1));

        /// <summary>
        /// A user change of the first condition saves the full editor state and rebuilds the
        /// filter. The flag is raised meanwhile so nothing triggered by the save runs it again.
        /// </summary>
        private static void OnChangeCondition1(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DateMultiFilterControl)d;
            if (control.Column != null && !control._suspendUpdates)
            {
                control._suspendUpdates = true;
                control.Column.Tag = new FilterInfo(control.Condition1, control.Condition2, control.cbAnd.IsChecked??false, control.datePicker1.SelectedDate, control.datePicker2.SelectedDate);
                control.UpdateFilter();
                control._suspendUpdates = false;
            }
        }

        internal FilterCondition Condition1
        {
            get { return (FilterCondition)GetValue(Condition1Property); }
            set { SetValue(Condition1Property, value); }
        }

        internal static readonly DependencyProperty Condition2Property = DependencyProperty.Register("Condition2", typeof(FilterCondition), typeof(DateMultiFilterControl),
            new FrameworkPropertyMetadata(FilterCondition.Less, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnChangeCondition2));

        /// <summary>
        /// Same save and rebuild as OnChangeCondition1, for the second condition.
        /// </summary>
        private static void OnChangeCondition2(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DateMultiFilterControl)d;
            if (control.Column != null && !control._suspendUpdates)
            {
                control._suspendUpdates = true;
                control.Column.Tag = new FilterInfo(control.Condition1, control.Condition2, control.cbAnd.IsChecked??false, control.datePicker1.SelectedDate, control.datePicker2.SelectedDate);
                control.UpdateFilter();
                control._suspendUpdates = false;
            }
        }

        internal FilterCondition Condition2
        {
            get { return (FilterCondition)GetValue(Condition2Property); }
            set { SetValue(Condition2Property, value); }
        }

        #region Event overriddes

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Queued on the dispatcher rather than run now, so focus moves to the first picker
            // after the current work finishes and the control sits in its new parent.
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                                                           {
                                                               Keyboard.Focus(datePicker1);
                                                           }));
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Clears both the filter and the saved tag, so the next time the editor opens for this
        /// column it shows the defaults.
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

        /// <summary>
        /// Closes without touching the filter, so the current filter stays applied.
        /// </summary>
        private void OnCloseWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            Column.CloseFilter();
        }

        /// <summary>
        /// Saves the state and rebuilds the filter for a date change, unless the change came from a
        /// restore.
        /// </summary>
        private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_suspendUpdates)
            {
                _suspendUpdates = true;
                if (Column != null)
                {
                    Column.Tag = new FilterInfo(Condition1, Condition2, cbAnd.IsChecked??false, datePicker1.SelectedDate, datePicker2.SelectedDate);
                    UpdateFilter();
                }
                _suspendUpdates = false;
            }
        }

        /// <summary>
        /// The check box decides whether the second condition takes part; toggling it saves the
        /// state and rebuilds the filter.
        /// </summary>
        private void OnAndCheckChanged(object sender, RoutedEventArgs e)
        {
            if (!_suspendUpdates)
            {
                _suspendUpdates = true;
                if (Column != null)
                {
                    Column.Tag = new FilterInfo(Condition1, Condition2, cbAnd.IsChecked??false, datePicker1.SelectedDate, datePicker2.SelectedDate);
                    UpdateFilter();
                }
                _suspendUpdates = false;
            }
        }

        /// <summary>
        /// Without a first date, no filter is set and every row shows. A null second date is
        /// allowed and only skips the second condition. Each call creates a new PatternFilter
        /// holding the values read now.
        /// </summary>
        private void UpdateFilter()
        {
            if (Column != null)
            {
                Column.Filter = datePicker1.SelectedDate == null ? null : new PatternFilter(Condition1, Condition2, cbAnd.IsChecked??false, datePicker1.SelectedDate, datePicker2.SelectedDate, Column);
            }
        }

        /// <summary>
        /// Escape closes the editor and keeps the current filter.
        /// </summary>
        private void OnFilterPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (Column != null)
                {
                    Column.CloseFilter();
                }
            }
        }

        #endregion
    }
}
