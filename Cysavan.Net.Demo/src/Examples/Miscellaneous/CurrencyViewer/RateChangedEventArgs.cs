/*
 * Carries the rate table, the currency and the new rate of one change. The RateInfo.Rate setter
 * creates it and passes it with the CurrencyRate as sender.
 */
using System;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.CurrencyViewer
{
  public sealed class RateChangedEventArgs : EventArgs
  {
    public RateChangedEventArgs(CurrencyRate currencyRate, CurrencyType currency, double rate)
    {
      _currencyRate = currencyRate;
      _currency = currency;
      _rate = rate;
    }

    public CurrencyRate CurrencyRate
    {
      get
      {
        return _currencyRate;
      }
    }

    public CurrencyType Currency
    {
      get
      {
        return _currency;
      }
    }

    /// <summary>
    /// The value just stored. The previous rate is read through CurrencyRate.
    /// </summary>
    public double Rate
    {
      get
      {
        return _rate;
      }
    }

    private readonly CurrencyType _currency;
    private readonly CurrencyRate _currencyRate;
    private readonly double _rate;
  }
}
