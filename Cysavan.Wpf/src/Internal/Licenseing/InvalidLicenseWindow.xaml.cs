using System.ComponentModel;
using System.Windows;

namespace Cysavan.Wpf.Internal.Licenseing
{
    /// <summary>
    /// Shown at run time when the saved user licence is not valid; it shows the licence text.
    /// </summary>
    [ToolboxItem(false)]
    public partial class InvalidLicenseWindow : Window
    {
        public InvalidLicenseWindow(string license)
        {
            InitializeComponent();

            LicenseText.Text = license;
        }

        void OnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
