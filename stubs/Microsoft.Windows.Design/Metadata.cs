// Stand-in for Microsoft.Windows.Design.Metadata of Visual Studio's designer extensibility assembly
// (Microsoft.Windows.Design): the attribute table a designer reads, with only the members the code calls
// plus the readers of the table.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Windows.Design.Metadata
{
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    public sealed class AttributeTable
    {
        private readonly Dictionary<Tuple<Type, string>, List<Attribute>> _attributes;

        internal AttributeTable(Dictionary<Tuple<Type, string>, List<Attribute>> attributes)
        {
            _attributes = attributes;
        }

        public IEnumerable GetCustomAttributes(Type type)
        {
            return GetCustomAttributes(type, null);
        }

        public IEnumerable GetCustomAttributes(Type ownerType, string memberName)
        {
            List<Attribute> list;
            return _attributes.TryGetValue(Tuple.Create(ownerType, memberName), out list) ? list.ToArray() : new Attribute[0];
        }
    }

    public class AttributeTableBuilder
    {
        private readonly Dictionary<Tuple<Type, string>, List<Attribute>> _attributes = new Dictionary<Tuple<Type, string>, List<Attribute>>();

        public void AddCustomAttributes(Type type, params Attribute[] attributes)
        {
            AddCustomAttributes(type, null, attributes);
        }

        public void AddCustomAttributes(Type ownerType, string memberName, params Attribute[] attributes)
        {
            List<Attribute> list;
            if (!_attributes.TryGetValue(Tuple.Create(ownerType, memberName), out list))
                _attributes[Tuple.Create(ownerType, memberName)] = list = new List<Attribute>();
            list.AddRange(attributes);
        }

        public AttributeTable CreateTable()
        {
            var copy = new Dictionary<Tuple<Type, string>, List<Attribute>>();
            foreach (var pair in _attributes)
                copy[pair.Key] = new List<Attribute>(pair.Value);
            return new AttributeTable(copy);
        }
    }
}
