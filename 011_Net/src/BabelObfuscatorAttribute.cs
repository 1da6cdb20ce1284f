/*
 * Declares an attribute whose only member is a public string constant.
 */
using System;

#pragma warning disable 1591

public sealed class BabelObfuscatorAttribute : Attribute 
{
	public const string Version = "2.0.0.1";
}
