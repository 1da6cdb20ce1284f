#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
#endregion

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Contract to get the data fields of a data object.</summary>
	public interface IDataAccessor : IEnumerable<IDataField>, IEnumerable
	{
		/// <summary>
		///   Looks up a field by identifier; <see cref="SupportsIdentifiers" /> shows whether lookups by id are available.</summary>
		IDataField this[string id] { get; }

		/// <summary>
		///   Gets the field at the given index.</summary>
		IDataField this[int index] { get; }

		/// <summary>
		///   Gets a value indicating whether fields can be looked up by identifier.</summary>
		bool SupportsIdentifiers { get; }

		/// <summary>
		///   When true, <see cref="FieldChanged" /> is raised as field values change.</summary>
		bool SupportsNotifications { get; }

		/// <summary>
		///   Fields whose values hold child data for hierarchical display.</summary>
		IList<IDataField> HierarchicalFields { get; }

		/// <summary>
		///   Gets the number of fields.</summary>
		int Count { get; }

		/// <summary>
		///   Gets the data object the fields belong to.</summary>
		object DataObject { get; }

		/// <summary>
		///   Occurs when the value of a field changes.</summary>
		event EventHandler<FieldChangedEventArgs> FieldChanged;
	}
}
