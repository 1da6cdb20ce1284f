namespace Cysavan.Net.Data {
	/// <summary>
	/// Attribute that may be used to mark properties for identification and listing. This attribute can be
	/// used on class properties, so the data source class can be identified and listed in the grid.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Property,
						   AllowMultiple = false,
						   Inherited = true
	)]
	public sealed class FieldAttribute : System.Attribute {
		private readonly string id;

		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		/// <param name="id">A unique string identifier, representing the property.</param>
		public FieldAttribute(string id) {
			this.id = id;
		}
		/// <summary>
		/// Gets the identifier of the property.
		/// </summary>
		public string Id { get { return this.id; } }
	}
}
