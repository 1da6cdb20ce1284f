#region Using Index

using System;

#endregion

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Apply this attribute to a data object property if you want the property to
	/// match a field which returns a complex object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CompositeFieldAttribute : Attribute
	{
		/// <summary/>
		public CompositeFieldAttribute()
		{
		}
	}
}
