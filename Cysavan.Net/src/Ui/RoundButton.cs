/*
 * Draws a button control that works either as a push button or as a toggle (check) button and
 * reports its look through a paint event before drawing it. OnPaint takes an appearance set from
 * the theme's renderer, or from the control's own ButtonAppearance when no theme renderer exists,
 * and picks its Normal or PressedOrChecked part from the State property. It then hands everything
 * to OnPaintControl, which lets PaintControl subscribers draw and falls back to the renderer's
 * PaintAll. State is worked out on each read from Enabled, the live mouse position and buttons,
 * the style and the checked flag, while the mouse overrides keep the press flags, toggle the
 * checked flag and request repaints. The Theme and ImageList setters attach event handlers that
 * Dispose detaches again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal;
using Cysavan.Net.Theming;

namespace Cysavan.Net.Ui
{
    /// <summary>
	///     ボタン コントロールです。
	///     <para>
	///         両端が円形の矩形のボタン コントロールです。
	///     </para>
	/// </summary>
	[ToolboxBitmap(typeof (RoundButton), "roundbutton_component.ico")]
    [Designer("Cysavan.Net.Design.RoundButtonDesigner,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
    [DefaultEvent("Click")]

    public class RoundButton : UserControl, IButtonControl
    {
        #region フィールド

        /// <summary>
        /// True only while base.OnPaintBackground runs, so the BackColor getter answers Transparent
        /// during that call and the real colour at all other times.
        /// </summary>
        private bool _transparencyPainting;

        #region イベント

        /// <summary>
        ///     ボタン コントロールを描画する前に発行されます。
        /// </summary>
        public event EventHandler<RoundButtonPaintEventArgs> PaintControl;

        #endregion

        #region 公開

        /// <summary>
        ///     下端に配置する値をまとめたマスクです。
        /// </summary>
        private const ContentAlignment AnyBottom = ContentAlignment.BottomCenter | ContentAlignment.BottomLeft | ContentAlignment.BottomRight;

        /// <summary>
        ///     水平方向の中央に配置する値をまとめたマスクです。
        /// </summary>
        private const ContentAlignment AnyCenter = ContentAlignment.BottomCenter | ContentAlignment.MiddleCenter | ContentAlignment.TopCenter;

        /// <summary>
        ///     垂直方向の中央に配置する値をまとめたマスクです。
        /// </summary>
        private const ContentAlignment AnyMiddle = ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight;

        /// <summary>
        ///     右端に配置する値をまとめたマスクです。
        /// </summary>
        private const ContentAlignment AnyRight = ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight;

        #endregion




        #region チェックボタン領域

        /// <summary>
        /// Read by State only when the style is not PushButton; OnMouseUp flips it on a completed
        /// click in CheckButton style.
        /// </summary>
        private bool _checked;

        #endregion

        #region ダイアログプロパティ領域

        /// <summary>
        /// Copied onto the nearest ancestor Form each time OnClick runs, including when it is None.
        /// </summary>
        private DialogResult _dialogResult = DialogResult.None;

        #endregion

        #region イメージプロパティ領域

        /// <summary>
        /// An explicitly assigned image; when set, the Image getter returns it instead of looking
        /// into the image list.
        /// </summary>
        private Image _image;
        /// <summary>
        /// Index into _imageList used by the Image getter; an index past the end is clamped to the
        /// last image there.
        /// </summary>
        private int _imageIndex;
        /// <summary>
        /// While attached, its RecreateHandle and Disposed events are handled by this control, so
        /// it must be detached before being replaced or dropped.
        /// </summary>
        private ImageList _imageList;

        #endregion

        #region MouseDownイベントで使用する領域

        /// <summary>
        /// Whether the pointer was inside the client area at the last move during a press;
        /// OnMouseMove uses it only to repaint when the pointer crosses the border.
        /// </summary>
        private bool _inside;
        /// <summary>
        /// Set from mouse down until mouse up; OnMouseUp needs it to toggle the checked state only
        /// after a press that started on this control.
        /// </summary>
        private bool _pushed;

        /// <summary>
        /// Selects which branch State takes: PushButton can report Pressed, CheckButton reports the
        /// checked variants instead.
        /// </summary>
        private ButtonStyle _style = ButtonStyle.PushButton;

        #endregion

        #region テーマ領域

        /// <summary>
        /// May be null; OnPaint then uses the renderer of Theme.Default.
        /// </summary>
        private Theme _theme;

        #endregion

        #region アピアランス領域

        /// <summary>
        /// Stored separately from UserControl.BorderStyle, which the constructor forces to None so
        /// the base control draws no frame of its own.
        /// </summary>
        private BorderStyle _borderStyle = BorderStyle.FixedSingle;
        /// <summary>
        /// Source of the alignment turned into GDI text flags by CreateTextFormatFlags; its setter
        /// replaces zero with MiddleCenter.
        /// </summary>
        private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
        private ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Default Overlay places text and image in the same area.
        /// </summary>
        private TextImageRelation _textImageRelation = TextImageRelation.Overlay;
        private bool _autoEllipsis;
        /// <summary>
        /// True by default, so an ampersand marks a mnemonic unless the caller asks for NoPrefix.
        /// </summary>
        private bool _useMnemonic = true;

        #endregion

        #region クリック

        /// <summary>
        /// Readonly: the Appearance property exposes this one instance, and edits reach it through
        /// its Normal and PressedOrChecked setters, which update the inner proxies in place.
        /// </summary>
        private readonly ButtonAppearance _appearance;

        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        ///     RoundButtonクラスの新しいインスタンスを生成します。
        /// </summary>
        public RoundButton()
        {
            // The internal constructor hands the same callback to both proxies; the callback
            // repaints only once a window handle exists and not after disposal. The colours here
            // (InfoText on ButtonFace, and on a lightened ButtonFace for pressed or checked) are
            // rebuilt in ShouldSerializeAppearance, so both places must change together.
            _appearance = new ButtonAppearance(new Appearance(SystemColors.InfoText, SystemColors.ButtonFace, false, SystemColors.ButtonFace, GradientDirection.ToRight), new Appearance(SystemColors.InfoText, ControlPaint.Light(SystemColors.ButtonFace), false, ControlPaint.Light(SystemColors.ButtonFace), GradientDirection.ToRight), () =>
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    Invalidate();
                }
            })
            ;
            // Creates the components container that Dispose later disposes.
            this.InitializeComponent();
            // Painting background and foreground inside WM_PAINT into an off-screen buffer lets
            // the parent-coloured background and the button be drawn in one pass without flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Default size of 64 by 64 pixels.
            Size = new Size(64, 64);
            // The base qualifier is needed because this class hides BorderStyle with its own
            // property; writing BorderStyle here would only change the stored field.
            base.BorderStyle = BorderStyle.None;
        }

        #endregion

        #region メソッド

        #region OnPaintControl

        /// <summary>
        ///     背景色を取得または設定します。背景の描画中は透明色を返します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete]
        public override Color BackColor
        {
            get
            {
                // base.OnPaintBackground reads BackColor, so answering Transparent while it runs
                // makes the base paint what lies behind the control instead of a solid colour.
                return _transparencyPainting ? Color.Transparent : base.BackColor;
            }

            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        ///     コントロール背景を、親コントロールの中央のバックグランドからの位置にあわせて描画します。
        /// </summary>
        /// <param name="pevent">
        ///     オブジェクトの描画 方式に関連する属性が含まれている PaintEventArgs オブジェクト。
        /// </param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // The flag must be set before the base call and cleared right after it, so that only
            // the background pass sees the transparent colour and every other reader gets the
            // stored one.
            _transparencyPainting = true;
            base.OnPaintBackground(pevent);
            _transparencyPainting = false;
        }

        /// <summary>
        ///     コントロール本体を描画します。
        /// </summary>
        /// <param name="e">
        ///     オブジェクトの描画 方式に関連する属性が含まれている PaintEventArgs オブジェクト。
        /// </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Starts with the control's own appearance; a theme renderer, if present, replaces it
            // on the next lines.
            ButtonAppearance tempAppearance = _appearance;
            // A renderer is taken from the theme only when Theme, its Renderers and its
            // RoundButtonRenderer are all non-null; any null in that chain leaves the variable
            // null.
            IRoundButtonRenderer roundButtonRenderer = Theme != null && Theme.Renderers != null && Theme.Renderers.RoundButtonRenderer != null ? Theme.Renderers.RoundButtonRenderer : null;
            // When a theme renderer exists its appearance wins, so the control's own Appearance
            // property has no effect on the colours in that case.
            tempAppearance = roundButtonRenderer != null ? roundButtonRenderer.Appearance : tempAppearance;
            // Normal, Hot and Disabled use the Normal appearance; Pressed, Checked and HotChecked
            // use PressedOrChecked. For example a checked CheckButton under the pointer is
            // HotChecked and is drawn with PressedOrChecked.
            bool normalOrHot = State == ButtonState.Normal || State == ButtonState.Hot || State == ButtonState.Disabled;
            // A new Appearance is built from the chosen one and passed to the event arguments, so
            // paint handlers receive that instance rather than the stored one.
            Appearance appearance = new Appearance(normalOrHot ? tempAppearance.Normal : tempAppearance.PressedOrChecked);
            // The fallback to the default theme's renderer comes after the appearance choice, so
            // without a theme the default renderer draws with this control's own appearance.
            roundButtonRenderer = roundButtonRenderer ?? Theme.Default.Renderers.RoundButtonRenderer;
            // The clip rectangle is the area being repainted, which can be smaller than the whole
            // control.
            RoundButtonPaintEventArgs pe = new RoundButtonPaintEventArgs(this, appearance, roundButtonRenderer, this.Text, this.Font, this.Image, e.Graphics, e.ClipRectangle);
            OnPaintControl(pe);
        }

        /// <summary>
        ///     ボタン コントロールを描画します。
        /// </summary>
        /// <param name="e">描画に使用する情報を格納しています。</param>
        protected virtual void OnPaintControl(RoundButtonPaintEventArgs e)
        {
            // Subscribers run first and can draw parts themselves; a derived class can override
            // this method to change the order.
            if (PaintControl != null)
            {
                PaintControl(this, e);
            }
            // Setting Handled in any subscriber skips the renderer's full drawing for this paint
            // pass.
            if (!e.Handled)
            {
                e.PaintAll();
            }
        }

        /// <summary>
        /// Builds TextRenderer flags from _textAlign, mirrored for right-to-left, plus
        /// TextBoxControl and WordBreak in every case. For example MiddleRight with rtl false, no
        /// ellipsis and mnemonics on gives VerticalCenter | Right | TextBoxControl | WordBreak.
        /// </summary>
        internal TextFormatFlags CreateTextFormatFlags(bool rtl, bool showEllipsis, bool useMnemonic)
        {
            // Alignment is mirrored before translation so that in right-to-left layout the flags
            // follow the reading direction.
            ContentAlignment truealignment = rtl ? (PaintHelper.RtlTranslateContent(_textAlign)) : (_textAlign);

            TextFormatFlags flags = TextFormatFlagsForAlignmentGdi(truealignment) | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
            if (showEllipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }
            if (rtl)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            // NoPrefix makes an ampersand print as itself instead of underlining the next
            // character.
            return !useMnemonic ? (flags | TextFormatFlags.NoPrefix) : (flags);
        }

        private static TextFormatFlags TextFormatFlagsForAlignmentGdi(ContentAlignment align)
        {
            // TextFormatFlags.Default is zero, which TextRenderer reads as top and left, so each
            // translator only adds a flag for the bottom, middle, right or centre cases.
            var flags = TextFormatFlags.Default;
            // Vertical alignment
            flags |= TranslateAlignmentForGdi(align);
            // Horizontal alignment
            return flags | TranslateLineAlignmentForGdi(align);
        }

        private static TextFormatFlags TranslateAlignmentForGdi(ContentAlignment align)
        {
            // ContentAlignment values are single bits, so an AND with a row mask tests whether the
            // value lies in that row. A top-row value matches neither mask and yields Default,
            // meaning top; for example TopCenter gives no vertical flag.
            if ((align & AnyBottom) != 0)
                return TextFormatFlags.Bottom;
            return (align & AnyMiddle) != 0 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Default;
        }

        private static TextFormatFlags TranslateLineAlignmentForGdi(ContentAlignment align)
        {
            // A left-column value matches neither column mask and yields Default, meaning left.
            // For example BottomCenter gives HorizontalCenter here and Bottom in the vertical
            // translator.
            if ((align & AnyRight) != 0)
                return TextFormatFlags.Right;
            return (align & AnyCenter) != 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Default;
        }



        #endregion

        #endregion

        #region プロパティ

        #region 公開

        #region チェックボタン

        /// <summary>
        ///     チェックボタンの Checked プロパティを取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        public bool Checked
        {
            get
            {
                return _checked;
            }

            set
            {
                // Assigning here only stores the value; CheckedChanged is raised and a repaint
                // requested only by the toggle in OnMouseUp.
                _checked = value;
            }
        }
        #endregion

        /// <summary>
        ///     コントロールのスタイルを取得または設定します。
        /// </summary>
        [DefaultValue(ButtonStyle.PushButton)]
        public ButtonStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Skipping equal values avoids needless repaints; the same pattern recurs in most
                // setters below.
                if (!Equals(_style, value))
                {
                    _style = value;
                    // Invalidate is requested only once a handle exists, since before that there
                    // is nothing on screen to repaint, and never after disposal.
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        #region アピアランス

        /// <summary>
        ///     コントロールの縁のスタイルを取得または設定します。
        /// </summary>
        [DefaultValue(BorderStyle.FixedSingle)]
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (!Equals(_borderStyle, value))
                {
                    // Changes only the stored field; the base border stays None as set in the
                    // constructor.
                    _borderStyle = value;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }
        /// <summary>
        ///     ボタン コントロールの現在の状態を取得します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]

        public ButtonState State
        {
            get
            {
                // Disabled takes precedence over every mouse and checked state.
                if (!Enabled)
                {
                    return ButtonState.Disabled;
                }

                Rectangle rect = ClientRectangle;
                // MousePosition is in screen coordinates and is converted to client coordinates;
                // the hit test uses the whole client rectangle, and it is read live on each access
                // rather than taken from the _pushed or _inside fields.
                bool inside = rect.Contains(PointToClient(MousePosition));

                if (_style == ButtonStyle.PushButton)
                {
                    if (inside)
                    {


                    // Control.MouseButtons reports the current physical button state, so a left
                    // button held down while the pointer is over the control gives Pressed.
                    if ((MouseButtons & MouseButtons.Left) == 0)
                    {
                        return ButtonState.Hot;
                    }
                    else
                    {
                        return ButtonState.Pressed;
                    }
                    }
                    else
                    {
                        // Outside the control a push button reports Normal even while the button
                        // is still held, so dragging out of a pressed button draws it unpressed.
                        return ButtonState.Normal;
                    }
                }
                else
                {
                // A check button never reports Pressed; the pointer position picks between the hot
                // and the plain variant of its checked state.
                if (inside)
                {
                    return _checked ? ButtonState.HotChecked : ButtonState.Hot;
                }
                else
                {
                    return _checked ? ButtonState.Checked : ButtonState.Normal;
                }
                }
            }
        }

        #endregion

        #region テーマ

        /// <summary>
        ///     テーマを取得または設定します。
        /// </summary>
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Theme Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                // Reassigning the same instance does nothing, so the static event handler is never
                // added twice for one control.
                if (!ReferenceEquals(_theme, value))
                {
                    // Only a Theme.DefaultTheme instance listens to the static DefaultThemeChanged
                    // event; the old subscription is removed before the field changes so a static
                    // event does not keep a replaced or disposed control reachable.
                    if (_theme is Theme.DefaultTheme)
                    {
                        Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
                    }
                    _theme = value;
                    if (_theme is Theme.DefaultTheme)
                    {
                        Theme.DefaultThemeChanged += OnDefaultThemeChanged;
                    }
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        #endregion

        #region イメージ

        /// <summary>
        ///     描画するイメージを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        public Image Image
        {
            get
            {
                // The explicit image wins; the image list is consulted only when no explicit image
                // is set and the list has entries. For example with three images and index 5 the
                // index is clamped to 2, while an index of -1 fails the check below and the method
                // returns the null _image.
                if (_image == null && _imageList != null && _imageList.Images.Count > 0)
                {
                    int index = (_imageIndex < _imageList.Images.Count) ? _imageIndex : _imageList.Images.Count - 1;
                    if (index >= 0)
                    {
                        return _imageList.Images[index];
                    }
                }
                return _image;
            }
            set
            {
                if (!ReferenceEquals(_image, value))
                {
                    _image = value;
                    // A non-null image resets the index to -1 and drops the list reference so the
                    // getter returns this image; assigning null leaves the index and list as they
                    // were.
                    if (_image != null)
                    {
                        _imageIndex = -1;
                        _imageList = null;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        ///     描画するイメージのインデックス値を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(ImageIndexConverter))]
        [DefaultValue(-1)]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            set
            {
                if (_imageIndex < -1)
                {
                    throw new ArgumentOutOfRangeException("value", "InvalidLowBoundArgumentEx Value must be > -1");
                }
                if (_imageIndex != value)
                {
                    // Any index other than -1 clears the explicit image through the Image setter,
                    // so the getter falls back to the list; a null image there does not reset the
                    // index or list.
                    if (value != -1)
                    {
                        Image = null;
                    }
                    _imageIndex = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        ///     イメージの取得元となるイメージ リストを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList ImageList
        {
            get
            {
                return _imageList;

            }
            set
            {
                if (!ReferenceEquals(_imageList, value))
                {
                    // Handlers are removed from the old list first, so a list that is replaced
                    // cannot call back into this control.
                    if (_imageList != null)
                    {
                        _imageList.RecreateHandle -= ImageListRecreateHandle;
                        _imageList.Disposed -= DetachImageList;
                    }
                    // Attaching a list clears the explicit image, because the getter uses the list
                    // only while _image is null.
                    if (value != null)
                    {
                        _image = null;
                    }
                    _imageList = value;
                    if (_imageList != null)
                    {
                        // RecreateHandle triggers a repaint with the rebuilt images, and Disposed
                        // drops the reference so the getter stops reading a disposed list.
                        _imageList.RecreateHandle += ImageListRecreateHandle;
                        _imageList.Disposed += DetachImageList;
                    }
                    Invalidate();
                }
                _imageList = value;
            }
        }

        #endregion

        #region 背景

        /// <summary>[Not supported]</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        public override Image BackgroundImage
        {
            // This and the following background and scroll members are hidden from the designer
            // and marked obsolete, but still pass values straight to the base implementation.
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>[Not supported]</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }


        /// <summary>[Not supported]</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete]
        public override Point AutoScrollOffset
        {
            get { return base.AutoScrollOffset; }
            set { base.AutoScrollOffset = value; }
        }

        /// <summary>[Not supported]</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        public override bool AutoScroll
        {
            get { return base.AutoScroll; }
            set { base.AutoScroll = value; }
        }

        /// <summary>[Not supported]</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete]
        public Size AutoScrollMargin
        {
            get { return base.AutoScrollMargin; }
            set { base.AutoScrollMargin = value; }
        }

        /// <summary>[Not supported]</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        public Size AutoScrollMinSize
        {
            get { return base.AutoScrollMinSize; }
            set { base.AutoScrollMinSize = value; }
        }

        #endregion

        #region テキスト

        /// <summary>
        ///     コントロールに関連付けられているテキストを取得または設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Compares with the current Text before storing, so assigning the same string
                // causes no repaint.
                if (!Equals(Text, value))
                {
                    base.Text = value;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///     コントロールに表示されるテキストの配置を取得または設定します。
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                // A zero ContentAlignment has no bit set and would match no mask in the GDI
                // translators, so it is stored as MiddleCenter instead; for example
                // (ContentAlignment)0 is read back as MiddleCenter.
                ContentAlignment actualValue = (value == 0) ? ContentAlignment.MiddleCenter : value;
                if (!Equals(_textAlign, actualValue))
                {
                    _textAlign = actualValue;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///     コントロールに表示されているイメージを配置する方法を取得または設定します。
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public ContentAlignment ImageAlign
        {
            get
            {
                return _imageAlign;
            }
            set
            {
                // Zero is mapped to MiddleCenter here for the same reason as in TextAlign.
                ContentAlignment actualValue = (value == 0) ? ContentAlignment.MiddleCenter : value;
                if (!Equals(_imageAlign, actualValue))
                {
                    _imageAlign = actualValue;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///     コントロールのテキストとイメージの相対位置を取得または設定します。
        /// </summary>
        [DefaultValue(TextImageRelation.Overlay)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public TextImageRelation TextImageRelation
        {
            get
            {
                return _textImageRelation;
            }
            set
            {
                if (!Equals(_textImageRelation, value))
                {
                    _textImageRelation = value;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///     コントロールの幅に合わせられない状態の文字列に省略記号を表示するかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool AutoEllipsis
        {
            get
            {
                return _autoEllipsis;
            }
            set
            {
                if (!Equals(_autoEllipsis, value))
                {
                    _autoEllipsis = value;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///     説明のテキスト内でアンパーサンド (&amp;) 文字を、ニーモニック文字の機能を持つものとして解釈するかどうかを示す値を取得または設定します。
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool UseMnemonic
        {
            get
            {
                return _useMnemonic;
            }
            set
            {
                if (!Equals(_useMnemonic, value))
                {
                    _useMnemonic = value;
                    if (IsHandleCreated && !IsDisposed)
                    {
                        Invalidate();
                    }
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region メソッド

        #region 公開

        #region チェックボタン

        /// <summary>
        ///     ボタンが既定のボタンかどうかを確認する必要がある場合に呼び出されます。
        /// </summary>
        public void NotifyDefault(bool value)
        {
            // Required by IButtonControl; the value is not stored, the call only requests a
            // repaint.
            if (IsHandleCreated && !IsDisposed)
            {
                Invalidate();
            }
        }

        /// <summary>
        ///     ユーザーがコントロールのクリックをコードに対してシミュレートする必要がある場合に呼び出されます。
        /// </summary>
        public void PerformClick()
        {
            // The click is raised only when the control can take focus and validation of the
            // current focus succeeds; otherwise nothing happens.
            if (CanSelect && Validate())
            {
                OnClick(EventArgs.Empty);
            }
        }

        #endregion

        #region ダイアログ

        /// <summary>
        ///     ユーザーによってボタンがクリックされたときに、親フォームに返される値を取得または設定します。
        /// </summary>
        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                //valid values are 0x0 to 0x7
                if (value < DialogResult.None || value > DialogResult.No)
                {
                    // The enum value is passed as an int so the exception can report the rejected
                    // number.
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DialogResult));
                }
                else
                {
                    _dialogResult = value;
                }
            }
        }

        #endregion

        #region クリック

        /// <summary>
        ///     ユーザーがコントロールのチェック状態を変更すると発生します。
        /// </summary>
        public event EventHandler CheckedChanged;
        #endregion

        #region イメージ

        /// <summary>
        ///     Image プロパティの値をシリアル化する必要があるかどうかを判断します。
        /// </summary>
        /// <returns>
        ///     <see langword="true"/> : プロパティがデフォルト値と異なるため、プロパティの値を保持する必要がある場合。<br />
        ///     <see langword="false"/> : プロパティがデフォルト値のままで、プロパティの値を保持する必要がない場合。
        /// </returns>
        private bool ShouldSerializeImage()
        {
            // Designer serialization convention: only an explicitly assigned image is persisted,
            // never one obtained from the image list.
            return _image != null;
        }

        #endregion

        #endregion

        #region イベント

        #region イメージ

        /// <summary>
        ///     イメージ リストが作成し直されたときに発生します。
        /// </summary>
        /// <param name="sender">なし</param>
        /// <param name="e">なし</param>
        private void ImageListRecreateHandle(object sender, EventArgs e)
        {
            // A rebuilt image list handle can mean changed images, so the control repaints with
            // them.
            if (!IsDisposed && IsHandleCreated)
            {
                Invalidate();
            }
        }

        /// <summary>
        ///     イメージのリストを null に設定します。
        /// </summary>
        /// <param name="sender">なし</param>
        /// <param name="e">なし</param>
        private void DetachImageList(object sender, EventArgs e)
        {
            // Clearing the field makes the Image getter stop reading from a disposed list.
            _imageList = null;
        }

        #endregion

        #region テーマ

        /// <summary>
        ///     デフォルトのテーマが変更された際のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDefaultThemeChanged(object sender, System.EventArgs e)
        {
            // Reached only while Theme holds a Theme.DefaultTheme instance, because only then is
            // this handler attached.
            if (!IsDisposed && IsHandleCreated)
            {
                Invalidate();
            }
        }

        #endregion

        #region Mouse

        /// <summary>
        ///     <see cref="Control.OnMouseDown"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        ///     イベント データを含む <see cref="MouseEventArgs"/>。
        /// </param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Set for any mouse button, before the base raises MouseDown, and followed by a
            // repaint so State is read again for the pressed look.
            _pushed = true;
            _inside = true;
            base.OnMouseDown(e);
            Invalidate();
        }

        /// <summary>
        ///     <see cref="Control.OnMouseUp"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        ///     イベント データを含む <see cref="MouseEventArgs"/>。
        /// </param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A toggle needs both a press that began here and a release inside the client area;
            // pressing, dragging out and releasing outside leaves the checked state unchanged.
            if (this._pushed && this.ClientRectangle.Contains(e.Location))
            {
                if (this.Style == ButtonStyle.CheckButton)
                {
                    // The new state is stored before CheckedChanged runs, so handlers read the
                    // updated value.
                    _checked = !_checked;
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
            // Invalidate only queues a repaint, so clearing the flags right after it still takes
            // effect before the next paint.
            Invalidate();
            _pushed = false;
            _inside = false;
            // Raised last so MouseUp handlers already see the toggled checked state.
            base.OnMouseUp(e);
        }

        /// <summary>
        ///     <see cref="System.Windows.Forms.Control.OnMouseEnter"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering or leaving changes State between Hot and Normal, so both overrides repaint.
            Invalidate();
        }

        /// <summary>
        ///     <see cref="System.Windows.Forms.Control.OnMouseLeave"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        ///     <see cref="Control.OnMouseMove"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        ///     イベント データを含む <see cref="MouseEventArgs"/>。
        /// </param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only during a press does movement matter, and a repaint happens only when the
            // pointer crosses the border rather than on every move.
            if (_pushed)
            {
                bool inside = this.ClientRectangle.Contains(e.Location);
                if (_inside != inside)
                {
                    Invalidate();
                }
                _inside = inside;
            }
        }

        /// <summary>
        ///     ボタンがクリックされると発生します。
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnClick(EventArgs e)
        {
            // Walks up the Parent chain until it finds a Form; a control with no Form ancestor
            // skips the DialogResult step.
            Control parent = this;
            Form parentForm = null;
            while (parent != null)
            {
                parentForm = parent as Form;
                if (parentForm != null)
                {
                    break;
                }
                parent = parent.Parent;
            }
            if (parentForm != null)
            {
                // Setting a modal form's DialogResult to anything but None closes it; this happens
                // before Click handlers run, so a handler can still change the form's result.
                parentForm.DialogResult = _dialogResult;
            }
            // Accessibility clients are told of the state and name change before the Click event
            // is raised.
            AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
            AccessibilityNotifyClients(AccessibleEvents.NameChange, -1);
            base.OnClick(e);
        }

        /// <summary>
        ///     <see cref="CheckedChanged"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/></param>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Accessibility clients are notified before any CheckedChanged handler runs.
            AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
            AccessibilityNotifyClients(AccessibleEvents.NameChange, -1);
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        #endregion

        #endregion

        #endregion

        #region appearance ボタン

        #region プロパティ

        /// <summary>
        ///     ボタン要素の アピアランスを取得します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        public ButtonAppearance Appearance
        {
            // Get-only; with Content serialization the designer writes the inner properties of
            // this one instance instead of assigning a new object.
            get { return _appearance; }
        }

        #endregion

        /// <summary>
        ///     Appearance プロパティの値をシリアル化する必要があるかどうかを判断します。
        /// </summary>
        /// <returns>
        ///     <see langword="true"/> : プロパティがデフォルト値と異なるため、プロパティの値を保持する必要がある場合。<br />
        ///     <see langword="false"/> : プロパティがデフォルト値のままで、プロパティの値を保持する必要がない場合。
        /// </returns>
        private bool ShouldSerializeAppearance()
        {
            // Rebuilds the same default pair as the constructor but without a callback; the result
            // depends on how ButtonAppearance.Equals compares its two proxies.
            ButtonAppearance defaultValue = new ButtonAppearance(new Appearance(SystemColors.InfoText, SystemColors.ButtonFace, false, SystemColors.ButtonFace, GradientDirection.ToRight), new Appearance(SystemColors.InfoText, ControlPaint.Light(SystemColors.ButtonFace), false, ControlPaint.Light(SystemColors.ButtonFace), GradientDirection.ToRight));

            return !Equals(_appearance, defaultValue);
        }
        /// <summary>
        ///     アピアランス オブジェクトを表すクラスです。
        /// </summary>
        [Editor(typeof(ButtonAppearanceEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ButtonAppearanceTypeConverter))]
        public class ButtonAppearance
        {
            /// <summary>
            /// Each proxy wraps an Appearance with a change callback and is handed out as an
            /// Appearance by the Normal and PressedOrChecked getters.
            /// </summary>
            private readonly ProxyAppearance _normal;
            private readonly ProxyAppearance _pressedOrChecked;

            #region Constructor

            /// <summary>
            ///     <see cref="ButtonAppearance"/> クラスの新規インスタンスを初期化します ( パラメータなしコンストラクタ )。
            ///     <para>
            ///         デフォルトの Appearance オブジェクトを作成します。
            ///     </para>
            /// </summary>
            public ButtonAppearance()
            {
                // No callback is supplied, so changes to these appearances repaint nothing.
                _normal = new ProxyAppearance(new Appearance(), null);
                _pressedOrChecked = new ProxyAppearance(new Appearance(), null);
            }

            /// <summary>
            ///     <see cref="ButtonAppearance"/> クラスの新規インスタンスを初期化します (オブジェクトコピー)。
            /// </summary>
            /// <param name="appearance">
            ///     コピー元の <see cref="ButtonAppearance"/>
            /// </param>
            public ButtonAppearance(ButtonAppearance appearance)
            {
                _normal = new ProxyAppearance(new Appearance(appearance.Normal), null);
                _pressedOrChecked = new ProxyAppearance(new Appearance(appearance._pressedOrChecked), null);
            }

            /// <summary>
            ///     <see cref="ButtonAppearance"/> クラスの新規インスタンスを初期化します ( 前景色、背景色のみ )。
            /// </summary>
            /// <param name="normal">
            ///     ボタン要素の ノーマルなアピアランス。
            /// </param>
            /// <param name="pressedOrChecked">
            ///     ボタン要素の抑制または確認できたアピアランス。
            /// </param>
            public ButtonAppearance(Appearance normal, Appearance pressedOrChecked)

                : this(normal, pressedOrChecked, null)
            {
            }

            internal ButtonAppearance(Appearance normal, Appearance pressedOrChecked, ProxyAppearance.CallBack callback)
            {
                if (pressedOrChecked == null)
                {
                    throw new ArgumentNullException("normal");
                }
                if (pressedOrChecked == null)
                {
                    throw new ArgumentNullException("pressedOrChecked");
                }
                // Both proxies share one callback, so a change to either part triggers the same
                // repaint.
                _normal = new ProxyAppearance(normal, callback);
                _pressedOrChecked = new ProxyAppearance(pressedOrChecked, callback);
            }


            #endregion

            #region equals

            /// <summary>指定した値が現在の値と等しいかどうかを判断します。</summary>
            /// <param name="obj">比較する object</param>
            /// <returns>値が等しい場合は true を返し、等しくない場合は false を返します。</returns>
            public override bool Equals(object obj)
            {
                ButtonAppearance appearance = obj as ButtonAppearance;
                // Equal only when the other object is a ButtonAppearance whose two parts compare
                // equal pairwise; GetHashCode combines the same two fields to stay consistent with
                // this.
                return appearance != null && Equals(appearance._normal, _normal) && Equals(appearance._pressedOrChecked, _pressedOrChecked);
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// ボタン要素の ノーマルなアピアランスを取得します。
            /// </summary>
            public Appearance Normal
            {
                get { return _normal; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
                    // Updates the existing proxy in place instead of replacing it, so the callback
                    // and any reference the control holds stay valid; null is rejected first.
                    _normal.Update(value);
                }
            }

            /// <summary>
            /// ボタン要素の抑制または確認できたアピアランスを取得します。
            /// </summary>
            public Appearance PressedOrChecked
            {
                get { return _pressedOrChecked; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
                    _pressedOrChecked.Update(value);
                }
            }

            #endregion

            #region method

            /// <summary>
            /// Gets hash code.
            /// </summary>
            /// <returns>Hash code.</returns>
            public override int GetHashCode()
            {
                // Multiplying the first hash by 397 before the XOR keeps swapped parts from giving
                // the same hash; a null part counts as 0.
                return ((_normal != null ? _normal.GetHashCode() : 0) * (397)) ^ (_pressedOrChecked != null ? _pressedOrChecked.GetHashCode() : 0);
            }

            /// <summary>
            /// Normal プロパティの値をシリアル化する必要があるかどうかを判断します。
            /// </summary>
            /// <returns>
            /// <see langword="true"/> : プロパティがデフォルト値と異なるため、プロパティの値を保持する必要がある場合。<br />
            /// <see langword="false"/> : プロパティがデフォルト値のままで、プロパティの値を保持する必要がない場合。
            /// </returns>
            private bool ShouldSerializeNormal()
            {
                // Serialization is decided by the proxy's SetterCalled flag, not by comparing
                // colours with defaults.
                return _normal.SetterCalled;
            }

            /// <summary>
            /// PressedOrChecked プロパティの値をシリアル化する必要があるかどうかを判断します。
            /// </summary>
            /// <returns>
            /// <see langword="true"/> : プロパティがデフォルト値と異なるため、プロパティの値を保持する必要がある場合。<br />
            /// <see langword="false"/> : プロパティがデフォルト値のままで、プロパティの値を保持する必要がない場合。
            /// </returns>
            private bool ShouldSerializePressedOrChecked()
            {
                return _pressedOrChecked.SetterCalled;
            }

            #endregion
        }

        #region ボタンアピアランスエディタ
        /// <summary>
        ///     RoundButton の ButtonAppearance のエディタです。
        /// </summary>
        private class ButtonAppearanceEditor : UITypeEditor
        {
            /// <summary>
            /// Painting support is delegated to a shared AppearanceEditor instance.
            /// </summary>
            private readonly AppearanceEditor _editor = new AppearanceEditor();
            #region メソッド

            /// <summary>現在の値の PaintValue をサポートするかどうかを示す値を返します。</summary>
            /// <param name="context">コンテキスト。</param>
            /// <returns>paintvalue をサポートする場合は true。それ以外の場合は false。</returns>
            public override bool GetPaintValueSupported(ITypeDescriptorContext context)
            {
                return _editor.GetPaintValueSupported(context);
            }

            /// <summary>指定されたコンテキストを使用して、現在の値の編集スタイルを返します。</summary>
            /// <param name="context">コンテキスト。</param>
            /// <returns>編集スタイル。</returns>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // None means no dropdown or dialog; the value is edited through the sub-properties
                // the expandable type converter exposes.
                return UITypeEditorEditStyle.None;
            }

            /// <summary>指定したコンテキストと現在の値を使用して、オブジェクトにイメージを描画します。</summary>
            /// <param name="e">描画のサポートに使用するコンテキストと構成の情報。</param>
            public override void PaintValue(PaintValueEventArgs e)
            {
                // The preview swatch shows only the Normal appearance; values of other types paint
                // nothing.
                var normalAppearance = e.Value as ButtonAppearance;
                if (normalAppearance != null)
                {
                    PaintValueEventArgs material = new PaintValueEventArgs(e.Context, normalAppearance.Normal, e.Graphics, e.Bounds);
                    _editor.PaintValue(material);
                }
            }

            #endregion
        }
        #endregion

        #region ボタンアピアランスタイプコンバータ
        /// <summary>
        ///     アピアランスの型コンバータです。
        /// </summary>
        private class ButtonAppearanceTypeConverter : ExpandableObjectConverter
        {
            #region メソッド
            /// <summary>
            /// One ColorConverter is shared by all converter instances because it keeps no per-call
            /// state here.
            /// </summary>
            private static readonly ColorConverter Converter = new ColorConverter();
            /// <summary>指定されたコンテキストを使用して、指定された値オブジェクトを指定された型に変換します。</summary>
            /// <param name="context">type コンバーターをステートメントする ITypeDescriptorContext オブジェクト。</param>
            /// <param name="culture">既定のカルチャを表す製品文化情報。</param>
            /// <param name="value">変換する Object。</param>
            /// <param name="destinationType">value パラメーターを変換する Type。</param>
            /// <returns>変換された値。</returns>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    var buttonAppearance = value as ButtonAppearance;
                    if (buttonAppearance != null)
                    {
                        // Produces "[normal,pressed]" from the two background colours; for a known
                        // or system colour ColorConverter yields its name, such as ButtonFace for
                        // the default normal background.
                        return string.Format("[{0},{1}]", Converter.ConvertTo(buttonAppearance.Normal.BackColor, typeof(string)), Converter.ConvertTo(buttonAppearance.PressedOrChecked.BackColor, typeof(string)));
                    }
                }
                // Other destination types, and values that are not a ButtonAppearance, go to
                // ExpandableObjectConverter.
                return base.ConvertTo(context, culture, value, destinationType);
            }

            #endregion
        }
        #endregion

        #endregion

        #region override method

        #region Dispose

        /// <summary>オブジェクトを破棄します。</summary>
        /// <param name="disposing">Managed と Unmanaged リソースを破棄する場合は true。Unmanaged リソースのみを破棄する場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is owned by this control and disposed with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The static DefaultThemeChanged event would otherwise keep a reference to this
                // disposed control.
                if (_theme is Theme.DefaultTheme)
                {
                    Theme.DefaultThemeChanged -= OnDefaultThemeChanged;
                }
                // The image list can outlive this control, so only the handlers are removed and
                // the list itself is not disposed.
                if (_imageList != null)
                {
                    _imageList.RecreateHandle -= ImageListRecreateHandle;
                    _imageList.Disposed -= DetachImageList;
                }
                _imageList = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion
        #region InitializeComponent + フィールド

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        ///     デザイナ サポートに必要なメソッドです。このメソッドの内容を
        ///     コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region ButtonState 列挙体

        /// <summary>
        ///     ボタン コントロールの表示状態を表します。
        /// </summary>
        public enum ButtonState
        {
            /// <summary>
            ///     マウスが region 外で、ボタンがクリックされていないか、チェックされていない状態を表します。
            /// </summary>
            Normal,
            /// <summary>
            ///     マウスが region 内で、LeftButton がクリック状態を表します。
            /// </summary>
            Pressed,
            /// <summary>
            ///     マウスが region 内で、LeftButton がクリックされていない状態を表します。
            /// </summary>
            Hot,
            /// <summary>
            ///     マウスが region 外で、ボタンがチェックされている状態を表します。
            /// </summary>
            Checked,
            /// <summary>
            ///     マウスが region 内で、ボタンがチェックされている状態を表します。
            /// </summary>
            HotChecked,
            /// <summary>
            ///     ボタンが使用禁止状態を表します。
            /// </summary>
            Disabled,
        }
        #endregion

        #region PaintPart 列挙体

        /// <summary>
        ///     <see cref="RoundButton"/> を使用する場合の表示部位です。
        /// </summary>
        [Flags]
        public enum PaintPart
        {
            /// <summary>
            ///     背景を使用する場合の表示部位です。
            /// </summary>
            Background = 1,
            /// <summary>
            ///     イメージを使用する場合の表示部位です。
            /// </summary>
            Image = 8,
            /// <summary>
            ///     テキストを使用する場合の表示部位です。
            /// </summary>
            Text = 16,
            /// <summary>
            ///     すべてを使用する場合の表示部位です。
            /// </summary>
            All = Background | Image | Text,
        }
        #endregion
        /// <summary>
        ///     ボタン コントロールのスタイルを表します。
        /// </summary>
        public enum ButtonStyle
        {
            /// <summary>
            ///     プッシュ ボタン。
            /// </summary>
            PushButton,
            /// <summary>
            ///     チェック ボタン。
            /// </summary>
            CheckButton,
        }
    }
}
