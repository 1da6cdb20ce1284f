namespace Cysavan.Net.Data {
	/// <summary>
	/// Class implementing the IGetter interface for Data notation source package
	/// </summary>
	/// <typeparam name="T">Any type.</typeparam>
	public sealed class Getter<T>:IGetter {

		/// <summary>
		/// A delegate to be bound to a method that returns a value from an instance of a Data notation node.
		/// </summary>
		public delegate T GetterDelegate();
		private readonly GetterDelegate getter;

		/// <summary>
		/// Creates a new instance of the Getter&lt;T&gt; object.
		/// </summary>
		/// <param name="getter">A delegate that will be the value provider.</param>
		public Getter(GetterDelegate getter) {
			this.getter = getter;
		}

		#region IGetter implementation
		/// <summary>
		/// Gets the value from the internal delegate.
		/// </summary>
		/// <returns>An object of type T.</returns>
		public object GetValue() {
			return this.getter();
		}
		#endregion
	}
}
