/*
 * Holds ten integer values that the grid reads by field id, and reports each change through
 * INotifyPropertyChanged. The constructor seeds the values from a Random, each property setter
 * raises the event with its field id, and the event accessors lock around subscriber changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.RealtimeUpdates {
	public class DataObject: INotifyPropertyChanged {
		/// <summary>
		/// A null Random leaves every value at 0; otherwise each gets r.Next(), a non-negative int
		/// far beyond the 0 to 1999 range the sort demo writes later.
		/// </summary>
		public DataObject(Random r) {
			if (r != null) {
				value0 = r.Next();
                value1 = r.Next();
                value2 = r.Next();
                value3 = r.Next();
                value4 = r.Next();
                value5 = r.Next();
                value6 = r.Next();
                value7 = r.Next();
                value8 = r.Next();
                value9 = r.Next();
			}
		}

        /// <summary>
        /// The Field id matches column Id0 in the sort demo's grid header, and the setter raises
        /// PropertyChanged with that id rather than the property name. It raises even when the
        /// value is unchanged, so every write counts as an update.
        /// </summary>
        [Field("Id0")] public int Value0 {
	        get { return value0; }
	        set { value0 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id0")); }
        }

        [Field("Id1")] public int Value1 {
	        get { return value1; }
	        set { value1 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id1")); }
        }

        [Field("Id2")] public int Value2 {
	        get { return value2; }
	        set { value2 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id2")); }
        }

        [Field("Id3")] public int Value3 {
	        get { return value3; }
	        set { value3 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id3")); }
        }

        [Field("Id4")] public int Value4 {
	        get { return value4; }
	        set { value4 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id4")); }
        }

        [Field("Id5")] public int Value5 {
	        get { return value5; }
	        set { value5 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id5")); }
        }

        [Field("Id6")] public int Value6 {
	        get { return value6; }
	        set { value6 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id6")); }
        }

        [Field("Id7")] public int Value7 {
	        get { return value7; }
	        set { value7 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id7")); }
        }

        [Field("Id8")] public int Value8 {
	        get { return value8; }
	        set { value8 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id8")); }
        }

        [Field("Id9")] public int Value9 {
	        get { return value9; }
	        set { value9 = value; if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Id9")); }
        }

        /// <summary>
        /// Backing fields for Value0 to Value9; the constructor writes them directly, so seeding
        /// raises no events.
        /// </summary>
        private int value0;
        private int value1;
        private int value2;
        private int value3;
        private int value4;
        private int value5;
        private int value6;
        private int value7;
        private int value8;
        private int value9;

        /// <summary>
        /// Synchronized makes add and remove lock on this instance, so subscriber changes run one
        /// at a time.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { propertyChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { propertyChanged -= value; }
		}

		/// <summary>
		/// Delegate behind the event; null means no subscribers, and every setter checks it before
		/// invoking.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;
	}
}
