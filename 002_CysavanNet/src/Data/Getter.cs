namespace Cysavan.Net.Data
{
    /// <summary>
    /// An expression compiled getter.
    /// </summary>
    /// <typeparam name="T">The data type.</typeparam>
    public sealed class Getter<T> : IGetter
    {
        /// <summary>
        /// The getter delegate.
        /// </summary>
        public delegate T GetterDelegate();

        /// <summary>
        /// Holds the getter.
        /// </summary>
        private readonly GetterDelegate getter;

        /// <summary>
        /// Initializes a new instance of the <see cref="Getter{T}" /> class.
        /// </summary>
        /// <param name="getter">The getter.</param>
        public Getter(GetterDelegate getter)
        {
            // No null check is made; a null delegate fails only when GetValue is called.
            this.getter = getter;
        }

        /// <summary>
        /// Gets an object value.
        /// </summary>
        public object GetValue()
        {
            // The typed result is boxed to object on every call when T is a value type.
            return this.getter();
        }
    }
}
