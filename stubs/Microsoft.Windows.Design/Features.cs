// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Features);
// not the real assembly: only the members Cysavan.Wpf.Design calls.
using System;

namespace Microsoft.Windows.Design.Features
{
    /// <summary>Base of the extensions the designer creates for a type that names them.</summary>
    public abstract class FeatureProvider
    {
    }

    /// <summary>Names a feature provider for the type it is attached to.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
            FeatureProviderType = featureProviderType;
        }

        public Type FeatureProviderType { get; }
    }
}
