using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Internal.Converters;
using Cysavan.Wpf.Internal.Licenseing;

namespace Cysavan.Wpf.Controls
{
	[LicenseTypes("WpfGrid", "WpfSuite")]
	[LicenseProvider(typeof(CysavanComponentLicenseProvider))]
	[LicenseLocations("WpfSuite")]
	public partial class GridControl : Control
	{
		/// <summary>
		/// The dependency properties are registered once, by their field initializers in
		/// GridControl.cs. This constructor only overrides the metadata inherited from Control.
		/// </summary>
		static GridControl()
		{
			Type ownerType = typeof (GridControl);
			// Points the default style key at GridControl so the theme style for this type is
			// picked up instead of the style for Control.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
			// The background is painted in OnRender, so a change of Background must start a new
			// layout pass, which also leads to a repaint.
			Control.BackgroundProperty.OverrideMetadata(typeof (GridControl), new FrameworkPropertyMetadata(OnBackgroundChanged2));
		}


		/// <summary>
		/// Static callback for Background. It only invalidates measure, and the pass that follows
		/// calls InvalidateVisual.
		/// </summary>
		private static void OnBackgroundChanged2(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var grid = (GridControl) d;
			grid.InvalidateMeasure();
		}

		#region Public

		private readonly BindingGroup _defaultBindingGroup = new BindingGroup();
		private readonly ObservableCollection<ValidationRule> _rowValidationRules = new ObservableCollection<ValidationRule>();
		private readonly DraggingImageControl _draggingImage = new DraggingImageControl();
		private bool _measureNeverInvoked = true;

		public GridControl()
		{
			// Checks the license before any other setup. If validation throws, the control is
			// never built.
			_license = LicenseManager.Validate(typeof (GridControl), this);

			// The implementation object is created and initialized before the visual tree, so
			// members such as Headers can rely on it once the constructor has finished.
			_impl = new Impl(this);
			_impl.Initialize();

			// There are three visual children in a fixed order: the scroll viewer, the dragged
			// column, and the drag image. GetVisualChild and VisualChildrenCount hard-code this
			// order, so adding or reordering children means changing all three places.
			_visualChildren = new VisualCollection(this);
			_scrollViewer = new ScrollViewer();
			_visualChildren.Add(_scrollViewer);
			// The dragged-column overlay never takes hit tests, so mouse input during a drag
			// reaches the grid below it. It starts collapsed and is drawn at 0.7 opacity so that
			// the content under it stays visible.
			_draggingColumn = new ColumnControl();
			_draggingColumn.IsHitTestVisible = false;
			_draggingColumn.Visibility = Visibility.Collapsed;
			_draggingColumn.Opacity = 0.7;
			// This replaces the instance created by the field initializer. The new one is the
			// instance added to the visual children and returned by GetVisualChild.
			_draggingImage = new DraggingImageControl();
			_draggingImage.Visibility = Visibility.Collapsed;

			_visualChildren.Add(_draggingColumn);
			_visualChildren.Add(_draggingImage);

			_gridScrollControl = new GridScrollControl(this);
			_scrollViewer.Content = _gridScrollControl;
			_scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			_scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			// Content scrolling lets GridScrollControl scroll in its own logical units instead of
			// by pixel offset.
			_scrollViewer.CanContentScroll = true;
			// The grid itself does not take keyboard focus; focus goes to the elements inside it.
			Focusable = false;

			// Hooked up after the collection has been created, so rules added later raise
			// OnRowValidationRulesChanged.
			_rowValidationRules.CollectionChanged += OnRowValidationRulesChanged;

			_initialized = true;

			// Each grid works on its own clone of the default settings objects (see the coerce
			// callbacks), so changing a setting in place affects this grid only and reaches it
			// through the settings' change notifications.
			CoerceValue(SettingsFocusProperty);
			CoerceValue(SettingsNavigationProperty);
			CoerceValue(SettingsDataBindingProperty);
			CoerceValue(SettingsRowSelectorProperty);
			CoerceValue(SettingsSelectionProperty);
			CoerceValue(SettingsBlinkingProperty);
			CoerceValue(SettingsDragAndDropProperty);
			CoerceValue(SettingsDefaultsProperty);

			// Cells and group rows show their text until a style or the application sets templates
			// of its own: a current value gives way to any style value.
			SetCurrentValue(TemplateCellProperty, CreateTextTemplate(new Binding { Converter = new CellTextConverter() }));
			SetCurrentValue(TemplateGroupRowProperty, CreateTextTemplate(new Binding("GroupValue")));

			// This is a second listener on Background, alongside the static metadata callback.
			// Both of them only invalidate measure. The descriptor holds a handler for this
			// instance.
			var validationRuleDescriptor = DependencyPropertyDescriptor.FromProperty(Control.BackgroundProperty, typeof(Control));
			validationRuleDescriptor.AddValueChanged(this, OnBackgroundChanged);

			// Runs last, once the visual tree and the implementation object are complete.
			PopulateInDesignMode();
		}

