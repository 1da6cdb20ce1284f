using Cysavan.Net.Demo.Examples.Features.RealTimeGrouping;

namespace Cysavan.Net.Demo.Examples.GridBasics.Selection;

/// <summary>
/// One live quote of the selection demo: an instrument feed whose opening price is its first
/// last price, so Change starts at 0.
/// </summary>
public class DataObject : InstrumentFeed
{
    public DataObject(string instrument, double last, long lastQty)
        : base(instrument, null, null, null, last, lastQty, last)
    {
    }
}
