using System.Collections.ObjectModel;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.DeclarativeHierarchicalBinding
{
	/// <summary>
	/// The customers bound from XAML; empty until <see cref="Populate"/> is called.
	/// </summary>
	public class Customers : ObservableCollection<Customer>
	{
		/// <summary>
		/// Adds five customers with three orders each; each customer gets its orders before it is
		/// added, so they are in place when the customer row is created.
		/// </summary>
		public void Populate()
		{
			var customer = new Customer("Ann Adams", "Microsoft", "111-11-1111");
			customer.Orders.Add(new Order("111111", ".Net Grid", 2, 354.54));
			customer.Orders.Add(new Order("111112", ".Net Suite", 5, 395.21));
			customer.Orders.Add(new Order("111113", ".Net Chart", 1, 145.77));
			Add(customer);

			customer = new Customer("Beth Baker", "Oracle", "222-22-2222");
			customer.Orders.Add(new Order("111120", ".Net Report", 2, 354.11));
			customer.Orders.Add(new Order("111121", ".Net Tab", 1, 185.73));
			customer.Orders.Add(new Order("111122", ".Net Office", 8, 132.15));
			Add(customer);

			customer = new Customer("Cecil Carleton", "Google", "333-33-3333");
			customer.Orders.Add(new Order("111130", ".Net Security", 2, 654.41));
			customer.Orders.Add(new Order("111131", ".Net Lab", 4, 647.34));
			customer.Orders.Add(new Order("111132", ".Net Suite", 1, 451.65));
			Add(customer);

			customer = new Customer("David Davis", "IBM", "444-44-4444");
			customer.Orders.Add(new Order("111141", ".Net Grid", 20, 354.54));
			customer.Orders.Add(new Order("111142", ".Net Suite", 5, 395.21));
			customer.Orders.Add(new Order("111143", ".Net Chart", 7, 145.77));
			Add(customer);

			customer = new Customer("Ellen Edwards", "JPMorgan Chase & Co", "555-55-5555");
			customer.Orders.Add(new Order("111150", ".Net Report", 24, 354.11));
			customer.Orders.Add(new Order("111151", ".Net Tab", 10, 185.73));
			customer.Orders.Add(new Order("111152", ".Net Office", 18, 132.15));
			Add(customer);
		}
	}
}
