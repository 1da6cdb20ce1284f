using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsDragAndDrop (GridControlDragAndDropSettings) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class DragAndDropSettingsAccessor : ModelAccessor
    {
        private readonly ModelProperty<bool> _enabled;

        public DragAndDropSettingsAccessor(ModelItem grid)
            : base(grid, "SettingsDragAndDrop")
        {
            _enabled = new ModelProperty<bool>(this, "Enabled", false);
        }

        [DefaultValue(false)]
        public bool Enabled
        {
            get { return _enabled.ModelValue; }
            set
            {
                _enabled.ModelValue = value;
                FirePropertyChanged("Enabled");
            }
        }
    }
}
