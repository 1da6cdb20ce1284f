using System;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Examples.GridBasics.FirstLook;
using Cysavan.Net.Doc;
using Cysavan.Net.Dynamic;
using Cysavan.Net.Events;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
	/// <summary>
	/// Deal made on an order
	/// </summary>
	public class Deal {
		/// <summary>
		/// Creates the object
		/// </summary>
		/// <param name="order">Order object traded</param>
		/// <param name="dealId">Unique ID of the deal</param>
		/// <param name="price">deal price</param>
		/// <param name="quantity">quamtity traded</param>
		/// <param name="counterpart">Counterpart name</param>
		public Deal(Order order, string dealId, double price, long quantity, string counterpart) {
			_order = order;
			_dealId = dealId;
			// The timestamp is local clock time taken once at construction, not a value passed in,
			// so two deals built together may share it.
			_timeStamp = DateTime.Now;
			_price = price;
			_quantity = quantity;
			_counterpart = counterpart;
		}
		/// <summary>
		/// Underlying product name
		/// </summary>
		public string Product {
			// This reads through the order each time, so it throws if the deal was created with a
			// null order and follows any change to that order's product.
			get { return _order.Product; }
		}
		/// <summary>
		/// Object we trade
		/// </summary>
		public Order Order {
			get {
				return _order;
			}
		}
		/// <summary>
		/// Unique identifier of the trade
		/// </summary>
		[Field("Id")]
		public string DealId {
			get {
				return _dealId;
			}
		}
		/// <summary>
		/// Time when trade was reckorded
		/// </summary>
		[Field("TimeStamp")]
		public DateTime TimeStamp {
			get {
				return _timeStamp;
			}
		}
		/// <summary>
		/// Deal price
		/// </summary>
		[DoubleFormat(3)]
		public double Price {
			get {
				return _price;
			}
		}
		/// <summary>
		/// Amount traded
		/// </summary>
		public long Quantity {
			get {
				return _quantity;
			}
		}
		/// <summary>
		/// Who else participated in the trade
		/// </summary>
		public string Counterpart {
			get {
				return _counterpart;
			}
		}
		private readonly Order _order;
		private readonly string _dealId;
		private readonly DateTime _timeStamp;
		private readonly double _price;
		private readonly long _quantity;
		private readonly string _counterpart;
	}
}
