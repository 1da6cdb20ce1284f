/*
 * Row data with ten int properties. The constructor fills each one from a single Random shared by
 * all instances, giving non-negative values below int.MaxValue.
 */
using System;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    internal sealed class TestDataObject
    {
        /// <summary>
        /// Object initializers run after this constructor, so StartTest's initializer replaces
        /// these values.
        /// </summary>
        private static readonly Random Random = new Random();

        public TestDataObject()
        {
            Value0 = Random.Next();
            Value1 = Random.Next();
            Value2 = Random.Next();
            Value3 = Random.Next();
            Value4 = Random.Next();
            Value5 = Random.Next();
            Value6 = Random.Next();
            Value7 = Random.Next();
            Value8 = Random.Next();
            Value9 = Random.Next();
        }

        public int Value0 { get; set; }

        public int Value1 { get; set; }

        public int Value2 { get; set; }

        public int Value3 { get; set; }

        public int Value4 { get; set; }

        public int Value5 { get; set; }

        public int Value6 { get; set; }

        public int Value7 { get; set; }

        public int Value8 { get; set; }

        public int Value9 { get; set; }

    }
}