		/// <summary>
		/// A template with one vertically centred, trimmed text block bound as given.
		/// </summary>
		private static DataTemplate CreateTextTemplate(BindingBase binding)
		{
			var text = new FrameworkElementFactory(typeof (TextBlock));
			text.SetBinding(TextBlock.TextProperty, binding);
			// Follows the content alignment of the cell or group row that shows it.
			text.SetBinding(FrameworkElement.HorizontalAlignmentProperty, new Binding("HorizontalContentAlignment") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof (Control), 1) });
			text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			text.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 0, 2, 0));
			text.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
			var template = new DataTemplate { VisualTree = text };
			template.Seal();
			return template;
		}

		private void OnBackgroundChanged(object sender, EventArgs e)
		{
			InvalidateMeasure();
		}

		/// <summary>
		/// Lets the row expanders ask the ExpansionButtonState handlers which button a row shows.
		/// </summary>
		internal ExpansionButtonState GetExpansionButtonState(Row row, ExpansionButtonState state)
		{
			return OnExpansionButtonState(row, state);
		}


		/// <summary>
		/// Indices 0 to 2 match the order in which children are added in the constructor. Any other
		/// index returns null.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			switch(index)
			{
				case 0:
					return _scrollViewer;
				case 1:
					return _draggingColumn;
				case 2:
					return _draggingImage;
				default:
					return null;
			}
		}

		/// <summary>
		/// Must stay equal to the number of children returned by GetVisualChild.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return 3; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public HeaderCollection Headers
		{
			get { return _impl.HeaderCollection; }
		}

		/// <summary>
		/// Fills the whole render area with Background. If Background is null, nothing is drawn
		/// here, and the children are still drawn on top as usual.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			var bg = Background;
			if (bg != null)
				drawingContext.DrawRectangle(bg, null, new Rect(RenderSize));
		}
		#endregion

		#region Protected


		/// <summary>
		/// Outside the designer, the desired size is whatever the scroll viewer wants. In the
		/// designer, unbounded or NaN sizes are replaced with fixed values so the control gets a
		/// visible area. For example, measuring with (Infinity, Infinity) in the designer returns
		/// 600 by 300.
		/// </summary>
		protected override Size MeasureOverride(Size arrangeBounds)
		{
			// The checker object is disposed when this block ends, on every return path.
			using (new MeasureLayoutChecher.MeasureOverride())
			{
				Size result = arrangeBounds;
				bool inDesignMode = DesignerProperties.GetIsInDesignMode(this);
				if (!inDesignMode)
				{
					// The scroll viewer must be measured before DesiredSize is read. Otherwise the
					// value would be out of date.
					_scrollViewer.Measure(arrangeBounds);
					result = _scrollViewer.DesiredSize;
				}
				else
				{
					// The scroll viewer is measured in the designer too, so its children have been
					// measured before the arrange pass.
					_scrollViewer.Measure(arrangeBounds);
					// Height and width are checked separately. A finite dimension keeps the size
					// it was given, so (400, Infinity) becomes 400 by 300.
					if (double.IsInfinity(arrangeBounds.Height))
						result.Height = 300;
					if (double.IsNaN(arrangeBounds.Height))
						result.Height = 300;
					if (double.IsNaN(arrangeBounds.Width) || double.IsInfinity(arrangeBounds.Width))
						result.Width = 600;
				}
				// Because Background is painted in OnRender, every measure pass also asks for a
				// repaint, which keeps the fill matching the current size and brush.
				InvalidateVisual();
				return result;
			}
		}
		#endregion
	}
}
