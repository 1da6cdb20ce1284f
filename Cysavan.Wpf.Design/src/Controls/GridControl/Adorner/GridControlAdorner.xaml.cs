/*
 * User control placed as the adorner on a selected grid control; a mouse press on its image asks
 * the provider that created it to open the grid designer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls.GridControl.Adorner
{
    /// <summary>
    /// Interaction logic for GridControlAdorner.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class GridControlAdorner : UserControl
    {
        public bool _isMouseCaptured;

        internal GridControlAdornerProvider AdornerProvider { get; set; }

        public GridControlAdorner()
        {
            InitializeComponent();
		}

        /// <summary>
        /// AdornerProvider must already be set when this fires, which
        /// GridControlAdornerProvider.Activate does right after construction.
        /// </summary>
        private void OnImagePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            AdornerProvider.ShowGridDesigner();
        }
    }
}
