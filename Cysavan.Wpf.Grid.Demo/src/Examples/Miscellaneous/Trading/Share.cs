using System.ComponentModel;
using Cysavan.Wpf.Converters;

namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading
{
    /// <summary>
    /// A share quote. Each setter raises PropertyChanged under the property name, so the grid
    /// reports the change of that cell through RowUpdated.
    /// </summary>
    public class Share : INotifyPropertyChanged
    {
        private double _last;
        private int _lastQty;
        private double _bid;
        private int _bidQty;
        private double _ask;
        private int _askQty;
        private double _prevBid;
        private double _prevAsk;
        private State _state;

        /// <summary>
        /// The price opens the day and is also the first last, bid and ask; the quantity is the
        /// first quantity of each.
        /// </summary>
        public Share(string name, double price, int quantity)
        {
            Name = name;
            Open = price;
            _last = _bid = _ask = _prevBid = _prevAsk = price;
            _lastQty = _bidQty = _askQty = quantity;
        }

        public string Name { get; private set; }

        [DoubleConverter(3)]
        public double Open { get; private set; }

        [DoubleConverter(3)]
        public double Last
        {
            get { return _last; }
            set
            {
                _last = value;
                FirePropertyChanged("Last");
            }
        }

        public int LastQty
        {
            get { return _lastQty; }
            set
            {
                _lastQty = value;
                FirePropertyChanged("LastQty");
            }
        }

        /// <summary>
        /// The bid being replaced is kept in PrevBid, so a change can be told rising or falling.
        /// </summary>
        [DoubleConverter(3)]
        public double Bid
        {
            get { return _bid; }
            set
            {
                _prevBid = _bid;
                _bid = value;
                FirePropertyChanged("Bid");
            }
        }

        public int BidQty
        {
            get { return _bidQty; }
            set
            {
                _bidQty = value;
                FirePropertyChanged("BidQty");
            }
        }

        /// <summary>
        /// The ask being replaced is kept in PrevAsk.
        /// </summary>
        [DoubleConverter(3)]
        public double Ask
        {
            get { return _ask; }
            set
            {
                _prevAsk = _ask;
                _ask = value;
                FirePropertyChanged("Ask");
            }
        }

        public int AskQty
        {
            get { return _askQty; }
            set
            {
                _askQty = value;
                FirePropertyChanged("AskQty");
            }
        }

        [Browsable(false)]
        public double PrevBid
        {
            get { return _prevBid; }
        }

        [Browsable(false)]
        public double PrevAsk
        {
            get { return _prevAsk; }
        }

        public State State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    FirePropertyChanged("State");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
