/*
 * Lets the user edit a brush without changing the bound value until a commit. SelectedBrush is the
 * public, bound value and InternalSelectedBrush is the working copy. A change to SelectedBrush is
 * copied into InternalSelectedBrush. Each change to InternalSelectedBrush updates four read-only
 * flags that say what kind of brush it is. The working copy is written back to SelectedBrush only
 * when a toggle button becomes unchecked. The shared _changing flag stops the two properties from
 * copying into each other in a loop.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for BrushComboBox.xaml
    /// </summary>
    public partial class BrushComboBox
    {
        /// <summary>
        /// True only while one property is being assigned from the other. The property-changed
        /// callback raised by that assignment can then tell that it must not copy the value back.
        /// </summary>
        private bool _changing;

        /// <summary>
        /// Working brush that the flags describe. A new value reaches SelectedBrush only through
        /// ToggleButtonCheckedChanged, so an edit stays pending until then.
        /// </summary>
        internal static readonly DependencyProperty InternalSelectedBrushProperty = DependencyProperty.Register("InternalSelectedBrush", typeof(Brush), typeof(BrushComboBox),
                new FrameworkPropertyMetadata(new SolidColorBrush(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInternalSelectedBrushChanged));

        /// <summary>
        /// Public result brush. Setting it from outside replaces the working brush at once.
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(BrushComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(),
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedBrushChanged));

        /// <summary>
        /// The read-only keys let only this assembly set the flags. After any InternalSelectedBrush
        /// change, exactly one of the four flags is true. Callbacks don't run for the metadata
        /// default, so IsNone stays true until the first set.
        /// </summary>
        internal static readonly DependencyPropertyKey IsNonePropertyKey = DependencyProperty.RegisterReadOnly("IsNone", typeof(bool), typeof(BrushComboBox), new PropertyMetadata(true));
        internal static readonly  DependencyProperty IsNoneProperty = IsNonePropertyKey.DependencyProperty;
        
        internal static readonly DependencyPropertyKey IsSolidBrushPropertyKey = DependencyProperty.RegisterReadOnly("IsSolidBrush", typeof(bool), typeof(BrushComboBox), new PropertyMetadata(false));
        internal static readonly DependencyProperty IsSolidBrushProperty = IsSolidBrushPropertyKey.DependencyProperty;

        internal static readonly DependencyPropertyKey IsLinearGradientBrushPropertyKey = DependencyProperty.RegisterReadOnly("IsLinearGradientBrush", typeof(bool), typeof(BrushComboBox), new PropertyMetadata(false));
        internal static readonly DependencyProperty IsLinearGradientBrushProperty = IsLinearGradientBrushPropertyKey.DependencyProperty;
            
        internal static readonly DependencyPropertyKey IsRadialGradientBrushPropertyKey = DependencyProperty.RegisterReadOnly("IsRadialGradientBrush", typeof(bool), typeof(BrushComboBox), new PropertyMetadata(false));
        internal static readonly DependencyProperty IsRadialGradientBrushProperty = IsRadialGradientBrushPropertyKey.DependencyProperty;

        public BrushComboBox()
        {
            InitializeComponent();
        }

        internal Brush InternalSelectedBrush
        {
            get { return (Brush)GetValue(InternalSelectedBrushProperty); }
            set { SetValue(InternalSelectedBrushProperty, value); }
        }

        /// <summary>
        /// Picks the flag from the runtime type of the new brush. For example, a
        /// LinearGradientBrush sets IsLinearGradientBrush and clears the other three. Null, or any
        /// other Brush subclass such as an ImageBrush, falls through to IsNone.
        /// </summary>
        private static void OnInternalSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = (BrushComboBox)d;
            if (e.NewValue is SolidColorBrush)
            {
                comboBox.IsNone = false;
                comboBox.IsLinearGradientBrush = false;
                comboBox.IsRadialGradientBrush = false;
                comboBox.IsSolidBrush = true;
                return;
            }
            else if (e.NewValue is LinearGradientBrush)
            {
                comboBox.IsNone = false;
                comboBox.IsSolidBrush = false;
                comboBox.IsRadialGradientBrush = false;
                comboBox.IsLinearGradientBrush = true;
                return;
            }
            else if (e.NewValue is RadialGradientBrush)
            {
                comboBox.IsNone = false;
                comboBox.IsSolidBrush = false;
                comboBox.IsRadialGradientBrush = true;
                comboBox.IsLinearGradientBrush = false;
                return;
            }
            else
            {
                comboBox.IsSolidBrush = false;
                comboBox.IsLinearGradientBrush = false;
                comboBox.IsRadialGradientBrush = false;
                comboBox.IsNone = true;
            }
        }

        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        /// <summary>
        /// Skips the copy while _changing is set, because then the change came from
        /// ToggleButtonCheckedChanged and InternalSelectedBrush already holds this value.
        /// </summary>
        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = (BrushComboBox)d;
            if (!comboBox._changing)
            {
                comboBox._changing = true;
                // Assigns the same brush instance, so the working copy and the result refer to one
                // object.
                comboBox.InternalSelectedBrush = (Brush)e.NewValue;
                comboBox._changing = false;
            }
        }

        /// <summary>
        /// The private setters go through the keys, so bindings can read these flags but never
        /// write them.
        /// </summary>
        internal bool IsNone
        {
            get { return (bool)GetValue(IsNoneProperty); }
            private set { this.SetValue(IsNonePropertyKey, value); }
        }

        internal bool IsSolidBrush
        {
            get { return (bool)GetValue(IsSolidBrushProperty); }
            private set { this.SetValue(IsSolidBrushPropertyKey, value); }
        }

        internal bool IsLinearGradientBrush
        {
            get { return (bool)GetValue(IsLinearGradientBrushProperty); }
            private set { this.SetValue(IsLinearGradientBrushPropertyKey, value); }
        }

        internal bool IsRadialGradientBrush
        {
            get { return (bool)GetValue(IsRadialGradientBrushProperty); }
            private set { this.SetValue(IsRadialGradientBrushPropertyKey, value); }
        }

        #region Event handlers

        /// <summary>
        /// Only a move to unchecked commits the working brush. Checking the button does nothing
        /// here, and so does an IsChecked of null, since null is not equal to false.
        /// </summary>
        private void ToggleButtonCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (((ToggleButton)sender).IsChecked == false && !_changing)
            {
                _changing = true;
                SelectedBrush = InternalSelectedBrush;
                _changing = false;
            }
        }

        #endregion
    }
}
