using System.ComponentModel;
using System.Windows;

namespace Cysavan.Wpf.Internal.Licenseing
{
    /// <summary>
    /// Shown at run time when the saved user licence has expired.
    /// </summary>
    [ToolboxItem(false)]
    public partial class LicenseExpiredWindow : Window
    {
        public LicenseExpiredWindow()
        {
            InitializeComponent();
        }

        void OnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
