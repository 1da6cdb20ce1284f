/// <summary>
/// Messages frozen into the assembly's string table; like its entries they are returned in their
/// hidden form (see <see cref="StringTable"/>).
/// </summary>
internal static class FreezedResource
{
	public static string DictionaryKeyIsNotString
	{
		get { return string.Empty; }
	}

	public static string NotImplementedKey
	{
		get { return string.Empty; }
	}
}
