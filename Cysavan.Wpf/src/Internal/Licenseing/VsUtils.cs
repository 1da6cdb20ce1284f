namespace Cysavan.Wpf.Internal.Licenseing
{
	/// <summary>
	/// Checks made with the Visual Studio host at design time.
	/// </summary>
	internal static class VsUtils
	{
		/// <summary>
		/// Would register the user licence with the design-time licensing of the host. No outside
		/// party is asked here, so nothing is registered and the licence is left as found.
		/// </summary>
		public static void CheckForDTL(ComponentLicense license)
		{
		}
	}
}
