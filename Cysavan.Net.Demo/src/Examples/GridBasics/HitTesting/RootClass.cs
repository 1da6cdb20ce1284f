/*
 * Holds one record with a fixed id and order type plus a count and price that can be changed
 * later. Count and Price can be read and written, OrderType can only be read, and ToString shows
 * the id alone.
 */
using System;

namespace Cysavan.Net.Demo.Examples.GridBasics.HitTesting
{
	public class RootClass
	{
		#region Construction
		public RootClass(int id, double doubleValue, int intValue, EnumExample orderType)
		{
			this.id = id;
			this.doubleValue = doubleValue;
			this.intValue = intValue;
			this.orderType = orderType;
		}		
		#endregion Construction
		
		#region Fields
		private readonly int id;
		private double doubleValue;
		private int intValue;
		private readonly EnumExample orderType;
		
		public enum EnumExample
		{
			Internal,
			External
		}
		#endregion Fields
		
        public int Count
        {
            get { return this.intValue; }
            set { this.intValue = value; }
        }

        public double Price
        {
            get { return this.doubleValue; }
            set { this.doubleValue = value; }
        }

		public EnumExample OrderType
        {
            get { return this.orderType; }
        }

        /// <summary>
        /// Only the id is printed: id 7 gives "RootClass 7". Count, price and order type are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return String.Format("RootClass {0}", this.id);
        }
	} // RootClass
}
