/*
 * Builds a fixed set of named visual themes, each pairing a grid renderer with a round-button
 * renderer, plus a switchable default theme and design-time support for picking and persisting a
 * theme. The static constructor builds every preset once. It then uses reflection to register each
 * KnownTheme value that has a matching public static property, and FromKnownTheme reads that
 * table. Theme.Default is one wrapper object that forwards Name and Renderers to the theme last
 * assigned to it, and it raises DefaultThemeChanged when that theme changes. ThemeEditor and
 * ThemeConverter both depend on each preset's Name being the same as its KnownTheme name and its
 * property name.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using ForeColors = System.Drawing.Color;
using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Theming
{
	/// <summary>
	/// A property grid uses ThemeConverter to turn a Theme into text or designer code and back, and
	/// uses ThemeEditor to show the drop-down picker.
	/// </summary>
	[TypeConverter(typeof(ThemeConverter))]
	[Editor(typeof(ThemeEditor), typeof(UITypeEditor))]
	public class Theme
	{
		/// <summary>
		/// This is the single wrapper object that the Default property always returns. Assigning to
		/// Default changes what the wrapper forwards to, not which object is returned, so
		/// references already held by callers follow the new theme.
		/// </summary>
		private static readonly DefaultTheme					_defaultTheme;
		/// <summary>
		/// Maps each KnownTheme value to its preset instance. The static constructor fills it by
		/// reflection. An enum value with no matching public static property, or whose property
		/// returns null, is absent, and FromKnownTheme then returns null for it.
		/// </summary>
		private static readonly Dictionary<KnownTheme, Theme>	_knownThemes;

		/// <summary>
		/// Preset instances are built once, in the static constructor, and shared by every caller.
		/// </summary>
		private static readonly Theme _silverTheme;
		private static readonly Theme _yellowNightTheme;
		private static readonly Theme _xpStyleTheme;
		private static readonly Theme _chrome;
		private static readonly Theme _thundercloud;
		private static readonly Theme _lightTaupe;
		private static readonly Theme _bluesAndYellows;

		/// <summary>
		/// Both fields stay null in instances built with the protected parameterless constructor.
		/// DefaultTheme is one such instance, and it overrides the properties that read them.
		/// </summary>
		private readonly string _name;
		private readonly IThemeRenderer _renderers;

		#region Static methods
		/// <summary>
		/// The order of steps matters here. The dictionary must exist and the preset fields must be
		/// filled before the reflection loop runs, because the loop reads the presets through their
		/// property getters. If a getter ran before its field was set, it would return null and
		/// that theme would not be registered.
		/// </summary>
		static Theme()
		{
			_knownThemes			= new Dictionary<KnownTheme, Theme>();

			// The YellowNight property returns the theme built by CreateProfessionalTheme. That
			// theme names itself KnownTheme.YellowNight.
			_yellowNightTheme		= CreateProfessionalTheme();
			_silverTheme			= CreateSilverTheme();
			_xpStyleTheme			= CreateXPStyleTheme();
			_chrome					= CreateChromeTheme();
			_thundercloud			= CreateThundercloudTheme();
			_lightTaupe				= CreateLightTaupeTheme();
			_bluesAndYellows		= CreateBluesAndYellowsTheme();

			// Each enum name is looked up as a property of Theme. For example, KnownTheme.Chrome
			// finds the Chrome property, whose getter returns _chrome, and that value is stored
			// under KnownTheme.Chrome.
			foreach( KnownTheme knownTheme in Enum.GetValues(typeof(KnownTheme))){
				PropertyInfo propinfo	 = typeof(Theme).GetProperty(knownTheme.ToString());
				if( propinfo != null){
					MethodInfo method	= propinfo.GetGetMethod();
					if( method != null){
						// FamANDAssem and Family together make up the Public access value of
						// MethodAttributes. Requiring all three flags therefore accepts only
						// getters that are both public and static. Any other getter is skipped,
						// which also keeps GetValue(null, null) from being called on an instance
						// property.
						if( (method.Attributes & (MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static)) == (MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static) ){
							Theme theme		= (Theme)propinfo.GetValue(null, null);
							if( theme != null){
								_knownThemes.Add(knownTheme, theme);
							}
						}
					}
				}
			}
			// The default wrapper is created last. Its constructor needs no presets, and until a
			// theme is assigned it falls back to XPStyle when read.
			_defaultTheme			= new DefaultTheme();
		}

		/// <summary>
		/// Uses Preferences.Grid values for most grid parts. Only the button appearances, the
		/// column panel appearance and the row panel appearance passed last are specific to this
		/// theme.
		/// </summary>
		private static Theme CreateSilverTheme()
		{
			// Gradient is off and the end color equals the start color, so the button face draws
			// as a single flat color.
			Appearance activeAppearance = new Appearance{
			                                            BackColor			= System.Drawing.Color.Silver,
			                                            GradientEnabled		= false,
			                                            GradientDirection	= GradientDirection.Vertical,
			                                            GradientEndBackColor = System.Drawing.Color.Silver};

			Appearance pressedAppearance = new Appearance{
			                                             BackColor				= ControlPaint.Light(System.Drawing.Color.Silver),
			                                             GradientEnabled		= false,
			                                             GradientDirection		= GradientDirection.Vertical,
			                                             GradientEndBackColor	= ControlPaint.Light(System.Drawing.Color.Silver)};

			Appearance columnPanelAppearance = new Appearance{
			                                                 BackColor				= System.Drawing.Color.FromArgb(240, 240, 240),
			                                                 ForeColor				= System.Drawing.Color.Black,
			                                                 GradientEnabled		= true,
			                                                 GradientDirection		= GradientDirection.Vertical,
			                                                 GradientEndBackColor	= System.Drawing.Color.FromArgb(184, 196, 204)};

			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= System.Drawing.SystemColors.ControlText,
			                                              BackColor			= System.Drawing.SystemColors.Control,
			                                              GradientEnabled	= false};

			// The round button gets the active look for its normal state and the pressed look for
			// its other state.
			RoundButtonRenderer	roundButtonRenderer	= new RoundButtonRenderer(
														new RoundButton.ButtonAppearance(activeAppearance,
														pressedAppearance));
				
			// The values are passed by position to Grid.ThemeAppearance, and the same
			// Preferences.Grid appearance fills several positions.
			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														Preferences.Grid.ColumnPanelAppearance,
														Preferences.Grid.ColumnPanelAppearance,
														Preferences.Grid.ColumnPanelAppearance,
														Preferences.Grid.GroupPanelAppearance,
														Preferences.Grid.RowSelector,
														Preferences.Grid.RowSelector,
														Preferences.Grid.RowSelector,
														Preferences.Grid.EvenRowsAppearance,
														Preferences.Grid.OddRowsAppearance,
														columnPanelAppearance,
														System.Drawing.Color.FromArgb(80,155, 165, 172),
														System.Drawing.Color.FromArgb(10,155, 165, 172),
														Preferences.Grid.BackColor,
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Preferences.Grid.AddingDataRowColor,
														System.Drawing.Color.Blue,
														System.Drawing.Color.FromArgb(60, System.Drawing.Color.FromArgb(132, 141, 146)),
														rowPanelAppearance));
				
			// The name comes from the enum value. This keeps Name equal to the KnownTheme name and
			// to the property name, which the editor list and the converter's property lookup both
			// match against.
			return new Theme(KnownTheme.Silver.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// Builds the theme exposed as YellowNight and registered under KnownTheme.YellowNight.
		/// </summary>
		private static Theme CreateProfessionalTheme()
		{
			Appearance activeAppearance = new Appearance{
			                                            ForeColor			= System.Drawing.Color.LightYellow,
			                                            BackColor			= System.Drawing.Color.FromArgb(58, 58, 58),
			                                            GradientEnabled		= true,
			                                            GradientDirection	= GradientDirection.Vertical,
			                                            GradientEndBackColor = System.Drawing.Color.FromArgb(104, 104, 104)};

			// The pressed colors are computed from the active ones with ControlPaint.Light, so
			// changing the active colors above also moves the pressed colors.
			Appearance pressedAppearance = new Appearance{ForeColor	= System.Drawing.Color.LightYellow,
			                                             	BackColor				= ControlPaint.Light(activeAppearance.BackColor),
			                                             	GradientEnabled			= true,
			                                             	GradientDirection		= GradientDirection.Vertical,
			                                            	GradientEndBackColor	= ControlPaint.Light(activeAppearance.GradientEndBackColor)};

			// The row and column panel appearances are built empty and then filled by property
			// assignments below, instead of with object initializers.
			Appearance oddRowAppearance = new Appearance();

			Appearance evenRowAppearance = new Appearance();
			Appearance columnPanelAppearance = new Appearance();

			evenRowAppearance.BackColor = System.Drawing.Color.FromArgb(52, 52, 52);
			evenRowAppearance.ForeColor = System.Drawing.Color.White;
			oddRowAppearance.BackColor = System.Drawing.Color.FromArgb(29, 29, 29);
			oddRowAppearance.ForeColor = System.Drawing.Color.White;
			columnPanelAppearance.BackColor	= System.Drawing.Color.FromArgb(29, 29, 29);
			columnPanelAppearance.ForeColor	= System.Drawing.Color.White;

			// The row panel copies the active foreground and uses a lightened active background
			// without a gradient.
			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= activeAppearance.ForeColor,
			                                              BackColor			= ControlPaint.Light(activeAppearance.BackColor),
			                                              GradientEnabled	= false};

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													pressedAppearance));

			// Most grid positions reuse activeAppearance. Only the third position gets the pressed
			// look, and the row and column panel positions get their own appearances.
			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														activeAppearance,
														pressedAppearance,
														activeAppearance,
														activeAppearance,
														activeAppearance,
														activeAppearance,
														oddRowAppearance,
														evenRowAppearance,
														columnPanelAppearance,
														System.Drawing.Color.FromArgb(80, 253, 255, 102),
														System.Drawing.Color.FromArgb(10, 253, 255, 102),
														System.Drawing.Color.FromArgb(5, 5, 5),
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Color.Transparent,
														System.Drawing.Color.Yellow,
														System.Drawing.Color.FromArgb(60, 253, 255, 102),
														rowPanelAppearance));
				
			return new Theme(KnownTheme.YellowNight.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// The button colors are taken from ProfessionalColors and SystemColors. They are read
		/// once, when the static constructor runs, so later changes to the system colors do not
		/// reach this theme.
		/// </summary>
		private static Theme CreateXPStyleTheme()
		{
			Appearance activeAppearance = new Appearance{
			                                            BackColor			= ProfessionalColors.ButtonPressedGradientMiddle,
			                                            GradientEnabled		= false,
			                                            GradientDirection	= GradientDirection.Vertical,
			                                            GradientEndBackColor = ProfessionalColors.ButtonPressedGradientMiddle};

			Appearance pressedAppearance = new Appearance{
			                                             BackColor				= ControlPaint.Light(ProfessionalColors.ButtonPressedGradientMiddle),
			                                             GradientEnabled		= false,
			                                             GradientDirection		= GradientDirection.Vertical,
			                                             GradientEndBackColor	= ControlPaint.Light(ProfessionalColors.ButtonPressedGradientMiddle)};
			// The three panel appearances are filled below by property assignments.
			Appearance oddRowAppearance = new Appearance();

			Appearance evenRowAppearance = new Appearance();
			Appearance columnPanelAppearance = new Appearance();

			evenRowAppearance.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
			evenRowAppearance.ForeColor = System.Drawing.Color.Black;

			oddRowAppearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			oddRowAppearance.ForeColor = System.Drawing.Color.Black;

			columnPanelAppearance.BackColor	= System.Drawing.Color.FromArgb(235, 235, 235);
			columnPanelAppearance.ForeColor	= System.Drawing.Color.Black;

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													pressedAppearance));
				
			// This is the only preset that uses GridXPRenderer and the Resources row images. Its
			// final, row panel argument is null.
			IGridRenderer gridRenderer				= new GridXPRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														activeAppearance,
														pressedAppearance,
														activeAppearance,
														activeAppearance,
														activeAppearance,
														pressedAppearance,
														oddRowAppearance,
														evenRowAppearance,
														columnPanelAppearance,
														System.Drawing.Color.FromArgb(80,SystemColors.Highlight),
														System.Drawing.Color.FromArgb(10,SystemColors.Highlight),
														Preferences.Grid.BackColor,
														Resources.row_current,
														Resources.row_add,
														Color.Transparent,
														SystemColors.Highlight,
														System.Drawing.Color.FromArgb(60, ControlPaint.Dark(SystemColors.Highlight)),
														null));
					
			// Registered under KnownTheme.XPStyle. DefaultTheme also falls back to this theme
			// until another one is assigned.
			return new Theme(KnownTheme.XPStyle.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// The selection looks come in two variants, one with focus and one without. The no-focus
		/// variant also serves as the button's pressed state.
		/// </summary>
		private static Theme CreateChromeTheme()
		{
			Appearance activeAppearance = new Appearance{
			                                            BackColor				= System.Drawing.Color.FromArgb(245, 245, 245),
			                                            GradientEnabled			= true,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.FromArgb(198, 198, 198)};

			Appearance selectionFocusAppearance = new Appearance{
			                                                    BackColor				= System.Drawing.Color.FromArgb(135, 179, 204),
			                                                    GradientEnabled			= true,
			                                                    GradientDirection		= GradientDirection.Vertical,
			                                                    GradientEndBackColor	= System.Drawing.Color.FromArgb(177, 206, 222)};

			Appearance selectionNoFocusAppearance = new Appearance{
			                                                      BackColor				= System.Drawing.Color.FromArgb(125, 169, 194),
			                                                      GradientEnabled		= true,
			                                                      GradientDirection		= GradientDirection.Vertical,
			                                                      GradientEndBackColor	= System.Drawing.Color.FromArgb(167, 196, 212)};

			// oddRowAppearance also fills the column panel position of the grid appearance below,
			// so changing it affects both.
			Appearance oddRowAppearance = new Appearance{BackColor				= System.Drawing.Color.White,
			                                            GradientEnabled			= false,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.White};

			Appearance evenRowAppearance = new Appearance{
			                                             BackColor				= System.Drawing.Color.FromArgb(242, 242, 242),
			                                             GradientEnabled		= false,
			                                             GradientDirection		= GradientDirection.Vertical,
			                                             GradientEndBackColor	= System.Drawing.Color.FromArgb(242, 242, 242)};

			// The row panel follows the system control colors, not this theme's palette.
			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= System.Drawing.SystemColors.ControlText,
			                                              BackColor			= System.Drawing.SystemColors.Control,
			                                              GradientEnabled	= false};

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													selectionNoFocusAppearance));

			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														activeAppearance,
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														oddRowAppearance,
														evenRowAppearance,
														oddRowAppearance,
														System.Drawing.Color.FromArgb(80,114, 166, 194),
														System.Drawing.Color.FromArgb(10,114, 166, 194),
														System.Drawing.Color.White,
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Preferences.Grid.AddingDataRowColor,
														System.Drawing.Color.FromArgb(70, 131, 164),
														System.Drawing.Color.FromArgb(60, System.Drawing.Color.FromArgb(53, 100, 125)),
														rowPanelAppearance));
				
			return new Theme(KnownTheme.Chrome.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// Same structure as the Chrome theme, with a different palette and a transparent color in
		/// the sixteenth position.
		/// </summary>
		private static Theme CreateThundercloudTheme()
		{
			Appearance activeAppearance = new Appearance{
			                                            BackColor				= System.Drawing.Color.FromArgb(183, 192, 200),
			                                            GradientEnabled			= true,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.FromArgb(147, 161, 172)};

			// Start and end colors are equal, so this gradient draws as one flat color even though
			// gradients are enabled.
			Appearance selectionFocusAppearance = new Appearance{
			                                                    BackColor				= System.Drawing.Color.FromArgb(243, 120, 114),
			                                                    GradientEnabled			= true,
			                                                    GradientDirection		= GradientDirection.Vertical,
			                                                    GradientEndBackColor	= System.Drawing.Color.FromArgb(243, 120, 114)};

			Appearance selectionNoFocusAppearance = new Appearance{
			                                                      BackColor				= System.Drawing.Color.FromArgb(243, 120, 114),
			                                                      GradientEnabled		= true,
			                                                      GradientDirection		= GradientDirection.Vertical,
			                                                      GradientEndBackColor	= System.Drawing.Color.FromArgb(239, 68, 58)};

			Appearance oddRowAppearance = new Appearance{BackColor				= System.Drawing.Color.White,
			                                            GradientEnabled			= false,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.White};

			Appearance evenRowAppearance = new Appearance{
			                                             BackColor				= System.Drawing.Color.FromArgb(234, 236, 238),
			                                             GradientEnabled		= false,
			                                             GradientDirection		= GradientDirection.Vertical,
			                                             GradientEndBackColor	= System.Drawing.Color.FromArgb(234, 236, 238)};

			// ForeColor copies whatever the active appearance holds. That appearance sets no
			// ForeColor in its initializer.
			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= activeAppearance.ForeColor,
			                                              BackColor			= ControlPaint.Light(activeAppearance.BackColor),
			                                              GradientEnabled	= false};

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													selectionNoFocusAppearance));

			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														activeAppearance,
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														oddRowAppearance,
														evenRowAppearance,
														oddRowAppearance,
														System.Drawing.Color.FromArgb(60, 20, 37, 36),
														System.Drawing.Color.FromArgb(10, 20, 37, 36),
														System.Drawing.Color.White,
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Color.Transparent,
														System.Drawing.Color.FromArgb(146, 20, 12),
														System.Drawing.Color.FromArgb(60, 146, 20, 12),
														rowPanelAppearance));
				
			return new Theme(KnownTheme.Thundercloud.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// Same structure as the Chrome theme. The active appearance has equal gradient colors, so
		/// it draws flat.
		/// </summary>
		private static Theme CreateLightTaupeTheme()
		{
			Appearance activeAppearance = new Appearance{
			                                            BackColor				= System.Drawing.Color.FromArgb(237, 225, 203),
			                                            GradientEnabled			= true,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.FromArgb(237, 225, 203)};

			Appearance selectionFocusAppearance = new Appearance{
			                                                    BackColor				= System.Drawing.Color.FromArgb(106, 130, 161),
			                                                    GradientEnabled			= true,
			                                                    GradientDirection		= GradientDirection.Vertical,
			                                                    GradientEndBackColor	= System.Drawing.Color.FromArgb(106, 130, 161)};

			Appearance selectionNoFocusAppearance = new Appearance{
			                                                      BackColor				= System.Drawing.Color.FromArgb(174, 211, 236),
			                                                      GradientEnabled		= true,
			                                                      GradientDirection		= GradientDirection.Vertical,
			                                                      GradientEndBackColor	= System.Drawing.Color.FromArgb(139, 191, 226)};

			Appearance oddRowAppearance = new Appearance{BackColor				= System.Drawing.Color.White,
			                                            GradientEnabled			= false,
			                                            GradientDirection		= GradientDirection.Vertical,
			                                            GradientEndBackColor	= System.Drawing.Color.White};

			Appearance evenRowAppearance = new Appearance{
			                                             BackColor				= System.Drawing.Color.FromArgb(255, 251, 244),
			                                             GradientEnabled		= false,
			                                             GradientDirection		= GradientDirection.Vertical,
			                                             GradientEndBackColor	= System.Drawing.Color.FromArgb(255, 251, 244)};

			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= activeAppearance.ForeColor,
			                                              BackColor			= ControlPaint.Light(activeAppearance.BackColor),
			                                              GradientEnabled	= false};

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													selectionNoFocusAppearance));

			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														activeAppearance,
														activeAppearance,
														selectionFocusAppearance,
														selectionNoFocusAppearance,
														oddRowAppearance,
														evenRowAppearance,
														oddRowAppearance,
														System.Drawing.Color.FromArgb(80,161, 147, 122),
														System.Drawing.Color.FromArgb(10,161, 147, 122),
														System.Drawing.Color.White,
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Preferences.Grid.AddingDataRowColor,
														System.Drawing.Color.FromArgb(106, 130, 161),
														System.Drawing.Color.FromArgb(60, 	106, 130, 161),
														rowPanelAppearance));

			return new Theme(KnownTheme.LightTaupe.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}
		/// <summary>
		/// ForeColors is an alias of System.Drawing.Color, so the ForeColors.* values here are
		/// ordinary Color values of any role. The first three appearances use the five-argument
		/// Appearance constructor instead of initializers.
		/// </summary>
		private static Theme CreateBluesAndYellowsTheme()
		{
			Appearance activeAppearance = new Appearance( ForeColors.Black, ForeColors.FromArgb(211, 233, 254), true, ForeColors.FromArgb(170, 211, 253), GradientDirection.Vertical);

			Appearance columnPanelAppearance= new Appearance( ForeColors.Black, ForeColors.AliceBlue, true, ForeColors.FromArgb(214, 234, 254), GradientDirection.Vertical);

			// The arguments are identical to those of columnPanelAppearance, but this is a
			// separate instance, so later changes to one do not affect the other.
			Appearance evenRowAppearance	= new Appearance( ForeColors.Black, ForeColors.AliceBlue, true, ForeColors.FromArgb(214, 234, 254), GradientDirection.Vertical);

			Appearance pressedAppearance	= new Appearance{
												BackColor		= ForeColors.FromArgb(255, 200, 145),
												GradientEnabled = true,
												GradientDirection		= GradientDirection.Vertical,
												GradientEndBackColor	= ForeColors.FromArgb(255, 186, 117)};

			Appearance selectionNoFocusAppearance = new Appearance{
												BackColor				= ForeColors.FromArgb(255, 206, 157),
												GradientEnabled			= true,
												GradientDirection		= GradientDirection.Vertical,
												GradientEndBackColor	= ForeColors.FromArgb(255, 200, 145)};

			Appearance rowPanelAppearance = new Appearance{
			                                              ForeColor			= activeAppearance.ForeColor,
			                                              BackColor			= ControlPaint.Light(activeAppearance.BackColor),
			                                              GradientEnabled	= false};

			RoundButtonRenderer roundButtonRenderer	= new RoundButtonRenderer(
													new RoundButton.ButtonAppearance(activeAppearance,
													selectionNoFocusAppearance));

			// columnPanelAppearance fills two grid positions and evenRowAppearance fills one, so
			// the three row and panel slots share two objects.
			GridRenderer gridRenderer				= new GridRenderer(new Grid.ThemeAppearance(
														activeAppearance,
														pressedAppearance,
														selectionNoFocusAppearance,
														activeAppearance,
														activeAppearance,
														pressedAppearance,
														selectionNoFocusAppearance,
														columnPanelAppearance,
														evenRowAppearance,
														columnPanelAppearance,
														System.Drawing.Color.FromArgb(80,255, 193, 132),
														System.Drawing.Color.FromArgb(10,255, 193, 132),
														System.Drawing.Color.White,
														Grid.ThemeAppearance.DefaultCurrentRowImage,
														Grid.ThemeAppearance.DefaultAddRowImage,
														Color.Transparent,
														System.Drawing.Color.FromArgb(255, 160, 66),
														System.Drawing.Color.FromArgb(60, 	255, 167, 79),
														rowPanelAppearance));

			return new Theme(KnownTheme.BluesAndYellows.ToString(), new ThemeRenderer(
														gridRenderer,
														roundButtonRenderer));
		}

		/// <summary>
		/// Always returns the same wrapper instance. The setter never replaces that instance; it
		/// only changes what the wrapper forwards to.
		/// </summary>
		public static Theme	Default
		{
			get
			{
				return _defaultTheme;
			}
			set
			{
				// Null is rejected rather than treated as a way to clear the default.
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning any DefaultTheme, including Default itself, is ignored and raises no
				// event. This prevents the wrapper from being set to forward to itself, which
				// would recurse endlessly when Name or Renderers is read.
				if(!(value is DefaultTheme))
				{
					_defaultTheme.UpdateTheme(value);

					// The event is raised with a null sender because it is static. Listeners read
					// Theme.Default again to get the new values.
					if (DefaultThemeChanged != null)
						DefaultThemeChanged.Invoke(null, EventArgs.Empty);
				}
			}
		}

		public static Theme Silver
		{
			get
			{
				return _silverTheme;
			}
		}

		public static Theme YellowNight
		{
			get
			{
				return _yellowNightTheme;
			}
		}

		public static Theme XPStyle
		{
			get
			{
				return _xpStyleTheme;
			}
		}

		public static Theme Chrome
		{
			get
			{
				return _chrome;
			}
		}

		public static Theme Thundercloud
		{
			get
			{
				return _thundercloud;
			}
		}

		public static Theme LightTaupe
		{
			get
			{
				return _lightTaupe;
			}
		}

		public static Theme BluesAndYellows
		{
			get
			{
				return _bluesAndYellows;
			}
		}

		/// <summary>
		/// A value that was not registered by the static constructor gives null instead of
		/// throwing.
		/// </summary>
		public static Theme FromKnownTheme(KnownTheme knownTheme)
		{
			Theme theme;
			if( _knownThemes.TryGetValue(knownTheme, out theme) == false){
				return null;
			}
			return theme;
		}
		#endregion
		/// <summary>
		/// Raised only by the Default setter, after the wrapper has been updated.
		/// </summary>
		public static event EventHandler DefaultThemeChanged;
		/// <summary>
		/// Leaves the name and renderers null. It exists for subclasses such as DefaultTheme that
		/// override Name and Renderers.
		/// </summary>
		protected internal Theme()
		{
		}

		/// <summary>
		/// Makes a renamed copy of an existing theme. It stores the result of Clone on the source's
		/// renderers instead of sharing them. If the source is the default wrapper, the renderers
		/// cloned are those of the theme it currently forwards to.
		/// </summary>
		public Theme( string name, Theme theme )
		{
			// An empty name is rejected the same way as null, and both throw
			// ArgumentNullException.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			if (theme == null)
				throw new ArgumentNullException("theme");

			_name		= name;
			_renderers	= theme.Renderers.Clone();
		}

		/// <summary>
		/// Stores the given renderer set as it is, without copying it.
		/// </summary>
		public Theme( string name, IThemeRenderer renderers )
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			if (renderers == null)
				throw new ArgumentNullException("renderers");

			_name		= name;
			_renderers	= renderers;
		}

		public virtual string Name
		{
			get
			{
				return _name;
			}
		}

		public virtual IThemeRenderer	Renderers
		{
			get
			{
				return _renderers;
			}
		}


		/// <summary>
		/// Forwards every read to the theme last passed to UpdateTheme, or to XPStyle when none has
		/// been set. Because only the Default setter calls UpdateTheme, and that setter refuses
		/// DefaultTheme values, the target is never another wrapper.
		/// </summary>
		internal sealed class DefaultTheme : Theme
		{
			private Theme _theme;

			public DefaultTheme( )
			{
			}

			private Theme Theme
			{
				get
				{
					// XPStyle is read here at call time, not stored, so the fallback holds until
					// the first assignment.
					return _theme ?? Theme.XPStyle;
				}
			}

			public override string Name
			{
				get
				{
					return Theme.Name;
				}
			}

			public override IThemeRenderer Renderers
			{
				get
				{
					return Theme.Renderers;
				}
			}

			/// <summary>
			/// Performs no validation and raises no event. Both are handled by the Default setter,
			/// which is the only caller shown.
			/// </summary>
			public void UpdateTheme(Theme theme)
			{
				_theme = theme;
			}
		}

		public class ThemeEditor : UITypeEditor
		{
			public ThemeEditor()
			{
			}

			public override bool IsDropDownResizable
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// If no editor service is available, the incoming value is returned unchanged.
			/// Otherwise DropDownControl blocks until the drop-down closes, and whatever the
			/// control last recorded becomes the new value. The control is disposed after its Theme
			/// has been read.
			/// </summary>
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				Theme val = value as Theme;

				IWindowsFormsEditorService service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
				if (service != null)
				{
					using (ThemeEditorControl control = new ThemeEditorControl(service, val))
					{
						service.DropDownControl(control);
						value = control.Theme;
					}
				}
				return value;
			}

			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				return UITypeEditorEditStyle.DropDown;
			}

			[ToolboxItem(false)]
			private class ThemeEditorControl : UserControl
			{
				/// <summary>
				/// These two strings are both list entries and the keys that the selection handler
				/// compares against.
				/// </summary>
				private const string NoneString = "<None>";
				private const string DefaultString = "Default";

				private readonly IWindowsFormsEditorService _service;
				private Theme _theme;
				private ListBoxEx _listNone;
				private ListBoxEx _listThemes;
				private Panel _panel1;
				private Splitter _splitter2;

				/// <summary>
				/// Setting the initial selection here can raise the list handlers while _service is
				/// still null. They then record the theme without closing the drop-down, which is
				/// why _service is assigned last. DefaultTheme is tested before Name because the
				/// wrapper's Name is its target's name and would otherwise select that preset in
				/// the theme list instead of Default. A name with no matching entry leaves both
				/// lists unselected.
				/// </summary>
				public ThemeEditorControl(IWindowsFormsEditorService service, Theme value) : this()
				{
					if(value == null)
					{
						_listNone.SelectedItem = NoneString;
					}
					else if(value is Theme.DefaultTheme)
					{
						_listNone.SelectedItem = DefaultString;
					}
					else
					{
						_listThemes.SelectedItem = value.Name;
					}
					_service = service;
				}

				/// <summary>
				/// Runs before the two-argument constructor's body. It fills the lists so that the
				/// selection made there can find its entries.
				/// </summary>
				public ThemeEditorControl()
				{
					InitializeComponent();

					_listNone.Items.Add(NoneString);
					_listNone.Items.Add(DefaultString);

					foreach(KnownTheme theme in Enum.GetValues(typeof(KnownTheme)))
					{
						_listThemes.Items.Add(theme.ToString());
					}

					// Sorting is turned on after the items are added, so the displayed order is
					// alphabetical, not enum order.
					_listThemes.Sorted = true;

					//выделение должно быть сброшено
					_listNone.SelectedIndices.Clear();
					_listThemes.SelectedIndices.Clear();

					//отказываемся от фокусировки, чтоб выделение не было синим
					_listNone.TabStop = false;
					_listThemes.TabStop = false;
				}

				/// <summary>
				/// Holds null for &lt;None&gt;, the Default wrapper for Default, or a preset. It
				/// keeps its initial value if the user closes the drop-down without picking a row.
				/// </summary>
				public Theme Theme
				{
					get
					{
						return _theme;
					}
				}

				private void InitializeComponent()
				{
					this._listNone          = new ListBoxEx();
					this._splitter2         = new System.Windows.Forms.Splitter();
					this._listThemes        = new ListBoxEx();
					this._panel1            = new Panel();
					this._panel1.SuspendLayout();
					this.SuspendLayout();
					// 
					// listNone
					// 
					this._listNone.Dock                 = System.Windows.Forms.DockStyle.Top;
					this._listNone.Location             = new System.Drawing.Point(0, 0);
					this._listNone.Name                 = "listNone";
					this._listNone.Size                 = new System.Drawing.Size(87, 28);
					this._listNone.TabIndex             = 0;
					this._listNone.SelectedIndexChanged += new EventHandler(_listNone_SelectionChanged);
					// 
					// splitter2
					// 
					this._splitter2.BorderStyle         = BorderStyle.Fixed3D;
					this._splitter2.Dock                = System.Windows.Forms.DockStyle.Top;
					this._splitter2.Enabled             = false;
					this._splitter2.Location            = new System.Drawing.Point(0, 28);
					this._splitter2.Name                = "splitter2";
					this._splitter2.Size                = new System.Drawing.Size(87, 2);
					this._splitter2.TabIndex            = 2;
					this._splitter2.TabStop             = false;
					// 
					// themes
					// 
					this._listThemes.Dock               = System.Windows.Forms.DockStyle.Fill;
					this._listThemes.Location           = new System.Drawing.Point(0, 0);
					this._listThemes.Name               = "themes";
					this._listThemes.Size               = new System.Drawing.Size(87, 109);
					this._listThemes.TabIndex           = 4;
					this._listThemes.SelectedIndexChanged += new System.EventHandler(_listThemes_SelectionChanged);
					//
					//panel1
					this._panel1.BackColor              = System.Drawing.SystemColors.Window;
					this._panel1.Controls.Add(this._listThemes);
					this._panel1.Dock                   = System.Windows.Forms.DockStyle.Fill;
					this._panel1.Location               = new System.Drawing.Point(0, 30);
					this._panel1.Name                   = "panel1";
					this._panel1.Size                   = new System.Drawing.Size(87, 135);
					this._panel1.TabIndex               = 5;
					// 
					// ThemeEditorControl
					// 
					this.AutoScaleDimensions            = new System.Drawing.SizeF(6F, 13F);
					this.AutoScaleMode                  = AutoScaleMode.Font;
					this.Controls.Add(this._panel1);
					this.Controls.Add(this._splitter2);
					this.Controls.Add(this._listNone);
					this.Name                           = "ThemeEditorControl";
					this.Size                           = new System.Drawing.Size(87, 151);
					this._panel1.ResumeLayout(false);
					this.ResumeLayout(false);

				}

				/// <summary>
				/// Also runs when the other handler clears this list. In that case no row is
				/// selected, so _theme is left alone and the call only closes the drop-down again.
				/// </summary>
				private void _listNone_SelectionChanged(object sender, EventArgs e)
				{
					if (_listNone.SelectedIndices.Count > 0)
					{
						// Selecting Default stores the wrapper itself, not its current target, so
						// the edited property keeps following later changes to Theme.Default.
						_theme = (object.Equals( NoneString, _listNone.SelectedItem)) ? null : Theme.Default;
						// Clearing the theme list keeps the selection in a single list at a time.
						_listThemes.SelectedIndices.Clear();
					}
					if (_service != null)
					{
						_service.CloseDropDown();
					}
				}

				/// <summary>
				/// The selected text is matched case-insensitively against each KnownTheme name.
				/// The first match decides the theme. If nothing matches, _theme keeps its earlier
				/// value. FromKnownTheme can still return null for an enum value that has no
				/// registered preset.
				/// </summary>
				private void _listThemes_SelectionChanged(object sender, EventArgs e)
				{
					if (_listThemes.SelectedIndices.Count > 0)
					{
						foreach(KnownTheme theme in Enum.GetValues(typeof(KnownTheme)))
						{
							if(string.Compare(
								_listThemes.Items[_listThemes.SelectedIndex].ToString(),
								theme.ToString(), true) == 0	)
							{
								_theme = Theme.FromKnownTheme(theme);
								break;
							}
						}
						// Clearing the other list triggers its handler, which finds no selection
						// and only closes the drop-down.
						_listNone.SelectedIndices.Clear();
					}
					if (_service != null)
					{
						_service.CloseDropDown();
					}

				}

				/// <summary>
				/// A list box that strips two window style bits and replaces the extended style
				/// when its window handle is created.
				/// </summary>
				private class ListBoxEx : ListBox
				{
					public ListBoxEx()
					{
					}

					protected override CreateParams CreateParams
					{
						get
						{
							CreateParams prms = base.CreateParams;
							// (Style | bit) ^ bit clears the bit whether or not it was set before.
							// If the bit was set, OR keeps it and XOR removes it. If it was clear,
							// OR sets it and XOR removes it again.
							prms.Style = (prms.Style | 0x800000) ^ 0x800000;
							prms.Style = (prms.Style | 0x400000) ^ 0x400000;
							// The extended style is assigned outright, not combined with OR, so
							// any extended styles supplied by the base class are dropped.
							prms.ExStyle = 0x20000;
							return prms;
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts between a Theme and its text name, and gives the designer an InstanceDescriptor
		/// that refers to a static property of Theme.
		/// </summary>
		private class ThemeConverter : TypeConverter
		{
			public ThemeConverter()
			{
			}
	
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Values that are not Theme, and conversions to any other target type, go to the base
			/// converter.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if(value is Theme)
				{
					Theme theme = (Theme)value;

					if (destinationType == typeof(string))
					{
						// The wrapper is written as "Default" rather than as its target's name.
						// This lets it round-trip back to the wrapper through ConvertFrom.
						if(theme is DefaultTheme)
							return "Default";
						else
							return (theme).Name;
					}
					else if (destinationType == typeof(InstanceDescriptor))
					{
						// The name is used to find a static property, so a preset becomes a
						// reference such as Theme.Chrome. A theme built under a custom name has no
						// matching property and gets an InstanceDescriptor with no member.
						MemberInfo mi = typeof(Theme).GetProperty(theme is DefaultTheme ? "Default" : theme.Name);
						if (mi != null)
							return new InstanceDescriptor(mi, null);
						else
							return new InstanceDescriptor(null, null);
					}
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// Text is matched case-insensitively, first against "Default" and then against the
			/// KnownTheme names. Any other value type goes to the base converter.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				string val = value as string;
	
				if (val != null)
				{
					try
					{
						if(0 == string.Compare("Default", val, true) )
							return Default;

						// Enum.Parse also accepts numeric text. A number outside the registered
						// values reaches FromKnownTheme and yields null.
						return FromKnownTheme((KnownTheme)Enum.Parse(typeof(KnownTheme), val, true));
					}
					catch
					{
						// Any parse failure, such as an unknown or empty name, returns null
						// instead of throwing, so bad text clears the property.
						return null;
					}
				}
				else
				{
					return base.ConvertFrom(context, culture, value);
				}
			}
		}
	}

}
