#region Using Index

using System;

#endregion

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Apply this attribute to a data object property to give its field an identifier other than
	/// the property name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class FieldAttribute : Attribute
	{
		private readonly string _id;

		/// <summary/>
		public FieldAttribute(string id)
		{
			_id = id;
		}

		/// <summary/>
		public string Id
		{
			get { return _id; }
		}
	}
}
