/*
 * Provides a combo box that edits a Color through two dependency properties. SelectedColor is the
 * public value and InternalSelectedColor is a working copy. Setting SelectedColor copies the value
 * into the working copy. When the toggle button handled below becomes unchecked, the working copy
 * is written back to SelectedColor. A shared _changing flag stops each direction from feeding back
 * into the other. DisplayTransparency is a plain bool property that defaults to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for ColorComboBox.xaml
    /// </summary>
    public partial class ColorComboBox : ComboBox
    {
        #region Members
        /// <summary>
        /// Set while one property is being copied into the other, so the change callback and the
        /// toggle handler skip the write that would echo back.
        /// </summary>
        private bool _changing;

        internal static readonly DependencyProperty InternalSelectedColorProperty = DependencyProperty.Register("InternalSelectedColor", typeof(Color), typeof(ColorComboBox));
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof (Color), typeof (ColorComboBox), new PropertyMetadata(OnSelectedColorChanged));
        public static readonly DependencyProperty DisplayTransparencyProperty = DependencyProperty.Register("DisplayTransparency", typeof (bool), typeof (ColorComboBox), new PropertyMetadata(true));

        #endregion
        #region Properties
        internal Color InternalSelectedColor
        {
            get { return (Color)GetValue(InternalSelectedColorProperty);}
            set { SetValue(InternalSelectedColorProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color) GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
        /// <summary>
        /// Runs on every SelectedColor change. The flag is set around the copy, and skipping when
        /// it is already set avoids copying back a value that just came from InternalSelectedColor.
        /// </summary>
        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorComboBox combo = (ColorComboBox) d;

            if (!combo._changing)
            {
                combo._changing = true;

                combo.InternalSelectedColor = (Color) e.NewValue;

                combo._changing = false;
            }
        }
        public bool DisplayTransparency
        {
            get { return (bool) GetValue(DisplayTransparencyProperty); }
            set { SetValue(DisplayTransparencyProperty, value); }
        }
        #endregion
        #region Constructor

        public ColorComboBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Events
        /// <summary>
        /// Commits only on the unchecked state; a checked or null IsChecked leaves SelectedColor
        /// unchanged. The flag keeps OnSelectedColorChanged from copying the same color back into
        /// InternalSelectedColor.
        /// </summary>
        private void ToggleButtonCheckedChanged(object sender, RoutedEventArgs e)
        {
            var button = (System.Windows.Controls.Primitives.ToggleButton)sender;

            if (button.IsChecked == false && !_changing)
            {
                _changing = true;
                SelectedColor = InternalSelectedColor;
                _changing = false;
            }
        }

        #endregion
    }
}
