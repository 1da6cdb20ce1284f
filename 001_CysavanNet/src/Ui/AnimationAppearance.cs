/*
 * Groups three Appearance values for an element's normal, hover and active states. The expandable
 * converter lets a property grid open the three states as sub-properties. Equality and hashing are
 * by value over all three states, and every setter and the three-argument constructor reject null.
 */
using Cysavan.Net.Design;
using Cysavan.Net.Editors;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal class AnimationAppearance
	{
		private Appearance active;

		private Appearance hover;

		private Appearance normal;

		public AnimationAppearance()
		{
			this.normal = new Appearance();
			this.hover = new Appearance();
			this.active = new Appearance();
		}

		public AnimationAppearance(AnimationAppearance appearance)
		{
			// Makes independent copies of each state through Appearance's copy constructor, so
			// later edits to the source do not reach this object.
			this.normal = new Appearance(appearance.Normal);
			this.hover = new Appearance(appearance.Hover);
			this.active = new Appearance(appearance.Active);
		}

		public AnimationAppearance(Appearance normal, Appearance hover, Appearance active)
		{
			if (normal == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 57698));
			}
			if (hover == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 58616));
			}
			if (active == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 60316));
			}
			// These arguments are stored by reference, not copied, so the caller's instances stay
			// shared with this object.
			this.normal = normal;
			this.hover = hover;
			this.active = active;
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
			AnimationAppearance animationAppearance = obj as AnimationAppearance;
			return animationAppearance != null && object.Equals(animationAppearance.Active, this.Active) && object.Equals(animationAppearance.Hover, this.Hover) && object.Equals(animationAppearance.Normal, this.Normal);
		}

		public override int GetHashCode()
		{
			int num = (this.active != null) ? this.active.GetHashCode() : 0;
			// With active hash 1, normal 2 and hover 0, this gives 1*397^2 = 399, then 399*397^0 =
			// 158403; overflow wraps in the default unchecked context.
			num = (num * 397 ^ ((this.normal != null) ? this.normal.GetHashCode() : 0));
			num = (num * 397 ^ ((this.hover != null) ? this.hover.GetHashCode() : 0));
			return num;
		}

		public override string ToString()
		{
			// Returns the same text for every instance, whatever the state values.
			return BabelEncrypt.DecryptString("", 63129);
		}

		[Description("Appearance of the UI element in the normal state")]
		public virtual Appearance Normal
		{
			get
			{
				return this.normal;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(BabelEncrypt.DecryptString("", 61167));
				}
				this.normal = value;
			}
		}

		[Description("Appearance of the UI element when the mouse is over it")]
		public virtual Appearance Hover
		{
			get
			{
				return this.hover;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(BabelEncrypt.DecryptString("", 61167));
				}
				this.hover = value;
			}
		}

		[Description("Appearance of the UI element when the end user clicks on it")]
		public virtual Appearance Active
		{
			get
			{
				return this.active;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(BabelEncrypt.DecryptString("", 61167));
				}
				this.active = value;
			}
		}
	}
}
