using System;

namespace Cysavan.Net.Demo.Examples.GridBasics.Populating
{
    /// <summary>
    /// Represents a child object containing primitive and non-primitive properties.
    /// </summary>
    /// <remarks>
    /// Sources are implemented similarly to commercial applications
    /// The main point is hierarchy creation mechanism.
    /// </remarks>    
    public class ChildClass
    {
        private DateTime date;
        private int index;
        private TimeSpan period;

        /// <summary>
        /// Stores the values as given, with no validation.
        /// </summary>
        public ChildClass(DateTime date, int index, TimeSpan period)
        {
            this.date = date;
            this.index = index;
            this.period = period;
        }

        /// <summary>
        /// All three properties are settable, so grid edits write straight to the fields.
        /// </summary>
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
