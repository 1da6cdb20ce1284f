using System;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Names the packages whose licences unlock the component, e.g. "WpfGrid" and "WpfSuite".
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal sealed class LicenseTypesAttribute : Attribute
	{
		private readonly string[] _licenseTypes;

		public LicenseTypesAttribute(params string[] licenseTypes)
		{
			_licenseTypes = licenseTypes ?? new string[0];
		}

		public string[] LicenseTypes
		{
			get { return _licenseTypes; }
		}
	}
}
