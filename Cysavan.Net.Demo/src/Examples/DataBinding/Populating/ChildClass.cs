/*
 * Plain data holder for a date, an index and a period, each set by the constructor and exposed as
 * read-write properties; only Date carries a format pattern, "yyyy-MM-dd".
 */
using System;

using Cysavan.Net;

namespace Cysavan.Net.Demo.Examples.DataBinding.Populating
{
	public class ChildClass
	{
		DateTime _date;
		int _index;
		TimeSpan _period;

		/// <summary>
		/// Stores the arguments as given, with no validation or copying logic.
		/// </summary>
		public ChildClass(DateTime date, int index, TimeSpan period)
		{
			this._date = date;
			this._index = index;
			this._period = period;
		}

		//class format definition
		[Cysavan.Net.Formats.Format("yyyy-MM-dd")]
		public DateTime Date
		{
			get { return this._date; }
			set { this._date = value; }
		}

		public int Index
		{
			get { return this._index; }
			set { this._index = value; }
		}

		public TimeSpan Period
		{
			get { return this._period; }
			set { this._period = value; }
		}
	}
}
