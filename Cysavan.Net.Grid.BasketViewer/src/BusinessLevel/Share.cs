/*
 * Holds one position: a fixed quantity and a mutable price, with market value computed as quantity
 * times price and a part of the industry's total. Each price change keeps the previous price as
 * LastPrice, prepends the new price to a history capped at MaxHistoryLength entries, and raises
 * notifications for every property derived from the price.
 */
using System;
using System.Collections.Generic;
using Cysavan.Net.Formats;
using Cysavan.Net.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Grid.BasketViewer.BusinessLevel
{
	class Share: INotifyPropertyChanged
	{
		public const int MaxHistoryLength= 40;
		public Share(string name, string isin, Industry industry, decimal price, long quantity)
		{
			_industry = industry;
			_name = name;
			_isin = isin;
			// Both prices start equal and the history starts empty; the initial price is not
			// recorded in it.
			_lastPrice = price;
			_price = price;
			_quantity = quantity;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Isin
		{
			get { return _isin; }
		}

		[Format("### ### ###.00")]
		public decimal LastPrice
		{
			get 
			{ 
				return _lastPrice; 
			}
		}

		[Format("### ### ###.00")]
		public decimal Price
		{
			get { return _price; }
			set
			{
				// Setting an equal value changes nothing and raises no events.
				if (!object.Equals(_price, value))
				{
					_lastPrice = _price;
					_price = value;
					_history.Insert(0, value);
					// Newest first: the insert that makes 41 entries drops index 40, the oldest
					// price.
					if (_history.Count > MaxHistoryLength)
					{
						_history.RemoveAt(MaxHistoryLength);
					}

					FirePropertyChanged("Price");
					FirePropertyChanged("LastPrice");
					FirePropertyChanged("MarketValue");
					FirePropertyChanged("MarketValueEur");
					FirePropertyChanged("History");
				}
			}
		}

		[Format("### ### ###")]
		public long Quantity
		{
			get { return _quantity; }
		}
		public string ClassName
		{
			get { return _industry.InstrumentClass.InstrumentClassName; }
		}

		public decimal MarketPart
		{
			get
			{
				if (_industry.MarketPart != 0)
				{
					// Example: industry part 0.1, share value 50 and industry value 200 give 0.1 *
					// 50 / 200 = 0.025, which MarketPartPercent shows as 2.5.
					return _industry.MarketPart * MarketValue / _industry.MarketValue;
				}
				return 0;
			}
		}

		[Format("#.00", null, " %")]
		public decimal MarketPartPercent
		{
			get { return 100 * MarketPart; }
		}

		[Format("### ### ###.00", null, " €")]
		public decimal MarketValueEur
		{
			get { return MarketValue; }
		}

		[Format("### ### ###.00")]
		public decimal MarketValue
		{
			// Recomputed on each read, e.g. 150 × 12.50 = 1875.00.
			get { return _quantity * _price; }
		}

		/// <summary>
		/// Returns the live list, not a copy, newest price first.
		/// </summary>
		public IList<decimal> History
		{
			get { return _history; }
		}
		public event PropertyChangedEventHandler PropertyChanged;

		private void FirePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		readonly string _name;
		readonly string _isin;
		readonly long _quantity;
		readonly Industry _industry;
		decimal _lastPrice;
		decimal _price;
		readonly List<decimal> _history = new List<decimal>();
	}
}
