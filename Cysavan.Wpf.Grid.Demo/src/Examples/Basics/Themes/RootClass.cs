/*
 * Holds one grid row of data: count, price and order type, each tagged with a Field id, plus an id
 * used only for display. Count carries a format-pattern converter and Price a DoubleConverter.
 */
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.Themes
{
    internal class RootClass
    {
        /// <summary>
        /// Set once in the constructor and read only by ToString, so id 7 gives "RootClass 7".
        /// </summary>
        private readonly int _id;

        public enum EnumExample
        {
            Internal,
            External
        }

        public RootClass(int id, double doubleValue, int intValue, EnumExample orderType)
        {
            _id = id;
            Price = doubleValue;
            Count = intValue;
            OrderType = orderType;
        }

        [Converter("### ### ###")]
        [Field("IdCount")]
        public int Count { get; set; }

        [Field("IdPrice")]
        [DoubleConverter(3)]
        public double Price { get; set; }

        /// <summary>
        /// The private setter fixes the order type after construction, while Count and Price stay
        /// settable from outside.
        /// </summary>
        [Field("IdOrderType")]
        public EnumExample OrderType { get; private set; }

        public override string ToString()
        {
            return string.Format("RootClass {0}", _id);
        }
    }
}
