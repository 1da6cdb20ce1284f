namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Scroll bar request codes carried in the low word of WM_HSCROLL and WM_VSCROLL.
	/// </summary>
	internal enum SB
	{
		LINEUP = 0,
		LINEDOWN = 1,
		PAGEUP = 2,
		PAGEDOWN = 3,
		THUMBPOSITION = 4,
		THUMBTRACK = 5,
		TOP = 6,
		BOTTOM = 7,
		ENDSCROLL = 8
	}
}
