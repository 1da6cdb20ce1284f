#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;

#endregion

namespace Cysavan.Net.Ui {
	#region Grid

	/// <summary>
	/// A powerful data-driver .NET control with ultimate performance.
	/// </summary>
	public partial class Grid : Control, ISupportInitialize {
		#region Impl

		internal sealed partial class Impl : IDisposable {
			#region ImageIndicator

			private sealed class ImageIndicator : TransparentImageHolder {
				private readonly Grid _owner;

				public ImageIndicator(Grid owner) {
					_owner = owner;
					AllowDrop = true;
				}

				public void SetNewImage(Bitmap newImage) {
					Image img = BackgroundImage;
					BackgroundImage = null;

					if (img != null) {
						img.Dispose();
					}

					BackgroundImage = newImage;
				}

				protected override void Dispose(bool disposing) {
					SetNewImage(null);
					base.Dispose(disposing);
				}

				protected override void OnDragEnter(DragEventArgs drgevent) {
					_owner.OnDragEnter(drgevent);
				}

				protected override void OnDragOver(DragEventArgs drgevent) {
					_owner.OnDragOver(drgevent);
				}

				protected override void OnDragLeave(EventArgs e) {
					_owner.OnDragLeave(e);
				}

				protected override void OnDragDrop(DragEventArgs drgevent) {
					_owner.OnDragDrop(drgevent);
				}
			}

			#endregion

			#region NavigationMode

			[Flags]
			internal enum NavigationMode {
				ExpandOnKeyRight = 1,
				CollapseOnKeyLeft = 2,
				KeepLevelOnKeyUpDown = 4,
				JumpToFirstChildOnKeyLeft = 8,
				JumpToLastChildOnKeyRight = 16,
				/// <summary>
				/// ExpandOnKeyRight | CollapseOnKeyLeft | JumpToFirstChildOnKeyLeft | JumpToLastChildOnKeyRight
				/// </summary>
				Default = ExpandOnKeyRight | CollapseOnKeyLeft | JumpToFirstChildOnKeyLeft | JumpToLastChildOnKeyRight
			}

			#endregion

			#region HighlightInfo

			private partial struct HighlightInfo {
				public HighlightInfo(DateTime endTime, TimeSpan interval, Color backColor, Color foreColor) {
					_endTime = endTime;
					_interval = interval;
					_backColor = backColor;
					_foreColor = foreColor;
				}

				public DateTime EndTime {
					get { return _endTime; }
				}

				public TimeSpan Interval {
					get { return _interval; }
				}

				public Color BackColor {
					get { return _backColor; }
				}

				public Color ForeColor {
					get { return _foreColor; }
				}
			}

			#endregion

			#region Delegates

			internal delegate void PaintCellsHandler(PaintRowEventArgs e);

			internal delegate void PaintColumnCaptionsHandler(PaintColumnPanelEventArgs e);

			internal delegate void PaintHeaderHandler(PaintHeaderEventArgs e);

			#endregion
		}

		#endregion

		#region SerializationIndexInfo

		private class SerializationIndexInfo {
			private readonly Header _header;
			private readonly int _id;

			public SerializationIndexInfo(int id, Header header) {
				_id = id;
				_header = header;
			}

			public int Id {
				get { return _id; }
			}

			public Header Header {
				get { return _header; }
			}
		}

		#endregion

		#region ThemeAppearance

		/// <summary>
		/// Represents default components appearance.
		/// </summary>
		public class ThemeAppearance {
			internal static Image DefaultCurrentRowImage = Resources.bullet_triangle_blue;
			internal static Image DefaultCurrentRowImageRtl = Resources.bullet_triangle_blue2;
			internal static Image DefaultAddRowImage = Resources.icon_add;
			private readonly ProxyAppearance _columnNormal;
			private readonly ProxyAppearance _columnPressed;
			private readonly ProxyAppearance _columnHover;
			private readonly ProxyAppearance _groupPanel;
			private readonly ProxyAppearance _rowSelectorNormal;
			private readonly ProxyAppearance _rowSelectorPressed;
			private readonly ProxyAppearance _rowSelectorHover;
			private readonly ProxyAppearance _evenRow;
			private readonly ProxyAppearance _oddRow;
			private readonly ProxyAppearance _groupRow;
			private Color _selectionColor;
			private Color _focusedRowColor;
			private Color _backColor;
			private Image _currentRowImage;
			private Image _addRowImage;
			private Color _addRowColor;
			private Color _editorHotFrameColor;
			private Color _lassoSelectionColor;
			private ProxyAppearance _editor;
			private readonly ProxyAppearance.CallBack _callback;

