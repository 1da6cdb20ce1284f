/*
 * Simulates a data row whose ten integer values change at random, for a grid demo. Each property
 * is read-only, and the values change only through UpdateRandomValue. That method picks one field,
 * stores a new random number in it, and raises PropertyChanged for that one property so a bound
 * view refreshes only the changed cell. All instances share one static Random and ten cached
 * event-argument objects.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Cysavan.Wpf.Grid.PerfDemo
{
#region Test class implementation...

    public class TestClass : INotifyPropertyChanged
    {
        #region Internal data...

        private int _value1;
        private int _value2;
        private int _value3;
        private int _value4;
        private int _value5;
        private int _value6;
        private int _value7;
        private int _value8;
        private int _value9;
        private int _value10;

        /// <summary>
        /// These cached argument objects are reused for every notification, so no new object is
        /// allocated per change; each string must match its property name exactly, because binding
        /// listeners compare the name to pick which value to re-read.
        /// </summary>
        private static readonly PropertyChangedEventArgs Value1EventArgs = new PropertyChangedEventArgs("Value1");
        private static readonly PropertyChangedEventArgs Value2EventArgs = new PropertyChangedEventArgs("Value2");
        private static readonly PropertyChangedEventArgs Value3EventArgs = new PropertyChangedEventArgs("Value3");
        private static readonly PropertyChangedEventArgs Value4EventArgs = new PropertyChangedEventArgs("Value4");
        private static readonly PropertyChangedEventArgs Value5EventArgs = new PropertyChangedEventArgs("Value5");
        private static readonly PropertyChangedEventArgs Value6EventArgs = new PropertyChangedEventArgs("Value6");
        private static readonly PropertyChangedEventArgs Value7EventArgs = new PropertyChangedEventArgs("Value7");
        private static readonly PropertyChangedEventArgs Value8EventArgs = new PropertyChangedEventArgs("Value8");
        private static readonly PropertyChangedEventArgs Value9EventArgs = new PropertyChangedEventArgs("Value9");
        private static readonly PropertyChangedEventArgs Value10EventArgs = new PropertyChangedEventArgs("Value10");

        #endregion

        #region Public properties...

        /// <summary>
        /// Read-only to callers; the backing field is written only by UpdateRandomValue, which also
        /// raises the matching notification.
        /// </summary>
        public int Value1
        {
            get
            {
                return _value1;
            }
        }

        public int Value2
        {
            get
            {
                return _value2;
            }
        }

        public int Value3
        {
            get
            {
                return _value3;
            }
        }

        public int Value4
        {
            get
            {
                return _value4;
            }
        }

        public int Value5
        {
            get
            {
                return _value5;
            }
        }

        public int Value6
        {
            get
            {
                return _value6;
            }
        }

        public int Value7
        {
            get
            {
                return _value7;
            }
        }

        public int Value8
        {
            get
            {
                return _value8;
            }
        }

        public int Value9
        {
            get
            {
                return _value9;
            }
        }

        public int Value10
        {
            get
            {
                return _value10;
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation...

        /// <summary>
        /// Static, so every TestClass instance draws from the same random sequence instead of each
        /// seeding its own.
        /// </summary>
        private static readonly Random Random = new Random();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each call changes exactly one field and raises exactly one event, even when the new
        /// number happens to equal the old one.
        /// </summary>
        public void UpdateRandomValue()
        {
            // The upper bound is exclusive, so the new value lies in 0 to 999999.
            var value = Random.Next(0, 1000000);
            // Next(0, 10) yields 0 to 9, one case per field, so no call falls through without a
            // change; for example, 3 writes _value4 and notifies "Value4".
            switch (Random.Next(0, 10))
            {
                case 0:
                    // The field is set before the event fires, so a handler that reads Value1 in
                    // response already sees the new number.
                    _value1 = value;
                    FirePropertyChanged(Value1EventArgs);
                    break;

                case 1:
                    _value2 = value;
                    FirePropertyChanged(Value2EventArgs);
                    break;

                case 2:
                    _value3 = value;
                    FirePropertyChanged(Value3EventArgs);
                    break;

                case 3:
                    _value4 = value;
                    FirePropertyChanged(Value4EventArgs);
                    break;

                case 4:
                    _value5 = value;
                    FirePropertyChanged(Value5EventArgs);
                    break;

                case 5:
                    _value6 = value;
                    FirePropertyChanged(Value6EventArgs);
                    break;

                case 6:
                    _value7 = value;
                    FirePropertyChanged(Value7EventArgs);
                    break;

                case 7:
                    _value8 = value;
                    FirePropertyChanged(Value8EventArgs);
                    break;

                case 8:
                    _value9 = value;
                    FirePropertyChanged(Value9EventArgs);
                    break;

                case 9:
                    _value10 = value;
                    FirePropertyChanged(Value10EventArgs);
                    break;
            }
        }

        private void FirePropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot turn the call into a null invocation.
            var changedEvent = PropertyChanged;
            if (changedEvent != null)
            {
                // Handlers run synchronously on whichever thread called UpdateRandomValue, before
                // that method returns.
                changedEvent(this, args);
            }
        }

        #endregion
    }

#endregion
}
