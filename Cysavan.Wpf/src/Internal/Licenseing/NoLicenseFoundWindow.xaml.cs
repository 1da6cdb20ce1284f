using System.ComponentModel;
using System.Windows;

namespace Cysavan.Wpf.Internal.Licenseing
{
    /// <summary>
    /// Shown at run time when no licence key was saved for the component.
    /// </summary>
    [ToolboxItem(false)]
    public partial class NoLicenseFoundWindow : Window
    {
        public NoLicenseFoundWindow()
        {
            InitializeComponent();
        }

        void OnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
