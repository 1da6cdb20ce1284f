/*
 * Holds ten integer values that are seeded with small random numbers on construction and later
 * overwritten one at a time by RandomUpdate, which raises PropertyChanged for each change. Each
 * property carries a Field attribute, and that identifier, not the property name, is what the
 * change notification reports. Initial values come from the caller's Random, while updates draw
 * from one static Random shared by every instance.
 */
using System;
using System.ComponentModel;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeUpdates
{
    /// <summary>
    /// This is example of editable object.
    /// </summary>
    public class DataObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all instances; each RandomUpdate call draws both the new value and which
        /// property to change from it.
        /// </summary>
        private static readonly Random _r = new Random();

        /// <summary>
        /// Object constructor.
        /// </summary>
        /// <param name="r">
        /// Random number supplier. Used for initializing field values with random values.
        /// </param>
        public DataObject( Random r )
        {
            // With a null supplier every value stays at its default of zero.
            if( r != null )
            {
                // Next() never returns a negative number, so each remainder lies in 0 to modulus
                // minus one, for example 1234567 % 30 = 7.
                Value0 = r.Next() % 30;
                Value1 = r.Next() % 100;
                Value2 = r.Next() % 200;
                Value3 = r.Next() % 400;
                Value4 = r.Next() % 30;
                Value5 = r.Next() % 600;
                Value6 = r.Next() % 30;
                Value7 = r.Next() % 800;
                Value8 = r.Next() % 900;
                Value9 = r.Next() % 1000;
            }
        }

        /// <summary>
        /// PropertyChanged event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sometiemes within random timeout this method called from event handler and it changes
        /// one of the DataObject's fields.
        /// </summary>
        public void RandomUpdate()
        {
            // The upper bound is exclusive, so v is 1000 to 99999, always above any constructor
            // value, which is at most 999.
            int v = _r.Next( 1000, 100000 );

            // Next(10) yields 0 to 9, so exactly one case runs on each call.
            switch( _r.Next( 10 ) )
            {
                case 0:
                    Value0 = v;
                    // The notified name is the Field identifier on Value0, not the property name.
                    FirePropertyChanged( "Id0" );
                    break;
                case 1:
                    Value1 = v;
                    FirePropertyChanged( "Id1" );
                    break;
                case 2:
                    Value2 = v;
                    FirePropertyChanged( "Id2" );
                    break;
                case 3:
                    Value3 = v;
                    FirePropertyChanged( "Id3" );
                    break;
                case 4:
                    Value4 = v;
                    FirePropertyChanged( "Id4" );
                    break;
                case 5:
                    Value5 = v;
                    FirePropertyChanged( "Id5" );
                    break;
                case 6:
                    Value6 = v;
                    FirePropertyChanged( "Id6" );
                    break;
                case 7:
                    Value7 = v;
                    FirePropertyChanged( "Id7" );
                    break;
                case 8:
                    Value8 = v;
                    FirePropertyChanged( "Id8" );
                    break;
                case 9:
                    Value9 = v;
                    FirePropertyChanged( "Id9" );
                    break;
            }
        }

        /// <summary>
        /// Simplifies process of firing PropertyChanged event for one field.
        /// </summary>
        /// <param name="field">Property (which is field) identifier to use in event object.</param>
        private void FirePropertyChanged( string field )
        {
            // With no handlers attached the event is null, and invoking it would throw.
            if( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( field ) );
        }

        /// <summary>
        /// This identifier must match the string RandomUpdate raises for Value0, so renaming one
        /// requires renaming the other.
        /// </summary>
        [Field( "Id0" )]
        public int Value0
        { get; private set;}

        [Field( "Id1" )]
        public int Value1
        { get; private set;}

        [Field( "Id2" )]
        public int Value2
        { get; private set;}

        [Field( "Id3" )]
        public int Value3
        { get; private set;}

        [Field( "Id4" )]
        public int Value4
        { get; private set;}

        [Field( "Id5" )]
        public int Value5
        { get; private set;}

        [Field( "Id6" )]
        public int Value6
        { get; private set;}

        [Field( "Id7" )]
        public int Value7
        { get; private set;}

        [Field( "Id8" )]
        public int Value8
        { get; private set;}

        /// <summary>
        /// Same pairing as above, with "Id9" raised in case 9.
        /// </summary>
        [Field( "Id9" )]
        public int Value9
        { get; private set;}
    }
}
