namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Window messages that the grid handles itself.
    /// </summary>
    internal static class WindowMessages
    {
        public const int WM_PAINT = 0x000F;
        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_CONTEXTMENU = 0x007B;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
    }
}
