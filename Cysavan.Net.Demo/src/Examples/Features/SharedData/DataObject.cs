/*
 * Holds one record with a fixed id and a bool and four int values, each starting random. Each
 * setter stores the value and raises PropertyChanged with its own property name, but only when the
 * value differs, so writing back an unchanged value raises nothing.
 */
using System;
using System.ComponentModel;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    /// <summary>
    /// One shared record. Both grids show the same instances, so every change is reported through
    /// PropertyChanged and the other grid repaints it.
    /// </summary>
    public class DataObject : INotifyPropertyChanged
    {
        private readonly string id;
        private bool boolValue;
        private int intValue1;
        private int intValue2;
        private int intValue3;
        private int intValue4;

        /// <summary>
        /// IntValue1 lies in 0..99 (the track bar range) and IntValue3 in 0..4 (the five bullets).
        /// </summary>
        public DataObject(string id, Random rnd)
        {
            this.id = id;
            // Next() never returns a negative number, so the even/odd test gives true or false
            // about half the time each.
            boolValue = rnd.Next() % 2 == 0;
            intValue1 = rnd.Next(100);
            // Any non-negative int below int.MaxValue, with no range check.
            intValue2 = rnd.Next();
            intValue3 = rnd.Next(5);
            // 0..99, like IntValue1.
            intValue4 = rnd.Next(100);
        }

        public string Id
        {
            get { return id; }
        }

        public bool BoolValue
        {
            get { return boolValue; }
            // The inequality test is the only thing that keeps repeated sets of the same value
            // from notifying again; the other setters follow the same pattern.
            set { if (boolValue != value) { boolValue = value; Notify("BoolValue"); } }
        }

        public int IntValue1
        {
            get { return intValue1; }
            set { if (intValue1 != value) { intValue1 = value; Notify("IntValue1"); } }
        }

        public int IntValue2
        {
            get { return intValue2; }
            set { if (intValue2 != value) { intValue2 = value; Notify("IntValue2"); } }
        }

        public int IntValue3
        {
            get { return intValue3; }
            set { if (intValue3 != value) { intValue3 = value; Notify("IntValue3"); } }
        }

        public int IntValue4
        {
            get { return intValue4; }
            set { if (intValue4 != value) { intValue4 = value; Notify("IntValue4"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Notify(string name)
        {
            // With no handler attached the change is stored silently.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
