/*
 * Row object for a custom filter example. It holds ten read-only integers drawn from a Random when
 * the object is made, each published to the grid under a field id from Id0 to Id9. With a null
 * Random every value stays zero.
 */
using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Features.CustomFilter
{
    public class DataObject
    {
        private int _value0;
        private int _value1;
        private int _value2;
        private int _value3;
        private int _value4;
        private int _value5;
        private int _value6;
        private int _value7;
        private int _value8;
        private int _value9;

        public DataObject(Random r)
        {
            if (r != null)
            {
                // r.Next() is never negative, so each remainder lies in 0..n-1. Value0, Value4 and
                // Value6 fall in 0..29 and the others reach up to 99, 199, 399, 599, 799, 899 and
                // 999; for example 1234567 % 30 = 7.
                _value0 = r.Next() % 30;
                _value1 = r.Next() % 100;
                _value2 = r.Next() % 200;
                _value3 = r.Next() % 400;
                _value4 = r.Next() % 30;
                _value5 = r.Next() % 600;
                _value6 = r.Next() % 30;
                _value7 = r.Next() % 800;
                _value8 = r.Next() % 900;
                _value9 = r.Next() % 1000;
            }
        }

        /// <summary>
        /// Field gives the grid the id Id0 for this property; the other nine properties follow the
        /// same pattern. There are no setters, so values never change after construction.
        /// </summary>
        [Field("Id0")]
        public int Value0
        {
            get { return _value0; }
        }

        [Field("Id1")]
        public int Value1
        {
            get { return _value1; }
        }

        [Field("Id2")]
        public int Value2
        {
            get { return _value2; }
        }

        [Field("Id3")]
        public int Value3
        {
            get { return _value3; }
        }

        [Field("Id4")]
        public int Value4
        {
            get { return _value4; }
        }

        [Field("Id5")]
        public int Value5
        {
            get { return _value5; }
        }

        [Field("Id6")]
        public int Value6
        {
            get { return _value6; }
        }

        [Field("Id7")]
        public int Value7
        {
            get { return _value7; }
        }

        [Field("Id8")]
        public int Value8
        {
            get { return _value8; }
        }

        [Field("Id9")]
        public int Value9
        {
            get { return _value9; }
        }
    }
}
