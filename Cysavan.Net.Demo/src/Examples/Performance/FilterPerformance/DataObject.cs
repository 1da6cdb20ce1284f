/*
 * Builds a test record of ten random integers for filter performance demos, each value held in a
 * readonly field and bounded by its own modulus. Each value can be read in two ways: through a
 * property tagged with a Field id, or through GetGetter, which maps that same id to a ValueGetter
 * holding the value. Values are set once in the constructor and never change afterwards.
 */
using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.FilterPerformance
{
    public class DataObject : IGetAccelerator
    {
        public DataObject(Random r)
        {
            // With a null Random the constructor skips this block, so all ten values keep their
            // default of zero.
            if (r != null)
            {
                // Random.Next() never returns a negative number, so each value lies between zero
                // and its modulus minus one. For example, value0 is in 0..29 and value9 is in
                // 0..999, so each field has a different number of distinct values.
                this.value0 = r.Next() % 30;
                this.value1 = r.Next() % 100;
                this.value2 = r.Next() % 200;
                this.value3 = r.Next() % 400;
                this.value4 = r.Next() % 30;
                this.value5 = r.Next() % 600;
                this.value6 = r.Next() % 30;
                this.value7 = r.Next() % 800;
                this.value8 = r.Next() % 900;
                this.value9 = r.Next() % 1000;
            }
        }

        #region IGetAccelerator Members

        private readonly int value0;
        [Field("Id0")]
        public int Value0
        {
            get { return value0; }
        }
        

        private readonly int value1;
        [Field("Id1")]
        public int Value1
        {
            get { return value1; }
        }
        

        private readonly int value2;
        [Field("Id2")]
        public int Value2
        {
            get { return value2; }
        }
        

        private readonly int value3;
        [Field("Id3")]
        public int Value3
        {
            get { return value3; }
        }
        

        private readonly int value4;
        [Field("Id4")]
        public int Value4
        {
            get { return value4; }
        }
        

        private readonly int value5;
        [Field("Id5")]
        public int Value5
        {
            get { return value5; }
        }
        

        private readonly int value6;
        [Field("Id6")]
        public int Value6
        {
            get { return value6; }
        }
        

        private readonly int value7;
        [Field("Id7")]
        public int Value7
        {
            get { return value7; }
        }
        

        private readonly int value8;
        [Field("Id8")]
        public int Value8
        {
            get { return value8; }
        }
        

        private readonly int value9;
        [Field("Id9")]
        public int Value9
        {
            get { return value9; }
        }

        public IGetter GetGetter(IDataField field)
        {
            // Each case string equals the Field attribute id on the property it reads, so both
            // ways of reading a value give the same number.
            switch (field.Id)
            {
                case "Id0":
                    return new ValueGetter(Value0);
                case "Id1":
                    return new ValueGetter(Value1);
                case "Id2":
                    return new ValueGetter(Value2);
                case "Id3":
                    return new ValueGetter(Value3);
                case "Id4":
                    return new ValueGetter(Value4);
                case "Id5":
                    return new ValueGetter(Value5);
                case "Id6":
                    return new ValueGetter(Value6);
                case "Id7":
                    return new ValueGetter(Value7);
                case "Id8":
                    return
                        new ValueGetter(Value8);
                case "Id9":
                    return new ValueGetter(Value9);
            }
            // Any id other than Id0 to Id9 gives null rather than an exception, so callers must
            // check for a missing getter.
            return null;
        }

        #endregion
    }
}
