/*
 * Marker attribute with no data, allowed once per property and inherited by overrides.
 */
namespace Cysavan.Net.Data
{
	using System;

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CompositeFieldAttribute : Attribute
	{
		#region Constructors

		public CompositeFieldAttribute()
		{
		}

		#endregion Constructors
	}
}
