/*
 * Holds ten integer values, each seeded from a shared random generator at construction, and
 * exposes them as properties that raise PropertyChanged. Each setter compares the incoming value
 * with its backing field and, only on a real change, stores it and calls NotifyUpdate with the
 * property's name. NotifyUpdate invokes whichever handlers are currently combined into the private
 * delegate, which the event's add and remove accessors maintain under a lock.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Grid.Benchmark
{
    sealed class EventPublisherDataObject : INotifyPropertyChanged
    {
        /// <summary>
        /// One generator shared by every instance, so each construction draws the next ten numbers
        /// from a single sequence instead of creating a generator per object.
        /// </summary>
        static readonly Random _random = new Random();

        int _value0;
        int _value1;
        int _value2;
        int _value3;
        int _value4;
        int _value5;
        int _value6;
        int _value7;
        int _value8;
        int _value9;

        public EventPublisherDataObject()
        {
            // Next() yields values from 0 up to, but not including, int.MaxValue, so every initial
            // value is non-negative.
            _value0 = _random.Next();
            _value1 = _random.Next();
            _value2 = _random.Next();
            _value3 = _random.Next();
            _value4 = _random.Next();
            _value5 = _random.Next();
            _value6 = _random.Next();
            _value7 = _random.Next();
            _value8 = _random.Next();
            _value9 = _random.Next();
        }

        public int Value0
        {
            get { return _value0; }
            set
            {
                // Assigning the current value is a no-op. If Value0 is 5, setting 5 raises
                // nothing, while setting 6 stores 6 and raises one event named "Value0".
                if (_value0 != value)
                {
                    // The field is written before notifying, so a handler that reads Value0 back
                    // sees the new value.
                    _value0 = value;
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
        /// Backing delegate for the event, held explicitly so the accessors can control how
        /// handlers are combined and removed.
        /// </summary>
        PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized makes the method lock on the instance, so concurrent subscribes and
            // unsubscribes cannot interleave the read, combine and write of _propertyChanged and
            // drop a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _propertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _propertyChanged -= value; }
        }
        void NotifyUpdate(string field)
        {
            // A null delegate means no subscribers. Otherwise all handlers run synchronously on
            // the setter's thread, in subscription order, with this object as sender.
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(field));
        }
    }

}
