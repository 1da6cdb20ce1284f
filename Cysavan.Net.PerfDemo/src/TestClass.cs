/*
 * A row object with ten integer values that change only through UpdateRandomValue. That method
 * overwrites one randomly chosen value and raises PropertyChanged with the matching property name.
 * The form calls it from its timer, and the grid follows the notifications. Handlers live in a
 * private delegate field, and the event accessors change it under a lock on the instance.
 */
using System;
using System.ComponentModel;

namespace Cysavan.Net.PerfDemo
{
    public class TestClass : INotifyPropertyChanged
    {
// ReSharper disable once InconsistentNaming
        private static readonly Random _random = new Random();

        /// <summary>
        /// Each argument object is created once per property and reused for every notification, so
        /// raising the event allocates no new arguments.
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

        /// <summary>
        /// The fields start at zero. The properties have no setters, so these fields are written
        /// only in UpdateRandomValue.
        /// </summary>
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

        public void UpdateRandomValue()
        {
            // The value falls in 0 to 999999, so about one update in five exceeds the 800000 limit
            // used by the form's filter. The second draw, 0 to 9, picks which of the ten values is
            // replaced, each with a one in ten chance.
            var value = _random.Next(0, 1000000);
            switch (_random.Next(0, 10))
            {
                case 0:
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
        
        public int Value1 {
            get { return _value1; } }
        
        public int Value2 {
            get { return _value2; } }

        public int Value3 {
            get { return _value3; } }
        
        public int Value4 {
            get { return _value4; } }
        
        public int Value5 {
            get { return _value5; } }
        
        public int Value6 {
            get { return _value6; } }
        
        public int Value7 {
            get { return _value7; } }
        
        public int Value8 {
            get { return _value8; } }
        
        public int Value9 {
            get { return _value9; } }
        
        public int Value10 {
            get { return _value10; } }

        /// <summary>
        /// Backing store for the PropertyChanged event. It is null while no handler is attached.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEventHandlers;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot
            // overwrite each other's change to the delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { PropertyChangedEventHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { PropertyChangedEventHandlers -= value; }
        }

        private void FirePropertyChanged(PropertyChangedEventArgs args)
        {
            // Skips the call when no handler is attached, because invoking a null delegate would
            // throw.
            if (PropertyChangedEventHandlers != null)
                PropertyChangedEventHandlers(this, args);
        }
    }
}
