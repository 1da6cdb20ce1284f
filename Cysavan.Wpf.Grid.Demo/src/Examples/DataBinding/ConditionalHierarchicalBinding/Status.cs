/*
 * Three order lifecycle states for the hierarchical binding example.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    public enum Status // NOT_LOCALIZABLE

    {
        Created,
        Active,
        Cancelled
    }
}
