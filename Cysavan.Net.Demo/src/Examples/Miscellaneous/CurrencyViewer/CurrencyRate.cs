/*
 * Holds one exchange rate and one previous rate per CurrencyType, against a fixed main currency.
 * Both tables start at 1 for every enum value. The indexer hands out a new RateInfo view each
 * time. A RateInfo reads and writes the owner's dictionaries directly. Setting its Rate moves the
 * current value into the previous table, stores the new one and raises RateChanged.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.CurrencyViewer
{
  public class CurrencyRate
  {
    public CurrencyRate(CurrencyType mainCurrency)
    {
      _currency1 = mainCurrency;
      foreach (CurrencyType currency in Enum.GetValues(typeof(CurrencyType)))
      {
        _rates.Add(currency, 1);
      }

      foreach (CurrencyType currency in Enum.GetValues(typeof(CurrencyType)))
      {
        _prevRates.Add(currency, 1);
      }
    }

    /// <summary>
    /// The view keeps no values of its own. Reading Rate or PrevRate for a value that is not in the
    /// enum throws KeyNotFoundException.
    /// </summary>
    public RateInfo this[CurrencyType currency]
    {
      get
      {
        return new RateInfo(currency, this);
      }
    }

    public CurrencyType MainCurrency
    {
      get
      {
        return _currency1;
      }
    }

    public event EventHandler<RateChangedEventArgs> RateChanged;

    public class RateInfo
    {
      public RateInfo(CurrencyType currency2, CurrencyRate owner)
      {
        _currency2 = currency2;
        _owner = owner;
      }

      public CurrencyType Currency1
      {
        get
        {
          return _owner._currency1;
        }
      }

      public CurrencyType Currency2
      {
        get
        {
          return _currency2;
        }
      }

      public double PrevRate
      {
        get
        {
          return _owner._prevRates[_currency2];
        }
      }

      public double Rate
      {
        get
        {
          return _owner._rates[_currency2];
        }

        set
        {
          // Runs on every set, even when the value does not change. Setting the same rate twice
          // makes PrevRate equal Rate and still raises the event.
          _owner._prevRates[_currency2] = _owner._rates[_currency2];
          _owner._rates[_currency2] = value;
          if (_owner.RateChanged != null)
          {
            _owner.RateChanged(_owner, new RateChangedEventArgs(_owner, _currency2, value));
          }
        }
      }

      private readonly CurrencyType _currency2;
      private readonly CurrencyRate _owner;
    }

    private readonly CurrencyType _currency1;
    private readonly Dictionary<CurrencyType, double> _prevRates = new Dictionary<CurrencyType, double>();
    private readonly Dictionary<CurrencyType, double> _rates = new Dictionary<CurrencyType, double>();
  }
}
