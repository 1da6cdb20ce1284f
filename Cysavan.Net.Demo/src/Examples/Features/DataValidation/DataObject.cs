/*
 * Holds eight independent integer values, each exposed as a plain get/set property over its own
 * backing field. No property validates, transforms or signals a change. Every value starts at 0
 * until it is set.
 */
using System.ComponentModel;

namespace Cysavan.Net.Demo.Examples.Features.DataValidation
{
    public class DataObject
    {
        private int _value1;
        private int _value2;
        private int _value3;
        private int _value4;
        private int _value5;
        private int _value6;
        private int _value7;
        private int _value8;

        /// <summary>
        /// Reads and writes go straight to the backing field, so any int, negative values included,
        /// is stored as given.
        /// </summary>
        public int Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        public int Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        public int Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }

        public int Value4
        {
            get { return _value4; }
            set { _value4 = value; }
        }

        public int Value5
        {
            get { return _value5; }
            set { _value5 = value; }
        }

        public int Value6
        {
            get { return _value6; }
            set { _value6 = value; }
        }

        public int Value7
        {
            get { return _value7; }
            set { _value7 = value; }
        }

        public int Value8
        {
            get { return _value8; }
            set { _value8 = value; }
        }
    }

}
