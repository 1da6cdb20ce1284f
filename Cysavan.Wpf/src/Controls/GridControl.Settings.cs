/*
 * Exposes the grid's settings objects (focus, navigation, data binding, row selector, selection)
 * as dependency properties and routes keyboard input. Each assigned settings object goes through a
 * coerce callback that stores the result of Clone(). A changed callback then moves the
 * PropertyChanged subscription from the old instance to the new one and pushes every value into
 * _impl or into read-only dependency properties. Later single-property changes are forwarded one
 * by one. Key handling works in two modes: while a cell is being edited, Escape, Return and Tab
 * cancel, commit or advance the edit; otherwise navigation keys drive _impl.InternalNavigation and
 * update the selection.
 */
namespace Cysavan.Wpf.Controls {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Animation;
	using Data;
	using Utils;
	using Internal;

	public partial class GridControl : Control {
		#region Methods
		#region Control

		/// <summary>
		/// Arranges through the base class inside a MeasureLayoutChecher.ArrangeOverride scope,
		/// which the using block disposes on every exit path, and reports the whole arrangeBounds
		/// as the size used rather than the value base returned.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeBounds) {
			using(new MeasureLayoutChecher.ArrangeOverride()) {
				Size ret = base.ArrangeOverride(arrangeBounds);
				// When _measureNeverInvoked is set, the scroll viewer is arranged directly over
				// the full bounds, starting at the origin.
				if(_measureNeverInvoked) {
					_measureNeverInvoked = true;
					_scrollViewer.Arrange(new Rect(0, 0, arrangeBounds.Width, arrangeBounds.Height));
				}
				return arrangeBounds;
			}
		}

