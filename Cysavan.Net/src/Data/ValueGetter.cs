namespace Cysavan.Net.Data
{
    /// <summary>
    /// Binding value getter, which returns simple value.
    /// </summary>
    public sealed class ValueGetter : IGetter
    {
        #region Fields
        private readonly object value;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates ValueGetter.
        /// </summary>
        /// <param name="value">The value.</param>
        public ValueGetter(object value)
        {
            this.value = value;
        }
        #endregion

        /// <summary>
        /// Returns the value.
        /// </summary>
        /// <returns>The value.</returns>
        public object GetValue() => value;
    }
}
