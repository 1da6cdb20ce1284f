// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Model);
// not the real assembly: only the members Cysavan.Wpf.Design calls. A model item wraps a live
// object; its properties are read, written and reset through the object's property descriptors
// (for a DependencyObject: GetValue/SetValue/ClearValue); an editing scope left without Complete
// undoes the changes made in it. No markup is read or written.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.Windows.Design.Model
{
    /// <summary>An object in the designer's model, with the item that holds it.</summary>
    public class ModelItem : INotifyPropertyChanged
    {
        private readonly ModelPropertyCollection _properties;

        public ModelItem(object instance)
            : this(instance, null)
        {
        }

        public ModelItem(object instance, ModelItem parent)
        {
            Instance = instance;
            Parent = parent;
            _properties = new ModelPropertyCollection(this);
        }

        internal object Instance { get; }

        public ModelItem Parent { get; }

        public Type ItemType
        {
            get { return Instance.GetType(); }
        }

        public ModelPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>Opens an editing scope; changes made until it completes form one edit.</summary>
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

        public ModelItem SetValue(object value)
        {
            Change(() => _descriptor.SetValue(_parent.Instance, value));
            return Value;
        }

        /// <summary>Removes the local value, so the property goes back to its default.</summary>
        public void ClearValue()
        {
            Change(() => _descriptor.ResetValue(_parent.Instance));
        }

        private void Change(Action change)
        {
            object instance = _parent.Instance;
            bool wasSet = _descriptor.ShouldSerializeValue(instance);
            object oldValue = _descriptor.GetValue(instance);
            change();
            ModelEditingScope.Record(() =>
            {
                if (wasSet)
                    _descriptor.SetValue(instance, oldValue);
                else
                    _descriptor.ResetValue(instance);
                _parent.OnPropertyChanged(_descriptor.Name);
            });
            _parent.OnPropertyChanged(_descriptor.Name);
        }
    }

    /// <summary>
    /// One edit: Complete keeps its changes (handing them to the enclosing scope, if any);
    /// disposing it without Complete undoes them, last first.
    /// </summary>
    public class ModelEditingScope : IDisposable
    {
        [ThreadStatic]
        private static ModelEditingScope _current;

        private readonly ModelEditingScope _outer;
        private readonly List<Action> _undo = new List<Action>();
        private bool _closed;

        internal ModelEditingScope()
        {
            _outer = _current;
            _current = this;
        }

        internal static void Record(Action undo)
        {
            if (_current != null)
                _current._undo.Add(undo);
        }

        public void Complete()
        {
            if (_closed)
                return;
            if (_outer != null)
                _outer._undo.AddRange(_undo);
            Close();
        }

        public void Dispose()
        {
            if (_closed)
                return;
            for (int i = _undo.Count - 1; i >= 0; i--)
                _undo[i]();
            Close();
        }

        private void Close()
        {
            _closed = true;
            _current = _outer;
        }
    }
}
