/*
 * Wraps a WPF designer ModelItem so properties can be read and edited in undoable editing scopes,
 * and notifies listeners when a value is cleared. An accessor either holds the item directly or
 * finds it on each access as a named property of a parent item. ModelProperty<T> binds one
 * property name to an accessor and writes values through the accessor's current item. For a named
 * sub-object it checks, through reflection, whether every public property declared on the
 * accessor's concrete type equals its DefaultValue. If so, it clears the whole sub-object from the
 * parent.
 */
using Microsoft.Windows.Design.Model;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;

namespace Cysavan.Wpf.Design
{
    internal class ModelAccessor : INotifyPropertyChanged
    {
        /// <summary>
        /// Exactly one of the two modes is set: _modelItem through the first constructor, or
        /// _parentModelItem plus _modelName through the second.
        /// </summary>
        private readonly ModelItem _modelItem;
        private readonly ModelItem _parentModelItem;
        private readonly string _modelName;
        public ModelAccessor(ModelItem modelItem)
        {
            _modelItem = modelItem;
        }
        public ModelAccessor(ModelItem parentModelItem,string modelName)
        {
            _parentModelItem = parentModelItem;
            _modelName = modelName;
        }
        internal ModelItem GridModelItem
        {
            get
            {
                return _parentModelItem;
            }
        }
        /// <summary>
        /// In parent mode the item is looked up again on every call, so it follows later changes to
        /// the parent's property. It is null while that property holds no value.
        /// </summary>
        internal ModelItem ModelItem
        {
            get
            {
                if (_modelItem != null)
                    return _modelItem;
                return _parentModelItem.Properties[_modelName].Value;
            }
        }
        /// <summary>
        /// This is null in direct mode, which turns off the sub-object checks in
        /// ModelProperty&lt;T&gt;.
        /// </summary>
        public string ModelName
        {
            get { return _modelName; }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        internal void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Complete commits the scope, making the clear one undoable edit. Listeners are notified
        /// only after the scope has been disposed.
        /// </summary>
        public void ClearValue(string propertyName)
        {
            using (ModelEditingScope eventScope = ModelItem.BeginEdit())
            {
                ModelItem.Properties[propertyName].ClearValue();
                eventScope.Complete();
            }
            FirePropertyChanged(propertyName);
        }
        /// <summary>
        /// A handle to one named property on the owner's current ModelItem. It carries an optional
        /// default: writing a value equal to that default removes the stored value instead of
        /// saving it.
        /// </summary>
        public sealed class ModelProperty<T>
        {
            private readonly ModelAccessor _owner;
            private readonly string _propertyName;
            private readonly object _defaultValue;
            /// <summary>
            /// This separate flag lets a default of null or zero be told apart from having no
            /// default at all.
            /// </summary>
            private readonly bool _hasDefaultValue;

            public ModelProperty(ModelAccessor owner, string propertyName)
            {
                _owner = owner;
                _propertyName = propertyName;
            }

            public ModelProperty(ModelAccessor owner, string propertyName, T defaultValue)
                : this(owner, propertyName)
            {
                _defaultValue = defaultValue;
                _hasDefaultValue = true;
            }

            /// <summary>
            /// ComputedValue is the effective value, including defaults. If the sub-object is unset
            /// on its parent, ModelItem is null and the getter returns default(T).
            /// </summary>
            public T ModelValue
            {
                get
                {
                    return _owner != null && _owner.ModelItem != null
                        ? (T)_owner.ModelItem.Properties[_propertyName].ComputedValue
                        : default(T);
                }
                set
                {
                    var item = _owner.ModelItem;
                    using (var editScope = item.BeginEdit())
                    {
                        if (_hasDefaultValue)
                        {
                            // Example: with a default of 0, assigning 0 clears the local value so
                            // it is not persisted, while assigning 5 stores 5.
                            if (Equals(_defaultValue, value))
                            {
                                var modelProperty = item.Properties[_propertyName];
                                modelProperty.ClearValue();
                            }
                            else
                            {
                                var modelProperty = item.Properties[_propertyName];
                                modelProperty.SetValue(value);
                            }
                        }
                        else
                        {
                            var modelProperty = item.Properties[_propertyName];
                            modelProperty.SetValue(value);
                        }
                        // This runs inside the same scope, so removing an all-default sub-object
                        // belongs to the same undo unit as the write.
                        ClearModelIfNeeded();
                        editScope.Complete();
                    }
                }
            }

            /// <summary>
            /// Returns true only if it removed the owner's sub-object from the parent. An empty
            /// property list, or any property without exactly one DefaultValue attribute, counts as
            /// not all-default. The loop stops at the first property found not at its default.
            /// </summary>
            private bool ClearModelIfNeeded()
            {
                if (!string.IsNullOrEmpty(_owner.ModelName))
                {
                    PropertyInfo[] pis = _owner.GetType().GetProperties(
                        BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    bool allDefault = pis.Length > 0;
                    foreach (var pi in pis)
                    {
                        var defaultValueAttributes = (DefaultValueAttribute[])pi.GetCustomAttributes(
                            typeof(DefaultValueAttribute), false);
                        if (defaultValueAttributes.Length == 1)
                        {
                            var value = pi.GetValue(_owner, null);
                            allDefault = Equals(value, defaultValueAttributes[0].Value);
                            // Distinct brush instances do not compare equal, so two
                            // SolidColorBrush values are treated as matching when their Color is
                            // the same.
                            if (!allDefault && value is SolidColorBrush && defaultValueAttributes[0].Value is SolidColorBrush)
                            {
                                allDefault = Equals(((SolidColorBrush)value).Color, ((SolidColorBrush)defaultValueAttributes[0].Value).Color);
                            }
                            if (allDefault)
                            {
                                continue;
                            }

                            break;
                        }
                        else
                        {
                            allDefault = false;
                            break;
                        }
                    }

                    if (allDefault)
                    {
                        // Clears the named property on the sub-object's parent item, which leaves
                        // ModelItem null in parent mode until it is set again.
                        _owner.ModelItem.Parent.Properties[_owner.ModelName].ClearValue();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// For a named sub-object it first writes this property's declared DefaultValue, if one
            /// exists, so the all-default check can pass. If the sub-object stays, only this
            /// property's local value is cleared. Listeners are notified before the scope is
            /// disposed, and an exception ends the call with no notification.
            /// </summary>
            public void Clear()
            {
                try
                {
                    using (var edit = _owner.ModelItem.BeginEdit())
                    {
                        if (!string.IsNullOrEmpty(_owner.ModelName))
                        {
                            PropertyInfo[] pis = _owner.GetType().GetProperties(
                                BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                            foreach (var pi in pis)
                            {
                                // Matching is done by the CLR property name on the accessor type,
                                // so the accessor's property must share its name with the model
                                // property.
                                if (pi.Name == _propertyName)
                                {
                                    var defaultValueAttributes = (DefaultValueAttribute[])pi.GetCustomAttributes(
                                        typeof(DefaultValueAttribute), false);
                                    if (defaultValueAttributes.Length != 1)
                                    {
                                        break;
                                    }
                                    _owner.ModelItem.Properties[_propertyName].SetValue(defaultValueAttributes[0].Value);
                                    break;
                                }
                            }
                        }

                        if (!ClearModelIfNeeded())
                        {
                            var modelProperty = _owner.ModelItem.Properties[_propertyName];
                            if (modelProperty != null)
                                modelProperty.ClearValue();
                        }
                        edit.Complete();
                        if (_owner.PropertyChanged != null)
                        {
                            _owner.PropertyChanged(_owner, new PropertyChangedEventArgs(_propertyName));
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
