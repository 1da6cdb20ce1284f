using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Picks a colour: hue on the slider, saturation and brightness on the palette, opacity on the
    /// lower slider.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// Re-entrancy guard: while the parts are set from SelectedColor their change handlers do
        /// not write SelectedColor back. It starts set, so loading the XAML writes nothing.
        /// </summary>
        private bool _changing = true;

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public ColorPicker()
        {
            InitializeComponent();

            UpdateParts(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color) GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker) d;
            if (picker._changing)
                return;
            picker.UpdateParts((Color) e.NewValue);
        }

        /// <summary>
        /// Shows the colour on the slider, the palette and the opacity slider.
        /// </summary>
        private void UpdateParts(Color color)
        {
            _changing = true;
            var hue = ColorUtilities.GetHue(color);
            HueSlider.Value = hue;
            Palette.PaletteColor = ColorUtilities.HsvToRgb(hue, 1, 1);
            Palette.Saturation = ColorUtilities.GetSaturation(color);
            Palette.Brightness = ColorUtilities.GetBrightness(color);
            AlphaSlider.Value = color.A;
            _changing = false;
        }

        private void OnHueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_changing)
                return;
            Palette.PaletteColor = ColorUtilities.HsvToRgb(e.NewValue, 1, 1);
            UpdateSelectedColor();
        }

        private void OnPaletteSelectedColorChanged(object sender, RoutedEventArgs e)
        {
            if (!_changing)
                UpdateSelectedColor();
        }

        private void OnAlphaChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!_changing)
                UpdateSelectedColor();
        }

        private void UpdateSelectedColor()
        {
            var color = ColorUtilities.HsvToRgb(HueSlider.Value, Palette.Saturation, Palette.Brightness);
            color.A = (byte) AlphaSlider.Value;

            _changing = true;
            SelectedColor = color;
            _changing = false;
        }
    }
}
