using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.MemoryConsumption
{
    /// <summary>
    /// Sample data object.
    /// </summary>
    public sealed class DataObject
    {
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value0;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value1;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value2;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value3;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value4;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value5;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value6;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value7;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value8;
        /// <summary>
        /// Stored value.
        /// </summary>
        private readonly int value9;

        /// <summary>
        /// Initialize a new instance of the <see cref="DataObject" /> class.
        /// </summary>
        /// <param name="r">The random automatically initializing the new object.</param>
        public DataObject(Random r)
        {
            // A null Random leaves all ten values at 0 instead of throwing.
            if (r != null)
            {
                // Each object holds ten ints taken one after another from the shared Random. The
                // order of these calls decides which value lands in which field.
                value0 = r.Next();
                value1 = r.Next();
                value2 = r.Next();
                value3 = r.Next();
                value4 = r.Next();
                value5 = r.Next();
                value6 = r.Next();
                value7 = r.Next();
                value8 = r.Next();
                value9 = r.Next();
            }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id0")]
        public int Value0
        {
            get { return value0; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id1")]
        public int Value1
        {
            get { return value1; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id2")]
        public int Value2
        {
            get { return value2; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id3")]
        public int Value3
        {
            get { return value3; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id4")]
        public int Value4
        {
            get { return value4; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id5")]
        public int Value5
        {
            get { return value5; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id6")]
        public int Value6
        {
            get { return value6; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id7")]
        public int Value7
        {
            get { return value7; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id8")]
        public int Value8
        {
            get { return value8; }
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        [Field("Id9")]
        public int Value9
        {
            get { return value9; }
        }
    }
}
