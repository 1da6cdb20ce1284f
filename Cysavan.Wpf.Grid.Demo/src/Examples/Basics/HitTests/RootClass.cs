/*
 * Row data for a hit-test example: the constructor keeps an id in a private field and sets the
 * three values the grid shows. Field attributes tag each visible property, and the converter
 * attributes format count and price. OrderType has a private setter, so only the constructor sets
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
    internal class RootClass
    {
        public RootClass(int id, double doubleValue, int intValue, EnumExample orderType)
        {
            _id = id;
            Price = doubleValue;
            Count = intValue;
            OrderType = orderType;
        }

        [Field("IdCount")]
        [Converter("### ### ###")]
        public int Count { get; set; }

        [Field("IdPrice")]
        [DoubleConverter(3)]
        public double Price { get; set; }

        [Field("IdOrderType")]
        public EnumExample OrderType { get; private set; }

        public override string ToString()
        {
            // Only the private id appears, so rows with equal values still print differently; id 7
            // gives "RootClass 7".
            return string.Format("RootClass {0}", _id);
        }

        private readonly int _id;

        public enum EnumExample
        {
            Internal,
            External,
        }
    }
}
