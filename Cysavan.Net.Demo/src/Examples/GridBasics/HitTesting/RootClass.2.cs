/*
 * Holds one row's data: an id and order type fixed at construction, plus a count and a price that
 * can be changed later through Count and Price.
 */
namespace Cysavan.Net.Demo.Examples.GridBasics.HitTesting
{
  public class RootClass
  {
    private readonly int id;
    private double doubleValue;
    private int intValue;
    private readonly EnumExample orderType;

    public RootClass(int id, double doubleValue, int intValue, EnumExample orderType)
    {
      this.id = id;
      this.doubleValue = doubleValue;
      this.intValue = intValue;
      this.orderType = orderType;
    }

    public int Count
    {
      get { return intValue; }
      set { intValue = value; }
    }

    public double Price
    {
      get { return doubleValue; }
      set { doubleValue = value; }
    }

    public EnumExample OrderType
    {
      get { return orderType; }
    }

    /// <summary>
    /// Only the id appears in the text, so instances with equal ids print alike; id 7 gives
    /// "RootClass 7".
    /// </summary>
    public override string ToString()
    {
      return string.Format("RootClass {0}", id);
    }

    public enum EnumExample
    {
      Internal,
      External,
    }
  }
}
