/*
 * Marker attribute with no data, placed once on a property and inherited.
 */
using System;

namespace Cysavan.Net.Data
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class HierarchicalFieldAttribute : Attribute
	{
		public HierarchicalFieldAttribute()
		{
		}
	}
}
