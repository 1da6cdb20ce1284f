using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsDefaults (GridControlDefaults) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class DefaultsAccessor : ModelAccessor
    {
        private readonly ModelProperty<double> _minColumnWidth;

        public DefaultsAccessor(ModelItem grid)
            : base(grid, "SettingsDefaults")
        {
            _minColumnWidth = new ModelProperty<double>(this, "MinColumnWidth", 20d);
        }

        [DefaultValue(20d)]
        public double MinColumnWidth
        {
            get { return _minColumnWidth.ModelValue; }
            set
            {
                _minColumnWidth.ModelValue = value;
                FirePropertyChanged("MinColumnWidth");
            }
        }
    }
}
