/*
 * Times the grid's row filter, which is driven by one text box and three radio buttons for exact
 * integer, substring and wildcard matching. Each text or mode change rebuilds the cached criteria
 * in UpdateFilter, calls FilterRefresh and shows the elapsed milliseconds in FilterSpeed. The grid
 * calls IsFiltered for each row, and IsFiltered tests the row's visible cells through IsMatched
 * against those cached fields. VisibleRowCount is recomputed from the top and bottom visible rows
 * after resizes and row count edits. DataObject supplies ten random integer fields for the rows.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.ExamplesHelper;
using Cysavan.Wpf.Grid.Demo.Internal;
using Cysavan.Wpf.Utils;
 
namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.FilterPerformance
{
    /// <summary>
    /// Interaction logic for FilterPerformanceDemo.xaml
    /// </summary>
    [Example("Performance", "Filter performance", "Description_FilterPerformance")]
    public partial class FilterPerformanceDemo
    {
        #region Constructors
 
        /// <summary>
        /// Constructor
        /// </summary>
        public FilterPerformanceDemo()
        {
            InitializeComponent();
            // The match fields stay null until the first UpdateFilter, so until then IsMatched
            // treats every cell as matched.
            grid.Filter = new Filter(IsFiltered);
        }
        #endregion
 
        #region Depenency properties
 
        /// <summary>
        /// Registered without metadata, so it reads 0 until UpdateVisibleRowCount first sets it.
        /// </summary>
        internal static readonly DependencyProperty VisibleRowCountProperty =
            DependencyProperty.Register("VisibleRowCount", typeof(int), typeof(FilterPerformanceDemo));
 
        internal int VisibleRowCount
        {
            get { return (int)GetValue(VisibleRowCountProperty); }
            set { SetValue(VisibleRowCountProperty, value); }
        }
 
        /// <summary>
        /// Holds the last measured time as text in the form "{value} ms", set after a filter
        /// refresh or a row count update.
        /// </summary>
        internal static readonly DependencyProperty FilterSpeedProperty =
            DependencyProperty.Register("FilterSpeed", typeof(string), typeof(FilterPerformanceDemo));
 
        internal string FilterSpeed
        {
            get { return (string)GetValue(FilterSpeedProperty); }
            set { SetValue(FilterSpeedProperty, value); }
        }
        #endregion
 
        #region Public methods
 
        ///<summary>
        /// Indicates that specified cell's content matched with current filter criteria
        ///</summary>
        ///<param name="cell">cell</param>
        ///<returns>true - matched, false - not matched</returns>
        public bool IsMatched(Cell cell)
        {
            // A cell counts as matched when it is null, when no branch applies, or when the
            // checked mode has no usable criterion, so an empty filter text matches every cell in
            // all three modes.
            bool filtered = true;
            if (cell != null)
            {
                if (rbValueComparing.IsChecked.Value && _matchValue != null)
                {
                    // The boxed int equals cell.Value only when the cell holds an int of the same
                    // value, so 5 does not match a long or the string "5".
                    filtered = Equals(_matchValue.Value, cell.Value);
                }
                else if (rbStringComparing.IsChecked.Value && string.IsNullOrEmpty(_matchString) == false)
                {
                    // Contains is ordinal and case-sensitive, so "ab" matches "xaby" but not "AB".
                    filtered = cell.Text.Contains(_matchString);
                }
                else if (rbRegularExpression.IsChecked.Value && _regExpression != null)
                {
                    try
                    {
                        // Only the start is anchored, so the pattern matches a prefix, ignoring
                        // case. For example, "ab*" becomes "^ab.*" and matches "ABCD", and "a?c"
                        // becomes "^a.c" and matches "abcx".
                        filtered = Regex.IsMatch(cell.Text, "^" + _regExpression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    catch
                    {
                        // Any exception, such as one from an unbalanced pattern like "(", counts
                        // the cell as matched.
                        filtered = true;
                    }
                }
            }
            return filtered;
        }
        #endregion
 
        #region Private methods
        /// <summary>
        /// Returns true only when no visible column of the first header has a matching cell,
        /// because the loop exits with false at the first match. With no visible columns it returns
        /// false.
        /// </summary>
        private bool IsFiltered(Row row)
        {
            var filtered = false;
            foreach (var column in grid.Headers[0].VisibleColumns)
            {
                filtered = !IsMatched(row[column.Id]);
                if (!filtered) break;
            }
            return filtered;
        }
 
        private void tbRowCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            var dt = DateTime.Now;
            // Pushes the text to whatever source the box is bound to, and the time that push takes
            // is shown as the filter speed.
            tbRowCount.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            var span = DateTime.Now - dt;
            FilterSpeed = string.Format("{0} ms", span.TotalMilliseconds);
            UpdateVisibleRowCount();
        }
 
        private void UpdateVisibleRowCount()
        {
            var tvr = grid.Rows.TopVisibleRow;
            var bvr = grid.Rows.BottomVisibleRow;
            // Counts the visible indexes inclusively, so top 10 and bottom 34 give 25. If either
            // end is null, the count is 0.
            VisibleRowCount = tvr != null && bvr != null ? bvr.VisibleIndex - tvr.VisibleIndex + 1 : 0;
        }
 
        /// <summary>
        /// Criteria cached by UpdateFilter for IsMatched, which consults only the field of the
        /// checked mode.
        /// </summary>
        private int? _matchValue;
        private string _matchString;
        private string _regExpression;
 
        private void UpdateFilter()
        {
            _matchValue = null;
            int val;
            // Parsing trims the text and uses the current culture with NumberStyles.Number, so
            // group separators are accepted. Non-numeric text leaves _matchValue null.
            if (string.IsNullOrEmpty(tbFilter.Text) == false
                && int.TryParse(tbFilter.Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out val))
            {
                _matchValue = val;
            }
 
            // The raw, untrimmed text serves the substring mode and also seeds the wildcard
            // pattern.
            _matchString = tbFilter.Text;
            _regExpression = _matchString ?? string.Empty;
            // Only * and ? are translated, and every other character, including regex
            // metacharacters such as "." or "(", passes into the pattern unchanged.
            _regExpression = _regExpression.Replace("*", ".*");
            _regExpression = _regExpression.Replace("?", ".");
            var dt = DateTime.Now;
            // All criteria fields are assigned before this refresh, so the timed refresh runs
            // against the new filter.
            grid.FilterRefresh(); // need to refresh
            var span = DateTime.Now - dt;
            FilterSpeed = string.Format("{0} ms", span.TotalMilliseconds);
        }
 
        private void grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateVisibleRowCount();
        }
 
        private void tbFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateFilter();
        }
 
        /// <summary>
        /// Each mode switch rebuilds the criteria and refreshes, because IsMatched reads the radio
        /// buttons on every call.
        /// </summary>
        private void rbValueComparing_Checked(object sender, RoutedEventArgs e)
        {
            UpdateFilter();
        }
 
        private void rbStringComparing_Checked(object sender, RoutedEventArgs e)
        {
            UpdateFilter();
        }
 
        private void rbRegularExpression_Checked(object sender, RoutedEventArgs e)
        {
            UpdateFilter();
        }
        #endregion
    }
 
    /// <summary>
    /// Sample data object
    /// </summary>
    public class DataObject
    {
        /// <summary>
        /// Each field is r.Next() modulo a bound, and Next is never negative, so Value1 lies in 0
        /// to 99. A null Random leaves all ten fields at 0.
        /// </summary>
        public DataObject(Random r)
        {
            if (r != null)
            {
                Value0 = r.Next() % 30;
                Value1 = r.Next() % 100;
                Value2 = r.Next() % 200;
                Value3 = r.Next() % 400;
                Value4 = r.Next() % 30;
                Value5 = r.Next() % 600;
                Value6 = r.Next() % 30;
                Value7 = r.Next() % 800;
                Value8 = r.Next() % 900;
                Value9 = r.Next() % 1000;
            }
        }
 
        #region Public properties
        /// <summary>
        /// Each property is exposed under the field id in its Data.Field attribute, Id0 through
        /// Id9.
        /// </summary>
        [Data.Field("Id0")]
        public int Value0 { get; private set; }
        [Data.Field("Id1")]
        public int Value1 { get; private set; }
        [Data.Field("Id2")]
        public int Value2 { get; private set; }
        [Data.Field("Id3")]
        public int Value3 { get; private set; }
        [Data.Field("Id4")]
        public int Value4 { get; private set; }
        [Data.Field("Id5")]
        public int Value5 { get; private set; }
        [Data.Field("Id6")]
        public int Value6 { get; private set; }
        [Data.Field("Id7")]
        public int Value7 { get; private set; }
        [Data.Field("Id8")]
        public int Value8 { get; private set; }
        [Data.Field("Id9")]
        public int Value9 { get; private set; }
        #endregion
    }
}
