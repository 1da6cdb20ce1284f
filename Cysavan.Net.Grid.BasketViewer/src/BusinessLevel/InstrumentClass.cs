/*
 * Groups industries under a named class and caches the sum of their market values. It also gives
 * the class's share of the basket total. Adding an industry clears the cache. An industry that
 * reports MarketValue clears it too, and the class then raises MarketValue and MarketValueEur, so
 * subscribers such as a Basket it was added to drop their own totals.
 */
using System.ComponentModel;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Grid.BasketViewer.BusinessLevel {
	class InstrumentClass: INotifyPropertyChanged {
		readonly Basket _basket;
		readonly string _instrumentClassName;
		readonly ThreadSafeBindingList<Industry> _industries = new ThreadSafeBindingList<Industry>();
		decimal? _marketValue;

		public InstrumentClass(string instrumentClassName, Basket basket) {
			_instrumentClassName = instrumentClassName;
			_basket = basket;
		}

		public string InstrumentClassName {
			get {
				return _instrumentClassName;
			}
		}
		[Format (@"### ### ###.00", null, @" €")]
		public decimal MarketValueEur {
			get {
				return MarketValue;
			}
		}
		[Format (@"### ### ###.00")]
		public decimal MarketValue {
			get {
				// The sum is rebuilt only after the cache has been cleared. With no industries it
				// is 0.
				if (!_marketValue.HasValue) {
					_marketValue = 0;
					foreach (var industry in _industries) {
						_marketValue += industry.MarketValue;
					}
				}
				return _marketValue.Value;
			}
		}

		[Format (@"#.00", null, " %")] 
		public decimal MarketPartPercent {
			get {
				return 100*MarketPart;
			}
		}
		/// <summary>
		/// Gives a fraction of the basket total: 250 of 1000 gives 0.25, shown as 25.00 % by
		/// MarketPartPercent. A zero basket returns 0 rather than dividing by zero.
		/// </summary>
		public decimal MarketPart {
			get {
				if (_basket.BasketValue != 0) {
					return (MarketValue / _basket.BasketValue);
				}
				return 0;
			}
		}
		[HierarchicalField]
		public ThreadSafeBindingList<Industry> Industries {
			get {
				return _industries;
			}
		}

		void OnIndustryPropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {
				case "MarketValue":
					// The cache is cleared before the events are raised, so handlers that read
					// MarketValue get the new sum.
					_marketValue = null;
					FirePropertyChanged ("MarketValue");
					FirePropertyChanged ("MarketValueEur");
					break;
			}
		}

		public void AddIndustry(Industry industryType) {
			if (industryType != null) {
				_industries.Add (industryType);
				industryType.PropertyChanged += OnIndustryPropertyChanged;
				_marketValue = null;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		void FirePropertyChanged(string propertyName) {
			if (PropertyChanged != null) {
				PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
			}
		}
	}
}