			/// <summary>
			/// Initiates a new instance of the ThemeAppearance class.
			/// </summary>
			public ThemeAppearance() {
				_columnNormal = new ProxyAppearance(new Appearance(), null);
				_columnPressed = new ProxyAppearance(new Appearance(), null);
				_columnHover = new ProxyAppearance(new Appearance(), null);

				_rowSelectorNormal = new ProxyAppearance(new Appearance(), null);
				_rowSelectorPressed = new ProxyAppearance(new Appearance(), null);
				_rowSelectorHover = new ProxyAppearance(new Appearance(), null);

				_groupPanel = new ProxyAppearance(new Appearance(), null);
				_evenRow = new ProxyAppearance(new Appearance(), null);
				_oddRow = new ProxyAppearance(new Appearance(), null);
				_groupRow = new ProxyAppearance(new Appearance(), null);
				_selectionColor = Preferences.Grid.SelectionColor;
				_focusedRowColor = Preferences.Grid.FocusColor;
				_backColor = Preferences.Grid.BackColor;
				_currentRowImage = DefaultCurrentRowImage;
				_addRowImage = DefaultAddRowImage;
				_addRowColor = Preferences.Grid.AddingDataRowColor;
				_editorHotFrameColor = Color.Blue;
				_lassoSelectionColor = Color.FromArgb(60, Color.Red);
				_editor = new ProxyAppearance(new Appearance(), null);
			}

			/// <summary>
			/// Copy constructor.
			/// </summary>
			/// <param name="appearance"></param>
			public ThemeAppearance(ThemeAppearance appearance) {
				_columnNormal = new ProxyAppearance(new Appearance(appearance.ColumnNormal), null);
				_columnPressed = new ProxyAppearance(new Appearance(appearance.ColumnPressed), null);
				_columnHover = new ProxyAppearance(new Appearance(appearance.ColumnHover), null);
				_rowSelectorNormal = new ProxyAppearance(new Appearance(appearance.RowSelectorNormal), null);
				_rowSelectorPressed = new ProxyAppearance(new Appearance(appearance.RowSelectorPressed), null);
				_rowSelectorHover = new ProxyAppearance(new Appearance(appearance.RowSelectorHover), null);
				_groupPanel = new ProxyAppearance(new Appearance(appearance.GroupPanel), null);
				_evenRow = new ProxyAppearance(new Appearance(appearance.EvenRow), null);
				_oddRow = new ProxyAppearance(new Appearance(appearance.OddRow), null);
				_groupRow = new ProxyAppearance(new Appearance(appearance.GroupRow), null);
				_selectionColor = appearance.SelectionColor;
				_focusedRowColor = appearance.FocusedRowColor;
				_backColor = appearance.BackColor;
				_currentRowImage = appearance.CurrentRowImage;
				_addRowImage = appearance.AddRowImage;
				_addRowColor = appearance.AddRowColor;
				_editorHotFrameColor = appearance.EditorHotFrameColor;
				_lassoSelectionColor = appearance.LassoSelectionColor;
				_editor = appearance._editor != null ? new ProxyAppearance(new Appearance(appearance._editor), null) : null;
			}

