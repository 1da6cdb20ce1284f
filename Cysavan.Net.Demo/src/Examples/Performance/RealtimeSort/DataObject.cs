/*
 * Ten integer properties with Field ids Id0 to Id9 that raise PropertyChanged under their id when
 * set, plus an IGetAccelerator hook. DataObjectField.Value asks GetGetter for a getter by field id
 * before falling back to the PropertyDescriptor read, so every read of these ten fields goes
 * through a ValueGetter built from the current property value. Initial random values are kept
 * within 0 to 1199.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeSort
{
    public class DataObject : INotifyPropertyChanged, IGetAccelerator
    {
        private int value0 = 0;
        private int value1 = 0;
        private int value2 = 0;
        private int value3 = 0;
        private int value4 = 0;
        private int value5 = 0;
        private int value6 = 0;
        private int value7 = 0;
        private int value8 = 0;
        private int value9 = 0;

        public DataObject(Random r)
        {
            if (r != null)
            {
                // Random.Next is non-negative, so % 1200 maps it into 0..1199; for example, 2500
                // becomes 100.
                value0 = r.Next() % 1200;
                value1 = r.Next() % 1200;
                value2 = r.Next() % 1200;
                value3 = r.Next() % 1200;
                value4 = r.Next() % 1200;
                value5 = r.Next() % 1200;
                value6 = r.Next() % 1200;
                value7 = r.Next() % 1200;
                value8 = r.Next() % 1200;
                value9 = r.Next() % 1200;
            }
        }

        /// <summary>
        /// This id is both the string GetGetter switches on and the name raised in PropertyChanged,
        /// so all three must stay in step when a property is added or renamed.
        /// </summary>
        [Field("Id0")]
        public int Value0
        {
            get { return value0; }
            set
            {
                // Every assignment notifies, even when the value is unchanged.
                value0 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id0"));
            }
        }

        [Field("Id1")]
        public int Value1
        {
            get { return value1; }
            set
            {
                value1 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id1"));
            }
        }

        [Field("Id2")]
        public int Value2
        {
            get { return value2; }
            set
            {
                value2 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id2"));
            }
        }

        [Field("Id3")]
        public int Value3
        {
            get { return value3; }
            set
            {
                value3 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id3"));
            }
        }

        [Field("Id4")]
        public int Value4
        {
            get { return value4; }
            set
            {
                value4 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id4"));
            }
        }

        [Field("Id5")]
        public int Value5
        {
            get { return value5; }
            set
            {
                value5 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id5"));
            }
        }

        [Field("Id6")]
        public int Value6
        {
            get { return value6; }
            set
            {
                value6 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id6"));
            }
        }

        [Field("Id7")]
        public int Value7
        {
            get { return value7; }
            set
            {
                value7 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id7"));
            }
        }

        [Field("Id8")]
        public int Value8
        {
            get { return value8; }
            set
            {
                value8 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id8"));
            }
        }

        [Field("Id9")]
        public int Value9
        {
            get { return value9; }
            set
            {
                value9 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Id9"));
            }
        }


        #region INotifyPropertyChanged Members

        /// <summary>
        /// DataObjectAccessor subscribes here when it wraps this object and relays each raised id
        /// as a FieldChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region IGetAccelerator Members

        /// <summary>
        /// Matches the field Id against the ten ids; an id with no case returns null, and
        /// DataObjectField then reads through the property descriptor instead.
        /// </summary>
        public IGetter GetGetter(IDataField field)
        {
            // A string switch compares by ordinal equality, so ids are case-sensitive, and a null
            // Id matches no case and falls through to return null.
            switch (field.Id)
            {
                case "Id0":
                    // The int is passed by value, so the getter holds the value as read at this
                    // moment; a later change to Value0 is seen only by the next GetGetter call.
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
                    return new ValueGetter(Value8);

                case "Id9":
                    return new ValueGetter(Value9);
            }

            return null;
        }

        #endregion
    }
}
