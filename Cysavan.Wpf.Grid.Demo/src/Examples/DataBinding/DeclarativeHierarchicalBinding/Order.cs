/*
 * Holds one read-only order line. Both price properties carry DoubleConverter(2), and TotalPrice
 * is derived rather than stored.
 */
using Cysavan.Wpf.Converters;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.DeclarativeHierarchicalBinding
{
	public class Order
	{
		public Order(string orderId, string product, int quantity, double unitPrice)
		{
			this.OrderId = orderId;
			this.Product = product;
			this.Quantity = quantity;
			this.UnitPrice = unitPrice;
		}

		public string OrderId { get; private set; }
		public string Product { get; private set; }
		public int Quantity { get; private set; }

		[DoubleConverter(2)]
		public double UnitPrice { get; private set; }

		[DoubleConverter(2)]
		public double TotalPrice
		{
			// Computed on each read; for example, quantity 3 at unit price 2.5 gives 7.5.
			get { return this.UnitPrice*this.Quantity; }
		}
	}
}