			/// <summary>
			/// Initiates a new instance of the ThemeAppearance class.
			/// </summary>
			/// <param name="columnNormal">Column caption appearance.</param>
			/// <param name="columnHover">Appearance of the column caption when covered by mouse cursor.</param>
			/// <param name="columnPressed">Appearance of the pressed column caption.</param>
			/// <param name="groupPanel">Group-by-panel panel appearance.</param>
			/// <param name="rowSelectorNormal">Row selector appearance.</param>
			/// <param name="rowSelectorHover">Appearance of the row selector when covered by mouse cursor.</param>
			/// <param name="rowSelectorPressed">Appearance of the pressed row selector.</param>
			/// <param name="evenRow">Even unselected row appearance.</param>
			/// <param name="oddRow">Odd unselected row appearance.</param>
			/// <param name="groupRow">Item appearance.</param>
			/// <param name="selectionColor">Selected row color.</param>
			/// <param name="focusedRowColor">Color of the focused unselected row.</param>
			/// <param name="backColor">Grid's background color.</param>
			/// <param name="currentRowImage">Current row image.</param>
			/// <param name="addRowImage">Add row image.</param>
			/// <param name="addRowColor">Add row back color.</param>
			/// <param name="editorHotFrameColor">Active editor frame color.</param>
			/// <param name="lassoSelectionColor">Lasso selection color.</param>
			/// <param name="editor">The appearance of currently active editor.</param>
			internal ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed, Appearance groupPanel, Appearance rowSelectorNormal, Appearance rowSelectorHover, Appearance rowSelectorPressed, Appearance evenRow, Appearance oddRow, Appearance groupRow, Color selectionColor, Color focusedRowColor, Color backColor, Image currentRowImage, Image addRowImage, Color addRowColor, Color editorHotFrameColor, Color lassoSelectionColor, Appearance editor)
				: this(columnNormal, columnHover, columnPressed, groupPanel, rowSelectorNormal, rowSelectorHover, rowSelectorPressed, evenRow, oddRow, groupRow, selectionColor, focusedRowColor, backColor, currentRowImage, addRowImage, addRowColor, editorHotFrameColor, lassoSelectionColor, editor, null) {}

			/// <summary>
			/// Initiates a new instance of the ThemeAppearance class.
			/// </summary>
			/// <param name="columnNormal">Column caption appearance.</param>
			/// <param name="columnHover">Appearance of the column caption when covered by mouse cursor.</param>
			/// <param name="columnPressed">Appearance of the pressed column caption.</param>
			/// <param name="groupPanel">Group-by-panel panel appearance.</param>
			/// <param name="rowSelectorNormal">Row selector appearance.</param>
			/// <param name="rowSelectorHover">Appearance of the row selector when covered by mouse cursor.</param>
			/// <param name="rowSelectorPressed">Appearance of the pressed row selector.</param>
			/// <param name="evenRow">Even unselected row appearance.</param>
			/// <param name="oddRow">Odd unselected row appearance.</param>
			/// <param name="groupRow">Item appearance.</param>
			/// <param name="selectionColor">Selected row color.</param>
			/// <param name="focusedRowColor">Color of the focused unselected row.</param>
			/// <param name="backColor">Grid's background color.</param>
			/// <param name="currentRowImage">Current row image.</param>
			/// <param name="addRowImage">Add row image.</param>
			/// <param name="addRowColor">Add row back color.</param>
			/// <param name="editorHotFrameColor">Active editor frame color.</param>
			/// <param name="lassoSelectionColor">Lasso selection color.</param>
			/// <param name="editor">The appearance of currently active editor.</param>
			/// <param name="callback">Notification delegate.</param>
			internal ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed, Appearance groupPanel, Appearance rowSelectorNormal, Appearance rowSelectorHover, Appearance rowSelectorPressed, Appearance evenRow, Appearance oddRow, Appearance groupRow, Color selectionColor, Color focusedRowColor, Color backColor, Image currentRowImage, Image addRowImage, Color addRowColor, Color editorHotFrameColor, Color lassoSelectionColor, Appearance editor, ProxyAppearance.CallBack callback) {
				if (columnPressed == null) {
					throw new ArgumentNullException("columnPressed");
				}

				if (columnHover == null) {
					throw new ArgumentNullException("columnHover");
				}

				if (columnPressed == null) {
					throw new ArgumentNullException("columnPressed");
				}

				if (groupPanel == null) {
					throw new ArgumentNullException("groupPanel");
				}

				if (rowSelectorNormal == null) {
					throw new ArgumentNullException("rowSelectorNormal");
				}

				if (rowSelectorHover == null) {
					throw new ArgumentNullException("rowSelectorHover");
				}

				if (rowSelectorPressed == null) {
					throw new ArgumentNullException("rowSelectorPressed");
				}

				if (evenRow == null) {
					throw new ArgumentNullException("evenRow");
				}

				if (oddRow == null) {
					throw new ArgumentNullException("oddRow");
				}

				if (groupRow == null) {
					throw new ArgumentNullException("groupRow");
				}

				_columnNormal = new ProxyAppearance(columnNormal, callback);
				_columnHover = new ProxyAppearance(columnHover, callback);
				_columnPressed = new ProxyAppearance(columnPressed, callback);
				_groupPanel = new ProxyAppearance(groupPanel, callback);
				_rowSelectorNormal = new ProxyAppearance(rowSelectorNormal, callback);
				_rowSelectorHover = new ProxyAppearance(rowSelectorHover, callback);
				_rowSelectorPressed = new ProxyAppearance(rowSelectorPressed, callback);
				_evenRow = new ProxyAppearance(evenRow, callback);
				_oddRow = new ProxyAppearance(oddRow, callback);
				_groupRow = new ProxyAppearance(groupRow, callback);
				_selectionColor = selectionColor;
				_focusedRowColor = focusedRowColor;
				_callback = callback;
				_backColor = backColor;
				_currentRowImage = currentRowImage;
				_addRowImage = addRowImage;
				_addRowColor = addRowColor;
				_editorHotFrameColor = editorHotFrameColor;
				_lassoSelectionColor = lassoSelectionColor;
				_editor = editor != null ? new ProxyAppearance(editor, callback) : null;
			}

