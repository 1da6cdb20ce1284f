using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines default values used by <see cref="GridControl"/> and by columns that belong to no
    /// grid.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlDefaults : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Shared static event args; the grid compares notifications with them by reference.
        /// </summary>
        internal static readonly PropertyChangedEventArgs MinColumnWidthEventArgs = new PropertyChangedEventArgs(nameof(MinColumnWidth));

        /// <summary>
        /// Used by columns that are not attached to a grid.
        /// </summary>
        internal static readonly GridControlDefaults Instance = new GridControlDefaults();

        public event PropertyChangedEventHandler PropertyChanged;

        private double _minColumnWidth = 20;
        /// <summary>
        /// Gets or sets the smallest width a column can take.
        /// </summary>
        [DefaultValue(20d)]
        [Category("WPF Grid defaults")]
        public double MinColumnWidth
        {
            get { return _minColumnWidth; }
            set
            {
                if (_minColumnWidth == value)
                    return;
                _minColumnWidth = value;
                RaisePropertyChanged(MinColumnWidthEventArgs);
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
            return new GridControlDefaults { _minColumnWidth = _minColumnWidth };
        }
    }
}
