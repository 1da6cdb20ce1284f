/*
 * Holds the look of a Grid theme: ten required appearances, each wrapped in a ProxyAppearance,
 * plus colors, images and an optional editor appearance. The internal constructors hand every
 * proxy one shared change callback, and the color and image setters invoke that callback
 * themselves when a value really changes. The appearance setters never swap a proxy out; they pass
 * the new value to Update on the existing one, so the getters keep returning the same objects. The
 * private ShouldSerialize methods follow the designer naming pattern: an appearance is persisted
 * when its proxy reports SetterCalled, and a color or image when it differs from its default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	public partial class Grid : Control, ISupportInitialize
	{
		/// <summary>Represents the Grid control theme settings.</summary>
		/// <remarks>Use the <see cref="Grid.Theme">Theme</see> property to assign a theme to the grid control.</remarks>
		public partial class ThemeAppearance
		{
			/// <summary>Creates a new instance of ThemeAppearance with the specified one.</summary>
			/// <param name="appearance">A source ThemeAppearance to initialize members from.</param>
			public ThemeAppearance(Grid.ThemeAppearance appearance)
			{
				// Each proxy here wraps a new Appearance built from the source's value and gets a
				// null callback, and _callback stays unset, so changes made on this instance
				// notify nobody.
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
				// Color is a struct and is assigned by value; the two images assigned below are
				// the same Image references the source holds.
				_selectionColor = appearance.SelectionColor;
				_focusedRowColor = appearance.FocusedRowColor;
				_backColor = appearance.BackColor;
				_currentRowImage = appearance.CurrentRowImage;
				_addRowImage = appearance.AddRowImage;
				_addRowColor = appearance.AddRowColor;
				_editorHotFrameColor = appearance.EditorHotFrameColor;
				_lassoSelectionColor = appearance.LassoSelectionColor;
				// The private field is read rather than the Editor property, so a source without
				// an editor appearance gives a copy without one, and no empty proxy is created.
				_editor = appearance._editor != null ? new ProxyAppearance(new Appearance(appearance._editor), null) : null;
			}

			/// <summary>
			/// Same as the primary constructor with no change callback: the proxies and the color
			/// and image setters will not report changes.
			/// </summary>
			internal ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed,
				Appearance groupPanel,
				Appearance rowSelectorNormal, Appearance rowSelectorHover, Appearance rowSelectorPressed,
				Appearance evenRow, Appearance oddRow, Appearance groupRow,
				Color selectionColor, Color focusedRowColor, Color backColor,
				Image currentRowImage, Image addRowImage, Color addRowColor,
				Color editorHotFrameColor, Color lassoSelectionColor,
				Appearance editor)
				:
				this(columnNormal, columnHover, columnPressed,
				groupPanel,
				rowSelectorNormal, rowSelectorHover, rowSelectorPressed,
				evenRow, oddRow, groupRow,
				selectionColor, focusedRowColor, backColor,
				currentRowImage, addRowImage, addRowColor,
				editorHotFrameColor, lassoSelectionColor,
				editor, null)
			{
			}

			/// <summary>
			/// Primary constructor: the row and column appearances are required, while editor and
			/// callback may both be null.
			/// </summary>
			internal ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed,
				Appearance groupPanel,
				Appearance rowSelectorNormal, Appearance rowSelectorHover, Appearance rowSelectorPressed,
				Appearance evenRow, Appearance oddRow, Appearance groupRow,
				Color selectionColor, Color focusedRowColor, Color backColor,
				Image currentRowImage, Image addRowImage, Color addRowColor,
				Color editorHotFrameColor, Color lassoSelectionColor,
				Appearance editor,
				ProxyAppearance.AppearanceChangedCallback callback)
			{
				// The required appearances are checked before any field is assigned, so a null
				// argument throws before a proxy is built.
				if (columnPressed == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("3qAxoaakW0PUnC508saCjQ==",166533));
				if (columnHover == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("qpD6utIkNtbSJHUk2bhNCg==",166420));
				if (columnPressed == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("VzDe9p50NZdge3U1c1vmhA==",186435));
				if (groupPanel == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("pOAo/j7D+poP0TyxFGVNOw==",188523));
				if (rowSelectorNormal == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("Ds8YNbai/ORe8KU7sDh1kA==",195854));
				if (rowSelectorHover == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("2eAFT1Qm1ul4xuEaMLy8mw==",191368));
				if (rowSelectorPressed == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("toYLFbDKWAq20Exi2uL3Dw==",200925));
				if (evenRow == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("whyN6NargFO7zWcov3FtHA==",193459));
				if (oddRow == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("XPMECiT8cKBYgfbnuUktnA==",170516));
				if (groupRow == null)
					throw new ArgumentNullException(BabelEncrypt.DecryptString("D6gsxmsqO6f5Suca3ko6VQ==",171661));
				
				// Every proxy gets the same callback, so a change made through any of them reaches
				// the same listener as the color and image setters.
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
				// The editor is wrapped only when one is given; otherwise _editor stays null until
				// the Editor setter is used.
				_editor = editor != null ? new ProxyAppearance(editor, callback) : null;
			}

			/// <summary>
			/// Holds Column Header appearance.
			/// </summary>
			public Appearance ColumnNormal
			{
				get
				{
					return _columnNormal;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					// Update is called on the proxy created in the constructor instead of storing
					// value, so anyone holding the object returned by the getter keeps seeing the
					// current settings.
					_columnNormal.Update(value);
				}
			}

			/// <summary>
			/// Holds Column Header appearance when a user presses left button over header.
			/// </summary>
			public Appearance ColumnPressed
			{
				get
				{
					return _columnPressed;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_columnPressed.Update(value);
				}
			}

			/// <summary>
			/// Holds Column Header appearance when a user moves mouse over.
			/// </summary>
			public Appearance ColumnHover
			{
				get
				{
					return _columnHover;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_columnHover.Update(value);
				}
			}

			/// <summary>
			/// Indicates appearance of Grouping Panel.
			/// </summary>
			public Appearance GroupPanel
			{
				get
				{
					return _groupPanel;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_groupPanel.Update(value);
				}
			}

			/// <summary>
			/// Holds RowSelector appearance.
			/// </summary>
			public Appearance RowSelectorNormal
			{
				get
				{
					return _rowSelectorNormal;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_rowSelectorNormal.Update(value);
				}
			}

			/// <summary>
			/// Holds RowSelector appearance when a user moves mouse over.
			/// </summary>
			public Appearance RowSelectorHover
			{
				get
				{
					return _rowSelectorHover;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_rowSelectorHover.Update(value);
				}
			}

			/// <summary>
			/// Holds RowSelector appearance when a user presses left button over.
			/// </summary>
			public Appearance RowSelectorPressed
			{
				get
				{
					return _rowSelectorPressed;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_rowSelectorPressed.Update(value);
				}
			}

			/// <summary>
			/// Holds Even Row appearance.
			/// </summary>
			public Appearance EvenRow
			{
				get
				{
					return _evenRow;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_evenRow.Update(value);
				}
			}

			/// <summary>
			/// Holds Odd Row appearance.
			/// </summary>
			public Appearance OddRow
			{
				get
				{
					return _oddRow;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_oddRow.Update(value);
				}
			}

			/// <summary>
			/// Holds row appearance of grouping rows.
			/// </summary>
			public Appearance GroupRow
			{
				get
				{
					return _groupRow;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					_groupRow.Update(value);
				}
			}

			/// <summary>
			/// Represents a color that is used to render selected rows.
			/// </summary>
			public Color SelectionColor
			{
				get
				{
					return _selectionColor;
				}
				set
				{
					// Assigning an equal color does nothing; only a real change invokes the
					// callback, and only when one was supplied. The other color setters below
					// follow the same rule.
					if (!value.Equals(_selectionColor))
					{
						_selectionColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Represents a color that is used to render focused row.
			/// </summary>
			public Color FocusedRowColor
			{
				get
				{
					return _focusedRowColor;
				}
				set
				{
					if (!value.Equals(_focusedRowColor))
					{
						_focusedRowColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Represents an color which is used to paint space between rows.
			/// </summary>
			public Color BackColor
			{
				get
				{
					return _backColor;
				}
				set
				{
					if (!value.Equals(_backColor))
					{
						_backColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Represents a color which is used to paint the row for adding data.
			/// </summary>
			public Color AddRowColor
			{
				get
				{
					return _addRowColor;
				}
				set
				{
					if (!value.Equals(_addRowColor))
					{
						_addRowColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Sets or gets color, which is used to paint cell caret.
			/// </summary>
			public Color EditorHotFrameColor
			{
				get
				{
					return _editorHotFrameColor;
				}
				set
				{
					if (!value.Equals(_editorHotFrameColor))
					{
						_editorHotFrameColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Sets or gets color which is used to fill lasso selection rectangle.
			/// </summary>
			public Color LassoSelectionColor
			{
				get
				{
					return _lassoSelectionColor;
				}
				set
				{
					if (!value.Equals(_lassoSelectionColor))
					{
						_lassoSelectionColor = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Represents an image which is painted at the current row header.
			/// </summary>
			public Image CurrentRowImage
			{
				get
				{
					return _currentRowImage;
				}
				set
				{
					// The static Equals handles null on either side, so an image can be set from
					// null or cleared to null without a null reference error.
					if (!Equals(_currentRowImage, value))
					{
						_currentRowImage = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Represents an image which is painted at the header of the row for adding data.
			/// </summary>
			public Image AddRowImage
			{
				get
				{
					return _addRowImage;
				}
				set
				{
					if (!Equals(_addRowImage, value))
					{
						_addRowImage = value;
						if (_callback != null)
							_callback();
					}
				}
			}

			/// <summary>
			/// Gets or sets an appearance all <see cref="Cell">Cells</see>'s editors.
			/// </summary>
			public Appearance Editor
			{
				get
				{
					return _editor;
				}
				set
				{
					if (value == null)
						throw new ArgumentNullException();

					// With no editor appearance yet, a proxy over a new Appearance is created on
					// first set; it is given a null callback, unlike the proxies built in the
					// constructor.
					if (_editor == null)
						_editor = new ProxyAppearance(new Appearance(), null);
					_editor.Update(value);
				}
			}

			/// <summary>
			/// Any object that is not a ThemeAppearance, including null, gives false. The listed
			/// members are compared through static Equals, which boxes the colors and compares them
			/// by value, and the chain stops at the first mismatch.
			/// </summary>
			public override bool Equals(object obj)
			{
				var other = obj as ThemeAppearance;
				if (other == null) return false;
				return
					Equals(other.ColumnNormal, ColumnNormal) &&
						Equals(other.ColumnPressed, ColumnPressed) &&
							Equals(other.ColumnHover, ColumnHover) &&
								Equals(other.GroupPanel, GroupPanel) &&
									Equals(other.RowSelectorNormal, RowSelectorNormal) &&
										Equals(other.RowSelectorHover, RowSelectorHover) &&
											Equals(other.RowSelectorPressed, RowSelectorPressed) &&
												Equals(other.EvenRow, EvenRow) &&
													Equals(other.OddRow, OddRow) &&
														Equals(other.GroupRow, GroupRow) &&
															Equals(other.SelectionColor, SelectionColor) &&
																Equals(other.FocusedRowColor, FocusedRowColor) &&
																	Equals(other.BackColor, BackColor) &&
																		Equals(other.CurrentRowImage, CurrentRowImage) &&
																			Equals(other.AddRowImage, AddRowImage) &&
																				Equals(other.EditorHotFrameColor, EditorHotFrameColor) &&
																					Equals(other.LassoSelectionColor, LassoSelectionColor) &&
																						Equals(other.Editor, Editor);
			}
			public override int GetHashCode()
			{
				// Only the two column proxies feed the hash, and a null one counts as 0. For
				// example, hashes 1 and 2 give (1 * 397) ^ 2 = 399.
				return ((_columnNormal != null ? _columnNormal.GetHashCode() : 0) * 397) ^ (_columnPressed != null ? _columnPressed.GetHashCode() : 0);
			}

			private bool ShouldSerializeColumnNormal()
			{
				// Designer serialization finds these methods by name; an appearance is written out
				// only when its proxy's SetterCalled flag is set.
				return _columnNormal.SetterCalled;
			}

			private bool ShouldSerializeColumnPressed()
			{
				return _columnPressed.SetterCalled;
			}

			private bool ShouldSerializeColumnHover()
			{
				return _columnHover.SetterCalled;
			}

			private bool ShouldSerializeGroupPanel()
			{
				return _groupPanel.SetterCalled;
			}

			private bool ShouldSerializeRowSelectorNormal()
			{
				return _rowSelectorNormal.SetterCalled;
			}

			private bool ShouldSerializeRowSelectorHover()
			{
				return _rowSelectorHover.SetterCalled;
			}

			private bool ShouldSerializeRowSelectorPressed()
			{
				return _rowSelectorPressed.SetterCalled;
			}

			private bool ShouldSerializeEvenRow()
			{
				return _evenRow.SetterCalled;
			}

			private bool ShouldSerializeOddRow()
			{
				return _oddRow.SetterCalled;
			}

			private bool ShouldSerializeGroupRow()
			{
				return _groupRow.SetterCalled;
			}

			private bool ShouldSerializeSelectionColor()
			{
				// The colors are persisted only when they differ from the matching default in
				// Preferences.Grid.
				return !Equals(SelectionColor, Preferences.Grid.SelectionColor);
			}

			private bool ShouldSerializeFocusedRowColor()
			{
				return !Equals(FocusedRowColor, Preferences.Grid.FocusColor);
			}

			private bool ShouldSerializeBackColor()
			{
				return !Equals(BackColor, Preferences.Grid.BackColor);
			}

			private bool ShouldSerializeCurrentRowImage()
			{
				// The images are compared with the shared static defaults declared at the end of
				// the class.
				return !Equals(CurrentRowImage, DefaultCurrentRowImage);
			}

			private bool ShouldSerializeAddRowImage()
			{
				return !Equals(AddRowImage, DefaultAddRowImage);
			}

			private bool ShouldSerializeAddRowColor()
			{
				return !Equals(AddRowColor, Preferences.Grid.AddingDataRowColor);
			}

			private bool ShouldSerializeEditorHotFrameColor()
			{
				// The hot frame default is plain Color.Blue, and the lasso default is Color.Red
				// with its alpha replaced by 60.
				return !Equals(EditorHotFrameColor, Color.Blue);
			}

			private bool ShouldSerializeLassoSelectionColor()
			{
				return !Equals(LassoSelectionColor, Color.FromArgb(60, Color.Red));
			}

			private bool ShouldSerializeEditor()
			{
				// A theme with no editor appearance has nothing to persist for Editor.
				return _editor != null && _editor.SetterCalled;
			}

			/// <summary>
			/// These static images are loaded from the resources once and shared by every theme;
			/// the two image ShouldSerialize methods above compare against these instances.
			/// </summary>
			internal static Image DefaultCurrentRowImage = Resources.bullet_triangle_blue;
			internal static Image DefaultCurrentRowImageRtl = Resources.bullet_triangle_blue2;
			internal static Image DefaultAddRowImage = Resources.icon_add;
		}
	}
}
