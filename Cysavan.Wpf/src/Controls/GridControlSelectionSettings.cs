/*
 * Holds four observable grid selection switches, all on by default and all grouped under the same
 * designer category. Every setter ignores an assignment of the current value. Otherwise it stores
 * the new value and raises PropertyChanged with a cached static argument object, so listeners see
 * one event per real change. The expandable type converter lets a property grid show the settings
 * inline. Clone returns a fresh instance with the same four field values and no event subscribers.
 */
using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlSelectionSettings : INotifyPropertyChanged, ICloneable
    {
        internal static readonly PropertyChangedEventArgs EnabledEventArgs = new PropertyChangedEventArgs(nameof(Enabled));
        internal static readonly PropertyChangedEventArgs MultipleEnabledEventArgs = new PropertyChangedEventArgs(nameof(MultipleEnabled));
        internal static readonly PropertyChangedEventArgs LassoEnabledEventArgs = new PropertyChangedEventArgs(nameof(LassoEnabled));
        /// <summary>
        /// The field name differs, but the event carries the property name "Sorted", which is what
        /// bindings match on.
        /// </summary>
        internal static readonly PropertyChangedEventArgs SortSelectionEventArgs = new PropertyChangedEventArgs(nameof(Sorted));

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _enabled = true;
        [DefaultValue(true)]
        [Category("WPF Grid selection")]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                RaisePropertyChanged(EnabledEventArgs);
            }
        }

        private bool _multipleEnabled = true;
        [DefaultValue(true)]
        [Category("WPF Grid selection")]
        public bool MultipleEnabled
        {
            get { return _multipleEnabled; }
            set
            {
                if (_multipleEnabled == value)
                    return;
                _multipleEnabled = value;
                RaisePropertyChanged(MultipleEnabledEventArgs);
            }
        }

        private bool _lassoEnabled = true;
        [DefaultValue(true)]
        [Category("WPF Grid selection")]
        public bool LassoEnabled
        {
            get { return _lassoEnabled; }
            set
            {
                if (_lassoEnabled == value)
                    return;
                _lassoEnabled = value;
                RaisePropertyChanged(LassoEnabledEventArgs);
            }
        }

        private bool _sorted = true;
        [DefaultValue(true)]
        [Category("WPF Grid selection")]
        public bool Sorted
        {
            get { return _sorted; }
            set
            {
                if (_sorted == value)
                    return;
                _sorted = value;
                RaisePropertyChanged(SortSelectionEventArgs);
            }
        }

        private void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // Reading the delegate into a local first means a handler removed between the check
            // and the call cannot lead to invoking null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public object Clone()
        {
            // The backing fields are set directly rather than through the properties, so building
            // the copy raises no PropertyChanged events.
            GridControlSelectionSettings clone = new GridControlSelectionSettings
                {
                    _enabled = _enabled,
                    _multipleEnabled = _multipleEnabled,
                    _lassoEnabled = _lassoEnabled,
                    _sorted = _sorted
                };
            return clone;
        }
    }
}
