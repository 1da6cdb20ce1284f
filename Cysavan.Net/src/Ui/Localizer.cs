namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Texts the grid paints itself.
    /// </summary>
    internal static class Localizer
    {
        /// <summary>
        /// Gets the text painted on a grid that runs under a trial license.
        /// </summary>
        internal static string TrialPoweredByCysavan
        {
            get { return BabelEncrypt.DecryptString("", 61049); }
        }
    }
}
