/*
 * Binds the log grid to Logger.Messages, sorts it ascending by Date and scrolls each new row into
 * view. It also clears any explicit Width and Height on each tab's content. When the selected tab
 * changes, newly selected content that implements IActivable is activated first, and content that
 * was removed is deactivated after that.
 */
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Benchmark.Utils;

namespace Cysavan.Wpf.Grid.Benchmark
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            logger.RowAdded += (sender, e) => e.Row.EnsureVisible();
            logger.ItemsSource = Logger.Messages;
            // This line needs the grid's first header to have a column keyed "Date".
            logger.Headers[0]["Date"].SortDirection = SortDirection.Ascending;

            foreach (TabItem item in tabControl1.Items)
            {
                var c = (Control)item.Content;
                // ClearValue removes locally set sizes, such as those given in XAML, so the
                // content sizes from the layout around it.
                c.ClearValue(FrameworkElement.WidthProperty);
                c.ClearValue(FrameworkElement.HeightProperty);
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach(var obj in e.AddedItems)
            {
                var temp = obj as TabItem;
                var content = ( temp != null ) ? temp.Content as IActivable : null;
                if(content!=null)
                {
                    content.Activate();
                }
            }
            foreach (var obj in e.RemovedItems)
            {
                var temp = obj as TabItem;
                var content = (temp != null) ? temp.Content as IActivable : null;
                if (content != null)
                {
                    content.Deactivate();
                }
            }
        }
    }
}
