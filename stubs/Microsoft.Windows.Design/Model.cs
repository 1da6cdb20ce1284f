// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Model);
// not the real assembly: only the members Cysavan.Wpf.Design calls. A model item wraps a live
// object; its properties are read, written and reset through the object's property descriptors
// (for a DependencyObject: GetValue/SetValue/ClearValue), and each change is raised as the item's
// PropertyChanged. Changes take effect at once: there is no undo history, so an editing scope
// only brackets them. No markup is read or written. The host that makes the root item is not part of it.
using System;
using System.ComponentModel;

namespace Microsoft.Windows.Design.Model
{
    /// <summary>An object in the designer's model, with the item that holds it.</summary>
    public class ModelItem
    {
        internal ModelItem(object instance, ModelItem parent)
        {
            Instance = instance;
            Parent = parent;
            Properties = new ModelPropertyCollection(this);
        }

        internal object Instance { get; }

        public ModelItem Parent { get; }

        public Type ItemType
        {
            get { return Instance.GetType(); }
        }

        public ModelPropertyCollection Properties { get; }

        /// <summary>Opens an editing scope around the changes made until it completes.</summary>
        public ModelEditingScope BeginEdit()
        {
            return new ModelEditingScope();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The properties of a model item, by name.</summary>
    public class ModelPropertyCollection
    {
        private readonly ModelItem _owner;

        internal ModelPropertyCollection(ModelItem owner)
        {
            _owner = owner;
        }

        /// <summary>The property of that name, or null when the item has none.</summary>
        public ModelProperty this[string name]
        {
            get
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(_owner.Instance)[name];
                return descriptor == null ? null : new ModelProperty(_owner, descriptor);
            }
        }
    }

    /// <summary>A property of a model item.</summary>
    public class ModelProperty
    {
        private readonly ModelItem _parent;
        private readonly PropertyDescriptor _descriptor;

        internal ModelProperty(ModelItem parent, PropertyDescriptor descriptor)
        {
            _parent = parent;
            _descriptor = descriptor;
        }

        /// <summary>The value the object has now, set or not.</summary>
        public object ComputedValue
        {
            get { return _descriptor.GetValue(_parent.Instance); }
        }

        /// <summary>The value as a model item held by this property's item; null for a null value.</summary>
        public ModelItem Value
        {
            get
            {
                object value = ComputedValue;
                return value == null ? null : new ModelItem(value, _parent);
            }
        }

        public void SetValue(object value)
        {
            _descriptor.SetValue(_parent.Instance, value);
            _parent.OnPropertyChanged(_descriptor.Name);
        }

        /// <summary>Removes the local value, so the property goes back to its default.</summary>
        public void ClearValue()
        {
            _descriptor.ResetValue(_parent.Instance);
            _parent.OnPropertyChanged(_descriptor.Name);
        }
    }

    /// <summary>One edit; with no undo history here, Complete and Dispose have nothing to keep or undo.</summary>
    public class ModelEditingScope : IDisposable
    {
        internal ModelEditingScope()
        {
        }

        public void Complete()
        {
        }

        public void Dispose()
        {
        }
    }
}
