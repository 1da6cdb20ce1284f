namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Order of the scrollable and the fixed row areas below the header.
	/// </summary>
	internal enum ContextPlacement
	{
		/// <summary>
		/// Scrollable rows first, fixed rows below them.
		/// </summary>
		ScrollableFirst,

		/// <summary>
		/// Fixed rows first, scrollable rows below them.
		/// </summary>
		FixedFirst
	}
}
