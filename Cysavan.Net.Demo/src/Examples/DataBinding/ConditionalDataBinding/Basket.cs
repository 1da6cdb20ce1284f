namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    using System.Collections.Generic;

    /// <summary>
    /// Basket model
    /// </summary>
    public class Basket {
        /// <summary>
        /// Creates a basket
        /// </summary>
        /// <param name="name"></param>
        public Basket(string name) {
            // The name is fixed once built; nothing else sets it.
            Name = name;
        }

        /// <summary>
        /// Orders in this basket 
        /// </summary>
        public IReadOnlyCollection<Order> Orders {
            get { return _orders; }
        }

        /// <summary>
        /// Adds an order
        /// </summary>
        /// <param name="order"></param>
        public void AddOrder(Order order) {
            // The back-reference is set before the order joins the list, so the order's own Basket
            // always names the basket whose list holds it.
            order.Basket = this;
            _orders.Add(order);
        }

        /// <summary>
        /// Basket Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Basket status: Active while any of its orders is active, else Inactive
        /// </summary>
        public Status Status {
            get {
                foreach (Order order in _orders) {
                    if (order.Status == Status.Active) {
                        return Status.Active;
                    }
                }
                return Status.Inactive;
            }
        }

        /// <summary>
        /// Orders are only added, never removed; callers see them read-only through Orders.
        /// </summary>
        private readonly List<Order> _orders = new List<Order>();
    }
}
