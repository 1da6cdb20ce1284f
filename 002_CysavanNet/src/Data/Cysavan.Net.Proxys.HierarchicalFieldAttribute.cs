using System;

namespace Cysavan.Net.Data
{
	/// <summary>
	/// Marks a property that holds an hierarchical collection.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
	public class HierarchicalFieldAttribute : Attribute
	{
		public HierarchicalFieldAttribute()
		{
		}
	}
}
