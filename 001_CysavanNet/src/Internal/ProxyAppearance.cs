/*
 * Presents another Appearance as its own until first modified, then holds an independent copy.
 * Getters read baseAppearance while setterCalled is false and the inherited storage afterwards.
 * Every setter first calls Update() to copy all five base values into that storage, so changing
 * one property does not leave the other four at the inherited defaults. Setters and
 * Update(Appearance) report changes through the optional callBack.
 */
using System;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class ProxyAppearance: Appearance {
		
		public delegate void AppearanceDelegate();
		
		internal ProxyAppearance(Appearance baseAppearance, AppearanceDelegate callBack) {
			if (baseAppearance == null)
				throw new ArgumentNullException("baseAppearance");
			this.baseAppearance = baseAppearance;
			this.callBack = callBack;
		}
		
		readonly AppearanceDelegate callBack;
		Appearance baseAppearance;
		bool setterCalled;
		
		public override Color ForeColor {
			get { return setterCalled ? base.ForeColor : baseAppearance.ForeColor; }
			set {
				Update();
				// The comparison happens after the copy, so writing the value the base already had
				// still takes the snapshot but fires no callback.
				if (base.ForeColor != value) {
					base.ForeColor = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override Color BackColor {
			get { return setterCalled ? base.BackColor : baseAppearance.BackColor; }
			set {
				Update();
				if (base.BackColor != value) {
					base.BackColor = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override bool GradientEnabled {
			get { return setterCalled ? base.GradientEnabled : baseAppearance.GradientEnabled; }
			set {
				Update();
				if (base.GradientEnabled != value) {
					base.GradientEnabled = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override GradientDirection GradientDirection {
			get { return setterCalled ? base.GradientDirection : baseAppearance.GradientDirection; }
			set {
				Update();
				if (base.GradientDirection != value) {
					base.GradientDirection = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}

		public override Color GradientEndBackColor {
			get { return setterCalled ? base.GradientEndBackColor : baseAppearance.GradientEndBackColor; }
			set {
				Update();
				if (base.GradientEndBackColor != value) {
					base.GradientEndBackColor = value;
					if (callBack != null) {
						callBack();
					}
				}
			}
		}
		
		/// <summary>
		/// Tells whether this proxy has switched from following its base to its own copy.
		/// </summary>
		internal bool SetterCalled {
			get { return this.setterCalled; }
		}
		
		/// <summary>
		/// Affects reads only while setterCalled is false; once a copy has been taken, the new base
		/// is never consulted.
		/// </summary>
		internal void SetBaseAppearance(Appearance newBaseAppearance) {
			if (newBaseAppearance == null)
				throw new ArgumentNullException("newBaseAppearance");
			this.baseAppearance = newBaseAppearance;
		}

		/// <summary>
		/// Copies from the base only on the first call; later calls just keep setterCalled true and
		/// never overwrite values set since.
		/// </summary>
		public void Update() {
			if (!setterCalled) {
				base.ForeColor = baseAppearance.ForeColor;
				base.BackColor = baseAppearance.BackColor;
				base.GradientEnabled = baseAppearance.GradientEnabled;
				base.GradientDirection = baseAppearance.GradientDirection;
				base.GradientEndBackColor = baseAppearance.GradientEndBackColor;
			}
			setterCalled = true;
		}

		/// <summary>
		/// Overwrites all five values from appearance and always invokes callBack, even when
		/// nothing differs.
		/// </summary>
		public void Update(Appearance appearance) {
			if (appearance == null)
				throw new ArgumentNullException("appearance");
			base.ForeColor = appearance.ForeColor;
			base.BackColor = appearance.BackColor;
			base.GradientEnabled = appearance.GradientEnabled;
			base.GradientDirection = appearance.GradientDirection;
			base.GradientEndBackColor = appearance.GradientEndBackColor;
			setterCalled = true;
			if (callBack != null) {
				callBack();
			}
		}
	}
}
