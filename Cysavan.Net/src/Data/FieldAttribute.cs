#region Using directives

using System;
#endregion

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Specifies the identifier of a field retreived with reflection.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
	public sealed class FieldAttribute : Attribute
	{
		#region Fields
		/// <summary>
		///   Identifier of the member.</summary>
		private readonly string id;
		#endregion

		#region Constructors
		/// <summary>
		///   Creates a new <see cref="FieldAttribute" /> instance.</summary>
		/// <param name="id">The id.</param>
		public FieldAttribute(string id)
		{
			this.id = id;
		}
		#endregion

		#region Public members

		#region Properties

		/// <summary>
		///   Gets the identifier.</summary>
		public string Id
		{
			get { return id; }
		}

		#endregion
		#endregion
	}
}
