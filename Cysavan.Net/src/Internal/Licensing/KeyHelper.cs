namespace Cysavan.Net.Internal.Licensing
{
    internal static class KeyHelper
    {
        internal static readonly string Muwuf2 = BabelEncrypt.DecryptString("", 60805);
        internal static readonly string Muwuf3 = BabelEncrypt.DecryptString("", 58479);
        internal static readonly string Muwuf4 = BabelEncrypt.DecryptString("", 57633);
        internal static readonly string Muwuf5 = BabelEncrypt.DecryptString("", 62451);
        internal static readonly string Muwuf6 = BabelEncrypt.DecryptString("", 60597);
        internal static readonly string Muwuf7 = BabelEncrypt.DecryptString("", 60504);
        internal static readonly string Muwuf8 = BabelEncrypt.DecryptString("", 60029);
        internal static readonly string Muwuf9 = BabelEncrypt.DecryptString("", 59653);
        internal static readonly string Muwuf10 = BabelEncrypt.DecryptString("", 58914);
        internal static readonly string Muwuf11 = BabelEncrypt.DecryptString("", 61623);
        internal static readonly string Muwuf12 = BabelEncrypt.DecryptString("", 61443);
        internal static readonly string Muwuf13 = BabelEncrypt.DecryptString("", 57596);
        internal static readonly string Muwuf14 = BabelEncrypt.DecryptString("", 58689);
        internal static readonly string Muwuf15 = BabelEncrypt.DecryptString("", 58676);
        internal static readonly string Muwuf16 = BabelEncrypt.DecryptString("", 62100);
    }
}
