/*
 * An appearance whose properties are stored in a shared PropertyAppearance under a numeric id
 * rather than in its own fields. Each getter returns the value stored for the id, otherwise the
 * parent's value, otherwise a fixed default: empty colour, no gradient or vertical direction.
 * Setters store the value for the id and call the change listener only when the effective value
 * differs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cysavan.Net.Internal;

#pragma warning disable 1591

namespace Cysavan.Net.Ui
{
	internal sealed class VirtualAppearance : Appearance
	{
		internal VirtualAppearance(long id, PropertyAppearance properties, Appearance parent, ChangedListener callback)
		{
			// Properties are required; parent and callback may be null, in which case defaults are
			// used and no notification is sent.
			if (properties == null)
			{
				throw new ArgumentNullException(nameof(properties));
			}
			this.id = id;
			this.properties = properties;
			this.parent = parent;
			this.callback = callback;
		}

		public override System.Drawing.Color ForeColor
		{
			get
			{
				if(!properties.GetForeColor(id, out System.Drawing.Color forecolor))
				{
					if(parent == null)
					{
						return System.Drawing.Color.Empty;
					}
					return parent.ForeColor;
				}
				return forecolor;
			}
			set
			{
				// The effective value, which may be inherited from the parent, is read before
				// storing, so setting a colour equal to the inherited one stores it for this id
				// but raises no callback.
				bool changed = !object.Equals(this.ForeColor, value);
				properties.SetForeColor(this, null, id, value);
				if (changed && callback != null) callback();
			}
		}

		public override System.Drawing.Color BackColor
		{
			get
			{
				if (!properties.GetBackColor(id, out System.Drawing.Color backcolor))
				{
					if (parent == null)
					{
						return System.Drawing.Color.Empty;
					}
					return parent.BackColor;
				}
				return backcolor;
			}
			set
			{
				bool changed = !object.Equals(this.BackColor, value);
				properties.SetBackColor(this, null, id, value);
				if (changed && callback != null) callback();
			}
		}

		public override bool GradientEnabled
		{
			get
			{
				if (!properties.GetGradientEnabled(id, out bool enabled))
				{
					if (parent == null)
					{
						return false;
					}
					return parent.GradientEnabled;
				}
				return enabled;
			}
			set
			{
				bool changed = !object.Equals(this.GradientEnabled, value);
				properties.SetGradientEnabled(this, null, id, value);
				if (changed && callback != null) callback();
			}
		}

		public override GradientDirection GradientDirection
		{
			get
			{
				if (!properties.GetGradientDirection(id, out GradientDirection direction))
				{
					if(parent == null)
					{
						return GradientDirection.Vertical;
					}
					return parent.GradientDirection;
				}
				return direction;
			}
			set
			{
				bool changed = !object.Equals(this.GradientDirection, value);
				properties.SetGradientDirection(this, null, id, value);
				if (changed && callback != null) callback();
			}
		}

		public override System.Drawing.Color GradientEndBackColor
		{
			get
			{
				if (!properties.GetGradientEndBackColor(id, out System.Drawing.Color gradientEndBackColor))
				{
					if (parent == null)
					{
						return System.Drawing.Color.Empty;
					}
					return parent.GradientEndBackColor;
				}
				return gradientEndBackColor;
			}
			set
			{
				bool changed = !object.Equals(this.GradientEndBackColor, value);
				properties.SetGradientEndBackColor(this, null, id, value);
				if (changed && callback != null) callback();
			}
		}

		/// <summary>
		/// Parameterless notification raised after a setter changes the effective value of a
		/// property.
		/// </summary>
		internal delegate void ChangedListener();

		private readonly ChangedListener callback;
		private readonly long id;
		private readonly Appearance parent;
		private readonly PropertyAppearance properties;
	}
}
