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
using Cysavan.Wpf.Internal.Licenseing;

namespace Cysavan.Wpf.Controls
{
	[LicenseTypes("WpfGrid", "WpfSuite")]
	[LicenseProvider(typeof(CysavanComponentLicenseProvider))]
	[LicenseLocations("WpfSuite")]
	public partial class GridControl : Control
	{
		/// <summary>
		/// Registers every dependency property the control exposes. Each field must be assigned
		/// before the first GridControl is created, since the instance constructor and the change
		/// callbacks rely on them. The property names come from ao.ke and are not spelled out here.
		/// </summary>
		static GridControl()
		{
			AppearanceAlternatingRowBackgroundProperty = DependencyProperty.Register(ao.ke(30476), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceAlternatingRowBackgroundValue));
			AppearanceAlternatingRowForegroundProperty = DependencyProperty.Register(ao.ke(30561), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceAlternatingRowForegroundValue));
			AppearanceRowBackgroundProperty = DependencyProperty.Register(ao.ke(30534), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceRowBackgroundValue));
			AppearanceRowForegroundProperty = DependencyProperty.Register(ao.ke(30638), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceRowForegroundValue));
			AppearanceGroupRowBackgroundProperty = DependencyProperty.Register(ao.ke(30646), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceGroupRowBackgroundValue));
			AppearanceGroupRowForegroundProperty = DependencyProperty.Register(ao.ke(30609), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceGroupRowForegroundValue));
			AppearanceFocusBackgroundProperty = DependencyProperty.Register(ao.ke(30716), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceFocusBackgroundValue));
			AppearanceFocusBorderProperty = DependencyProperty.Register(ao.ke(30682), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceFocusBorderValue));
			AppearanceFocusBorderThicknessProperty = DependencyProperty.Register(ao.ke(30252), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0.4), OnChangeAppearanceFocusBorderThicknessValue));
			AppearanceSelectionBackgroundProperty = DependencyProperty.Register(ao.ke(30221), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceSelectionBackgroundValue));
			AppearanceSelectionBorderProperty = DependencyProperty.Register(ao.ke(30319), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceSelectionBorderValue));
			AppearanceSelectionBorderThicknessProperty = DependencyProperty.Register(ao.ke(30325), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0.8), OnChangeAppearanceSelectionBorderThicknessValue));
			AppearanceLassoBackgroundProperty = DependencyProperty.Register(ao.ke(30378), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceLassoBackgroundValue));
			AppearanceLassoBorderProperty = DependencyProperty.Register(ao.ke(30384), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceLassoBorderValue));
			AppearanceLassoBorderThicknessProperty = DependencyProperty.Register(ao.ke(30362), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0.8), OnChangeAppearanceLassoBorderThicknessValue));
			AppearanceCellBlinkBackgroundProperty = DependencyProperty.Register(ao.ke(30459), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(Brushes.LightCoral, OnChangeAppearanceCellBlinkingValue));
			AppearanceColumnBackgroundProperty = DependencyProperty.Register(ao.ke(30405), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnBackgroundValue));
			AppearanceColumnForegroundProperty = DependencyProperty.Register(ao.ke(28962), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnForegroundValue));
			AppearanceColumnBorderProperty = DependencyProperty.Register(ao.ke(28943), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnBorderValue));
			AppearanceColumnBorderThicknessProperty = DependencyProperty.Register(ao.ke(28944), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0.8), OnChangeAppearanceColumnBorderThicknessValue));
			AppearanceColumnCornerRadiusProperty = DependencyProperty.Register(ao.ke(29040), typeof (CornerRadius), typeof (GridControl), new FrameworkPropertyMetadata(new CornerRadius(0.8), OnChangeAppearanceColumnCornerRadiusValue));
			AppearanceColumnSortBorderProperty = DependencyProperty.Register(ao.ke(29011), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnSortBorderValue));
			AppearanceColumnSortProperty = DependencyProperty.Register(ao.ke(29112), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnSortValue));
			AppearanceColumnFilterBorderProperty = DependencyProperty.Register(ao.ke(29059), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnFilterBorderValue));
			AppearanceColumnActiveFilterProperty = DependencyProperty.Register(ao.ke(29166), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnActiveFilterValue));
			AppearanceColumnInactiveFilterProperty = DependencyProperty.Register(ao.ke(29129), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceColumnInactiveFilterValue));
			AppearanceHeaderColumnPanelBackgroundProperty = DependencyProperty.Register(ao.ke(28714), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderColumnPanelBackgroundValue));
			AppearanceHeaderColumnPanelBorderProperty = DependencyProperty.Register(ao.ke(28684), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderColumnPanelBorderValue));
			AppearanceHeaderColumnPanelBorderThicknessProperty = DependencyProperty.Register(ao.ke(28770), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0), OnChangeAppearanceHeaderColumnPanelBorderThicknessValue));
			AppearanceHeaderGroupPanelForegroundProperty = DependencyProperty.Register(ao.ke(28767), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderGroupPanelForegroundValue));
			AppearanceHeaderGroupPanelBackgroundProperty = DependencyProperty.Register(ao.ke(28850), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderGroupPanelBackgroundValue));
			AppearanceHeaderGroupPanelBorderProperty = DependencyProperty.Register(ao.ke(28821), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderGroupPanelBorderValue));
			AppearanceHeaderGroupPanelBorderThicknessProperty = DependencyProperty.Register(ao.ke(28916), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0), OnChangeAppearanceHeaderGroupPanelBorderThicknessValue));
			AppearanceRowSelectorForegroundProperty = DependencyProperty.Register(ao.ke(29474), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceRowSelectorForegroundValue));
			AppearanceRowSelectorBackgroundProperty = DependencyProperty.Register(ao.ke(29442), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceRowSelectorBackgroundValue));
			AppearanceRowSelectorBorderProperty = DependencyProperty.Register(ao.ke(29538), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceRowSelectorBorderValue));
			AppearanceRowSelectorBorderThicknessProperty = DependencyProperty.Register(ao.ke(29518), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0), OnChangeAppearanceRowSelectorBorderThicknessValue));
			AppearanceHeaderSelectorForegroundProperty = DependencyProperty.Register(ao.ke(29601), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderSelectorForegroundValue));
			AppearanceHeaderSelectorBackgroundProperty = DependencyProperty.Register(ao.ke(29574), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderSelectorBackgroundValue));
			AppearanceHeaderSelectorBorderProperty = DependencyProperty.Register(ao.ke(29691), typeof (Brush), typeof (GridControl), new FrameworkPropertyMetadata(null, OnChangeAppearanceHeaderSelectorBorderValue));
			AppearanceHeaderSelectorBorderThicknessProperty = DependencyProperty.Register(ao.ke(29636), typeof (Thickness), typeof (GridControl), new FrameworkPropertyMetadata(new Thickness(0), OnChangeAppearanceHeaderSelectorBorderThicknessValue));
			SettingsExpansionButtonEnabledProperty = DependencyProperty.Register(ao.ke(29244), typeof (bool), typeof (GridControl), new FrameworkPropertyMetadata(true, OnSettingsExpansionButtonEnabledChanged));
			SettingsExpansionButtonWidthProperty = DependencyProperty.Register(ao.ke(29213), typeof (double), typeof (GridControl), new FrameworkPropertyMetadata(11.0, OnSettingsExpansionButtonWidthChanged));
			// The default settings object in this metadata is a single instance shared by every
			// GridControl that has no value of its own. Changing that default object in place
			// would therefore affect all such grids; assigning a new object avoids that.
			SettingsFocusProperty = DependencyProperty.Register(ao.ke(29304), typeof (GridControlFocusSettings), typeof (GridControl), new PropertyMetadata(new GridControlFocusSettings(), OnFocusSettingsChanged, OnCoerceFocusSettings));
			SettingsNavigationProperty = DependencyProperty.Register(ao.ke(29258), typeof (GridControlNavigationSettings), typeof (GridControl), new PropertyMetadata(new GridControlNavigationSettings(), OnNavigationChanged, OnCoerceNavigation));
			// Read-only properties are registered through a key. Only code holding the key can set
			// the value, and the public DependencyProperty is taken from that key on the next
			// line.
			DataSettingsAllowEditPropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(29279), typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowEdit));
			DataSettingsAllowEditProperty = DataSettingsAllowEditPropertyKey.DependencyProperty;
			DataSettingsAllowNewPropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(29345), typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowNew));
			DataSettingsAllowNewProperty = DataSettingsAllowNewPropertyKey.DependencyProperty;
			DataSettingsAllowRemovePropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(29364), typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowRemove));
			DataSettingsAllowRemoveProperty = DataSettingsAllowRemovePropertyKey.DependencyProperty;
			DataSettingsDeclarativeHierarchyPropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(29340), typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultDeclarativeHierarchy));
			DataSettingsDeclarativeHierarchyProperty = DataSettingsDeclarativeHierarchyPropertyKey.DependencyProperty;
			// ItemsSource is typed as object, so any source is accepted at registration time, and
			// OnItemsSourceChanged is left to deal with whatever arrives.
			ItemsSourceProperty = DependencyProperty.Register(ao.ke(29427), typeof (object), typeof (GridControl), new PropertyMetadata(OnItemsSourceChanged));
			SettingsDataBindingProperty = DependencyProperty.Register(ao.ke(29391), typeof (GridControlDataBindingSettings), typeof (GridControl), new PropertyMetadata(new GridControlDataBindingSettings(), OnDataSettingsChanged, OnCoerceDataSettings));
			RowSelectorVisiblePropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(29395), typeof (bool), typeof (GridControl), new PropertyMetadata(false));
			RowSelectorVisibleProperty = RowSelectorVisiblePropertyKey.DependencyProperty;
			RowSelectorResizablePropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(32032), typeof (bool), typeof (GridControl), new PropertyMetadata(false));
			RowSelectorResizableProperty = RowSelectorResizablePropertyKey.DependencyProperty;
			RowSelectorWidthPropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(32011), typeof (double), typeof (GridControl), new PropertyMetadata(20.0));
			RowSelectorWidthProperty = RowSelectorWidthPropertyKey.DependencyProperty;
			SettingsRowSelectorProperty = DependencyProperty.Register(ao.ke(32026), typeof (GridControlRowSelectorSettings), typeof (GridControl), new PropertyMetadata(new GridControlRowSelectorSettings(), OnRowSelectorChanged, OnCoerceGridRowSelector));
			SettingsSelectionProperty = DependencyProperty.Register(ao.ke(32110), typeof (GridControlSelectionSettings), typeof (GridControl), new PropertyMetadata(new GridControlSelectionSettings(), OnSelectionSettingsChanged, OnCoerceSelectionSettings));
			SettingsBlinkingProperty = DependencyProperty.Register(ao.ke(32124), typeof (GridControlBlinkingSettings), typeof (GridControl), new PropertyMetadata(new GridControlBlinkingSettings(), OnBlinkingChanged, CoerceGridControlBlinking));
			DragAndDropEnabledPropertyKey = DependencyProperty.RegisterReadOnly(ao.ke(32067), typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDragAndDropSettings.DefaultEnabled));
			DragAndDropEnabledProperty = DragAndDropEnabledPropertyKey.DependencyProperty;
			SettingsDragAndDropProperty = DependencyProperty.Register(ao.ke(32080), typeof (GridControlDragAndDropSettings), typeof (GridControl), new PropertyMetadata(new GridControlDragAndDropSettings(), OnDragAndDropSettingsChanged, OnCoerceDragAndDropSettings));
			SettingsDefaultsProperty = DependencyProperty.Register(ao.ke(32164), typeof (GridControlDefaults), typeof (GridControl), new PropertyMetadata(new GridControlDefaults(), OnDefaultsChanged, OnCoerceDefaults));
			TemplateExpansionButtonExpandProperty = DependencyProperty.Register(ao.ke(32139), typeof (ControlTemplate), typeof (GridControl), new FrameworkPropertyMetadata(null, OnTemplateExpansionButtonExpandChanged));
			TemplateExpansionButtonCollapseProperty = DependencyProperty.Register(ao.ke(32149), typeof (ControlTemplate), typeof (GridControl), new FrameworkPropertyMetadata(null, OnTemplateExpansionButtonCollapseChanged));
			TemplateRowSelectorProperty = DependencyProperty.Register(ao.ke(32245), typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(null, OnRowSelectorTemplateChanged));
			TemplateCellProperty = DependencyProperty.Register(ao.ke(32217), typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(null, OnCellTemplateChanged));
			TemplateEditingCellProperty = DependencyProperty.Register(ao.ke(32212), typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(null, OnCellEditingTemplateChanged));
			TemplateGroupRowProperty = DependencyProperty.Register(ao.ke(31800), typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(null, OnGroupRowTemplateChanged));
			TemplateColumnProperty = DependencyProperty.Register(ao.ke(31759), typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(null, OnColumnTemplateChanged));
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

			// This is a second listener on Background, alongside the static metadata callback.
			// Both of them only invalidate measure. The descriptor holds a handler for this
			// instance.
			var validationRuleDescriptor = DependencyPropertyDescriptor.FromProperty(Control.BackgroundProperty, typeof(Control));
			validationRuleDescriptor.AddValueChanged(this, OnBackgroundChanged);

			// Runs last, once the visual tree and the implementation object are complete.
			PopulateInDesignMode();
		}

		private void OnBackgroundChanged(object sender, EventArgs e)
		{
			InvalidateMeasure();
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
