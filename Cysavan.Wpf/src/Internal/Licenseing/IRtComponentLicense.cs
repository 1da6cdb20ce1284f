/*
 * Read-only license status: validity, a silence flag, license text and error text.
 */
namespace Cysavan.Wpf.Internal.Licenseing
{
    interface IRtComponentLicense
    {
        bool IsValid { get; }
        bool IsSilent { get; }
        string LicenseMessage { get; }
        string ErrorMessage { get; }
    }
}
