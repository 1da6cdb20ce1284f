/*
 * Holds ten integers for one grid child row and announces each change through
 * INotifyPropertyChanged. Each setter stores its field and then raises PropertyChanged with the id
 * from its Field attribute, "Id0" to "Id9", rather than with the property name. Those ids equal
 * the column Ids given in the grid's second header.
 */
using System.ComponentModel;
using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates
{
	public class DataObject : INotifyPropertyChanged
	{
		#region | Fields |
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
		#endregion | Fields |

		#region Constructor

		/// <summary>
		/// A null generator leaves all ten values at zero. Otherwise each field gets one Next()
		/// call, so every value lies between 0 and Int32.MaxValue - 1.
		/// </summary>
		public DataObject(Random r)
		{
			if (r != null)
			{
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
		#endregion Constructor

		#region PublicMembers
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised from every Value setter; it stays null until a listener subscribes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion INotifyPropertyChanged Members

		/// <summary>
		/// The attribute id and the event's property name must stay equal, "Id0" here, and the same
		/// holds for each of the ten properties.
		/// </summary>
		[Field("Id0")]
		public int Value0
		{
			get { return this.value0; }
			// The event fires on every assignment, even when the new value equals the old one.
			set 
			{
				this.value0 = value;
				// With no handler attached, no event arguments are created.
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id0"));
				}
			}
		}
		[Field("Id1")]
		public int Value1
		{
			get { return this.value1; }
			set
			{
				this.value1 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id1"));
				}
			}
		}
		[Field("Id2")]
		public int Value2
		{
			get { return this.value2; }
			set
			{
				this.value2 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id2"));
				}
			}
		}
		[Field("Id3")]
		public int Value3
		{
			get { return this.value3; }
			set
			{
				this.value3 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id3"));
				}
			}
		}
		[Field("Id4")]
		public int Value4
		{
			get { return this.value4; }
			set
			{
				this.value4 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id4"));
				}
			}
		}
		[Field("Id5")]
		public int Value5
		{
			get { return this.value5; }
			set
			{
				this.value5 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id5"));
				}
			}
		}
		[Field("Id6")]
		public int Value6
		{
			get { return this.value6; }
			set
			{
				this.value6 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id6"));
				}
			}
		}
		[Field("Id7")]
		public int Value7
		{
			get { return this.value7; }
			set
			{
				this.value7 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id7"));
				}
			}
		}
		[Field("Id8")]
		public int Value8
		{
			get { return this.value8; }
			set
			{
				this.value8 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id8"));
				}
			}
		}
		[Field("Id9")]
		public int Value9
		{
			get { return this.value9; }
			set
			{
				this.value9 = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Id9"));
				}
			}
		}
		#endregion PublicMembers
	}
}
