/*
 * Holds ten integers that a grid can sort and filter while they change. The constructor fills them
 * from the Random it is given, and RandomUpdate later changes one of them. RandomUpdate raises
 * PropertyChanged with the Field id of that property ("Id3"), not its property name, so a listener
 * keyed on field ids learns which column moved.
 */
using System;
using System.ComponentModel;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeSorting
{
    /// <summary>
    /// Ten int values that change one at a time; each change is reported under the value's
    /// field id, so sorted and filtered rows move at once.
    /// </summary>
    public class DataObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and used only by RandomUpdate; the constructor draws its
        /// initial values from the Random passed to it instead.
        /// </summary>
        private static readonly Random _r = new Random();

        public DataObject(Random r)
        {
            // A null Random leaves all ten values at 0. Next() is never negative, so each value
            // lies from 0 to 1199; for example 2500 % 1200 gives 100.
            if (r != null)
            {
                Value0 = r.Next() % 1200;
                Value1 = r.Next() % 1200;
                Value2 = r.Next() % 1200;
                Value3 = r.Next() % 1200;
                Value4 = r.Next() % 1200;
                Value5 = r.Next() % 1200;
                Value6 = r.Next() % 1200;
                Value7 = r.Next() % 1200;
                Value8 = r.Next() % 1200;
                Value9 = r.Next() % 1200;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets one of the ten values, picked at random, to a random value from min up to max - 1.
        /// </summary>
        public void RandomUpdate(int min, int max)
        {
            // The value is drawn before the slot, both from the shared generator. With min 0 and
            // max 1200 the value is 0 to 1199, and Next(10) picks slot 0 to 9.
            int v = _r.Next(min, max);
            switch (_r.Next(10))
            {
                // The event names the Field id of the changed property: slot 3 raises "Id3", not
                // "Value3".
                case 0: Value0 = v; FirePropertyChanged("Id0"); break;
                case 1: Value1 = v; FirePropertyChanged("Id1"); break;
                case 2: Value2 = v; FirePropertyChanged("Id2"); break;
                case 3: Value3 = v; FirePropertyChanged("Id3"); break;
                case 4: Value4 = v; FirePropertyChanged("Id4"); break;
                case 5: Value5 = v; FirePropertyChanged("Id5"); break;
                case 6: Value6 = v; FirePropertyChanged("Id6"); break;
                case 7: Value7 = v; FirePropertyChanged("Id7"); break;
                case 8: Value8 = v; FirePropertyChanged("Id8"); break;
                case 9: Value9 = v; FirePropertyChanged("Id9"); break;
            }
        }

        private void FirePropertyChanged(string field)
        {
            // With no subscriber nothing is raised and no event args are built.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(field));
        }

        /// <summary>
        /// Each Field id must match the name RandomUpdate passes for the same property; renaming
        /// one side alone stops change notices for that column.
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
