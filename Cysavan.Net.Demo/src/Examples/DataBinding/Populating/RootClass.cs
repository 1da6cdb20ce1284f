/*
 * Holds a simple record of a name, a count, a price and an order type, each backed by a private
 * field that the constructor fills. Name, Count and Price can be changed later through their
 * setters.
 */
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.DataBinding.Populating
{
	public class RootClass {
		public enum EnumExample {
			Internal,
			External
		}


		/// <summary>
		/// Readonly, so only the constructor assigns it, and OrderType has no setter to change it
		/// afterwards.
		/// </summary>
		private readonly EnumExample _orderType;
		private double _doubleValue;

		private int _intValue;
		private string _stringValue;

		/// <summary>
		/// CTOR
		/// </summary>
		public RootClass(double doubleValue, int intValue, string stringValue, EnumExample orderType)
		{
			_doubleValue = doubleValue;
			_intValue = intValue;
			_stringValue = stringValue;
			_orderType = orderType;
		}


		/// <summary>
		/// Nom
		/// </summary>
		public string Name {
			get { return _stringValue; }
			set { _stringValue = value; }
		}


		/// <summary>
		/// Count
		/// </summary>
		public int Count {
			get { return _intValue; }
			set { _intValue = value; }
		}


		/// <summary>
		/// Price
		/// </summary>
		[Format("0.000")]
		public double Price {
			get { return _doubleValue; }
			set { _doubleValue = value; }
		}


		/// <summary>
		/// OrderType
		/// </summary>
		public EnumExample OrderType {
			get { return _orderType; }
		}
	}
} //Cysavan.Net.Demo.Examples.DataBinding.Populating
