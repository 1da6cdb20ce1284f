// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Policies);
// not the real assembly: only the members Cysavan.Wpf.Design calls.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Policies
{
    /// <summary>A policy whose items come from the designer's selection.</summary>
    public abstract class SelectionPolicy
    {
        protected abstract IEnumerable<ModelItem> GetPolicyItems(Selection selection);
    }

    /// <summary>Names the item policy that decides which items a feature provider serves.</summary>
    public sealed class UsesItemPolicyAttribute : Attribute
    {
        public UsesItemPolicyAttribute(Type itemPolicyType)
        {
        }
    }
}
