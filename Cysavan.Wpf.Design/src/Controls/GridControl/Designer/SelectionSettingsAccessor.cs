/*
 * Exposes four boolean selection settings of the grid as plain properties for designer editing.
 * Each property is backed by a ModelProperty that is tied to this accessor and the grid's
 * SettingsSelection property. Getters read through the ModelProperty. Setters write through it and
 * then raise PropertyChanged under the property's name.
 */
using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsSelection (GridControlSelectionSettings) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class SelectionSettingsAccessor : ModelAccessor
    {
        /// <summary>
        /// One field per setting, each assigned once in the constructor.
        /// </summary>
        private readonly ModelProperty<bool> _enabled;
        private readonly ModelProperty<bool> _multipleEnabled;
        private readonly ModelProperty<bool> _lassoEnabled;
        private readonly ModelProperty<bool> _sorted;

        public SelectionSettingsAccessor(ModelItem grid)
            : base(grid, "SettingsSelection")
        {
            // All four defaults are true, matching the DefaultValue attributes below. Changing one
            // here means changing its attribute too.
            _enabled = new ModelProperty<bool>(this, "Enabled", true);
            _multipleEnabled = new ModelProperty<bool>(this, "MultipleEnabled", true);
            _lassoEnabled = new ModelProperty<bool>(this, "LassoEnabled", true);
            _sorted = new ModelProperty<bool>(this, "Sorted", true);
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled.ModelValue; }
            set
            {
                // The write comes before the notification, so a handler that reads Enabled during
                // the event sees the new value.
                _enabled.ModelValue = value;
                FirePropertyChanged("Enabled");
            }
        }

        [DefaultValue(true)]
        public bool MultipleEnabled
        {
            get { return _multipleEnabled.ModelValue; }
            set
            {
                _multipleEnabled.ModelValue = value;
                FirePropertyChanged("MultipleEnabled");
            }
        }

        [DefaultValue(true)]
        public bool LassoEnabled
        {
            get { return _lassoEnabled.ModelValue; }
            set
            {
                _lassoEnabled.ModelValue = value;
                FirePropertyChanged("LassoEnabled");
            }
        }

        [DefaultValue(true)]
        public bool Sorted
        {
            get { return _sorted.ModelValue; }
            set
            {
                // The string passed to FirePropertyChanged must stay equal to the property name,
                // here "Sorted".
                _sorted.ModelValue = value;
                FirePropertyChanged("Sorted");
            }
        }
    }
}
