/*
 * Wraps the normal, hover and active appearances, each in a ProxyAppearance whose change callback
 * is OnUpdate, so a change to any of the three reaches the single callBack given to the
 * constructor. Until a state is written, its proxy reads straight from the wrapped appearance.
 * Assigning Normal, Hover or Active copies the given values into the existing proxy instead of
 * replacing it, so references already handed out by the getters stay valid.
 */
using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
	internal sealed class ProxyAnimationAppearance: AnimationAppearance {
		
		public delegate void AnimationAppearanceDelegate();
		
		readonly ProxyAppearance active;
		readonly AnimationAppearanceDelegate callBack;
		readonly ProxyAppearance hover;
		readonly ProxyAppearance normal;
		
		internal ProxyAnimationAppearance(Appearance normal, Appearance hover, Appearance active, AnimationAppearanceDelegate callBack) {
			
			if (normal == null)
				throw new ArgumentNullException("normal");
			if (hover == null)
				throw new ArgumentNullException("hover");
			if (active == null)
				throw new ArgumentNullException("active");
			if (callBack == null)
				throw new ArgumentNullException("callBack");
			
			this.callBack = callBack;
			this.active = new ProxyAppearance(active, OnUpdate);
			this.hover = new ProxyAppearance(hover, OnUpdate);
			this.normal = new ProxyAppearance(normal, OnUpdate);
		}
		
		/// <summary>
		/// Takes the three states from an existing AnimationAppearance; the proxies wrap whatever
		/// objects its getters return at this moment.
		/// </summary>
		internal ProxyAnimationAppearance(AnimationAppearance baseAppearance, AnimationAppearanceDelegate callBack) {
			
			if (baseAppearance == null)
				throw new ArgumentNullException("baseAppearance");
			if (callBack == null)
				throw new ArgumentNullException("callBack");
			
			this.callBack = callBack;
			this.active = new ProxyAppearance(baseAppearance.Active, OnUpdate);
			this.hover = new ProxyAppearance(baseAppearance.Hover, OnUpdate);
			this.normal = new ProxyAppearance(baseAppearance.Normal, OnUpdate);
		}
		
		
		
		public override Appearance Normal {
			get { return this.normal; }
			set { normal.Update(value); }
		}

		public override Appearance Hover {
			get { return this.hover; }
			set { hover.Update(value); }
		}

		public override Appearance Active {
			get { return this.active; }
			set { active.Update(value); }
		}
		
		/// <summary>
		/// Freezes all three states: each proxy copies its current base values and stops following
		/// later changes to its base.
		/// </summary>
		public void Update() {
			this.active.Update();
			this.hover.Update();
			this.normal.Update();
		}
		
		void OnUpdate() {
			if (callBack != null) {
				callBack();
			}
		}
	}
}
