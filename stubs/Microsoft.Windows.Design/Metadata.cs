// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Metadata);
// not the real assembly: only the members Cysavan.Wpf.Design calls. The host that reads the
// table is not part of it.
using System;
using System.Collections.Generic;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>Names, on a design assembly, the class that hands the designer its attribute table.</summary>
    public sealed class ProvideMetadataAttribute : Attribute
    {
        public ProvideMetadataAttribute(Type metadataProviderType)
        {
        }
    }

    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    /// <summary>Collects design-time attributes per type.</summary>
    public class AttributeTableBuilder
    {
        private readonly Dictionary<Type, List<Attribute>> _attributes = new Dictionary<Type, List<Attribute>>();

        public void AddCustomAttributes(Type type, params Attribute[] attributes)
        {
            List<Attribute> list;
            if (!_attributes.TryGetValue(type, out list))
                _attributes[type] = list = new List<Attribute>();
            list.AddRange(attributes);
        }

        public AttributeTable CreateTable()
        {
            return new AttributeTable(_attributes);
        }
    }

    /// <summary>The attributes a builder collected.</summary>
    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, List<Attribute>> _attributes;

        internal AttributeTable(Dictionary<Type, List<Attribute>> attributes)
        {
            _attributes = attributes;
        }
    }
}
