/*
 * Chooses a DataTemplate for grid cells: a cell whose row's data object is an Order gets
 * WayTemplate, and any other item, including non-cells, gets null, so no template is chosen.
 */
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    public class WayTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WayTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = item as Cell;
            if (cell != null && cell.Row.DataObject is Order)
            {
                return WayTemplate;
            }
            return null;
        }
    }
}
