/*
 * Holds grid display defaults in one static PreferencesGrid instance, which the static constructor
 * of Preferences creates and then gives colors and gradients for odd, even and group rows, the
 * column and group panels and the row selector. PreferencesGrid has an internal constructor, so
 * code outside its assembly cannot make another instance and reaches this one only through
 * Preferences.Grid. Appearance and TextSettings members are readonly and exposed by getter only,
 * so callers change them in place rather than replacing them. Scalar settings are plain get/set
 * with no range checks, while the two fonts and the group panel text reject null. Setters only
 * store values and raise no notification.
 */
using System;
using System.Drawing;

namespace Cysavan.Net.Ui
{
    public sealed class Preferences
    {
        /// <summary>
        /// Assigned once in the static constructor, so every read of Grid returns this same shared
        /// instance.
        /// </summary>
        private static readonly PreferencesGrid _preferencesGrid;

        /// <summary>
        /// Runs once before Preferences is first used; the instance must be created first because
        /// the lines after it reach it through Grid, which would still return null and throw
        /// NullReferenceException.
        /// </summary>
        static Preferences()
        {
            _preferencesGrid = new PreferencesGrid();

            // Odd rows get a light grey background of (240,240,240) and even rows white, so
            // neighbouring rows differ in shade.
            Grid.OddRowsAppearance.BackColor = Color.FromArgb( 240, 240, 240 );
            Grid.OddRowsAppearance.ForeColor = Color.Black;

            Grid.EvenRowsAppearance.BackColor = Color.FromArgb( 255, 255, 255 );
            Grid.EvenRowsAppearance.ForeColor = Color.Black;

            // Group rows are given a vertical gradient from (212,232,247) to (167,211,239).
            Grid.GroupRowAppearance.BackColor = Color.FromArgb( 212, 232, 247 );
            Grid.GroupRowAppearance.GradientEnabled = true;
            Grid.GroupRowAppearance.GradientDirection = GradientDirection.Vertical;
            Grid.GroupRowAppearance.GradientEndBackColor = Color.FromArgb( 167, 211, 239 );

            // The column panel, group panel and row selector get the same grey vertical gradient,
            // (240,240,240) to (220,220,220), set separately in each block, so changing that look
            // means editing all three.
            Grid.ColumnPanelAppearance.BackColor = Color.FromArgb( 240, 240, 240 );
            Grid.ColumnPanelAppearance.GradientDirection = GradientDirection.Vertical;
            Grid.ColumnPanelAppearance.GradientEnabled = true;
            Grid.ColumnPanelAppearance.GradientEndBackColor = Color.FromArgb( 220, 220, 220 );

            Grid.GroupPanelAppearance.BackColor = Color.FromArgb( 240, 240, 240 );
            Grid.GroupPanelAppearance.GradientDirection = GradientDirection.Vertical;
            Grid.GroupPanelAppearance.GradientEnabled = true;
            Grid.GroupPanelAppearance.GradientEndBackColor = Color.FromArgb( 220, 220, 220 );

            Grid.RowSelector.BackColor = Color.FromArgb( 240, 240, 240 );
            Grid.RowSelector.GradientDirection = GradientDirection.Vertical;
            Grid.RowSelector.GradientEnabled = true;
            Grid.RowSelector.GradientEndBackColor = Color.FromArgb( 220, 220, 220 );
        }

        public static PreferencesGrid Grid
        {
            get { return _preferencesGrid; }
        }

        /// <summary>
        /// Bag of grid settings whose fields start with the initialisers below and are then
        /// overridden in part by the static constructor of Preferences.
        /// </summary>
        public sealed class PreferencesGrid
        {
            /// <summary>
            /// Default dimensions; no setter checks them, so zero or negative values are stored
            /// exactly as given.
            /// </summary>
            private int _defaultRowHeight = 16;
            private int _defaultGroupRowHeight = 20;
            /// <summary>
            /// Despite its name this field backs RowMinimalHeight only; column minimum width has
            /// its own field below.
            /// </summary>
            private int _minimalWidthOrHeight = 10;
            private int _columnMinimalWidth = 10;
            private readonly Appearance _columnPanel = new Appearance();
            private readonly Appearance _groupRowAppearance = new Appearance();
            private readonly Appearance _evenCellAppearance = new Appearance();
            private readonly Appearance _groupPanel = new Appearance();
            private readonly TextSettings _groupPanelTextSettings = new TextSettings();
            private readonly Appearance _oddCellAppearance = new Appearance();
            private readonly Appearance _rowSelector = new Appearance();
            /// <summary>
            /// Both fonts start as system fonts and their setters reject null, so these fields are
            /// never null.
            /// </summary>
            private Font _columnCaptionFont = SystemFonts.DefaultFont;
            private int _columnDefaultWidth = 60;
            private int _columnOnGroupPanelDefaultHeight = 20;
            private int _columnPanelHeight = 20;
            private int _mergedColumnHeight = 14;
            private bool _expandGroups = true;
            /// <summary>
            /// Color.FromArgb(alpha, baseColor) keeps the base RGB and replaces alpha, so focus at
            /// alpha 10 of 255 is nearly transparent while selection and hot-inspected colors at 80
            /// show more strongly.
            /// </summary>
            private Color _focusColor = Color.FromArgb(10, SystemColors.Highlight);
            private Font _groupPanelFont = SystemFonts.MenuFont;
            private int _groupPanelHeight = 24;
            /// <summary>
            /// Starts empty and the setter refuses null, so the Equals call in the setter always
            /// has a non-null receiver.
            /// </summary>
            private string _groupPanelText = "";
            private ContentAlignment _groupPanelTextAlignment = ContentAlignment.MiddleCenter;
            private Color _selectionColor = Color.FromArgb(80, SystemColors.Highlight);
            private Color _hotInspectedColor = Color.FromArgb(80, Color.DarkRed);
            private Color _addingDataRowColor = Color.FromArgb(10, Color.Red);
            private Color _backColor = Color.White;

