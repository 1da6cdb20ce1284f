/*
 * Holds one instrument's quote state and raises PropertyChanged with a field-id constant for each
 * displayed value that changes, so bound views can refresh per field. Bid and Ask setters also
 * signal Mid, and the Last setter signals Change and History. Each price setter saves the old
 * value before comparing. Setting Last always appends to a bounded history, even when the price
 * repeats.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Demo.Examples.Features.RealTimeGrouping
{
    /// <summary>
    /// Live instrument for the real-time grouping demo. Each instance
    /// is one bond or equity whose last price, bid, ask and volume can be
    /// updated; every change is reported through <see cref="PropertyChanged"/>.
    /// </summary>
    public class InstrumentFeed : INotifyPropertyChanged
    {
        // field ids backing `[Field]` paths and the PropertyChanged event ids
        public const string FieldInstrument = "InstrumentName";
        public const string FieldIndustry   = "Industry";
        public const string FieldState      = "State";
        public const string FieldMid        = "Mid";
        public const string FieldBid        = "Bid";
        public const string FieldBidQty     = "BidQty";
        public const string FieldAsk        = "Ask";
        public const string FieldAskQty     = "AskQty";
        public const string FieldLast       = "Last";
        public const string FieldLastQty    = "LastQty";
        public const string FieldOpen       = "Open";
        public const string FieldChange     = "Change";
        public const string FieldHistory    = "History";

        private readonly string _instrument;
        private readonly string _industry;

        private double _bid;
        private double _ask;

        /// <summary>
        /// Bid, ask and the quantities start at zero and nothing is raised here, so Mid reads half
        /// of whichever side is set first; for example, bid 10 with ask 0 gives 5.
        /// </summary>
        public InstrumentFeed(string instrument, string isin, string label, string industry, double last, long lastQty, double open)
        {
            _instrument = instrument;
            _industry = industry;
            _last = last;
            _lastQty = lastQty;
            _open = open;
        }

        [Field(FieldInstrument)]
        public string InstrumentName { get { return _instrument; } }

        [Field(FieldIndustry)]
        public string IndustryName { get { return _industry; } }

        /// <summary>
        /// Starts as Ok and raises State only when the value really changes.
        /// </summary>
        private FeedState _state = FeedState.Ok;
        [Field(FieldState)]
        public FeedState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    Notify(FieldState);
                }
            }
        }

        [Field(FieldMid), DoubleFormat(3)]
        public double Mid { get { return (_bid + _ask) / 2.0; } }

        [Field(FieldBid), DoubleFormat(3)]
        public double Bid
        {
            get { return _bid; }
            set
            {
                // Saved before the equality check, so assigning the same bid again makes PrevBid
                // equal the current Bid.
                _prevBid = _bid;
                if (_bid != value) { _bid = value; Notify(FieldBid); Notify(FieldMid); }
            }
        }

        private long _bidQty;
        [Field(FieldBidQty)]
        public long BidQty
        {
            get { return _bidQty; }
            set { if (_bidQty != value) { _bidQty = value; Notify(FieldBidQty); } }
        }

        [Field(FieldAsk), DoubleFormat(3)]
        public double Ask
        {
            get { return _ask; }
            set
            {
                _prevAsk = _ask;
                if (_ask != value) { _ask = value; Notify(FieldAsk); Notify(FieldMid); }
            }
        }

        private long _askQty;
        [Field(FieldAskQty)]
        public long AskQty
        {
            get { return _askQty; }
            set { if (_askQty != value) { _askQty = value; Notify(FieldAskQty); } }
        }

        private double _last;
        [Field(FieldLast), DoubleFormat(3)]
        public double Last
        {
            get { return _last; }
            set
            {
                _prevLast = _last;
                // Every assignment, even a repeated price, is inserted at index 0, so the newest
                // tick comes first. When the count reaches 41, the entry at index 40 is dropped,
                // which keeps at most 40 values.
                _history.Insert(0, value); if (_history.Count > MaxHistoryLength) _history.RemoveAt(MaxHistoryLength);
                Notify(FieldHistory);
                // Last and Change are raised only for a new price, while History was raised above
                // on every tick.
                if (_last != value) { _last = value; Notify(FieldLast); Notify(FieldChange); }
            }
        }

        private long _lastQty;
        [Field(FieldLastQty)]
        public long LastQty
        {
            get { return _lastQty; }
            set { if (_lastQty != value) { _lastQty = value; Notify(FieldLastQty); } }
        }

        private double _open;
        [Field(FieldOpen)]
        public double Open { get { return _open; } set { _open = value; } }

        [Field(FieldChange), Format("0.##", "", " %")]
        public double Change { get { return _open > 0 ? 100.0 * ((_last - _open) / _open) : 0.0; } }

        private readonly List<double> _history = new List<double>();
        [Field(FieldHistory)]
        public IList<double> History { get { return _history; } }

        // previous tick values
        private double _prevBid;
        public double PrevBid { get { return _prevBid; } }
        private double _prevAsk;
        public double PrevAsk { get { return _prevAsk; } }
        private double _prevLast;
        public double PrevLast { get { return _prevLast; } }
        /// <summary>
        /// Serves both as the cap and as the index removed in the Last setter.
        /// </summary>
        public const int MaxHistoryLength = 40;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run synchronously inside the setter that changed the value.
        /// </summary>
        private void Notify(string fieldId) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(fieldId)); }
    }
}
