/*
 * Immutable order record: every value is set once in the constructor and read back through
 * get-only properties. The two price properties carry a DoubleFormat attribute with argument 2,
 * and TotalPrice is not stored.
 */
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.DataBinding.HierarchicalDatabinding {
    public class Order {
        private readonly string _orderId;
        private readonly string _product;
        private readonly int _quantity;
        private readonly double _unitPrice;

        public Order(string orderId, string product, int quantity, double unitPrice) {
            _orderId = orderId;
            _product = product;
            _quantity = quantity;
            _unitPrice = unitPrice;
        }

        public string OrderId {
            get { return _orderId; }
        }

        public string Product {
            get { return _product; }
        }

        public int Quantity {
            get { return _quantity; }
        }

        [DoubleFormat(2)]
        public double UnitPrice {
            get { return _unitPrice; }
        }

        [DoubleFormat(2)]
        public double TotalPrice {
            // Recomputed on every read as unit price times quantity, with the int quantity
            // promoted to double; for example, quantity 3 at 4.5 gives 13.5.
            get { return _unitPrice*_quantity; }
        }
    }
}
