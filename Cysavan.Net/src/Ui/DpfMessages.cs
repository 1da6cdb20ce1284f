namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Messages of the exceptions thrown by the painting helpers.
    /// </summary>
    internal static class DpfMessages
    {
        /// <summary>
        /// Gets the message telling that a value is not valid for an argument.
        /// </summary>
        internal static string GetInvalidValue()
        {
            return BabelEncrypt.DecryptString("Çόπ ΔΡσ επΤü ΚρΤφ λΖ ΡάΛπ ΔΙοσσηΖ ΤρρύλΑπ ΥΚφ", 63699);
        }
    }
}
