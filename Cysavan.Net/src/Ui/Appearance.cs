/*
 * Holds the colors of one UI state: a text color, a background color and an optional linear
 * gradient to a second background color in a given direction. All values are plain mutable fields.
 * The copy constructor duplicates all five, and Equals and GetHashCode compare all five. The
 * private ShouldSerialize methods are found by name through the component model and tell the
 * designer which members differ from the defaults set by the field initializers, so those
 * initializers and methods must agree.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System;
using Cysavan.Net.Design;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;
using Color = System.Drawing.Color;

namespace Cysavan.Net.Ui
{
    [Editor(typeof (AppearanceEditor), typeof (UITypeEditor))]
    [TypeConverter(typeof (AppearanceTypeConverter))]
    public class Appearance
    {
        /// <summary>
        /// Read once when the type is first used, then reused both as the initial ForeColor and as
        /// the value ShouldSerializeForeColor treats as the default.
        /// </summary>
        private static readonly Color _defaultTextColor = SystemColors.ControlText;
        /// <summary>
        /// Colors left unset are default(Color), that is Color.Empty, which
        /// ShouldSerializeGradientEndBackColor also assumes as the default.
        /// </summary>
        private Color _backColor;
        private bool _gradientEnabled;
        private GradientDirection _gradientDirection = GradientDirection.Vertical;
        private Color _gradientEndBackColor;

        private Color _foreColor = _defaultTextColor;

        public Appearance()
        {
        }

        /// <summary>
        /// The gradient members keep their defaults here: disabled, vertical direction and an empty
        /// end color.
        /// </summary>
        public Appearance(Color foreColor, Color backColor)
        {
            _foreColor = foreColor;
            _backColor = backColor;
        }

        public Appearance(Color foreColor, Color backColor, bool gradientEnabled, Color gradientEndBackColor, GradientDirection gradientDirection)
        {
            _foreColor = foreColor;
            _backColor = backColor;
            _gradientEnabled = gradientEnabled;
            _gradientDirection = gradientDirection;
            _gradientEndBackColor = gradientEndBackColor;
        }

        public Appearance(Appearance appearance)
        {
            if (appearance == null) throw new ArgumentNullException("appearance");
            _foreColor = appearance.ForeColor;
            _backColor = appearance.BackColor;
            _gradientEnabled = appearance.GradientEnabled;
            _gradientDirection = appearance.GradientDirection;
            _gradientEndBackColor = appearance.GradientEndBackColor;
        }

        [Description("Foreground color (text color)")]
        public virtual Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        [Description("Background color or the initial color of the linear gradient")]
        public virtual Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        [Description("Value indicating whether gradient is enabled")]
        public virtual bool GradientEnabled
        {
            get { return _gradientEnabled; }
            set { _gradientEnabled = value; }
        }

        [Description("Value indicating gradient direction")]
        public virtual GradientDirection GradientDirection
        {
            get { return _gradientDirection; }
            set { _gradientDirection = value; }
        }

        [Description("Final background color of the linear gradient")]
        public virtual Color GradientEndBackColor
        {
            get { return _gradientEndBackColor; }
            set { _gradientEndBackColor = value; }
        }

        /// <summary>
        /// Color equality also compares how a color was created, so a named color and the same ARGB
        /// value built with FromArgb count as different here. Any derived instance with equal
        /// values compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var appearance = obj as Appearance;
            return appearance != null
                   && Equals(appearance.BackColor, BackColor)
                   && Equals(appearance.ForeColor, ForeColor)
                   && Equals(appearance.GradientDirection, GradientDirection)
                   && Equals(appearance.GradientEnabled, GradientEnabled)
                   && Equals(appearance.GradientEndBackColor, GradientEndBackColor);
        }

        /// <summary>
        /// Mixes the same five members as Equals with the multiplier 397; since every member is
        /// mutable, the hash changes whenever one is set.
        /// </summary>
        public override int GetHashCode()
        {
            int result = BackColor.GetHashCode();
            result = (result*397) ^ ForeColor.GetHashCode();
            result = (result*397) ^ GradientDirection.GetHashCode();
            result = (result*397) ^ GradientEnabled.GetHashCode();
            result = (result*397) ^ GradientEndBackColor.GetHashCode();
            return result;
        }

        /// <summary>
        /// When a ShouldSerialize method returns false, designer serialization leaves that property
        /// out of generated code and the property grid shows it as a default value.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            return !Equals(_foreColor, _defaultTextColor);
        }

        private bool ShouldSerializeGradientEndBackColor()
        {
            return !Equals(_gradientEndBackColor, default(Color));
        }

        private bool ShouldSerializeGradientEnabled()
        {
            // Serialized only when true, because false is the field's initial value.
            return _gradientEnabled;
        }

        private bool ShouldSerializeGradientDirection()
        {
            // Vertical must stay equal to the initializer of _gradientDirection, or the default
            // would be written out, or a changed value skipped.
            return !Equals(GradientDirection.Vertical, _gradientDirection);
        }
    }
}
