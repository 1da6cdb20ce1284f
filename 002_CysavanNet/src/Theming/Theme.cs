/*
 * Themes pair a name with a ThemeRenderer. The static constructor builds the Professional and
 * Silver themes, registers each KnownTheme value that has a matching public static property, and
 * wraps Silver as the default. The nested converter and drop-down editor let a designer pick a
 * theme by name. The converter maps names to instances and emits references to the static
 * properties for code serialization. Assigning Default swaps the wrapper and raises
 * DefaultThemeChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Cysavan.Net.Ui;
using Cysavan.Net.Ui.Grid;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Theming
{
    /// <summary>
    /// Defines a structure of that lets library users to use themes in their applications.
    /// </summary>
    /// <example>
    /// You can declaratively use this class in designer with property sheet
    /// </example>
	[Editor(typeof(ThemeEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(ThemeConverter))]
    public class Theme
    {
        #region TypeConverter and UITypeEditor implementations

        #region ThemeConverter

        /// <summary>
        /// Converts between Theme instances and their names, and produces InstanceDescriptors that
        /// point at static Theme properties.
        /// </summary>
        private class ThemeConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Conversion to string is left to the base class, which already reports support
                // for it.
                return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// A DefaultTheme becomes "Default", not the name of the theme it wraps. ConvertFrom
            /// then gives back Default instead of the wrapped theme, and generated code refers to
            /// Theme.Default.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (value is Theme)
                {
                    Theme theme = (Theme)value;

                    if (destinationType == typeof(string))
                        return (theme is DefaultTheme) ? "Default" : theme.Name;

                    if (destinationType == typeof(InstanceDescriptor))
                    {
                        // Looks up a public property named after the theme. For example, the
                        // Professional theme resolves to the static Professional property. A name
                        // with no matching property yields a descriptor with no member.
                        MemberInfo mi = typeof(Theme).GetProperty((theme is DefaultTheme) ? "Default" : theme.Name);
                        if (mi != null) return new InstanceDescriptor(mi, null);
                        return new InstanceDescriptor(null, null);
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string text = value as String;
                if (text != null)
                {
                    try
                    {
                        // The comparison ignores case, so "default" or "DEFAULT" also returns the
                        // shared default wrapper.
                        if (string.Compare("Default", text, true) == 0)
                            return Default;
                        
                        // Enum.Parse ignores case, so "silver" yields KnownTheme.Silver and then
                        // the registered Silver instance.
                        KnownTheme theme = (KnownTheme) Enum.Parse(typeof (KnownTheme), text, true);
                        return FromKnownTheme(theme);
                    }
                    catch
                    {
                        // An unparseable name throws inside Enum.Parse and ends up here as null
                        // instead of a conversion error.
                        return null;
                    }
                }

                return base.ConvertFrom(context, culture, value);
            }
        }

        #endregion ThemeConverter

        #region ThemeEditor

        /// <summary>
        /// Shows a fixed-size drop-down list of theme names in the property grid.
        /// </summary>
        private class ThemeEditor : UITypeEditor
        {
            public override bool IsDropDownResizable
            {
                get { return false; }
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            /// <summary>
            /// DropDownControl blocks until the list calls CloseDropDown. The list's Value is read
            /// only after that. Without the editor service, the original value is returned
            /// unchanged.
            /// </summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                IWindowsFormsEditorService service = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if(service != null)
                {
                    ThemeEditorListControl listControl = new ThemeEditorListControl(service, value as Theme);
                    service.DropDownControl(listControl);
                    value = listControl.Value;
                }
                return value;
            }

            /// <summary>
            /// Item layout: index 0 means no theme, index 1 means the default wrapper, and every
            /// later index holds one KnownTheme name in enum order.
            /// </summary>
            private sealed class ThemeEditorListControl : ListBox
            {
                private const int WS_BORDER = 0x00800000;

                private readonly IWindowsFormsEditorService _service;
                private Theme _value;
                /// <summary>
                /// Stays false while the constructor sets the initial selection, so that setting
                /// SelectedIndex neither overwrites the value nor closes the drop-down.
                /// </summary>
                private readonly bool _initialized;

                public ThemeEditorListControl(IWindowsFormsEditorService service, Theme value)
                {
                    _service = service;
                    _value = value;

                    MultiColumn = false;
                    SelectionMode = SelectionMode.One;

                    // Zero for <none>
                    Items.Add("<None>");
                    
                    // One for "Default"
                    Items.Add("Default");
                    
                    foreach (KnownTheme theme in Enum.GetValues(typeof (KnownTheme)))
                        Items.Add(theme.ToString());

                    if (_value == null)
                    {
                        SelectedIndex = 0;
                    }
                    else if (_value is DefaultTheme)
                    {
                        SelectedIndex = 1;
                    }
                    else
                    {
                        // Matches the theme name against the known-theme items, ignoring case,
                        // starting after the two fixed entries.
                        for (int i = 2; i < Items.Count; i++)
                        {
                            if (string.Compare(Items[i].ToString(), _value.Name, true) == 0)
                            {
                                SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    // A theme whose name matches no item falls back to the "<None>" entry.
                    if (SelectedItems.Count == 0)
                        SelectedIndex = 0;

                    _initialized = true;
                }

                /// <summary>
                /// Any selection change after construction commits the choice and closes the
                /// drop-down. Re-choosing the current item leaves the value as it was.
                /// </summary>
                protected override void OnSelectedIndexChanged(EventArgs e)
                {
                    if (_initialized)
                    {
                        if (SelectedIndex >= 0)
                        {
                            switch (SelectedIndex)
                            {
                                case 0:
                                    _value = null;
                                    break;
                                case 1:
                                    _value = Default;
                                    break;
                                default:
                                    // Maps the chosen item text back to its enum value and then to
                                    // the registered instance. An enum value with no registered
                                    // theme gives null.
                                    foreach (KnownTheme theme in Enum.GetValues(typeof (KnownTheme)))
                                        if (string.Compare(Items[SelectedIndex].ToString(), theme.ToString(), true) == 0)
                                        {
                                            _value = FromKnownTheme(theme);
                                            break;
                                        }
                                    break;
                            }
                        }

                        _service.CloseDropDown();
                    }
                }

                public Theme Value
                {
                    get { return _value; }
                }

                /// <summary>
                /// Clears the window-border style bit and all extended styles so that the list
                /// draws without its own frame inside the drop-down host.
                /// </summary>
                protected override CreateParams CreateParams
                {
                    get
                    {
                        CreateParams createParams = base.CreateParams;
                        createParams.Style &= ~WS_BORDER;
                        createParams.ExStyle = 0;
                        return createParams;
                    }
                }
            }
        }

        #endregion ThemeEditor

        #endregion TypeConverter and UITypeEditor implementations

        #region DefaultTheme class

        /// <summary>
        /// Wraps another theme and forwards Name and Renderer to it. The type marks the default
        /// theme, so that the converter and editor can tell "Default" apart from the theme it
        /// wraps.
        /// </summary>
        internal sealed class DefaultTheme : Theme
        {
            private readonly Theme _theme;

            internal DefaultTheme(Theme theme)
            {
                _theme = theme;
            }

            public Theme Theme
            {
                get { return _theme; }
            }

            /// <summary>
            /// The wrapper's own name and renderer fields stay unset, because the base
            /// parameterless constructor sets neither. Every read must forward to the wrapped
            /// theme.
            /// </summary>
            public override string Name
            {
                get
                {
                    return _theme.Name;
                }
            }

            public override ThemeRenderer Renderer
            {
                get
                {
                    return _theme.Renderer;
                }
            }
        }

        #endregion DefaultTheme class

        #region Static fields
        
        /// <summary>
        /// Always holds a wrapper, never a plain theme. It starts as Silver and is replaced through
        /// the Default setter.
        /// </summary>
        private static DefaultTheme _defaultTheme;

        #endregion Static fields

        #region Static constructors

        /// <summary>
        /// The order matters here. The dictionary must exist, and both themes must be built, before
        /// the reflection loop reads the Silver and Professional properties. Otherwise their
        /// getters would return null and the null check would skip the registration.
        /// </summary>
        static Theme()
        {
            KnownThemes = new Dictionary<KnownTheme, Theme>();

            ProfessionalTheme = CreateProfessionalTheme();
            SilverTheme = CreateSilverTheme();

            foreach (KnownTheme theme in Enum.GetValues(typeof (KnownTheme)))
            {
                // Registration depends on naming: a KnownTheme value is registered only if Theme
                // has a public static property with exactly that name.
                PropertyInfo pi = typeof (Theme).GetProperty(theme.ToString());

				if(pi != null)
				{
					MethodInfo mi = pi.GetGetMethod();
					// Masking with Public|Static and comparing to both bits rejects non-public
					// getters. For example, an internal getter's access bits do not equal Public
					// after the mask.
					if(mi != null && (mi.Attributes & (MethodAttributes.Public | MethodAttributes.Static)) ==
						(MethodAttributes.Public | MethodAttributes.Static))
					{
						object theme1 = pi.GetValue(null, null);
		                // Dictionary.Add throws on a repeated key. Each enum value is visited
		                // once, so this holds unless the enum has aliased values.
		                if (theme1 != null) KnownThemes.Add(theme, (Theme) theme1);
					}
				}
            }

            _defaultTheme = new DefaultTheme(SilverTheme);
        }
        
        /// <summary>
        /// Both button appearances have gradients turned off, and the gradient end colour is set
        /// equal to the back colour, so either one paints as a flat fill. The grid appearance comes
        /// entirely from the shared Preferences.Grid settings.
        /// </summary>
        private static Theme CreateSilverTheme()
        {
            Appearance snd = new Appearance();
            snd.BackColor = Color.Silver;
            snd.GradientEnabled = false;
            snd.GradientDirection = GradientDirection.Vertical;
            snd.GradientEndBackColor = snd.BackColor;

            Appearance dsnd = new Appearance();
            // ControlPaint.Light gives a lighter shade of silver for the button's second
            // appearance.
            dsnd.BackColor = ControlPaint.Light(Color.Silver);
            dsnd.GradientEnabled = false;
            dsnd.GradientDirection = GradientDirection.Vertical;
            dsnd.GradientEndBackColor = dsnd.BackColor;

            RoundButtonRenderer roundButtonManager = new RoundButtonRenderer(
                new RoundButton.ButtonAppearance(
                    snd,
                    dsnd));

            GridRenderer gridManager = new GridRenderer(
                new ThemeAppearance(
                    Preferences.Grid.ColumnPanelAppearance,
                    Preferences.Grid.ColumnPanelAppearance,
                    Preferences.Grid.ColumnPanelAppearance,
                    Preferences.Grid.GroupPanelAppearance,
                    Preferences.Grid.RowSelector,
                    Preferences.Grid.EvenRowsAppearance,
                    Preferences.Grid.OddRowsAppearance,
                    Preferences.Grid.SelectionColor,
                    Preferences.Grid.FocusColor,
                    Preferences.Grid.BackColor));

            // The theme's name is taken from the enum value, "Silver", so the converter and editor
            // lookups by name find it.
            return new Theme(KnownTheme.Silver.ToString(), new ThemeRenderer(gridManager, roundButtonManager));
        }

        /// <summary>
        /// Built like the Silver theme, but its colours come from the system professional palette.
        /// The two button appearances are also reused for the grid's panel and header slots.
        /// </summary>
        private static Theme CreateProfessionalTheme()
        {
            Appearance snd = new Appearance();
            snd.BackColor = ProfessionalColors.ButtonPressedGradientMiddle;
            snd.GradientEnabled = false;
            snd.GradientDirection = GradientDirection.Vertical;
            snd.GradientEndBackColor = snd.BackColor;

            Appearance dsnd = new Appearance();
            dsnd.BackColor = ControlPaint.Light(ProfessionalColors.ButtonPressedGradientMiddle);
            dsnd.GradientEnabled = false;
            dsnd.GradientDirection = GradientDirection.Vertical;
            dsnd.GradientEndBackColor = dsnd.BackColor;

            // Alternating row backgrounds: even rows are white and odd rows are a light grey of
            // 240, 240, 240, both with black text.
            Appearance evenRows = new Appearance();
            Appearance oddRows = new Appearance();
            oddRows.BackColor = Color.FromArgb(240, 240, 240);
            oddRows.ForeColor = Color.Black;
            evenRows.BackColor = Color.FromArgb(255, 255, 255);
            evenRows.ForeColor = Color.Black;

            RoundButtonRenderer roundButtonManager = new RoundButtonRenderer(
                new RoundButton.ButtonAppearance(
                    snd,
                    dsnd));

            // Only the selection, focus and back colours still come from Preferences.Grid. Every
            // other grid slot reuses the button appearances and the row appearances built above.
            GridRenderer gridManager = new GridRenderer(
                new ThemeAppearance(
                    snd,
                    snd,
                    dsnd,
                    snd,
                    snd,
                    evenRows,
                    oddRows,
                    Preferences.Grid.SelectionColor,
                    Preferences.Grid.FocusColor,
                    Preferences.Grid.BackColor));

            return new Theme(KnownTheme.Professional.ToString(), new ThemeRenderer(gridManager, roundButtonManager));
        }

        #endregion Static constructors

        #region Static

        /// <summary>
        /// Keyed by enum value and filled only by the static constructor. FromKnownTheme reads from
        /// it.
        /// </summary>
        static readonly Dictionary<KnownTheme, Theme> KnownThemes;
        private static readonly Theme SilverTheme;
        private static readonly Theme ProfessionalTheme;
        
        /// <summary>
        /// Gets the default current theme used in all applications.
        /// </summary>
        /// <value>The <see cref="Theme"/> object.</value>
        public static Theme Default
        {
            get
            {
                return _defaultTheme;
            }
            set
            {
                // Null is rejected, so Default is never null and the getter always returns a
                // wrapper.
                if (value == null)
                    throw new ArgumentNullException("value");

                // A wrapper is stored as it is and compared by reference. A plain theme is
                // compared against the currently wrapped theme, so assigning the theme that is
                // already the default neither creates a new wrapper nor raises the event.
                if (value is DefaultTheme)
                {
                    if (_defaultTheme != value)
                    {
                        _defaultTheme = (DefaultTheme)value;
                        if (DefaultThemeChanged != null)
                            DefaultThemeChanged(null, EventArgs.Empty);
                    }
                }
                else
                {
                    if (_defaultTheme.Theme != value)
                    {
                        _defaultTheme = new DefaultTheme(value);
                        if (DefaultThemeChanged != null)
                            DefaultThemeChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the light silver theme.
        /// </summary>
        /// <value>The <see cref="Theme"/> object.</value>
        public static Theme Silver
        {
            get { return SilverTheme; }
        }

        /// <summary>
        /// Gets the professional theme.
        /// </summary>
        /// <value>The <see cref="Theme"/> object.</value>
        public static Theme Professional
        {
            get { return ProfessionalTheme; }
        }

        /// <summary>
        /// Returns null instead of throwing when the enum value has no registered theme.
        /// </summary>
        public static Theme FromKnownTheme(KnownTheme knownTheme)
        {
            Theme theme;

            if (!KnownThemes.TryGetValue(knownTheme, out theme))
                return null;

            return theme;
        }

        #endregion Static

        #region Static events

        /// <summary>
        /// Occurs when the <see cref="Theme.Default"/> is changed.
        /// </summary>
        public static event EventHandler DefaultThemeChanged;

        #endregion Static Events

        #region Intance fields

        private readonly string _name;
        private readonly ThemeRenderer _renderer;

        #endregion Intance fields

        /// <summary>
        /// Used as the implicit base constructor by DefaultTheme. It skips the name and renderer
        /// checks and leaves both fields unset.
        /// </summary>
        internal Theme()
        {    
        }

        public Theme(string name, ThemeRenderer renderer)
        {
            // An empty name is rejected the same way as null, with an ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (renderer == null)
                throw new ArgumentNullException("renderer");

            _name = name;
            _renderer = renderer;
        }

        #region Intance properties

        public virtual string Name
        {
            get { return _name; }
        }
        
        public virtual ThemeRenderer Renderer
        {
            get { return _renderer; }
        }

        #endregion Intance properties
    }
}
