using Cysavan.Wpf.Controls;
using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsFocus (GridControlFocusSettings) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class FocusSettingsAccessor : ModelAccessor
    {
        private readonly ModelProperty<bool> _enabled;
        private readonly ModelProperty<FocusMode> _mode;

        public FocusSettingsAccessor(ModelItem grid)
            : base(grid, "SettingsFocus")
        {
            _enabled = new ModelProperty<bool>(this, "Enabled", true);
            _mode = new ModelProperty<FocusMode>(this, "Mode", FocusMode.Row);
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled.ModelValue; }
            set
            {
                _enabled.ModelValue = value;
                FirePropertyChanged("Enabled");
            }
        }

        [DefaultValue(FocusMode.Row)]
        public FocusMode Mode
        {
            get { return _mode.ModelValue; }
            set
            {
                _mode.ModelValue = value;
                FirePropertyChanged("Mode");
            }
        }
    }
}
