/// <summary>
/// Access to the hidden strings of the assembly by index.
/// </summary>
internal static class ao
{
	/// <summary>
	/// Returns the hidden form of string <paramref name="index"/> (see <see cref="StringTable"/>).
	/// </summary>
	public static string ke(int index)
	{
		return StringTable.Get(index);
	}
}
