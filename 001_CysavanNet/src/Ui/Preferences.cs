/*
 * Holds one process-wide set of grid display defaults in a static read-only instance of the nested
 * settings class, reached through the Grid getter. The static constructor applies the stripe,
 * column panel, group panel and row selector colours before any code can read Grid, so callers
 * always see them already set. The settings are shared mutable state, so a change made through one
 * caller's reference is visible to every other reader. Some values are fixed constants with no
 * setter, and the font and group panel text setters reject null.
 */
namespace Cysavan.Net.Ui
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public sealed class Preferences
    {
        /// <summary>
        /// The reference never changes, but the object it points to is mutable, so its settings can
        /// change at any time.
        /// </summary>
        private static readonly PreferencesGrid preferencesGrid = new PreferencesGrid();

        /// <summary>
        /// Runs once, before Grid is first read. It recolours the existing Appearance objects in
        /// place because those properties expose only getters.
        /// </summary>
        static Preferences()
        {
            // Odd rows get light grey and even rows white, so neighbouring rows alternate in
            // shade.
            preferencesGrid.OddRowsAppearance.BackColor = Color.FromArgb(240, 240, 240);
            preferencesGrid.OddRowsAppearance.ForeColor = Color.Black;
            preferencesGrid.EvenRowsAppearance.BackColor = Color.FromArgb(255, 255, 255);
            preferencesGrid.EvenRowsAppearance.ForeColor = Color.Black;
            // The column panel, group panel and row selector all use the same vertical gradient
            // from BackColor (240,240,240) to GradientEndBackColor (220,220,220), so these three
            // areas match.
            preferencesGrid.ColumnPanelAppearance.BackColor = Color.FromArgb(240, 240, 240);
            preferencesGrid.ColumnPanelAppearance.GradientDirection = GradientDirection.Vertical;
            preferencesGrid.ColumnPanelAppearance.GradientEnabled = true;
            preferencesGrid.ColumnPanelAppearance.GradientEndBackColor = Color.FromArgb(220, 220, 220);
            preferencesGrid.GroupPanelAppearance.BackColor = Color.FromArgb(240, 240, 240);
            preferencesGrid.GroupPanelAppearance.GradientDirection = GradientDirection.Vertical;
            preferencesGrid.GroupPanelAppearance.GradientEnabled = true;
            preferencesGrid.GroupPanelAppearance.GradientEndBackColor = Color.FromArgb(220, 220, 220);
            preferencesGrid.RowSelector.BackColor = Color.FromArgb(240, 240, 240);
            preferencesGrid.RowSelector.GradientDirection = GradientDirection.Vertical;
            preferencesGrid.RowSelector.GradientEnabled = true;
            preferencesGrid.RowSelector.GradientEndBackColor = Color.FromArgb(220, 220, 220);
        }

        public static PreferencesGrid Grid
        {
            get
            {
                return preferencesGrid;
            }
        }

        /// <summary>
        /// Stores visual defaults for the grid. The constructor is internal, so outside the
        /// assembly the only reachable instance is the one Preferences builds.
        /// </summary>
        public sealed class PreferencesGrid
        {
            /// <summary>
            /// These objects are created with the instance and exposed only through getters.
            /// Callers must change them in place and cannot replace them.
            /// </summary>
            private readonly Appearance columnPanel = new Appearance();
            private readonly Appearance evenCellAppearance = new Appearance();
            private readonly Appearance groupPanel = new Appearance();
            private readonly TextSettings groupPanelTextSettings = new TextSettings();
            private readonly Appearance oddCellAppearance = new Appearance();
            private readonly Appearance rowSelector = new Appearance();
            /// <summary>
            /// Both fonts come from SystemFonts and are read once, when the instance is
            /// constructed.
            /// </summary>
            private Font columnCaptionFont = SystemFonts.DefaultFont;
            private int columnDefaultWidth = 60;
            /// <summary>
            /// 0x10 is 16 pixels, the same value as groupPanelHeight and RowDefaultHeight.
            /// </summary>
            private int columnOnGroupPanelDefaultHeight = 0x10;
            private int columnPanelHeight = 20;
            private bool expandGroups = true;
            /// <summary>
            /// An alpha of 10 gives a very faint tint of the system highlight colour. Selection
            /// below uses an alpha of 80, so a selected row is drawn far more opaque than a focused
            /// one.
            /// </summary>
            private Color focusColor = Color.FromArgb(10, SystemColors.Highlight);
            private Font groupPanelFont = SystemFonts.MenuFont;
            private int groupPanelHeight = 0x10;
            /// <summary>
            /// Starts as an empty string rather than null, so the Equals call in the setter always
            /// has a non-null receiver.
            /// </summary>
            private string groupPanelText = "";
            private ContentAlignment groupPanelTextAlignment = ContentAlignment.MiddleCenter;
            private Color selectionColor = Color.FromArgb(80, SystemColors.Highlight);

            internal PreferencesGrid()
            {
            }

            public Appearance GroupPanelAppearance
            {
                get
                {
                    return this.groupPanel;
                }
            }

            public Font GroupPanelFont
            {
                get
                {
                    return this.groupPanelFont;
                }
                set
                {
                    // Null is refused so readers of the font never need a null check. The
                    // exception carries no parameter name.
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
                    this.groupPanelFont = value;
                }
            }

            public Font ColumnCaptionFont
            {
                get
                {
                    return this.columnCaptionFont;
                }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
                    this.columnCaptionFont = value;
                }
            }

            public ContentAlignment GroupPanelTextAlignment
            {
                get
                {
                    return this.groupPanelTextAlignment;
                }
                set
                {
                    this.groupPanelTextAlignment = value;
                }
            }

            public string GroupPanelText
            {
                get
                {
                    return this.groupPanelText;
                }
                set
                {
                    // Null is refused so the field stays non-null, both for the Equals comparison
                    // below and for readers.
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
                    if (!this.groupPanelText.Equals(value))
                    {
                        this.groupPanelText = value;
                    }
                }
            }

            public Appearance ColumnPanelAppearance
            {
                get
                {
                    return this.columnPanel;
                }
            }

            /// <summary>
            /// No range check is made here: zero or negative heights are stored exactly as given.
            /// </summary>
            public int ColumnPanelHeight
            {
                get
                {
                    return this.columnPanelHeight;
                }
                set
                {
                    this.columnPanelHeight = value;
                }
            }

            public int GroupPanelHeight
            {
                get
                {
                    return this.groupPanelHeight;
                }
                // Also stored without validation.
                set
                {
                    this.groupPanelHeight = value;
                }
            }

            /// <summary>
            /// Returns a constant 10 with no backing field or setter, so changing the minimum
            /// column width requires a code edit.
            /// </summary>
            public int ColumnMinimalWidth
            {
                get
                {
                    return 10;
                }
            }

            public int ColumnDefaultWidth
            {
                get
                {
                    return this.columnDefaultWidth;
                }
                // Any value is accepted, including one below ColumnMinimalWidth.
                set
                {
                    this.columnDefaultWidth = value;
                }
            }

            public Appearance EvenRowsAppearance
            {
                get
                {
                    return this.evenCellAppearance;
                }
            }

            public Appearance OddRowsAppearance
            {
                get
                {
                    return this.oddCellAppearance;
                }
            }

            public Color FocusColor
            {
                get
                {
                    return this.focusColor;
                }
                // The colour is stored as given, including its alpha.
                set
                {
                    this.focusColor = value;
                }
            }

            public Color SelectionColor
            {
                get
                {
                    return this.selectionColor;
                }
                set
                {
                    this.selectionColor = value;
                }
            }

            public Appearance RowSelector
            {
                get
                {
                    return this.rowSelector;
                }
            }

            /// <summary>
            /// Constant 16 (0x10), with no setter.
            /// </summary>
            public int RowDefaultHeight
            {
                get
                {
                    return 0x10;
                }
            }

            /// <summary>
            /// Defaults to true.
            /// </summary>
            public bool ExpandGroups
            {
                get
                {
                    return this.expandGroups;
                }
                set
                {
                    this.expandGroups = value;
                }
            }

            public int ColumnOnGroupPanelDefaultHeight
            {
                get
                {
                    return this.columnOnGroupPanelDefaultHeight;
                }
                set
                {
                    this.columnOnGroupPanelDefaultHeight = value;
                }
            }

            public TextSettings GroupPanelTextSettings
            {
                get
                {
                    return this.groupPanelTextSettings;
                }
            }

            /// <summary>
            /// Constant 5, with no setter.
            /// </summary>
            public int SortLevels
            {
                get
                {
                    return 5;
                }
            }

            /// <summary>
            /// Constant 20, with no setter.
            /// </summary>
            public int EditorPaintValueWidth
            {
                get
                {
                    return 20;
                }
            }
        }
    }
}
