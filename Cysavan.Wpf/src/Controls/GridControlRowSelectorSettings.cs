using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage the row selectors shown at the left of the rows.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlRowSelectorSettings : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Shared static event args; the grid compares notifications with them by reference.
        /// </summary>
        internal static readonly PropertyChangedEventArgs VisibleEventArgs = new PropertyChangedEventArgs(nameof(Visible));
        internal static readonly PropertyChangedEventArgs ResizableEventArgs = new PropertyChangedEventArgs(nameof(Resizable));
        internal static readonly PropertyChangedEventArgs WidthEventArgs = new PropertyChangedEventArgs(nameof(Width));

        /// <summary>
        /// Must stay equal to the DefaultValue on Width.
        /// </summary>
        internal const double DefaultWidth = 20.0;

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _visible;
        /// <summary>
        /// Gets or sets a value indicating whether the row selectors are shown.
        /// </summary>
        [DefaultValue(false)]
        [Category("WPF Grid row selector")]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                RaisePropertyChanged(VisibleEventArgs);
            }
        }

        private bool _resizable;
        /// <summary>
        /// Gets or sets a value indicating whether rows can be resized with the row selectors.
        /// </summary>
        [DefaultValue(false)]
        [Category("WPF Grid row selector")]
        public bool Resizable
        {
            get { return _resizable; }
            set
            {
                if (_resizable == value)
                    return;
                _resizable = value;
                RaisePropertyChanged(ResizableEventArgs);
            }
        }

        private double _width = DefaultWidth;
        /// <summary>
        /// Gets or sets the width of the row selectors.
        /// </summary>
        [DefaultValue(DefaultWidth)]
        [Category("WPF Grid row selector")]
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;
                _width = value;
                RaisePropertyChanged(WidthEventArgs);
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
            return new GridControlRowSelectorSettings
                {
                    _visible = _visible,
                    _resizable = _resizable,
                    _width = _width
                };
        }
    }
}
