namespace Cysavan.Wpf.Internal.a_a
{
    using Cysavan.Wpf.Internal.Licenseing;

    /// <summary>
    /// Reacts to a single-user licence announced by another machine.
    /// </summary>
    internal static class ah
    {
        /// <summary>
        /// Shows the licence stored in ag.nw as invalid, with the machine in ag.nx that uses it too.
        /// The monitor calls this from a pool thread, so the window gets a UI thread of its own.
        /// </summary>
        internal static void ix()
        {
            var license = ag.nw;
            var machineName = ag.nx;
            var thread = new System.Threading.Thread(() =>
            {
                new InvalidLicenseWindow((license != null ? license.License : string.Empty) + System.Environment.NewLine + machineName).ShowDialog();
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
