using System;

// ReSharper disable once CheckNamespace
namespace Cysavan.Net.Data
{
    /// <summary>
    /// This is a marker with no members, allowed once per property and inherited by overrides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    // ReSharper disable once InconsistentNaming
    public sealed class CompositeFieldAttribute : Attribute
    {

    }
}
