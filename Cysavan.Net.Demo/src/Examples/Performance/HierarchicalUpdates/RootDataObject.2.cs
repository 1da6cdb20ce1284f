using Cysavan.Net.Data;
using Cysavan.Net.Doc;
using Cysavan.Net.Events;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates {
	/// <summary>
	/// Root object for hierarchical objects tree
	/// </summary>
	public class RootDataObject {
		/// <summary>
		/// Name of root object
		/// </summary>
		public RootDataObject(string name) {
			// The name is stored as given; null or empty is not rejected, and it cannot change
			// after construction.
			this.name = name;
		}
		/// <summary>
		/// Name of root object
		/// </summary>
		public string Name {
			get { return name; }
		}
		readonly string name;
	}
}
