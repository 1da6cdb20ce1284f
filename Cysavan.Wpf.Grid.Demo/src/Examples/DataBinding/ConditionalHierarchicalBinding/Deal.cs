/*
 * Trade record tied to a parent Order. The constructor stamps the local creation time and stores
 * the other values. Product is read through the order, not stored, and attributes name the fields
 * and format the time and price.
 */
using System;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    public class Deal
    {
        public Deal(Order order, string dealId, double price, long quantity, string counterpart)
        {
            Order = order;
            DealId = dealId;
            TimeStamp = DateTime.Now;
            Price = price;
            Quantity = quantity;
            Counterpart = counterpart;
        }

        public string Product
        {
            // This throws NullReferenceException if the deal was built with a null order.
            get { return Order.Product; }
        }

        public Order Order { get; private set; }

        [Field("Id")]
        public string DealId { get; private set; }

        [Field("TimeStamp")]
        [Converter("HH:mm:ss.fff")]
        public DateTime TimeStamp { get; private set; }

        [DoubleConverter(3)]
        public double Price { get; private set; }

        public long Quantity { get; private set; }

        public string Counterpart { get; private set; }
    }
}
