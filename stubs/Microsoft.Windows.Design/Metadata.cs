// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Metadata);
// not the real assembly: only the members Cysavan.Wpf.Design calls, plus the one reader
// (GetCustomAttributes) through which a host takes the table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>Names, on a design assembly, the class that hands the designer its attribute table.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ProvideMetadataAttribute : Attribute
    {
        public ProvideMetadataAttribute(Type metadataProviderType)
        {
            MetadataProviderType = metadataProviderType;
        }

        public Type MetadataProviderType { get; }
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
            return new AttributeTable(_attributes.ToDictionary(p => p.Key, p => p.Value.ToArray()));
        }
    }

    /// <summary>The attributes a builder collected, fixed when the table was created.</summary>
    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, Attribute[]> _attributes;

        internal AttributeTable(Dictionary<Type, Attribute[]> attributes)
        {
            _attributes = attributes;
        }

        public IEnumerable GetCustomAttributes(Type type)
        {
            Attribute[] attributes;
            return _attributes.TryGetValue(type, out attributes) ? attributes : new Attribute[0];
        }
    }
}
