#region Using directives

using System;
using System.Drawing.Design;
using Cysavan.Net.Formats;
#endregion

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Contract for a single field of a data object.</summary>
	public interface IDataField
	{
		/// <summary>
		///   Gets the field identifier.</summary>
		string Id { get; }

		/// <summary>
		///   Gets the field index in its accessor.</summary>
		int Index { get; }

		string DisplayName { get; }

		string Description { get; }

		/// <summary>
		///   Gets the format that turns the value into text and back.</summary>
		IFormat Format { get; }

		bool Browsable { get; }

		bool Bindable { get; }

		bool Readonly { get; }

		Type FieldType { get; }

		/// <summary>
		///   Gets the editor of the field value.</summary>
		UITypeEditor Editor { get; }

		/// <summary>
		///   Gets the accessor the field belongs to.</summary>
		IDataAccessor DataAccessor { get; }

		bool IsComposite { get; }

		/// <summary>
		///   A hierarchical field exposes child data instead of a simple value.</summary>
		bool IsHierarchical { get; }

		object Value { get; set; }

		/// <summary>
		///   Reports a value change made outside the Value setter.</summary>
		void NotifyUpdate();
	}
}
