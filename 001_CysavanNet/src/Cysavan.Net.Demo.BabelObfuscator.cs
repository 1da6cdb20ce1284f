/*
 * Provides a per-character XOR string transform and an empty marker attribute. Applying
 * DecryptString twice with the same seed returns the original text.
 */
#pragma warning disable 1591

using System;

internal sealed class BabelEncrypt
{
    public static string DecryptString( String text, Int32 seed )
    {
        Int32 i = text.Length;
        char[] cArray = text.ToCharArray();
        while( --i >= 0 )
        {
            cArray[i] = (char) (cArray[i] ^ seed);
        }
        return new String( cArray );
    }
}

public sealed class BabelObfuscatorAttribute : Attribute
{
    public const string Version = "2.0.0.1";


    public BabelObfuscatorAttribute()
    {

    }
}
#pragma warning restore 1591
