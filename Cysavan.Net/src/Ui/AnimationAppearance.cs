/*
 * Groups three Appearance values for the normal, mouse-over and clicked states of a UI element,
 * shown in a property grid as one expandable entry. No state can be null: the constructors create,
 * copy or null-check them, and every setter rejects null. Equality and hashing combine the three
 * states' own Equals and GetHashCode.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    [TypeConverter(typeof (ExpandableObjectConverter))]
    internal class AnimationAppearance
    {
        private Appearance active;
        private Appearance hover;
        private Appearance normal;

        public AnimationAppearance()
        {
            normal = new Appearance();
            hover = new Appearance();
            active = new Appearance();
        }

        /// <summary>
        /// Makes an independent copy of each state, so later edits to the source do not affect this
        /// instance.
        /// </summary>
        public AnimationAppearance(AnimationAppearance appearance)
        {
            normal = new Appearance(appearance.Normal);
            hover = new Appearance(appearance.Hover);
            active = new Appearance(appearance.Active);
        }

        /// <summary>
        /// Stores the given objects themselves, so the caller and this instance share them and
        /// edits through either are seen by both.
        /// </summary>
        public AnimationAppearance(Appearance normal, Appearance hover, Appearance active)
        {
            if (normal == null) throw new ArgumentNullException("normal");
            if (hover == null) throw new ArgumentNullException("hover");
            if (active == null) throw new ArgumentNullException("active");

            this.normal = normal;
            this.hover = hover;
            this.active = active;
        }

        [Description("Regular appearance of the UI element")]
        public virtual Appearance Normal
        {
            get { return normal; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                normal = value;
            }
        }

        [Description("Appearance of the UI element on mouse over")]
        public virtual Appearance Hover
        {
            get { return hover; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                hover = value;
            }
        }

        [Description("Appearance of the UI element when clicked")]
        public virtual Appearance Active
        {
            get { return active; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                active = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            AnimationAppearance other = obj as AnimationAppearance;
            return other != null
                   && Equals(other.Active, Active)
                   && Equals(other.Hover, Hover)
                   && Equals(other.Normal, Normal);
        }

        /// <summary>
        /// Mixes the three state hashes with the multiplier 397. Because the states hold mutable
        /// colors, both this hash and Equals change whenever a state is edited.
        /// </summary>
        public override int GetHashCode()
        {
            int result = active != null ? active.GetHashCode() : 0;
            result = (result*397) ^ (normal != null ? normal.GetHashCode() : 0);
            result = (result*397) ^ (hover != null ? hover.GetHashCode() : 0);
            return result;
        }

        /// <summary>
        /// Fixed text shown as the collapsed value in a property grid, whatever the colors are.
        /// </summary>
        public override string ToString()
        {
            return "Animation Appearance";
        }
    }
}
