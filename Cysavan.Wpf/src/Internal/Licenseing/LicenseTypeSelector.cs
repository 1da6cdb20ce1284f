/*
 * Holds a component type, its base type and an instance, all set once in the constructor and
 * exposed read-only.
 */
using System;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Helper internal class
	/// </summary>
	internal class LicenseTypeSelector
	{
		private readonly Type _componentType;
		private readonly Type _componentBaseType;
		private readonly object _instance;

		/// <summary>
		/// The arguments are stored as given, with no null or consistency checks between the two
		/// types and the instance.
		/// </summary>
		public LicenseTypeSelector(Type componentType, Type componentBaseType, object instance)
		{
			_componentType = componentType;
			_componentBaseType = componentBaseType;
			_instance = instance;
		}

		public Type ComponentType
		{
			get
			{
				return _componentType;
			}
		}

		public Type ComponentBaseType
		{
			get
			{
				return _componentBaseType;
			}
		}

		public object Instance
		{
			get
			{
				return _instance;
			}
		}
	}
}
