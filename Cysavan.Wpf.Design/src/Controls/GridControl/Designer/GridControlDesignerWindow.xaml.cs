using System.ComponentModel;
using System.Windows;
using Microsoft.Windows.Design.Model;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Interaction logic for GridControlDesignerWindow.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class GridControlDesignerWindow : Window
    {
        #region Model

        /// <summary>
        /// The grid's model item; both designer controls edit its settings.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(ModelItem), typeof(GridControlDesignerWindow));

        public ModelItem Model
        {
            get { return (ModelItem)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        #endregion

        public GridControlDesignerWindow()
        {
            InitializeComponent();
        }
    }
}
