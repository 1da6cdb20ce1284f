using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage dragging the selected rows out of the grid.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlDragAndDropSettings : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Shared static event args; the grid compares notifications with them by reference.
        /// </summary>
        internal static readonly PropertyChangedEventArgs EnabledEventArgs = new PropertyChangedEventArgs(nameof(Enabled));

        /// <summary>
        /// Must stay equal to the DefaultValue on Enabled; the grid's read-only flag starts with it.
        /// </summary>
        internal const bool DefaultEnabled = false;

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _enabled = DefaultEnabled;
        /// <summary>
        /// Gets or sets a value indicating whether selected rows can be dragged.
        /// </summary>
        [DefaultValue(DefaultEnabled)]
        [Category("WPF Grid behaviour")]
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

        private void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public object Clone()
        {
            // Fields are copied directly, so the copy raises no notification and has no handlers.
            return new GridControlDragAndDropSettings { _enabled = _enabled };
        }
    }
}
