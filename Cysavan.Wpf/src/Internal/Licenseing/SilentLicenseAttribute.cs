using System;

namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Silent licensing attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal sealed class SilentLicenseAttribute : Attribute
	{
	}
}
