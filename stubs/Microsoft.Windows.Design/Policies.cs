// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Policies);
// not the real assembly: only the members Cysavan.Wpf.Design calls.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Policies
{
    /// <summary>Decides which model items a feature provider is created for.</summary>
    public abstract class ItemPolicy
    {
    }

    /// <summary>A policy whose items come from the designer's selection.</summary>
    public class SelectionPolicy : ItemPolicy
    {
        protected virtual IEnumerable<ModelItem> GetPolicyItems(Selection selection)
        {
            return selection.SelectedObjects;
        }
    }

    /// <summary>Names the item policy that decides which items a feature provider serves.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class UsesItemPolicyAttribute : Attribute
    {
        public UsesItemPolicyAttribute(Type itemPolicyType)
        {
            ItemPolicyType = itemPolicyType;
        }

        public Type ItemPolicyType { get; }
    }
}
