/*
 * Layers TextSettings over a parent for padding, trimming, wrapping, right-to-left and vertical
 * orientation, with one flag shared by all five. Getters read the parent until the first setter
 * runs, or Update(TextSettings) with a value, and then read stored values. Setters call the
 * callback only when the stored value changes, and Update(TextSettings) calls it every time.
 */
using System;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal {
internal sealed class ProxyTextSettings : TextSettings {
  public delegate void CallBack();
  private readonly CallBack _callBack;
  private readonly TextSettings _baseSettings;
  /// <summary>
  /// False means the proxy mirrors the parent live; once true, it stays true until Update is called
  /// with null.
  /// </summary>
  private Boolean _setCalled;

  /// <summary>
  /// Constructs <see cref="Cysavan.Net.Internal.ProxyTextSettings"/>
  /// </summary>
  public ProxyTextSettings(TextSettings baseSettings, CallBack callBack = null) {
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
      // The first set copies all five parent values into storage before the change test. The test
      // then compares against the inherited value, and the untouched properties keep the parent's
      // values as of that moment.
      Update();
      if (!Object.Equals(base.Padding, value)) {
        base.Padding = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets the text trimming.
  /// </summary>
  public override StringTrimming Trimming {
    get {
      if (!_setCalled) return _baseSettings.Trimming;
      return base.Trimming;
    }
    set {
      Update();
      if (!Object.Equals(base.Trimming, value)) {
        base.Trimming = value;
        if (_callBack != null) _callBack();
      }
    }
  }
  /// <summary>
  /// Wordbreak
  /// </summary>
  public override bool Wrapping {
    get {
      if (!_setCalled) return _baseSettings.Wrapping;
      return base.Wrapping;
    }
    set {
      Update();
      if (!Object.Equals(base.Wrapping, value)) {
        base.Wrapping = value;
        if (_callBack != null) _callBack();
      }
    }
  }
  /// <summary>
  /// Because the flag is shared, setting RightToLeft also stops Padding, Trimming, Wrapping and
  /// VerticalOrientation from following later changes to the parent.
  /// </summary>
  public override bool RightToLeft {
    get {
      if (!_setCalled) return _baseSettings.RightToLeft;
      return base.RightToLeft;
    }
    set {
      Update();
      if (!Object.Equals(base.RightToLeft, value)) {
        base.RightToLeft = value;
        if (_callBack != null) _callBack();
      }
    }
  }
  public override bool VerticalOrientation {
    get {
      if (!_setCalled) return _baseSettings.VerticalOrientation;
      return base.VerticalOrientation;
    }
    set {
      Update();
      if (!Object.Equals(base.VerticalOrientation, value)) {
        base.VerticalOrientation = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  internal void Update(TextSettings newSettings) {
    // Null reverts to the parent and clears the flag, while any other settings are copied whole
    // and pin all five values.
    if (newSettings == null) {
      base.Padding = _baseSettings.Padding;
      base.Trimming = _baseSettings.Trimming;
      base.Wrapping = _baseSettings.Wrapping;
      base.RightToLeft = _baseSettings.RightToLeft;
      base.VerticalOrientation = _baseSettings.VerticalOrientation;
      _setCalled = false;
    } else {
      base.Padding = newSettings.Padding;
      base.Trimming = newSettings.Trimming;
      base.Wrapping = newSettings.Wrapping;
      base.RightToLeft = newSettings.RightToLeft;
      base.VerticalOrientation = newSettings.VerticalOrientation;
      _setCalled = true;
    }
    // Runs on both branches, even if nothing differs.
    if (_callBack != null) _callBack();
  }

  private void Update() {
    if (!_setCalled) {
      base.Padding = _baseSettings.Padding;
      base.Trimming = _baseSettings.Trimming;
      base.Wrapping = _baseSettings.Wrapping;
      base.RightToLeft = _baseSettings.RightToLeft;
      base.VerticalOrientation = _baseSettings.VerticalOrientation;
    }
    // Set after the copy, so the guard above copies only once.
    _setCalled = true;
  }

  #region ShouldSerialize methods

  private Boolean ShouldSerializePadding() {
    // Writes a value only when it has been pinned and differs from the parent's; the other four
    // methods apply the same test.
    return _setCalled && !Object.Equals(base.Padding, _baseSettings.Padding);
  }

  private Boolean ShouldSerializeTrimming() {
    return _setCalled && !Object.Equals(base.Trimming, _baseSettings.Trimming);
  }

  private Boolean ShouldSerializeWrapping() {
    return _setCalled && !Object.Equals(base.Wrapping, _baseSettings.Wrapping);
  }

  private Boolean ShouldSerializeRightToLeft() {
    return _setCalled && !Object.Equals(base.RightToLeft, _baseSettings.RightToLeft);
  }

  private Boolean ShouldSerializeVerticalOrientation() {
    return _setCalled && !Object.Equals(base.VerticalOrientation, _baseSettings.VerticalOrientation);
  }

  #endregion
}
}
