/*
 * Enumerates the package kinds; None is zero, the default value.
 */
namespace Cysavan.LicenseInstaller
{
  internal enum PackageType
  {
    None,
    NetGrid,
    NetSuite
  }
}
