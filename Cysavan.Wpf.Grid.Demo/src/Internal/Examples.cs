/*
 * Builds the example groups by reflecting over the assembly that holds App. Each Control subclass
 * that carries ExampleAttribute becomes an Example in the group its attribute names. Groups, and
 * the examples inside each group, are then sorted by name, ignoring case. The static constructor
 * fills the list once. Initialize may be called again and rebuilds the same list instance that
 * ExampleGroups returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.Demo.Internal
{
	/// <summary>
	/// Contains single instance of <see cref="ExampleGroup"/> list
	/// </summary>
	public class Examples
	{
		/// <summary>
		/// Gets all available examples as example group
		/// </summary>
		public static List<ExampleGroup> ExampleGroups
		{
			get
			{
				return ExampleCollection;
			}
		}

		private static readonly List<ExampleGroup> ExampleCollection = new List<ExampleGroup>();

		/// <summary>
		/// Static constructor
		/// </summary>
		static Examples()
		{
			Initialize();
		}

		/// <summary>
		/// Executes search for all examples in current <see cref="Assembly"/>
		/// </summary>
		public static void Initialize()
		{
			ExampleCollection.Clear();

			foreach (Type type in typeof(App).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(Control)))
				{
					// Inherited attributes are ignored, and only the first one found is used.
					var attrs = (ExampleAttribute[]) type.GetCustomAttributes(typeof (ExampleAttribute), false);

					if (attrs.Length > 0)
					{
						var group = GetOrCreateGroup(attrs[0].Group);

						group.Examples.Add(new Example(attrs[0].Name, attrs[0].Description, type));
					}
				}
			}

			ExampleCollection.Sort((x, y) => String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));

			foreach (var group in ExampleCollection)
			{
				group.Examples.Sort((x, y) => String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
			}
		}

		private static ExampleGroup GetOrCreateGroup(string name)
		{
			ExampleGroup group = null;

			foreach (var grp in ExampleCollection)
			{
				// The static object Equals lets two null group names match each other.
				if (Equals(grp.Name, name))
				{
					group = grp;

					break;
				}
			}

			if (group == null)
			{
				group = new ExampleGroup(name);

				ExampleCollection.Add(group);
			}

			return group;
		}
	}
}
