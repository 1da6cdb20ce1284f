/*
 * Declares the dependency properties of GridControl and the private fields behind them. Every
 * appearance property follows one pattern: a CLR wrapper over GetValue and SetValue, a static
 * registration with a default brush, thickness or corner radius, and a change callback that casts
 * the owner and invalidates either the rows or the headers through Internal. Settings properties
 * run a coerce callback that stores a clone of the assigned object. A change callback then moves
 * the PropertyChanged subscription from the old object to that clone, and either redraws or copies
 * a flag into a private read-only property. Template properties first raise a notice on
 * _impl.Templates and then invalidate. The instance callbacks dereference _impl, so it must be
 * assigned before any of these properties is changed on a grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Controls.Primitives;
using Cysavan.Wpf.Internal;
using Cysavan.Wpf.Internal.Licenseing;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl : Control
    {
        #region Appearance properties

        /// <summary>
        /// Callback for AppearanceAlternatingRowBackground. WPF calls it only when the effective
        /// value changes, so assigning the brush that is already set does nothing. A new brush, a
        /// style setter, a binding update or ClearValue back to the default each lead to one row
        /// invalidation.
        /// </summary>
        private static void OnChangeAppearanceAlternatingRowBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The cast cannot fail, because the property is registered with GridControl as its
            // owner, so d is always a GridControl or a subclass of it.
            var control = (GridControl) d;
            // Only the rows are invalidated here. The column and header panel properties further
            // down call InvalidateHeaders instead, so moving a property from one group to the
            // other means changing this call as well.
            control.Internal.InvalidateRows();
        }

        /// <summary>
        /// Category only groups the property in a designer's property grid and has no effect at run
        /// time.
        /// </summary>
        [Category("GridControl appearance")]
        public Brush AppearanceAlternatingRowBackground
        {
            // Returns the effective value. When nothing has been set on this grid, that is the
            // default brush created at registration, which every grid shares. Brush is a reference
            // type, so a caller can also set null, and the getter then returns null.
            get { return (Brush) GetValue(AppearanceAlternatingRowBackgroundProperty); }
            // XAML, bindings, styles and animations write the value through the dependency
            // property system without calling this setter. Any reaction to a change therefore
            // belongs in the change callback, not in this wrapper.
            set { SetValue(AppearanceAlternatingRowBackgroundProperty, value); }
        }

        /// <summary>
        /// Like every row-brush callback here, it ignores e, so the old and new brushes are never
        /// compared or inspected, and any change leads to the same invalidation.
        /// </summary>
        private static void OnChangeAppearanceAlternatingRowForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceAlternatingRowForeground
        {
            get { return (Brush) GetValue(AppearanceAlternatingRowForegroundProperty); }
            set { SetValue(AppearanceAlternatingRowForegroundProperty, value); }
        }

        /// <summary>
        /// Plain row background. Because e is unused, the same redraw happens whether the brush was
        /// replaced, cleared back to its default or set to null.
        /// </summary>
        private static void OnChangeAppearanceRowBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceRowBackground
        {
            // The cast also accepts null, since casting null to Brush yields null rather than
            // throwing.
            get { return (Brush) GetValue(AppearanceRowBackgroundProperty); }
            set { SetValue(AppearanceRowBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceRowForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceRowForeground
        {
            get { return (Brush) GetValue(AppearanceRowForegroundProperty); }
            set { SetValue(AppearanceRowForegroundProperty, value); }
        }

        /// <summary>
        /// Group row brushes go through the row invalidation too, not the header one, so group rows
        /// are redrawn along with the data rows.
        /// </summary>
        private static void OnChangeAppearanceGroupRowBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceGroupRowBackground
        {
            get { return (Brush) GetValue(AppearanceGroupRowBackgroundProperty); }
            set { SetValue(AppearanceGroupRowBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceGroupRowForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceGroupRowForeground
        {
            get { return (Brush) GetValue(AppearanceGroupRowForegroundProperty); }
            set { SetValue(AppearanceGroupRowForegroundProperty, value); }
        }

        /// <summary>
        /// The focus brushes and thickness are redrawn through the same row invalidation as the
        /// plain row brushes.
        /// </summary>
        private static void OnChangeAppearanceFocusBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceFocusBackground
        {
            get { return (Brush) GetValue(AppearanceFocusBackgroundProperty); }
            set { SetValue(AppearanceFocusBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceFocusBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceFocusBorder
        {
            get { return (Brush) GetValue(AppearanceFocusBorderProperty); }
            set { SetValue(AppearanceFocusBorderProperty, value); }
        }

        /// <summary>
        /// Thickness is a value type compared by its four sides. Setting a new Thickness with the
        /// same Left, Top, Right and Bottom is not a change, so this callback does not run.
        /// </summary>
        private static void OnChangeAppearanceFocusBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceFocusBorderThickness
        {
            // The getter returns a copy of the stored struct. Changing Left or Top on the result
            // leaves the grid unchanged, so a new border needs a whole new Thickness assigned
            // through the setter.
            get { return (Thickness) GetValue(AppearanceFocusBorderThicknessProperty); }
            set { SetValue(AppearanceFocusBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Selection brushes change how selected rows are drawn, so they share the row invalidation
        /// with the other row brushes.
        /// </summary>
        private static void OnChangeAppearanceSelectionBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceSelectionBackground
        {
            get { return (Brush) GetValue(AppearanceSelectionBackgroundProperty); }
            set { SetValue(AppearanceSelectionBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceSelectionBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceSelectionBorder
        {
            get { return (Brush) GetValue(AppearanceSelectionBorderProperty); }
            set { SetValue(AppearanceSelectionBorderProperty, value); }
        }

        private static void OnChangeAppearanceSelectionBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceSelectionBorderThickness
        {
            get { return (Thickness) GetValue(AppearanceSelectionBorderThicknessProperty); }
            set { SetValue(AppearanceSelectionBorderThicknessProperty, value); }
        }

        /// <summary>
        /// The lasso brushes are invalidated through the rows as well, so a change to them redraws
        /// the rows even when no lasso is on screen.
        /// </summary>
        private static void OnChangeAppearanceLassoBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceLassoBackground
        {
            get { return (Brush) GetValue(AppearanceLassoBackgroundProperty); }
            set { SetValue(AppearanceLassoBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceLassoBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceLassoBorder
        {
            get { return (Brush) GetValue(AppearanceLassoBorderProperty); }
            set { SetValue(AppearanceLassoBorderProperty, value); }
        }

        private static void OnChangeAppearanceLassoBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceLassoBorderThickness
        {
            get { return (Thickness) GetValue(AppearanceLassoBorderThicknessProperty); }
            set { SetValue(AppearanceLassoBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Registered below as the callback of AppearanceCellBlinkBackground, and it redraws the
        /// rows like the other row brushes.
        /// </summary>
        private static void OnChangeAppearanceCellBlinkingValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceCellBlinkBackground
        {
            get { return (Brush) GetValue(AppearanceCellBlinkBackgroundProperty); }
            set { SetValue(AppearanceCellBlinkBackgroundProperty, value); }
        }

        /// <summary>
        /// From here on, the column and header panel properties invalidate the headers instead of
        /// the rows, so a change to them leaves the rows alone.
        /// </summary>
        private static void OnChangeAppearanceColumnBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnBackground
        {
            get { return (Brush) GetValue(AppearanceColumnBackgroundProperty); }
            set { SetValue(AppearanceColumnBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceColumnForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnForeground
        {
            get { return (Brush) GetValue(AppearanceColumnForegroundProperty); }
            set { SetValue(AppearanceColumnForegroundProperty, value); }
        }

        private static void OnChangeAppearanceColumnBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnBorder
        {
            get { return (Brush) GetValue(AppearanceColumnBorderProperty); }
            set { SetValue(AppearanceColumnBorderProperty, value); }
        }

        /// <summary>
        /// Same value comparison as the other Thickness properties: an equal Thickness does not
        /// reach this callback or InvalidateHeaders.
        /// </summary>
        private static void OnChangeAppearanceColumnBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceColumnBorderThickness
        {
            get { return (Thickness) GetValue(AppearanceColumnBorderThicknessProperty); }
            set { SetValue(AppearanceColumnBorderThicknessProperty, value); }
        }

        /// <summary>
        /// CornerRadius is compared by value as well, so assigning new CornerRadius(0) over the
        /// zero default does not run this callback.
        /// </summary>
        private static void OnChangeAppearanceColumnCornerRadiusValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public CornerRadius AppearanceColumnCornerRadius
        {
            // The getter returns a copy of the struct, so a new radius must be assigned as a whole
            // through the setter.
            get { return (CornerRadius) GetValue(AppearanceColumnCornerRadiusProperty); }
            set { SetValue(AppearanceColumnCornerRadiusProperty, value); }
        }

        /// <summary>
        /// The sort and filter brushes belong to the column headers, so they invalidate the headers
        /// and not the rows.
        /// </summary>
        private static void OnChangeAppearanceColumnSortBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnSortBorder
        {
            get { return (Brush) GetValue(AppearanceColumnSortBorderProperty); }
            set { SetValue(AppearanceColumnSortBorderProperty, value); }
        }

        private static void OnChangeAppearanceColumnSortValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnSort
        {
            get { return (Brush) GetValue(AppearanceColumnSortProperty); }
            set { SetValue(AppearanceColumnSortProperty, value); }
        }

        private static void OnChangeAppearanceColumnFilterBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnFilterBorder
        {
            get { return (Brush) GetValue(AppearanceColumnFilterBorderProperty); }
            set { SetValue(AppearanceColumnFilterBorderProperty, value); }
        }

        /// <summary>
        /// The active-filter and inactive-filter brushes have separate callbacks, but both only
        /// invalidate the headers.
        /// </summary>
        private static void OnChangeAppearanceColumnActiveFilterValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnActiveFilter
        {
            get { return (Brush) GetValue(AppearanceColumnActiveFilterProperty); }
            set { SetValue(AppearanceColumnActiveFilterProperty, value); }
        }

        private static void OnChangeAppearanceColumnInactiveFilterValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceColumnInactiveFilter
        {
            get { return (Brush) GetValue(AppearanceColumnInactiveFilterProperty); }
            set { SetValue(AppearanceColumnInactiveFilterProperty, value); }
        }

        /// <summary>
        /// The header column panel brushes also go through InvalidateHeaders, the same path as the
        /// per-column brushes.
        /// </summary>
        private static void OnChangeAppearanceHeaderColumnPanelBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderColumnPanelBackground
        {
            get { return (Brush) GetValue(AppearanceHeaderColumnPanelBackgroundProperty); }
            set { SetValue(AppearanceHeaderColumnPanelBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceHeaderColumnPanelBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderColumnPanelBorder
        {
            get { return (Brush) GetValue(AppearanceHeaderColumnPanelBorderProperty); }
            set { SetValue(AppearanceHeaderColumnPanelBorderProperty, value); }
        }

        private static void OnChangeAppearanceHeaderColumnPanelBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceHeaderColumnPanelBorderThickness
        {
            get { return (Thickness) GetValue(AppearanceHeaderColumnPanelBorderThicknessProperty); }
            set { SetValue(AppearanceHeaderColumnPanelBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Group panel properties are redrawn through the headers as well.
        /// </summary>
        private static void OnChangeAppearanceHeaderGroupPanelForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderGroupPanelForeground
        {
            get { return (Brush) GetValue(AppearanceHeaderGroupPanelForegroundProperty); }
            set { SetValue(AppearanceHeaderGroupPanelForegroundProperty, value); }
        }

        private static void OnChangeAppearanceHeaderGroupPanelBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderGroupPanelBackground
        {
            get { return (Brush) GetValue(AppearanceHeaderGroupPanelBackgroundProperty); }
            set { SetValue(AppearanceHeaderGroupPanelBackgroundProperty, value); }
        }

        private static void OnChangeAppearanceHeaderGroupPanelBorderValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderGroupPanelBorder
        {
            get { return (Brush) GetValue(AppearanceHeaderGroupPanelBorderProperty); }
            set { SetValue(AppearanceHeaderGroupPanelBorderProperty, value); }
        }

        private static void OnChangeAppearanceHeaderGroupPanelBorderThicknessValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateHeaders();
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceHeaderGroupPanelBorderThickness
        {
            get { return (Thickness) GetValue(AppearanceHeaderGroupPanelBorderThicknessProperty); }
            set { SetValue(AppearanceHeaderGroupPanelBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Unlike the plain row brushes, the selector brushes do two things. They invalidate the
        /// rows, and then they raise a change notice on Internal.Appearances, passing the grid.
        /// Listeners of that object therefore hear about the new value on top of the row redraw.
        /// </summary>
        private static void OnChangeAppearanceRowSelectorForegroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
            // Runs after InvalidateRows. Both steps run for every change, so a listener of
            // Internal.Appearances sees the notice even if the rows have not been redrawn yet.
            control.Internal.Appearances.RaiseRowSelectorForegroundChanged(control);
        }

        [Category("GridControl appearance")]
        public Brush AppearanceRowSelectorForeground
        {
            get { return (Brush) GetValue(AppearanceRowSelectorForegroundProperty); }
            set { SetValue(AppearanceRowSelectorForegroundProperty, value); }
        }

        private static void OnChangeAppearanceRowSelectorBackgroundValue(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (GridControl) d;
            control.Internal.InvalidateRows();
            // Raises the background notice, not the foreground one, so listeners can tell which
            // selector brush changed.
            control.Internal.Appearances.RaiseRowSelectorBackgroundChanged(control);
        }

        [Category("GridControl appearance")]
        public Brush AppearanceRowSelectorBackground
        {
            get { return (Brush) GetValue(AppearanceRowSelectorBackgroundProperty); }
            set { SetValue(AppearanceRowSelectorBackgroundProperty, value); }
        }

        /// <summary>
        /// Each registration creates its default brush once, when the class is initialised. That
        /// one instance is the default of every grid that has no value of its own, so a default
        /// brush should be replaced with a new brush rather than changed in place.
        /// </summary>
        public static readonly DependencyProperty AppearanceAlternatingRowBackgroundProperty =
            DependencyProperty.Register("AppearanceAlternatingRowBackground", typeof (Brush), typeof (GridControl),
                new PropertyMetadata(
                    new LinearGradientBrush(Color.FromArgb(255, 240, 244, 246), Color.FromArgb(255, 241, 245, 247),
                        new Point(0.5, 0), new Point(0.5, 1)),
                    OnChangeAppearanceAlternatingRowBackgroundValue));

        /// <summary>
        /// Every foreground registered in this region has the same default: an opaque solid brush
        /// (alpha 255) with red, green and blue all at 0.
        /// </summary>
        public static readonly DependencyProperty AppearanceAlternatingRowForegroundProperty =
            DependencyProperty.Register("AppearanceAlternatingRowForeground", typeof (Brush), typeof (GridControl),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                    OnChangeAppearanceAlternatingRowForegroundValue));

        /// <summary>
        /// The row background and the group row background share the default Color.FromArgb(255,
        /// 255, 255, 255), but each registration creates its own brush instance.
        /// </summary>
        public static readonly DependencyProperty AppearanceRowBackgroundProperty = DependencyProperty.Register(
            "AppearanceRowBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)),
                OnChangeAppearanceRowBackgroundValue));

        public static readonly DependencyProperty AppearanceRowForegroundProperty = DependencyProperty.Register(
            "AppearanceRowForeground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                OnChangeAppearanceRowForegroundValue));

        public static readonly DependencyProperty AppearanceGroupRowBackgroundProperty = DependencyProperty.Register(
            "AppearanceGroupRowBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)),
                OnChangeAppearanceGroupRowBackgroundValue));

        public static readonly DependencyProperty AppearanceGroupRowForegroundProperty = DependencyProperty.Register(
            "AppearanceGroupRowForeground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                OnChangeAppearanceGroupRowForegroundValue));

        /// <summary>
        /// The default is opaque (alpha 255), as are all brush defaults in this region.
        /// </summary>
        public static readonly DependencyProperty AppearanceFocusBackgroundProperty = DependencyProperty.Register(
            "AppearanceFocusBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 250, 225, 125)),
                OnChangeAppearanceFocusBackgroundValue));

        public static readonly DependencyProperty AppearanceFocusBorderProperty = DependencyProperty.Register(
            "AppearanceFocusBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)),
                OnChangeAppearanceFocusBorderValue));

        /// <summary>
        /// Thickness(1, 1, 1, 1) is one device-independent unit on each side, in the order left,
        /// top, right, bottom. The selection, lasso, column and header group panel borders use the
        /// same default.
        /// </summary>
        public static readonly DependencyProperty AppearanceFocusBorderThicknessProperty = DependencyProperty.Register(
            "AppearanceFocusBorderThickness", typeof (Thickness), typeof (GridControl),
            new PropertyMetadata(new Thickness(1d, 1d, 1d, 1d), OnChangeAppearanceFocusBorderThicknessValue));

        /// <summary>
        /// The lasso defaults below repeat the selection defaults value for value, both the
        /// background (0xBD, 0xDC, 0xFE) and the border (0x2D, 0x6C, 0xB6). The two look alike
        /// until one of them is changed.
        /// </summary>
        public static readonly DependencyProperty AppearanceSelectionBackgroundProperty = DependencyProperty.Register(
            "AppearanceSelectionBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0xBD, 0xDC, 0xFE)),
                OnChangeAppearanceSelectionBackgroundValue));

        public static readonly DependencyProperty AppearanceSelectionBorderProperty = DependencyProperty.Register(
            "AppearanceSelectionBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0x2D, 0x6C, 0xB6)),
                OnChangeAppearanceSelectionBorderValue));

        public static readonly DependencyProperty AppearanceSelectionBorderThicknessProperty =
            DependencyProperty.Register("AppearanceSelectionBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(1d, 1d, 1d, 1d), OnChangeAppearanceSelectionBorderThicknessValue));

        public static readonly DependencyProperty AppearanceLassoBackgroundProperty = DependencyProperty.Register(
            "AppearanceLassoBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0xBD, 0xDC, 0xFE)),
                OnChangeAppearanceLassoBackgroundValue));

        public static readonly DependencyProperty AppearanceLassoBorderProperty = DependencyProperty.Register(
            "AppearanceLassoBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0x2D, 0x6C, 0xB6)),
                OnChangeAppearanceLassoBorderValue));

        public static readonly DependencyProperty AppearanceLassoBorderThicknessProperty =
            DependencyProperty.Register("AppearanceLassoBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(1d, 1d, 1d, 1d), OnChangeAppearanceLassoBorderThicknessValue));

        /// <summary>
        /// Only the blink background is a property here. A blinking cell's foreground has no
        /// property of its own in this region.
        /// </summary>
        public static readonly DependencyProperty AppearanceCellBlinkBackgroundProperty = DependencyProperty.Register(
            "AppearanceCellBlinkBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 200, 200, 200)),
                OnChangeAppearanceCellBlinkingValue));

        /// <summary>
        /// This colour (0xDF, 0xE9, 0xF2) is also the end stop of the
        /// AppearanceHeaderColumnPanelBackground gradient, so by default the bottom of the header
        /// panel matches the column background.
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnBackgroundProperty = DependencyProperty.Register(
            "AppearanceColumnBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xDF, 0xE9, 0xF2)),
                OnChangeAppearanceColumnBackgroundValue));

        public static readonly DependencyProperty AppearanceColumnForegroundProperty = DependencyProperty.Register(
            "AppearanceColumnForeground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                OnChangeAppearanceColumnForegroundValue));

        /// <summary>
        /// Same default colour (0xA9, 0xC2, 0xE4) as AppearanceHeaderGroupPanelBorder.
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnBorderProperty = DependencyProperty.Register(
            "AppearanceColumnBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0xA9, 0xC2, 0xE4)),
                OnChangeAppearanceColumnBorderValue));

        public static readonly DependencyProperty AppearanceColumnBorderThicknessProperty = DependencyProperty.Register(
            "AppearanceColumnBorderThickness", typeof (Thickness), typeof (GridControl),
            new PropertyMetadata(new Thickness(1d, 1d, 1d, 1d), OnChangeAppearanceColumnBorderThicknessValue));

        /// <summary>
        /// new CornerRadius() sets all four radii to 0, so header corners are square until a radius
        /// is set.
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnCornerRadiusProperty =
            DependencyProperty.Register("AppearanceColumnCornerRadius", typeof (CornerRadius), typeof (GridControl),
                new PropertyMetadata(new CornerRadius(), OnChangeAppearanceColumnCornerRadiusValue));

        /// <summary>
        /// The sort border and the filter border share the default (0xFF, 0x00, 0x00).
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnSortBorderProperty = DependencyProperty.Register(
            "AppearanceColumnSortBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xFF, 0x00, 0x00)),
                OnChangeAppearanceColumnSortBorderValue));

        /// <summary>
        /// The same default (0xBD, 0xCF, 0xE7) is used for AppearanceRowSelectorBackground and
        /// AppearanceHeaderSelectorBackground.
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnSortProperty = DependencyProperty.Register(
            "AppearanceColumnSort", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xBD, 0xCF, 0xE7)),
                OnChangeAppearanceColumnSortValue));

        public static readonly DependencyProperty AppearanceColumnFilterBorderProperty = DependencyProperty.Register(
            "AppearanceColumnFilterBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xFF, 0x00, 0x00)),
                OnChangeAppearanceColumnFilterBorderValue));

        /// <summary>
        /// The active and inactive filter brushes have different defaults, so the two filter states
        /// can be told apart without any setting.
        /// </summary>
        public static readonly DependencyProperty AppearanceColumnActiveFilterProperty = DependencyProperty.Register(
            "AppearanceColumnActiveFilter", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0x66, 0x99, 0xFF)),
                OnChangeAppearanceColumnActiveFilterValue));

        public static readonly DependencyProperty AppearanceColumnInactiveFilterProperty = DependencyProperty.Register(
            "AppearanceColumnInactiveFilter", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0x99, 0xBB, 0xD9)),
                OnChangeAppearanceColumnInactiveFilterValue));

        /// <summary>
        /// A vertical gradient from (0xF1, 0xF7, 0xFD) at the top to (0xDF, 0xE9, 0xF2) at the
        /// bottom, using the same start and end points as the alternating row background.
        /// </summary>
        public static readonly DependencyProperty AppearanceHeaderColumnPanelBackgroundProperty =
            DependencyProperty.Register("AppearanceHeaderColumnPanelBackground", typeof (Brush), typeof (GridControl),
                new PropertyMetadata(
                    new LinearGradientBrush(Color.FromArgb(255, 0xF1, 0xF7, 0xFD), Color.FromArgb(255, 0xDF, 0xE9, 0xF2),
                        new Point(0.5, 0), new Point(0.5, 1)),
                    OnChangeAppearanceHeaderColumnPanelBackgroundValue));

        public static readonly DependencyProperty AppearanceHeaderColumnPanelBorderProperty = DependencyProperty.Register(
            "AppearanceHeaderColumnPanelBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0x96, 0xB8, 0xE2)),
                OnChangeAppearanceHeaderColumnPanelBorderValue));

        /// <summary>
        /// Thickness(0, 0, 0, 1) draws only the bottom edge, one unit wide.
        /// AppearanceHeaderSelectorBorderThickness uses the same default.
        /// </summary>
        public static readonly DependencyProperty AppearanceHeaderColumnPanelBorderThicknessProperty =
            DependencyProperty.Register("AppearanceHeaderColumnPanelBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(0d, 0d, 0d, 1d),
                    OnChangeAppearanceHeaderColumnPanelBorderThicknessValue));

        public static readonly DependencyProperty AppearanceHeaderGroupPanelForegroundProperty = DependencyProperty.Register(
            "AppearanceHeaderGroupPanelForeground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                OnChangeAppearanceHeaderGroupPanelForegroundValue));

        /// <summary>
        /// The group panel background is solid, while the column panel background above is a
        /// gradient.
        /// </summary>
        public static readonly DependencyProperty AppearanceHeaderGroupPanelBackgroundProperty = DependencyProperty.Register(
            "AppearanceHeaderGroupPanelBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xE9, 0xF1, 0xF9)),
                OnChangeAppearanceHeaderGroupPanelBackgroundValue));

        public static readonly DependencyProperty AppearanceHeaderGroupPanelBorderProperty = DependencyProperty.Register(
            "AppearanceHeaderGroupPanelBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0xA9, 0xC2, 0xE4)),
                OnChangeAppearanceHeaderGroupPanelBorderValue));

        public static readonly DependencyProperty AppearanceHeaderGroupPanelBorderThicknessProperty =
            DependencyProperty.Register("AppearanceHeaderGroupPanelBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(1d, 1d, 1d, 1d),
                    OnChangeAppearanceHeaderGroupPanelBorderThicknessValue));

        public static readonly DependencyProperty AppearanceRowSelectorForegroundProperty = DependencyProperty.Register(
            "AppearanceRowSelectorForeground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                OnChangeAppearanceRowSelectorForegroundValue));

        /// <summary>
        /// The row selector background uses the same default colour as the column sort brush and
        /// the header selector background.
        /// </summary>
        public static readonly DependencyProperty AppearanceRowSelectorBackgroundProperty = DependencyProperty.Register(
            "AppearanceRowSelectorBackground", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0xBD, 0xCF, 0xE7)),
                OnChangeAppearanceRowSelectorBackgroundValue));

        /// <summary>
        /// This property and the ones after it in the region use the change callbacks of the
        /// selector appearance (GridControl.2.cs), which also notify Internal.Appearances.
        /// </summary>
        public static readonly DependencyProperty AppearanceRowSelectorBorderProperty = DependencyProperty.Register(
            "AppearanceRowSelectorBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(null, OnChangeAppearanceRowSelectorBorderValue));

        /// <summary>
        /// The default is the zero Thickness (0, 0, 0, 0).
        /// </summary>
        public static readonly DependencyProperty AppearanceRowSelectorBorderThicknessProperty =
            DependencyProperty.Register("AppearanceRowSelectorBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(), OnChangeAppearanceRowSelectorBorderThicknessValue));

        /// <summary>
        /// The header selector defaults match the row selector defaults for the foreground and
        /// background. The border brush, however, has a non-null default, while
        /// AppearanceRowSelectorBorder defaults to null.
        /// </summary>
        public static readonly DependencyProperty AppearanceHeaderSelectorForegroundProperty =
            DependencyProperty.Register("AppearanceHeaderSelectorForeground", typeof (Brush), typeof (GridControl),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                    OnChangeAppearanceHeaderSelectorForegroundValue));

        public static readonly DependencyProperty AppearanceHeaderSelectorBackgroundProperty =
            DependencyProperty.Register("AppearanceHeaderSelectorBackground", typeof (Brush), typeof (GridControl),
                new PropertyMetadata(
                    new SolidColorBrush(Color.FromArgb(255, 0xBD, 0xCF, 0xE7)),
                    OnChangeAppearanceHeaderSelectorBackgroundValue));

        public static readonly DependencyProperty AppearanceHeaderSelectorBorderProperty = DependencyProperty.Register(
            "AppearanceHeaderSelectorBorder", typeof (Brush), typeof (GridControl),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(255, 0x5F, 0x8D, 0xBC)),
                OnChangeAppearanceHeaderSelectorBorderValue));

        /// <summary>
        /// Bottom edge only, one unit wide, the same default as the header column panel border
        /// thickness.
        /// </summary>
        public static readonly DependencyProperty AppearanceHeaderSelectorBorderThicknessProperty =
            DependencyProperty.Register("AppearanceHeaderSelectorBorderThickness", typeof (Thickness), typeof (GridControl),
                new PropertyMetadata(new Thickness(0d, 0d, 0d, 1d), OnChangeAppearanceHeaderSelectorBorderThicknessValue));

        #endregion

        #region Behavior properties

        /// <summary>
        /// Defaults to true. The change callback runs only when the value actually changes, so a
        /// grid that keeps the default never runs it for this property.
        /// </summary>
        public static readonly DependencyProperty SettingsExpansionButtonEnabledProperty = DependencyProperty.Register(
            "SettingsExpansionButtonEnabled", typeof (bool), typeof (GridControl),
            new PropertyMetadata(true, OnSettingsExpansionButtonEnabledChanged));

        /// <summary>
        /// 16 device-independent units, where one unit is 1/96 inch. Because the type is double,
        /// the value must be assigned as a double, such as 16d; an int would be rejected by the
        /// property system.
        /// </summary>
        public static readonly DependencyProperty SettingsExpansionButtonWidthProperty = DependencyProperty.Register(
            "SettingsExpansionButtonWidth", typeof (double), typeof (GridControl),
            new PropertyMetadata(16d, OnSettingsExpansionButtonWidthChanged));

        /// <summary>
        /// The default is one settings object shared by every grid that has no value of its own.
        /// A coerce callback runs on every set and re-evaluation, so the value stored for
        /// SettingsFocus can differ from the value that was assigned.
        /// </summary>
        public static readonly DependencyProperty SettingsFocusProperty = DependencyProperty.Register("SettingsFocus",
            typeof (GridControlFocusSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlFocusSettings(), OnFocusSettingsChanged, OnCoerceFocusSettings));

        /// <summary>
        /// Shared default and coerced like SettingsFocus, so reading the property may return the
        /// coerced value and not the one that was set.
        /// </summary>
        public static readonly DependencyProperty SettingsNavigationProperty = DependencyProperty.Register(
            "SettingsNavigation", typeof (GridControlNavigationSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlNavigationSettings(), OnNavigationChanged, OnCoerceNavigation));

        /// <summary>
        /// RegisterReadOnly returns a key. Only code holding the key can set the value, and the key
        /// stays private to GridControl.
        /// </summary>
        private static readonly DependencyPropertyKey DataSettingsAllowEditPropertyKey = DependencyProperty.RegisterReadOnly(
            "DataSettingsAllowEdit", typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowEdit));

        /// <summary>
        /// The public-facing identifier exposed by the key. It allows GetValue and binding reads,
        /// but SetValue with it throws InvalidOperationException because the property is read-only.
        /// </summary>
        internal static readonly DependencyProperty DataSettingsAllowEditProperty = DataSettingsAllowEditPropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only in the same way as DataSettingsAllowEdit; the default comes from
        /// GridControlDataBindingSettings.
        /// </summary>
        private static readonly DependencyPropertyKey DataSettingsAllowNewPropertyKey =
            DependencyProperty.RegisterReadOnly("DataSettingsAllowNew", typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowNew));

        internal static readonly DependencyProperty DataSettingsAllowNewProperty = DataSettingsAllowNewPropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only in the same way as DataSettingsAllowEdit; the default comes from
        /// GridControlDataBindingSettings.
        /// </summary>
        private static readonly DependencyPropertyKey DataSettingsAllowRemovePropertyKey = DependencyProperty.RegisterReadOnly(
            "DataSettingsAllowRemove", typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultAllowRemove));

        internal static readonly DependencyProperty DataSettingsAllowRemoveProperty = DataSettingsAllowRemovePropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only in the same way as DataSettingsAllowEdit; the default comes from
        /// GridControlDataBindingSettings.
        /// </summary>
        private static readonly DependencyPropertyKey DataSettingsDeclarativeHierarchyPropertyKey = DependencyProperty.RegisterReadOnly(
            "DataSettingsDeclarativeHierarchy", typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDataBindingSettings.DefaultDeclarativeHierarchy));

        internal static readonly DependencyProperty DataSettingsDeclarativeHierarchyProperty = DataSettingsDeclarativeHierarchyPropertyKey.DependencyProperty;

        /// <summary>
        /// The metadata carries only a change callback, so the default is null, and the callback
        /// runs only when the value actually changes. Assigning the same source again does not
        /// raise it. The type is object, so any value is accepted; OnItemsSourceChanged binds a
        /// list, or the list behind a collection view, and binds no rows for anything else.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof (object), typeof (GridControl), new PropertyMetadata(OnItemsSourceChanged));

        /// <summary>
        /// The default is a shared settings object; assigned values are cloned by the coerce
        /// callback.
        /// </summary>
        public static readonly DependencyProperty SettingsDataBindingProperty = DependencyProperty.Register("SettingsDataBinding", typeof(GridControlDataBindingSettings),
                                                                                                            typeof (GridControl), new PropertyMetadata(new GridControlDataBindingSettings(), OnDataSettingsChanged, OnCoerceDataSettings));

        /// <summary>
        /// Assigned once, at construction, since the field is readonly. Every instance callback
        /// below dereferences it, so it must exist before any settings or template property is
        /// changed on the grid.
        /// </summary>
        private readonly GridControl.Impl _impl;

        /// <summary>
        /// new PropertyMetadata() gives no explicit default, so WPF uses the default of bool, which
        /// is false.
        /// </summary>
        private static readonly DependencyPropertyKey RowSelectorVisiblePropertyKey = DependencyProperty.RegisterReadOnly(
            "RowSelectorVisible", typeof (bool), typeof (GridControl), new PropertyMetadata());

        /// <summary>
        /// Internal, so only this assembly can read the flag through this identifier. The value can
        /// be changed only through RowSelectorVisiblePropertyKey.
        /// </summary>
        internal static readonly DependencyProperty RowSelectorVisibleProperty = RowSelectorVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only and without a callback, like RowSelectorVisible. It defaults to false and can
        /// be set only through the private key.
        /// </summary>
        private static readonly DependencyPropertyKey RowSelectorResizablePropertyKey = DependencyProperty.RegisterReadOnly(
            "RowSelectorResizable", typeof (bool), typeof (GridControl), new PropertyMetadata(false));

        internal static readonly DependencyProperty RowSelectorResizableProperty =
            RowSelectorResizablePropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only and without a callback. It defaults to the default selector width of
        /// GridControlRowSelectorSettings until it is set through the key.
        /// </summary>
        private static readonly DependencyPropertyKey RowSelectorWidthPropertyKey = DependencyProperty.RegisterReadOnly(
            "RowSelectorWidth", typeof (double), typeof (GridControl), new PropertyMetadata(GridControlRowSelectorSettings.DefaultWidth));

        /// <summary>
        /// The identifier other types use to read the width. Writes go through
        /// RowSelectorWidthPropertyKey.
        /// </summary>
        internal static readonly DependencyProperty RowSelectorWidthProperty =
            RowSelectorWidthPropertyKey.DependencyProperty;

        /// <summary>
        /// The settings object defaults to a shared instance; the callback runs only when the
        /// reference changes.
        /// </summary>
        public static readonly DependencyProperty SettingsRowSelectorProperty = DependencyProperty.Register("SettingsRowSelector",
            typeof (GridControlRowSelectorSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlRowSelectorSettings(), OnRowSelectorChanged, OnCoerceGridRowSelector));

        /// <summary>
        /// Defaults to a shared instance. Only a change to a different instance runs the callback.
        /// </summary>
        public static readonly DependencyProperty SettingsSelectionProperty = DependencyProperty.Register("SettingsSelection",
            typeof (GridControlSelectionSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlSelectionSettings(), OnChangeSettingsSelectionValue, OnCoerceSelectionSettings));

        /// <summary>
        /// Defaults to a shared instance; assigned values are cloned by the coerce callback.
        /// </summary>
        public static readonly DependencyProperty SettingsBlinkingProperty = DependencyProperty.Register("SettingsBlinking",
            typeof (GridControlBlinkingSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlBlinkingSettings(), OnChangeSettingsBlinkingValue, OnCoerceSettingsBlinkingValue));

        /// <summary>
        /// Read-only and without a callback. It defaults to GridControlDragAndDropSettings.DefaultEnabled
        /// and can be set only through the private key.
        /// </summary>
        private static readonly DependencyPropertyKey DragAndDropEnabledPropertyKey = DependencyProperty.RegisterReadOnly(
            "DragAndDropEnabled", typeof (bool), typeof (GridControl), new PropertyMetadata(GridControlDragAndDropSettings.DefaultEnabled));

        /// <summary>
        /// Read through the DragAndDropEnabled wrapper, whose private setter is the only path that
        /// writes it in this class.
        /// </summary>
        internal static readonly DependencyProperty DragAndDropEnabledProperty = DragAndDropEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to a shared instance; the callback runs only when a different settings instance
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty SettingsDragAndDropProperty = DependencyProperty.Register("SettingsDragAndDrop",
            typeof (GridControlDragAndDropSettings), typeof (GridControl),
            new PropertyMetadata(new GridControlDragAndDropSettings(), OnSettingsDragAndDropValue, OnCoerceSettingsDragAndDropValue));

        /// <summary>
        /// Defaults to a shared instance; the callback runs only when a different settings instance
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty SettingsDefaultsProperty = DependencyProperty.Register("SettingsDefaults",
            typeof (GridControlDefaults), typeof (GridControl),
            new PropertyMetadata(new GridControlDefaults(), OnChangeSettingsDefaultsValue, OnCoerceSettingsDefaultsValue));

        #endregion

        #region Template properties

        /// <summary>
        /// The metadata carries only a change callback, so the default is null. The first
        /// assignment of a non-null template is a change and runs the callback.
        /// </summary>
        public static readonly DependencyProperty TemplateExpansionButtonExpandProperty = DependencyProperty.Register(
            "TemplateExpansionButtonExpand", typeof (ControlTemplate), typeof (GridControl),
            new PropertyMetadata(OnChangeTemplateExpansionButtonExpandValue));

        public static readonly DependencyProperty TemplateExpansionButtonCollapseProperty = DependencyProperty.Register(
            "TemplateExpansionButtonCollapse", typeof (ControlTemplate), typeof (GridControl),
            new PropertyMetadata(OnChangeTemplateExpansionButtonCollapseValue));

        /// <summary>
        /// DataTemplate rather than ControlTemplate, like the cell, group row and column templates
        /// below. Only the two expansion button templates are ControlTemplates.
        /// </summary>
        public static readonly DependencyProperty TemplateRowSelectorProperty = DependencyProperty.Register("TemplateRowSelector",
            typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(OnChangeTemplateRowSelectorValue));

        public static readonly DependencyProperty TemplateCellProperty = DependencyProperty.Register("TemplateCell",
            typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(OnChangeTemplateCellValue));

        /// <summary>
        /// Both the identifier and its wrapper are internal, so only code in this assembly can
        /// reach the property through them.
        /// </summary>
        internal static readonly DependencyProperty TemplateEditingCellProperty = DependencyProperty.Register("TemplateEditingCell",
            typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(OnChangeTemplateEditingCellValue));

        public static readonly DependencyProperty TemplateGroupRowProperty = DependencyProperty.Register("TemplateGroupRow",
            typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(OnChangeTemplateGroupRowValue));

        /// <summary>
        /// Its callback invalidates the headers, while every other template callback in this file
        /// invalidates the rows.
        /// </summary>
        public static readonly DependencyProperty TemplateColumnProperty = DependencyProperty.Register("TemplateColumn",
            typeof (DataTemplate), typeof (GridControl), new PropertyMetadata(OnChangeTemplateColumnValue));

        #endregion

        #region Behavior and template property wrappers

        /// <summary>
        /// The selection highlight depends on these settings, so a new settings object, or a
        /// change in the current one, redraws the rows.
        /// </summary>
        private static void OnChangeSettingsSelectionValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback is registered only for SettingsSelectionProperty
            // on GridControl.
            var grid = (GridControl) d;
            // OldValue and NewValue are the coerced values actually stored, so the old and new
            // objects here are the clones kept by the grid, not the objects callers assigned.
            var old = (GridControlSelectionSettings) e.OldValue;
            var value = (GridControlSelectionSettings) e.NewValue;
            // Detaching from the old object first means a later change to it no longer redraws
            // this grid, and the old object no longer holds a reference to the grid through its
            // event.
            if (old != null)
                old.PropertyChanged -= grid.OnSelectionSettingsChanged;
            // When the new value is null, the old object is still detached, but the rows are not
            // invalidated.
            if (value != null)
            {
                // The handler is an instance method, so the settings object keeps this grid
                // reachable for as long as it holds the subscription.
                value.PropertyChanged += grid.OnSelectionSettingsChanged;
                // Redraws once for the new object itself, so the new settings take effect without
                // waiting for a property change on them.
                grid._impl.InvalidateRows();
            }
        }

        /// <summary>
        /// Any property change on the subscribed settings, whatever its name, leads to a row
        /// invalidation.
        /// </summary>
        private void OnSelectionSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            _impl.InvalidateRows();
        }

        /// <summary>
        /// DesignerSerializationVisibility.Content makes a designer serialize the properties of the
        /// settings object, not the object reference.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
        public GridControlBlinkingSettings SettingsBlinking
        {
            // Returns the grid's clone. Changing a property on the returned object reaches the
            // grid through its PropertyChanged subscription, but changing the object originally
            // assigned does not.
            get { return (GridControlBlinkingSettings) GetValue(SettingsBlinkingProperty); }
            set { SetValue(SettingsBlinkingProperty, value); }
        }

        /// <summary>
        /// Each grid stores its own clone, like the other settings objects.
        /// </summary>
        private static object OnCoerceSettingsBlinkingValue(DependencyObject d, object baseValue)
        {
            // The cast holds for any value that passed the property's type check, which requires
            // GridControlBlinkingSettings or null.
            var value = (GridControlBlinkingSettings) baseValue;
            // The coerced result is what gets stored. Assigning one settings object to two grids
            // therefore gives each grid its own clone, and later edits to the shared original
            // reach neither grid.
            return value.Clone();
        }

        /// <summary>
        /// Blinking settings are read when a blink starts; the rows are redrawn so cells that
        /// still blink pick up the new settings.
        /// </summary>
        private static void OnChangeSettingsBlinkingValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unlike the selection and defaults callbacks, this one does not subscribe to
            // PropertyChanged. A change inside the blinking settings object does not invalidate
            // the rows; only replacing the object does.
            var grid = (GridControl) d;
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Internal wrapper over the read-only property. Reading works anywhere in the assembly,
        /// while writing is limited to this class.
        /// </summary>
        internal bool DragAndDropEnabled
        {
            get { return (bool) GetValue(DragAndDropEnabledProperty); }
            // Setting through the key raises the usual dependency property change, so bindings on
            // DragAndDropEnabled see the new flag.
            private set { SetValue(DragAndDropEnabledPropertyKey, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
        public GridControlDragAndDropSettings SettingsDragAndDrop
        {
            // Returns the clone stored by the coerce callback, which is also the object the grid
            // listens to.
            get { return (GridControlDragAndDropSettings) GetValue(SettingsDragAndDropProperty); }
            set { SetValue(SettingsDragAndDropProperty, value); }
        }

        private static object OnCoerceSettingsDragAndDropValue(DependencyObject d, object baseValue)
        {
            var value = (GridControlDragAndDropSettings) baseValue;
            // The grid keeps only the clone, so the flag never follows edits made to the object
            // that was assigned.
            return value.Clone();
        }

        /// <summary>
        /// The read-only DragAndDropEnabled flag follows the Enabled value of the settings object.
        /// </summary>
        private static void OnSettingsDragAndDropValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The same detach-then-attach order as the selection settings, but here the new
            // object's Enabled value is copied instead of redrawing.
            var grid = (GridControl) d;
            var old = (GridControlDragAndDropSettings) e.OldValue;
            var value = (GridControlDragAndDropSettings) e.NewValue;
            // Detaching keeps the old object's Enabled changes from overwriting the flag after it
            // has been replaced.
            if (old != null)
                old.PropertyChanged -= grid.OnDragAndDropSettingsChanged;
            if (value != null)
            {
                // Subscribing before copying Enabled means a change raised by the new object after
                // this point reaches OnDragAndDropSettingsChanged.
                value.PropertyChanged += grid.OnDragAndDropSettingsChanged;
                // Copies the current value right away. Example: assigning settings with Enabled
                // false sets DragAndDropEnabled to false at once, without any property change on
                // the settings. When the new value is null, the flag keeps its last value.
                grid.DragAndDropEnabled = value.Enabled;
            }
        }

        private void OnDragAndDropSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is the object subscribed in the callback above, which is always a
            // GridControlDragAndDropSettings.
            var x = (GridControlDragAndDropSettings) sender;
            // A reference comparison, because PropertyChangedEventArgs does not overload ==. Only
            // a change raised with the shared GridControlDragAndDropSettings.EnabledEventArgs
            // instance updates the flag. A change raised with a new
            // PropertyChangedEventArgs("Enabled") would leave DragAndDropEnabled stale.
            if (e == GridControlDragAndDropSettings.EnabledEventArgs)
                DragAndDropEnabled = x.Enabled;
        }

        /// <summary>
        /// Content serialization, like the other settings objects, so a designer writes out the
        /// defaults' individual values.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
        public GridControlDefaults SettingsDefaults
        {
            get { return (GridControlDefaults) GetValue(SettingsDefaultsProperty); }
            set { SetValue(SettingsDefaultsProperty, value); }
        }

        /// <summary>
        /// Stores a clone, so two grids given the same defaults object each listen to their own
        /// copy.
        /// </summary>
        private static object OnCoerceSettingsDefaultsValue(DependencyObject d, object baseValue)
        {
            var value = (GridControlDefaults) baseValue;
            return value.Clone();
        }

        /// <summary>
        /// Column widths are checked against the defaults when they are set; the headers are
        /// redrawn when the defaults change.
        /// </summary>
        private static void OnChangeSettingsDefaultsValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same subscription swap as the selection settings, but with a header redraw instead
            // of a row redraw.
            var grid = (GridControl) d;
            var old = (GridControlDefaults) e.OldValue;
            var value = (GridControlDefaults) e.NewValue;
            // Without this detach, editing a replaced defaults object would still redraw this
            // grid's headers.
            if (old != null)
                old.PropertyChanged -= grid.OnDefaultsChanged;
            if (value != null)
            {
                value.PropertyChanged += grid.OnDefaultsChanged;
                // Redraws the headers only when there is a new object. Assigning null detaches the
                // old object and redraws nothing.
                grid._impl.InvalidateHeaders();
            }
        }

        private void OnDefaultsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the defaults, whatever its name, invalidates only the
            // headers, not the rows.
            _impl.InvalidateHeaders();
        }

        /// <summary>
        /// Template of the expansion button of a collapsed row; null draws the built-in button.
        /// </summary>
        [Category("GridControl templates")]
        public ControlTemplate TemplateExpansionButtonExpand
        {
            get { return (ControlTemplate) GetValue(TemplateExpansionButtonExpandProperty); }
            set { SetValue(TemplateExpansionButtonExpandProperty, value); }
        }

        /// <summary>
        /// Runs only when the template reference changes, so setting the same ControlTemplate again
        /// raises no notice.
        /// </summary>
        private static void OnChangeTemplateExpansionButtonExpandValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            // The collapse template callback below raises this same notice, so listeners cannot
            // tell from the notice which of the two button templates changed.
            grid._impl.Templates.RaiseRowExpanderStyleChanged(grid);
            // The notice comes before the invalidation, so listeners have seen the new template by
            // the time the rows are redrawn.
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Template of the expansion button of an expanded row; null draws the built-in button.
        /// </summary>
        [Category("GridControl templates")]
        public ControlTemplate TemplateExpansionButtonCollapse
        {
            get { return (ControlTemplate) GetValue(TemplateExpansionButtonCollapseProperty); }
            set { SetValue(TemplateExpansionButtonCollapseProperty, value); }
        }

        /// <summary>
        /// Same two steps as the expand template: a notice on _impl.Templates, then a row
        /// invalidation.
        /// </summary>
        private static void OnChangeTemplateExpansionButtonCollapseValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseRowExpanderStyleChanged(grid);
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Template of the row selectors; its data context is the row.
        /// </summary>
        [Category("GridControl templates")]
        public DataTemplate TemplateRowSelector
        {
            get { return (DataTemplate) GetValue(TemplateRowSelectorProperty); }
            set { SetValue(TemplateRowSelectorProperty, value); }
        }

        /// <summary>
        /// Raises the row selector notice and then redraws the rows. The order matches the other
        /// template callbacks.
        /// </summary>
        private static void OnChangeTemplateRowSelectorValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseRowSelectorTemplateChanged(grid);
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Template of the cells whose column has no template of its own; its data context is the
        /// cell.
        /// </summary>
        [Category("GridControl templates")]
        public DataTemplate TemplateCell
        {
            get { return (DataTemplate) GetValue(TemplateCellProperty); }
            set { SetValue(TemplateCellProperty, value); }
        }

        /// <summary>
        /// A change to the grid-wide cell template is announced first and then the rows are
        /// invalidated, whatever the columns define for themselves.
        /// </summary>
        private static void OnChangeTemplateCellValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseCellTemplateChanged(grid);
            grid._impl.InvalidateRows();
        }

        internal DataTemplate TemplateEditingCell
        {
            get { return (DataTemplate) GetValue(TemplateEditingCellProperty); }
            set { SetValue(TemplateEditingCellProperty, value); }
        }

        /// <summary>
        /// Uses its own notice on _impl.Templates, separate from the one for the display cell
        /// template.
        /// </summary>
        private static void OnChangeTemplateEditingCellValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseCellEditingTemplateChanged(grid);
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Template of the group rows; its data context is the group row.
        /// </summary>
        [Category("GridControl templates")]
        public DataTemplate TemplateGroupRow
        {
            get { return (DataTemplate) GetValue(TemplateGroupRowProperty); }
            set { SetValue(TemplateGroupRowProperty, value); }
        }

        /// <summary>
        /// Group rows listen to Internal.Templates, so they swap their template at once.
        /// </summary>
        private static void OnChangeTemplateGroupRowValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Notice first, then the row invalidation, like the other row templates.
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseGroupRowTemplateChanged(grid);
            grid._impl.InvalidateRows();
        }

        /// <summary>
        /// Template of the column headers whose column has no template of its own; its data
        /// context is the column.
        /// </summary>
        [Category("GridControl templates")]
        public DataTemplate TemplateColumn
        {
            get { return (DataTemplate) GetValue(TemplateColumnProperty); }
            set { SetValue(TemplateColumnProperty, value); }
        }

        /// <summary>
        /// The only template callback that calls InvalidateHeaders. Column headers do not depend on
        /// the row templates.
        /// </summary>
        private static void OnChangeTemplateColumnValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl) d;
            grid._impl.Templates.RaiseTemplateColumnChanged(grid);
            grid._impl.InvalidateHeaders();
        }

        #endregion

        #region Events

        /// <summary>
        /// Each handler field is null until a handler is stored in it. Invoking a null delegate
        /// throws NullReferenceException, so any raise through these fields needs a null check or a
        /// null-conditional call.
        /// </summary>
        private EventHandler<GridControlRowEventArgs> _rowHeightChangedHandler;

        private EventHandler<GridControlRowEventArgs> _rowVisibilityChangedHandler;

        private EventHandler<GridControlRowEventArgs> _rowExpansionChangedHandler;

        /// <summary>
        /// The expansion Changing field uses its own argument type,
        /// GridControlRowExpansionEventArgs, while the Changed field uses the plain row arguments.
        /// </summary>
        private EventHandler<GridControlRowExpansionEventArgs> _rowExpansionChangingHandler;

        private EventHandler<GridControlExpansionButtonStateEventArgs> _expansionButtonStateHandler;

        /// <summary>
        /// Selection also comes as a Changing and Changed pair, with
        /// GridControlRowSelectionEventArgs for the Changing side.
        /// </summary>
        private EventHandler<GridControlRowSelectionEventArgs> _rowSelectionChangingHandler;

        private EventHandler<GridControlRowEventArgs> _rowSelectionChangedHandler;

        /// <summary>
        /// Background and foreground share GridControlRowBrushEventArgs, one field for each.
        /// </summary>
        private EventHandler<GridControlRowBrushEventArgs> _rowBackgroundHandler;

        private EventHandler<GridControlRowBrushEventArgs> _rowForegroundHandler;

        /// <summary>
        /// Adding has its own argument type; Added, Removing, Removed and Updating all use
        /// GridControlRowEventArgs.
        /// </summary>
        private EventHandler<GridControlRowAddingEventArgs> _rowAddingHandler;

        private EventHandler<GridControlRowEventArgs> _rowAddedHandler;

        private EventHandler<GridControlRowEventArgs> _rowRemovingHandler;

        private EventHandler<GridControlRowEventArgs> _rowRemovedHandler;

        private EventHandler<GridControlRowEventArgs> _rowUpdatingHandler;

        /// <summary>
        /// Only the Updated side of the update pair uses GridControlRowUpdateEventArgs.
        /// </summary>
        private EventHandler<GridControlRowUpdateEventArgs> _rowUpdatedHandler;

        private EventHandler<GridControlFocusedRowEventArgs> _dataSourceMoveFocusedRowHandler;

        private EventHandler<GridControlCellEventArgs> _cellChangedHandler;

        private EventHandler<GridControlCellEventArgs> _cellDataSizeChangingHandler;

        private EventHandler<GridControlCellEventArgs> _cellDataSizeChangedHandler;

        /// <summary>
        /// Stored with the same GridControlCellEventArgs type as the cell change and data size
        /// fields.
        /// </summary>
        private EventHandler<GridControlCellEventArgs> _getFilterCellExpressionHandler;

        /// <summary>
        /// The header mouse and drag fields all share GridControlHeaderEventArgs.
        /// </summary>
        private EventHandler<GridControlHeaderEventArgs> _headerMouseLeftButtonDownHandler;

        private EventHandler<GridControlHeaderEventArgs> _headerMouseLeftButtonUpHandler;

        private EventHandler<GridControlHeaderEventArgs> _headerMouseEnterHandler;

        private EventHandler<GridControlHeaderEventArgs> _headerMouseLeaveHandler;

        private EventHandler<GridControlHeaderEventArgs> _headerStartDragHandler;

        private EventHandler<GridControlHeaderEventArgs> _headerEndDragHandler;

        /// <summary>
        /// The column fields share GridControlColumnEventArgs, including the width Changing and
        /// Changed pair.
        /// </summary>
        private EventHandler<GridControlColumnEventArgs> _columnInitHandler;

        private EventHandler<GridControlColumnEventArgs> _columnMovingHandler;

        private EventHandler<GridControlColumnEventArgs> _columnClickHandler;

        private EventHandler<GridControlColumnEventArgs> _columnFilterButtonClickHandler;

        private EventHandler<GridControlColumnEventArgs> _columnWidthChangingHandler;

        private EventHandler<GridControlColumnEventArgs> _columnWidthChangedHandler;

        private EventHandler<GridControlColumnEventArgs> _columnSortHandler;

        /// <summary>
        /// A plain EventHandler, so handlers receive EventArgs with no grid-specific data.
        /// </summary>
        private EventHandler _scrollThumbTrackChangedHandler;

        /// <summary>
        /// Validation and value change of editable cells share GridControlEditableCellEventArgs.
        /// </summary>
        private EventHandler<GridControlEditableCellEventArgs> _cellValidatingHandler;

        private EventHandler<GridControlEditableCellEventArgs> _cellValueChangedHandler;

        #endregion

        #region Licensing

        /// <summary>
        /// Internal and not readonly, so any code in this assembly can read or replace it. It is
        /// null until assigned.
        /// </summary>
        internal License _license;

        #endregion

        #region Items panel wrappers

        /// <summary>
        /// Readonly, so it can only be assigned in a field initializer or constructor, and the grid
        /// keeps one ScrollViewer for its whole lifetime.
        /// </summary>
        private readonly ScrollViewer _scrollViewer;

        private readonly GridScrollControl _gridScrollControl;

        /// <summary>
        /// Adding a visual to a VisualCollection makes the owning visual its parent. Layout and
        /// rendering reach these children only through that parent's VisualChildrenCount and
        /// GetVisualChild.
        /// </summary>
        private readonly VisualCollection _visualChildren;

        /// <summary>
        /// Readonly, so the same ColumnControl instance is reused for every drag rather than
        /// created each time.
        /// </summary>
        private readonly ColumnControl _draggingColumn;

        #endregion

        #region Drag support

        /// <summary>
        /// Readonly, so it can be set only during construction. If the constructor does not set it,
        /// it stays false.
        /// </summary>
        private readonly bool _initialized;

        #endregion
    }
}