			/// <summary>
			/// Gets/sets column normal appearance.
			/// </summary>
			public Appearance ColumnNormal {
				get { return _columnNormal; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_columnNormal.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets column pressed appearance.
			/// </summary>
			public Appearance ColumnPressed {
				get { return _columnPressed; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_columnPressed.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets column hover appearance.
			/// </summary>
			public Appearance ColumnHover {
				get { return _columnHover; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_columnHover.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets group-by-panel normal appearance.
			/// </summary>
			public Appearance GroupPanel {
				get { return _groupPanel; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_groupPanel.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets row selector normal appearance.
			/// </summary>
			public Appearance RowSelectorNormal {
				get { return _rowSelectorNormal; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_rowSelectorNormal.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets row selector hover appearance.
			/// </summary>
			public Appearance RowSelectorHover {
				get { return _rowSelectorHover; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_rowSelectorHover.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets row selector pressed appearance.
			/// </summary>
			public Appearance RowSelectorPressed {
				get { return _rowSelectorPressed; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_rowSelectorPressed.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets even rows appearance.
			/// </summary>
			public Appearance EvenRow {
				get { return _evenRow; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_evenRow.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets odd rows appearance.
			/// </summary>
			public Appearance OddRow {
				get { return _oddRow; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_oddRow.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets item appearance.
			/// </summary>
			public Appearance GroupRow {
				get { return _groupRow; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					_groupRow.Update(value);
				}
			}

			/// <summary>
			/// Gets/sets selected row color.
			/// </summary>
			public Color SelectionColor {
				get { return _selectionColor; }
				set {
					if (!Equals(_selectionColor, value)) {
						_selectionColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets focused unselected row color.
			/// </summary>
			public Color FocusedRowColor {
				get { return _focusedRowColor; }
				set {
					if (!Equals(_focusedRowColor, value)) {
						_focusedRowColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets Grid's background color.
			/// </summary>
			public Color BackColor {
				get { return _backColor; }
				set {
					if (!Equals(_backColor, value)) {
						_backColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets add-row marker color.
			/// </summary>
			public Color AddRowColor {
				get { return _addRowColor; }
				set {
					if (!Equals(_addRowColor, value)) {
						_addRowColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets active editor frame color.
			/// </summary>
			public Color EditorHotFrameColor {
				get { return _editorHotFrameColor; }
				set {
					if (!Equals(_editorHotFrameColor, value)) {
						_editorHotFrameColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets lasso selection color.
			/// </summary>
			public Color LassoSelectionColor {
				get { return _lassoSelectionColor; }
				set {
					if (!Equals(_lassoSelectionColor, value)) {
						_lassoSelectionColor = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets active row indicator image.
			/// </summary>
			public Image CurrentRowImage {
				get { return _currentRowImage; }
				set {
					if (!Equals(_currentRowImage, value)) {
						_currentRowImage = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets/sets changing row indicator image.
			/// </summary>
			public Image AddRowImage {
				get { return _addRowImage; }
				set {
					if (!Equals(_addRowImage, value)) {
						_addRowImage = value;
						if (_callback != null) {
							_callback();
						}
					}
				}
			}

			/// <summary>
			/// Gets or sets an appearance of the editor.
			/// </summary>
			public Appearance Editor {
				get { return _editor; }
				set {
					if (value == null) {
						throw new ArgumentNullException();
					}
					if (_editor == null) {
						_editor = new ProxyAppearance(new Appearance(), null);
					}
					_editor.Update(value);
				}
			}

			/// <summary>
			/// See <see cref="object.Equals" />.
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public override bool Equals(object obj) {
				var d = obj as ThemeAppearance;
				return d != null && Equals(d.ColumnNormal, ColumnNormal) && Equals(d.ColumnPressed, ColumnPressed) && Equals(d.ColumnHover, ColumnHover) && Equals(d.GroupPanel, GroupPanel) && Equals(d.RowSelectorNormal, RowSelectorNormal) && Equals(d.RowSelectorHover, RowSelectorHover) && Equals(d.RowSelectorPressed, RowSelectorPressed) && Equals(d.EvenRow, EvenRow) && Equals(d.OddRow, OddRow) && Equals(d.GroupRow, GroupRow) && Equals(d.SelectionColor, SelectionColor) && Equals(d.FocusedRowColor, FocusedRowColor) && Equals(d.BackColor, BackColor) && Equals(d.CurrentRowImage, CurrentRowImage) && Equals(d.AddRowImage, AddRowImage) && Equals(d.EditorHotFrameColor, EditorHotFrameColor) && Equals(d.LassoSelectionColor, LassoSelectionColor) && Equals(d.Editor, Editor);
			}

			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <returns></returns>
			public override int GetHashCode() {
				unchecked {
					return ((_columnNormal != null ? _columnNormal.GetHashCode() : 0)*397) ^ (_columnPressed != null ? _columnPressed.GetHashCode() : 0);
				}
			}

			/// <summary>
			/// Checks is <see cref="ColumnNormal"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeColumnNormal() {
				return _columnNormal.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="ColumnPressed"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeColumnPressed() {
				return _columnPressed.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="ColumnHover"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeColumnHover() {
				return _columnHover.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="GroupPanel"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeGroupPanel() {
				return _groupPanel.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="RowSelectorNormal"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeRowSelectorNormal() {
				return _rowSelectorNormal.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="RowSelectorHover"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeRowSelectorHover() {
				return _rowSelectorHover.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="RowSelectorPressed"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeRowSelectorPressed() {
				return _rowSelectorPressed.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="EvenRow"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeEvenRow() {
				return _evenRow.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="OddRow"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeOddRow() {
				return _oddRow.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="GroupRow"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeGroupRow() {
				return _groupRow.SetterCalled;
			}

			/// <summary>
			/// Checks is <see cref="SelectionColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeSelectionColor() {
				return !Equals(SelectionColor, Preferences.Grid.SelectionColor);
			}

			/// <summary>
			/// Checks is <see cref="FocusedRowColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeFocusedRowColor() {
				return !Equals(FocusedRowColor, Preferences.Grid.FocusColor);
			}

			/// <summary>
			/// Checks is <see cref="BackColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeBackColor() {
				return !Equals(BackColor, Preferences.Grid.BackColor);
			}

			/// <summary>
			/// Checks is <see cref="CurrentRowImage"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeCurrentRowImage() {
				return !Equals(CurrentRowImage, DefaultCurrentRowImage);
			}

			/// <summary>
			/// Checks is <see cref="AddRowImage"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeAddRowImage() {
				return !Equals(AddRowImage, DefaultAddRowImage);
			}

			/// <summary>
			/// Checks is <see cref="AddRowColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeAddRowColor() {
				return !Equals(AddRowColor, Preferences.Grid.AddingDataRowColor);
			}

			/// <summary>
			/// Checks is <see cref="EditorHotFrameColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeEditorHotFrameColor() {
				return !Equals(EditorHotFrameColor, Color.Blue);
			}

			/// <summary>
			/// Checks is <see cref="LassoSelectionColor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeLassoSelectionColor() {
				return !Equals(LassoSelectionColor, Color.FromArgb(60, Color.Red));
			}

			/// <summary>
			/// Checks is <see cref="Editor"/> value was changed explicitly.
			/// </summary>
			private bool ShouldSerializeEditor() {
				return _editor != null && _editor.SetterCalled;
			}
		}

		#endregion
	}

	#endregion
}
