/*
 * Keyboard, mouse-wheel, disposal and designer-serialization members of the grid control, plus the
 * nested GridAppearance settings class. IsInputKey claims the navigation keys so that OnKeyDown
 * receives them. OnKeyDown then maps each key to a Navigation call and, unless Control is held,
 * passes the focused row from before and after the move to _impl.UpdateSelection. OnMouseWheel
 * either moves focus with Control held or scrolls by the system wheel-line setting. The settings
 * objects are lazily created and stored on _impl, and their ShouldSerialize methods compare them
 * with hard-coded or preference defaults so the designer writes only changed settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
	public partial class Grid : Control, ISupportInitialize
	{
		/// <summary>
		/// Returning true for these keys makes Windows Forms deliver them to OnKeyDown instead of
		/// treating them as dialog keys (arrows, Enter, Escape, paging) that the form would
		/// consume; every other key falls through to the base rule.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Prior:
				case Keys.Next:
				case Keys.Home:
				case Keys.Down:
				case Keys.Up:
				case Keys.Right:
				case Keys.Left:
				case Keys.Enter:
				case Keys.Prior | Keys.Shift:
				case Keys.Down | Keys.Shift:
				case Keys.Next | Keys.Shift:
				case Keys.Left | Keys.Shift:
				case Keys.Space:
				case Keys.End:
				case Keys.End | Keys.Shift:
				case Keys.Home | Keys.Shift:
				case Keys.Right | Keys.Shift:
				case Keys.Up | Keys.Shift:
				case Keys.Escape:
				case Keys.A:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// The wheel does nothing but the base call when Navigation.MouseWheelBehaviour is None,
		/// and the base handler runs in every case.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			MouseWheelBehaviour mouseWheelBehaviour = Navigation.MouseWheelBehaviour;
			if (!object.Equals((object)MouseWheelBehaviour.None, (object)mouseWheelBehaviour))
			{
				// The 0x8000 bit of GetKeyState is set while the given virtual key is held down;
				// in that case the wheel moves one Navigation step per event, down for negative
				// deltas and up for positive ones, whatever the delta's size.
				if ((SafeNativeMethods.GetKeyState(17) & 0x8000) != 0)
				{
					// Integer division by 120 drops any partial delta, so a delta under 120 in
					// size gives zero lines and no move.
					int scrollLines = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
					if (scrollLines < 0)
					{
						Navigation.Down();
					}
					else if (scrollLines > 0)
					{
						Navigation.Up();
					}
				}
				else
				{
					// Example with the system setting at 3 lines: a delta of 240 gives 6, and a
					// delta of -120 gives -3.
					int scrollLines = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
					if (scrollLines != 0 && Rows.Count > 0)
					{
						Row row = FocusedRow;
						// The start row is the focused row, except in Scroll mode or with no
						// focus. Then a positive count (moving up) starts from the top visible row
						// and a negative one from the bottom fully visible row.
						if (row == null || object.Equals((object)MouseWheelBehaviour.Scroll, (object)mouseWheelBehaviour))
						{
							row = ((scrollLines >= 0) ? Rows.TopVisibleRow : Rows.BottomFullyVisibleRow);
						}
						if (row != null)
						{
							// Subtracting moves toward the top for positive counts: VisibleIndex
							// 10 with 6 lines targets 4, and with -3 targets 13. The next two
							// lines clamp the result to 0..Rows.Count-1, so 13 in a 12-row grid
							// becomes 11.
							int targetIndex = row.VisibleIndex - scrollLines;
							targetIndex = Math.Min(targetIndex, Rows.Count - 1);
							targetIndex = Math.Max(targetIndex, 0);
							Rows[targetIndex].EnsureVisible();
							// Scroll mode only brings the target row into view; the two MoveFocus
							// modes also focus it.
							if (object.Equals((object)MouseWheelBehaviour.MoveFocus, (object)mouseWheelBehaviour) || object.Equals((object)MouseWheelBehaviour.MoveFocusAndSelection, (object)mouseWheelBehaviour))
							{
								Rows[targetIndex].Focused = true;
							}
							if (object.Equals((object)MouseWheelBehaviour.MoveFocusAndSelection, (object)mouseWheelBehaviour))
							{
								GridSelection selection = Selection;
								// The selection is replaced only when it isn't already exactly the
								// target row, which avoids clearing and reselecting the same row
								// on every wheel event.
								if (selection == null || selection.Count != 1 || selection[0].VisibleIndex != targetIndex)
								{
									selection?.Clear();
									Rows[targetIndex].Selected = true;
								}
							}
						}
					}
				}
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// The base call runs first so KeyDown subscribers can set Handled and stop the grid's own
		/// handling.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
			{
				return;
			}
			switch (e.KeyCode)
			{
				case Keys.Down:
				case Keys.Down | Keys.Shift:
					// Without Control, the focused row before the move is kept so UpdateSelection
					// can select the new row, or extend from the old one when Shift is held; with
					// Control only the focus moves and the selection is left alone. The Up, Right,
					// Left, End, Home, PageDown and PageUp cases below follow the same pattern.
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.Down();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.Down();
					return;
				case Keys.Up:
				case Keys.Up | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.Up();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.Up();
					return;
				case Keys.Right:
				case Keys.Right | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.Right();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.Right();
					return;
				case Keys.Left:
				case Keys.Left | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.Left();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.Left();
					return;
				case Keys.End:
				case Keys.End | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.End();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.End();
					return;
				case Keys.Home:
				case Keys.Home | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.Home();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.Home();
					return;
				case Keys.Return:
					Navigation.Enter();
					return;
				// Escape drops the focused row only when _impl.SupportCurrent is false; it always
				// clears the selection and cancels any mouse operation in progress.
				case Keys.Escape:
					if (!_impl.SupportCurrent)
					{
						FocusedRow = null;
					}
					Selection.Clear();
					_impl.MouseManager.Cancel();
					return;
				// Space pages down, or up with Shift, and passes false to UpdateSelection, so the
				// selection is never extended here even though Shift is down.
				case Keys.Space:
					if (e.Shift)
					{
						Row previousRow = FocusedRow;
						Navigation.PageUp();
						_impl.UpdateSelection(previousRow, FocusedRow, false);
						return;
					}
					Row rowBeforePageDown = FocusedRow;
					Navigation.PageDown();
					_impl.UpdateSelection(rowBeforePageDown, FocusedRow, false);
					return;
				case Keys.Next:
				case Keys.Next | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.PageDown();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.PageDown();
					return;
				case Keys.Prior:
				case Keys.Prior | Keys.Shift:
					if (!e.Control)
					{
						Row previousRow = FocusedRow;
						Navigation.PageUp();
						_impl.UpdateSelection(previousRow, FocusedRow, e.Shift);
						return;
					}
					Navigation.PageUp();
					return;
				case Keys.A:
					// Control+A selects every row only when both selection and multiple selection
					// are enabled; otherwise the key is ignored.
					if (e.Control && Selection.Enabled && Selection.MultipleEnabled)
					{
						foreach (Row row in Rows)
						{
							row.Selected = true;
						}
					}
					return;
				case Keys.Delete:
					// Delete removes rows only when RemoveSelectionOnDelete is set.
					if (!Navigation.RemoveSelectionOnDelete)
					{
						return;
					}
					// The selected rows are copied first so that removing rows does not walk the
					// live Selection collection. The visible index of the first selected row is
					// kept as the place to refocus, or -1 when nothing is selected.
					List<Row> list = new List<Row>(Selection);
					int focusIndex = list.Count > 0 ? list[0].VisibleIndex : -1;
					for (int i = list.Count - 1; i >= 0; i--)
					{
						list[i].Remove();
					}
					// The saved index is clamped to the new last row. Example: with 8 rows and
					// rows 6 and 7 selected, 6 rows remain, so index 6 becomes 5. With no
					// selection, or when every row was removed, the index stays negative and
					// nothing is focused.
					focusIndex = ((focusIndex < Rows.Count) ? focusIndex : (Rows.Count - 1));
					if (focusIndex >= 0)
					{
						Row row = Rows[focusIndex];
						if (row != null)
						{
							row.Focused = true;
							row.Selected = true;
							row.EnsureVisible();
						}
					}
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// <see cref="GridThreadsafety" />
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Specifies threadsafety parameters of the grid")]
		[Category("Threadsafety")]
		public GridThreadsafety Threadsafety => new GridThreadsafety(this);

		/// <summary>
		/// Designer convention: Threadsafety is written out only when AsynchronousUpdates is on.
		/// The property returns a new GridThreadsafety wrapper on each access.
		/// </summary>
		private bool ShouldSerializeThreadsafety()
		{
			return Threadsafety.AsynchronousUpdates;
		}

		/// <summary>
		/// Editing is stopped before the tooltips and _impl are disposed, while the objects it
		/// works on are still alive. _impl is disposed last, just before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The tooltip field is set to null after disposal, so a later call to the Tooltips
				// getter builds a new instance.
				_impl.StopEdit();
				if (_impl._tooltips != null)
				{
					_impl._tooltips.Dispose();
					_impl._tooltips = null;
				}
			}
			if (disposing && _license != null)
			{
				_license.Dispose();
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				_impl.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The header context menu is created with the components container as its owner, so the
		/// components.Dispose call in Dispose also disposes it.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			_headerContextMenu = new HeaderContextMenuStrip(components);
			SuspendLayout();
			// 
			// _headerContextMenu
			// 
			_headerContextMenu.Name = "_headerContextMenu";
			_headerContextMenu.Size = new System.Drawing.Size(0, 0);
			ResumeLayout(false);
		}

		/// <summary>
		/// <see cref="GridSelection"/>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Selection settings")]
		[Editor("Cysavan.Net.Design.SelectionEditor,Cysavan.Net.Design,Culture=neutral,Version=2.9.5.10152,PublicKeyToken=4427dced42249680", typeof(UITypeEditor))]
		[Category("Behavior")]
		public GridSelection Selection => _impl._gridSelection;

		/// <summary>
		/// Returns true as soon as any selection setting differs from its default. The defaults are
		/// color ARGB(80, 10, 36, 106), enabled, multiple selection, sorted, lasso enabled and
		/// lasso color Red with alpha 60.
		/// </summary>
		private bool ShouldSerializeSelection()
		{
			if (!object.Equals((object)Color.FromArgb(80, 10, 36, 106), (object)Selection.Color) || !Selection.Enabled || !Selection.MultipleEnabled || !Selection.Sorted || !Selection.LassoSelectionEnabled)
			{
				return true;
			}
			if (!object.Equals((object)Color.FromArgb(60, Color.Red), (object)Selection.LassoSelectionColor))
			{
				return true;
			}
			return false;
		}

		[Category("Appearance")]
		[Description("Cell tooltip settings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridTooltips Tooltips
		{
			get
			{
				// Created on first access and cached on _impl, which owns it afterwards and
				// disposes it with the grid.
				if (_impl._tooltips == null)
				{
					_impl._tooltips = new GridTooltips(this);
				}
				return _impl._tooltips;
			}
		}

		private bool ShouldSerializeTooltips()
		{
			// Any setting that differs from the defaults causes serialization. The defaults are an
			// orange, enabled cell frame, a default message image aligned MiddleRight and enabled,
			// a 10-second duration, enabled balloon tooltips oriented TopRight, and a default
			// tooltip color. The image and color checks are delegated to GridTooltips.
			if (!object.Equals((object)Tooltips.CellFrameColor, (object)Color.Orange) || !Tooltips.CellFrameEnabled || Tooltips.ShouldSerializeCellMessageImage() || !object.Equals((object)ContentAlignment.MiddleRight, (object)Tooltips.CellMessageImageAlignment) || !Tooltips.CellMessageImageEnabled || !object.Equals((object)System.TimeSpan.FromMilliseconds(10000.0), (object)Tooltips.TooltipDuration) || !Tooltips.TooltipEnabled || !Tooltips.IsBalloon || !object.Equals((object)ContentAlignment.TopRight, (object)Tooltips.Orientation) || Tooltips.ShouldSerializeTooltipColor())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// <see cref="GridSort"/>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Sorting settings")]
		[Category("Behavior")]
		public GridSort Sort
		{
			get
			{
				// Lazily created and cached on _impl, like Tooltips, so repeated accesses return
				// the same GridSort.
				if (_impl.gridSort == null)
				{
					_impl.gridSort = new GridSort(this);
				}
				return _impl.gridSort;
			}
		}

		private bool ShouldSerializeSort()
		{
			// Sort is left out only when both Enabled and MultipleEnabled are true; any other
			// combination is written out.
			if (Sort.Enabled && Sort.MultipleEnabled)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Comparison delegate that orders SerializationIndexInfo items by ascending Id; equal Ids
		/// compare as 0, so their relative order is left to the sorting routine.
		/// </summary>
		private static int CompareById(SerializationIndexInfo x, SerializationIndexInfo y)
		{
			if (x.Id < y.Id)
			{
				return -1;
			}
			if (x.Id > y.Id)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Provides appearance settings of the grid
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Specifies navigation settings (KeyUp, KeyDows etc.)")]
		public sealed class GridAppearance
		{
			/// <summary>
			/// The proxies below are readonly and are only ever updated in place, so the property
			/// getters keep returning the same objects. Each proxy is given a callback to _gridImpl
			/// when it is constructed.
			/// </summary>
			private readonly ProxyAppearance _groupRowAppearance;

			private readonly ProxyImageSettings _groupRowImageSettings;

			private readonly ProxyTextSettings _groupRowTextSettings;

			private ContentAlignment _groupRowTextAlignment = ContentAlignment.MiddleLeft;

			private readonly ProxyAppearance _evenAppearance;

			private readonly ProxyAppearance _oddAppearance;

			private readonly ProxyAppearance _groupPanelAppearance;

			private readonly ProxyAppearance _columnPanelAppearance;

			/// <summary>
			/// The line flags and colors, unlike the proxied settings, raise no change notification
			/// when set.
			/// </summary>
			private bool _verticalLines;

			private bool _horizontalLines;

			private Color _verticalLinesColor = Color.LightGray;

			private Color _horizontalLinesColor = Color.LightGray;

			private bool _verticalFullSizeLines;

			private bool _horizontalFullSizeLines = true;

			private readonly Grid.Impl _gridImpl;

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public GridAppearanceSerializationState SerializationState
			{
				// Returns a new snapshot object on each read; the property is hidden from the
				// designer and the property grid.
				get
				{
					return new GridAppearanceSerializationState(this);
				}
				set
				{
					// A null state is ignored. An empty string sets the matching appearance to
					// null, and an empty color string resets it to LightGray, which matches the
					// DefaultValue attributes on the color properties.
					if (value != null)
					{
						// Each appearance string is parsed with the invariant culture, so the
						// stored form doesn't depend on the current culture.
						EvenRows = (string.IsNullOrEmpty(value.EvenRowAppearance) ? null : ((Appearance)new AppearanceConverter().ConvertFromInvariantString(value.EvenRowAppearance)));
						OddRows = (string.IsNullOrEmpty(value.OddRowAppearance) ? null : ((Appearance)new AppearanceConverter().ConvertFromInvariantString(value.OddRowAppearance)));
						GroupRows = (string.IsNullOrEmpty(value.GroupRowAppearance) ? null : ((Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupRowAppearance)));
						GroupPanel = (string.IsNullOrEmpty(value.GroupPanelAppearance) ? null : ((Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupPanelAppearance)));
						ColumnPanel = (string.IsNullOrEmpty(value.ColumnPanelAppearance) ? null : ((Appearance)new AppearanceConverter().ConvertFromInvariantString(value.ColumnPanelAppearance)));
						VerticalLines = value.VerticalLines;
						HorizontalLines = value.HorizontalLines;
						VerticalFullSizeLines = value.VerticalFullSizeLines;
						HorizontalFullSizeLines = value.HorizontalFullSizeLines;
						if (!string.IsNullOrEmpty(value.VerticalLinesColor))
						{
							var colorConverter = TypeDescriptor.GetConverter(typeof(Color));
							VerticalLinesColor = (Color)colorConverter.ConvertFromInvariantString(value.VerticalLinesColor);
						}
						else
						{
							VerticalLinesColor = Color.LightGray;
						}
						if (!string.IsNullOrEmpty(value.HorizontalLinesColor))
						{
							var colorConverter = TypeDescriptor.GetConverter(typeof(Color));
							HorizontalLinesColor = (Color)colorConverter.ConvertFromInvariantString(value.HorizontalLinesColor);
						}
						else
						{
							HorizontalLinesColor = Color.LightGray;
						}
					}
				}
			}

			/// <summary>
			/// Provides access to appearance settings on the even rows
			/// </summary>
			[Description("Appearance of even rows")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance EvenRows
			{
				get
				{
					return _evenAppearance;
				}
				set
				{
					// The value is passed to the existing proxy's Update rather than stored, so
					// the proxy, and through its callback the grid, is told about the change.
					// OddRows, GroupRows, GroupPanel and ColumnPanel work the same way.
					_evenAppearance.Update(value);
				}
			}

			/// <summary>
			/// Provides access to appearance on odd rows.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[Description("Appearance of odd rows")]
			public Appearance OddRows
			{
				get
				{
					return _oddAppearance;
				}
				set
				{
					_oddAppearance.Update(value);
				}
			}

			/// <summary>
			/// Provides access to appearance on the group rows.
			/// </summary>

			[RefreshProperties(RefreshProperties.All)]
			[Description("Appearance of group rows")]
			public Appearance GroupRows
			{
				get
				{
					return _groupRowAppearance;
				}
				set
				{
					_groupRowAppearance.Update(value);
				}
			}

			[Description("Settings for images in the group row")]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[RefreshProperties(RefreshProperties.All)]
			public ImageSettings GroupRowsImageSettings => _groupRowImageSettings;

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[RefreshProperties(RefreshProperties.All)]
			[Description("Settings for text in the group row")]
			public TextSettings GroupRowsTextSettings => _groupRowTextSettings;

			[DefaultValue(ContentAlignment.MiddleLeft)]
			[Description("Alignment of the text in the group row")]
			[RefreshProperties(RefreshProperties.All)]
			public ContentAlignment GroupRowsTextAlignment
			{
				get
				{
					return _groupRowTextAlignment;
				}
				set
				{
					// The change event fires only when the alignment actually changes; the
					// null-conditional call covers an instance whose _gridImpl has not been
					// assigned.
					if (!object.Equals((object)_groupRowTextAlignment, (object)value))
					{
						_groupRowTextAlignment = value;
						_gridImpl?.FireAppearanceChanged();
					}
				}
			}

			/// <summary>
			/// Provides access to appearance on the grid's group panel
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[Description("Appearance of the group panel")]
			public Appearance GroupPanel
			{
				get
				{
					return _groupPanelAppearance;
				}
				set
				{
					_groupPanelAppearance.Update(value);
				}
			}

			/// <summary>
			/// Provides access to appearance on the grid's column panel
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[Description("Appearance of the column panel")]
			public Appearance ColumnPanel
			{
				get
				{
					return _columnPanelAppearance;
				}
				set
				{
					_columnPanelAppearance.Update(value);
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether the grid should display vertical lines between cells.
			/// </summary>
			[DefaultValue(false)]
			[Description("Specifies whether the grid should display vertical lines between cells.")]
			public bool VerticalLines
			{
				get
				{
					return _verticalLines;
				}
				set
				{
					_verticalLines = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether the grid should display horizontal lines between cells.
			/// </summary>
			[Description("Specifies whether the grid should display horizontal lines between cells.")]
			[DefaultValue(false)]
			public bool HorizontalLines
			{
				get
				{
					return _horizontalLines;
				}
				set
				{
					_horizontalLines = value;
				}
			}

			/// <summary>
			/// Gets or sets color of vertical lines between cells.
			/// </summary>
			[Description("Color of vertical lines.")]
			[DefaultValue(typeof(Color), "LightGray")]
			public Color VerticalLinesColor
			{
				get
				{
					return _verticalLinesColor;
				}
				set
				{
					_verticalLinesColor = value;
				}
			}

			/// <summary>
			/// Gets or sets color of horizontal lines between cells.
			/// </summary>
			[DefaultValue(typeof(Color), "LightGray")]
			[Description("Color of horizontal lines.")]
			public Color HorizontalLinesColor
			{
				get
				{
					return _horizontalLinesColor;
				}
				set
				{
					_horizontalLinesColor = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether the grid should display vertical lines between cells if there are no specified rows.
			/// </summary>
			[Description("Specifies whether the grid should display vertical lines between cells if there are no specified rows.")]
			[DefaultValue(false)]
			public bool VerticalFullSizeLines
			{
				get
				{
					return _verticalFullSizeLines;
				}
				set
				{
					_verticalFullSizeLines = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether the grid should display horizontal lines between cells if there are no specified columns.
			/// </summary>
			[DefaultValue(true)]
			[Description("Specifies whether the grid should display horizontal lines between cells if there are no specified columns.")]
			public bool HorizontalFullSizeLines
			{
				get
				{
					return _horizontalFullSizeLines;
				}
				set
				{
					_horizontalFullSizeLines = value;
				}
			}

			internal GridAppearance(Grid.Impl gridImpl)
			{
				// The group-row image settings start with MiddleLeft alignment, which
				// ShouldSerializeGroupRowsImageSettings treats as the default.
				var i = new ImageSettings();
				i.Alignment = ContentAlignment.MiddleLeft;
				// Group-row image and text settings and the even, odd and group-row appearances
				// report changes through FireAppearanceChanged.
				_groupRowImageSettings = new ProxyImageSettings(i, new ProxyImageSettings.CallBack(gridImpl.FireAppearanceChanged));
				_groupRowTextSettings = new ProxyTextSettings(new TextSettings(), new ProxyTextSettings.CallBack(gridImpl.FireAppearanceChanged));
				_groupRowAppearance = new ProxyAppearance((Appearance)new GroupRowAppearanceSelector(gridImpl), new ProxyAppearance.CallBack(gridImpl.FireAppearanceChanged));
				_groupRowAppearance.Update();
				_evenAppearance = new ProxyAppearance((Appearance)new RowAppearanceSelector(gridImpl, true), new ProxyAppearance.CallBack(gridImpl.FireAppearanceChanged));
				_evenAppearance.Update();
				_oddAppearance = new ProxyAppearance((Appearance)new RowAppearanceSelector(gridImpl, false), new ProxyAppearance.CallBack(gridImpl.FireAppearanceChanged));
				_oddAppearance.Update();
				// The group panel and column panel appearances report through
				// FireAppearanceHeaderChanged instead.
				_groupPanelAppearance = new ProxyAppearance((Appearance)new GroupPanelAppearanceSelector(gridImpl), new ProxyAppearance.CallBack(gridImpl.FireAppearanceHeaderChanged));
				_groupPanelAppearance.Update();
				_columnPanelAppearance = new ProxyAppearance((Appearance)new ColumnPanelAppearanceSelector(gridImpl), new ProxyAppearance.CallBack(gridImpl.FireAppearanceHeaderChanged));
				_columnPanelAppearance.Update();
				// _gridImpl is assigned only after all proxies exist, so GroupRowsTextAlignment
				// changes made before this point would skip the notification.
				_gridImpl = gridImpl;
			}

			internal bool ShouldSerializeEvenRows()
			{
				// These ShouldSerialize methods compare each current value with the matching
				// Preferences.Grid default and serialize only when they differ.
				return !object.Equals((object)Preferences.Grid.EvenRowsAppearance, (object)EvenRows);
			}

			internal bool ShouldSerializeOddRows()
			{
				return !object.Equals((object)Preferences.Grid.OddRowsAppearance, (object)OddRows);
			}

			internal bool ShouldSerializeGroupRows()
			{
				return !object.Equals((object)Preferences.Grid.GroupRowAppearance, (object)GroupRows);
			}

			internal bool ShouldSerializeGroupRowsImageSettings()
			{
				// The default is rebuilt each time as new ImageSettings with MiddleLeft alignment,
				// matching what the constructor sets up.
				return !object.Equals((object)new ImageSettings
				{
					Alignment = ContentAlignment.MiddleLeft
				}, (object)GroupRowsImageSettings);
			}

			internal bool ShouldSerializeGroupRowsTextSettings()
			{
				return !object.Equals((object)new TextSettings(), (object)GroupRowsTextSettings);
			}

			internal bool ShouldSerializeColumnPanel()
			{
				return !object.Equals((object)Preferences.Grid.ColumnPanelAppearance, (object)ColumnPanel);
			}

			internal bool ShouldSerializeGroupPanel()
			{
				return !object.Equals((object)Preferences.Grid.GroupPanelAppearance, (object)GroupPanel);
			}

			public override string ToString()
			{
				return BabelEncrypt.DecryptString(" n", 63431);
			}

			public override bool Equals(object obj)
			{
				// Any object that isn't a GridAppearance, including null, is unequal. Otherwise
				// every appearance, group-row setting, line flag and line color must match.
				GridAppearance gridAppearance = obj as GridAppearance;
				if (gridAppearance == null)
				{
					return false;
				}
				return object.Equals(gridAppearance.GroupRows, GroupRows) && object.Equals(gridAppearance.GroupRowsImageSettings, GroupRowsImageSettings) && object.Equals(gridAppearance.GroupRowsTextSettings, GroupRowsTextSettings) && object.Equals(gridAppearance.GroupRowsTextAlignment, GroupRowsTextAlignment) && object.Equals(gridAppearance.EvenRows, EvenRows) && object.Equals(gridAppearance.OddRows, OddRows) && object.Equals(gridAppearance.GroupPanel, GroupPanel) && object.Equals(gridAppearance.ColumnPanel, ColumnPanel) && gridAppearance._verticalLines.Equals(_verticalLines) && gridAppearance._horizontalLines.Equals(_horizontalLines) && gridAppearance._verticalLinesColor.Equals((object)_verticalLinesColor) && gridAppearance._horizontalLinesColor.Equals((object)_horizontalLinesColor) && gridAppearance._verticalFullSizeLines.Equals(_verticalFullSizeLines) && gridAppearance._horizontalFullSizeLines.Equals(_horizontalFullSizeLines);
			}

			public override int GetHashCode()
			{
				// Hash combining: each step multiplies the running value by 397 and XORs in the
				// next field's hash, with 0 for a null proxy. It covers the same fields Equals
				// compares, so equal instances get equal hashes.
				int hashCode = (_groupRowAppearance != null) ? _groupRowAppearance.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ ((_groupRowImageSettings != null) ? _groupRowImageSettings.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ((_groupRowTextSettings != null) ? _groupRowTextSettings.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ _groupRowTextAlignment.GetHashCode();
				hashCode = (hashCode * 397) ^ ((_evenAppearance != null) ? _evenAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ((_oddAppearance != null) ? _oddAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ((_groupPanelAppearance != null) ? _groupPanelAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ((_columnPanelAppearance != null) ? _columnPanelAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ _verticalLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _verticalLinesColor.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalLinesColor.GetHashCode();
				hashCode = (hashCode * 397) ^ _verticalFullSizeLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalFullSizeLines.GetHashCode();
				return hashCode;
			}
		}
	}
}
