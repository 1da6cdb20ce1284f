/*
 * Wires the row-selector, header-selector and expansion-button properties of the grid to change
 * callbacks, routes preview mouse input to the grid's mouse manager and navigator, and exposes
 * row-level events. Most change callbacks call Internal.InvalidateRows so rows redraw, then notify
 * listeners through Internal.Appearances. The mouse overrides keep _impl.IsMouseCaptured in step
 * with real capture by releasing it once buttons are up. Each event keeps its subscribers in a
 * private delegate field. Its protected virtual raiser either just notifies or returns what
 * handlers left in the args, such as a cancel flag, a button state, a selection state or a brush.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls
{
    public partial class GridControl : Control
    {
        /// <summary>
        /// Property-change callback. Rows are invalidated before Appearances raises its
        /// notification with this grid as sender, so listeners run after the rows are marked for
        /// redraw.
        /// </summary>
        static void OnChangeAppearanceRowSelectorBorderValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is the instance whose value changed, and the two calls below use it as a
            // GridControl.
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
            grid.Internal.Appearances.RaiseRowSelectorBorderChanged(grid);
        }

        /// <summary>
        /// Category only groups the property in a designer's property grid. The value lives in a
        /// dependency property, so set, styled and bound values all go through SetValue and its
        /// change callback.
        /// </summary>
        [Category("GridControl appearance")]
        public Brush AppearanceRowSelectorBorder
        {
            get { return (Brush)GetValue(AppearanceRowSelectorBorderProperty); }
            set { SetValue(AppearanceRowSelectorBorderProperty, value); }
        }

        /// <summary>
        /// Follows the same order as the border callback: invalidate rows, then raise the thickness
        /// notification.
        /// </summary>
        static void OnChangeAppearanceRowSelectorBorderThicknessValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
            grid.Internal.Appearances.RaiseRowSelectorBorderThicknessChanged(grid);
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceRowSelectorBorderThickness
        {
            get { return (Thickness)GetValue(AppearanceRowSelectorBorderThicknessProperty); }
            set { SetValue(AppearanceRowSelectorBorderThicknessProperty, value); }
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderSelectorForeground
        {
            get { return (Brush)GetValue(AppearanceHeaderSelectorForegroundProperty); }
            set { SetValue(AppearanceHeaderSelectorForegroundProperty, value); }
        }

        /// <summary>
        /// Invalidates rows and then raises the header selector foreground notification.
        /// </summary>
        static void OnChangeAppearanceHeaderSelectorForegroundValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
            grid.Internal.Appearances.RaiseHeaderSelectorForegroundChanged(grid);
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderSelectorBackground
        {
            get { return (Brush)GetValue(AppearanceHeaderSelectorBackgroundProperty); }
            set { SetValue(AppearanceHeaderSelectorBackgroundProperty, value); }
        }

        /// <summary>
        /// This callback only raises the appearance notification and does not call InvalidateRows.
        /// </summary>
        static void OnChangeAppearanceHeaderSelectorBackgroundValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as GridControl;
            grid.Internal.Appearances.RaiseHeaderSelectorBackgroundChanged(grid);
        }

        [Category("GridControl appearance")]
        public Brush AppearanceHeaderSelectorBorder
        {
            get { return (Brush)GetValue(AppearanceHeaderSelectorBorderProperty); }
            set { SetValue(AppearanceHeaderSelectorBorderProperty, value); }
        }

        /// <summary>
        /// Invalidates rows, then raises the header selector border notification.
        /// </summary>
        static void OnChangeAppearanceHeaderSelectorBorderValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
            grid.Internal.Appearances.RaiseHeaderSelectorBorderChanged(grid);
        }

        [Category("GridControl appearance")]
        public Thickness AppearanceHeaderSelectorBorderThickness
        {
            get { return (Thickness)GetValue(AppearanceHeaderSelectorBorderThicknessProperty); }
            set { SetValue(AppearanceHeaderSelectorBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Invalidates rows, then raises the header selector border thickness notification.
        /// </summary>
        static void OnChangeAppearanceHeaderSelectorBorderThicknessValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
            grid.Internal.Appearances.RaiseHeaderSelectorBorderThicknessChanged(grid);
        }

        // Settings

        static void OnSettingsExpansionButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Toggling the expansion button only invalidates rows and raises no appearance
            // notification.
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
        }

        /// <summary>
        /// DefaultValue(true) tells designers and serializers the default. The dependency
        /// property's real default comes from its registered metadata, not from this attribute.
        /// </summary>
        [Category("GridCotrol settings")]
        [DefaultValue(true)]
        public bool SettingsExpansionButtonEnabled
        {
            get { return (bool)GetValue(SettingsExpansionButtonEnabledProperty); }
            set { SetValue(SettingsExpansionButtonEnabledProperty, value); }
        }

        static void OnSettingsExpansionButtonWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A width change affects row layout, so rows are invalidated. No event is raised.
            var grid = d as GridControl;
            grid.Internal.InvalidateRows();
        }

        [Category("GridCotrol settings")]
        public double SettingsExpansionButtonWidth
        {
            get { return (double)GetValue(SettingsExpansionButtonWidthProperty); }
            set { SetValue(SettingsExpansionButtonWidthProperty, value); }
        }

        #region Event handler helpers

        /// <summary>
        /// The element directly under the mouse is looked up through
        /// VisualTreeHelper&lt;GridControl&gt;.GetParent. When nothing is under the mouse, or the
        /// lookup gives null, the press is ignored.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            var uiElement = Mouse.DirectlyOver as UIElement;
            var grid = uiElement != null ? VisualTreeHelper<GridControl>.GetParent(uiElement) : null;
            if (grid == null) return;
            // Checking Handled lets the base class or earlier handlers keep the mouse manager from
            // seeing the press.
            if (!e.Handled)
                _impl.MouseManager.DoMouseDown(e);
            var editingCell = _impl.EditingCell;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            //// Cancel any mouse move operations while a cell is being edited
            if (_impl.EditingCell != null) return;
            if (!e.Handled)
                _impl.MouseManager.DoMouseMove(e);
            // Capture is dropped only when left, middle and right buttons are all up. A capture
            // started on a press therefore ends on the next move after release.
            if (_impl.IsMouseCaptured && e.LeftButton != MouseButtonState.Pressed &&
                e.MiddleButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
            {
                ReleaseMouseCapture();
                // Clearing the flag right after ReleaseMouseCapture keeps _impl.IsMouseCaptured
                // matching the control's actual capture.
                _impl.IsMouseCaptured = false;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            // The cursor override is cleared on every release, before the grid lookup, so it
            // resets even when the release is not over the grid.
            _impl.MouseManager.OverrideCursor(null);
            var uiElement = Mouse.DirectlyOver as UIElement;
            var grid = uiElement != null ? VisualTreeHelper<GridControl>.GetParent(uiElement) : null;
            if (grid == null) return;
            if (!e.Handled)
                _impl.MouseManager.DoMouseUp(e);
            // Capture is released after the mouse manager has handled the up event, so DoMouseUp
            // still runs while capture is held.
            if (_impl.IsMouseCaptured)
            {
                ReleaseMouseCapture();
                _impl.IsMouseCaptured = false;
            }
        }

        /// <summary>
        /// Unlike down and up, a double click is forwarded without looking up the element under the
        /// mouse.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (!e.Handled)
                _impl.MouseManager.DoMouseDoubleClick(e);
            if (_impl.IsMouseCaptured)
            {
                ReleaseMouseCapture();
                _impl.IsMouseCaptured = false;
            }
        }

        /// <summary>
        /// The navigator takes the wheel as SettingsNavigation.MouseWheelBehavior says; what it
        /// leaves goes on to the scroll viewer.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            // e.Delta is passed as given, for example +120 for one notch up on a standard wheel.
            // Wheel's result becomes Handled.
            if (!e.Handled)
                e.Handled = _impl.InternalNavigation.Wheel(e.Delta);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // While the mouse manager holds capture, the override stays, so a cursor set during a
            // captured operation survives the pointer leaving.
            if (_impl.MouseManager.IsCaptured) return;
            if (_impl.MouseManager.IsCursorOverriden)
                _impl.MouseManager.OverrideCursor(null);
        }

        #endregion

        #region Events

        /// <summary>
        /// Explicit add and remove combine subscribers into the private multicast delegate.
        /// Removing a handler that was never added leaves the delegate unchanged.
        /// </summary>
        public event EventHandler<GridControlRowEventArgs> RowHeightChanged
        {
            add { _rowHeightChangedHandler += value; }
            remove { _rowHeightChangedHandler -= value; }
        }
        /// <summary>
        /// Raised through the _rowHeightChangedHandler backing field; nothing is sent while no handler is attached.
        /// </summary>
        protected virtual void OnRowHeightChanged(Row row)
        {
            // With no subscribers the field is null and no args object is created.
            if (_rowHeightChangedHandler != null)
                _rowHeightChangedHandler(this, new GridControlRowEventArgs(this, row));
        }

        public event EventHandler<GridControlRowEventArgs> RowVisibilityChanged
        {
            add { _rowVisibilityChangedHandler += value; }
            remove { _rowVisibilityChangedHandler -= value; }
        }
        /// <summary>
        /// Raises the event only when a subscriber exists, passing the grid and the row.
        /// </summary>
        protected virtual void OnRowVisibilityChanged(Row row)
        {
            if (_rowVisibilityChangedHandler != null)
                _rowVisibilityChangedHandler(this, new GridControlRowEventArgs(this, row));
        }

        public event EventHandler<GridControlRowEventArgs> RowExpansionChanged
        {
            add { _rowExpansionChangedHandler += value; }
            remove { _rowExpansionChangedHandler -= value; }
        }
        protected virtual void OnRowExpansionChanged(Row row)
        {
            if (_rowExpansionChangedHandler != null)
                _rowExpansionChangedHandler(this, new GridControlRowEventArgs(this, row));
        }

        public event EventHandler<GridControlRowExpansionEventArgs> RowExpansionChanging
        {
            add { _rowExpansionChangingHandler += value; }
            remove { _rowExpansionChangingHandler -= value; }
        }
        /// <summary>
        /// Returns true when the change should be cancelled, and false when nobody is subscribed.
        /// All handlers share one args object, so the Cancel value left by the last handler is
        /// returned.
        /// </summary>
        protected virtual bool OnRowExpansionChanging(Row row, bool newValue)
        {
            if (_rowExpansionChangingHandler == null) return false;
            var args = new GridControlRowExpansionEventArgs(this, row, newValue);
            _rowExpansionChangingHandler(this, args);
            return args.Cancel;
        }

        public event EventHandler<GridControlExpansionButtonStateEventArgs> ExpansionButtonState
        {
            add { _expansionButtonStateHandler += value; }
            remove { _expansionButtonStateHandler -= value; }
        }
        /// <summary>
        /// Returns the state passed in unless a handler changes args.State. For example, a handler
        /// that assigns a different state makes that state the result.
        /// </summary>
        protected virtual ExpansionButtonState OnExpansionButtonState(Row row, ExpansionButtonState state)
        {
            if (_expansionButtonStateHandler != null)
            {
                var args = new GridControlExpansionButtonStateEventArgs(this, row, state);
                _expansionButtonStateHandler(this, args);
                state = args.State;
            }
            return state;
        }

        public event EventHandler<GridControlRowSelectionEventArgs> RowSelectionChanging
        {
            add { _rowSelectionChangingHandler += value; }
            remove { _rowSelectionChangingHandler -= value; }
        }
        /// <summary>
        /// Returns the selection state after handlers have run. If true was requested and a handler
        /// sets NewSelectionState to false, this returns false.
        /// </summary>
        protected virtual bool OnSelectionChanging(Row row, bool newState)
        {
            if (_rowSelectionChangingHandler != null)
            {
                var args = new GridControlRowSelectionEventArgs(this, row, newState);
                _rowSelectionChangingHandler(this, args);
                newState = args.NewSelectionState;
            }
            return newState;
        }

        public event EventHandler<GridControlRowEventArgs> RowSelectionChanged
        {
            add { _rowSelectionChangedHandler += value; }
            remove { _rowSelectionChangedHandler -= value; }
        }
        /// <summary>
        /// Notifies subscribers after a selection change, with the grid as sender.
        /// </summary>
        protected virtual void OnSelectionChanged(Row row)
        {
            if (_rowSelectionChangedHandler != null)
            {
                _rowSelectionChangedHandler(this, new GridControlRowEventArgs(this, row));
            }
        }

        public event EventHandler<GridControlRowBrushEventArgs> RowBackground
        {
            add { _rowBackgroundHandler += value; }
            remove { _rowBackgroundHandler -= value; }
        }
        /// <summary>
        /// With a handler attached, the result is args.Brush as the handlers left it. Otherwise
        /// defaultColor is returned unchanged.
        /// </summary>
        protected virtual Brush OnRowBackground(Row row, bool isAlternating, bool isGroup, Brush defaultColor)
        {
            if (_rowBackgroundHandler != null)
            {
                var args = new GridControlRowBrushEventArgs(this, row, isAlternating, isGroup, defaultColor);
                _rowBackgroundHandler(this, args);
                return args.Brush;
            }
            return defaultColor;
        }

        /// <summary>
        /// Subscribers are stored in _rowForegroundHandler the same way as for the other row
        /// events.
        /// </summary>
        public event EventHandler<GridControlRowBrushEventArgs> RowForeground
        {
            add { _rowForegroundHandler += value; }
            remove { _rowForegroundHandler -= value; }
        }

        #endregion
    }
}
