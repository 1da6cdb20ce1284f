using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal.Licensing
{
    /// <summary>
    /// The grid the designer's preview pages derive from; it passes the grid's own licence check.
    /// </summary>
    internal class LicensedGrid : Grid
    {
    }
}
