using System.Collections.ObjectModel;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.DeclarativeHierarchicalBinding
{
	public class Customer
	{
		public Customer(string name, string company, string phone)
		{
			this.Name = name;
			this.Company = company;
			this.Phone = phone;
			this.Orders = new ObservableCollection<Order>();
		}

		public string Name { get; private set; }
		public string Company { get; private set; }
		public string Phone { get; private set; }

		/// <summary>
		/// Marks the list as a hierarchical field, so the grid shows each order as a child row
		/// under this customer; orders added or removed later follow through the collection's
		/// events.
		/// </summary>
		[HierarchicalField]
		public ObservableCollection<Order> Orders { get; private set; }
	}
}
