#region Using Index

using System;

#endregion

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Apply this attribute to a data object property whose value holds child data: a collection
	/// becomes child rows, any other object a single child row.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class HierarchicalFieldAttribute : Attribute
	{
	}
}
