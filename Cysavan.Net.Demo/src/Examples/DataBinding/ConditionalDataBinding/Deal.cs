namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    using System;

    /// <summary>
    /// Deal
    /// </summary>
    public class Deal {
        /// <summary>
        /// Creates a deal
        /// </summary>
        /// <param name="order"></param>
        /// <param name="id"></param>
        /// <param name="price"></param>
        /// <param name="qty"></param>
        /// <param name="name"></param>
        public Deal(Order order, string id, double price, double qty, string name) {
            // The name argument is stored as Product, and Counterpart returns the same value.
            Id = id;
            Price = price;
            Quantity = qty;
            Product = name;
            Order = order;
            // The stamp is local wall-clock time taken once at creation and shown in grid2's Time
            // column.
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Counterpart name
        /// </summary>
        public string Counterpart {
            get { return Product; }
        }

        /// <summary>
        /// Order's owner
        /// </summary>
        public Order Order { get; private set; }

        /// <summary>
        /// Dela id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Product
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

        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Deal status
        /// </summary>
        public Status Status {
            get { return _status; }
            set {
                _status = value;
                // Setting a deal's status also overwrites its order's status, so the latest deal
                // set wins. Order must not be null here.
                Order.Status = value;
            }
        }

        /// <summary>
        /// Stays at New, the first enum value, until set.
        /// </summary>
        private Status _status;
    }
}
