/*
 * Groups shares under an instrument class and computes aggregate market figures for display. The
 * sum of the shares' market values is cached and cleared when a share is added or when one reports
 * a Price change; the Price change also raises MarketValue and MarketValueEur notifications.
 * MarketPart rescales the class's part by this industry's fraction of the class value.
 */
using Cysavan.Net.Formats;
using Cysavan.Net.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Grid.BasketViewer.BusinessLevel
{
	class Industry: INotifyPropertyChanged
	{
		public Industry(string industryName, InstrumentClass instrumentClass)
		{
			_industryName = industryName;
			_instrumentClass = instrumentClass;

		}

		public string IndustryName
		{
			get { return _industryName; }
		}

		public InstrumentClass InstrumentClass
		{
			get { return _instrumentClass; }
		}

		[Format("### ### ###.00")]
		public decimal MarketValue
		{
			get
			{
				// A null cache means stale; recomputation sums every share's current MarketValue.
				if (!_marketValue.HasValue)
				{
					_marketValue = 0;
					foreach (Share share in _shares)
					{
						_marketValue += share.MarketValue;
					}
				}
				return _marketValue.Value;

			}
		}

		[Format("### ### ###.00", null, " €")]
		public decimal MarketValueEur
		{
			get { return MarketValue; }
		}
		public decimal MarketPart
		{
			get 
			{
				if (_instrumentClass.MarketPart != 0)
				{
					// Example: class part 0.5, industry value 200 and class value 1000 give 0.5 *
					// 200 / 1000 = 0.1; a class part of 0 returns 0 without dividing.
					return _instrumentClass.MarketPart * MarketValue / _instrumentClass.MarketValue;
				}
				return 0;
			}
		}

		[Format("#.00", null, " %")]
		public decimal MarketPartPercent
		{
			get { return 100 * MarketPart; }
		}


		
		[HierarchicalField]
		public ThreadSafeBindingList<Share> Shares
		{
			get { return _shares; }
		}


		public event PropertyChangedEventHandler PropertyChanged;

		private void FirePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public void AddShare (Share share)
		{
			if (share != null)
			{
				// Subscribes to the share so its price changes invalidate the cached total.
				share.PropertyChanged += new PropertyChangedEventHandler(OnSharePropertyChanged);
				_shares.Add(share);
				_marketValue = null;
			}
		}

		private void OnSharePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Price is the only name handled; other share notifications pass by.
				case "Price":
					_marketValue = null;
					FirePropertyChanged("MarketValue");
					FirePropertyChanged("MarketValueEur");
					break;
			}
		}

		readonly ThreadSafeBindingList<Share> _shares = new ThreadSafeBindingList<Share>();
		readonly string _industryName;
		readonly InstrumentClass _instrumentClass;
		decimal? _marketValue;
	}
}
