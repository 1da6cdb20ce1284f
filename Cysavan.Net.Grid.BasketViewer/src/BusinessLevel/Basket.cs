/*
 * Keeps the top-level instrument classes and caches the sum of their market values as the basket
 * total. The cache is cleared when a class is added or reports a MarketValue change, and the next
 * read recomputes it.
 */
using System.ComponentModel;
using Cysavan.Net.Data;

namespace Cysavan.Net.Grid.BasketViewer.BusinessLevel {
	class Basket {
		readonly ThreadSafeBindingList<InstrumentClass> _instrumentClasses = new ThreadSafeBindingList<InstrumentClass> ();
		decimal? _basketValue;

		public ThreadSafeBindingList<InstrumentClass> InstrumentClasses {
			get {
				return _instrumentClasses;
			}
		}
		public decimal BasketValue {
			get {
				// A null cache forces a fresh sum. An empty list gives 0, and that 0 is cached.
				var basketValue = _basketValue;
				if (!basketValue.HasValue) {
					basketValue = 0;
					foreach (var instrumentClass in _instrumentClasses) {
						basketValue += instrumentClass.MarketValue;
					}
					_basketValue = basketValue;
				}
				return basketValue.Value;
			}
		}

		public void AddIndustryType(InstrumentClass instrumentClass) {
			if (instrumentClass != null) {
				_instrumentClasses.Add (instrumentClass);
				instrumentClass.PropertyChanged += OnIndustryTypePropertyChanged;
				// Subscribing before clearing the cache means later MarketValue events from this
				// class also reset the total.
				_basketValue = null;
			}
		}
		void OnIndustryTypePropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {
				case "MarketValue":
					_basketValue = null;
					break;
			}
		}
	}
}
