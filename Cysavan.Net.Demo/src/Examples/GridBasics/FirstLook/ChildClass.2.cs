using System;
using Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates;
using Cysavan.Net.Doc;
using Cysavan.Net.Dynamic;
using Cysavan.Net.Events;
using Cysavan.Net.Formats;
using Cysavan.Net;
using Cysavan.Net.Forms;

namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook {
	/// <summary>
	/// Child object with a date, an index and a period
	/// </summary>
	public class ChildClass {
		private DateTime _date;
		private int _index;
		private TimeSpan _period;
		/// <summary>
		/// No range checks are made, so the index may be negative and the period may be zero or
		/// negative.
		/// </summary>
		public ChildClass(DateTime date, int index, TimeSpan period) {
			_date = date;
			_index = index;
			_period = period;
		}
		/// <summary>
		/// THe date of the trade
		/// </summary>
		public DateTime Date {
			get {
				return _date;
			}
			set {
				_date = value;
			}
		}
		/// <summary>
		/// Sequential nuber of the trade
		/// </summary>
		public int Index {
			get {
				return _index;
			}
			set {
				_index = value;
			}
		}
		/// <summary>
		/// Length of the holding period (positive or negative)
		/// </summary>
		public TimeSpan Period {
			get {
				return _period;
			}
			set {
				_period = value;
			}
		}
	}
}
