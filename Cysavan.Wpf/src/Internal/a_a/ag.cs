namespace Cysavan.Wpf.Internal.a_a
{
    /// <summary>
    /// Holds the licence found in use on another machine and the name of that machine, for ah.ix.
    /// </summary>
    internal static class ag
    {
        internal static Cysavan.Wpf.Internal.Licenseing.ComponentLicense nw;

        internal static string nx;
    }
}
