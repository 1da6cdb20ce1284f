/*
 * A plain mutable holder for a date, an index and a period, set together by the constructor and
 * changeable through properties with no validation or change notification.
 */
using System;

namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook
{
    public class ChildClass
    {
        private DateTime date;
        private int index;
        private TimeSpan period;

        public ChildClass(DateTime date, int index, TimeSpan period)
        {
            this.date = date;
            this.index = index;
            this.period = period;
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public TimeSpan Period
        {
            get { return period; }
            set { period = value; }
        }
    }
}
