/*
 * Applies copy-on-first-write to text padding, trimming, wrapping, right-to-left and vertical
 * orientation. While setCalled is false every getter returns the value from baseSettings, so the
 * proxy follows later changes to the base. After the first setter or Update(TextSettings), it
 * returns its own inherited storage and no longer follows the base. Setters call the private
 * Update first, then store the value and call the optional callBack only when it differs from the
 * stored one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class ProxyTextSettings : TextSettings {
		public delegate void SettingsDelegate();

		readonly SettingsDelegate callBack;
		readonly TextSettings baseSettings;
		bool setCalled;

		public ProxyTextSettings(TextSettings baseSettings, SettingsDelegate callBack) {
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

		public override StringTrimming Trimming {
			get {
				if (!setCalled)
					return baseSettings.Trimming;
				else
					return base.Trimming;
			}
			set {
				this.Update();
				if (!object.Equals(base.Trimming, value)) {
					base.Trimming = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override bool Wrapping {
			get {
				if (!setCalled)
					return baseSettings.Wrapping;
				else
					return base.Wrapping;
			}
			set {
				this.Update();
				// Example: the base has Wrapping true and the proxy is untouched. Setting Wrapping
				// to true copies all five values and sets setCalled, but fires no callback,
				// because the copy already holds true.
				if (!object.Equals(base.Wrapping, value)) {
					base.Wrapping = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override bool RightToLeft {
			get {
				if (!setCalled)
					return baseSettings.RightToLeft;
				else
					return base.RightToLeft;
			}
			set {
				this.Update();
				if (!object.Equals(base.RightToLeft, value)) {
					base.RightToLeft = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override bool VerticalOrientation {
			get {
				if (!setCalled)
					return baseSettings.VerticalOrientation;
				else
					return base.VerticalOrientation;
			}
			set {
				this.Update();
				if (!object.Equals(base.VerticalOrientation, value)) {
					base.VerticalOrientation = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		/// <summary>
		/// Copies all five values from newSettings, which must not be null, and always calls
		/// callBack even if nothing differed.
		/// </summary>
		internal void Update(TextSettings newSettings) {
			base.Padding = newSettings.Padding;
			base.Trimming = newSettings.Trimming;
			base.Wrapping = newSettings.Wrapping;
			base.RightToLeft = newSettings.RightToLeft;
			base.VerticalOrientation = newSettings.VerticalOrientation;
			this.setCalled = true;
			if (this.callBack != null) {
				this.callBack();
			}
		}

		/// <summary>
		/// Copies only while setCalled is false, so values set afterwards are never overwritten
		/// from the base.
		/// </summary>
		private void Update() {
			if (!setCalled) {
				base.Padding = baseSettings.Padding;
				base.Trimming = baseSettings.Trimming;
				base.Wrapping = baseSettings.Wrapping;
				base.RightToLeft = baseSettings.RightToLeft;
				base.VerticalOrientation = baseSettings.VerticalOrientation;
			}
			setCalled = true;
		}
	}
}
