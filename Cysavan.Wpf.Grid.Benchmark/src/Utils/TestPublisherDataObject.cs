/*
 * Data object with ten integer properties, each seeded with a random non-negative value at
 * construction. Every setter stores the value and raises PropertyChanged with the property's name
 * only when the value actually changes, so a bound view can refresh a single cell. All setters
 * route through NotifyUpdate.
 */
using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    /// <summary>
    /// Implements sample data for benchmarks
    /// </summary>
    internal class TestPublisherDataObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so all instances draw from one generator; instances created in quick succession
        /// still get different values.
        /// </summary>
        private static readonly Random Random = new Random();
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

        /// <summary>
        /// Each of the ten fields gets its own Next() call, so the values are in 0..int.MaxValue-1
        /// and independent of one another.
        /// </summary>
        public TestPublisherDataObject()
        {
            _value0 = Random.Next();
            _value1 = Random.Next();
            _value2 = Random.Next();
            _value3 = Random.Next();
            _value4 = Random.Next();
            _value5 = Random.Next();
            _value6 = Random.Next();
            _value7 = Random.Next();
            _value8 = Random.Next();
            _value9 = Random.Next();
        }

        /// <summary>
        /// The same pattern repeats for Value0 through Value9: the equality check means that
        /// assigning the current value raises no event.
        /// </summary>
        public int Value0
        {
            get { return _value0; }
            set
            {
                if (_value0 != value)
                {
                    _value0 = value;
                    // The name passed must match the property name exactly, or bindings to this
                    // property will not refresh.
                    NotifyUpdate("Value0");
                }
            }
        }

        public int Value1
        {
            get { return _value1; }
            set
            {
                if (_value1 != value)
                {
                    _value1 = value;
                    NotifyUpdate("Value1");
                }
            }
        }

        public int Value2
        {
            get { return _value2; }
            set
            {
                if (_value2 != value)
                {
                    _value2 = value;
                    NotifyUpdate("Value2");
                }
            }
        }

        public int Value3
        {
            get { return _value3; }
            set
            {
                if (_value3 != value)
                {
                    _value3 = value;
                    NotifyUpdate("Value3");
                }
            }
        }

        public int Value4
        {
            get { return _value4; }
            set
            {
                if (_value4 != value)
                {
                    _value4 = value;
                    NotifyUpdate("Value4");
                }
            }
        }

        public int Value5
        {
            get { return _value5; }
            set
            {
                if (_value5 != value)
                {
                    _value5 = value;
                    NotifyUpdate("Value5");
                }
            }
        }

        public int Value6
        {
            get { return _value6; }
            set
            {
                if (_value6 != value)
                {
                    _value6 = value;
                    NotifyUpdate("Value6");
                }
            }
        }

        public int Value7
        {
            get { return _value7; }
            set
            {
                if (_value7 != value)
                {
                    _value7 = value;
                    NotifyUpdate("Value7");
                }
            }
        }

        public int Value8
        {
            get { return _value8; }
            set
            {
                if (_value8 != value)
                {
                    _value8 = value;
                    NotifyUpdate("Value8");
                }
            }
        }

        /// <summary>
        /// Last of the ten properties. Adding an eleventh needs its own field, a line in the
        /// constructor, and a matching NotifyUpdate name.
        /// </summary>
        public int Value9
        {
            get { return _value9; }
            set
            {
                if (_value9 != value)
                {
                    _value9 = value;
                    NotifyUpdate("Value9");
                }
            }
        }

        /// <summary>
        /// Subscribed to by bindings or by the grid; it stays null while nobody listens.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Builds a new PropertyChangedEventArgs on each call and does nothing when there are no
        /// subscribers.
        /// </summary>
        private void NotifyUpdate(string field)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(field));
            }
        }
    }
}
