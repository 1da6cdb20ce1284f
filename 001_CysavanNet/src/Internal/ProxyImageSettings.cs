/*
 * Applies the same copy-on-first-write scheme to image padding, alignment and stretch. Reads go to
 * baseSettings until a setter or Update(ImageSettings) runs, and use the inherited storage after
 * that. Each setter copies all base values first, then changes its one property, and calls the
 * optional callBack only if the new value differs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class ProxyImageSettings : ImageSettings {
		public delegate void SettingsDelegate();

		readonly SettingsDelegate callBack;
		/// <summary>
		/// Readonly, so the settings this proxy follows cannot be retargeted after construction.
		/// </summary>
		readonly ImageSettings baseSettings;
		bool setCalled;

		public ProxyImageSettings(ImageSettings baseSettings, SettingsDelegate callBack) {
			if (baseSettings == null) {
				throw new ArgumentNullException("baseSettings");
			}
			this.callBack = callBack;
			this.baseSettings = baseSettings;
		}

		public override Padding Padding {
			get {
				if (!setCalled)
					return baseSettings.Padding;
				else
					return base.Padding;
			}
			set {
				this.Update();
				if (!object.Equals(base.Padding, value)) {
					base.Padding = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override ContentAlignment Alignment {
			get {
				if (!setCalled)
					return baseSettings.Alignment;
				else
					return base.Alignment;
			}
			set {
				this.Update();
				if (!object.Equals(base.Alignment, value)) {
					base.Alignment = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override ImageStretch Stretch {
			get {
				if (!setCalled)
					return baseSettings.Stretch;
				else
					return base.Stretch;
			}
			set {
				this.Update();
				if (!object.Equals(base.Stretch, value)) {
					base.Stretch = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		/// <summary>
		/// Replaces all three values at once and always calls callBack. newSettings is read without
		/// a null check, so it must not be null.
		/// </summary>
		internal void Update(ImageSettings newSettings) {
			base.Padding = newSettings.Padding;
			base.Alignment = newSettings.Alignment;
			base.Stretch = newSettings.Stretch;
			this.setCalled = true;
			if (this.callBack != null) {
				this.callBack();
			}
		}

		/// <summary>
		/// Runs only on the first call: it copies the base values, so a setter that changes one
		/// property keeps the other two as the base had them.
		/// </summary>
		private void Update() {
			if (!setCalled) {
				base.Padding = baseSettings.Padding;
				base.Alignment = baseSettings.Alignment;
				base.Stretch = baseSettings.Stretch;
			}
			setCalled = true;
		}
	}
}
