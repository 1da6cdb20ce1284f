using System;

/// <summary>A custom attribute that can be applied to different assemblies.</summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public sealed class BabelObfuscatorAttribute : Attribute
{
	/// <summary>Field which defines the babel version implemented.</summary>
	public const string Version = "2.0.0.1";

	/// <summary>Default constructor.</summary>
	public BabelObfuscatorAttribute()
	{
	}
}

/// <summary>Class BabelEncrypt is used by the modified assemblies to decrypt data.</summary>
sealed class BabelEncrypt
{
	/// <summary>Decrypts the input string.</summary>
	/// <param name="text">The string to decrypt.</param>
	/// <param name="seed">The seed for the decrypt engine.</param>
	/// <returns>The decrypted string.</returns>
	public static string DecryptString(string text, int seed)
	{
		// Each character is XORed with seed, working from the end. The char cast keeps only the
		// low 16 bits. Running it again with the same seed restores the input. An empty string
		// returns empty.
		int indexChar = text.Length;
		char[] textChars = text.ToCharArray();
		while ((indexChar = indexChar - 1) >= 0)
		{
			textChars[indexChar] = ((char)(textChars[indexChar] ^ seed));
		}
		return new string(textChars);
	}
}
