/*
 * Holds seven random integers for a demo data row and reports changes through
 * INotifyPropertyChanged. Each property's setter stores a new value only when it differs from the
 * current one, then raises PropertyChanged with the identifier from that property's Field
 * attribute ("Id0" to "Id6") rather than the C# property name.
 */
using System;
using Cysavan.Wpf.Data;
using System.ComponentModel;
using System.Windows.Ink;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.ThreadsafeEventHandling
{
    class CustomDataObject : INotifyPropertyChanged
    {
        public CustomDataObject()
        {
            // Random.Next returns a non-negative value below int.MaxValue, so every field starts
            // in that range.
            _v0 = Random.Next();
            _v1 = Random.Next();
            _v2 = Random.Next();
            _v3 = Random.Next();
            _v4 = Random.Next();
            _v5 = Random.Next();
            _v6 = Random.Next();
        }

        /// <summary>
        /// A single static instance is shared by every object, so objects created in quick
        /// succession draw from one sequence instead of separately seeded generators.
        /// </summary>
        private static readonly Random Random = new Random();

        int _v0;

        [Field("Id0")]
        public int V0
        {
            get { return _v0; }
            set {
                // Assigning the value already held, such as 5 when _v0 is 5, leaves the field
                // alone and raises no event.
                if (_v0 != value)
                {
                    _v0 = value;
                    // The event carries "Id0", matching the Field attribute, not "V0".
                    FirePropertyChanged("Id0");
                }
            }
        }

        int _v1;

        [Field("Id1")]
        public int V1
        {
            get { return _v1; }
            set
            {
                if (_v1 != value)
                {
                    _v1 = value;
                    FirePropertyChanged("Id1");
                }
            }
        }

        int _v2;

        [Field("Id2")]
        public int V2
        {
            get { return _v2; }
            set
            {
                if (_v2 != value)
                {
                    _v2 = value;
                    FirePropertyChanged("Id2");
                }
            }
        }

        int _v3;

        [Field("Id3")]
        public int V3
        {
            get { return _v3; }
            set
            {
                if (_v3 != value)
                {
                    _v3 = value;
                    FirePropertyChanged("Id3");
                }
            }
        }

        int _v4;

        [Field("Id4")]
        public int V4
        {
            get { return _v4; }
            set
            {
                if (_v4 != value)
                {
                    _v4 = value;
                    FirePropertyChanged("Id4");
                }
            }
        }

        int _v5;

        [Field("Id5")]
        public int V5
        {
            get { return _v5; }
            set
            {
                if (_v5 != value)
                {
                    _v5 = value;
                    FirePropertyChanged("Id5");
                }
            }
        }

        int _v6;

        [Field("Id6")]
        public int V6
        {
            get { return _v6; }
            set
            {
                if (_v6 != value)
                {
                    _v6 = value;
                    FirePropertyChanged("Id6");
                }
            }
        }

        void FirePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler temp = PropertyChanged;
            // Handlers run synchronously on whichever thread called the setter.
            if (temp != null) temp(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
