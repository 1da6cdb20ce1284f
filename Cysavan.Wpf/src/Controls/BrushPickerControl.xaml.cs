/*
 * Keeps a brush picker's public SelectedBrush in sync with three editor-side properties and with a
 * tab control. The editor-side properties are a solid color, a linear gradient and a radial
 * gradient, and the tabs stand for solid, linear, radial and no brush. An editor property
 * overwrites SelectedBrush, SelectedBrush routes to the matching editor property and tab, and
 * picking a tab builds or reuses a brush. The shared _changing flag lets only the outermost change
 * run, so the callbacks each step sets off return without looping back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls
{
    public partial class BrushPicker
    {
        /// <summary>
        /// Re-entrancy guard shared by every change handler here; it is true only while one of them
        /// is pushing values to the others.
        /// </summary>
        bool _changing;
        /// <summary>
        /// Checked before seeding a gradient on a tab switch; while false, a null or stopless
        /// gradient is replaced by a one-stop seed.
        /// </summary>
        bool _tabGradientInitialized;
        bool _tabRadialInitialized;

        public BrushPicker()
        {
            InitializeComponent();
        }

        internal Color SolidColor
        {
            get { return (Color)GetValue(SolidColorProperty); }
            set { SetValue(SolidColorProperty, value); }
        }

        /// <summary>
        /// The default is opaque red. WPF does not run the change callback for a metadata default,
        /// so SelectedBrush stays null until something sets a value.
        /// </summary>
        internal static readonly DependencyProperty SolidColorProperty =
            DependencyProperty.Register(
                "SolidColor",
                typeof (Color),
                typeof (BrushPicker),
                new PropertyMetadata(Color.FromRgb(255, 0, 0), OnSolidColorChanged));

        private static void OnSolidColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (BrushPicker)d;
            var color = (Color) e.NewValue;
            // When SelectedBrush itself set this color, the flag is already up, so the color is
            // not turned back into a new brush.
            if (that._changing)
                return;
            that._changing = true;
            that.SelectedBrush = new SolidColorBrush(color);
            that._changing = false;
        }

        internal LinearGradientBrush InternalLinearGradientBrush
        {
            get { return (LinearGradientBrush)GetValue(InternalLinearGradientBrushProperty); }
            set { SetValue(InternalLinearGradientBrushProperty, value); }
        }

        internal static readonly DependencyProperty InternalLinearGradientBrushProperty =
            DependencyProperty.Register(
                "InternalLinearGradientBrush",
                typeof(LinearGradientBrush),
                typeof(BrushPicker),
                new FrameworkPropertyMetadata(new LinearGradientBrush(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInternalLinearGradientBrushChanged));

        private static void OnInternalLinearGradientBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (BrushPicker)d;
            var brush = (LinearGradientBrush)e.NewValue;
            if (that._changing)
                return;
            that._changing = true;
            // The editor's brush instance itself becomes SelectedBrush, so both properties refer
            // to the same object and later edits to its stops are seen through either.
            that.SelectedBrush = brush;
            that._changing = false;
        }

        internal RadialGradientBrush InternalRadialGradientBrush
        {
            get { return (RadialGradientBrush)GetValue(InternalRadialGradientBrushProperty); }
            set { SetValue(InternalRadialGradientBrushProperty, value); }
        }

        internal static readonly DependencyProperty InternalRadialGradientBrushProperty =
            DependencyProperty.Register(
                "InternalRadialGradientBrush",
                typeof(RadialGradientBrush),
                typeof(BrushPicker),
                new FrameworkPropertyMetadata(new RadialGradientBrush(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInternalRadialGradientBrushChanged));

        private static void OnInternalRadialGradientBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (BrushPicker)d;
            var brush = (RadialGradientBrush)e.NewValue;

            if (that._changing)
                return;
            that._changing = true;
            that.SelectedBrush = brush;
            that._changing = false;
        }



        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectedBrushProperty =
            DependencyProperty.Register(
                "SelectedBrush",
                typeof(Brush),
                typeof(BrushPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedBrushChanged));

        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = (BrushPicker)d;
            var brush = (Brush)e.NewValue;
            var changing = that._changing;
            if (changing)
                return;
            // Raising the flag first means the editor-property callbacks and tab selection
            // handling triggered below return at once instead of setting SelectedBrush again.
            that._changing = true;
            if (brush is SolidColorBrush)
            {
                that.SolidColor = ((SolidColorBrush) brush).Color;
                that.TabControl.SelectedItem = that.TabSolid;
            }
            else if (brush is LinearGradientBrush)
            {
                that.InternalLinearGradientBrush = (LinearGradientBrush)brush;
                that.TabControl.SelectedItem = that.TabGradient;
            }
            else if (brush is RadialGradientBrush)
            {
                that.InternalRadialGradientBrush = (RadialGradientBrush)brush;
                that.TabControl.SelectedItem = that.TabRadial;
            }
            else
            {
                // Null and any other brush type, such as an ImageBrush, select the none tab;
                // SelectedBrush itself keeps that value.
                that.TabControl.SelectedItem = that.TabNone;
            }
            that._changing = false;
        }

        private void OnTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_changing)
                return;
            _changing = true;

            if (Equals(TabControl.SelectedItem, TabSolid))
            {
                // Switching to the solid tab always makes a new brush from the picker's current
                // color, discarding the previous solid brush object.
                SelectedBrush = new SolidColorBrush(SolidColorPicker.SelectedColor);
            }
            else if (Equals(TabControl.SelectedItem, TabGradient))
            {
                // Example: with no linear brush yet, or one with zero stops, and a picker color of
                // blue, the new brush gets one blue stop at offset 0; a brush that already has
                // stops is reused unchanged.
                if (!_tabGradientInitialized && (InternalLinearGradientBrush == null || InternalLinearGradientBrush.GradientStops.Count == 0))
                {
                    var linearGradient = new LinearGradientBrush();
                    linearGradient.GradientStops.Add(new GradientStop(SolidColorPicker.SelectedColor, 0));
                    InternalLinearGradientBrush = linearGradient;
                }
                SelectedBrush = InternalLinearGradientBrush;
            }
            else if (Equals(TabControl.SelectedItem, TabRadial))
            {
                if (!_tabRadialInitialized && (InternalRadialGradientBrush == null || InternalRadialGradientBrush.GradientStops.Count == 0))
                {
                    var radialGradient = new RadialGradientBrush();
                    radialGradient.GradientStops.Add(new GradientStop(SolidColorPicker.SelectedColor, 0));
                    InternalRadialGradientBrush = radialGradient;
                }
                SelectedBrush = InternalRadialGradientBrush;
            }
            else
            {
                // The none tab sets the selection to null, which two-way bindings pass on to their
                // source.
                SelectedBrush = null;
            }
            _changing = false;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selects a tab as soon as the mouse is pressed on it, in the preview phase; senders
            // that are not TabItems are ignored.
            var tabItem = (sender as TabItem);
            if (tabItem != null)
                tabItem.IsSelected = true;
        }
    }
}
