using System;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Examples.Performance.HierarchicalUpdates;
using Cysavan.Net.Doc;
using Cysavan.Net.Events;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Features.SharedData {
	/// <summary>
	/// Object to be shared between grid windows.
	/// Root of hierarchy
	/// </summary>
	public class RootDataObject {
		/// <summary>
		/// Shared data object. In particular defines Name of root object
		/// </summary>
		public RootDataObject(string name) {
			// Nothing checks the name here; it is fixed for the object's lifetime because the
			// field is readonly.
			this.name = name;
		}
		/// <summary>
		/// Object name
		/// </summary>
		public string Name {
			get { return name; }
		}
		/// <summary>
		/// This type shares its simple name with the hierarchical-updates root, and both namespaces
		/// are imported in the column file, so a bare reference there must pick one.
		/// </summary>
		readonly string name;
	}
}
