/*
 * Holds one column's display settings for its caption and its cells, and works out which
 * appearance the caption is finally painted with. Caption changes end in
 * Impl.FireAppearanceChanged, which repaints the caption. Cell changes end in
 * Impl.FireAppearanceCellChanged, which repaints visible cells. These calls come either from the
 * property setters or from the proxy objects, which the constructor hands the matching callback.
 * Initialize points the caption proxy's BaseAppearance at the owning header's ColumnPanel
 * appearance, or at the grid preferences when there is no header. Unset fonts fall back along the
 * same chain. CopyTo and the ShouldSerialize methods let cloning and designer serialization carry
 * over settings that differ from their defaults.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
	public partial class Column
	{
		#region Public Properties
		/// <summary>
		/// Determines the appearance of the column.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public sealed class ColumnAppearance
		{
			#region Private Fields
			/// <summary>
			/// Owning column, used to reach its Impl and Header for font fallbacks, change
			/// notifications and hit-testing.
			/// </summary>
			readonly Column _column;
		    /// <summary>
		    /// Caption appearance proxy. Its SetterCalled flag decides whether CopyTo copies it and
		    /// whether GetFinalCaptionAppearance may swap in the theme renderer's appearance.
		    /// </summary>
		    readonly ProxyAppearance _captionAppearance;
			readonly ProxyTextSettings _captionTextSettings;
			readonly ProxyImageSettings _captionImageSettings;
		    /// <summary>
		    /// Null means no override, so CaptionFont falls back to the header's caption font or,
		    /// without a header, to the preferences.
		    /// </summary>
		    Font _captionFont;

			readonly ProxyImageSettings _cellImageSettings;
		    /// <summary>
		    /// Nullable so that null can mean no cell alignment was chosen.
		    /// ShouldSerializeCellTextAlignment treats null and 0 alike as nothing to save.
		    /// </summary>
		    ContentAlignment? _cellTextAlignment;
		    /// <summary>
		    /// Null means no override, so CellFont falls back to the header's RowFont.
		    /// </summary>
		    Font _cellFont;
			readonly ProxyTextSettings _cellTextSettings;
			/// <summary>
			/// MiddleCenter is the default that ShouldSerializeCaptionTextAlignment skips, so a
			/// column left at this value saves no alignment.
			/// </summary>
			ContentAlignment _captionTextAlignment = ContentAlignment.MiddleCenter;
		    /// <summary>
		    /// Transparent marks both cell colors as unset; ShouldSerializeCellBackColor and
		    /// ShouldSerializeCellForeColor compare against it.
		    /// </summary>
		    Color _cellBackColor = Color.Transparent;
		    Color _cellForeColor = Color.Transparent;
            #endregion

            #region ctor
            /// <summary>
            /// The impl parameter is needed because this runs inside the Impl constructor, before
            /// Column.impl has been assigned, so _column.impl would still be null here. Caption
            /// proxies get FireAppearanceChanged and cell proxies get FireAppearanceCellChanged.
            /// Editing a nested setting therefore repaints the caption or the cells respectively.
            /// </summary>
            internal ColumnAppearance(Column column, Impl impl)
			{
				_column = column;
                _captionAppearance = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, impl.FireAppearanceChanged);
				_captionTextSettings = new ProxyTextSettings(new TextSettings(), impl.FireAppearanceChanged);
				_captionImageSettings = new ProxyImageSettings(new ImageSettings(), impl.FireAppearanceChanged);
				_cellImageSettings = new ProxyImageSettings(new ImageSettings(), impl.FireAppearanceCellChanged);
				_cellTextSettings = new ProxyTextSettings(new TextSettings(), impl.FireAppearanceCellChanged);
			}

			/// <summary>
			/// Called from Impl.Header's setter each time the header changes, including when it is
			/// set to null. The caption base therefore tracks the current header's ColumnPanel
			/// appearance, or the preferences when detached.
			/// </summary>
			internal void Initialize(Header header)
			{
			    if (header != null)
			    {
			        _captionAppearance.BaseAppearance = header.Appearance.ColumnPanel;
			    }
                else
			    {
			        _captionAppearance.BaseAppearance = Preferences.Grid.ColumnPanelAppearance;
			    }
			}
			#endregion
			#region private
			/// <summary>
			/// The caption appearance is copied only if it was set explicitly; otherwise the new
			/// column keeps its own base from Initialize. Every other setting is copied
			/// unconditionally. Fonts, alignments and colors are written straight into the target's
			/// fields, bypassing its setters, so those assignments raise no change notifications.
			/// Font references are shared, not duplicated.
			/// </summary>
			internal void CopyTo(Column newColumn)
			{
                // captionAppearance
                if (_captionAppearance.SetterCalled)
                {
                    newColumn.Appearance._captionAppearance.Update(_captionAppearance);
                }

#pragma warning disable 618
                newColumn.Appearance._captionFont = _captionFont;
                newColumn.Appearance._captionTextSettings.Update(_captionTextSettings);
                newColumn.Appearance._captionImageSettings.Update(_captionImageSettings);
				newColumn.Appearance._captionTextAlignment = _captionTextAlignment;

				newColumn.Appearance._cellImageSettings.Update(_cellImageSettings);
				newColumn.Appearance._cellTextSettings.Update(_cellTextSettings);
				newColumn.Appearance._cellTextAlignment = _cellTextAlignment;
				newColumn.Appearance._cellFont = _cellFont;
				newColumn.Appearance._cellBackColor = _cellBackColor;
				newColumn.Appearance._cellForeColor = _cellForeColor;

#pragma warning restore 618
            }
			#endregion
            #region Public Methods
			/// <summary>
			/// Specifies the appearance settings to be used to display the column in normal state.
			/// </summary>
			[Description("Specifies appearance of the column caption")]
			public Appearance CaptionColor
			{
				get { return _captionAppearance; }
				set
				{
				    // The proxy instance is kept and updated from value rather than replaced, so
				    // it keeps its change callback. Callers holding the getter's result keep
				    // seeing the same object. The settings properties below follow the same
				    // pattern.
				    _captionAppearance.Update(value);
				}
			}

			/// <summary>
			/// Overrides font of the caption or Header.ColumnCaptionFont or <see cref="Preferences.Grid.ColumnCaptionFont"/>.
			/// </summary>
			[Description("Column caption font")]
			public Font CaptionFont
			{
				// Resolution order: the column's own font, then
				// Header.Appearance.ColumnCaptionFont, then Preferences.Grid.ColumnCaptionFont.
				// The preferences are used only when there is no header. For example, with no
				// override and an attached header whose caption font is null, the result is null.
				get {
					Font column = _captionFont;
					if (column == null)
					{
					    if (_column.impl.Header == null)
					    {
					        return Preferences.Grid.ColumnCaptionFont;
					    }
					    column = _column.impl.Header.Appearance.ColumnCaptionFont;
					}
				    return column;
				}
				set
				{
					// Reference comparison: assigning a distinct Font instance with equal
					// properties still counts as a change and repaints the caption.
					if (!ReferenceEquals(_captionFont, value))
					{
						_captionFont = value;
						_column.impl.FireAppearanceChanged();
					}
				}
			}

			/// <summary>
			/// Represents the property that determines how text is drawn in the column caption.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[Description("Column caption text settings")]
			public TextSettings CaptionTextSettings 
			{
				get
				{
					return _captionTextSettings;
				}
				set
				{
					_captionTextSettings.Update(value);
				}
			}

			/// <summary>
			/// Represents the property that determines how image is drawn in the column caption.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[Description("Column caption image settings")]
			public ImageSettings CaptionImageSettings 
			{
				get
				{
					return _captionImageSettings;
				}
				set
				{
					_captionImageSettings.Update(value);
				}
			}

			/// <summary>
			/// Defines the caption text alignment.
			/// </summary>
			[Description("Column caption text alignment")]
			public ContentAlignment CaptionTextAlignment
			{
				get
				{
					return _captionTextAlignment;
				}
				set
				{
					if (!Equals(_captionTextAlignment, value))
					{						
						_captionTextAlignment = value;
						_column.impl.FireAppearanceChanged();
					}
				}
			}

			/// <summary>
			/// Represents the property that determines how image is drawn in the cell.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[Description("Image settings of cells, belonging to this column")]
			public ImageSettings CellImageSettings
			{
				get
				{
					return _cellImageSettings;
				}
				set
				{
					_cellImageSettings.Update(value);
				}
			}

			/// <summary>
			/// Overrides font of the cell or Header.RowFont.
			/// </summary>
			[Description("Text font of cells, belonging to this column")]
			public Font CellFont
			{
				get {
					// The column's own font, else the header's RowFont. A detached column with no
					// override yields null.
					Font column = _cellFont;
					if (column == null)
					{
						if (_column.Header == null)
						    return null;
						column = _column.Header.Appearance.RowFont;
					}
                    return column;
				}
				set
				{
					if (!ReferenceEquals(_cellFont, value))
					{
						_cellFont = value;
						_column.impl.FireAppearanceCellChanged();
					}
				}
			}

			/// <summary>
			/// Represents the property that determines how text is drawn in the cell.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			[Description("Text settings of cells, belonging to this column")]
			public TextSettings CellTextSettings 
			{
				get
				{
					return _cellTextSettings;
				}
				set
				{
					_cellTextSettings.Update(value);
				}
			}
			/// <summary>
			/// Returns or sets the Column CellAlignment property
			/// <para>Used to define the text alignment for the column.</para>
			/// </summary>
			[Description("Text alignment of cells, belonging to this column")]
			public ContentAlignment? CellTextAlignment
			{
				get
				{
					return _cellTextAlignment;
				}
				set
				{
					_cellTextAlignment = value;
					_column.impl.FireAppearanceCellChanged();
				}
			}

			/// <summary>
			/// Specifies a cell background color.
			/// </summary>
			[Description("Background color of cells, belonging to this column. Supports the alpha channel.")]
			public Color CellBackColor
			{
				get
				{
					return _cellBackColor;
				}
				set
				{
					if (!Equals(_cellBackColor, value))
					{
						_cellBackColor = value;
						_column.impl.FireAppearanceCellChanged();
					}
				}
			}

			/// <summary>
			/// Specifies a cell text color.
			/// </summary>
			[Description("Text color of cells, belonging to this column. Supports the alpha channel.")]
			public Color CellForeColor
			{
				get
				{
					return _cellForeColor;
				}
				set
				{
					if (!Equals(_cellForeColor, value))
					{
						_cellForeColor = value;
						_column.impl.FireAppearanceCellChanged();
					}
				}
			}
            #endregion
            #region not-public
            /// <summary>
            /// True when the caption appearance differs, by Equals, from the base Initialize would
            /// choose. That base is the header's ColumnPanel appearance when attached, otherwise
            /// the preferences default.
            /// </summary>
            internal bool ShouldSerializeCaptionColor()
            {
                return _column.Header != null && !Equals(_captionAppearance, _column.Header.Appearance.ColumnPanel) ||
                       _column.Header == null && !Equals(_captionAppearance, Preferences.Grid.ColumnPanelAppearance);
            }

            /// <summary>
            /// Each settings object is compared by Equals with a newly constructed default instance
            /// of its type; the three methods below do the same.
            /// </summary>
            internal bool ShouldSerializeCaptionTextSettings()
            {
                return !Equals(_captionTextSettings, new TextSettings());
            }

            internal bool ShouldSerializeCellTextSettings()
            {
                return !Equals(_cellTextSettings, new TextSettings());
            }

            internal bool ShouldSerializeCaptionImageSettings()
            {
                return !Equals(_captionImageSettings, new ImageSettings());
            }

            internal bool ShouldSerializeCellImageSettings()
            {
                return !Equals(_cellImageSettings, new ImageSettings());
            }

            internal bool ShouldSerializeCaptionFont()
            {
                return _captionFont != null;
            }

            internal bool ShouldSerializeCaptionTextAlignment()
            {
                // 0 is not a defined ContentAlignment, so it is excluded along with the
                // MiddleCenter default; neither an uninitialized nor a default caption alignment
                // is saved.
                return _captionTextAlignment != 0 && !Equals(_captionTextAlignment, ContentAlignment.MiddleCenter);                
            }

            internal bool ShouldSerializeCellFont()
            {
                return _cellFont != null;
            }

            internal bool ShouldSerializeCellTextAlignment()
            {
                // Null and 0 both count as no cell alignment, so neither is saved.
                return CellTextAlignment != null && CellTextAlignment.Value != 0;
            }

            internal bool ShouldSerializeCellBackColor()
            {
                return !Equals(Color.Transparent, _cellBackColor);
            }

            internal bool ShouldSerializeCellForeColor()
            {
                return !Equals(Color.Transparent, _cellForeColor);
            }

            /// <summary>
            /// Returns the appearance the caption is painted with, which is normally CaptionColor.
            /// A theme GridRenderer replaces it when the column's caption appearance was never set
            /// and the header's ColumnPanel has nothing to serialize. The renderer's normal, hover
            /// or pressed appearance is then picked from the mouse position. A detached column, or
            /// a grid without such a renderer, gets CaptionColor.
            /// </summary>
            internal Appearance GetFinalCaptionAppearance()
            {
                Appearance result = CaptionColor;
                Grid grid = _column != null && _column.Header != null ? _column.Header.Grid : null;
                IGridRenderer theRenderer = grid != null && grid.Theme != null && grid.Theme.Renderers != null ? grid.Theme.Renderers.GridRenderer : null;

                // theRenderer is non-null only when grid, and therefore _column.Header, exist,
                // which makes the Header dereference in the third condition valid.
                if (theRenderer != null && // if has custom renderer
                    !_captionAppearance.SetterCalled && // if appearance of cell has not been setted previosly
                    !_column.Header.Appearance.ShouldSerializeColumnPanel())  // if appearance of header has not been setted previosly
                {
                    // Uses the live cursor position, so the result depends on where the mouse is
                    // when this is called. The state stays Normal unless the pointer is over this
                    // column.
                    Point mouse = grid.PointToClient(Cursor.Position);
                    Column mouseOverColumn = grid.HitTests.ColumnTest(mouse);
                    
                    ElementState state = ElementState.Normal;
                    if (Equals(mouseOverColumn, _column))
                    {
                        // The cursor is hit-tested a second time to get this column's visible
                        // bounds, from which GetState derives the state.
                        Rectangle column = grid.HitTests.ColumnVisibleBoundsTest(grid.PointToClient(Cursor.Position));
                        state = PaintColumnCaptionEventArgs.GetState(grid, column);
                    }
                    switch (state)
                    {
                        case ElementState.Normal:
                        // Disabled shares the normal appearance; any state not listed leaves
                        // result as CaptionColor.
                        case ElementState.Disabled:
                            result = theRenderer.Appearance.ColumnNormal;
                            break;
                        case ElementState.Hover:
                            result = theRenderer.Appearance.ColumnHover;
                            break;
                        case ElementState.Active:
                            result = theRenderer.Appearance.ColumnPressed;
                            break;
                    }
                }
                return result;
            }
			#endregion
        }
		#endregion
	}
}
