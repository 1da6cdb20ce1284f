/*
 * Groups orders into a basket that reports a combined status and forwards change notifications
 * from its orders. AddOrder subscribes to each order's PropertyChanged. Any change on an order
 * then refreshes LastChangeTimeStamp and raises a notification for it, and a change to the order's
 * Status also raises Status for the basket. Status is not stored but recomputed from the orders on
 * every read.
 */
using System;
using System.ComponentModel;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    public class Basket : INotifyPropertyChanged
    {
        public Basket(string id)
        {
            Orders = new BindingList<Order>();
            Id = id;

            // Both timestamps start at the same construction instant, so a basket whose orders
            // never changed shows equal values.
            CreationDate = LastChangeTimeStamp = DateTime.Now;
        }

        public BindingList<Order> Orders { get; private set; }

        [Converter("HH:mm:ss.fff")]
        [Field("TimeStamp")]
        public DateTime CreationDate { get; private set; }

        [Converter("HH:mm:ss.fff")]
        public DateTime LastChangeTimeStamp { get; private set; }

        public string Id { get; private set; }

        public Status Status
        {
            get
            {
                Status status = Status.Created;
                
                // Any Active order wins and any Cancelled order beats Created, whatever the order
                // of the list. For example, Cancelled then Active gives Active, and Active then
                // Cancelled stays Active. An empty basket reports Created.
                foreach (Order order in Orders)
                {
                    //Created, Active, Cancelled
                    switch (order.Status)
                    {
                        case Status.Cancelled:
                            if (!Equals(status, Status.Active))
                            {
                                status = Status.Cancelled;
                            }
                            break;
                        case Status.Active:
                            status = Status.Active;
                            break;
                    }
                }

                return status;
            }
        }
        
        public void AddOrder(Order order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            Orders.Add(order);

            // Without this subscription, later order changes would not reach the basket's
            // timestamp or Status notifications.
            order.PropertyChanged += OnOrderStatusChanged;
        }
       
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnOrderStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            // This runs for every property change on any order, before Status is forwarded, so
            // Status listeners already see the new timestamp.
            UpdateChangeTimeStamp(); //example of data manipulation within mechanism of notifications (essentially nested events)
            
            switch (e.PropertyName)
            {
                case "Status":
                    FirePropertyChanged("Status");
                    break;
            }
        }

        private void UpdateChangeTimeStamp()
        {
            LastChangeTimeStamp = DateTime.Now;
            FirePropertyChanged("LastChangeTimeStamp");
        }

        private void FirePropertyChanged(string id)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(id));
            }
        }
    }
}
