using System;

namespace Cysavan.Net.Internal.Licensing
{
	/// <summary>
	/// Silent licensing attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal sealed class SilentLicenseAttribute : Attribute
	{
	}
}
