using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Edits a radial gradient by its centre and outer colours; the geometry of the brush is kept.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class RadialGradientBrushPicker : UserControl
    {
        /// <summary>
        /// Re-entrancy guard between SelectedBrush and the two colours.
        /// </summary>
        private bool _changing;

        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            "SelectedBrush", typeof(RadialGradientBrush), typeof(RadialGradientBrushPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedBrushChanged));

        internal static readonly DependencyProperty StartColorValueProperty = DependencyProperty.Register(
            "StartColorValue", typeof(Color), typeof(RadialGradientBrushPicker), new PropertyMetadata(Colors.White, OnColorChanged));

        internal static readonly DependencyProperty EndColorValueProperty = DependencyProperty.Register(
            "EndColorValue", typeof(Color), typeof(RadialGradientBrushPicker), new PropertyMetadata(Colors.Black, OnColorChanged));

        public RadialGradientBrushPicker()
        {
            InitializeComponent();
        }

        public RadialGradientBrush SelectedBrush
        {
            get { return (RadialGradientBrush) GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        internal Color StartColorValue
        {
            get { return (Color) GetValue(StartColorValueProperty); }
            set { SetValue(StartColorValueProperty, value); }
        }

        internal Color EndColorValue
        {
            get { return (Color) GetValue(EndColorValueProperty); }
            set { SetValue(EndColorValueProperty, value); }
        }

        /// <summary>
        /// The first and last stops of a new brush are shown as the centre and outer colours.
        /// </summary>
        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadialGradientBrushPicker) d;
            var brush = (RadialGradientBrush) e.NewValue;
            if (picker._changing || brush == null || brush.GradientStops.Count == 0)
                return;

            picker._changing = true;
            picker.StartColorValue = brush.GradientStops[0].Color;
            picker.EndColorValue = brush.GradientStops[brush.GradientStops.Count - 1].Color;
            picker._changing = false;
        }

        /// <summary>
        /// A changed colour makes a new brush from the two colours with the centre, origin and
        /// radii of the old brush (the defaults when there was none).
        /// </summary>
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadialGradientBrushPicker) d;
            if (picker._changing)
                return;

            var old = picker.SelectedBrush;
            var brush = new RadialGradientBrush(picker.StartColorValue, picker.EndColorValue);
            if (old != null)
            {
                brush.Center = old.Center;
                brush.GradientOrigin = old.GradientOrigin;
                brush.RadiusX = old.RadiusX;
                brush.RadiusY = old.RadiusY;
            }

            picker._changing = true;
            picker.SelectedBrush = brush;
            picker._changing = false;
        }
    }
}
