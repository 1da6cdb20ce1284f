namespace Cysavan.Net.Internal.Licensing {
		internal enum PackageType {
			None = 0, 
			NetGrid = 1,
			NetSuite = 2
		}
}
