// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Features);
// not the real assembly: only the members Cysavan.Wpf.Design calls.
using System;

namespace Microsoft.Windows.Design.Features
{
    /// <summary>Names a feature provider for the type it is attached to.</summary>
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
        }
    }
}
