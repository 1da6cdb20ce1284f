/*
 * Exposes four boolean data-binding settings of the grid as plain properties for designer editing.
 * Each property is backed by a ModelProperty that is tied to this accessor and to the grid's
 * SettingsDataBinding property. A getter reads through its ModelProperty. A setter writes through
 * it and then raises PropertyChanged under the property's own name.
 */
using Microsoft.Windows.Design.Model;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Edits the grid's SettingsDataBinding (GridControlDataBindingSettings) through its model item. A value equal to
    /// the default is cleared instead of written, and the settings object is removed from
    /// the grid when all its values are default.
    /// </summary>
    internal class DataSettingsAccessor : ModelAccessor
    {
        /// <summary>
        /// Each field is created once in the constructor, with the setting's name on the settings
        /// object and its default value.
        /// </summary>
        private readonly ModelProperty<bool> _allowEdit;
        private readonly ModelProperty<bool> _allowNew;
        private readonly ModelProperty<bool> _allowRemove;
        private readonly ModelProperty<bool> _declarativeHierarchy;

        public DataSettingsAccessor(ModelItem grid)
            : base(grid, "SettingsDataBinding")
        {
            // Each third argument must equal the DefaultValue attribute on the matching property
            // below, such as true for AllowEdit. That keeps the property grid and the accessor
            // agreeing on which value is the default.
            _allowEdit = new ModelProperty<bool>(this, "AllowEdit", true);
            _allowNew = new ModelProperty<bool>(this, "AllowNew", false);
            _allowRemove = new ModelProperty<bool>(this, "AllowRemove", false);
            _declarativeHierarchy = new ModelProperty<bool>(this, "DeclarativeHierarchy", true);
        }

        [DefaultValue(true)]
        public bool AllowEdit
        {
            get { return _allowEdit.ModelValue; }
            set
            {
                _allowEdit.ModelValue = value;
                FirePropertyChanged("AllowEdit");
            }
        }

        [DefaultValue(false)]
        public bool AllowNew
        {
            get { return _allowNew.ModelValue; }
            set
            {
                _allowNew.ModelValue = value;
                FirePropertyChanged("AllowNew");
            }
        }

        [DefaultValue(false)]
        public bool AllowRemove
        {
            get { return _allowRemove.ModelValue; }
            set
            {
                _allowRemove.ModelValue = value;
                FirePropertyChanged("AllowRemove");
            }
        }

        [DefaultValue(true)]
        public bool DeclarativeHierarchy
        {
            get { return _declarativeHierarchy.ModelValue; }
            set
            {
                _declarativeHierarchy.ModelValue = value;
                FirePropertyChanged("DeclarativeHierarchy");
            }
        }
    }
}
