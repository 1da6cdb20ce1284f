/*
 * Holds ten integer values and reports each change through INotifyPropertyChanged, so a bound grid
 * can react to single properties. Every setter stores the value first and then calls NotifyUpdate
 * with its own property name, so a listener that reads the property sees the new value.
 */
using System.ComponentModel;

namespace Cysavan.Net.Demo.Examples.GridBasics.Highlighting
{
	/// <summary>
	///  Demonstrates how cell highlighting works
	/// </summary>
	public class TestClass : System.ComponentModel.INotifyPropertyChanged
	{
		private int field1;
		private int field2;
		private int field3;
		private int field4;
		private int field5;
		private int field6;
		private int field7;
		private int field8;
		private int field9;
		private int field10;

		/// <summary>
		/// Backing delegate for PropertyChanged. It stays null until a handler is added, and the
		/// event accessors only combine handlers into it or remove them.
		/// </summary>
		private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

		public int Field1
		{
			get { return field1; }
			set 
			{ 
				field1 = value; 
				// Raised on every assignment, even when the value is unchanged, so writing the
				// same number again still notifies.
				NotifyUpdate("Field1"); 
			}
		}
		public int Field2
		{
			get { return field2; }
			set 
			{
				field2 = value; 
				NotifyUpdate("Field2"); 
			}
		}
		public int Field3
		{
			get { return field3; }
			set 
			{
				field3 = value; 
				NotifyUpdate("Field3"); 
			}
		}
		public int Field4
		{
			get { return field4; }
			set 
			{
				field4 = value; 
				NotifyUpdate("Field4"); 
			}
		}
		public int Field5
		{
			get { return field5; }
			set 
			{
				field5 = value; 
				NotifyUpdate("Field5"); 
			}
		}
		public int Field6
		{
			get { return field6; }
			set 
			{
				field6 = value; 
				NotifyUpdate("Field6"); 
			}
		}
		public int Field7
		{
			get { return field7; }
			set 
			{
				field7 = value; 
				NotifyUpdate("Field7"); 
			}
		}
		public int Field8
		{
			get { return field8; }
			set 
			{
				field8 = value; 
				NotifyUpdate("Field8"); 
			}
		}
		public int Field9
		{
			get { return field9; }
			set 
			{
				field9 = value; 
				NotifyUpdate("Field9"); 
			}
		}
		public int Field10
		{
			get { return field10; }
			set 
			{
				field10 = value; 
				NotifyUpdate("Field10"); 
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		#endregion

		void NotifyUpdate(string fieldName)
		{
			// The null check skips raising when nobody is subscribed. The event args carry only
			// the name string the setter passes.
			if (propertyChanged != null)propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(fieldName));
		}
	}
}
