using System;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Names the registry values under which the licences of the component are stored.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal sealed class LicenseLocationsAttribute : Attribute
	{
		private readonly string[] _locations;

		public LicenseLocationsAttribute(params string[] locations)
		{
			_locations = locations ?? new string[0];
		}

		public string[] Locations
		{
			get { return _locations; }
		}
	}
}
