namespace Cysavan.Net.Design
{
    /// <summary>
    /// The converter the grid's settings classes name in their TypeConverter attributes: an
    /// expandable entry shown as "Edit..." in the property list.
    /// </summary>
    internal class ExpandableConverter : ExpandableEditor
    {
    }
}
