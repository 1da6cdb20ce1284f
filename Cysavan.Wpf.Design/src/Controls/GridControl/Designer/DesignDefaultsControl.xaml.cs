/*
 * User control that takes a design-time model item through its Model property. On each change it
 * wraps the new value in a fresh DefaultsAccessor, which it exposes as the internal
 * SettingsDefaults dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Design.Model;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    public partial class DesignDefaultsControl : UserControl
    {
        #region Model Dependency Property

        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(
                "Model",
                typeof(object),
                typeof(DesignDefaultsControl),
                new PropertyMetadata(null, new PropertyChangedCallback(OnModelChanged)));

        public object Model
        {
            get
            {
                return GetValue(ModelProperty);
            }
            set
            {
                SetValue(ModelProperty, value);
            }

        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DesignDefaultsControl ctrl = (DesignDefaultsControl)d;
            // The cast throws InvalidCastException if Model is set to something other than a
            // ModelItem; null passes through and yields an accessor built over null.
            ModelItem item = (ModelItem)e.NewValue;

            ctrl.SettingsDefaults = new DefaultsAccessor(item);
        }

        #endregion

        #region SettingsDefaultsProperty

        /// <summary>
        /// Registered with no metadata, so SettingsDefaults stays null until Model first changes.
        /// </summary>
        internal static readonly DependencyProperty SettingsDefaultsProperty = DependencyProperty.Register("SettingsDefaults", typeof(DefaultsAccessor), typeof(DesignDefaultsControl));

        internal DefaultsAccessor SettingsDefaults
        {
            get
            {
                return (DefaultsAccessor)GetValue(SettingsDefaultsProperty);
            }
            set
            {
                SetValue(SettingsDefaultsProperty, value);
            }
        }

        #endregion

        public DesignDefaultsControl()
        {
            InitializeComponent();
        }
    }
}
