namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Order model
    /// </summary>
    public class Order {
        /// <summary>
        /// Creates an order
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="way"></param>
        /// <param name="price"></param>
        /// <param name="qty"></param>
        /// <param name="name"></param>
        /// <param name="basket"></param>
        public Order(string orderId, Way way, double price, double qty, string name, Basket basket) {
            Id = orderId;
            Way = way;
            Price = price;
            Quantity = qty;
            Product = name;
            // The basket is stored only; the order is not added to its list, so Basket.AddOrder
            // must still be called to show it there.
            Basket = basket;
        }

        /// <summary>
        /// Attached deals
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Deal> Deals {
            // Hidden from property browsing so the list is not shown as a column; the grids reach
            // it only through OnGrid2RowAdding.
            get { return _deals; }
        }

        /// <summary>
        /// Basket that this order is added to
        /// </summary>
        public Basket Basket { get; set; }

        /// <summary>
        /// Order's product
        /// </summary>
        public string Product { get; private set; }

        /// <summary>
        /// Share price
        /// </summary>
        public double Price { get; private set; }

        /// <summary>
        /// Quantity
        /// </summary>
        public double Quantity { get; private set; }

        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Way
        /// </summary>
        public Way Way { get; private set; }

        /// <summary>
        /// Status
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// Adds a deal
        /// </summary>
        /// <param name="deal"></param>
        public void AddDeal(Deal deal) {
            // The deal's own Order is not checked against this order, so both sides must be kept
            // matching by the caller.
            _deals.Add(deal);
        }

        private readonly List<Deal> _deals = new List<Deal>();
    }
}
