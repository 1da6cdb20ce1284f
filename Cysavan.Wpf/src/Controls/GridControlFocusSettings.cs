using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage the focus of rows and cells.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlFocusSettings : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Shared static event args; the grid compares notifications with them by reference.
        /// </summary>
        internal static readonly PropertyChangedEventArgs EnabledEventArgs = new PropertyChangedEventArgs(nameof(Enabled));
        internal static readonly PropertyChangedEventArgs ModeEventArgs = new PropertyChangedEventArgs(nameof(Mode));

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _enabled = true;
        /// <summary>
        /// Gets or sets a value indicating whether the focus is shown and moved by the grid.
        /// </summary>
        [DefaultValue(true)]
        [Category("WPF Grid focus")]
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

        private FocusMode _mode = FocusMode.Row;
        /// <summary>
        /// Gets or sets whether a whole row or a single cell takes the focus.
        /// </summary>
        [DefaultValue(FocusMode.Row)]
        [Category("WPF Grid focus")]
        public FocusMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value)
                    return;
                _mode = value;
                RaisePropertyChanged(ModeEventArgs);
            }
        }

        private void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public object Clone()
        {
            // Fields are copied directly, so the copy raises no notification and has no handlers.
            return new GridControlFocusSettings
                {
                    _enabled = _enabled,
                    _mode = _mode
                };
        }
    }
}
