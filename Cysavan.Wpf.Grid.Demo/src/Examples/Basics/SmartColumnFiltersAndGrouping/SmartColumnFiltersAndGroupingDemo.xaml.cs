/*
 * Shows a grid with column filters and grouping. The constructor loads a fixed list of books into
 * the grid, selects a block of rows and ticks the grouping box. OnGroupRowsChanged reads that box
 * and either groups by Category and hides that column, or ungroups and shows the column again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

// <Description>Smart filters and grouping</Description>

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.SmartColumnFiltersAndGrouping
{
    [Example("Basics", "Smart filters and grouping", "Description_SmartColumnFiltersAndGroupingDemo")]
    public partial class SmartColumnFiltersAndGroupingDemo : UserControl
    {
        public SmartColumnFiltersAndGroupingDemo()
        {
            // The grid and cbGroupRows fields are created from the markup here, so this call must
            // come before any line that uses them.
            InitializeComponent();

            // ObservableCollection lets a bound grid see later additions and removals. The 26
            // books repeat categories and authors, so filters and groups get several rows per
            // value. Two books are priced 0M.
            IList<MyDataObject> dataObjects =
                new ObservableCollection<MyDataObject>()
                {
                    new MyDataObject("Family", "Paul Weston", "Torn Asunder", 8.99M),
                    new MyDataObject("Fiction", "Laura Finch", "Forbidden Fantasy", 5.99M),
                    new MyDataObject("Fantasy", "Mark Dunmore", "The Outlaw's Quest", 2.99M),
                    new MyDataObject("Fiction", "Mark Dunmore", "Keeper of the Books", 2.99M),
                    new MyDataObject("Fantasy", "Peter Halvorsen", "Frostborn: The Knight Quests", 2.99M),
                    new MyDataObject("Fantasy", "Peter Halvorsen", "Ghost Mimic", 1.99M),
                    new MyDataObject("Fiction", "Peter Halvorsen", "Ghost in the Pact", 1.99M),
                    new MyDataObject("Fiction", "Peter Halvorsen", "The Bronze Knight", 1.99M),
                    new MyDataObject("Fiction", "Anita Rao", "Guilt:Gift of Winter Spring", 0M),
                    new MyDataObject("Fiction", "Anita Rao", "How To Become Unpopular", 0M),
                    new MyDataObject("Fiction", "Victor Salas", "La Confederacion del Crimen", 2.99M),
                    new MyDataObject("History", "Victor Salas", "Der Aufstand des Zanj", 2.99M),
                    new MyDataObject("History", "Victor Salas", "El Emperio de Los Esclavos Coronados", 2.99M),
                    new MyDataObject("Adventure", "Victor Salas", "The Confederation of Crime", 2.99M),
                    new MyDataObject("Adventure", "Susan Marlowe", "On the Edge", 3.99M),
                    new MyDataObject("Adventure", "Susan Marlowe", "Ring Around the Rosie", 4.99M),
                    new MyDataObject("Fiction", "Susan Marlowe", "Falling Slowly", 4.99M),
                    new MyDataObject("Thriller", "Susan Marlowe", "The Captive", 4.99M),
                    new MyDataObject("Thriller", "Gary Stone", "Bad Blood", 2.99M),
                    new MyDataObject("Thriller", "Gary Stone", "The Maddalena Project", 2.99M),
                    new MyDataObject("Thriller", "Gary Stone", "The Code-breaker", 2.99M),
                    new MyDataObject("Fiction", "Gary Stone", "Julius and the Black Hand", 2.99M),
                    new MyDataObject("Fiction", "Gary Stone", "Julius and the Titanic", 2.99M),
                    new MyDataObject("Fiction", "Frank Delaney", "Turnaround Jack", 3.99M),
                    new MyDataObject("Fiction", "Frank Delaney", "The Dallas Deception", 3.99M),
                    new MyDataObject("Fiction", "Frank Delaney", "Dallas Drop: A Jack Kyle Mystery", 3.99M)
                };

            // The loop below indexes grid.Rows, so the source is attached first. Indexes 5 through
            // 14 select ten rows, "Ghost Mimic" to "On the Edge", when the rows are in source
            // order.
            grid.ItemsSource = dataObjects;

            // selection example
            for (int i = 5; i < 15; i++)
                grid.Rows[i].Selected = true;

            // The demo starts with the box ticked. OnGroupRowsChanged is what turns this state
            // into grouping.
            cbGroupRows.IsChecked = true;
        }

        /// <summary>
        /// The handler reads cbGroupRows directly rather than sender, so it gives the same result
        /// whatever control raised it.
        /// </summary>
        private void OnGroupRowsChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. Null, the indeterminate state, falls to the else
            // branch and ungroups just as unchecked does.
            if (cbGroupRows.IsChecked != null && cbGroupRows.IsChecked.Value)
            {
                // Headers[0] is the first header level, and the column is found by the string
                // "Category".
                grid.Headers[0]["Category"].Grouped = true;
                grid.Headers[0]["Category"].Visible = false;
            }
            else
            {
                // Both settings are reversed as a pair, so unticking brings the column back
                // ungrouped and visible.
                grid.Headers[0]["Category"].Grouped = false;
                grid.Headers[0]["Category"].Visible = true;
            }
        }
    }
}
