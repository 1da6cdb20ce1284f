/*
 * Provides an editor that filters one grid column by comparing each row's value with a typed
 * pattern under a chosen condition. Each edit of the text box or condition saves the pair as a
 * FilterInfo in Column.Tag and installs a new PatternFilter as Column.Filter, so reopening the
 * editor for that column restores the previous input. The _suspendUpdates flag stops the change
 * handlers from acting while saved state is loaded into the controls or while an update is already
 * running. PatternFilter converts the pattern once, to the type of the first field it meets, and
 * compares each row's value against it; a true result from IsFiltered hides the row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Converters;
using System.Globalization;

namespace Cysavan.Wpf.Filters
{
    public partial class ComparableValueFilterControl : UserControl
    {
        /// <summary>
        /// True while the controls are being filled from saved state or while a filter update runs;
        /// the text and condition handlers do nothing while it is set.
        /// </summary>
        private bool _suspendUpdates;

        public ComparableValueFilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning a column loads its saved FilterInfo into the controls; with none saved, the
        /// condition returns to its default Less and the text is emptied. Setting Column to null
        /// leaves the controls unchanged.
        /// </summary>
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(Column), typeof(ComparableValueFilterControl), new FrameworkPropertyMetadata(null, OnChangeColumn));
        static void OnChangeColumn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ComparableValueFilterControl)d;
            // Without this, setting the text and condition below would fire the change handlers
            // and write a new FilterInfo and filter back onto the column while it is still being
            // loaded.
            control._suspendUpdates = true;
            if (control.Column != null)
            {
                var info = (FilterInfo)control.Column.Tag;
                if (info != null)
                {
                    control.tbFilter.Text = info.Pattern;
                    control.Condition = info.Condition;
                }
                else
                {
                    control.ClearValue(ConditionProperty);
                    control.tbFilter.Text = string.Empty;
                }
            }
            control._suspendUpdates = false;
        }

        public Column Column
        {
            get
            {
                return (Column)GetValue(ColumnProperty);
            }
            set
            {
                SetValue(ColumnProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Less and binds two-way, so a bound selector both shows and changes it.
        /// </summary>
        internal static readonly DependencyProperty ConditionProperty = DependencyProperty.Register("Condition", typeof(FilterCondition), typeof(ComparableValueFilterControl), new FrameworkPropertyMetadata(FilterCondition.Less, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnChangeCondition));
        static void OnChangeCondition(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ComparableValueFilterControl)d;
            if (!control._suspendUpdates && control.Column != null)
            {
                control._suspendUpdates = true;
                control.Column.Tag = new FilterInfo(control.Condition, control.tbFilter.Text);
                control.UpdateFilter();
                control._suspendUpdates = false;
            }
        }

        internal FilterCondition Condition
        {
            get
            {
                return (FilterCondition)GetValue(ConditionProperty);
            }
            set
            {
                SetValue(ConditionProperty, value);
            }
        }

        /// <summary>
        /// Focus is queued on the dispatcher instead of being set at once, so it runs after the
        /// control is placed in its new parent; the caret goes to the end of any restored text.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                tbFilter.Select(tbFilter.Text.Length, 0);
                Keyboard.Focus(tbFilter);
            }));
        }

        /// <summary>
        /// Clears both the filter and its saved input, so the editor starts empty the next time it
        /// opens for this column.
        /// </summary>
        void OnRemoveFilterMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Column != null)
            {
                Column.Filter = null;
                Column.Tag = null;
                Column.CloseFilter();
            }

        }

        /// <summary>
        /// Closes the editor but keeps the current filter and saved input.
        /// </summary>
        void OnCloseWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            Column.CloseFilter();
        }

        void OnTbFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_suspendUpdates && Column != null)
            {
                _suspendUpdates = true;
                Column.Tag = new FilterInfo(Condition, tbFilter.Text);
                UpdateFilter();
                _suspendUpdates = false;
            }
        }

        void UpdateFilter()
        {
            if (Column != null)
            {
                // An empty pattern means no filtering, but the FilterInfo in Tag still keeps the
                // empty text.
                Column.Filter = string.IsNullOrEmpty(tbFilter.Text) ? null : new PatternFilter(tbFilter.Text, Condition, Column);
            }
        }

        /// <summary>
        /// Enter only closes the editor; the filter was already applied as each keystroke changed
        /// the text.
        /// </summary>
        void OnTbFilterPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (Column != null)
                {
                    Column.CloseFilter();
                }
            }
        }

        /// <summary>
        /// Decides for each row whether the column's value fails the chosen comparison; each
        /// instance holds one pattern and converts it on first use.
        /// </summary>
        class PatternFilter : IFilter
        {
            static readonly GenericValueConverter Gvc = new GenericValueConverter();

            readonly string _pattern;
            readonly FilterCondition _condition;
            readonly Column _column;
            /// <summary>
            /// The type is cached before the conversion is tried, so a pattern that fails to
            /// convert is never retried and _cachedPattern stays null; every row is then shown.
            /// </summary>
            Type _cachedType;
            object _cachedPattern;

            public PatternFilter(string pattern, FilterCondition condition, Column column)
            {
                _pattern = pattern;
                _condition = condition;
                _column = column;
            }

            public bool IsFiltered(Row row)
            {
                if (_column != null && row.DataAccessor != null)
                {
                    var dataAccessor = row.DataAccessor;
                    // Fields are looked up by column Id when the accessor supports identifiers,
                    // otherwise by column position.
                    var field = dataAccessor.SupportsIdentifiers ? dataAccessor[_column.Id] : dataAccessor[_column.Index];
                    if (!string.IsNullOrEmpty(_pattern) && field != null)
                    {
                        // The type comes from the first field with a non-null FieldType; later
                        // rows are compared with that same converted pattern even if their field
                        // type differs.
                        if (_cachedType == null && field.FieldType != null)
                        {
                            _cachedType = field.FieldType;
                            try
                            {
                                _cachedPattern = Gvc.ConvertBack(_pattern, field.FieldType, null, CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }
                        var value = field.Value;
                        if (value != null && _cachedPattern != null)
                        {
                            var comparable = value as IComparable;
                            if (_cachedPattern != null)
                            {
                                // A value whose runtime type differs from the converted pattern's
                                // type cannot be compared with the pattern, so that row is hidden.
                                if (comparable != null && comparable.GetType() == _cachedPattern.GetType())
                                {
                                    // For example, with Less and a pattern converted to 10, a
                                    // value of 5 gives a negative result and stays visible, while
                                    // 12 gives a positive result and is hidden.
                                    var compareResult = comparable.CompareTo(_cachedPattern);
                                    // Each case returns true for rows that fail the condition,
                                    // because true hides the row. Equal and NotEqual use Equals
                                    // rather than the compare result, and a condition not listed
                                    // falls through to false.
                                    switch(_condition)
                                    {
                                        case FilterCondition.Less:
                                            return compareResult >= 0;
                                        case FilterCondition.LessOrEqual:
                                            return compareResult > 0;
                                        case FilterCondition.Greater:
                                            return compareResult <= 0;
                                        case FilterCondition.GreaterOrEqual:
                                            return compareResult < 0;
                                        case FilterCondition.Equal:
                                            return !Equals(_cachedPattern, value);
                                        case FilterCondition.NotEqual:
                                            return Equals(_cachedPattern, value);
                                    }
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Rows lacking a column, accessor, field, pattern, value or converted pattern are
                // shown.
                return false;
            }
        }

        /// <summary>
        /// Condition and pattern the user entered, kept in Column.Tag so the editor can restore
        /// them when it opens again.
        /// </summary>
        class FilterInfo
        {
            public FilterInfo(FilterCondition condition, string pattern)
            {
                Condition = condition;
                Pattern = pattern;
            }

            public FilterCondition Condition { get; set; }
            public string Pattern { get; set; }
        }
    }
}
