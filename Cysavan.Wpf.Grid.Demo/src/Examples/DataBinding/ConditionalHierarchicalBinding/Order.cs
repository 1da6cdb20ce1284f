/*
 * A demo order whose product is fixed and whose status can change. Its Status setter stores only a
 * different value and notifies subscribers through FirePropertyChanged.
 */
using System.ComponentModel;

namespace Cysavan.Wpf.Grid.Demo.Examples.DataBinding.ConditionalHierarchicalBinding
{
    /// <summary>
    /// An order of a basket; it raises PropertyChanged when its Status changes. Product never
    /// changes after construction.
    /// </summary>
    public class Order : INotifyPropertyChanged
    {
        #region Fields
        private Status _status;

        private readonly string _product;
        #endregion

        #region Constructors
        public Order(string product)
        {
            _product = product;
        }
        #endregion

        #region Public Properties
        public string Product
        {
            get { return _product; }
        }

        public Status Status
        {
            get { return _status; }
            set
            {
                // Equals compares the boxed values, so assigning the current Status raises
                // nothing. Setting the same status twice therefore notifies only once.
                if (!Equals(_status, value))
                {
                    _status = value;
                    FirePropertyChanged("Status");
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Private Members
        private void FirePropertyChanged(string id)
        {
            // With no subscribers the event is null, and this check skips the call.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(id));
            }
        }
        #endregion
    }
}
