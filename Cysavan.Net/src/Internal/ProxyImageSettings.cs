/*
 * Layers ImageSettings over a parent with one flag shared by padding, alignment and stretch. Until
 * a setter runs, or Update(ImageSettings) with a non-null value, all three getters read the
 * parent; afterwards all three read stored values. Setters call the callback only on a real
 * change, while Update(ImageSettings) always calls it.
 */
using System;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal sealed class ProxyImageSettings : ImageSettings {
  public delegate void CallBack();
  private readonly CallBack _callBack;
  private readonly ImageSettings _baseSettings;
  private Boolean _setCalled;

  /// <summary>
  /// Constructs <see cref="Cysavan.Net.Internal.ProxyImageSettings"/>
  /// </summary>
  public ProxyImageSettings(ImageSettings baseSettings, CallBack callBack = null) {
    if (baseSettings == null) throw new ArgumentNullException("baseSettings");
    _callBack = callBack;
    _baseSettings = baseSettings;
  }

  /// <summary>
  /// Gets or sets padding.
  /// </summary>
  public override System.Windows.Forms.Padding Padding {
    get {
      if (!_setCalled) return _baseSettings.Padding;
      return base.Padding;
    }
    set {
      // On the first set, Update() copies all three parent values into storage, so the other two
      // freeze at what they were then; e.g. set Padding while the parent's Alignment is
      // MiddleCenter, and Alignment stays MiddleCenter even if the parent changes later.
      Update();
      if (!Object.Equals(base.Padding, value)) {
        base.Padding = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets alignment.
  /// </summary>
  public override ContentAlignment Alignment {
    get {
      if (!_setCalled) return _baseSettings.Alignment;
      return base.Alignment;
    }
    set {
      Update();
      if (!Object.Equals(base.Alignment, value)) {
        base.Alignment = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets center image stretching.
  /// </summary>
  public override ImageStretch Stretch {
    get {
      if (!_setCalled) return _baseSettings.Stretch;
      return base.Stretch;
    }
    set {
      Update();
      if (!Object.Equals(base.Stretch, value)) {
        base.Stretch = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  internal void Update(ImageSettings newSettings) {
    // Null copies the parent back and clears the flag, so the getters follow the parent live
    // again.
    if (newSettings == null) {
      base.Padding = _baseSettings.Padding;
      base.Alignment = _baseSettings.Alignment;
      base.Stretch = _baseSettings.Stretch;
      _setCalled = false;
    } else {
      base.Padding = newSettings.Padding;
      base.Alignment = newSettings.Alignment;
      base.Stretch = newSettings.Stretch;
      _setCalled = true;
    }
    if (_callBack != null) _callBack();
  }

  private void Update() {
    if (!_setCalled) {
      base.Padding = _baseSettings.Padding;
      base.Alignment = _baseSettings.Alignment;
      base.Stretch = _baseSettings.Stretch;
    }
    _setCalled = true;
  }

  #region ShouldSerialize methods

  private Boolean ShouldSerializePadding() {
    // Serializes only after a set, and only when the stored value differs from the parent's; the
    // same rule holds for all three properties.
    return _setCalled && !Object.Equals(base.Padding, _baseSettings.Padding); 
  }

  private Boolean ShouldSerializeAlignment() {
    return _setCalled && !Object.Equals(base.Alignment, _baseSettings.Alignment);
  }

  private Boolean ShouldSerializeStretch() {
    return _setCalled && !Object.Equals(base.Stretch, _baseSettings.Stretch);
  }

  #endregion
}
}
