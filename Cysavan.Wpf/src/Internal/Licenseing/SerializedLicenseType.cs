/*
 * Serialized license kinds, with Unknown at 0 and Invalid at 7 bracketing the rest.
 */
namespace Cysavan.Wpf.Internal.Licenseing
{
    enum SerializedLicenseType
    {
        Unknown = 0,
        EX = 1,
        TL = 2,
        TE = 3,
        VL = 4,
        IL = 5,
        SL = 6,
        Invalid = 7
    }
}
