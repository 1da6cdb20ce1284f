using System;
using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.Demo.Internal
{
	/// <summary>
	/// Marks <see cref="Control"/> as example for some control.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ExampleAttribute : Attribute
	{
		/// <summary> Name of example </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}
		/// <summary> Name of example </summary>
		private readonly string _name;

		/// <summary> Group to which example belongs </summary>
		public string Group
		{
			get
			{
				return _group;
			}
		}
		/// <summary> Group to which example belongs </summary>
		private readonly string _group;

		/// <summary> Description of example </summary>
		public string Description
		{
			// A resource key rather than display text; Example.Description resolves it and shows
			// it bracketed when the key has no entry.
			get
			{
				return _description;
			}
		}
		/// <summary> Description of example </summary>
		private readonly string _description;

		/// <summary>
		/// Constructs new instance of <see cref="ExampleAttribute"/>
		/// </summary>
		/// <param name="group">Name of group to which example belongs</param>
		/// <param name="name">Name of example</param>
		/// <param name="description">Description of example</param>
		public ExampleAttribute(string group, string name, string description)
		{
			// The constructor takes group before name, so [Example("Grids", "Sorting", ...)] files
			// "Sorting" under "Grids".
			_name        = name;
			_group       = group;
			_description = description;
		}
	}
}
