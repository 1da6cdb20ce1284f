namespace Cysavan.Net.Data
{
    /// <summary>
    /// A getter for static values.
    /// </summary>
    public sealed class ValueGetter : IGetter
    {
        /// <summary>
        /// Holds the value
        /// </summary>
        private readonly object value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueGetter" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public ValueGetter(object value)
        {
            // The value is fixed at construction; GetValue returns this same reference every time.
            this.value = value;
        }

        /// <summary>
        /// Retrieves the value
        /// </summary>
        public object GetValue()
        {
            return this.value;
        }
    }
}
