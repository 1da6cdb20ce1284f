/*
 * XORs each character of a string with a seed, so a second call with the same seed undoes the
 * first.
 */
#pragma warning disable 1591

using System;

sealed class BabelEncrypt
{
	public static string DecryptString(string text, int seed)
	{
		int index = text.Length;
		char[] arr = text.ToCharArray();
		while (--index >= 0)
			arr[index] = (char)((int)arr[index] ^ seed);
		return new String(arr);
	}
}
