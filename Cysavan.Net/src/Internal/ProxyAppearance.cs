/*
 * Layers one Appearance over a parent, so each of its five properties either follows the parent or
 * holds its own value, chosen by one bit per property in _flag. Getters read the parent when a bit
 * is clear and the stored base value when it is set. Setters set the bit, and the callback runs
 * when a stored value changes or when Update(Appearance) copies settings in. The ShouldSerialize
 * methods let designer serialization write only values that are overridden and differ from the
 * parent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Cysavan.Net.Ui;
using Cysavan.Net.Design;

namespace Cysavan.Net.Internal {
/// <summary>
/// The proxy for Cysavan.Net.Ui.Appearance.
/// </summary>
[TypeConverter(typeof(AppearanceTypeConverter))]
internal sealed class ProxyAppearance : Appearance {
  /// <summary>
  /// Delegate for Call Back.
  /// </summary>
  public delegate void CallBack();

  /// <summary>
  /// Various states of appearance.
  /// </summary>
  [Flags]
  private enum State : byte {
    None = 0,
    ForeColor = (1 << 0),
    BackColor = (1 << 1),
    GradientEnabled = (1 << 2),
    GradientDirection = (1 << 3),
    GradientEndBackColor = (1 << 4),
    /// <summary>
    /// All covers the five bits and is what copying a plain Appearance sets.
    /// </summary>
    All = ForeColor | BackColor | GradientEnabled | GradientDirection | GradientEndBackColor
  }

  private readonly CallBack _callBack;
  private Appearance _baseAppearance;
  private State _flag;

  /// <summary>
  /// Constructs <see cref="ProxyAppearance"/>.
  /// </summary>
  /// <param name="baseAppearance">Parent appearance.</param>
  /// <param name="callBack">Call Back.</param>
  internal ProxyAppearance(Appearance baseAppearance, CallBack callBack = null) : this(baseAppearance, callBack, 0) {
  }

  /// <summary>
  /// Constructs <see cref="ProxyAppearance"/>.
  /// </summary>
  /// <param name="baseAppearance">Parent appearance.</param>
  /// <param name="callBack">Call Back.</param>
  /// <param name="flag">Flags.</param>
  internal ProxyAppearance(Appearance baseAppearance, CallBack callBack, byte flag) {
    if (baseAppearance == null) throw new ArgumentNullException("baseAppearance");
    _baseAppearance = baseAppearance;
    _callBack = callBack;
    // Stored values start as copies of the parent's, but getters only expose them once the
    // matching bit is set.
    base.BackColor = baseAppearance.BackColor;
    base.ForeColor = baseAppearance.ForeColor;
    base.GradientEnabled = baseAppearance.GradientEnabled;
    base.GradientEndBackColor = baseAppearance.GradientEndBackColor;
    base.GradientDirection = baseAppearance.GradientDirection;
    // The byte is taken bit for bit, matching what GetFlag returns, so passing another proxy's
    // GetFlag() carries over which properties it overrides.
    this._flag = (State)Enum.ToObject(typeof(State), flag);
  }

  /// <summary>
  /// Gets or sets foreground color.
  /// </summary>
  public override Color ForeColor {
    get {
      // With the bit clear the parent is read live, so a later change to the parent shows through;
      // e.g. with _flag = ForeColor | BackColor, only those two getters return stored values.
      if ((_flag & State.ForeColor) == 0) return _baseAppearance.ForeColor;
      return base.ForeColor;
    }
    set {
      // Update() resyncs stored values from the parent only while no bit is set, so the first time
      // the change test below compares against the inherited value. The bit is set even when the
      // value matches, so assigning the parent's own color still pins it, while the callback runs
      // only on a real change.
      Update();
      _flag |= State.ForeColor;
      if (base.ForeColor != value) {
        base.ForeColor = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets background color.
  /// </summary>
  public override Color BackColor {
    get {
      if ((_flag & State.BackColor) == 0) return _baseAppearance.BackColor;
      return base.BackColor;
    }
    set {
      Update();
      _flag |= State.BackColor;
      if (base.BackColor != value) {
        base.BackColor = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets value indicating whether to gradient background.
  /// </summary>
  public override Boolean GradientEnabled {
    get {
      if ((_flag & State.GradientEnabled) == 0) return _baseAppearance.GradientEnabled;
      return base.GradientEnabled;
    }
    set {
      Update();
      _flag |= State.GradientEnabled;
      if (base.GradientEnabled != value) {
        base.GradientEnabled = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets direction of gradient.
  /// </summary>
  public override GradientDirection GradientDirection {
    get {
      if ((_flag & State.GradientDirection) == 0) return _baseAppearance.GradientDirection;
      return base.GradientDirection;
    }
    set {
      Update();
      _flag |= State.GradientDirection;
      if (base.GradientDirection != value) {
        base.GradientDirection = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets or sets end color of gradient.
  /// </summary>
  public override Color GradientEndBackColor {
    get {
      if ((_flag & State.GradientEndBackColor) == 0) return _baseAppearance.GradientEndBackColor;
      return base.GradientEndBackColor;
    }
    set {
      Update();
      _flag |= State.GradientEndBackColor;
      if (base.GradientEndBackColor != value) {
        base.GradientEndBackColor = value;
        if (_callBack != null) _callBack();
      }
    }
  }

  /// <summary>
  /// Gets value indicating whether property setters were called.
  /// </summary>
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  internal Boolean SetterCalled {
    get { return _flag != State.None; }
  }

  /// <summary>
  /// Gets or sets parent appearance.
  /// </summary>
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  internal Appearance BaseAppearance {
    get { return _baseAppearance; }
    set {
      // Replacing the parent copies nothing and fires no callback; properties whose bits are clear
      // simply start reading the new parent.
      if (value == null) throw new ArgumentNullException("value");
      _baseAppearance = value;
    }
  }

  /// <summary>
  /// Gets the subscriber.
  /// </summary>
  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  internal CallBack Subscriber {
    get { return _callBack; }
  }

  /// <summary>
  /// Updates from parent appearance.
  /// </summary>
  public void Update() {
    // Copies all five parent values, but only while nothing is overridden; once any bit is set it
    // does nothing.
    if (_flag == State.None) {
      base.ForeColor = _baseAppearance.ForeColor;
      base.BackColor = _baseAppearance.BackColor;
      base.GradientEnabled = _baseAppearance.GradientEnabled;
      base.GradientDirection = _baseAppearance.GradientDirection;
      base.GradientEndBackColor = _baseAppearance.GradientEndBackColor;
    }
  }

  public void Update(Appearance appearance) {
    var proxy = appearance as ProxyAppearance;
    // Null reverts to the parent: the values are copied back and all bits are cleared.
    if (appearance == null) {
      base.ForeColor = _baseAppearance.ForeColor;
      base.BackColor = _baseAppearance.BackColor;
      base.GradientEnabled = _baseAppearance.GradientEnabled;
      base.GradientDirection = _baseAppearance.GradientDirection;
      base.GradientEndBackColor = _baseAppearance.GradientEndBackColor;
      _flag = State.None;
    } else if (proxy != null) {
      // From another proxy, only its bits and its overridden properties are copied. Stored values
      // for the other properties stay as they were, and getters ignore them because those bits are
      // now clear.
      _flag = proxy._flag;
      if ((_flag & State.ForeColor) != 0) {
        base.ForeColor = appearance.ForeColor;
      }
      if ((_flag & State.BackColor) != 0) {
        base.BackColor = appearance.BackColor;
      }
      if ((_flag & State.GradientEnabled) != 0) {
        base.GradientEnabled = appearance.GradientEnabled;
      }
      if ((_flag & State.GradientDirection) != 0) {
        base.GradientDirection = appearance.GradientDirection;
      }
      if ((_flag & State.GradientEndBackColor) != 0) {
        base.GradientEndBackColor = appearance.GradientEndBackColor;
      }
    } else {
      // A plain Appearance overrides everything: all five values are copied and every bit is set.
      base.ForeColor = appearance.ForeColor;
      base.BackColor = appearance.BackColor;
      base.GradientEnabled = appearance.GradientEnabled;
      base.GradientDirection = appearance.GradientDirection;
      base.GradientEndBackColor = appearance.GradientEndBackColor;
      _flag = State.All;
    }
    // The callback runs on every branch, even when no value changed.
    if (_callBack != null) _callBack();
  }

  /// <summary>
  /// Resets proxy appearance to defaults.
  /// </summary>
  public void Reset() {
    // Only the bits are cleared, while stored values stay and no callback runs, so getters fall
    // back to the parent at once.
    _flag = State.None;
  }

  /// <summary>
  /// Gets flags for deciding what has priority.
  /// </summary>
  /// <returns>Flags for deciding what has priority.</returns>
  internal byte GetFlag() {
    return (byte)_flag;
  }

  #region ShouldSerialize methods

  internal Boolean ShouldSerializeForeColor() {
    // True only when ForeColor is overridden and differs from the parent's, so an override equal
    // to the inherited value is not written; the other four methods follow the same rule.
    return ((_flag & State.ForeColor) != 0) && !Object.Equals(_baseAppearance.ForeColor, ForeColor);
  }

  internal Boolean ShouldSerializeBackColor() {
    return ((_flag & State.BackColor) != 0) && !Object.Equals(_baseAppearance.BackColor, BackColor);
  }

  internal Boolean ShouldSerializeGradientEnabled() {
    return ((_flag & State.GradientEnabled) != 0) && !Object.Equals(_baseAppearance.GradientEnabled, GradientEnabled);
  }

  internal Boolean ShouldSerializeGradientDirection() {
    return ((_flag & State.GradientDirection) != 0) && !Object.Equals(_baseAppearance.GradientDirection, GradientDirection);
  }

  internal Boolean ShouldSerializeGradientEndBackColor() {
    return ((_flag & State.GradientEndBackColor) != 0) && !Object.Equals(_baseAppearance.GradientEndBackColor, GradientEndBackColor);
  }

  #endregion
}
}
