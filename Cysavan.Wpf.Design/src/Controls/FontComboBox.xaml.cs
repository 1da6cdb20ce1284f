/*
 * ComboBox subclass, built from its XAML part, that exposes the font family, size, weight and
 * style as dependency properties so that each can be bound, styled or animated. The CLR properties
 * only wrap GetValue and SetValue, so bindings and styles that write the dependency properties
 * directly never pass through the setters. DesignTimeVisible(false) keeps the control out of
 * design-time toolboxes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;

namespace Cysavan.Wpf.Design.Controls
{
	[DesignTimeVisible(false)]
	public partial class FontComboBox : ComboBox
	{
		#region SelectedFontFamily Dependency Property

		/// <summary>
		/// No default value is given, so SelectedFontFamily is null until it is set or bound.
		/// </summary>
		public static readonly DependencyProperty SelectedFontFamilyProperty =
			DependencyProperty.Register(
				"SelectedFontFamily",
                typeof(FontFamily),
				typeof(FontComboBox),
				new PropertyMetadata(new PropertyChangedCallback(OnFontFamilyChanged)));

        public FontFamily SelectedFontFamily
		{
			get
			{
				return (FontFamily)GetValue(SelectedFontFamilyProperty);
			}
			set
			{
				SetValue(SelectedFontFamilyProperty, value);
			}

		}

		private static void OnFontFamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

		}

		#endregion
		#region SelectedFontSize Dependency Property

		/// <summary>
		/// The default is read from SystemFonts.CaptionFontSize once, when the property is
		/// registered, so a later change to the system caption font does not change this default.
		/// </summary>
		public static readonly DependencyProperty SelectedFontSizeProperty =
			DependencyProperty.Register(
				"SelectedFontSize",
				typeof(double),
				typeof(FontComboBox),
				new PropertyMetadata(SystemFonts.CaptionFontSize, new PropertyChangedCallback(OnFontSizeChanged)));

		public double SelectedFontSize
		{
			get
			{
				return (double)GetValue(SelectedFontSizeProperty);
			}
			set
			{
				SetValue(SelectedFontSizeProperty, value);
			}

		}

		private static void OnFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

		}

		#endregion
		#region SelectedFontWeight Dependency Property

		public static readonly DependencyProperty SelectedFontWeightProperty =
			DependencyProperty.Register(
				"SelectedFontWeight",
				typeof(FontWeight),
				typeof(FontComboBox),
                new PropertyMetadata(FontWeights.Normal, new PropertyChangedCallback(OnFontWeightChanged)));
                
		public FontWeight SelectedFontWeight
		{
			get
			{
				return (FontWeight)GetValue(SelectedFontWeightProperty);
			}
			set
			{
				SetValue(SelectedFontWeightProperty, value);
			}

		}

		private static void OnFontWeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

		}

		#endregion
		#region SelectedFontStyle Dependency Property

		public static readonly DependencyProperty SelectedFontStyleProperty =
			DependencyProperty.Register(
				"SelectedFontStyle",
				typeof(FontStyle),
				typeof(FontComboBox),
                new PropertyMetadata(FontStyles.Normal, new PropertyChangedCallback(OnFontStyleChanged)));

		public FontStyle SelectedFontStyle
		{
			get
			{
				return (FontStyle)GetValue(SelectedFontStyleProperty);
			}
			set
			{
				SetValue(SelectedFontStyleProperty, value);
			}

		}

		private static void OnFontStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

		}

		#endregion

		/// <summary>
		/// InitializeComponent loads the XAML part of this partial class and must run before
		/// anything defined in that markup is used.
		/// </summary>
		public FontComboBox()
		{
			InitializeComponent();
		}

	}
}
