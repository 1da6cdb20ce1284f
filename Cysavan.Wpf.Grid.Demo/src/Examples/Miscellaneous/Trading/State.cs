/*
 * Five states, from Ok to Closing, in the trading example namespace.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading
{
    public enum State // NOT_LOCALIZABLE

    {
        Ok,
        PartialOk,
        Nok,
        Active,
        Closing
    }
}
