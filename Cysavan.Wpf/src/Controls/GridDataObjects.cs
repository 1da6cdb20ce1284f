namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// The grid's handle on its data objects.
    /// </summary>
    public sealed class GridDataObjects
    {
        internal GridDataObjects()
        {
        }
    }
}
