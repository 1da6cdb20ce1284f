namespace Cysavan.Net.Demo.Examples.Miscellaneous.CurrencyViewer
{
  /// <summary>
  /// The currencies of the cross-rate matrix. The members are numbered 0, 1, 2, ... in
  /// declaration order, so they serve as dense indexes.
  /// </summary>
  public enum CurrencyType
  {
    USD,
    CAD,
    EUR,
    GBP,
    JPY,
    AUD,
    ZAR,
    SEK,
    CHF,
    DKK,
    HKD,
    INR,
    ILS,
    ISK,
    RUB,
    MAD
  }
}
