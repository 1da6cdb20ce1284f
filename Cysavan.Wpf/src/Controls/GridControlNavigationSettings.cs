using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage behaviour of keyboard navigation in grid.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlNavigationSettings : INotifyPropertyChanged, ICloneable
    {
        #region Nested members

        /// <summary>
        /// One shared args instance per property is reused for every notification, so a handler can
        /// compare by reference and nothing is allocated per change.
        /// </summary>
        internal static readonly PropertyChangedEventArgs ExpandOnKeyRightEventArgs = new PropertyChangedEventArgs(nameof(ExpandOnKeyRight));
        internal static readonly PropertyChangedEventArgs CollapseOnKeyLeftEventArgs = new PropertyChangedEventArgs(nameof(CollapseOnKeyLeft));
        internal static readonly PropertyChangedEventArgs KeepLevelOnKeyUpDownEventArgs = new PropertyChangedEventArgs(nameof(KeepLevelOnKeyUpDown));
        internal static readonly PropertyChangedEventArgs JumpToFirstChildOnKeyLeftEventArgs = new PropertyChangedEventArgs(nameof(JumpToFirstChildOnKeyLeft));
        internal static readonly PropertyChangedEventArgs JumpToLastChildOnKeyRightEventArgs = new PropertyChangedEventArgs(nameof(JumpToLastChildOnKeyRight));
        internal static readonly PropertyChangedEventArgs MouseWheelBehaviorEventArgs = new PropertyChangedEventArgs(nameof(MouseWheelBehavior));
        internal static readonly PropertyChangedEventArgs RemoveSelectionOnDeleteEventArgs = new PropertyChangedEventArgs(nameof(RemoveSelectionOnDelete));

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether pushing right key will expand row with child rows.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expanding should be done.
        /// </value>
        [DefaultValue(true)]
        [Category("WPF Grid behaviour")]
        public bool ExpandOnKeyRight
        {
            get { return _expandOnKeyRight; }
            set
            {
                // The equality check means setting the current value raises no PropertyChanged, so
                // listeners only react to real changes.
                if (_expandOnKeyRight != value)
                {
                    _expandOnKeyRight = value;
                    RaisePropertyChanged(ExpandOnKeyRightEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pushing left key will collapse expanded row with child rows.
        /// </summary>
        /// <value>
        ///   <c>true</c> if child rows collapsing should be done.
        /// </value>
        [DefaultValue(true)]
        [Category("WPF Grid behaviour")]
        public bool CollapseOnKeyLeft
        {
            get { return _collapseOnKeyLeft; }
            set
            {
                if (_collapseOnKeyLeft != value)
                {
                    _collapseOnKeyLeft = value;
                    RaisePropertyChanged(CollapseOnKeyLeftEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether do not changing child/level when pushing up/down key.
        /// </summary>
        /// <value>
        ///   <c>true</c> if changing of child/level during pushing up/down should not be done.
        /// </value>
        [DefaultValue(false)]
        [Category("WPF Grid behaviour")]
        public bool KeepLevelOnKeyUpDown
        {
            get { return _keepLevelOnKeyUpDown; }
            set
            {
                if (_keepLevelOnKeyUpDown != value)
                {
                    _keepLevelOnKeyUpDown = value;
                    RaisePropertyChanged(KeepLevelOnKeyUpDownEventArgs);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether pushing left key will jump to first child of the row.
        /// </summary>
        /// <value>
        ///   <c>true</c> if jump should be done.
        /// </value>
        [DefaultValue(true)]
        [Category("WPF Grid behaviour")]
        public bool JumpToFirstChildOnKeyLeft
        {
            get { return _jumpToFirstChildOnKeyLeft; }
            set
            {
                if (_jumpToFirstChildOnKeyLeft != value)
                {
                    _jumpToFirstChildOnKeyLeft = value;
                    RaisePropertyChanged(JumpToFirstChildOnKeyLeftEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pushing right key will jump to last child of the row.
        /// </summary>
        /// <value>
        ///   <c>true</c> if jump should be done.
        /// </value>
        [Category("WPF Grid behaviour")]
        [DefaultValue(true)]
        public bool JumpToLastChildOnKeyRight
        {
            get { return _jumpToLastChildOnKeyRight; }
            set
            {
                if (_jumpToLastChildOnKeyRight != value)
                {
                    _jumpToLastChildOnKeyRight = value;
                    RaisePropertyChanged(JumpToLastChildOnKeyRightEventArgs);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets mouse wheel behavior.
        /// </summary>
        /// <value>
        /// The mouse wheel behavior.
        /// </value>
        [DefaultValue(MouseWheelBehavior.Scroll)]
        [Category("WPF Grid behaviour")]
        public MouseWheelBehavior MouseWheelBehavior
        {
            get { return _mouseWheelBehavior; }
            set
            {
                if (_mouseWheelBehavior != value)
                {
                    _mouseWheelBehavior = value;
                    RaisePropertyChanged(MouseWheelBehaviorEventArgs);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether selection is removed when pushing delete key.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selection should be removed on delete.
        /// </value>
        [Category("WPF Grid behaviour")]
        [DefaultValue(false)]
        public bool RemoveSelectionOnDelete
        {
            get { return _removeSelectionOnDelete; }
            set
            {
                if (_removeSelectionOnDelete != value)
                {
                    _removeSelectionOnDelete = value;
                    RaisePropertyChanged(RemoveSelectionOnDeleteEventArgs);
                }
            }
        }

        #endregion
        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// The handler is copied to a local first so that a subscriber removed on another thread
        /// between the null check and the call cannot cause a null reference.
        /// </summary>
        private void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of these settings.</returns>
        public object Clone()
        {
            // The clone starts with the field defaults and then copies every field. A new setting
            // must be added here too, or clones will silently keep its default.
            var clone = new GridControlNavigationSettings();
            // Fields are written directly, so building the clone raises no PropertyChanged. The
            // clone also starts with no subscribers of its own.
            clone._expandOnKeyRight = _expandOnKeyRight;
            clone._collapseOnKeyLeft = _collapseOnKeyLeft;
            clone._keepLevelOnKeyUpDown = _keepLevelOnKeyUpDown;
            clone._jumpToFirstChildOnKeyLeft = _jumpToFirstChildOnKeyLeft;
            clone._jumpToLastChildOnKeyRight = _jumpToLastChildOnKeyRight;
            clone._mouseWheelBehavior = _mouseWheelBehavior;
            clone._removeSelectionOnDelete = _removeSelectionOnDelete;
            return clone;
        }

        #endregion

        #region Fields

        /// <summary>
        /// These initial values must match the DefaultValue attributes on the properties. The
        /// designer and serializer treat a value equal to the attribute as unchanged and do not
        /// persist it.
        /// </summary>
        private bool _keepLevelOnKeyUpDown;
        private bool _removeSelectionOnDelete;
        private bool _collapseOnKeyLeft = true;
        private bool _expandOnKeyRight = true;
        private bool _jumpToFirstChildOnKeyLeft = true;
        private bool _jumpToLastChildOnKeyRight = true;
        /// <summary>
        /// Scroll is both the field initializer and the DefaultValue, so a new instance reports no
        /// pending change for this property.
        /// </summary>
        private MouseWheelBehavior _mouseWheelBehavior = MouseWheelBehavior.Scroll;

        #endregion
    }
}
