/*
 * Runs a grid demo bound to a Customers collection that is fetched from resources and filled at
 * startup. The four button handlers change that same collection, and each customer's Orders list,
 * at random, so the bound hierarchy shows rows being added and removed. Dispose empties the
 * collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.DeclarativeHierarchicalBinding
{
    /// <summary>
    /// A simple test of hierarchical data binding via XAML.
    /// </summary>
    [Example("Data binding", "Declarative hierarchical binding", "Description_DeclarativeHierarchicalBindingDemo")]
    public partial class DeclarativeHierarchicalBindingDemo : UserControl, IDisposable
    {
        private readonly Customers _customers;
        private readonly Random _r = new Random();
        public DeclarativeHierarchicalBindingDemo()
        {
            InitializeComponent();
            _customers = (Customers)FindResource("customers");

            _customers.Populate();

            
            // Expands the second root row so one customer's orders are visible on load; this
            // relies on Populate having produced at least two customers.
            hierarchicalGrid.Rows[1].Expanded = true;
        }

        public void Dispose()
        {
            _customers.Clear();
        }

        private void btnAddCustomer_Click( object sender, RoutedEventArgs e )
        {
            // The number comes from the current count, so with 3 customers the new one is
            // "customer #4". The company number falls in 1..19 because the upper bound of Next is
            // exclusive.
            _customers.Add(new Customer("customer #" + (_customers.Count + 1), "Company #" + _r.Next(1, 20), "000-00-0000"));
        }

        private void btnRemoveCustomer_Click( object sender, RoutedEventArgs e )
        {
            if (_customers.Count > 0)
            {
                // The guard matters because on an empty list Next(0, 0) returns 0 and RemoveAt(0)
                // would fail.
                _customers.RemoveAt(_r.Next(0, _customers.Count));
            }
        }

        private void btnAddOrder_Click( object sender, RoutedEventArgs e )
        {
            foreach (var customer in _customers)
            {
                // Adds one order to every customer, numbered from that customer's own order count.
                // Quantity is 1..19, and price is 100..599 plus a fraction in [0, 1), so it stays
                // below 600.
                customer.Orders.Add(new Order("Order #" + (customer.Orders.Count + 1), 
                                                    "Product #" + _r.Next(1, 20),
                                                     _r.Next(1, 20),
                                                      _r.Next(100, 600) + _r.NextDouble()));
            }
        }

        private void btnRemoveOrders_Click( object sender, RoutedEventArgs e )
        {
            foreach (var customer in _customers)
            {
                if (customer.Orders.Count > 0)
                {
                    // Removes at most one random order per customer and skips customers without
                    // orders.
                    customer.Orders.RemoveAt(_r.Next(0, customer.Orders.Count));
                }                
            }
        }
    }
}
