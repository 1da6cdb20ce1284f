/*
 * Holds the colors of one UI state: text color, background color and an optional linear gradient
 * that ends in a second background color in a given direction. Text color starts as the system
 * control-text color, and the other fields keep their type defaults. Equals and GetHashCode both
 * read all five values through the virtual properties, so they stay consistent with each other and
 * with overrides.
 */
using Cysavan.Net.Design;
using Cysavan.Net.Editors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
	[Editor(typeof(AppearanceEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(AppearanceTypeConverter))]
	public class Appearance
	{
		private static readonly Color defaultTextColor = SystemColors.ControlText;

		private Color backColor;

		private GradientDirection gradientDirection;

		private bool gradientEnabled;

		private Color gradientEndBackColor;

		private Color foreColor = Appearance.defaultTextColor;

		[Description("Foreground color (color of the text)")]
		public virtual Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}

		[Description("Background color or the beginning color of the linear gradient")]
		public virtual Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}

		[Description("Value indicating whether the gradient is enabled")]
		[DefaultValue(false)]
		public virtual bool GradientEnabled
		{
			get
			{
				return this.gradientEnabled;
			}
			set
			{
				this.gradientEnabled = value;
			}
		}

		[Description("Value indicating the gradient direction")]
		[DefaultValue(GradientDirection.Vertical)]
		public virtual GradientDirection GradientDirection
		{
			get
			{
				return this.gradientDirection;
			}
			set
			{
				this.gradientDirection = value;
			}
		}

		[Description("Ending background color of the linear gradient")]
		public virtual Color GradientEndBackColor
		{
			get
			{
				return this.gradientEndBackColor;
			}
			set
			{
				this.gradientEndBackColor = value;
			}
		}

		public Appearance()
		{
		}

		public Appearance(Color foreColor, Color backColor)
		{
			// The gradient fields keep their defaults here, so the gradient stays disabled.
			this.foreColor = foreColor;
			this.backColor = backColor;
		}

		public Appearance(Color foreColor, Color backColor, bool gradientEnabled, Color gradientEndBackColor, GradientDirection gradientDirection)
		{
			this.foreColor = foreColor;
			this.backColor = backColor;
			this.gradientEnabled = gradientEnabled;
			this.gradientDirection = gradientDirection;
			this.gradientEndBackColor = gradientEndBackColor;
		}

		public Appearance(Appearance appearance)
		{
			// Copies all five values; the colors and the enum are value types, so the new instance
			// shares nothing with the source.
			if (appearance == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 59835));
			}
			this.foreColor = appearance.ForeColor;
			this.backColor = appearance.BackColor;
			this.gradientEnabled = appearance.GradientEnabled;
			this.gradientDirection = appearance.GradientDirection;
			this.gradientEndBackColor = appearance.GradientEndBackColor;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			Appearance appearance = obj as Appearance;
			// Color equality also compares whether a color is a named or known color, so Color.Red
			// and the same ARGB built with FromArgb are not equal.
			return appearance != null && object.Equals(appearance.BackColor, this.BackColor) && object.Equals(appearance.ForeColor, this.ForeColor) && object.Equals(appearance.GradientDirection, this.GradientDirection) && object.Equals(appearance.GradientEnabled, this.GradientEnabled) && object.Equals(appearance.GradientEndBackColor, this.GradientEndBackColor);
		}

		public override int GetHashCode()
		{
			// All five properties are mutable, so the hash changes whenever one of them does.
			int hashCode = this.BackColor.GetHashCode();
			hashCode = (hashCode * 397 ^ this.ForeColor.GetHashCode());
			hashCode = (hashCode * 397 ^ this.GradientDirection.GetHashCode());
			hashCode = (hashCode * 397 ^ this.GradientEnabled.GetHashCode());
			// Each step multiplies by 397 and XORs in the next value, and overflow wraps silently
			// in the default unchecked context.
			return hashCode * 397 ^ this.GradientEndBackColor.GetHashCode();
		}
	}
}