		/// <summary>
		/// Hidden from the property grid and from designer serialization; get and set go straight
		/// to _impl, and FilterRefresh asks _impl to apply the filter again.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFilter Filter {
			get { return _impl.Filter; }
			set { _impl.Filter = value; }
		}

		public void FilterRefresh() {
			_impl.FilterRefresh();
		}

		public void Invalidate() {
			_impl.InvalidateRows();
		}
		#endregion
		#region Focus
		/// <summary>
		/// The coerce callback stores what Clone() returns, so the grid subscribes to that instance
		/// and not to the object the caller assigned.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
		public GridControlFocusSettings SettingsFocus {
			get { return (GridControlFocusSettings)GetValue(SettingsFocusProperty); }
			set { SetValue(SettingsFocusProperty, value); }
		}

		private static object OnCoerceFocusSettings(DependencyObject d, object basevalue) {
			var value = (GridControlFocusSettings)basevalue;
			return value.Clone();
		}

		/// <summary>
		/// Unsubscribes the old settings before subscribing the new ones, so only the current
		/// instance drives the grid. Mode and Enabled are pushed right away, because values already
		/// set on the new object raise no change event.
		/// </summary>
		private static void OnFocusSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var grid = (GridControl)d;
			var old = (GridControlFocusSettings)e.OldValue;
			var val = (GridControlFocusSettings)e.NewValue;
			if (old != null)
				old.PropertyChanged -= grid.OnFocusSettingsChanged;
			if (val != null) {
				val.PropertyChanged += grid.OnFocusSettingsChanged;
				grid._impl.SetFocusMode(val.Mode);
				grid._impl.SetFocusEnabled(val.Enabled);
			}
		}

		/// <summary>
		/// The == checks compare event-args references, since PropertyChangedEventArgs has no
		/// equality operator. The settings object must therefore raise the shared static instances,
		/// and a freshly built PropertyChangedEventArgs is ignored.
		/// </summary>
		private void OnFocusSettingsChanged(object sender, PropertyChangedEventArgs e) {
			var x = (GridControlFocusSettings)sender;
			if (e == GridControlFocusSettings.ModeEventArgs) {
				_impl.SetFocusMode(x.Mode);
			}
			if (e == GridControlFocusSettings.EnabledEventArgs) {
				_impl.SetFocusEnabled(x.Enabled);
			}
		}
		#endregion

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Row FocusedRow {
			// Maps the focus index held by ScrollableContext onto Rows. A negative index or one
			// past the end yields null. Examples: -1 gives null; 5 with Rows.Count 5 also gives
			// null.
			get {
				var n = _impl.ScrollableContext.FocusedRow;
				var m = n;
				if (m >= 0) {
					if (m < Rows.Count) {
						return Rows[m];
					}
				}
				return null;
			}
			set {
				// Null clears focus by writing index -1. A row is focused by setting its own
				// Focused flag, so the row carries out the focus change.
				if (value == null) {
					_impl.ScrollableContext.FocusedRow = -1;
				} else {
					value.Focused = true;
				}
			}
		}

		#region Sorting
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICustomSort CustomSort {
			get { return _impl.CustomSort; }
			set { _impl.CustomSort = value; }
		}
		#endregion

		/// <summary>
		/// Read-only: the sorting settings object belongs to _impl and goes through no clone or
		/// subscription step here.
		/// </summary>
		public GridControlSortingSettings SettingsSorting {
			get { return _impl.ControlSortingSettings; }
		}

		#region Navigation
		[Browsable(false)]
		public GridControlNavigation Navigation {
			get { return _impl.Navigation; }
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e) {
			bool shift = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;
			bool ctrl = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
			// While editing, the base handler runs first so the editor can claim the key. Only
			// keys still unhandled after that are treated as grid commands.
			if (_impl.EditingCell != null) {
				base.OnPreviewKeyDown(e);
				var eCell = _impl.EditingCell;

				if (!e.Handled) {
					switch (e.Key) {
						// Escape cancels the cell edit, cancels any pending add-new row, closes
						// the filter through MouseManager, and marks the key handled.
						case Key.Escape:
							CancelEdit();
							_impl.CancelAddNew();
							_impl.MouseManager.CloseFilter();
							e.Handled = true;
							return;
						case Key.Return:
						case Key.Tab: {
							// Return always moves forward. Tab moves backward when Shift or Ctrl
							// is held, otherwise forward. Example: Shift+Tab picks
							// PrevEditableCell.
							var next = Equals(e.Key, Key.Return) ? eCell.NextEditableCell : shift || ctrl ? eCell.PrevEditableCell : eCell.NextEditableCell;
							// If another editable cell exists, the current edit is committed
							// before focus and selection move to that cell's row, and then editing
							// starts again in the new cell.
							if (next != null) {
								CommitEdit();
								_impl.UpdateFocusAndSelection(next.Row);
								next.Focused = true;
								BeginEdit();
								return;
							} else if (!eCell._row._node.IsAddDataRow) {
								if ((!shift && !ctrl) || !Equals(e.Key, Key.Tab)) {
									var isLast = eCell.Row.VisibleIndex == (Rows.Count - 2 /*add data row*/);
									CommitEdit();
									_impl.EndAddNew();
									if(isLast)
										_impl.BegiAddNew();
								}
							} else {
								// The row being edited is the add-data row itself. Commit, end
								// add-new and begin another, so pressing Return repeatedly keeps
								// appending rows.
								if ((!shift && !ctrl) || !Equals(e.Key, Key.Tab)) {
									CommitEdit();
									_impl.EndAddNew();
									_impl.BegiAddNew();
								}
							}
							// If one of the calls above left a cell in edit, focus and selection
							// follow that cell's row.
							if (_impl.EditingCell != null) {
								_impl.UpdateFocusAndSelection(_impl.EditingCell.Row);
							}
							break;
						}
					}
				}
			} else {
				if (!e.Handled) {
					switch (e.Key) {
						// For each movement key: without Ctrl, the focused row before and after
						// the move goes to UpdateSelection, with the Shift flag deciding whether
						// to extend. With Ctrl, only focus moves and the selection stays as it
						// was. The same pattern repeats for Up, PageDown, PageUp, Home, End, Right
						// and Left.
						case Key.Down:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.Down();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.Down();
							}
							e.Handled = true;
							break;
						case Key.Up:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.Up();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.Up();
							}
							e.Handled = true;
							break;
						case Key.Next:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.PageDown();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.PageDown();
							}
							e.Handled = true;
							break;
						case Key.Prior:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.PageUp();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.PageUp();
							}
							e.Handled = true;
							break;
						case Key.Home:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.Home();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.Home();
							}
							e.Handled = true;
							break;
						case Key.End:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.End();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.End();
							}
							e.Handled = true;
							break;
						case Key.Right:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.Right();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.Right();
							}
							e.Handled = true;
							break;
						case Key.Left:
							if (!ctrl) {
								var last = FocusedRow;
								_impl.InternalNavigation.Left();
								_impl.UpdateSelection(last, FocusedRow, shift);
							} else {
								_impl.InternalNavigation.Left();
							}
							e.Handled = true;
							break;
						// Outside edit mode, Return is handed to InternalNavigation.Enter.
						case Key.Return:
							_impl.InternalNavigation.Enter();
							e.Handled = true;
							break;
						case Key.Escape:
							// Focus is cleared only when _impl does not support a current row.
							// Selection, any mouse operation in progress and an open filter are
							// always reset.
							if (!_impl.SupportCurrent)
								FocusedRow = null;
							Selection.Clear();
							_impl.MouseManager.Cancel();
							_impl.MouseManager.CloseFilter();
							e.Handled = true;
							break;
						// Space pages down and Shift+Space pages up. The selection then moves to
						// the new row with extend fixed to false, so Shift here means direction,
						// not range.
						case Key.Space: {
							if (shift) {
								var last = FocusedRow;
								_impl.InternalNavigation.PageUp();
								_impl.UpdateSelection(last, FocusedRow, false);
							} else {
								var last = FocusedRow;
								_impl.InternalNavigation.PageDown();
								_impl.UpdateSelection(last, FocusedRow, false);
							}
							e.Handled = true;
							break;
						}
						case Key.A:
							// Selects every row in Rows only if selection and multiple selection
							// are both enabled. The A key is marked handled in all cases, so it
							// never reaches the base handler.
							if (ctrl && SettingsSelection.Enabled && SettingsSelection.MultipleEnabled) {
								foreach (var row in Rows) {
									row.Selected = true;
								}
							}
							e.Handled = true;
							break;
						case Key.Delete:
							// Takes a snapshot of Selection, so that removing rows does not change
							// the sequence being walked, and removes from the end back. The
							// visible index of the first selected row is kept to place focus
							// afterwards.
							if (_impl.InternalNavigation.RemoveSelectionOnDelete) {
								var sels = new List<Row>(Selection);
								var visIndex = sels.Count > 0 ? sels[0].VisibleIndex : -1;
								for (var i = sels.Count - 1; i >= 0; i--) {
									sels[i].Remove();
								}
								// Clamps the kept index to the new last row. Example: 6 rows,
								// sels[0] at index 4, two rows removed: 4 rows remain, so index 4
								// becomes 3. If every row is gone, the index is -1 and nothing
								// gets focus.
								visIndex = visIndex < Rows.Count ? visIndex : Rows.Count - 1;
								if (visIndex >= 0) {
									var row = Rows[visIndex];
									if (row != null) {
										row.Focused = true;
										row.Selected = true;
										row.EnsureVisible();
									}
								}
							}
							e.Handled = true;
							break;
					}
				}
				// Keys the grid did not claim fall through to the base control.
				if (!e.Handled) {
					base.OnPreviewKeyDown(e);
				}
			}
		}
		#endregion
		#region Navigation settings
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
		public GridControlNavigationSettings SettingsNavigation {
			get { return (GridControlNavigationSettings)GetValue(SettingsNavigationProperty); }
			set { SetValue(SettingsNavigationProperty, value); }
		}

		/// <summary>
		/// Same clone-on-coerce pattern as focus settings.
		/// </summary>
		private static object OnCoerceNavigation(DependencyObject d, object basevalue) {
			var value = (GridControlNavigationSettings)basevalue;
			return value.Clone();
		}

		/// <summary>
		/// Copies all seven navigation flags into InternalNavigation at once, because the new
		/// instance raises no events for values it already holds.
		/// </summary>
		private static void OnNavigationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var g = (GridControl)d;
			var old = (GridControlNavigationSettings)e.OldValue;
			var value = (GridControlNavigationSettings)e.NewValue;
			if (old != null) {
				old.PropertyChanged -= g.OnNavigationChanged;
			}
			if (value != null) {
				value.PropertyChanged += g.OnNavigationChanged;
				g._impl.InternalNavigation.ExpandOnKeyRight = value.ExpandOnKeyRight;
				g._impl.InternalNavigation.CollapseOnKeyLeft = value.CollapseOnKeyLeft;
				g._impl.InternalNavigation.KeepLevelOnKeyUpDown = value.KeepLevelOnKeyUpDown;
				g._impl.InternalNavigation.JumpToFirstChildOnKeyLeft = value.JumpToFirstChildOnKeyLeft;
				g._impl.InternalNavigation.JumpToLastChildOnKeyRight = value.JumpToLastChildOnKeyRight;
				g._impl.InternalNavigation.MouseWheelBehavior = value.MouseWheelBehavior;
				g._impl.InternalNavigation.RemoveSelectionOnDelete = value.RemoveSelectionOnDelete;
			}
		}

		/// <summary>
		/// Forwards one flag per event; matching is by reference against the static event-args
		/// instances, as with the focus settings.
		/// </summary>
		private void OnNavigationChanged(object sender, PropertyChangedEventArgs e) {
			var x = (GridControlNavigationSettings)sender;
			if (e == GridControlNavigationSettings.ExpandOnKeyRightEventArgs) {
				_impl.InternalNavigation.ExpandOnKeyRight = x.ExpandOnKeyRight;
			}
			if (e == GridControlNavigationSettings.CollapseOnKeyLeftEventArgs) {
				_impl.InternalNavigation.CollapseOnKeyLeft = x.CollapseOnKeyLeft;
			}
			if (e == GridControlNavigationSettings.KeepLevelOnKeyUpDownEventArgs) {
				_impl.InternalNavigation.KeepLevelOnKeyUpDown = x.KeepLevelOnKeyUpDown;
			}
			if (e == GridControlNavigationSettings.JumpToFirstChildOnKeyLeftEventArgs) {
				_impl.InternalNavigation.JumpToFirstChildOnKeyLeft = x.JumpToFirstChildOnKeyLeft;
			}
			if (e == GridControlNavigationSettings.JumpToLastChildOnKeyRightEventArgs) {
				_impl.InternalNavigation.JumpToLastChildOnKeyRight = x.JumpToLastChildOnKeyRight;
			}
			if (e == GridControlNavigationSettings.MouseWheelBehaviorEventArgs) {
				_impl.InternalNavigation.MouseWheelBehavior = x.MouseWheelBehavior;
			}
			if (e == GridControlNavigationSettings.RemoveSelectionOnDeleteEventArgs) {
				_impl.InternalNavigation.RemoveSelectionOnDelete = x.RemoveSelectionOnDelete;
			}
		}
		#endregion
		#region DataBinding
		/// <summary>
		/// These four flags mirror GridControlDataBindingSettings into read-only dependency
		/// properties. Private setters write through the property keys, so only this class can
		/// change them.
		/// </summary>
		internal bool DataSettingsAllowEdit {
			get { return (bool)GetValue(DataSettingsAllowEditProperty); }
			private set { SetValue(DataSettingsAllowEditPropertyKey, value); }
		}

		internal bool DataSettingsAllowNew {
			get { return (bool)GetValue(DataSettingsAllowNewProperty); }
			private set { SetValue(DataSettingsAllowNewPropertyKey, value); }
		}

		internal bool DataSettingsAllowRemove {
			get { return (bool)GetValue(DataSettingsAllowRemoveProperty); }
			private set { SetValue(DataSettingsAllowRemovePropertyKey, value); }
		}

		internal bool DataSettingsDeclarativeHierarchy {
			get { return (bool)GetValue(DataSettingsDeclarativeHierarchyProperty); }
			private set { SetValue(DataSettingsDeclarativeHierarchyPropertyKey, value); }
		}

		[Category("Common")]
		public object ItemsSource {
			get { return GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// The new source is handed to _impl together with the current DataMember and the
		/// design-mode flag.
		/// </summary>
		private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var grid = (GridControl)d;
			grid._impl.SetDataSource(e.NewValue, grid._impl.DataMember, Impl.IsInDesignMode);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
		public GridControlDataBindingSettings SettingsDataBinding {
			get { return (GridControlDataBindingSettings)GetValue(SettingsDataBindingProperty); }
			set { SetValue(SettingsDataBindingProperty, value); }
		}

		/// <summary>
		/// Same clone-on-coerce pattern as focus settings.
		/// </summary>
		private static object OnCoerceDataSettings(DependencyObject d, object basevalue) {
			var value = (GridControlDataBindingSettings)basevalue;
			return value.Clone();
		}

		private static void OnDataSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var g = (GridControl)d;
			var old = (GridControlDataBindingSettings)e.OldValue;
			var value = (GridControlDataBindingSettings)e.NewValue;
			if (old != null) {
				old.PropertyChanged -= g.OnDataSettingsChanged;
			}
			// All four flags are copied immediately; later changes arrive one at a time through
			// the instance handler below.
			if (value != null) {
				value.PropertyChanged += g.OnDataSettingsChanged;
				g.DataSettingsAllowEdit = value.AllowEdit;
				g.DataSettingsAllowNew = value.AllowNew;
				g.DataSettingsAllowRemove = value.AllowRemove;
				g.DataSettingsDeclarativeHierarchy = value.DeclarativeHierarchy;
			}
		}

		private void OnDataSettingsChanged(object sender, PropertyChangedEventArgs e) {
			var x = (GridControlDataBindingSettings)sender;
			if (e == GridControlDataBindingSettings.AllowEditEventArgs) {
				DataSettingsAllowEdit = x.AllowEdit;
			}
			if (e == GridControlDataBindingSettings.AllowNewEventArgs) {
				DataSettingsAllowNew = x.AllowNew;
			}
			if (e == GridControlDataBindingSettings.AllowRemoveEventArgs) {
				DataSettingsAllowRemove = x.AllowRemove;
			}
			if (e == GridControlDataBindingSettings.DeclarativeHierarchyEventArgs) {
				DataSettingsDeclarativeHierarchy = x.DeclarativeHierarchy;
			}
		}
		#endregion
		#region Rows
		/// <summary>
		/// Gives internal callers direct access to the implementation object that most members of
		/// this class delegate to.
		/// </summary>
		internal GridControl.Impl Internal {
			get { return _impl; }
		}
		#endregion
		#region RowSelectors
		/// <summary>
		/// Read-only mirrors of the row selector settings, written only through the private keys.
		/// </summary>
		internal bool RowSelectorVisible {
			get { return (bool)GetValue(RowSelectorVisibleProperty); }
			private set { SetValue(RowSelectorVisiblePropertyKey, value); }
		}

		internal bool RowSelectorResizable {
			get { return (bool)GetValue(RowSelectorResizableProperty); }
			private set { SetValue(RowSelectorResizablePropertyKey, value); }
		}

		internal double RowSelectorWidth {
			get { return (double)GetValue(RowSelectorWidthProperty); }
			private set { SetValue(RowSelectorWidthPropertyKey, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("GridCotrol settings")]
		public GridControlRowSelectorSettings SettingsRowSelector {
			get { return (GridControlRowSelectorSettings)GetValue(SettingsRowSelectorProperty); }
			set { SetValue(SettingsRowSelectorProperty, value); }
		}

		private static object OnCoerceGridRowSelector(DependencyObject d, object basevalue) {
			var value = (GridControlRowSelectorSettings)basevalue;
			return value.Clone();
		}

		private static void OnRowSelectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var g = (GridControl)d;
			var old = (GridControlRowSelectorSettings)e.OldValue;
			var val = (GridControlRowSelectorSettings)e.NewValue;
			if (old != null) {
				old.PropertyChanged -= g.OnRowSelectorChanged;
			}
			if (val != null) {
				val.PropertyChanged += g.OnRowSelectorChanged;
				g.RowSelectorVisible = val.Visible;
				g.RowSelectorResizable = val.Resizable;
				g.RowSelectorWidth = val.Width;
				// Headers and rows are invalidated only after _initialized is set. Settings
				// assigned before initialization are just stored.
				if (g._initialized) {
					g._impl.InvalidateHeaders();
					g._impl.InvalidateRows();
				}
			}
		}

		/// <summary>
		/// Visible and Width change header layout, so headers are invalidated. Resizable only
		/// updates its flag.
		/// </summary>
		private void OnRowSelectorChanged(object sender, PropertyChangedEventArgs e) {
			var x = (GridControlRowSelectorSettings)sender;
			if (e == GridControlRowSelectorSettings.VisibleEventArgs) {
				RowSelectorVisible = x.Visible;
				_impl.InvalidateHeaders();
			}
			if (e == GridControlRowSelectorSettings.ResizableEventArgs) {
				RowSelectorResizable = x.Resizable;
			}
			if (e == GridControlRowSelectorSettings.WidthEventArgs) {
				RowSelectorWidth = x.Width;
				_impl.InvalidateHeaders();
			}
		}
		#endregion
		#region Design time
		/// <summary>
		/// Only at design time, builds two root rows, each with a binary tree 10 levels deep. Each
		/// root gets 2+4+...+1024 = 2046 descendants, 4094 rows in all. Each accessor receives its
		/// row after Rows.Add returns it.
		/// </summary>
		private void PopulateInDesignMode() {
			if (DesignerProperties.GetIsInDesignMode(this)) {
				var provider0 = new Designer.DesignDataAccessor(this);
				var provider1 = new Designer.DesignDataAccessor(this);
				var row0 = Rows.Add(provider0);
				var row1 = Rows.Add(provider1);
				provider0.Row = row0;
				provider1.Row = row1;
				AddRecurcively(row0, 0);
				AddRecurcively(row1, 0);
				Rows.ExpandAll();
				// Keeps only rows whose Level is at least Headers.Count. The filter is refreshed
				// whenever a header is added or removed, so the visible depth follows the header
				// count.
				Filter = new Filter(row => {
					return row.Level >= Headers.Count;
				});
				HeaderAdded += (b, d) => FilterRefresh();
				HeaderRemoved += (b, d) => FilterRefresh();
			}
		}

		/// <summary>
		/// Recursion stops once i reaches 10. Each call adds two children and recurses into both
		/// with i incremented.
		/// </summary>
		private void AddRecurcively(Row row, int i) {
			if (i < 10) {
				var provider0 = new Designer.DesignDataAccessor(this);
				var provider1 = new Designer.DesignDataAccessor(this);
				var row0 = row.Add(provider0);
				provider0.Row = row0;
				var row1 = row.Add(provider1);
				provider1.Row = row1;
				i++;
				AddRecurcively(row0, i);
				AddRecurcively(row1, i);
			}
		}
		#endregion
		#region Hit test
		[Browsable(false)]
		public GridHitTests HitTests {
			// Builds a new GridHitTests wrapper on every read.
			get { return new GridHitTests(this); }
		}

		public HitTestInfo HitTest(Point pt) {
			return _impl.HitTest(pt);
		}
		#endregion
		#region Selection
		/// <summary>
		/// Coerced through Clone() like the other settings objects.
		/// </summary>
		[Category("GridCotrol settings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridControlSelectionSettings SettingsSelection {
			get { return (GridControlSelectionSettings)GetValue(SettingsSelectionProperty); }
			set { SetValue(SettingsSelectionProperty, value); }
		}

		private static object OnCoerceSelectionSettings(DependencyObject d, object basevalue) {
			var value = (GridControlSelectionSettings)basevalue;
			return value.Clone();
		}
		#endregion
		#endregion
	}
}
