namespace Cysavan.Net.Demo.Examples.Features.RealTimeGrouping
{
    /// <summary>
    /// State of an instrument feed
    /// </summary>
    public enum FeedState
    {
        Ok,
        PartialOk,
        Nok
    }
}
