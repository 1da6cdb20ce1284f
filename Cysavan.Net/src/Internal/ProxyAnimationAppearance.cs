/*
 * Presents three ProxyAppearance objects for the normal, hover and active states, each layered
 * over a given appearance and wired to OnUpdate. OnUpdate forwards every change to the single
 * callback passed in. The second constructor layers the proxies over the states of an existing
 * AnimationAppearance.
 */
using System;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal sealed class ProxyAnimationAppearance : AnimationAppearance  {
  public delegate void CallBack();

  private readonly CallBack callBack;
  private readonly ProxyAppearance active;
  private readonly ProxyAppearance hover;
  private readonly ProxyAppearance normal;

  internal ProxyAnimationAppearance(Appearance normal, Appearance hover, Appearance active, CallBack callBack) {
    if (normal == null) throw new ArgumentNullException("normal");
    if (hover == null) throw new ArgumentNullException("hover");
    if (active == null) throw new ArgumentNullException("active");
    if (callBack == null) throw new ArgumentNullException("callBack");
    this.callBack = callBack;
    this.active = new ProxyAppearance(active, new ProxyAppearance.CallBack(OnUpdate));
    this.hover = new ProxyAppearance(hover, new ProxyAppearance.CallBack(OnUpdate));
    this.normal = new ProxyAppearance(normal, new ProxyAppearance.CallBack(OnUpdate));
  }

  internal ProxyAnimationAppearance(AnimationAppearance baseAppearance, CallBack callBack) {
    if (baseAppearance == null) throw new ArgumentNullException("baseAppearance");
    if (callBack == null) throw new ArgumentNullException("callBack");
    this.callBack = callBack;
    active = new ProxyAppearance(baseAppearance.Active, new ProxyAppearance.CallBack(OnUpdate));
    hover = new ProxyAppearance(baseAppearance.Hover, new ProxyAppearance.CallBack(OnUpdate));
    normal = new ProxyAppearance(baseAppearance.Normal, new ProxyAppearance.CallBack(OnUpdate));
  }

  public override Appearance Normal
  {
    get { return normal; }
    // The setter never swaps the proxy; it copies the value's settings into it, so the getter
    // keeps returning the same object, and a null value reverts it to its base appearance.
    set { normal.Update(value); }
  }

  public override Appearance Hover
  {
    get { return hover; }
    set { hover.Update(value); }
  }

  public override Appearance Active
  {
    get { return active; }
    set { active.Update(value); }
  }

  #region Methods

  /// <summary>
  /// Re-reads base values into each proxy, but a proxy that already overrides any property keeps
  /// its stored values.
  /// </summary>
  public void Update() {
    active.Update();
    hover.Update();
    normal.Update();
  }

  private void OnUpdate() {
    if (callBack != null) callBack();
  }

  #endregion
}
}
