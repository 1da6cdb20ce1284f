/// <summary>
/// Messages of the exceptions the dictionary accessor throws.
/// </summary>
internal static class FreezedResource
{
	public static string DictionaryKeyIsNotString
	{
		get { return "All the entry keys of the parameter 'collection' should be strings"; }
	}

	public static string NotImplementedKey
	{
		get { return "All the items of the enumerator must be of type DictionaryEntry with a key as String"; }
	}
}
