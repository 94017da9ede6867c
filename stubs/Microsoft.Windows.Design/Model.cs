// Stand-in for Microsoft.Windows.Design.Model of Visual Studio's designer extensibility assembly: the
// designer's model of an edited object. Here a ModelItem stands over the real object and sets its
// properties and fills its collections by reflection.
using System;
using System.Collections;
using System.Reflection;

namespace Microsoft.Windows.Design.Model
{
    public abstract class DefaultInitializer
    {
        public abstract void InitializeDefaults(ModelItem item);
    }

    public class ModelItem
    {
        public ModelItem(object instance)
        {
            Properties = new ModelPropertyCollection(instance);
        }

        public ModelPropertyCollection Properties { get; }
    }

    public class ModelPropertyCollection
    {
        private readonly object _instance;

        internal ModelPropertyCollection(object instance)
        {
            _instance = instance;
        }

        public ModelProperty this[string name]
        {
            get
            {
                PropertyInfo property = _instance.GetType().GetProperty(name);
                if (property == null)
                    throw new ArgumentException("No property " + name + " on " + _instance.GetType().Name, "name");
                return new ModelProperty(_instance, property);
            }
        }
    }

    public class ModelProperty
    {
        private readonly object _instance;
        private readonly PropertyInfo _property;

        internal ModelProperty(object instance, PropertyInfo property)
        {
            _instance = instance;
            _property = property;
        }

        public ModelItemCollection Collection
        {
            get { return new ModelItemCollection((IList)_property.GetValue(_instance, null)); }
        }

        public void SetValue(object value)
        {
            _property.SetValue(_instance, value, null);
        }
    }

    public class ModelItemCollection
    {
        private readonly IList _list;

        internal ModelItemCollection(IList list)
        {
            _list = list;
        }

        public void Add(object value)
        {
            _list.Add(value);
        }
    }
}