            /// <summary>
            /// Internal so that the instance created by Preferences is the only one code outside
            /// the assembly can get.
            /// </summary>
            internal PreferencesGrid()
            {
            }

            public Appearance GroupPanelAppearance
            {
                get { return _groupPanel; }
            }

            public Font GroupPanelFont
            {
                get { return _groupPanelFont; }
                set {
                    // Throws rather than storing null, which keeps the getter's result usable
                    // without a null check.
                    if( value == null ) { throw new ArgumentNullException( "value" ); }
                    _groupPanelFont = value;
                }
            }

            public Font ColumnCaptionFont
            {
                get { return _columnCaptionFont; }
                set
                {
                    if( value == null ) { throw new ArgumentNullException( "value" ); }
                    _columnCaptionFont = value;
                }
            }

            public ContentAlignment GroupPanelTextAlignment
            {
                get { return _groupPanelTextAlignment; }
                set { _groupPanelTextAlignment = value; }
            }

            public string GroupPanelText
            {
                get { return _groupPanelText; }
                set 
                {
                    if( value == null ) { throw new ArgumentNullException( "value" ); }
                    // Skips the assignment when the new text equals the current one; the stored
                    // text is equal to value either way.
                    if( ! _groupPanelText.Equals( value ) )
                    {
                        _groupPanelText = value;
                    }
                }
            }

            public Appearance ColumnPanelAppearance
            {
                get { return _columnPanel; }
            }

            public int ColumnPanelHeight
            {
                get { return _columnPanelHeight; }
                set { _columnPanelHeight = value; }
            }

            public int MergedColumnHeight
            {
                get { return _mergedColumnHeight; }
                set { _mergedColumnHeight = value; }
            }

            public int GroupPanelHeight
            {
                get { return _groupPanelHeight; }
                set { _groupPanelHeight = value; }
            }

            public int ColumnMinimalWidth
            {
                get { return _columnMinimalWidth; }
                set { _columnMinimalWidth = value; }
            }

            /// <summary>
            /// Reads and writes _minimalWidthOrHeight.
            /// </summary>
            public int RowMinimalHeight
            {
                get { return _minimalWidthOrHeight; }
                set { _minimalWidthOrHeight = value; }
            }

            public int ColumnDefaultWidth
            {
                get { return _columnDefaultWidth; }
                set { _columnDefaultWidth = value; }
            }

            public Appearance GroupRowAppearance
            {
                get { return _groupRowAppearance; }
            }

            public Appearance EvenRowsAppearance
            {
                get { return _evenCellAppearance; }
            }

            public Appearance OddRowsAppearance
            {
                get { return _oddCellAppearance; }
            }

            /// <summary>
            /// Color is a value type, so the setter stores a copy with whatever alpha the caller
            /// supplied, unchecked.
            /// </summary>
            public Color FocusColor
            {
                get { return _focusColor; }
                set 
                {
                    _focusColor = value;
                }
            }

            public Color SelectionColor
            {
                get { return _selectionColor; }
                set
                {
                    _selectionColor = value;
                }
            }

            public Color BackColor
            {
                get { return _backColor; }
                set {
                    _backColor = value;
                }
            }

            public Color HotInspectedObjectColor
            {
                get { return _hotInspectedColor; }
                set { _hotInspectedColor = value; }
            }

            public Color AddingDataRowColor
            {
                get { return _addingDataRowColor; }
                set { _addingDataRowColor = value; }
            }

            /// <summary>
            /// Returns an Appearance like the other panel members, even though its name lacks that
            /// word.
            /// </summary>
            public Appearance RowSelector
            {
                get { return _rowSelector; }
            }

            public int RowDefaultHeight
            {
                get { return _defaultRowHeight; }
                set { _defaultRowHeight = value; }
            }

            public int GroupRowDefaultHeight
            {
                get { return _defaultGroupRowHeight; }
                set { _defaultGroupRowHeight = value; }
            }

            public bool ExpandGroups
            {
                get { return _expandGroups; }
                set { _expandGroups = value; }
            }

            public int ColumnOnGroupPanelDefaultHeight
            {
                get { return _columnOnGroupPanelDefaultHeight; }
                set { _columnOnGroupPanelDefaultHeight = value; }
            }

            public TextSettings GroupPanelTextSettings
            {
                get { return _groupPanelTextSettings; }
            }

            /// <summary>
            /// Fixed at 5, with no backing field and no setter.
            /// </summary>
            public int SortLevels
            {
                get { return 5; }
            }

            /// <summary>
            /// Builds a new 20 by 14 Size on every read and cannot be changed.
            /// </summary>
            public Size EditorPaintValueSize
            {
                get { return new Size( 20, 14 ); }
            }
        }
    }
}
