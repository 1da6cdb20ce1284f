/*
 * License kinds numbered explicitly, from Trial at 0 to Corporate at 4.
 */
namespace Cysavan.Wpf.Internal.Licenseing
{
    enum ComponentLicenseType
    {
        Trial = 0,
        User = 1,
        MultiUser = 2,
        Site = 3,
        Corporate = 4
    }
}
