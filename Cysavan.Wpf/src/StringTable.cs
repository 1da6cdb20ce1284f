/// <summary>
/// String table of the obfuscated assembly. Its entries are stored encrypted in the shipped
/// assembly and are not part of the sources. As with the other hidden strings of the project,
/// whose encrypted text is empty in the sources, an entry is handed out in that hidden form, the
/// empty string, and is never decoded here.
/// </summary>
internal static class StringTable
{
	/// <summary>
	/// Returns the hidden form of the entry with the given index.
	/// </summary>
	public static string Get(int index)
	{
		return string.Empty;
	}
}
