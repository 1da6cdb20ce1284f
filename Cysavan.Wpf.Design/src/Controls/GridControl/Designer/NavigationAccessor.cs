/*
 * Exposes seven keyboard and mouse navigation settings of the grid as plain properties for
 * designer editing. Each property is backed by a ModelProperty that is tied to this accessor and
 * the grid's SettingsNavigation property. Getters read through the ModelProperty. Setters write
 * through it and then raise PropertyChanged, so a listener that reads the value on the event sees
 * the new one.
 */
using Cysavan.Wpf.Controls;
using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsNavigation (GridControlNavigationSettings) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class NavigationAccessor : ModelAccessor
    {
        /// <summary>
        /// One field per setting, each assigned once in the constructor and never replaced.
        /// </summary>
        private readonly ModelProperty<bool> _expandOnKeyRight;
        private readonly ModelProperty<bool> _collapseOnKeyLeft;
        private readonly ModelProperty<bool> _keepLevelOnKeyUpDown;
        private readonly ModelProperty<bool> _jumpToFirstChildOnKeyLeft;
        private readonly ModelProperty<bool> _jumpToLastChildOnKeyRight;
        private readonly ModelProperty<MouseWheelBehavior> _mouseWheelBehavior;
        private readonly ModelProperty<bool> _removeSelectionOnDelete;

        public NavigationAccessor(ModelItem grid)
            : base(grid, "SettingsNavigation")
        {
            // Each default passed here must match the DefaultValue attribute on its property. For
            // example, ExpandOnKeyRight is true in both places, and KeepLevelOnKeyUpDown is false
            // in both.
            _expandOnKeyRight = new ModelProperty<bool>(this, "ExpandOnKeyRight", true);
            _collapseOnKeyLeft = new ModelProperty<bool>(this, "CollapseOnKeyLeft", true);
            _keepLevelOnKeyUpDown = new ModelProperty<bool>(this, "KeepLevelOnKeyUpDown", false);
            _jumpToFirstChildOnKeyLeft = new ModelProperty<bool>(this, "JumpToFirstChildOnKeyLeft", true);
            _jumpToLastChildOnKeyRight = new ModelProperty<bool>(this, "JumpToLastChildOnKeyRight", true);
            // The only non-boolean setting; its default is the enum member Scroll.
            _mouseWheelBehavior = new ModelProperty<MouseWheelBehavior>(this, "MouseWheelBehavior", MouseWheelBehavior.Scroll);
            _removeSelectionOnDelete = new ModelProperty<bool>(this, "RemoveSelectionOnDelete", false);
        }

        /// <summary>
        /// The attribute value and the constructor default for the same setting must change
        /// together.
        /// </summary>
        [DefaultValue(true)]
        public bool ExpandOnKeyRight
        {
            get { return _expandOnKeyRight.ModelValue; }
            set
            {
                _expandOnKeyRight.ModelValue = value;
                // The string must equal the property name exactly, or bindings on ExpandOnKeyRight
                // won't refresh.
                FirePropertyChanged("ExpandOnKeyRight");
            }
        }

        [DefaultValue(true)]
        public bool CollapseOnKeyLeft
        {
            get { return _collapseOnKeyLeft.ModelValue; }
            set
            {
                _collapseOnKeyLeft.ModelValue = value;
                FirePropertyChanged("CollapseOnKeyLeft");
            }
        }

        [DefaultValue(false)]
        public bool KeepLevelOnKeyUpDown
        {
            get { return _keepLevelOnKeyUpDown.ModelValue; }
            set
            {
                _keepLevelOnKeyUpDown.ModelValue = value;
                FirePropertyChanged("KeepLevelOnKeyUpDown");
            }
        }

        [DefaultValue(true)]
        public bool JumpToFirstChildOnKeyLeft
        {
            get { return _jumpToFirstChildOnKeyLeft.ModelValue; }
            set
            {
                _jumpToFirstChildOnKeyLeft.ModelValue = value;
                FirePropertyChanged("JumpToFirstChildOnKeyLeft");
            }
        }

        [DefaultValue(true)]
        public bool JumpToLastChildOnKeyRight
        {
            get { return _jumpToLastChildOnKeyRight.ModelValue; }
            set
            {
                _jumpToLastChildOnKeyRight.ModelValue = value;
                FirePropertyChanged("JumpToLastChildOnKeyRight");
            }
        }

        /// <summary>
        /// The property shares its type's name. C# still resolves MouseWheelBehavior.Scroll in this
        /// attribute to the enum member, not to the property.
        /// </summary>
        [DefaultValue(MouseWheelBehavior.Scroll)]
        public MouseWheelBehavior MouseWheelBehavior
        {
            get { return _mouseWheelBehavior.ModelValue; }
            set
            {
                // The value is written before the event is raised, so a handler reading
                // MouseWheelBehavior gets the new value.
                _mouseWheelBehavior.ModelValue = value;
                FirePropertyChanged("MouseWheelBehavior");
            }
        }

        /// <summary>
        /// False by default, matching the default given to the ModelProperty in the constructor.
        /// </summary>
        [DefaultValue(false)]
        public bool RemoveSelectionOnDelete
        {
            get { return _removeSelectionOnDelete.ModelValue; }
            set
            {
                _removeSelectionOnDelete.ModelValue = value;
                FirePropertyChanged("RemoveSelectionOnDelete");
            }
        }
    }
}
