/*
 * Holds one order's data for binding and reports changes through INotifyPropertyChanged. The Way,
 * Price and Quantity setters first stamp the change time, which raises a LastChangeTimeStamp
 * notification. They then raise their own notification only when the value really differs. Status
 * raises a notification on change but leaves the time stamp alone. AddDeal stamps the time and
 * appends to a BindingList, which reports the addition itself to anything bound to Deals, so no
 * property notification is sent for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cysavan.Net.Formats;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding
{
    public class Order : INotifyPropertyChanged
    {
        #region Fields
        private Way _way;
        private double _price;
        private long _quantity;
        private Status _status;
        private DateTime _lastChangeTimeStamp;

        private readonly Basket _basket;
        private readonly string _id;
        private readonly string _product;
        /// <summary>
        /// A BindingList, so grids bound to Deals see additions as list-change events; it is
        /// created with the order and never replaced.
        /// </summary>
        private readonly BindingList<Deal> _deals = new BindingList<Deal>();
        private readonly DateTime _creationDate;
        #endregion

        #region Constructors
        public Order(string id, Way way, double price, long quantity, string product, Basket basket)
        {
            _id = id;
            _product = product;
            _way = way;
            _price = price;
            _quantity = quantity;
            _basket = basket;
            // Creation date and last change start at the same instant; only the last change stamp
            // moves later.
            _creationDate = _lastChangeTimeStamp = DateTime.Now;
        }
        #endregion

        #region Public Properties
        public IList<Deal> Deals
        {
            get { return _deals; }
        }

        public string Id
        {
            get { return _id; }
        }

        public string Product
        {
            get { return _product; }
        }

        public Basket Basket
        {
            get { return _basket; }
        }

        
        
        /// <summary>
        /// Field gives the grid the id TimeStamp for this property instead of its own name.
        /// </summary>
        [Field("TimeStamp")]
        public DateTime CreationDate
        {get{return _creationDate;}}

        public DateTime LastChangeTimeStamp
        {get{return _lastChangeTimeStamp;}}
        
        public Way Way
        {
            get
            {
                return _way;
            }
            set
            {
                // The stamp moves and its notification fires on every assignment, even when the
                // new value equals the old one and no Way notification follows.
                UpdateChangeTimeStamp();
                if (!Equals(_way, value))
                {
                    _way = value;
                    FirePropertyChanged("Way");
                }
            }
        }

        [DoubleFormat(3)]
        public double Price
        {
            get
            {
                return _price;
            }
            set
            {
                UpdateChangeTimeStamp();
                // Exact double comparison: any difference, however small, counts as a change and
                // raises Price.
                if (_price != value)
                {
                    _price = value;
                    FirePropertyChanged("Price");
                }
            }
        }

        public long Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                UpdateChangeTimeStamp();
                if (_quantity != value)
                {
                    _quantity = value;
                    FirePropertyChanged("Quantity");
                }
            }
        }

        /// <summary>
        /// Edited in the grid through OrderStatusEditor; this setter never calls
        /// UpdateChangeTimeStamp.
        /// </summary>
        [Editor(typeof(OrderStatusEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Status Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (!Equals(_status, value))
                {
                    _status = value;
                    FirePropertyChanged("Status");
                }
            }
        }
        #endregion

        #region Public Members

        public void AddDeal(Deal deal)
        {
            // A null deal is rejected before the stamp moves, so a failed call leaves the order
            // unchanged.
            if (deal == null)
            {
                throw new ArgumentNullException("deal");
            }
            UpdateChangeTimeStamp();
            _deals.Add(deal);
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Private Members
        /// <summary>
        /// Stores the current local time and notifies binders of LastChangeTimeStamp; the setters
        /// call it before comparing values.
        /// </summary>
        private void UpdateChangeTimeStamp()
        {
            _lastChangeTimeStamp = DateTime.Now;
            FirePropertyChanged("LastChangeTimeStamp");
        }

        private void FirePropertyChanged(string id)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(id));
            }
        }
        #endregion
    }
}
