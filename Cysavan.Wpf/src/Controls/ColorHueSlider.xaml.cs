/*
 * Slider subclass whose content comes from its XAML markup, loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cysavan.Wpf.Controls
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ColorHueSlider: Slider
    {
        public ColorHueSlider()
        {
            InitializeComponent();
        }
    }
}
