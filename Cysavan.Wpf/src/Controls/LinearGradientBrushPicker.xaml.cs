using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Edits a linear gradient by its start and end colours; the direction of the brush is kept.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class LinearGradientBrushPicker : UserControl
    {
        /// <summary>
        /// Re-entrancy guard between SelectedBrush and the two colours.
        /// </summary>
        private bool _changing;

        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            "SelectedBrush", typeof(LinearGradientBrush), typeof(LinearGradientBrushPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedBrushChanged));

        internal static readonly DependencyProperty StartColorValueProperty = DependencyProperty.Register(
            "StartColorValue", typeof(Color), typeof(LinearGradientBrushPicker), new PropertyMetadata(Colors.White, OnColorChanged));

        internal static readonly DependencyProperty EndColorValueProperty = DependencyProperty.Register(
            "EndColorValue", typeof(Color), typeof(LinearGradientBrushPicker), new PropertyMetadata(Colors.Black, OnColorChanged));

        public LinearGradientBrushPicker()
        {
            InitializeComponent();
        }

        public LinearGradientBrush SelectedBrush
        {
            get { return (LinearGradientBrush) GetValue(SelectedBrushProperty); }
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
        /// The first and last stops of a new brush are shown as the start and end colours.
        /// </summary>
        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (LinearGradientBrushPicker) d;
            var brush = (LinearGradientBrush) e.NewValue;
            if (picker._changing || brush == null || brush.GradientStops.Count == 0)
                return;

            picker._changing = true;
            picker.StartColorValue = brush.GradientStops[0].Color;
            picker.EndColorValue = brush.GradientStops[brush.GradientStops.Count - 1].Color;
            picker._changing = false;
        }

        /// <summary>
        /// A changed colour makes a new brush from the two colours, in the direction of the old
        /// brush (top left to bottom right when there was none).
        /// </summary>
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (LinearGradientBrushPicker) d;
            if (picker._changing)
                return;

            var old = picker.SelectedBrush;
            var brush = old != null
                ? new LinearGradientBrush(picker.StartColorValue, picker.EndColorValue, old.StartPoint, old.EndPoint)
                : new LinearGradientBrush(picker.StartColorValue, picker.EndColorValue, new Point(0, 0), new Point(1, 1));

            picker._changing = true;
            picker.SelectedBrush = brush;
            picker._changing = false;
        }
    }
}
