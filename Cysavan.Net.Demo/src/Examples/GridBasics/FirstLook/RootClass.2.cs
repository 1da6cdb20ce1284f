/*
 * Plain data object with a name, a count, a price and an order type. The first three have getters
 * and setters over their fields. The order type is set only by the constructor and is read-only,
 * as its readonly field enforces.
 */
namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook
{
    public class RootClass
    {
        private double doubleValue;
        private int intValue;
        private string stringValue;
        private readonly EnumExample orderType;

        /// <summary>
        /// Nested, so outside code names it RootClass.EnumExample.
        /// </summary>
        public enum EnumExample
        {
            Internal,
            External
        }

        public RootClass(double doubleValue, int intValue, string stringValue, EnumExample orderType)
        {
            this.doubleValue = doubleValue;
            this.intValue = intValue;
            this.stringValue = stringValue;
            this.orderType = orderType;
        }

        public string Name
        {
            get { return stringValue; }
            set { stringValue = value; }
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
        public EnumExample OrderType { get { return orderType; } }
    }
}
