/*
 * Builds the version caption shown on this cover each time it gets a new visual parent. The
 * caption starts from the assembly version, and a license marker and key are appended when the
 * GridControl above it holds a trial license.
 */
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.InternalControls
{
    /// <summary>
    /// Interaction logic for GridControlDesignCover.xaml
    /// </summary>
    public partial class GridControlDesignCover : UserControl
    {
        public GridControlDesignCover()
        {
            InitializeComponent();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // The text is set again here, not appended, so repeated parent changes don't stack the
            // license suffix.
            TbVersion.Text = string.Format("CysavanReportsTrial " + Program.AssemblyVersion);

            GridControl grid = VisualTreeHelper<GridControl>.GetParent(this);
            // Without a grid, the caption keeps just the version text.
            if (grid != null)
            {
                if (grid._license is Internal.Licenseing.TrialLicense)
                {
                    TbVersion.Text += " [not licensed] ";
                    TbVersion.Text += grid._license.LicenseKey;
                }
            }
        }
    }
}
