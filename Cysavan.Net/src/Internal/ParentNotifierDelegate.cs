namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Takes no arguments and returns nothing; it only signals that a change happened.
	/// </summary>
	internal delegate void ParentNotifierDelegate();
}
