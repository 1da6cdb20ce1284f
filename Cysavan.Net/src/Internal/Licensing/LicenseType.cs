/*
 * Lists the license kinds, each with a fixed numeric value.
 */
namespace Cysavan.Net.Internal.Licensing {
		internal enum LicenseType {

			Trial = 0, 
			User = 1,
			MultiUser = 2, 
			Site = 3,
			Corporate = 4

		}
}
