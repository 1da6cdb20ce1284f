/*
 * Holds an order whose name and instrument are fixed at construction while price and quantity can
 * change, raising PropertyChanged with the property's name only when a setter receives a different
 * value.
 */
using System.ComponentModel;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.DataBinding.BindingToMultipleSources
{
	public class Order : INotifyPropertyChanged
	{
		private readonly string _name;

		private readonly string _instrument;

		private double _price;

		private long _quantity;

		public Order(string name, string instrument)
		{
			_name = name;
			_instrument = instrument;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Instrument
		{
			get { return _instrument; }
		}
		
		[DoubleFormatAttribute(2)]
		public double Price
		{
			get{ return _price; }
			set
			{
				// Writing an equal value raises no event, so bound views refresh only on real
				// changes.
				if (_price != value)
				{
					_price = value;
					FirePropertyChanged("Price");
				}
			}
		}
		
		public long Quantity
		{
			get { return _quantity; }
			set
			{
				if (_quantity != value)
				{
					_quantity = value;
					FirePropertyChanged("Quantity");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		private void FirePropertyChanged(string propertyName)
		{
			// The event is null when nobody has subscribed.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
