/*
 * Holds the product's version and build-date strings as compile-time constants.
 */
namespace Cysavan.Net.Internal {
	internal class CysavanProductInfo {
		public const string main_version = "2.1.0";
		public const string build_version = "2.1.0.22409";
		public const string build_date = "2010-06-18";
	}
}
