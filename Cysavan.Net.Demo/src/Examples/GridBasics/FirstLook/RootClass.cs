/*
 * Plain data object with read-write name, count and price properties over fields set by the
 * constructor, plus an order type fixed at construction.
 */
namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook {
	public class RootClass {
		public enum EnumExample {
			Internal,
			External
		}

		private double doubleValue;
		private int intValue;
		private string stringValue;
		/// <summary>
		/// The field is readonly and OrderType has no setter, so the enum value cannot change once
		/// the object is built.
		/// </summary>
		private readonly EnumExample orderType;

		public RootClass(double doubleValue, int intValue, string stringValue, EnumExample orderType) {
			this.doubleValue = doubleValue;
			this.intValue = intValue;
			this.stringValue = stringValue;
			this.orderType = orderType;
		}

		public string Name {
			get { return stringValue; }
			set { stringValue = value; }
		}

		public int Count {
			get { return intValue; }
			set { intValue = value; }
		}

		public double Price {
			get { return doubleValue; }
			set { doubleValue = value; }
		}

		public EnumExample OrderType {
			get { return orderType; }
		}
	}
}
