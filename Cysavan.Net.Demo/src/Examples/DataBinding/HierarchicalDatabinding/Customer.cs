/*
 * Holds a customer's name, company and phone, fixed at construction, together with an order list
 * that callers fill and change through the Orders property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.DataBinding.HierarchicalDatabinding {
	public class Customer {

		readonly string _company;
		readonly string _name;
		readonly string _phone;
		/// <summary>
		/// The reference is readonly but the list's contents can change; BindingList raises
		/// list-change events for bound controls.
		/// </summary>
		readonly BindingList<Order> _orders = new BindingList<Order>();

		public Customer(string name, string company, string phone) {
			_name = name;
			_company = company;
			_phone = phone;
		}

		public string Name {
			get { return _name; }
		}
		public string Company {
			get { return _company; }
		}
		public string Phone {
			get { return _phone; }
		}

		[HierarchicalField()]
		public BindingList<Order> Orders {
			get { return _orders; }
		}
	}
}
