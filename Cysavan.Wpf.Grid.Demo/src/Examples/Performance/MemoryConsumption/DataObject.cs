/*
 * Row object for the memory demo with ten int values. Each value is tagged with a Field id from
 * Id0 to Id9. All ten are filled once at construction and are read-only afterwards.
 */
using System;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.MemoryConsumption
{
    public sealed class DataObject
    {
        public DataObject(Random r)
        {
            // With a null Random all ten values stay 0. Otherwise they are drawn in order from one
            // generator, so the same seed gives the same row.
            if (r != null)
            {
                // Next(100000) yields 0 to 99999 inclusive.
                Value0 = r.Next(100000);
                Value1 = r.Next(100000);
                Value2 = r.Next(100000);
                Value3 = r.Next(100000);
                Value4 = r.Next(100000);
                Value5 = r.Next(100000);
                Value6 = r.Next(100000);
                Value7 = r.Next(100000);
                Value8 = r.Next(100000);
                Value9 = r.Next(100000);
            }
        }

        /// <summary>
        /// The private setters mean a row's values never change after the constructor.
        /// </summary>
        [Field("Id0")]
        public int Value0 { get; private set; }
        [Field("Id1")]
        public int Value1 { get; private set; }
        [Field("Id2")]
        public int Value2 { get; private set; }
        [Field("Id3")]
        public int Value3 { get; private set; }
        [Field("Id4")]
        public int Value4 { get; private set; }
        [Field("Id5")]
        public int Value5 { get; private set; }
        [Field("Id6")]
        public int Value6 { get; private set; }
        [Field("Id7")]
        public int Value7 { get; private set; }
        [Field("Id8")]
        public int Value8 { get; private set; }
        [Field("Id9")]
        public int Value9 { get; private set; }
    }
}
