namespace Cysavan.Net.Demo.Examples.GridBasics.Populating
{
    /// <summary>
    /// Represents a root object containing primitive and non-primitive properties.
    /// </summary>
    /// <remarks>
    /// Sources are implemented similarly to commercial applications
    /// The main point is hierarchy creation mechanism.
    /// </remarks>
    public class RootClass
    {
        private double doubleValue;
        private int intValue;
        private string stringValue;

        /// <summary>
        /// Intended for non-primitive(in this example) values processing
        /// </summary>
        public enum EnumExample
        {
            Internal,
            External
        }
        /// <summary>
        /// Set only in the constructor. OrderType has no setter, so unlike Name, Count and Price it
        /// stays fixed for the object's lifetime.
        /// </summary>
        private readonly EnumExample orderType;

        /// <summary>
        /// Stores all four values as given, with no validation; the name may be null.
        /// </summary>
        public RootClass(double doubleValue, int intValue, string stringValue, EnumExample orderType)
        {
            this.doubleValue = doubleValue;
            this.intValue = intValue;
            this.stringValue = stringValue;
            this.orderType = orderType;
        }

        /// <summary>
        /// Name property uses inner string stringValue
        /// </summary>
        public string Name
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        /// <summary>
        /// Count property uses inner int intValue
        /// </summary>
        public int Count
        {
            get { return intValue; }
            set { intValue = value; }
        }

        /// <summary>
        /// Price property uses inner double doubleValue
        /// </summary>
        public double Price
        {
            get { return doubleValue; }
            set { doubleValue = value; }
        }

        /// <summary>
        /// Read-only, unlike the other three properties.
        /// </summary>
        public EnumExample OrderType { get { return orderType; } }
    }
}
