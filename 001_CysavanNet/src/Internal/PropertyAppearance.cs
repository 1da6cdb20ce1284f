/*
 * Stores per-id appearance overrides (fore color, back color, gradient on/off, gradient direction
 * and gradient end color) in five separate sorted containers keyed by a long id, so an id takes
 * space only in the containers for the properties actually set on it. Each getter returns false
 * and a default when nothing is stored for the id. Each setter first reads the old value through
 * its getter, then writes or removes the entry, and invokes the parent delegate only when the
 * value a getter would report has changed. For the three colors, Color.Empty means "unset" and
 * removes the entry instead of storing it.
 */
using System;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal class PropertyAppearance {
		
		readonly PropertyContainer<CompressedColor> backColors = new PropertyContainer<CompressedColor>();
		readonly PropertyContainer<CompressedColor> foreColors = new PropertyContainer<CompressedColor>();
		readonly PropertyContainer<bool> gradientsEnabled = new PropertyContainer<bool>();
		readonly PropertyContainer<GradientDirection> gradientDirections = new PropertyContainer<GradientDirection>();
		readonly PropertyContainer<CompressedColor> gradientEndBackColors = new PropertyContainer<CompressedColor>();
		
		public PropertyAppearance() {
			
		}
		
		/// <summary>
		/// True when any one of the five containers holds an entry for id, whichever property it
		/// is.
		/// </summary>
		public bool IsSet(long id) {
			return
				foreColors.ContainsKey(id) ||
				backColors.ContainsKey(id) ||
				gradientsEnabled.ContainsKey(id) ||
				gradientDirections.ContainsKey(id) ||
				gradientEndBackColors.ContainsKey(id);
		}
		
		public bool GetForeColor(long id, out Color color) {
			CompressedColor val;
			if (foreColors.GetValue(id, out val)) {
				color = val.Color;
				return true;
			}
			color = Color.Empty;
			return false;
		}
		
		/// <summary>
		/// The old value is read before writing so the change test compares against what a caller
		/// would have seen. An unset id reads as Color.Empty, so passing Color.Empty for an unset
		/// id removes nothing and fires no notification, while setting Red on an unset id notifies
		/// once.
		/// </summary>
		public void SetForeColor(object owner, ParentNotifierDelegate parent, long id, Color color) {
			Color oldColor;
			this.GetForeColor(id, out oldColor);
			if (Color.Empty.Equals(color))
				foreColors.ResetValue(id);
			else
				foreColors.SetValue(id, new CompressedColor(color));
			if (!oldColor.Equals(color) && parent != null) {
				parent();
			}
		}

		public bool GetBackColor(long id, out Color color) {
			CompressedColor val;
			if (backColors.GetValue(id, out val)) {
				color = val.Color;
				return true;
			}
			color = Color.Empty;
			return false;
		}

		public void SetBackColor(object owner, ParentNotifierDelegate parent, long id, Color color) {
			Color oldColor;
			this.GetBackColor(id, out oldColor);
			if (Color.Empty.Equals(color))
				backColors.ResetValue(id);
			else
				backColors.SetValue(id, new CompressedColor(color));
			if (!oldColor.Equals(color) && parent != null) {
				parent();
			}
		}

		public bool GetGradientEnabled(long id, out bool gradientEnabled) {
			if (gradientsEnabled.GetValue(id, out gradientEnabled))
				return true;
			gradientEnabled = false;
			return false;
		}

		/// <summary>
		/// Unlike the color setters there is no reset path: false is stored as a real entry, so
		/// IsSet stays true afterwards. An unset id already reads as false, so setting false on it
		/// stores the entry but does not notify.
		/// </summary>
		public void SetGradientEnabled(object owner, ParentNotifierDelegate parent, long id, bool gradientEnabled) {
			bool oldGradientEnabled;
			this.GetGradientEnabled(id, out oldGradientEnabled);
			gradientsEnabled.SetValue(id, gradientEnabled);
			if (oldGradientEnabled != gradientEnabled && parent != null) {
				parent();
			}
		}
		
		/// <summary>
		/// Unset ids report Vertical, and that default is also the baseline for the setter's change
		/// test.
		/// </summary>
		public bool GetGradientDirection(long id, out GradientDirection direction) {
			if (gradientDirections.GetValue(id, out direction))
				return true;
			direction = GradientDirection.Vertical;
			return false;
		}

		/// <summary>
		/// Setting Vertical on an unset id stores it without notifying, because the old value read
		/// back is already Vertical; any other direction notifies.
		/// </summary>
		public void SetGradientDirection(object owner, ParentNotifierDelegate parent, long id, GradientDirection direction) {
			GradientDirection oldDirection;
			this.GetGradientDirection(id, out oldDirection);
			gradientDirections.SetValue(id, direction);
			if (!object.Equals(oldDirection, direction) && parent != null) {
				parent();
			}
		}

		public bool GetGradientEndBackColor(long id, out Color color) {
			CompressedColor val;
			if (gradientEndBackColors.GetValue(id, out val)) {
				color = val.Color;
				return true;
			}
			color = Color.Empty;
			return false;
		}

		public void SetGradientEndBackColor(object owner, ParentNotifierDelegate parent, long id, Color color) {
			Color oldColor;
			this.GetGradientEndBackColor(id, out oldColor);
			if (Color.Empty.Equals(color))
				gradientEndBackColors.ResetValue(id);
			else
				gradientEndBackColors.SetValue(id, new CompressedColor(color));
			if (!oldColor.Equals(color) && parent != null) {
				parent();
			}
		}
	}
}
